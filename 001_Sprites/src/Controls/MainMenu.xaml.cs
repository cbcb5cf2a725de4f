/*
 * Main menu overlay that turns its three custom buttons into the NewGameClicked, ResumeClicked and
 * ExitClicked events. Each handler first collapses the menu and then raises its event, so
 * listeners decide what happens next and must show the menu again themselves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MedievalTowerDefense.Controls
{
    public partial class MainMenu : UserControl
    {
        public event EventHandler<EventArgs> NewGameClicked;
        public event EventHandler<EventArgs> ResumeClicked;
        public event EventHandler<EventArgs> ExitClicked;

        public MainMenu()
        {
            InitializeComponent();
         
            this.NewGameButton.ButtonClicked +=new EventHandler<EventArgs>(NewGameButton_ButtonClicked);
            this.ReturnToGameButton.ButtonClicked += new EventHandler<EventArgs>(ReturnToGameButton_ButtonClicked);
            this.ExitButton.ButtonClicked+=new EventHandler<EventArgs>(ExitButton_ButtonClicked);
            
        }

        void ExitButton_ButtonClicked(object sender, EventArgs e)
        {
            // Hiding comes before raising, so a listener that shows the menu again is not undone.
            this.Visibility = System.Windows.Visibility.Collapsed;
            // An event with no subscribers is null, and invoking it would throw
            // NullReferenceException.
            if (ExitClicked != null)
            {
                ExitClicked(this, new EventArgs());
            }
        }

        void ReturnToGameButton_ButtonClicked(object sender, EventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
            if (ResumeClicked != null)
            {
                ResumeClicked(this, new EventArgs());
            }
        }

        void NewGameButton_ButtonClicked(object sender, EventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
            if (NewGameClicked != null)
            {
                NewGameClicked(this, new EventArgs());
            }
        }
    }
}
