/*
 * Lets the user load a background image and click on a canvas to place square markers, each kept
 * in Points as X, Y and the slider's size and shown one per line in the text box. With the zone
 * box checked, a press, drag and release instead draws a red rectangle and appends its origin and
 * size to the text. The mouse handlers share MouseIsDown, MouseDownPoint and CurrentZone across
 * one drag. UpdateTextBoxAndCanvas rebuilds the canvas and text from Points after every add, undo
 * or clear, so zones, which are not in Points, vanish on the next rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Media.Imaging;

namespace PathBuilder
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();

            // MouseRectangle is built in code rather than markup, so it must be added here before
            // it can follow the cursor.
            MainCanvas.Children.Add( MouseRectangle );
            RefreshMouseRectangle( );
        }

        private void LoadImageButton_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog( );
                dialog.Filter = "Image Files (*.jpg, *.png)|*.jpg;*.png|JPEG Files (*.jpg)|*.jpg|PNG Files (*.png)|*.png";

                // ShowDialog returns a nullable bool, and Value is true only when the user picked
                // a file.
                if ( dialog.ShowDialog( ).Value )
                {            
                        BitmapImage image = new BitmapImage( );
                        using ( Stream stream = dialog.File.OpenRead( ) )
                        {
                            // The image is read while the stream is open and only assigned after
                            // it is closed.
                            image.SetSource( stream );
                        }
                        BackgroundImage.Source = image;            
                }
            }
            catch
            {
                // Any failure to open or decode the chosen file ends here instead of escaping the
                // handler.
                MessageBox.Show( "Could not open file." );
            }
        }

        private void ClearButton_Click( object sender, RoutedEventArgs e )
        {
            Points.Clear( );
            UpdateTextBoxAndCanvas( );
        }

        private void UndoButton_Click( object sender, RoutedEventArgs e )
        {
            // Undo on an empty list does nothing; otherwise the most recently added point goes.
            if ( Points.Count > 0 )
            {
                Points.RemoveAt( Points.Count - 1 );
                UpdateTextBoxAndCanvas( );
            }
        }

        private void MainCanvas_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            if ( ZoneCheckBox.IsChecked.Value )
            {
                MouseIsDown = true;
                MouseDownPoint = e.GetPosition( sender as UIElement );
                // Capturing the mouse lets the release be seen even if it happens outside the
                // canvas.
                MainCanvas.CaptureMouse( );
                // The zone starts at zero size at the press point and is grown by MouseMove.
                CurrentZone = new Rectangle( ) { Width = 0, Height = 0, Stroke = new SolidColorBrush( Colors.Red ), StrokeThickness = 1 };
                Canvas.SetLeft( CurrentZone, MouseDownPoint.X );
                Canvas.SetTop( CurrentZone, MouseDownPoint.Y );
                MainCanvas.Children.Add( CurrentZone );
            }
            else
            {
                Point point = e.GetPosition( MainCanvas );
                Points.Add( new Point3d( point.X, point.Y, SizeSlider.Value ) );
                UpdateTextBoxAndCanvas( );
            }
        }

        private void MainCanvas_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {

            // Needing MouseIsDown ignores a release that had no zone-mode press before it.
            if ( ZoneCheckBox.IsChecked.Value && MouseIsDown )
            {
                MouseIsDown = false;
                MainCanvas.ReleaseMouseCapture( );

                Point point = e.GetPosition( sender as UIElement );
                // Size is the absolute difference, for example a press at (100, 100) and release
                // at (60, 80) gives 40 by 20, while Left and Top stay at the press point.
                CurrentZone.Width = Math.Abs( point.X - MouseDownPoint.X );
                CurrentZone.Height = Math.Abs( point.Y - MouseDownPoint.Y );

                // The zone line is appended, not rebuilt, so it lasts only until the next rebuild.
                PointsTextBox.Text += string.Format( "{0}, {1}, {2}, {3}{4}", MouseDownPoint.X, MouseDownPoint.Y, CurrentZone.Width, CurrentZone.Height, Environment.NewLine );
            }
        }

        private void UpdateTextBoxAndCanvas( )
        {
            // Clearing removes zone rectangles and the cursor square, so the square is put back
            // first.
            MainCanvas.Children.Clear( );
            MainCanvas.Children.Add( MouseRectangle );

            foreach ( var point in Points )
            {
                Rectangle rect = new Rectangle( ) { Width = point.Z, Height = point.Z, Stroke = new SolidColorBrush( Colors.Red ), StrokeThickness = 1 };
                // Centres the square on the click: point (50, 40) with size 10 gives Left 45 and
                // Top 35.
                Canvas.SetLeft( rect, point.X - point.Z / 2 );
                Canvas.SetTop( rect, point.Y - point.Z / 2 );
                MainCanvas.Children.Add( rect );
            }
            if ( Points.Count > 0 )
            {
                PointsTextBox.Text = string.Join( Environment.NewLine, ( from p in Points select string.Format( "{0}, {1}, {2}", p.X, p.Y, p.Z ) ).ToArray( ) );
                // Text is never empty here, so Length - 1 is a valid caret position near the end.
                PointsTextBox.SelectionStart = PointsTextBox.Text.Length - 1;
                PointsTextBox.SelectionLength = 0;
            }
            else
            {
                PointsTextBox.Text = string.Empty;
            }
        }

        private void MainCanvas_MouseEnter( object sender, MouseEventArgs e )
        {
            MouseRectangle.Visibility = Visibility.Visible;
        }

        private void MainCanvas_MouseLeave( object sender, MouseEventArgs e )
        {
            MouseRectangle.Visibility = Visibility.Collapsed;
        }

        private void MainCanvas_MouseMove( object sender, MouseEventArgs e )
        {
            Point point = e.GetPosition( MainCanvas );

            if ( ZoneCheckBox.IsChecked.Value && MouseIsDown )
            {
                CurrentZone.Width = Math.Abs( point.X - MouseDownPoint.X );
                CurrentZone.Height = Math.Abs( point.Y - MouseDownPoint.Y );
            }
            else
            {
                // Outside a drag the cursor square tracks the pointer, centred the same way as
                // placed markers.
                RefreshMouseRectangle( );
                Canvas.SetLeft( MouseRectangle, point.X - SizeSlider.Value / 2 );
                Canvas.SetTop( MouseRectangle, point.Y - SizeSlider.Value / 2 );
            }
        }

        private void SizeSlider_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
        {
            // ValueChanged can fire while markup loads, before SizeSlider is assigned.
            if ( SizeSlider == null ) return;

            if ( SizeSlider.Value != Math.Round( SizeSlider.Value ) )
            {
                // Setting Value raises ValueChanged again, which then finds a whole number and
                // stops.
                SizeSlider.Value = Math.Round( SizeSlider.Value );
            }
            RefreshMouseRectangle( );
        }

        private void RefreshMouseRectangle()
        {
            if ( SizeSlider != null )
            {
                MouseRectangle.Width = SizeSlider.Value;
                MouseRectangle.Height = SizeSlider.Value;
            }
        }

        private Rectangle MouseRectangle = new Rectangle( ) { Stroke = new SolidColorBrush( Colors.Orange ), StrokeThickness = 1 };
        private List<Point3d> Points = new List<Point3d>( );
        private Point MouseDownPoint;
        private bool MouseIsDown;
        private Rectangle CurrentZone;

        /// <summary>
        /// Z holds the marker's side length taken from the slider.
        /// </summary>
        public struct Point3d
        {
            /// <summary>
            /// Calling this() lets the auto-properties be assigned inside a struct constructor.
            /// </summary>
            public Point3d( double x, double y, double z ) : this( )
            {
                X = x;
                Y = y;
                Z = z;
            }

            public double X { get; set; }

            public double Y { get; set; }

            public double Z { get; set; }
        }
    }
}
