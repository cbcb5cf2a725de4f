/*
 * Provides a level editor where wave definitions are typed as text, with one button per enemy type
 * that appends a default wave line for that type. The constructor builds these buttons from the
 * keys of Defaults.Enemies and seeds the text box with two sample levels. The Done button raises
 * Done with Canceled false only when GameState.ParseLevels accepts the text. The Cancel button
 * raises Done with Canceled true whenever a handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MedievalTowerDefense.Controls
{
    public partial class LevelEditorControl : UserControl
    {
        public event EventHandler<LevelEditorEventArgs> Done;
        
        public LevelEditorControl()
        {
            InitializeComponent();

            foreach (Type monsterType in Defaults.Enemies.Keys)
	        {
                // Tag holds the enemy Type itself, so button_Click can read the name back from the
                // clicked button.
                Button monsterButton = new Button()
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    VerticalAlignment =  VerticalAlignment.Center,
                    Content = monsterType.Name,
                    Margin = new Thickness(5),
                    Tag = monsterType
                };
                HelperButtonPanel.Children.Add(monsterButton);
                monsterButton.Click += new RoutedEventHandler(button_Click);
	        }

            WavesTextBox.Text = "Level 1\r\n\r\n" +
                                "in 0 seconds 2 BoogerMonster at 1.5 per second\r\n" +
                                "in 0 seconds 20 SnotRocket at 1 per second\r\n\r\n" +
                                "Level 2\r\n\r\n" +
                                "in 0 seconds 5 BoogerMonster at 1.5 per second\r\n" +
                                "in 0 seconds 20 SnotRocket at 1 per second\r\n";
            
        }

        void button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            Type monsterType = btn.Tag as Type;

            //add a line to the text box

            
            if (!WavesTextBox.Text.EndsWith(Environment.NewLine) && !WavesTextBox.Text.EndsWith("\r"))
            {
                // Forces the new wave onto its own line; a text box ending in a bare "\r" is
                // treated as already broken.
                WavesTextBox.Text += Environment.NewLine;
            }            

            // Each click adds a wave of one enemy of that type, starting at 0 seconds and spawning
            // at 2.5 per second.
            WavesTextBox.Text += "in 0 seconds 1 " + monsterType.Name + " at 2.5 per second" + Environment.NewLine;

        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
               
            // When parsing fails, no event is raised, so listeners are never told the edit
            // finished.
            if (GameState.ParseLevels(WavesTextBox.Text) && Done != null)
                Done(this, new LevelEditorEventArgs(false));
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (Done != null)
                Done(this, new LevelEditorEventArgs(true)); 

        }
    }
}
