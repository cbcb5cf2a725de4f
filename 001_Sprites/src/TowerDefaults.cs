/*
 * Holds one level of a tower's stats and display text.
 */
using MedievalTowerDefense.Sprites;
using SpriteLibrary;

namespace MedievalTowerDefense
{
    public class TowerDefault
    {
        public int Level { get; set; }
        //BuyPrice
        public double Cost { get; set; }

        public double AttackRate { get; set; }
        public double Range { get; set; }
        public double Damage { get; set; }
        public int Peircing { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Copies all eight properties. Each one is a value type or an immutable string, so
        /// changing the clone never alters the original.
        /// </summary>
        public TowerDefault Clone()
        {
            return new TowerDefault
                          {
                              Level = Level,
                              Cost = Cost,
                              AttackRate = AttackRate,
                              Range = Range,
                              Damage = Damage,
                              Description = Description,
                              Name = Name,
                              Peircing = Peircing
                          };
        }
    }
}
