/*
 * An enemy on the given path with one static image, drawn at ZIndex -1 and turning at 600 degrees
 * per second. Its explosion is drawn at three quarters of the default scale, and so is its body
 * once its health is 0.
 */
using System.Collections.Generic;
using System.Windows;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class SnotRocket : Enemy
    {
        public SnotRocket(List<Point3d> path)
            : base(path)
        {
            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(VisualRange,ImageSourceCache.GetImageSource("SnotRocket")));

            SetFootprint(3, 8, 54, 19);
            SetScale(Defaults.Scale);

            Explosion.SetScale(0.75 * Defaults.Scale);
            RotationalVelocityDegreesPerSecond = 600;
            ZIndex = -1;

            ReScale();
            SetRotationFocalPoint(); 
        }

        public override void RegisterCollision(Sprite otherSprite)
        {
            base.RegisterCollision(otherSprite);
        }

        /// <summary>
        /// Replaces the base rescaling entirely: with health above 0 nothing changes, and at 0 the
        /// scale becomes 0.75 of the default, for example 0.6 when the default is 0.8.
        /// </summary>
        protected override void ReScale()
        {
            if (Health == 0)
            {
                ScaleTransform.ScaleX = Defaults.Scale * 0.75;
                ScaleTransform.ScaleY = Defaults.Scale * 0.75;
            }
        }
    }
}
