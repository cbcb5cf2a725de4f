/*
 * Image sprite carrying a damage amount and a piercing strength, which towers fill from their
 * defaults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class DamageInflictor : ImageSprite
    {
        public double Damage { get; set; }
        public int PeircingStrength { get; set; }

        public DamageInflictor(Canvas surface)
            : base(surface)
        { }
    }
}
