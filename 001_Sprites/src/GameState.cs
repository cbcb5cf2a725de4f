/*
 * Holds the game-wide state shared between screens and sprites: sound settings, HUD text blocks,
 * sprite lists, points, lives, the level list and the current level. The static constructor loads
 * levels from the Levels.txt resource and subscribes to GameClock frames. SetLevel starts a level
 * and listens for its end, and when no level follows, each frame checks for an empty enemy list to
 * raise GameIsOver as a win. Lives dropping to zero raise GameIsOver from UpdatePointsDisplay
 * instead. LossHasBeenSignaled then blocks the win path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using SpriteLibrary;
using MedievalTowerDefense.Sprites;
using MedievalTowerDefense.PathsAndZones;
using System.Windows.Resources;
using System.IO;

namespace MedievalTowerDefense
{
    public static class GameState
    {
        /// <summary>
        /// Volume given to each MediaElement that PlaySound creates; unlike MusicLevel, changing it
        /// raises no event.
        /// </summary>
        public static double SoundEffectslevel { get { return SoundEffectsLevelPrivate; } set { SoundEffectsLevelPrivate = value; } }
        private static double SoundEffectsLevelPrivate = 0.3d;
        
        /// <summary>
        /// Setting MusicLevel raises MusicLevelChanged with a null sender, so listeners must read
        /// the new value from MusicLevel.
        /// </summary>
        public static double MusicLevel { get { return MusicLevelPrivate; } set { MusicLevelPrivate = value; if (MusicLevelChanged != null) MusicLevelChanged(null, new EventArgs()); } }
        private static double MusicLevelPrivate = 0.5d;

        public static bool PlaySoundEffects { get { return PlaySoundEffectsPrivate; } set { PlaySoundEffectsPrivate = value; } }
        private static bool PlaySoundEffectsPrivate = true;

        public static event EventHandler<EventArgs> MusicLevelChanged;

        /// <summary>
        /// Both display blocks are optional; UpdatePointsDisplay skips whichever one is null.
        /// </summary>
        public static TextBlock PointsDisplay { get; set; }
        public static TextBlock LivesDisplay { get; set; }
        /// <summary>
        /// Changed only through Select, which keeps the IsSelected flags of the old and new tower
        /// in step.
        /// </summary>
        public static Tower SelectedTower { get; private set; }

        /// <summary>
        /// Needs to be assigned before PlaySound runs with effects on, because sound elements are
        /// added to its children.
        /// </summary>
        public static Canvas Surface { get; set; }

        public static List<Sprite> Towers { get; set; }
        public static List<Sprite> Enemies { get; set; }
        public static List<Sprite> Weapons { get; set; }

        public static double Points
        {
            get { return PointsPrivate; }
            // Every assignment, including +=, refreshes both displays and raises PointsChanged.
            set { PointsPrivate = value; UpdatePointsDisplay(); }
        }
        private static double PointsPrivate = 0;

        public static double Lives
        {
            get { return LivesPrivate; }
            // Runs through UpdatePointsDisplay too, which is where lives at or below zero are
            // turned into a loss.
            set { LivesPrivate = value; UpdatePointsDisplay(); }
        }
        private static double LivesPrivate = 0;


        public static Level CurrentLevel { get; private set; }

        public static List<Level> Levels { get; private set; }

        public static event EventHandler<EventArgs> LevelIsOver;
        public static event EventHandler<EventArgs> SelectedTowerChanged;
        public static event EventHandler<EventArgs> PointsChanged;
        public static event EventHandler<EventArgs> GameIsOver;


        /// <summary>
        /// Runs on first use of the class, so the Levels.txt resource must be readable then and the
        /// frame handler is attached only once.
        /// </summary>
        static GameState()
        {
            Towers = new List<Sprite>();
            Enemies = new List<Sprite>();
            Weapons = new List<Sprite>();
            Levels = new List<Level>();

            LoadDefaultLevels();
            GameClock.NextFrame += new NextFrameDelegate(GameClock_NextFrame);
        }

        /// <summary>
        /// Ends the current level before switching and clears both win and loss flags for the new
        /// one; passing null ends the current level and leaves CurrentLevel null.
        /// </summary>
        public static void SetLevel(Level level)
        {
            if (CurrentLevel != null)
                CurrentLevel.End();

            CurrentLevel = level;
            if (level != null)
            {
                WaitingForBadguysToClearBeforeSignalingWin = false;
                LossHasBeenSignaled = false;
                level.Start();
                level.LevelIsOver += new EventHandler<EventArgs>(level_LevelIsOver);
            }
        }

        /// <summary>
        /// Unsubscribes, forwards the end with the level as sender, and when no level follows arms
        /// the win check, so the win waits until remaining enemies are gone.
        /// </summary>
        static void level_LevelIsOver(object sender, EventArgs e)
        {
            var level = sender as Level;

            // A fresh delegate instance still removes the earlier subscription because delegates
            // compare equal by target and method.
            level.LevelIsOver -= new EventHandler<EventArgs>(level_LevelIsOver);
            if (LevelIsOver != null)
                LevelIsOver(level, new EventArgs());

            if (GetNextLevel() == null)
                WaitingForBadguysToClearBeforeSignalingWin = true;
        }

        public static Level GetNextLevel()
        {
            return GetNextLevel(false);
        }

        /// <summary>
        /// Returns the first level when none is current, otherwise the one after it, or the one
        /// after that with skip. With three levels and the second one current, the third is
        /// returned, or null with skip since index 3 is past the end. A CurrentLevel missing from
        /// Levels gives IndexOf -1 and so returns the first level.
        /// </summary>
        public static Level GetNextLevel(bool skip)
        {
            if (Levels.Count == 0)
                return null;

            if (CurrentLevel == null)
                return Levels[0];

            int index = Levels.IndexOf(CurrentLevel) + 1;
            if (skip)
                index++;

            if (index <= (Levels.Count - 1))
                return Levels[index];

            return null;
        }

        /// <summary>
        /// The win flag is set once the last level ends; the loss flag is set when a zero-lives
        /// GameIsOver is raised and keeps a win from following it.
        /// </summary>
        private static bool WaitingForBadguysToClearBeforeSignalingWin = false;
        private static bool LossHasBeenSignaled = false;

        static void GameClock_NextFrame(double secondsSinceLastFrame)
        {
            if (CurrentLevel != null)
            {
                CurrentLevel.Operate();

                // A win needs the last level over, no loss yet and an empty enemy list, all
                // checked after the level has operated for this frame.
                if (WaitingForBadguysToClearBeforeSignalingWin && !LossHasBeenSignaled && Enemies.Count <= 0)
                {
                    if (GameIsOver != null)
                    {
                        // Cleared only when a handler exists, so without subscribers the check
                        // keeps running each frame.
                        WaitingForBadguysToClearBeforeSignalingWin = false;
                        GameIsOver(null, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Iterates over array snapshots so the loops still work if Remove takes the sprite out of
        /// its list, then reloads the level list.
        /// </summary>
        public static void Reset()
        {
            foreach (var tower in Towers.ToArray())
                tower.Remove();

            foreach (var enemy in Enemies.ToArray())
                enemy.Remove();

            foreach (var weapon in Weapons.ToArray())
                weapon.Remove();

            LoadDefaultLevels();
        }

        /// <summary>
        /// Deselects the previous tower, marks the new one and raises SelectedTowerChanged with the
        /// new tower, possibly null, as sender.
        /// </summary>
        internal static void Select(Tower tower)
        {
            if (SelectedTower != null)
                SelectedTower.IsSelected = false;

            if (tower != null)
                tower.IsSelected = true;

            SelectedTower = tower;

            if (SelectedTowerChanged != null)
                SelectedTowerChanged(SelectedTower, new EventArgs());
        }

        public static void RegisterKill(Enemy enemy)
        {
            Points += GetPoints(enemy);
        }

        /// <summary>
        /// Base points come from the current difficulty's table for the enemy's runtime type; the
        /// first bonus zone touching the enemy decides the result through CalculatePoints, and any
        /// further zones are ignored.
        /// </summary>
        public static double GetPoints(Enemy enemy)
        {
            var pointsForKill = Defaults.Enemies[enemy.GetType()].PointsForKill;

            foreach (var zone in PathAndZoneFactory.CurrentBonusPointZones)
                if (zone.IntersectsWithSprite(enemy))
                    return zone.CalculatePoints(pointsForKill);

            return pointsForKill;
        }

        /// <summary>
        /// Raises PointsChanged with null sender and args, and shows points without decimals, so
        /// 712.6 appears as "$713".
        /// </summary>
        public static void UpdatePointsDisplay()
        {

            if (PointsChanged != null)
                PointsChanged(null, null);

            if (PointsDisplay != null)
                PointsDisplay.Text = "$" + Points.ToString("F0");

            if (LivesDisplay != null)
            {
                // Lives at or below zero always display as 0; GameIsOver fires only once until
                // SetLevel clears the loss flag.
                if (Lives <= 0)
                {
                    LivesDisplay.Text = "Lives: 0";
                    if(GameIsOver != null && !LossHasBeenSignaled)
                    {
                        LossHasBeenSignaled = true;
                        GameIsOver(null, new EventArgs());
                    }
                }                    
                else
                    LivesDisplay.Text = "Lives: " + Lives.ToString();
            }
        }

        /// <summary>
        /// A trimmed line starting with "level", in any case, starts a level; "Text: " lines set
        /// its text and lines starting with "in" go through Wave.Parse. Each level is added when
        /// the next level line or the end of the text is reached. Levels is replaced only on
        /// success; any exception shows the count of lines read and returns false, leaving the old
        /// list.
        /// </summary>
        public static bool ParseLevels(string text)
        {
            int lineNumber = 0;
            var levels = new List<Level>();
            var waves = new List<Wave>();

            string name = string.Empty;
            string levelText = string.Empty;
            bool nameIsSet = false;

            try
            {
                // Empty pieces are dropped, so lineNumber counts non-empty lines only.
                var lines = text.Split(new string[] { "\r", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    lineNumber++;
                    if (line.Trim().ToLower().StartsWith("level"))
                    {
                        if (!nameIsSet)
                        {
                            name = line.Trim();
                            nameIsSet = true;
                        }
                        else
                        {
                            // The waves gathered so far belong to the previous name; a new list is
                            // started for the level that begins on this line.
                            var level = new Level(waves);
                            level.Name = name;
                            level.Text = levelText;
                            waves = new List<Wave>();
                            levels.Add(level);

                            name = line.Trim();
                            levelText = string.Empty;
                        }
                    }

                    if (line.Trim().StartsWith("Text: "))
                        levelText = line.Substring(7);

                    if (line.Trim().StartsWith("in"))
                    {
                        var wave = Wave.Parse(line.Trim());
                        waves.Add(wave);
                    }
                }

                // Waves after the final level line, or all waves when the text has no level line,
                // land in this level, whose name is then empty.
                var lastLevel = new Level(waves);
                lastLevel.Name = name;
                lastLevel.Text = levelText;
                levels.Add(lastLevel);

                Levels = levels;
                return true;
            }
            catch
            {
                MessageBox.Show("Error parsing levels on line " + lineNumber.ToString());
                return false;
            }
        }

        /// <summary>
        /// ParseLevels' result is not checked, so a parse error keeps the previous Levels, which is
        /// the empty list on first load.
        /// </summary>
        public static void LoadDefaultLevels()
        {
            StreamResourceInfo resource = Application.GetResourceStream(new Uri("Levels.txt", UriKind.Relative));
            using (TextReader tr = new StreamReader(resource.Stream))
            {
                var levelsText = tr.ReadToEnd();
                ParseLevels(levelsText);
            }
        }

        /// <summary>
        /// Each call creates its own MediaElement and adds it to Surface to play; m_MediaEnded
        /// removes it from Surface when playback finishes.
        /// </summary>
        public static void PlaySound(string soundFile)
        {
            if (PlaySoundEffects)
            {
                var mediaElement = new MediaElement();
                mediaElement.Source = new Uri(soundFile, UriKind.Relative);
                Surface.Children.Add(mediaElement);

                mediaElement.Position = TimeSpan.Zero;
                mediaElement.Volume = GameState.SoundEffectslevel;

                mediaElement.Play();

                mediaElement.MediaEnded += new RoutedEventHandler(m_MediaEnded);
            }
        }

        static void m_MediaEnded(object sender, RoutedEventArgs e)
        {
            Surface.Children.Remove(sender as MediaElement);
        }
    }
}
