/*
 * Spawns monsters of a chosen type in two ways. In a stream, one shared Timer creates a monster
 * every 1/StreamPerSecond seconds while StreamCheckBox is checked. In a burst, each Send click
 * starts its own DispatcherTimer that creates SendNumber monsters at SendPerSecond and then stops.
 * The text box handlers parse input into these fields and keep the timer interval and SendButton
 * state in step. SetMonsterType must be called before streaming can be turned on.
 */
using MedievalTowerDefense.Controls;
using MedievalTowerDefense.PathsAndZones;

namespace MedievalTowerDefense
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Collections.Generic;

    public partial class MonsterSender
    {
       
        #region Constructors (1) 

        public MonsterSender()
        {
            InitializeComponent();
            // These defaults are written before SendButton is disabled, so the button is off after
            // construction whatever the text handlers did.
            StreamMonstersPerSecondTextBox.Text = "1.5";
            SendTextBox.Text = "5";
            SendPerSecondTextBox.Text = "3.2";
            SendButton.IsEnabled = false;
            StreamCheckBox.IsEnabled = false;
            Timer.Tick += Timer_Tick;

        }

        #endregion Constructors 

        #region Event Handlers (14) 

        private void Timer_Tick(object sender, EventArgs e)
        {
            CreateMonster();
        }

        public MonsterSender(Type type) : this()
        {
            SetMonsterType(type);
        }

        public void SetMonsterType(Type type)
        {
            MonsterType = type;
            TypeNameTextBlock.Text = type.Name;
            // The handlers ignore their arguments, so calling them with null parses the current
            // text into the fields as if the user had typed it.
            StreamMonstersPerSecondTextBox_TextChanged(null, null);
            SendPerSecondTextBox_TextChanged(null, null);
            SendTextBox_TextChanged(null, null);
            StreamCheckBox.IsEnabled = true;
        }

        private void StreamMonstersPerSecondTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            double value;
            if (double.TryParse(StreamMonstersPerSecondTextBox.Text, out value) && value > 0)
            {
                StreamPerSecond = value;
                // For example, 1.5 per second gives an interval of about 0.667 seconds. Zero,
                // negative or unparsable input stops the stream instead.
                Timer.Interval = TimeSpan.FromSeconds(1.0D/StreamPerSecond);

                if (StreamCheckBox.IsChecked.Value) Timer.Start();
            }
            else
            {
                Timer.Stop();
            }
        }

        private bool CheckStreamPerSecond()
        {
            double value;
            return (double.TryParse(StreamMonstersPerSecondTextBox.Text, out value) && value > 0);
            
        }

        private void SendPerSecondTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            double value;
            if (double.TryParse(SendPerSecondTextBox.Text, out value) && value > 0)
            {
                // Each send field's handler also checks the other field, so the button is on only
                // when both fields parse.
                SendButton.IsEnabled = CheckSendNumber();
                SendPerSecond = value;
            }
            else
            {
                SendButton.IsEnabled = false;
            }
        }

        private void SendTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            // Any int passes, including 0 or negatives. Such a burst stops on its first tick
            // without creating a monster.
            if (int.TryParse(SendTextBox.Text, out value))
            {
                SendButton.IsEnabled = CheckSendPerSecond();
                SendNumber = value;
            }
            else
            {
                SendButton.IsEnabled = false;
            }
        }

        private bool CheckSendPerSecond()
        {
            double value;
            return (double.TryParse(SendPerSecondTextBox.Text, out value) && value > 0);
        }

        private bool CheckSendNumber()
        {
            int value;
            return (int.TryParse(SendTextBox.Text, out value));
        }

        private void StreamCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckStreamPerSecond()) 
                Timer.Start();
            else 
                Timer.Stop();
        }

        private void StreamCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Timer.Stop();
        }

        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            var timer = new DispatcherTimer();
            // Each burst gets its own timer and a (sent, target) entry, so several bursts can run
            // at once without sharing a count.
            Sender.Add(timer, Tuple.Create(0, SendNumber));
            timer.Interval = TimeSpan.FromSeconds(1.0D / SendPerSecond);
            timer.Tick+= sendTimer_Tick;
            timer.Start();
        }

        private void sendTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as DispatcherTimer;
            var tuple = Sender[timer];
            var currentCount = tuple.Item1;
            var desiredCount = tuple.Item2;
            // For example, a target of 5 at 3.2 per second ticks every 0.3125 seconds. Ticks one
            // to five create monsters, and the sixth stops the timer and drops its entry, about
            // 1.9 seconds after the click.
            if (currentCount < desiredCount)
            {
                CreateMonster();
                Sender[timer] = Tuple.Create(currentCount + 1, desiredCount);
            }
            else
            {
                timer.Stop();
                Sender.Remove(timer);
            }
        }

        private void CreateMonster()
        {
            // The new instance is not kept here. MonsterType must have a public constructor that
            // takes the current path's type, or CreateInstance throws.
            Activator.CreateInstance(MonsterType, new object[] { PathAndZoneFactory.CurrentPath });            
        }
        
        

        #endregion Event Handlers 

        #region Fields (6) 

        private Type MonsterType;
        private double SendPerSecond;
        private int SendNumber;
        private double StreamPerSecond;
        private Dictionary<DispatcherTimer, Tuple<int, int>> Sender = new Dictionary<DispatcherTimer, Tuple<int, int>>();
        private DispatcherTimer Timer = new DispatcherTimer();

        #endregion Fields 

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            var editor = new MonsterDefaultsEditor(MonsterType);
            editor.Done += editor_Done;
            // A z-index of 1000 draws the editor above surface children that have lower values.
            Canvas.SetZIndex(editor, 1000);
            GameState.Surface.Children.Add(editor);
            
        }

        /// <summary>
        /// Closes the editor opened by EditButton_Click by detaching this handler and taking the
        /// editor off the surface.
        /// </summary>
        void editor_Done(object sender, EventArgs e)
        {
            (sender as MonsterDefaultsEditor).Done -= editor_Done;
            GameState.Surface.Children.Remove(sender as MonsterDefaultsEditor);            
        }
    }
}
