/*
 * Builds a spinning bolas projectile that the BolasThrower launches. It chases its target through
 * TrackingWeapon, and its image keeps spinning each frame while it flies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class Bolas : TrackingWeapon
    {
        private double RotationRate;
        public Bolas(Point origin, double range, double damage)
            : base(new Point(origin.X - 25, origin.Y - 25), range, damage)
        {
            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, ImageSourceCache.GetImageSource("Bolas")));

            VelocityInPixelsPerSecond = 500;
            RotationalVelocityDegreesPerSecond = 18000;
            MaxVelocity = 700;
            this.ScaleTransform.ScaleX = 1;
            this.ScaleTransform.ScaleY = 1;

            RotationRate = 720;
            RotateVisual = false;
            SetFootprint(40, 40, 25, 25);
            SetScale(Defaults.Scale);
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            // Spins the image by RotationRate degrees per second, turning it the negative way. At
            // 60 frames per second this is 720/60 = 12 degrees per frame.
            RotateTransform.Angle -= (secondsSinceLastFrame * RotationRate);

            base.PrepareForNextFrame(secondsSinceLastFrame);

        }
    }
}
