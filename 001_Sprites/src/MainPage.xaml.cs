/*
 * Hosts the game screen: it turns keyboard and mouse input into tower selection, placement,
 * upgrades and sales, and keeps the side panels in step with the GameState events raised as play
 * goes on. The constructor wires input and the placement manager, while the menus and overlay
 * screens are only built once the page has loaded, when GameState is handed the canvas and the
 * points and lives text blocks. Levels run in a loop: NextLevel is fetched, shown on the start
 * button with its fading anecdote, started by the start button, and fetched again when GameState
 * reports the level is over. Overlay screens (menu, new game, victory, defeat, instructions) are
 * shown and hidden by toggling Visibility, and the menu also stops and restarts GameClock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Threading;
using MedievalTowerDefense.Sprites;
using SpriteLibrary;
using System.Windows.Media.Effects;
using MedievalTowerDefense.Controls;
using MedievalTowerDefense.PathsAndZones;

namespace MedievalTowerDefense
{
	public partial class MainPage : UserControl
	{
		private TowerPlacementManager TowerPlacementManager;
		private NewGameControl NewGameControl;
		/// <summary>
		/// Level that the start button will launch; it is refreshed after a new game, a level
		/// ending, an editor reset or the Ctrl+Alt+Shift+N shortcut.
		/// </summary>
		private Level NextLevel;
        /// <summary>
        /// Price of the selected tower's next upgrade, cached when the selection changes so that
        /// each points change can re-check affordability without looking the tower up again.
        /// </summary>
        private double currentUpgradeCost;
		private MainMenu MainMenu;
		private VictoryControl VictoryControl;
		private DefeatControl DefeatControl;
		private InstructionsControl InstructionsControl;
		private LevelEditorControl LevelEditor;
        /// <summary>
        /// Borders drawn for the bonus zone overlay; an empty list means the overlay is off, so the
        /// bonus zones button uses its count as the toggle state.
        /// </summary>
        private List<Border> BonusZones = new List<Border>();

		public MainPage()
		{
			InitializeComponent();

			var preloadImage = ImageSourceCache.GetImageSource(@"ArcherFrame1");
			EditPanel.Visibility = Visibility.Collapsed;

			// One MonsterSender per enemy type in Defaults.Enemies goes into EditPanel, which
			// stays collapsed until the EditMonsters checkbox is checked.
			foreach (var enemy in Defaults.Enemies.Keys)
			{
				var sender = new MonsterSender(enemy);
				EditPanel.Children.Add(sender);
			}

			Loaded += MainPage_Loaded;
			MainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
			MainCanvas.MouseMove += MainCanvas_MouseMove;
			MainCanvas.MouseRightButtonDown += new MouseButtonEventHandler(MainCanvas_MouseRightButtonDown);

			// The placement manager shares TowerSelection, so canvas clicks and moves below act on
			// whichever tower type is picked there.
			TowerPlacementManager = new TowerPlacementManager(TowerSelection);

			KeyDown += new KeyEventHandler(MainPage_KeyDown);
		}

        string cheatText = string.Empty;
        private void MainPage_KeyDown(object sender, KeyEventArgs e)
        {
            // Only with Ctrl, Alt and Shift all held: M adds 10000 points, N starts the next level
            // at once through the start button handler, and E reveals the EditMonsters checkbox.
            if (Keyboard.Modifiers == (ModifierKeys.Alt | ModifierKeys.Shift | ModifierKeys.Control))
            {
                if (e.Key == Key.M)
                {
                    GameState.Points += 10000;
                }

                if (e.Key == Key.N)
                {
                    NextLevel = GameState.GetNextLevel();
                    if (NextLevel != null)
                    {
                        StartButton.SetLevelName(NextLevel.Name);
                        this.SetAnecdoteText(NextLevel.Text);

                        StartButton.Enable();
                        StartButton_ButtonClicked(null, null);
                    }

                    e.Handled = true;
                }

                if (e.Key == Key.E)
                {
                    EditMonsters.Visibility = Visibility.Visible;
                }
            }

            // Single keys mirror the tower picker: Escape clears it and each letter selects one
            // tower type, the same as clicking it in TowerSelection.
            if (e.Key == Key.Escape)
            {
                TowerSelection.ClearSelection();
            }

            if (e.Key == Key.K)
            {
                TowerSelection.Select(typeof(Sprites.Knight));
            }

            if (e.Key == Key.A)
            {
                TowerSelection.Select(typeof(Sprites.Archer));
            }

            if (e.Key == Key.T)
            {
                TowerSelection.Select(typeof(Sprites.SnapTrap));
            }

            if (e.Key == Key.F)
            {
                TowerSelection.Select(typeof(Sprites.Flail));
            }

            if (e.Key == Key.P)
            {
                TowerSelection.Select(typeof(Sprites.Paladin));
            }

            if (e.Key == Key.C)
            {
                TowerSelection.Select(typeof(Sprites.Catapult));
            }

            if (e.Key == Key.B)
            {
                TowerSelection.Select(typeof(Sprites.BolasThrower));
            }

            // U is ignored while a tower is being carried on the cursor for placement, so it only
            // upgrades an already placed, selected tower.
            if (e.Key == Key.U && !TowerPlacementManager.CursorIsTower)
            {
                UpgradeButton_ButtonClicked(null, null);
            }
        }

        void MainCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Right-click cancels both the tower being carried and the picker's highlight; marking
			// the event handled also keeps the Silverlight context menu from opening.
			TowerPlacementManager.SetTowerSelection(null);
			TowerSelection.ClearSelection();
			e.Handled = true;
		}

		void MainCanvas_MouseMove(object sender, MouseEventArgs e)
		{
			// Positions are taken relative to MainCanvas so the placement manager works in the
			// same coordinates as the sprites on it.
			TowerPlacementManager.UpdateMousePosition(e.GetPosition(MainCanvas));
		}

		void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			TowerPlacementManager.ProcessClick(e.GetPosition(MainCanvas));
		}

		/// <summary>
		/// Called from Loaded rather than the constructor; each overlay is added to LayoutRoot
		/// after the XAML content, and all but NewGameControl start collapsed, so the new game
		/// screen is what shows first.
		/// </summary>
		private void InitializeMenusAndScreens()
		{
			NewGameControl = new NewGameControl();
			NewGameControl.StartPushed += NewGameControl_StartPushed;
			LayoutRoot.Children.Add(NewGameControl);

			LevelAnecdotesTextBlock.Text = string.Empty;


			MainMenu = new MainMenu();
			MainMenu.ResumeClicked += MainMenu_ResumeClicked;
			MainMenu.ExitClicked += MainMenu_ExitClicked;
			MainMenu.NewGameClicked += MainMenu_NewGameClicked;
			MainMenu.InstructionsButton.ButtonClicked += InstructionsButton_ButtonClicked;
			LayoutRoot.Children.Add(MainMenu);
			MainMenu.Visibility = Visibility.Collapsed;

			VictoryControl = new VictoryControl();
			VictoryControl.Visibility = Visibility.Collapsed;
			LayoutRoot.Children.Add(VictoryControl);
			VictoryControl.OkayButton.ButtonClicked += VictoryControlOkayButton_ButtonClicked;

			DefeatControl = new DefeatControl();
			DefeatControl.Visibility = Visibility.Collapsed;
			LayoutRoot.Children.Add(DefeatControl);
			DefeatControl.OkayButton.ButtonClicked += DefeatControlOkayButton_ButtonClicked;

			InstructionsControl = new InstructionsControl();
			InstructionsControl.Visibility = Visibility.Collapsed;
			LayoutRoot.Children.Add(InstructionsControl);
			InstructionsControl.DoneButton.ButtonClicked += InstructionsDoneButton_ButtonClicked;

            GameState.MusicLevelChanged += GameState_MusicLevelChanged;
		}

        void GameState_MusicLevelChanged(object sender, EventArgs e)
        {
            // Keeps the media player's volume tied to the music level held in GameState, which the
            // music slider sets.
            MusicPlayer.Volume = GameState.MusicLevel;
        }

		/// <summary>
		/// Instructions and the main menu swap places: opening one collapses the other, and Done
		/// brings the menu back.
		/// </summary>
		private void InstructionsButton_ButtonClicked(object sender, EventArgs e)
		{
			MainMenu.Visibility = Visibility.Collapsed;
			InstructionsControl.Visibility = Visibility.Visible;
		}
		private void InstructionsDoneButton_ButtonClicked(object sender, EventArgs e)
		{
			MainMenu.Visibility = Visibility.Visible;
			InstructionsControl.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// After a win or a loss, OK leads straight to the new game screen rather than the main
		/// menu.
		/// </summary>
		private void VictoryControlOkayButton_ButtonClicked(object sender, EventArgs e)
		{
			VictoryControl.Visibility = Visibility.Collapsed;
			NewGameControl.Visibility = Visibility.Visible;
		}

		private void DefeatControlOkayButton_ButtonClicked(object sender, EventArgs e)
		{
			DefeatControl.Visibility = Visibility.Collapsed;
			NewGameControl.Visibility = Visibility.Visible;
		}

		void MainPage_Loaded(object sender, RoutedEventArgs e)
		{
			// Menus must exist before the GameState handlers below can show them, so they are
			// built first.
			this.InitializeMenusAndScreens();

			MenuButton.ButtonClicked += new EventHandler<EventArgs>(MenuButton_ButtonClicked);
			StartButton.ButtonClicked += new EventHandler<EventArgs>(StartButton_ButtonClicked);

			GameState.LevelIsOver += new EventHandler<EventArgs>(GameState_LevelIsOver);
			GameState.GameIsOver += new EventHandler<EventArgs>(GameState_GameIsOver);
			GameState.SelectedTowerChanged += new EventHandler<EventArgs>(GameState_SelectedTowerChanged);
			GameState.PointsChanged += new EventHandler<EventArgs>(GameState_PointsChanged);

			FirstButton.ButtonClicked += new EventHandler<EventArgs>(FirstButton_ButtonClicked);
			LastButton.ButtonClicked += new EventHandler<EventArgs>(LastButton_ButtonClicked);
			ClosestButton.ButtonClicked += new EventHandler<EventArgs>(ClosestButton_ButtonClicked);
			StrongestButton.ButtonClicked += new EventHandler<EventArgs>(StrongestButton_ButtonClicked);
			WeakestButton.ButtonClicked += new EventHandler<EventArgs>(WeakestButton_ButtonClicked);
			SellButton.ButtonClicked += new EventHandler<EventArgs>(SellButton_ButtonClicked);
			UpgradeButton.ButtonClicked += new EventHandler<EventArgs>(UpgradeButton_ButtonClicked);

			TowerSelection.TowerSelectionChanged += new EventHandler<TowerSelectionEventArgs>(TowerSelection_TowerSelectionChanged);


			// GameState draws sprites on MainCanvas and writes points and lives into these text
			// blocks; the level editor and bonus zones below also add to this Surface.
			GameState.Surface = MainCanvas;
			GameState.PointsDisplay = PointsTextBlock;
			GameState.LivesDisplay = MissedMonstersTextBlock;
		}

		private void GameState_GameIsOver(object sender, EventArgs e)
		{
			// Any lives left when the game ends count as victory; zero or fewer show the defeat
			// screen.
			if (GameState.Lives > 0)
			{
				VictoryControl.Visibility = Visibility.Visible;
			}
			else
			{
				DefeatControl.Visibility = Visibility.Visible;
			}
		}

		private void MainMenu_NewGameClicked(object sender, EventArgs e)
		{
			MainMenu.Visibility = Visibility.Collapsed;
			NewGameControl.Visibility = Visibility.Visible;
		}

		private void MainMenu_ExitClicked(object sender, EventArgs e)
		{
			HtmlPage.Window.Navigate(new Uri("http://studio.example"));
		}

		private void MainMenu_ResumeClicked(object sender, EventArgs e)
		{
			// Resume restarts the clock that the menu button stopped, so the game is paused while
			// the menu is open.
			GameClock.Start();
			MainMenu.Visibility = Visibility.Collapsed;
		}

		private void MenuButton_ButtonClicked(object sender, EventArgs e)
		{
			GameClock.Stop();
			MainMenu.Visibility = Visibility.Visible;
		}

		private void SellButton_ButtonClicked(object sender, EventArgs e)
		{
			// if they sell a tower, they get back 75%
			GameState.Points += Math.Round(Defaults.CalculateTowerWorth(GameState.SelectedTower) * 0.75);
			GameState.SelectedTower.Remove();
			GameState.Select(null);
		}

		private void UpgradeButton_ButtonClicked(object sender, EventArgs e)
		{
            if (GameState.SelectedTower == null)
            {
                return;
            }
            
			// Example: a level 1 tower whose type allows up to level 3 passes the check, so the
			// level 2 definition is fetched and its cost compared against the points; at level 3
			// nothing happens.
			var maxLevel = Defaults.GetMaxUpgradeLevel(GameState.SelectedTower.GetType());

			if (GameState.SelectedTower.Level + 1 <= maxLevel)
			{
				var newTower = Defaults.GetTower(GameState.SelectedTower.GetType(), GameState.SelectedTower.Level + 1);

				// When points fall short the press does nothing; the button is already disabled in
				// that case by CheckIfEnoughMoneyForUpgrade.
				if (newTower.Cost <= GameState.Points)
				{
					GameState.Points -= newTower.Cost;
					GameState.SelectedTower.Upgrade();
                    var selected = GameState.SelectedTower;
                    GameState.Select(null);
                    GameState.Select(selected); //Hack to get it to refresh the display correctly
				}
			}
		}

		/// <summary>
		/// Only TrackingTower instances have a target priority; for any other selected tower the
		/// press is ignored. The buttons are then re-highlighted from the value the tower now
		/// holds.
		/// </summary>
		private void SetPriority(TargetPriority priority)
		{
            if (GameState.SelectedTower == null)
            {
                return;
            }
            
			var tower = GameState.SelectedTower as TrackingTower;
			if (tower != null)
			{
				tower.TargetPriority = priority;
				this.SelectTargetMode(tower.TargetPriority);
			}
		}

		void WeakestButton_ButtonClicked(object sender, EventArgs e)
		{
			SetPriority(TargetPriority.Weakest);
		}

		void StrongestButton_ButtonClicked(object sender, EventArgs e)
		{
			SetPriority(TargetPriority.Strongest);
		}

		void ClosestButton_ButtonClicked(object sender, EventArgs e)
		{
			SetPriority(TargetPriority.Closest);
		}

		void LastButton_ButtonClicked(object sender, EventArgs e)
		{
			SetPriority(TargetPriority.Last);
		}

		void FirstButton_ButtonClicked(object sender, EventArgs e)
		{
			SetPriority(TargetPriority.First);
		}

		/// <summary>
		/// Starting a new game fetches the next level, hides the tower panel, loads lives and
		/// starting points for the chosen Defaults.Difficulty, and resets the clock.
		/// </summary>
		private void NewGameControl_StartPushed(object sender, EventArgs e)
		{
			TowerSelection.Refresh();
			NextLevel = GameState.GetNextLevel();
			StartButton.SetLevelName(NextLevel.Name);
			this.SetAnecdoteText(NextLevel.Text);
			StartButton.Enable();
			BottomPanel.Visibility = Visibility.Collapsed;
			TowerInfo.DisplayInfo(null);
			GameState.Lives = Defaults.Lives[Defaults.Difficulty];
			GameState.Points = Defaults.StartPoints[Defaults.Difficulty];
			GameClock.Reset();
		}

		private void GameState_SelectedTowerChanged(object sender, EventArgs e)
		{
			// Runs on every selection change; the info panel is refreshed first, then the bottom
			// panel is filled only for a placed tower that is not a placement cursor.
			TowerInfo.DisplayInfo(GameState.SelectedTower);

			if (GameState.SelectedTower != null && !TowerPlacementManager.CursorIsTower)
			{
				var trackingTower = GameState.SelectedTower as TrackingTower;
				if (trackingTower != null)
				{
					this.ShowTargetModeButtons();
					this.SelectTargetMode(trackingTower.TargetPriority);

                    // Asking for Level + 1 doubles as the max-level test: a null result means
                    // there is no upgrade, so the button is hidden instead.
                    var newUpgradeTower = Defaults.GetTower(GameState.SelectedTower.GetType(), GameState.SelectedTower.Level + 1);

                    if (newUpgradeTower != null)
                    {
                        UpgradeButton.Visibility = Visibility.Visible;
                        UpgradeButton.ButtonText = "Upgrade for $" + newUpgradeTower.Cost;
                        currentUpgradeCost = newUpgradeTower.Cost;
                        CheckIfEnoughMoneyForUpgrade();
                    }
                    else
                    {
                        UpgradeButton.Visibility = Visibility.Collapsed;
                    }
				}
				else
				{
					HideTargetModeButtons();
					UpgradeButton.Visibility = Visibility.Collapsed;
				}
                // Sell text uses the same 75 percent as SellButton_ButtonClicked, formatted with
                // no decimals; a worth of 200 shows "Sell for $150".
                SellButton.ButtonText = "Sell for $" + (Defaults.CalculateTowerWorth(GameState.SelectedTower) * 0.75).ToString("F0");

				BottomPanel.Visibility = Visibility.Visible;
			}
			else
			{
				BottomPanel.Visibility = Visibility.Collapsed;
			}
		}

        private void GameState_PointsChanged(object sender, EventArgs e)
        {
            CheckIfEnoughMoneyForUpgrade();
        }

        /// <summary>
        /// Only acts while the upgrade button is visible, because currentUpgradeCost is left over
        /// from the last tracking tower when the button is hidden. Example: cost 120 with 100
        /// points disables it, and once points reach 120 it is enabled again.
        /// </summary>
        private void CheckIfEnoughMoneyForUpgrade()
        {
            if (UpgradeButton.Visibility == Visibility.Visible)
            {
                if (currentUpgradeCost <= GameState.Points)
                {
                    UpgradeButton.Enable();
                }
                else
                { 
                    UpgradeButton.Disable();
                }
            }
        }

		private void ShowTargetModeButtons()
		{
			TargetModeTextBlock.Visibility = Visibility.Visible;
			ClosestButton.Visibility = Visibility.Visible;
			FirstButton.Visibility = Visibility.Visible;
			LastButton.Visibility = Visibility.Visible;
			StrongestButton.Visibility = Visibility.Visible;
			WeakestButton.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Exactly one button ends up highlighted, the one matching priority; a value outside these
		/// five leaves all of them deselected.
		/// </summary>
		private void SelectTargetMode(TargetPriority priority)
		{
			if (priority == TargetPriority.Closest)
			{
				ClosestButton.Select();
			}
			else
			{
				ClosestButton.Deselect();
			}

			if (priority == TargetPriority.First)
			{
				FirstButton.Select();
			}
			else
			{
				FirstButton.Deselect();
			}

			if (priority == TargetPriority.Last)
			{
				LastButton.Select();
			}
			else
			{
				LastButton.Deselect();
			}

			if (priority == TargetPriority.Strongest)
			{
				StrongestButton.Select();
			}
			else
			{
				StrongestButton.Deselect();
			}

			if (priority == TargetPriority.Weakest)
			{
				WeakestButton.Select();
			}
			else
			{
				WeakestButton.Deselect();
			}
		}

		private void HideTargetModeButtons()
		{
			TargetModeTextBlock.Visibility = Visibility.Collapsed;
			ClosestButton.Visibility = Visibility.Collapsed;
			FirstButton.Visibility = Visibility.Collapsed;
			LastButton.Visibility = Visibility.Collapsed;
			StrongestButton.Visibility = Visibility.Collapsed;
			WeakestButton.Visibility = Visibility.Collapsed;
		}

		private void TowerSelection_TowerSelectionChanged(object sender, TowerSelectionEventArgs e)
		{
			// While picking a tower type to place, the info panel shows that type rather than a
			// placed tower.
			this.TowerInfo.DisplayInfo(e.TowerType);
		}


		private void LevelTesterButton_Click(object sender, RoutedEventArgs e)
		{
			// Any editor already on the surface is removed before a new one is added, so only one
			// is ever open; z-index 1000 keeps it above the game sprites.
			if (LevelEditor != null && GameState.Surface.Children.Contains(LevelEditor))
			{
				GameState.Surface.Children.Remove(LevelEditor);
			}

			LevelEditor = new LevelEditorControl();
			LevelEditor.Done += new EventHandler<LevelEditorEventArgs>(editor_Done);
			Canvas.SetZIndex(LevelEditor, 1000);
			GameState.Surface.Children.Add(LevelEditor);
		}

		void editor_Done(object sender, LevelEditorEventArgs e)
		{
			// Delegates compare by target and method, so this new delegate removes the one added
			// when the editor opened.
			LevelEditor.Done -= new EventHandler<LevelEditorEventArgs>(editor_Done);

			if (LevelEditor != null && GameState.Surface.Children.Contains(LevelEditor))
			{
				GameState.Surface.Children.Remove(LevelEditor);
			}

			LevelEditor = null;

			// A canceled edit leaves the game as it was; otherwise the level is cleared and the
			// next one is loaded onto the start button.
			if (!e.Canceled)
			{
				ResetGame();
			}
		}

		private void ResetGame()
		{
			// SetLevel(null) clears the running level before GetNextLevel, so the next level is
			// looked up from a fresh state.
			GameState.SetLevel(null);
			NextLevel = GameState.GetNextLevel();
			if (NextLevel != null)
			{
				StartButton.SetLevelName(NextLevel.Name);
				StartButton.Enable();
				this.SetAnecdoteText(NextLevel.Text);
			}
			else
			{
				// With no level to play, the start button says "None" and stays disabled.
				StartButton.SetLevelName("None");
				StartButton.Disable();
			}
		}


		private void SetAnecdoteText(string text)
		{
			// The block is made visible first because the fade-out's Completed handler collapses
			// it; opacity starts at 0 so the fade-in animates from nothing.
			LevelAnecdotesTextBlock.Visibility = Visibility.Visible;
			LevelAnecdotesTextBlock.Opacity = 0;
			LevelAnecdotesTextBlock.Text = text;
			if (FadeAnecdoteOutStoryboard.GetCurrentState() == ClockState.Active)
				FadeAnecdoteOutStoryboard.Stop(); //if text would change before fade out animation is completed, fast finish it
			FadeAnecdoteInStoryboard.Begin();
		}

		private void StartButton_ButtonClicked(object sender, EventArgs e)
		{
			// Starting a level fades the anecdote out and disables the button until
			// GameState_LevelIsOver re-enables it.
			FadeAnecdoteOutStoryboard.Begin();
			GameState.SetLevel(NextLevel);
			StartButton.Disable();
		}

		private void GameState_LevelIsOver(object sender, EventArgs e)
		{
			NextLevel = GameState.GetNextLevel();

			if (NextLevel != null)
			{
				StartButton.SetLevelName(NextLevel.Name);
				this.SetAnecdoteText(NextLevel.Text);
			}
			else
			{
				// When no level is left the button shows "Game Over!" and is not enabled again,
				// keeping the disabled state set when the last level started.
				StartButton.StartTextBlock.Text = "Game Over!";
			}

			if (NextLevel != null)
			{
				StartButton.Enable();
			}
		}

		private void SetMoneyButton_Click(object sender, RoutedEventArgs e)
		{
			double result = 0;
			// Text that does not parse as a double leaves the points unchanged.
			if (double.TryParse(MoneyTextBox.Text, out result))
			{
				GameState.Points = result;
			}
		}

		private void EditMonsters_Checked(object sender, RoutedEventArgs e)
		{
			// Checked and Unchecked can fire while the XAML is still loading, before EditPanel is
			// assigned, hence the null checks.
			if (EditPanel != null)
			{
				EditPanel.Visibility = Visibility.Visible;
			}
		}

		private void EditMonsters_Unchecked(object sender, RoutedEventArgs e)
		{
			if (EditPanel != null)
			{
				EditPanel.Visibility = Visibility.Collapsed;
			}
		}

		private void FadeAnecdoteInStoryboard_Completed(object sender, EventArgs e)
		{
		}

		private void FadeAnecdoteOutStoryboard_Completed(object sender, EventArgs e)
		{
			// Collapsing after the fade lets the hidden text stop taking layout space;
			// SetAnecdoteText makes it visible again.
			LevelAnecdotesTextBlock.Visibility = Visibility.Collapsed;
		}

        private void BonusZonesButton_ButtonClicked(object sender, EventArgs e)
        {
            // The button toggles the overlay: zones already shown are removed, otherwise one
            // border is drawn per bonus zone and a timer hides them after 10 seconds.
            if (BonusZones.Count > 0)
            {
                RemoveBonusZones();
            }
            else
            {
                foreach (var zone in PathAndZoneFactory.CurrentBonusPointZones)
                {
                    // Bonuses above 2 draw red and the rest blue; the fill is the same color at
                    // alpha 80 out of 255, so the map shows through.
                    var color = new SolidColorBrush(zone.Bonus > 2 ? Colors.Red : Colors.Blue);
                    var semiColor = new SolidColorBrush(Color.FromArgb(80, color.Color.R, color.Color.G, color.Color.B));
                    var border = new Border()
                    {
                        Width = zone.Width,
                        Height = zone.Height,
                        BorderThickness = new Thickness(2),
                        CornerRadius = new CornerRadius(3),
                        BorderBrush = color,
                        Background = semiColor,
                        IsHitTestVisible = false,
                    };

                    // Add zones read "+" and every other type "x"; a bonus of 3 of type Add gives
                    // "+3 Kill Bonus Zone", drawn in red.
                    var text = string.Format("{0}{1} Kill Bonus Zone",
                        zone.BonusType == BonusZoneType.Add ? "+" : "x",
                        zone.Bonus);

                    var innerText = new TextBlock()
                    {
                        Text = text,
                        Foreground = new SolidColorBrush(Colors.White),
                        TextWrapping = TextWrapping.Wrap,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        IsHitTestVisible = false,
                    };

                    Canvas.SetLeft(border, zone.X);
                    Canvas.SetTop(border, zone.Y);
                    border.Child = innerText;
                    this.BonusZones.Add(border);
                    GameState.Surface.Children.Add(border);
                }

                // Each showing replaces Timer with a new one; timer_Tick compares against it so an
                // older timer cannot remove zones shown later.
                this.Timer = new DispatcherTimer()
                {
                    Interval = TimeSpan.FromSeconds(10),
                };

                this.Timer.Tick += new EventHandler(timer_Tick);
                this.Timer.Start();
            }
        }

        DispatcherTimer Timer;
        void timer_Tick(object sender, EventArgs e)
        {
            var timer = sender as DispatcherTimer;

            // A tick stops and detaches its timer so it fires once; zones are removed only if it
            // is still the current Timer.
            timer.Stop();
            timer.Tick -= new EventHandler(timer_Tick);

            if (this.Timer == timer)
            {
                RemoveBonusZones();
                this.Timer = null;
            }
        }

        private void RemoveBonusZones()
        {
            // Borders leave the surface before the list is cleared, and the cleared list is what
            // lets the next button press show the zones again.
            foreach (var zone in this.BonusZones)
            {
                GameState.Surface.Children.Remove(zone);
            }

            this.BonusZones.Clear();
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the page in a new browser window ("_blank"), whereas the menu's exit navigates
            // the game's own window away.
            HtmlPage.Window.Navigate(new Uri("http://studio.example"), "_blank");
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Rewinding and replaying on MediaEnded makes the music loop endlessly.
            MusicPlayer.Position = TimeSpan.Zero;
            MusicPlayer.Play();
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire while the XAML is still loading, before both sliders are
            // assigned; after that, both levels are written each time, whichever slider moved.
            if (MusicSlider == null || SoundSlider == null)
            {
                return;
            }

            GameState.MusicLevel = MusicSlider.Value;
            GameState.SoundEffectslevel = SoundSlider.Value;
        }

        private void MusicCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked can fire during XAML loading before MusicPlayer is assigned,
            // so the null check skips those early calls.
            if (MusicPlayer != null)
            {
                MusicPlayer.Play();
            }
        }

        private void MusicCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (MusicPlayer != null)
            {
                MusicPlayer.Stop();
            }
        }

        private void SoundCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The sound checkbox only sets the GameState flag; GameState uses it to decide whether
            // to play effects.
            GameState.PlaySoundEffects = true;
        }

        private void SoundCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            GameState.PlaySoundEffects = false;
        }
	}
}
