/*
 * Code-behind for a user control that only loads its XAML content and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MedievalTowerDefense.Controls
{
    public partial class VictoryControl : UserControl
    {
        public VictoryControl()
        {
            InitializeComponent();
        }
        
    }
}
