/*
 * Lets the user edit the level 0 defaults of one tower type. The Type constructor fills the text
 * boxes from Defaults.GetTower, and the Done button parses them back and writes them onto the
 * TowerDefault that GetTower returns. Both buttons raise Done so the host can close the editor,
 * but Cancel writes nothing. Values are shown with ToString and read with TryParse, both in the
 * current culture.
 */
using System.Windows.Controls.Primitives;

namespace MedievalTowerDefense.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Editor for the default values of a tower type.
    /// </summary>
    public partial class TowerDefaultsEditor : UserControl
    {
        #region Constructors (2) 

        /// <summary>
        /// Initializes a new instance of the <see cref="TowerDefaultsEditor"/> class.
        /// </summary>
        public TowerDefaultsEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TowerDefaultsEditor"/> class for the given tower type.
        /// </summary>
        public TowerDefaultsEditor(Type type)
            : this()
        {
            TowerType = type;
            TowerTypeTextBlock.Text = type.Name;
            // Only level 0 is read here and written back in DoneButton_Click, so this editor never
            // shows or changes higher levels.
            var towerDefault = Defaults.GetTower(type, 0);
            CostTextBox.Text = towerDefault.Cost.ToString();
            RangeTextBox.Text = towerDefault.Range.ToString();
            RateTextBox.Text = towerDefault.AttackRate.ToString();
            DamageTextBox.Text = towerDefault.Damage.ToString();
            PeircingTextBox.Text = towerDefault.Peircing.ToString();
        }

        #endregion Constructors 

        #region Event *

        /// <summary>
        /// Occurs when editing is finished or cancelled.
        /// </summary>
        public event EventHandler<EventArgs> Done;

        #endregion Event 

        #region Event Handlers (2) 

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (Done != null)
                Done(this, new EventArgs());
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            double cost;
            // Fields are checked in the order cost, range, rate, damage, Peircing. The first one
            // that fails to parse shows a message and returns before anything is written, so a
            // failed save changes no value. For example, a Range of "abc" reports only the range,
            // even if Damage is also bad.
            if (!double.TryParse(CostTextBox.Text, out cost))
            {
                MessageBox.Show("Cost is invalid");
                return;
            }
            double range;
            if (!double.TryParse(RangeTextBox.Text, out range))
            {
                MessageBox.Show("Range is invalid");
                return;
            }
            double rate;
            if (!double.TryParse(RateTextBox.Text, out rate))
            {
                MessageBox.Show("Rate is invalid");
                return;
            }
            double damage;
            if (!double.TryParse(DamageTextBox.Text, out damage))
            {
                MessageBox.Show("Damage is invalid");
                return;
            }
            int peircing;
            if (!int.TryParse(PeircingTextBox.Text, out peircing))
            {
                MessageBox.Show("Peircing is invalid");
                return;
            }

            // The object is fetched again here rather than kept from the constructor. The new
            // values reach other readers only if GetTower hands back a shared instance.
            var def = Defaults.GetTower(TowerType, 0);
            def.Level = 0;
            def.AttackRate = rate;
            def.Cost = cost;
            def.Damage = damage;
            def.Peircing = peircing;
            def.Range = range;
            if (Done != null)
                Done(this, new EventArgs());
        }

        
        #endregion Event Handlers 

        #region Fields (1) 

        /// <summary>
        /// This stays null when the parameterless constructor is used, because nothing else sets
        /// it.
        /// </summary>
        private Type TowerType;

        #endregion Fields 

    }
}
