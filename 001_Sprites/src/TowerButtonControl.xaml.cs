/*
 * Draws one tower button for the shop. It shows the tower's image through a scaled and offset
 * ImageBrush, shows the tower's cost, and highlights on hover and when its tower is selected. Left
 * clicks go out through the static TowerButtonClick event, so one listener can handle every
 * button. Right clicks open a TowerDefaultsEditor on GameState.Surface; when it reports Done it is
 * removed and the cost is read again. SetTowerType must run before CheckCost, MarkSelection or a
 * right click, because those read TowerType or Cost.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace MedievalTowerDefense
{
    public partial class TowerButtonControl : UserControl
    {
        public Type TowerType { get; private set; }

        public TowerButtonControl()
        {
            InitializeComponent();
            // build the brush with the scaling and offset transforms
            var transformGroup = new TransformGroup();
            // Scale is added before Offset, so the image is scaled first and then shifted. With
            // scale 1.4 and offset -16, a point at y = 10 moves to 14 and then to -2.
            transformGroup.Children.Add(Scale);
            transformGroup.Children.Add(Offset);
            ImageBrush.Stretch = Stretch.Uniform;
            ImageBrush.Transform = transformGroup;

            // attach click event handler
            TopRectangle.MouseLeftButtonDown += new MouseButtonEventHandler(LayoutRoot_MouseLeftButtonDown);
            // The selected outline stays hidden until MarkSelection picks this button.
            SelectedRectangle.Visibility = Visibility.Collapsed;
            TopRectangle.MouseRightButtonDown += new MouseButtonEventHandler(TopRectangle_MouseRightButtonDown);
            TopRectangle.MouseEnter += new MouseEventHandler(TopRectangle_MouseEnter);
            TopRectangle.MouseLeave += TopRectangle_MouseLeave;
            MouseOver.Visibility = Visibility.Collapsed;
            MouseNotOver.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hover swaps the MouseOver and MouseNotOver elements; MouseEnter below does the reverse.
        /// </summary>
        void TopRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            MouseOver.Visibility =  Visibility.Collapsed;
            MouseNotOver.Visibility = Visibility.Visible;
        }

        void TopRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            MouseOver.Visibility = Visibility.Visible;
            MouseNotOver.Visibility = Visibility.Collapsed;
        }

        void TopRectangle_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the right click from being routed on to parent
            // elements.
            e.Handled = true;
            var editor = new Controls.TowerDefaultsEditor(TowerType);
            editor.Done += new EventHandler<EventArgs>(editor_Done);
            Canvas.SetZIndex(editor, 1000); // keep it on top of the surface items
            GameState.Surface.Children.Add(editor);
        }

        void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // propogte the event up so that the container can deal with it
            if (TowerButtonClick != null)
                TowerButtonClick(this, new EventArgs());
        }

        /// <summary>
        /// The event is static, so every instance raises the same event. Listeners tell the buttons
        /// apart by the sender.
        /// </summary>
        public static event EventHandler<EventArgs> TowerButtonClick;

        public void MarkSelection(string typeName)
        {
            // Matching is by type name. The empty string that TowerSelectionControl passes for "no
            // selection" matches no button, so all of them show as unselected.
            if (TowerType.Name == typeName)
            {
                SelectedRectangle.Visibility = Visibility.Visible;
                UnSelectedRectangle.Visibility = Visibility.Collapsed;
            }
            else
            {
                UnSelectedRectangle.Visibility = Visibility.Visible;
                SelectedRectangle.Visibility = Visibility.Collapsed;
            }
        }

        public void SetImageSource(ImageSource source)
        {
            ImageBrush.ImageSource = source;
            ImageRectangle.Fill = ImageBrush;
        }

        public void SetOffset(double x, double y)
        {
            Offset.X = x;
            Offset.Y = y;
        }

        public void SetScale(double x, double y)
        {
            Scale.ScaleX = x;
            Scale.ScaleY = y;
        }

        ScaleTransform Scale = new ScaleTransform();
        TranslateTransform Offset = new TranslateTransform();
        ImageBrush ImageBrush = new ImageBrush();
        static SolidColorBrush SelectedBrush = new SolidColorBrush(Colors.White);
        static SolidColorBrush UnSelectedBrush = new SolidColorBrush(Colors.Blue);
        static SolidColorBrush SelectedTextBrush = new SolidColorBrush(Colors.Black);
        static SolidColorBrush UnSelectedTextBrush = new SolidColorBrush(Colors.White);
        static SolidColorBrush CanAffordBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// An alpha of 98 out of 255 dims the cost text to partly transparent white.
        /// </summary>
        static SolidColorBrush TooExpensiveBrush = new SolidColorBrush(Color.FromArgb(98, 255, 255, 255));

        void editor_Done(object sender, EventArgs e)
        {
            var editor = sender as Controls.TowerDefaultsEditor;
            // Unhooking before removal leaves this button with no handler on the discarded editor.
            editor.Done -= editor_Done;
            GameState.Surface.Children.Remove(editor);
            // The editor may have changed the defaults, so the level-0 cost is read again. The
            // text colour is not rechecked here; that waits for the next CheckCost.
            Cost = Defaults.GetTower(TowerType, 0).Cost;
            CostTextBlock.Text = Cost.ToString();
        }

        double Cost;

        /// <summary>
        /// Also called by TowerSelectionControl.Refresh with the same type, just to reload Cost and
        /// its text.
        /// </summary>
        public void SetTowerType(Type type)
        {
            TowerType = type;
            Cost = Defaults.GetTower(type, 0).Cost;
            CostTextBlock.Text = Cost.ToString();

        }

        public void CheckCost()
        {
            // Equal counts as affordable: with 50 points and a cost of 50, CanAfford runs.
            if (GameState.Points < Cost)
                TooExpensive();
            else
                CanAfford();
        }

        void TooExpensive()
        {
            CostTextBlock.Foreground = TooExpensiveBrush;
        }

        void CanAfford()
        {
            CostTextBlock.Foreground = CanAffordBrush;
        }
    }
}
