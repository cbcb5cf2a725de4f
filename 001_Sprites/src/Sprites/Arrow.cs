/*
 * Builds an arrow projectile that keeps its starting angle, uses either a fire or plain image, and
 * flies at a fixed speed. Its IsOnFire flag is read by enemies when the arrow hits them.
 */
using System.Windows;
using System.Windows.Controls;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class Arrow : TrackingWeapon
    {
        public bool IsOnFire { get; private set; }

        public Arrow(Point center, double range, double damage, bool isOnFire, double angle)
            : base(center, range, damage)
        {
            SetFootprint(1, 1, 57, 5);
            SetRotationFocalPoint();
            Angle = angle;
            
            SetScale(Defaults.Scale);
            // Moves the sprite by the gap between its position and its footprint center after
            // scaling. For example, X = 100 with FootPrintCenter.X = 130 gives X = 70.
            X = X + (X - FootPrintCenter.X);
            Y = Y + (Y - FootPrintCenter.Y);
            
            IsOnFire = isOnFire;
            if (isOnFire)
            {
                StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, ImageSourceCache.GetImageSource("FireArrow")));
            }
            else
            {
                StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, ImageSourceCache.GetImageSource("Arrow")));

            }

            VelocityInPixelsPerSecond = 700;

            RotationalVelocityDegreesPerSecond = 18000;
            MaxVelocity = 700;

        }
    }
}
