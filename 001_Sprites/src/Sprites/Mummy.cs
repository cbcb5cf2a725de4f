/*
 * An enemy that walks a path. It reacts to two kinds of projectile: a bolas slows it for a time,
 * and only a burning arrow harms it.
 */
using SpriteLibrary;
using System.Collections.Generic;

using MedievalTowerDefense.PathsAndZones;

namespace MedievalTowerDefense.Sprites
{
    public class Mummy : Enemy
    {
        public Mummy(List<Point3d> path)
            : base(path)
        {


            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, ImageSourceCache.GetImageSource("Mummy")));
            SetFootprint(4, 7, 42, 29);
            SetScale(Defaults.Scale);

            RotationalVelocityDegreesPerSecond = 400;

            ZIndex = 1;
            ReScale();
        }

        /// <summary>
        /// A bolas sets Boost to SlowDownFactor and starts the slowdown timer. A fire arrow removes
        /// its Damage from Health, not going below 0. Plain arrows have no effect here.
        /// </summary>
        public override void RegisterCollision(Sprite otherSprite)
        {
            if (otherSprite is Bolas)
            {
                Boost = SlowDownFactor;
                TimeLeftForSlowDown = SlowDownSeconds;
                Stars.Show();
            }

            if (otherSprite is Arrow && (otherSprite as Arrow).IsOnFire)
            {
                Health = System.Math.Max(Health - (otherSprite as Arrow).Damage, 0);
                // At zero health the mummy is hidden and set to Ignore. Tower target selection
                // requires Active, so towers no longer aim at it.
                if (Health <= 0)
                {
                    Visual.Visibility = System.Windows.Visibility.Collapsed;
                    Interaction = SpriteInteractionState.Ignore;
                }
                if (Explosion != null)
                {
                    Explosion.Show();
                }
                ReScale();
            }
        }
    }
}
