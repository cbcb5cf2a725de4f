/*
 * Keeps the instructions text and a monster panel in the same place and shows one at a time. The
 * constructor starts with the panel collapsed. The info button then swaps which of the two is
 * visible and relabels itself with the name of the view it will switch to next.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MedievalTowerDefense.Controls
{
    public partial class InstructionsControl : UserControl
    {
        public InstructionsControl()
        {
            InitializeComponent();

            this.MonsterPanel.Visibility = System.Windows.Visibility.Collapsed;

            this.MonsterInfoButton.ButtonClicked += new EventHandler<EventArgs>(MonsterInfoButton_ButtonClicked);
        }

        void MonsterInfoButton_ButtonClicked(object sender, EventArgs e)
        {
            // Only the panel's visibility is tested, and both branches set the text to the
            // opposite state, so exactly one of the two is shown.
            if (MonsterPanel.Visibility == System.Windows.Visibility.Collapsed)
            {
                this.InstructionsTextBlock.Visibility = System.Windows.Visibility.Collapsed;
                MonsterPanel.Visibility = System.Windows.Visibility.Visible;
                this.MonsterInfoButton.ButtonText = "Instructions";
            }
            else
            {
                this.InstructionsTextBlock.Visibility = System.Windows.Visibility.Visible;
                MonsterPanel.Visibility = System.Windows.Visibility.Collapsed;
                this.MonsterInfoButton.ButtonText = "Monster Info";
            }
        }
    }
}
