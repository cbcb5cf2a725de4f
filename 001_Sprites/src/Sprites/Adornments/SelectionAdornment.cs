/*
 * White ring that shows a tower's attack range. It starts hidden and, on each frame while visible,
 * resizes to the parent tower's current range.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites.Adornments
{
    public class SelectionAdornment : Adornment
    {
        public SelectionAdornment()
            : base(new Ellipse(), GameState.Surface)
        {
            Ellipse ellipse = Visual as Ellipse;
            ellipse.Stroke = new SolidColorBrush(Colors.White);
            ellipse.StrokeThickness = 2;

            this.IsVisible = false;
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);

            if (this.IsVisible)
            {
                Ellipse ellipse = Visual as Ellipse;
                // The diameter is twice the range, so a range of 150 gives a 300 by 300 ellipse;
                // Parent must be a Tower or the cast yields null.
                ellipse.Width = (Parent as Tower).AttackRange * 2;
                ellipse.Height = (Parent as Tower).AttackRange * 2;
            }
        }
    }
}
