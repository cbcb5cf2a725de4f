using System.Windows.Controls;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites.Adornments
{
    public class ArcherFireShotAdornment : Adornment
    {
        private VisualProvider VisualProvider;

        public ArcherFireShotAdornment() : base(new Image(), GameState.Surface)
        {
            // Opens on FireFrame1, the same image ArcherFireAdornment shows, which Attack hides as
            // this one appears. FireShotFrame3 is listed five times so the last blast image is
            // held longer.
            VisualProvider = new VisualProvider(16.0, new[] {
                                                               ImageSourceCache.GetImageSource("FireFrame1"),
                                                               ImageSourceCache.GetImageSource("FireShotFrame1"),
                                                               ImageSourceCache.GetImageSource("FireShotFrame2"),
                                                               ImageSourceCache.GetImageSource("FireShotFrame3"),
                                                               ImageSourceCache.GetImageSource("FireShotFrame3"),
                                                               ImageSourceCache.GetImageSource("FireShotFrame3"),
                                                               ImageSourceCache.GetImageSource("FireShotFrame3"),
                                                               ImageSourceCache.GetImageSource("FireShotFrame3")
                                                           });
            // Hidden until Archer.Attack shows it for an upgraded archer.
            Visual.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Called upon the sprite engine to assemble all instructions for screen position, image to be shown, etc., before rendering.
        /// </summary>
        /// <param name="secondsSinceLastFrame">For velocity calculations -- how many pixels should the sprite move based the time elapsed since last frame?</param>
        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);

            // Only work if we're visible
            if (IsVisible)
            {
                
                // The parent's scale is copied each visible frame so the blast matches the
                // archer's size.
                ScaleTransform.ScaleX = Parent.ScaleTransform.ScaleX;
                ScaleTransform.ScaleY = Parent.ScaleTransform.ScaleY;
                (Visual as Image).Source = VisualProvider.GetImageSource();
            }
        }

        /// <summary>
        /// Not only will we show the fire blast in front of the tower, but we'll reset the source frame...
        /// </summary>
        public override void Show()
        {
            base.Show();
            // Reset after base.Show so each shot starts from FireFrame1 again.
            VisualProvider.Reset();
        }
    }
}
