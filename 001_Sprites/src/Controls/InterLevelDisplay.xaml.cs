/*
 * Overlay for the gap between levels. It is hidden when built, shows the next level's name once
 * SetNextLevel runs, and on OK hides itself and hands that level to GameState.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MedievalTowerDefense.Controls
{
    public partial class InterLevelDisplay : UserControl
    {
        private Level NextLevel;

        public InterLevelDisplay()
        {
            InitializeComponent();
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void SetNextLevel(Level level)
        {
            // Kept so the OK handler can start this level later.
            NextLevel = level;
            LevelNameTextBlock.Text = level.Name;
            
        }

        private void OkayButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
            // NextLevel is null unless SetNextLevel ran first.
            GameState.SetLevel(NextLevel);
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
