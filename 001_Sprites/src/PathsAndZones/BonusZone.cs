using System;

namespace MedievalTowerDefense.PathsAndZones
{
    /// <summary>
    /// A zone for points multipliers
    /// </summary>
    public class BonusZone : Zone
    {
        public BonusZoneType BonusType { get; private set; }

        public double Bonus { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BonusZone"/> class.
        /// </summary>
        /// <param name="x">The bonus zone x top left coordinates.</param>
        /// <param name="y">The bonus zone y top left coordinates.</param>
        /// <param name="width">The bonus zone width.</param>
        /// <param name="height">The bonus zone height.</param>
        /// <param name="bonusType">Type of the bonus zone.</param>
        /// <param name="bonus">The bonus zone bonus value.</param>
        public BonusZone(double x, double y, double width, double height, BonusZoneType bonusType, double bonus)
            : base(x, y, width, height)
        {
            BonusType = bonusType;
            Bonus = bonus;
        }

        /// <summary>
        /// Parses the specified string from a level configuration file.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>A parsed <see cref="BonusZone"/>.</returns>
        public static BonusZone Parse(string text)
        {
            // Expects "x, y, width, height, bonus"; fewer than five fields throws
            // IndexOutOfRangeException, non-numeric ones FormatException.
            var elems = text.Split(',');
            var x = double.Parse(elems[0].Trim());
            var y = double.Parse(elems[1].Trim());
            var width = double.Parse(elems[2].Trim());
            var height = double.Parse(elems[3].Trim());
            var bonusType = BonusZoneType.Add;
            double bonus;
            // A "+" anywhere marks an additive bonus, e.g. "+50"; anything else is read as a
            // multiplier with an optional "*", e.g. "*2".
            if (elems[4].Contains("+"))
            {
                bonusType = BonusZoneType.Add;
                bonus = double.Parse(elems[4].Replace('+', ' ').Trim());
            }
            else
            {
                bonusType = BonusZoneType.Multiply;
                bonus = double.Parse(elems[4].Replace('*', ' ').Trim());
            }
            return new BonusZone(x, y, width, height, bonusType, bonus);
        }

        /// <summary>
        /// Calculates the point with the bonus zone.
        /// </summary>
        /// <param name="basePoints">The base points value.</param>
        /// <returns>The calculated points value.</returns>
        public double CalculatePoints(double basePoints)
        {
            // With 10 base points, "+5" gives 15 and "*2" gives 20.
            if (BonusType == BonusZoneType.Add)
            {
                return basePoints + Bonus;
            }

            if (BonusType == BonusZoneType.Multiply)
            {
                return basePoints * Bonus;
            }

            // Reached only if BonusType holds a value outside the enum.
            throw new InvalidOperationException("BonusType is invalid");
        }
    }
}
