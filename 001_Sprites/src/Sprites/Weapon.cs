/*
 * A DamageInflictor on the game surface that starts at Origin with a given range and damage. It
 * adds itself to GameState.Weapons when constructed and removes itself from that list in Remove,
 * so the list holds each weapon from creation until Remove.
 */
using System;
using System.Windows;

namespace MedievalTowerDefense.Sprites
{
    public class Weapon : DamageInflictor
    {
        public double Range { get; set; }
        public Point Origin { get; set; }

        public Weapon(Point origin, double range, double damage) : base(GameState.Surface)
        {
            GameState.Weapons.Add(this);
            Origin = origin;
            this.X = origin.X;
            this.Y = origin.Y;

            Range = range;
            Damage = damage;

        }

        protected override void MoveSprite(double secondsSinceLastFrame)
        {
            base.MoveSprite(secondsSinceLastFrame);            
        }

        public override void Remove()
        {
            base.Remove();
            GameState.Weapons.Remove(this);
        }

    }
}
