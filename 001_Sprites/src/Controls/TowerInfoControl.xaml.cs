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
            var tower = towerOrTowerType as Tower;
            var level = 0;
            if (tower != null)
            {
                towerType = towerOrTowerType.GetType();
                level = (towerOrTowerType as Tower).Level;
            }
            else
            {
                towerType = (Type)towerOrTowerType;
            }
            var el = Defaults.GetTower(towerType, level);
            NameTextBox.Text = el.Name;
            Range.Text = "Range: " + el.Range.ToString();
            Rate.Text = "Attacks/Sec.: " + el.AttackRate.ToString();
            Peircing.Text = "Peircing: " + el.Peircing.ToString();
            Damage.Text = "Damage: " + el.Damage.ToString();
            if (tower == null)
                Cost.Text = "Cost: $" + el.Cost.ToString();
            else
                Cost.Text = "Cost: $" + Defaults.CalculateTowerWorth(tower).ToString();

        }
    }
}
