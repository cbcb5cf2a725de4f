/*
 * Builds the tower shop. It creates one TowerButtonControl per tower type, splits the buttons
 * between two panels and tracks which tower type is currently chosen. It listens to the static
 * TowerButtonClick event and to GameState.PointsChanged, and rechecks every button's affordability
 * whenever points change. Clicks, Select and ClearSelection all go through OnSelectionChanged,
 * which raises TowerSelectionChanged and then repaints each button's selected state. Refresh
 * reloads each button's cost from Defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MedievalTowerDefense
{
    public partial class TowerSelectionControl : UserControl
    {
        /// <summary>
        /// Holds the same buttons as the two panels, in creation order, so cost checks can skip the
        /// panel walk.
        /// </summary>
        private List<TowerButtonControl> Buttons = new List<TowerButtonControl>();

        public TowerSelectionControl()
        {
            InitializeComponent();
            // Because the event is static, a click on any TowerButtonControl reaches this handler,
            // and each TowerSelectionControl instance adds its own subscription.
            TowerButtonControl.TowerButtonClick += new EventHandler<EventArgs>(TowerButtonControl_TowerButtonClick);
            GameState.PointsChanged += new EventHandler<EventArgs>(GameState_PointsChanged);

            // add buttons
            BuildButton("ArcherFrame1", 1.4, 1.4, 0, -16, typeof(Sprites.Archer),
                                        "Archer (press 'A') - Great power for a low price." + Environment.NewLine +
                                        "His fire arrow upgrade kills mummy boogers." + Environment.NewLine + 
                                        "Click to select, then click to place on map.");

            BuildButton("KnightFrame1", 1, 1, 0, -12, typeof(Sprites.Knight),
                                        "Spear Knight (press 'K') - Cheapest unit." + Environment.NewLine + 
                                        "Click to select, then click to place on map.");

            BuildButton("PaladinFrame1", 1.7, 1.7, 0, -38, typeof(Sprites.Paladin),
                                        "Paladin (press 'P') - Second highest damage for the cost" + Environment.NewLine + 
                                        "Click to select, then click to place on map.");

            BuildButton("FlailButton", 1.4, 1.4, 0, -32, typeof(Sprites.Flail),
                                        "Flail Knight (press 'F') - Swings in a circle damaging high numbers of units." + Environment.NewLine +
                                        "Great against snot rockets." + Environment.NewLine +
                                        "Click to select, then click to place on map.");

            BuildButton("CatapultFrame1", 1, 1, 0, 0, typeof(Sprites.Catapult),
                                        "Catapult (press 'C') - Most power/cost of any unit!" + Environment.NewLine + 
                                        "Click to select, then click to place on map.");

            BuildButton("BolasThrowerFrame1", 1, 1, 5, -5, typeof(Sprites.BolasThrower),
                                        "Bolas Thrower (press 'B') - His ranged attack temporarily slows enemy units but doesn't damage them." + Environment.NewLine + 
                                        "Click to select, then click to place on map.");

            // This is the seventh button. Count is 6 here, so it goes to Panel1, leaving Panel1
            // with four buttons and Panel2 with three.
            BuildButton("SnapTrapForMenu", .75, .75, 7, 0, typeof(Sprites.SnapTrap),
                                        "Trap (press 'T') - Each trap placed on the path only attacks once, dealing 5 damage to a single target." + Environment.NewLine +
                                        "Click to select, then click to place on map.");

            // make sure the player can't buy towers that are too expensive
            CheckCosts();
        }

        void GameState_PointsChanged(object sender, EventArgs e)
        {
            CheckCosts();
        }

        void CheckCosts()
        {
            foreach (var b in Buttons)
                b.CheckCost();
        }

        /// <summary>
        /// The image, scale and offset are set before SetTowerType, which reads the cost. That way
        /// each button already has its cost when the constructor's CheckCosts runs.
        /// </summary>
        void BuildButton(string image, double scaleX, double scaleY, double offsetX, double offsetY, Type type, string tooltip)
        {
            var button = new TowerButtonControl();
            ToolTipService.SetToolTip(button, tooltip);
            button.SetImageSource(ImageSourceCache.GetImageSource(image));
            button.SetScale(scaleX, scaleY);
            button.SetOffset(offsetX, offsetY);
            button.SetTowerType(type);
            // Buttons alternate between panels: even counts (0, 2, 4, 6) go to Panel1 and odd
            // counts go to Panel2.
            if ((Count % 2) == 0)
                Panel1.Children.Add(button);
            else
                Panel2.Children.Add(button);
            Count++;
            Buttons.Add(button);
        }

        #region selection

        void TowerButtonControl_TowerButtonClick(object sender, EventArgs e)
        {
            // Clicking the tower that is already selected clears the selection; clicking any other
            // tower switches to it.
            var tb = sender as TowerButtonControl;
            if (CurrentTowerSelection == tb.TowerType)
                CurrentTowerSelection = null;
            else
                CurrentTowerSelection = tb.TowerType;
            OnSelectionChanged();
        }

        void OnSelectionChanged()
        {
            // Listeners are told about the change before the buttons repaint their highlights.
            if (TowerSelectionChanged != null)
                TowerSelectionChanged(this, new TowerSelectionEventArgs(CurrentTowerSelection));
            foreach (var item in Panel1.Children.Concat(Panel2.Children))
            {
                var child = item as TowerButtonControl;
                if (child != null)
                    child.MarkSelection(CurrentTowerSelection == null ? "" : CurrentTowerSelection.Name);
            }
        }

        public void ClearSelection()
        {
            CurrentTowerSelection = null;
            OnSelectionChanged();
        }

        /// <summary>
        /// Unlike a click, Select never toggles: selecting the current type again keeps it
        /// selected.
        /// </summary>
        public void Select(Type type)
        {
            CurrentTowerSelection = type;
            OnSelectionChanged();
        }

        internal void Refresh()
        {
            foreach (var item in Panel1.Children.Concat(Panel2.Children))
            {
                var child = item as TowerButtonControl;
                if (child != null)
                {
                    // Reloads Cost and the cost text from Defaults, but leaves the affordability
                    // colour as it is until the next CheckCosts.
                    child.SetTowerType(child.TowerType);
                }
            }
        }

        /// <summary>
        /// A null value means no tower is selected.
        /// </summary>
        Type CurrentTowerSelection;
        #endregion

        public event EventHandler<TowerSelectionEventArgs> TowerSelectionChanged;
        /// <summary>
        /// Counts the buttons built so far; it is used only to alternate between the panels.
        /// </summary>
        int Count;
    }
}
