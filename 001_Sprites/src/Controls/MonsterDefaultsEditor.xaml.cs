/*
 * Lets the user view and change the stored default stats of one enemy type. The type constructor
 * copies the five values from Defaults.Enemies into text boxes. Done parses them back, replaces
 * the dictionary entry and raises Done. Cancel raises Done without writing anything, so hosts
 * close the editor on that one event after either button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MedievalTowerDefense.Controls
{
    public partial class MonsterDefaultsEditor : UserControl
    {
        /// <summary>
        /// Key into Defaults.Enemies; only the type constructor sets it, and the Done handler
        /// writes under it.
        /// </summary>
        private Type MonsterType = null;

        public event EventHandler<EventArgs> Done;

        public MonsterDefaultsEditor()
        {
            InitializeComponent();
        }

        public MonsterDefaultsEditor(Type type)
            :this()
        {
            MonsterType = type;

            MonsterTypeTextBlock.Text = type.Name;
            HealthTextBox.Text = Defaults.Enemies[MonsterType].Health.ToString();
            PointsTextBox.Text = Defaults.Enemies[MonsterType].PointsForKill.ToString();
            VelocityTextBox.Text = Defaults.Enemies[MonsterType].Velocity.ToString();
            SlowDownFactorTextBox.Text = Defaults.Enemies[MonsterType].SlowDownFactor.ToString();
            SlowDownSecTextBox.Text = Defaults.Enemies[MonsterType].SlowDownSeconds.ToString();
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            // Fields are checked in screen order, and the first one that fails to parse shows its
            // message and returns, so nothing is saved unless all five parse. double.TryParse uses
            // the current culture, the same one the ToString calls used to fill the boxes.
            double health;
            if (!double.TryParse(HealthTextBox.Text, out health))
            {
                MessageBox.Show("Health is invalid");
                return;
            }

            double points;
            if (!double.TryParse(PointsTextBox.Text, out points))
            {
                MessageBox.Show("Points for Kill is invalid");
                return;
            }

            double velocity;
            if (!double.TryParse(VelocityTextBox.Text, out velocity))
            {
                MessageBox.Show("Velocity is invalid");
                return;
            }

            double slowDownFactor;
            if (!double.TryParse(SlowDownFactorTextBox.Text, out slowDownFactor))
            {
                MessageBox.Show("Slow Down Factor is invalid");
                return;
            }

            double slowDownSeconds;
            if (!double.TryParse(SlowDownSecTextBox.Text, out slowDownSeconds))
            {
                MessageBox.Show("Slow Down Seconds is invalid");
                return;
            }


            // A whole new EnemyDefault replaces the entry instead of the old one being edited in
            // place.
            Defaults.Enemies[MonsterType] = new EnemyDefault() 
            {
                 Velocity = velocity, 
                 Health = health,
                 PointsForKill = points,
                 SlowDownFactor = slowDownFactor,
                 SlowDownSeconds = slowDownSeconds
            };
            
            if (Done != null)
                Done(this, new EventArgs()); 
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (Done != null)
                Done(this, new EventArgs()); 
        }
    }
}
