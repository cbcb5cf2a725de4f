using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpriteLibrary
{
	/// <summary>
	/// This class is an image(firstly intended for names) that sticks to a sprite
	/// in game.
	/// </summary>
    public class Adornment : Sprite
    {
        public bool IsVisible {
            get
            {
                return this.Visual.Visibility == Visibility.Visible;
            }
            set
            {
                if (value) this.Show();
                else this.Hide();
            }
        }

        public Sprite Parent { get; set; }

        public Adornment(FrameworkElement visual, Canvas surface)
            : base(visual, surface)
        {
        }

        public virtual void Show()
        {
            Visual.Visibility = Visibility.Visible;
        }

        public virtual void Hide()
        {
            Visual.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Does not call the base, so an adornment never moves by its own velocity or destination;
        /// each frame it only follows its parent.
        /// </summary>
        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            SyncToParent();
        }

		/// <summary>
		/// Parent must be set before this runs; AddAdornment sets it first. The angle is copied, so
		/// the adornment turns with its parent.
		/// </summary>
		internal void SyncToParent()
		{
            // Moving onto the parent first makes FootPrintCenter below measured from the parent's
            // origin. Example: parent X 100 and center 132, adornment 20 wide so center 110, final
            // X = 100 + (132 - 110) = 122.
            X = Parent.X;
            Y = Parent.Y;
			//Line up the adornment on the center of the wrapper image
			double onCenterX = Parent.X + (Parent.FootPrintCenter.X - FootPrintCenter.X);
			double onCenterY = Parent.Y + (Parent.FootPrintCenter.Y - FootPrintCenter.Y);
			X = onCenterX;
			Y = onCenterY;
			//match the adorned adornment's rotation
				Angle = Parent.Angle;
			//SetRotationFocalPoint needs to happen when ActualWidth and Height is different
			SetRotationFocalPoint();
		}
    }
}
