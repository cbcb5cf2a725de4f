/*
 * A clickable user control whose text and three colours are dependency properties reached by
 * bindings through LayoutRoot's data context. Its look changes by toggling the visibility of named
 * elements. Enable and Disable swap the enabled and disabled rectangles and set IsEnabled, which
 * gates both the hover highlight and the ButtonClicked event. Select and Deselect show or collapse
 * the selection rectangle, and Selected reads that visibility back. The constructor leaves the
 * button enabled and deselected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MedievalTowerDefense.Controls
{
    public partial class CoolButton : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Defaults to the text "Test" until a value is set in XAML or code.
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(CoolButton), new PropertyMetadata("Test"));

        public string ButtonText
        {
            get
            {
                return (string)GetValue(ButtonTextProperty);
            }

            set
            {
                SetValue(ButtonTextProperty, value);
            }
        }

        /// <summary>
        /// Defaults to blue; DisabledColor defaults to dark gray and SelectedColor to cyan.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(CoolButton), new PropertyMetadata(Colors.Blue));

        public Color Color
        {
            get
            {
                return (Color)GetValue(ColorProperty);
            }

            set
            {
                SetValue(ColorProperty, value);
            }
        }

        public static readonly DependencyProperty DisabledColorProperty = DependencyProperty.Register("DisabledColor", typeof(Color), typeof(CoolButton), new PropertyMetadata(Colors.DarkGray));

        public Color DisabledColor
        {
            get
            {
                return (Color)GetValue(DisabledColorProperty);
            }

            set
            {
                SetValue(DisabledColorProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(CoolButton), new PropertyMetadata(Colors.Cyan));

        public Color SelectedColor
        {
            get
            {
                return (Color)GetValue(SelectedColorProperty);
            }

            set
            {
                SetValue(SelectedColorProperty, value);
            }
        }
        #endregion

        #region Events
        public event EventHandler<EventArgs> ButtonClicked;
        #endregion

        #region Properties

        /// <summary>
        /// Selected keeps no field of its own: its value is the visibility of SelectedRectangle, so
        /// it always agrees with the last Select or Deselect call.
        /// </summary>
        public bool Selected
        {
            get
            {
                return SelectedRectangle.Visibility == Visibility.Visible;
            }
            set
            {
                if (value)
                {
                    Select();
                }
                else
                {
                    Deselect();
                }
            }
        }

        #endregion // Properties
        #region Public Methods

        public void Select()
        {
            SelectedRectangle.Visibility = Visibility.Visible;
        }

        public void Deselect()
        {
            SelectedRectangle.Visibility = Visibility.Collapsed;
        }

        #endregion

        public CoolButton()
        {
            // Required to initialize variables
            InitializeComponent();
            // Setting the data context to the control itself lets bindings inside LayoutRoot reach
            // ButtonText and the colour properties.
            LayoutRoot.DataContext = this;

            MouseEnter += StartButton_MouseEnter;
            MouseLeave += StartButton_MouseLeave;
            MouseLeftButtonDown += StartButton_MouseLeftButtonDown;
            // Enable and Deselect run after InitializeComponent, so the starting visibility of the
            // rectangles is set here whatever the XAML declares.
            Enable();
            Deselect();
        }

        public void Enable()
        {
            EnabledRectangle.Visibility = Visibility.Visible;
            DisabledRectangle.Visibility = Visibility.Collapsed;
            // IsEnabled is the flag both mouse handlers check; the rectangles only change what is
            // drawn.
            IsEnabled = true;
        }

        public void Disable()
        {
            EnabledRectangle.Visibility = Visibility.Collapsed;
            DisabledRectangle.Visibility = Visibility.Visible;
            IsEnabled = false;
        }

        #region Private Event Handlers

        /// <summary>
        /// Whenever the button is clicked, we raise an event...
        /// </summary>
        /// <param name="sender">Who to notify</param>
        /// <param name="e">Not used</param>
        private void StartButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks are ignored while the button is disabled or when no handler is subscribed.
            // The event is raised on the button press, not on release.
            if (IsEnabled && ButtonClicked != null)
            {
                ButtonClicked(this, new EventArgs());
            }
        }

        /// <summary>
        /// Once the mouse is no longer hovering over the button, we return to normal...
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Not used</param>
        private void StartButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving always restores the normal look, enabled or not, so a highlight still
            // showing when Disable was called is cleared here.
            MouseNotOver.Visibility = Visibility.Visible;
            MouseOver.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// When the mouse is hovering over the button, we show the mouse over highlight...
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Not used</param>
        private void StartButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // If the button is enabled, we show mouse over
            if (IsEnabled)
            {
                MouseNotOver.Visibility = Visibility.Collapsed;
                MouseOver.Visibility = Visibility.Visible;
            }
            // Otherwise, we shutdown any active highlight
            else
            {
                MouseNotOver.Visibility = Visibility.Visible;
                MouseOver.Visibility = Visibility.Collapsed;
            }
        }

        #endregion // Private Event Handlers

    }
}
