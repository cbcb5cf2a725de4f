/*
 * Drives a start control with two modes switched by Enable and Disable. While not running, a left
 * press raises ButtonClicked. While running, holding the left button sets
 * SpriteLibrary.GameClock.TimeFactor to 3, and releasing sets it back to 1. The mouse is captured
 * during the hold, so the release still arrives here if the pointer leaves the control. Hover
 * visuals follow the control's IsEnabled property, not the running mode.
 */
using System.Windows;
using System.Windows.Input;

namespace MedievalTowerDefense.Controls
{
    public partial class StartButton
    {
        public StartButton()
        {
            InitializeComponent();

            MouseEnter += StartButton_MouseEnter;
            MouseLeave += StartButton_MouseLeave;
            MouseLeftButtonDown += StartButton_MouseLeftButtonDown;
            MouseLeftButtonUp += StartButton_MouseLeftButtonUp;
            // The control starts with the disabled look but with IsRunning false, so a press still
            // raises ButtonClicked until Enable or Disable is called.
            IsRunning = false;
            EnabledRectangle.Visibility = Visibility.Collapsed;
            DisabledRectangle.Visibility = Visibility.Visible;
        }

        public bool IsRunning { get; set; }
        private void StartButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This runs on every release, whether or not the control is running, so any speed-up
            // ends as soon as the button comes up.
            SpriteLibrary.GameClock.TimeFactor = 1.0D;
            SelectedRectangle.Visibility = Visibility.Collapsed;
            ReleaseMouseCapture();
        }
        
        public void SetLevelName(string text)
        {
            LevelTextBlock.Text = text;
        }
        

        public void Enable()
        {
            EnabledRectangle.Visibility = Visibility.Visible;
            DisabledRectangle.Visibility = Visibility.Collapsed;
            StartTextBlock.Text = "Start";
            IsRunning = false;
        }

        public void Disable()
        {
            EnabledRectangle.Visibility = Visibility.Collapsed;
            DisabledRectangle.Visibility = Visibility.Visible;
            StartTextBlock.Text = "Speed Up...";
            IsRunning = true;

        }

        public event System.EventHandler<System.EventArgs> ButtonClicked;

        private void StartButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsRunning is read again after the event is raised, so a ButtonClicked handler that
            // calls Disable makes this same press start the speed-up.
            if (!IsRunning && ButtonClicked != null) ButtonClicked(this, new System.EventArgs());
            
            if (IsRunning)
            {
                SelectedRectangle.Visibility = Visibility.Visible;
                SpriteLibrary.GameClock.TimeFactor = 3.0D;
                CaptureMouse();
            }
        }

        private void StartButton_MouseLeave(object sender, MouseEventArgs e)
        {
            MouseNotOver.Visibility = Visibility.Visible;
            MouseOver.Visibility = Visibility.Collapsed;
        }

        private void StartButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // IsEnabled here is the element's inherited property, not the state set by Enable or
            // Disable.
            if (IsEnabled)
            {
                MouseNotOver.Visibility = Visibility.Collapsed;
                MouseOver.Visibility = Visibility.Visible;
            }
            else
            {
                MouseNotOver.Visibility = Visibility.Visible;
                MouseOver.Visibility = Visibility.Collapsed;
            }
        }
    }
}
