/*
 * Plays a four-frame stars animation over a parent sprite and stays collapsed until Show is
 * called. Show resets the frame provider, so the animation starts from its first frame. While
 * visible, each frame copies the parent's scale unchanged and swaps in the provider's current
 * image. No end-of-animation handler is attached, so it never hides itself.
 */
using System.Windows.Controls;
using System.Windows;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites.Adornments
{
    public class StarsAdornment : Adornment
    {
        VisualProvider VisualProvider;

        public StarsAdornment() : base(new System.Windows.Controls.Image(), GameState.Surface)
        {
            VisualProvider = new VisualProvider(20, ImageSourceCache.GetImageSource("StarsFrame1"),
                                                    ImageSourceCache.GetImageSource("StarsFrame2"),
                                                    ImageSourceCache.GetImageSource("StarsFrame3"),
                                                    ImageSourceCache.GetImageSource("StarsFrame4"));

            Visual.Visibility = Visibility.Collapsed;
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);
            if (IsVisible)
            {
                ScaleTransform.ScaleX = Parent.ScaleTransform.ScaleX;
                ScaleTransform.ScaleY = Parent.ScaleTransform.ScaleY;

                (Visual as Image).Source = VisualProvider.GetImageSource();
            }
        }

        public override void Show()
        {
            base.Show();
            VisualProvider.Reset();
        }
    }
}
