/*
 * Plays a four-frame explosion animation over a parent sprite and stays collapsed until Show is
 * called. Show resets the frame provider, so each explosion starts from its first frame. While
 * visible, each frame copies the parent's scale, swaps in the provider's current image and
 * recomputes the rotation focal point. When the provider reports the animation has ended, the
 * adornment hides itself and raises ExplosionIsOver.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites.Adornments
{
    public class BoogerExplosionAdornment : Adornment
    {
        VisualProvider VisualProvider;

        public event EventHandler<EventArgs> ExplosionIsOver;

        public BoogerExplosionAdornment() : base(new Image(), GameState.Surface)
        {
            VisualProvider = new VisualProvider(20,
                                                ImageSourceCache.GetImageSource("BoogerExplosionFrame1"),
                                                ImageSourceCache.GetImageSource("BoogerExplosionFrame2"),
                                                ImageSourceCache.GetImageSource("BoogerExplosionFrame3"),
                                                ImageSourceCache.GetImageSource("BoogerExplosionFrame4"));

            VisualProvider.AnimationHasEnded += provider_StateHasEnded;

            Visual.Visibility = Visibility.Collapsed;

            SetFootprint(0, 0, 138, 121);

            ScaleTransform.ScaleX = 0.75;
            ScaleTransform.ScaleY = 0.75;

            SetRotationFocalPoint();
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);
            if (IsVisible)
            {
                // Tracks the parent's current scale at 75%; for example, a parent at 2.0 gives
                // 1.5.
                ScaleTransform.ScaleX = Parent.ScaleTransform.ScaleX * 0.75;
                ScaleTransform.ScaleY = Parent.ScaleTransform.ScaleY * 0.75;

                (Visual as Image).Source = VisualProvider.GetImageSource();
                // Recomputed after the scale changes so rotation stays centred on the resized
                // image.
                SetRotationFocalPoint();
            }
        }

        private void provider_StateHasEnded(object sender, EventArgs e)
        {
            Hide();

            if (ExplosionIsOver != null)
                ExplosionIsOver(this, new EventArgs());
        }

        public override void Show()
        {
            base.Show();
            VisualProvider.Reset();
        }
    }
}
