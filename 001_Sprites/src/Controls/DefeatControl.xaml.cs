/*
 * Code-behind for a user control that holds no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace MedievalTowerDefense.Controls
{
    public partial class DefeatControl : UserControl
    {
        public DefeatControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
