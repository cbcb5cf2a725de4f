/*
 * Checks the game's rules directly through its classes rather than through scripted input. It
 * covers defaults scaled by difficulty, parsing of levels and zones, hits and kills, target
 * choice, and winning and losing. All tests share static game state, so the collection turns off
 * parallel runs, and the constructor resets that state before every test. Frames are advanced with
 * SpriteLibraryTests.RunFrames, sometimes until a condition holds, and Messages captures the
 * console lines that message boxes print.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MedievalTowerDefense.PathsAndZones;
using MedievalTowerDefense.Sprites;
using SpriteLibrary;
using Xunit;

namespace MedievalTowerDefense.Tests
{
    /// <summary>
    /// Tests in any class marked with this collection run one after another, because they change
    /// the same static state.
    /// </summary>
    [CollectionDefinition("In process", DisableParallelization = true)]
    public class InProcessCollection
    {
    }

    /// <summary>The rules that the game's jobs rest on, through the game's own classes.</summary>
    [Collection("In process")]
    public class GameRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test. This gives every test Easy difficulty, a
        /// reset clock, a fresh surface and state, no running level, and the sixth map's path,
        /// no-build zones and bonus zones.
        /// </summary>
        public GameRulesTests()
        {
            Defaults.Difficulty = Difficulty.Easy;
            GameClock.Reset();
            GameState.Surface = new Canvas();
            GameState.Reset();
            GameState.SetLevel(null);
            PathAndZoneFactory.SetCurrentPath("CastlePath6");
            PathAndZoneFactory.SetNoBuildZone("NoBuildZones6");
            PathAndZoneFactory.SetCurrentBonusZones("BonusZones6");
        }

        /// <summary>
        /// Redirects Console.Out while the action runs and returns what was written. The finally
        /// block puts the old writer back even when the action throws.
        /// </summary>
        private static string Messages(Action action)
        {
            var writer = new StringWriter();
            var console = Console.Out;
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(console); }
            return writer.ToString();
        }

        /// <summary>
        /// Returns index copies of (x, y, 100) followed by one far point at (2000, 2000, 1). For
        /// example, PathAt(400, 200, 3) has four points, and the last one is the far point.
        /// </summary>
        private static List<Point3d> PathAt(double x, double y, int index)
        {
            var path = Enumerable.Repeat(new Point3d(x, y, 100), index).ToList();
            path.Add(new Point3d(2000, 2000, 1));
            return path;
        }

        [Fact]
        public void Defaults_costs_follow_the_difficulty_and_worth_sums_the_levels()
        {
            // For each difficulty, this records the archer's level-0 cost and the BoogerMonster's
            // velocity.
            var costs = new Dictionary<Difficulty, double>();
            var velocities = new Dictionary<Difficulty, double>();
            foreach (Difficulty difficulty in Enum.GetValues(typeof(Difficulty)))
            {
                Defaults.Difficulty = difficulty;
                costs[difficulty] = Defaults.GetTower(typeof(Archer), 0).Cost;
                velocities[difficulty] = Defaults.Enemies[typeof(BoogerMonster)].Velocity;
            }
            // Values come in the order the difficulties were added. The costs run 280, 280, 336
            // and 420, which are 280 times 1, 1, 1.2 and 1.5. The velocities named are 70, 84 and
            // 98, which are 70 times 1, 1.2 and 1.4.
            Assert.Equal(new[] { 280d, 280, 336, 420 }, costs.Values);
            Assert.Equal(70, velocities[Difficulty.Easy]);
            Assert.Equal(84, velocities[Difficulty.Medium], 6);
            Assert.Equal(98, velocities[Difficulty.Insane], 6);

            Defaults.Difficulty = Difficulty.Easy;
            Assert.Equal(2, Defaults.GetMaxUpgradeLevel(typeof(Archer)));
            Assert.Equal(1, Defaults.GetMaxUpgradeLevel(typeof(Catapult)));
            Assert.Equal(0, Defaults.GetMaxUpgradeLevel(typeof(SnapTrap)));
            // The Archer has upgrade levels 0 to 2, so level 3 returns null.
            Assert.Null(Defaults.GetTower(typeof(Archer), 3));
            var archer = new Archer();
            Assert.Equal(280, Defaults.CalculateTowerWorth(archer));
            archer.Upgrade();
            // After one upgrade the worth is 280 + 130 = 410, and the damage is 2.
            Assert.Equal(410, Defaults.CalculateTowerWorth(archer));
            Assert.Equal(2, archer.Damage);
        }

        [Fact]
        public void Levels_parse_names_texts_and_waves_and_a_bad_line_is_named()
        {
            // The tab-indented Text line sets the level text, and blank lines are skipped. The
            // waves come back with the 0-second Mummy wave ahead of the 2-second Sharpy wave, not
            // in the order they were written.
            GameState.ParseLevels("Level One\n\tText: Hello there\nin 2 seconds 3 Sharpy at 1.5 per second\n\nin 0 seconds 1 Mummy at 2 per second\nLevel Two\nin 0 seconds 4 SnotRocket at 4 per second");
            Assert.Equal(new[] { "Level One", "Level Two" }, GameState.Levels.Select(l => l.Name));
            Assert.Equal("Hello there", GameState.Levels[0].Text);
            var waves = GameState.Levels[0].Waves;
            Assert.Equal(typeof(Mummy), waves[0].MonsterType);
            Assert.Equal(typeof(Sharpy), waves[1].MonsterType);
            Assert.Equal(2, waves[1].WaveDelayInSecondsFromStart);
            Assert.Equal(3, waves[1].NumberOfMonsters);
            Assert.Equal(1.5, waves[1].MonstersPerSecond);

            var messages = Messages(() => GameState.ParseLevels("Level A\nin 0 seconds 1 Mummy at 2 per second\nin 0 seconds many Mummy at 2 per second"));
            Assert.Equal("MessageBox: Error parsing levels on line 3\n", messages);
            // The levels parsed earlier remain after the failed parse.
            Assert.Equal("Level One", GameState.Levels[0].Name);

            GameState.LoadDefaultLevels();
            Assert.Equal(new[] { "Level 1", "Level 2", "Level 3", "Level 4" }, GameState.Levels.Select(l => l.Name));
            var monsters = GameState.Levels.SelectMany(l => l.Waves).Select(w => w.MonsterType).Distinct();
            // The four default levels send every enemy type in Defaults at least once. Both lists
            // are sorted by name so that only their contents are compared.
            Assert.Equal(Defaults.Enemies.Keys.OrderBy(t => t.Name), monsters.OrderBy(t => t.Name));
        }

        [Fact]
        public void Zones_parse_and_the_factory_reads_the_maps_files()
        {
            // "+3" adds 3, so 4 becomes 7. "*2.5" multiplies, so 4 becomes 10.
            var add = BonusZone.Parse("10, 20, 30, 40, +3");
            var multiply = BonusZone.Parse("1,2,3,4,*2.5");
            Assert.Equal(BonusZoneType.Add, add.BonusType);
            Assert.Equal(7, add.CalculatePoints(4));
            Assert.Equal(BonusZoneType.Multiply, multiply.BonusType);
            Assert.Equal(10, multiply.CalculatePoints(4));
            var zone = Zone.ParseZone("5, 6, 7, 8");
            Assert.Equal(new[] { 5d, 6, 7, 8 }, new[] { zone.X, zone.Y, zone.Width, zone.Height });

            // The sixth map's path runs from (800, 300) to (0, 520), and the map has five no-build
            // zones and two bonus zones.
            Assert.Equal(new Point3d(800, 300, 20), PathAndZoneFactory.CurrentPath[0]);
            Assert.Equal(new Point3d(0, 520, 20), PathAndZoneFactory.CurrentPath.Last());
            Assert.Equal(5, PathAndZoneFactory.CurrentNoBuildZones.Count);
            Assert.Equal(2, PathAndZoneFactory.CurrentBonusPointZones.Count);
            // An unknown path prints a message and leaves the current path empty.
            Assert.Equal("MessageBox: Can not load path: CastlePath9\n", Messages(() => PathAndZoneFactory.SetCurrentPath("CastlePath9")));
            Assert.Empty(PathAndZoneFactory.CurrentPath);

            // Silverlight runs on Windows, where the factory's Environment.NewLine is \r\n
            var folder = AppContext.BaseDirectory;
            // Checks every text file under PathsAndZones, plus Levels.txt, in the test output
            // folder.
            foreach (var file in Directory.GetFiles(Path.Combine(folder, "PathsAndZones"), "*.txt").Append(Path.Combine(folder, "Levels.txt")))
            {
                var text = File.ReadAllText(file);
                Assert.True(text.Split("\r\n").Length > 1 && !text.Replace("\r\n", "").Contains('\n'), file);
            }
        }

        [Fact]
        public void Hits_shrink_enemies_and_a_kill_pays_its_points_times_the_bonus_zone()
        {
            // A BoogerMonster on a one-point path at 500,30. Its footprint width is recorded
            // before any hit.
            var enemy = new BoogerMonster(PathAt(500, 30, 1));
            var fullWidth = enemy.FootPrint.Width;
            Func<int> killSounds = () => GameState.Surface.Children.OfType<MediaElement>().Count(m => m.Source.OriginalString == "../Sounds/kill.mp3");
            // One point of damage takes its health to 2 and shrinks its footprint, and it plays no
            // kill sound.
            enemy.RegisterCollision(new Arrow(new Point(0, 0), 100, 1, false, 0));
            Assert.Equal(2, enemy.Health);
            Assert.True(enemy.FootPrint.Width < fullWidth);
            Assert.Equal(0, killSounds());

            GameState.Points = 0;
            // Two hits of 5 on the 2 remaining health leave the health at 0, not below. The enemy
            // ignores further interaction, and exactly one kill sound plays.
            enemy.RegisterCollision(new Arrow(new Point(0, 0), 100, 5, false, 0));
            enemy.RegisterCollision(new Arrow(new Point(0, 0), 100, 5, false, 0));
            Assert.Equal(0, enemy.Health);
            Assert.Equal(SpriteInteractionState.Ignore, enemy.Interaction);
            Assert.Equal(1, killSounds());
            // The kill pays in a later frame, so frames run until the points change. The payment
            // is 2, and the enemy has left GameState.Enemies.
            SpriteLibraryTests.RunFrames(1, () => GameState.Points > 0);
            Assert.Equal(2, GameState.Points);
            Assert.DoesNotContain(enemy, GameState.Enemies);
        }

        [Fact]
        public void Mummies_take_only_fire_golems_are_shielded_and_bolas_slow_without_damage()
        {
            var mummy = new Mummy(PathAt(300, 300, 1));
            // An arrow without fire, whose fourth argument is false, leaves the Mummy at 5 health.
            // A fire arrow of 5 kills it for its PointsForKill.
            mummy.RegisterCollision(new Arrow(new Point(0, 0), 100, 2, false, 0));
            Assert.Equal(5, mummy.Health);
            GameState.Points = 0;
            mummy.RegisterCollision(new Arrow(new Point(0, 0), 100, 5, true, 0));
            SpriteLibraryTests.RunFrames(1, () => GameState.Points > 0);
            Assert.Equal(Defaults.Enemies[typeof(Mummy)].PointsForKill, GameState.Points);
            Assert.DoesNotContain(mummy, GameState.Enemies);

            var golem = new PhlegmGolem(PathAt(300, 300, 1));
            // A 2-damage arrow leaves the golem's 50 health unchanged.
            golem.RegisterCollision(new Arrow(new Point(0, 0), 100, 2, false, 0));
            Assert.Equal(50, golem.Health);

            var sharpy = new Sharpy(PathAt(300, 300, 1));
            // A Bolas leaves the Sharpy's 10 health unchanged and sets its Boost to 0.5.
            sharpy.RegisterCollision(new Bolas(new Point(0, 0), 100, 0));
            Assert.Equal(10, sharpy.Health);
            Assert.Equal(0.5, sharpy.Boost);
        }

        [Fact]
        public void A_flail_swings_through_each_of_its_frames()
        {
            var flail = new Flail { X = 300, Y = 300 };
            var center = flail.FootPrintCenter;
            // The enemy starts 80 to the left of the flail's centre and walks right through it.
            new BoogerMonster(new List<Point3d> { new Point3d(center.X - 80, center.Y, 1), new Point3d(center.X + 2000, center.Y, 1) });
            var shown = new HashSet<string>();
            Func<bool> allFrames = () =>
            {
                // Each call adds the flail frame images now on the surface, and it is done once 12
                // different frames have been seen.
                shown.UnionWith(GameState.Surface.Children.OfType<Image>().Select(i => "" + i.Source).Where(f => f.Contains("FlailFrame")));
                return shown.Count == 12;
            };
            // The first swing comes 1.25 s after the flail is built; slowed down, each frame shows for 140 ms
            SpriteLibraryTests.RunFrames(1.2);
            GameClock.TimeFactor = 0.25;
            try
            {
                SpriteLibraryTests.RunFrames(3, allFrames);
            }
            finally
            {
                // The time factor is set back to 1 even if the run fails, so later tests run at
                // normal speed.
                GameClock.TimeFactor = 1;
            }
            // Sorting by length and then by text puts FlailFrame10 to FlailFrame12 after
            // FlailFrame9, which matches the order 1 to 12.
            Assert.Equal(Enumerable.Range(1, 12).Select(i => "../Images/Flail/FlailFrame" + i + ".png"), shown.OrderBy(f => f.Length).ThenBy(f => f));
        }

        [Fact]
        public void Towers_choose_their_target_by_priority()
        {
            // Three enemies at different distances along their paths and from the archer. The
            // BoogerMonster has the most points in front of its far point, and the DinoBoogie has
            // the fewest.
            var weakFirst = new BoogerMonster(PathAt(400, 200, 3));
            var strongLast = new DinoBoogie(PathAt(250, 300, 1));
            var closest = new Sharpy(PathAt(420, 290, 2));
            // A new archer faces its target in its first frame: the enemy it aims at
            Func<TargetPriority, Sprite> targetFor = priority =>
            {
                // A fresh archer at 380,260 gets one rendering frame to turn, then is removed.
                var archer = new Archer { X = 380, Y = 260, TargetPriority = priority };
                CompositionTarget.RaiseRendering();
                archer.Remove();
                // The target is the enemy whose direction from the archer differs least from the
                // archer's angle. IEEERemainder wraps the difference into the range -180 to 180,
                // so 350 minus 10 gives -20, not 340.
                return new Sprite[] { weakFirst, strongLast, closest }
                    .OrderBy(e => Math.Abs(Math.IEEERemainder(MathUtils.FindAngleToCenterOfSprite(archer, e) - archer.Angle, 360))).First();
            };
            Assert.Same(weakFirst, targetFor(TargetPriority.First));
            Assert.Same(strongLast, targetFor(TargetPriority.Last));
            Assert.Same(closest, targetFor(TargetPriority.Closest));
            Assert.Same(strongLast, targetFor(TargetPriority.Strongest));
            Assert.Same(weakFirst, targetFor(TargetPriority.Weakest));

            // After a 100-damage hit, Strongest no longer picks the DinoBoogie and picks the
            // Sharpy.
            strongLast.RegisterCollision(new Arrow(new Point(0, 0), 100, 100, false, 0));
            Assert.Same(closest, targetFor(TargetPriority.Strongest));
        }

        [Fact]
        public void The_game_is_won_when_the_last_level_is_out_and_no_enemy_is_left_and_lost_once_at_no_lives()
        {
            // The handler counts how many times GameIsOver is raised.
            int over = 0;
            EventHandler<EventArgs> count = (s, e) => over++;
            GameState.GameIsOver += count;
            Action playTheOnlyLevel = () =>
            {
                GameState.ParseLevels("Level Only\nin 0 seconds 1 SnotRocket at 20 per second");
                GameState.SetLevel(GameState.Levels[0]);
                SpriteLibraryTests.RunFrames(1, () => GameState.Levels[0].HasEnded);
            };
            // A level started directly, without SetLevel, ends without raising GameIsOver. Its
            // enemy is removed so that the checks below see only their own enemies.
            var unwatched = new Level(new List<Wave> { Wave.Parse("in 0 seconds 1 SnotRocket at 20 per second") });
            unwatched.Start();
            SpriteLibraryTests.RunFrames(1, () => { unwatched.Operate(); return unwatched.HasEnded; });
            Assert.True(unwatched.HasEnded);
            GameState.Enemies.Single().Remove();
            try
            {
                // The level has ended but its enemy is still alive, so the game is not over yet.
                // Removing the enemy and running 0.1 s raises the event once.
                playTheOnlyLevel();
                Assert.True(GameState.Levels[0].HasEnded);
                Assert.Equal(0, over);
                GameState.Enemies.Single().Remove();
                SpriteLibraryTests.RunFrames(0.1);
                Assert.Equal(1, over);

                playTheOnlyLevel();
                GameState.LivesDisplay = new TextBlock();
                // Setting lives to 0 raises the event once. Setting them to -3 afterwards raises
                // nothing more, and the display still reads 0.
                GameState.Lives = 0;
                GameState.Lives = -3;
                Assert.Equal(2, over);
                Assert.Equal("Lives: 0", GameState.LivesDisplay.Text);
                // Once the game is lost, removing the last enemy does not raise the event again.
                GameState.Enemies.Single().Remove();
                SpriteLibraryTests.RunFrames(0.1);
                Assert.Equal(2, over);
            }
            finally
            {
                // Unsubscribing and clearing the display keeps this test's handler and text block
                // out of later tests.
                GameState.GameIsOver -= count;
                GameState.LivesDisplay = null;
            }
        }
    }
}
