/*
 * Shows the stats of either a placed tower or a tower type, read from Defaults.GetTower, and hides
 * itself when given null.
 */
using MedievalTowerDefense.Sprites;

namespace MedievalTowerDefense.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows the stats of a tower or tower type.
    /// </summary>
    public partial class TowerInfoControl : UserControl
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="TowerInfoControl"/> class.
        /// </summary>
        public TowerInfoControl()
        {
            InitializeComponent();
        }

        #endregion Constructors 

        public void DisplayInfo(object towerOrTowerType)
        {
            if (towerOrTowerType == null)
            {
                Visibility = Visibility.Collapsed;
                return;
            }
            Visibility = Visibility.Visible; 

            Type towerType;
            // A Tower instance supplies its runtime type and its current Level. Anything else is
            // cast to Type and shown at level 0, so passing any other kind of object throws
            // InvalidCastException.
            var tower = towerOrTowerType as Tower;
            var level = 0;
            if (tower != null)
            {
                towerType = towerOrTowerType.GetType();
                level = tower.Level;
            }
            else
            {
                towerType = (Type)towerOrTowerType;
            }
            var towerDefault = Defaults.GetTower(towerType, level);
            NameTextBox.Text = towerDefault.Name;
            Range.Text = "Range: " + towerDefault.Range.ToString();
            Rate.Text = "Attacks/Sec.: " + towerDefault.AttackRate.ToString();
            Peircing.Text = "Peircing: " + towerDefault.Peircing.ToString();
            Damage.Text = "Damage: " + towerDefault.Damage.ToString();
            // A type shows its base purchase cost, while a placed tower shows the value from
            // Defaults.CalculateTowerWorth.
            if (tower == null)
                Cost.Text = "Cost: $" + towerDefault.Cost.ToString();
            else
                Cost.Text = "Cost: $" + Defaults.CalculateTowerWorth(tower).ToString();

        }
    }
}
