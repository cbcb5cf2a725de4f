using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Effects;
using SpriteLibrary;

namespace MedievalTowerDefense.PathsAndZones
{
    /// <summary>
    /// Axis-aligned rectangular area. Its bounds are fixed at construction.
    /// </summary>
    public class Zone
    {
        /// <summary>
        /// Create a zone with the specified location and dimensions.
        /// </summary>
        public Zone(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            // The Rect is built once and reused for every intersection test. A negative width or
            // height makes the Rect constructor throw.
            Rectangle = new Rect(x, y, width, height);
        }

        /// <summary>
        /// Construct a new zone from a string in form: 
        /// X,Y,Width,Height
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static Zone ParseZone(string text)
        {
            // Needs at least four comma-separated numbers, and any extra ones are ignored. Fewer
            // parts throw IndexOutOfRangeException, and non-numeric parts throw FormatException.
            // Numbers are parsed with the current culture.
            var split = text.Split(',');
            double x = double.Parse(split[0].Trim());
            double y = double.Parse(split[1].Trim());
            double width = double.Parse(split[2].Trim());
            double height = double.Parse(split[3].Trim());
            return new Zone(x, y, width, height);
        }

        /// <summary>X coordinate</summary>
        public double X { get; private set; }
        /// <summary>Y coordinate</summary>
        public double Y { get; private set; }
        /// <summary>Width in units</summary>
                public double Width { get; private set; }
        /// <summary>Height in units</summary>
        public double Height { get; private set; }
        private Rect Rectangle;

        /// <summary>
        /// Determin if the sprite's collision circle intersects the zone
        /// </summary>
        /// <param name="sprite">Sprite to check</param>
        /// <returns>true or false</returns>
        public bool IntersectsWithSprite(Sprite sprite)
        {
            return MathUtils.SpriteIsWithinRect(sprite, Rectangle);
        }
    }
}
