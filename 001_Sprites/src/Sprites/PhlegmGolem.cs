using System.Collections.Generic;
using System.Windows.Controls;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    /// <summary>
    /// An enemy that starts off with shields when it enters the world, then loses them once it reaches a threshold in the world.
    /// </summary>
    public class PhlegmGolem : Enemy
    {
        /// <summary>
        /// Represents a shield coating around the golem.
        /// </summary>
        private Adornment Shield;

        /// <summary>
        /// Which index in the path the shield should drop...
        /// </summary>
        private int ShieldDropIndex;

        /// <summary>
        /// Enemy that is shielded from the towers until it drops its shell partway along its path
        /// </summary>
        /// <param name="path">His path</param>
        public PhlegmGolem(List<Point3d> path) : base(path)
        {
            // Set the initial images for this thing
            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0.0, new[] { ImageSourceCache.GetImageSource("PhlegmGolem") }));

            // Set our shield
            Shield = new Adornment(new Image { Source = ImageSourceCache.GetImageSource("PhlegmGolemShield") },Surface);
            AddAdornment(Shield);
            // The drop index falls between a quarter and just under half the path. For example, 20
            // points give 5 + Next(5), so index 5 to 9. Paths under 4 points give 0, and the
            // shield drops at once.
            ShieldDropIndex = path.Count / 4 + MathUtils.Random.Next(path.Count / 4);

            // Construct a footprint.
            SetFootprint(16.0, 13.0, 56.0, 31.0);

            // Adjust for scale
            SetScale(Defaults.Scale);

            // Naturally has a shield
            Shield.Show();

            RotationalVelocityDegreesPerSecond = 400.0;

            // Force it to be drawn on top of towers
            ZIndex = 1;

            // Adjust for our new size.
            ReScale();

            // Extra adjustment due to our new size (image larger than footprint)
            SetRotationFocalPoint();

            // Really, the only way to make sure the first visible frame renders correctly is to force the sprite to recalculate its location all the way through...
            MoveSprite(0.0000001);
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);

            // Checked every frame. Once hidden, the shield never comes back.
            if (PathIndex >= ShieldDropIndex && Shield.IsVisible)
            {
                Shield.Hide();
            }
        }

        /// <summary>
        /// Called whenever this sprite collides with another one in the world...
        /// </summary>
        /// <param name="otherSprite">Other sprite we collided with...</param>
        public override void RegisterCollision(Sprite otherSprite)
        {
            // While shielded, every collision is ignored, including damage and bolas slow-downs.
            if(!Shield.IsVisible)
            {
                base.RegisterCollision(otherSprite);
            }
        }
    }
}
