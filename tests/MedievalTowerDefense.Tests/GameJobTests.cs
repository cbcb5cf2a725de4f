/*
 * Each test hands HostRun a script of text commands (click, key, type, move, wait, show and
 * others) and checks the text that comes back, which holds a printed line for each shown element
 * and for each browser or message box call. NewGame scripts start inside a game, while Game
 * scripts start on the new game screen. WithLevel puts the level editor steps that load chosen
 * waves at the front of a script. Between, Points and splits on a repeated element header cut the
 * output into pieces, so the assertions depend on the order of the script's show commands.
 */
using System;
using System.Linq;
using Xunit;

namespace MedievalTowerDefense.Tests
{
    /// <summary>
    /// The game's jobs, each driven through App and MainPage on the host stand-in as a person would.
    /// </summary>
    public class GameJobTests
    {
        /// <summary>The developer keys, the edit panel and a level of the given waves from the level editor.</summary>
        private static readonly string[] EditorLevel =
        {
            "key M ctrl alt shift", "key E ctrl alt shift", "click EditMonsters", "click LevelTesterButton",
        };

        /// <summary>
        /// The result is EditorLevel's four steps, then three steps that enter the waves, then the
        /// caller's commands. With two commands the array has 4 + 3 + 2 = 9 slots, and the caller's
        /// commands start at index 7. The waves text carries each line break as a backslash and an
        /// n, written \\n in the C# source.
        /// </summary>
        private static string[] WithLevel(string waves, params string[] commands)
        {
            // The 3 counts the fixed steps written below: typing the waves, Done, and the second
            // click on EditMonsters.
            var all = new string[EditorLevel.Length + 3 + commands.Length];
            EditorLevel.CopyTo(all, 0);
            all[EditorLevel.Length] = "type WavesTextBox " + waves;
            all[EditorLevel.Length + 1] = "click LevelEditorControl/DoneButton";
            // This clicks the Edit Monsters check box a second time, after EditorLevel's click
            // turned it on.
            all[EditorLevel.Length + 2] = "click EditMonsters";
            commands.CopyTo(all, EditorLevel.Length + 3);
            return all;
        }

        /// <summary>
        /// Returns the text from the first from up to, but not including, the first to after it. If
        /// to is missing it returns everything to the end, and if from is missing the test fails.
        /// For example, Between("a B c D", "B", "D") gives "B c ". The piece starts with from
        /// itself.
        /// </summary>
        private static string Between(string text, string from, string to)
        {
            var start = text.IndexOf(from, StringComparison.Ordinal);
            Assert.True(start >= 0, from + " not in " + text);
            // The search starts past from, so a to that overlaps from is not found at from's own
            // position.
            var end = text.IndexOf(to, start + from.Length, StringComparison.Ordinal);
            return text.Substring(start, (end < 0 ? text.Length : end) - start);
        }

        [Fact]
        public void One_difficulty_is_selected_and_sets_the_costs()
        {
            // On Insane, the first tower button costs 420 and the game starts with 150 lives.
            // GameRulesTests also prices the Archer at 420 on one difficulty.
            var shown = HostRun.NewGame(0, "Insane", "show TowerSelection/TowerButtonControl#0/CostTextBlock", "show MissedMonstersTextBlock");
            Assert.Contains("TextBlock CostTextBlock \"420\"", shown);
            Assert.Contains("\"Lives: 150\"", shown);

            // Clicking Hard and then Medium leaves the selection mark on Medium only. In the
            // printed NewGameControl the buttons come in the order Easy, Medium, Hard, next, so
            // Between can cut out each button's children.
            var screen = HostRun.Game("click HardButton", "click MediumButton", "show NewGameControl");
            Assert.DoesNotContain("SelectedRectangle", Between(screen, "EasyButton", "MediumButton"));
            Assert.Contains("SelectedRectangle", Between(screen, "MediumButton", "HardButton"));
            Assert.DoesNotContain("SelectedRectangle", Between(screen, "HardButton", "nextButton"));
        }

        [Fact]
        public void Next_and_back_walk_the_six_maps()
        {
            // After six clicks on next, the thumbnail is Castle1Thumb and next is disabled. One
            // click on back shows Castle2Thumb and enables next again. The back button is disabled
            // only before the first click on next.
            var shown = HostRun.Game("show backButton", "click nextButton", "show backButton", "click nextButton", "click nextButton",
                                     "click nextButton", "click nextButton", "click nextButton", "show NewGameControl/ImageRectangle", "show nextButton",
                                     "click backButton", "show NewGameControl/ImageRectangle", "show nextButton");
            // Only the button lines and the thumbnail lines are kept, in order, so other printed
            // detail does not affect the comparison.
            var lines = Array.FindAll(shown.Split('\n'), l => l.StartsWith("CoolButton") || l.StartsWith("Rectangle ImageRectangle"));
            Assert.Equal(new[]
            {
                "CoolButton backButton disabled", "CoolButton backButton",
                "Rectangle ImageRectangle fill image ../Images/Maps/Castle1Thumb.jpg", "CoolButton nextButton disabled",
                "Rectangle ImageRectangle fill image ../Images/Maps/Castle2Thumb.jpg", "CoolButton nextButton",
            }, lines);
        }

        [Fact]
        public void Start_loads_the_map_points_lives_and_the_first_level()
        {
            // Map 1 on Hard. The anecdote is shown right away and again after 1.1 s.
            var shown = HostRun.NewGame(1, "Hard", "show MainCanvas", "show PointsTextBlock", "show MissedMonstersTextBlock",
                                        "show StartButton/LevelTextBlock", "show LevelAnecdotesTextBlock", "wait 1.1", "show LevelAnecdotesTextBlock");
            Assert.Contains("Canvas MainCanvas background image ../Images/Maps/Castle5.jpg", shown);
            Assert.Contains("\"$700\"", shown);
            Assert.Contains("\"Lives: 160\"", shown);
            Assert.Contains("LevelTextBlock \"Level 1\"", shown);
            // Just after the start, the anecdote line carries opacity 0. The last line printed,
            // after the wait, has no opacity part.
            Assert.Contains("LevelAnecdotesTextBlock \"The booger monsters are coming! Place an archer beside the path.\" opacity 0\n", shown);
            Assert.EndsWith("LevelAnecdotesTextBlock \"The booger monsters are coming! Place an archer beside the path.\"\n", shown);
            // No element named in the script may be missing.
            Assert.DoesNotContain("No element", shown);
        }

        [Fact]
        public void A_level_sends_its_waves_and_the_monsters_that_get_through_cost_lives()
        {
            // Level A sends two SnotRockets at 4 per second, and Level B sends one Sharpy. Start
            // is clicked, then held with down for 4 s, then released with up.
            var shown = HostRun.NewGame(0, "Easy", WithLevel("Level A\\nin 0 seconds 2 SnotRocket at 4 per second\\nLevel B\\nin 0 seconds 1 Sharpy at 1 per second",
                "click StartButton", "down StartButton", "show StartButton", "wait 4", "up StartButton",
                "show MissedMonstersTextBlock", "show StartButton"));
            Assert.Contains("StartTextBlock \"Speed Up...\"", shown);
            Assert.Contains("Rectangle SelectedRectangle fill Orange", shown);
            // Both SnotRockets get through on Easy, so 200 lives become 198.
            Assert.Contains("\"Lives: 198\"", shown);
            // Only the last StartButton printout is checked. It comes after the release, when the
            // button has moved on to Level B, reads Start again and has no selection mark.
            var after = shown.Substring(shown.LastIndexOf("StartButton StartButton", StringComparison.Ordinal));
            Assert.Contains("LevelTextBlock \"Level B\"", after);
            Assert.Contains("StartTextBlock \"Start\"", after);
            Assert.DoesNotContain("SelectedRectangle", after);
        }

        [Fact]
        public void A_tower_type_is_chosen_shown_and_follows_the_mouse()
        {
            // Choosing the first tower button shows its info. The preview then follows two mouse
            // moves, is removed by Escape, comes back after key C and a move, and is removed by a
            // right-click.
            var shown = HostRun.NewGame(0, "Easy", "click TowerSelection/TowerButtonControl#0", "show TowerInfo",
                "move MainCanvas 400 200", "show MainCanvas", "move MainCanvas 550 200", "show MainCanvas",
                "key Escape", "show MainCanvas", "key C", "move MainCanvas 400 200", "show MainCanvas",
                "rightclick MainCanvas", "show MainCanvas");
            Assert.Contains("TextBlock NameTextBox \"Archer\"", shown);
            Assert.Contains("TextBlock Cost \"Cost: $280\"", shown);
            Assert.Contains("TextBlock Range \"Range: 150\"", shown);
            Assert.Contains("TextBlock Peircing \"Peircing: 1\"", shown);
            // The split gives one piece for each printout of MainCanvas, and piece 0 holds
            // everything printed before the first one.
            var canvases = shown.Split("Canvas MainCanvas");
            // At 400,200 the image is drawn at 364.38,164.38, offset by 35.62 on each axis, with
            // no opacity part. At 550,200 the same offset applies and the image is drawn at half
            // opacity.
            Assert.Contains("Image source (none) at 364.38,164.38\n", canvases[1]);
            Assert.Contains("at 514.38,164.38 opacity 0.5", canvases[2]);
            Assert.DoesNotContain("Image source", canvases[3]);
            Assert.Contains("opacity 0.5", canvases[4]);
            Assert.DoesNotContain("Image source", canvases[5]);
        }

        [Fact]
        public void A_click_places_an_affordable_tower_off_the_path_and_off_other_towers()
        {
            // Money changes only when a tower is placed. It is $420 after the archer at 400,200,
            // stays the same through the rejected clicks at 410,200, 550,200 with K, and 400,400,
            // drops by 10 for the trap at 550,200, and stays the same for the click at 700,200
            // with C.
            var shown = HostRun.NewGame(0, "Easy", "key A", "clickat MainCanvas 400 200", "show PointsTextBlock",
                "key K", "clickat MainCanvas 410 200", "clickat MainCanvas 550 200", "show PointsTextBlock",
                "key T", "clickat MainCanvas 400 400", "show PointsTextBlock", "clickat MainCanvas 550 200", "show PointsTextBlock",
                "key Escape", "key C", "clickat MainCanvas 700 200", "show PointsTextBlock", "key Escape", "wait 0.1", "show MainCanvas");
            Assert.Equal(new[] { "$420", "$420", "$420", "$410", "$410" }, Points(shown));
            Assert.Contains("ArcherFrame1.png at 364.38,164.38", shown);
            // The trap clicked at 550,200 is drawn at 536,186.
            Assert.Contains("TrapFrame1.png at 536,186", shown);
            Assert.DoesNotContain("Knight", shown);
            Assert.DoesNotContain("Catapult", shown);
        }

        /// <summary>
        /// Collects the quoted text of each PointsTextBlock line, in output order. Splitting on the
        /// double quote puts the text in item 1, so TextBlock PointsTextBlock "$420" gives $420.
        /// </summary>
        private static string[] Points(string shown)
        {
            var points = new System.Collections.Generic.List<string>();
            foreach (var line in shown.Split('\n'))
                if (line.StartsWith("TextBlock PointsTextBlock", StringComparison.Ordinal)) points.Add(line.Split('"')[1]);
            return points.ToArray();
        }

        [Fact]
        public void Towers_kill_the_monsters_and_the_kills_pay()
        {
            // The developer money key in EditorLevel raises $700 to $10700, so the four towers
            // placed before the level cost $3960, which leaves $6740. Four BoogerMonsters then run
            // for 4 s.
            var shown = HostRun.NewGame(0, "Easy", WithLevel("Level A\\nin 0 seconds 4 BoogerMonster at 4 per second",
                "key C", "clickat MainCanvas 700 220", "key C", "clickat MainCanvas 620 380", "key A", "clickat MainCanvas 760 380",
                "key A", "clickat MainCanvas 620 200", "key Escape",
                "show PointsTextBlock", "click StartButton", "down StartButton", "wait 4", "show PointsTextBlock", "show MissedMonstersTextBlock"));
            var points = Points(shown);
            Assert.Equal("$6740", points[0]);
            // Four kills must add at least $4. The check allows more than that.
            Assert.True(double.Parse(points[1].TrimStart('$')) >= 6744, points[1]);
            Assert.Contains("\"Lives: 200\"", shown);
        }

        [Fact]
        public void A_placed_tower_is_selected_prioritised_upgraded_and_sold()
        {
            // The archer at 400,160 is clicked again to select it. The script then sets Closest
            // priority, upgrades twice and sells. The first show of the canvas, 0.05 s after
            // selecting, includes the range circle.
            var shown = HostRun.NewGame(0, "Easy", "key A", "clickat MainCanvas 400 160", "key K", "key U", "clickat MainCanvas 650 200",
                "clickat MainCanvas 400 160", "show TowerInfo", "wait 0.05", "show MainCanvas",
                "click ClosestButton", "show BottomPanel",
                "click UpgradeButton", "show PointsTextBlock", "show TowerInfo", "show BottomPanel/UpgradeButton",
                "click UpgradeButton", "show PointsTextBlock",
                "click SellButton", "show PointsTextBlock", "show BottomPanel");
            Assert.Contains("TextBlock Cost \"Cost: $280\"", shown);
            // The circle has a 300 diameter, twice the range of 150, and is centred on the click,
            // so its corner is at 400 - 150, 160 - 150 = 250,10.
            Assert.Contains("Ellipse stroke White size 300x300 at 250,10", shown);
            // The bottom piece is the first BottomPanel printout, taken after Closest was clicked
            // and before any upgrade.
            var bottom = Between(shown, "StackPanel BottomPanel", "TextBlock PointsTextBlock");
            Assert.Contains("SelectedRectangle", Between(bottom, "ClosestButton", "StrongestButton"));
            Assert.DoesNotContain("SelectedRectangle", Between(bottom, "FirstButton", "ClosestButton"));
            // A level-0 archer worth 280 upgrades for $130 and sells for $210, which is three
            // quarters of 280.
            Assert.Contains("TextBlock \"Upgrade for $130\"", bottom);
            Assert.Contains("TextBlock \"Sell for $210\"", bottom);
            // After the upgrade the range is 187.5, which is 150 × 1.25. The next upgrade costs
            // $150 and its button is disabled, so the second click does not change the $110.
            Assert.Contains("TextBlock Range \"Range: 187.5\"", shown);
            Assert.Contains("CoolButton UpgradeButton disabled", shown);
            Assert.Contains("TextBlock \"Upgrade for $150\"", shown);
            // Selling the upgraded archer, worth 280 + 130 = 410, pays 410 × 0.75 = 307.5, shown
            // as 308, so 110 + 308 = 418.
            Assert.Equal(new[] { "$110", "$110", "$418" }, Points(shown));
            // Nothing printed after the last money line is a BottomPanel. The final show finds no
            // panel once the tower is sold.
            Assert.DoesNotContain("StackPanel BottomPanel", shown.Substring(shown.LastIndexOf("PointsTextBlock", StringComparison.Ordinal)));
        }

        [Fact]
        public void Victory_after_the_last_level_and_defeat_at_no_lives_return_to_a_new_game()
        {
            // A one-level game with a single SnotRocket. Holding start for 4.5 s brings up the
            // victory screen, and Okay goes back to the new game screen.
            var victory = HostRun.NewGame(0, "Easy", WithLevel("Level A\\nin 0 seconds 1 SnotRocket at 5 per second",
                "click StartButton", "down StartButton", "wait 4.5", "up StartButton", "show VictoryControl",
                "click VictoryControl/OkayButton", "show NewGameControl/StartButton"));
            Assert.Contains("TextBlock \"Victory! Your castle stands.\"", victory);
            Assert.Contains("CoolButton StartButton", victory);

            // This script does not use WithLevel. The third monster type in the edit panel gets
            // health 500 and velocity 500, one of them is sent, and after 4 s the lives read 0 and
            // the defeat screen is shown.
            var defeat = HostRun.NewGame(0, "Easy", "key E ctrl alt shift", "click EditMonsters", "click MonsterSender#2/EditButton",
                "type HealthTextBox 500", "type VelocityTextBox 500", "click MonsterDefaultsEditor/DoneButton",
                "type MonsterSender#2/SendTextBox 1", "click MonsterSender#2/SendButton", "wait 4", "show MissedMonstersTextBlock", "show DefeatControl",
                "click DefeatControl/OkayButton", "show NewGameControl/StartButton");
            Assert.Contains("\"Lives: 0\"", defeat);
            Assert.Contains("TextBlock \"Defeat! The monsters have overrun your castle.\"", defeat);
            Assert.Contains("CoolButton StartButton", defeat);
        }

        [Fact]
        public void The_menu_pauses_and_leads_to_the_game_a_new_game_the_instructions_and_out()
        {
            // Start is clicked and the menu opened at once. No BoogerMonster shows after 1.5 s
            // with the menu open, but one does 1.2 s after returning to the game. The script then
            // opens the instructions, turns monster info on and off, returns to the menu, starts a
            // new game, and exits.
            var shown = HostRun.NewGame(0, "Easy", "click StartButton", "click MenuButton", "wait 1.5", "show MainCanvas",
                "click ReturnToGameButton", "wait 1.2", "show MainCanvas",
                "click MenuButton", "click InstructionsButton", "show InstructionsControl", "click MonsterInfoButton",
                "show InstructionsControl", "click MonsterInfoButton", "click DoneButton", "show MainMenu/StackPanel",
                "click NewGameButton", "show NewGameControl/EasyButton", "click MenuButton", "click ExitButton");
            var canvases = shown.Split("Canvas MainCanvas");
            Assert.DoesNotContain("BoogerMonster", canvases[1]);
            Assert.Contains("BoogerMonster", canvases[2]);
            Assert.Contains("InstructionsTextBlock \"Place towers", shown);
            Assert.Contains("TextBlock \"Mummy: only fire arrows hurt it.\"", shown);
            Assert.Contains("CoolButton ReturnToGameButton", shown);
            Assert.Contains("CoolButton EasyButton", shown);
            // Exit's navigation line is the last output of the script.
            Assert.EndsWith("Navigate: http://studio.example\n", shown);
        }

        [Fact]
        public void The_bonus_zones_show_for_ten_seconds_or_until_pressed_again()
        {
            // The first click shows both zones, and the second hides them. The third click shows
            // them again, and 10.1 s later they are gone.
            var shown = HostRun.NewGame(0, "Easy", "click BonusZonesButton", "show MainCanvas", "click BonusZonesButton", "show MainCanvas",
                "click BonusZonesButton", "wait 10.1", "show MainCanvas");
            var canvases = shown.Split("Canvas MainCanvas");
            // The blue zone is labelled x2 and the red zone +3. These are the multiply and add
            // kinds that BonusZone.Parse reads.
            Assert.Contains("Border border Blue size 100x100 at 500,30\n    TextBlock \"x2 Kill Bonus Zone\"", canvases[1]);
            Assert.Contains("Border border Red size 100x100 at 200,470\n    TextBlock \"+3 Kill Bonus Zone\"", canvases[1]);
            Assert.DoesNotContain("Border", canvases[2]);
            Assert.DoesNotContain("Border", canvases[3]);
            // Before a game is started, the button draws no zone.
            Assert.DoesNotContain("Border", HostRun.Game("click BonusZonesButton", "show MainCanvas"));
        }

        [Fact]
        public void Music_plays_and_stops_and_the_sliders_set_the_volumes_of_the_music_and_the_effects()
        {
            // Checking the music box plays the track at volume 0.5. The slider sets it to 0.8, and
            // unchecking stops the music and keeps 0.8.
            var shown = HostRun.Game("click MusicCheckBox", "wait 0.1", "show MusicPlayer", "slide MusicSlider 0.8", "show MusicPlayer",
                "click MusicCheckBox", "show MusicPlayer");
            Assert.Contains("MediaElement MusicPlayer source ../Sounds/music.mp3 volume 0.5 Playing", shown);
            Assert.Contains("volume 0.8 Playing", shown);
            Assert.Contains("volume 0.8 Stopped", shown);

            // A fight, frame by frame: what a frame plays is on the canvas until the next frame
            var frames = Enumerable.Repeat(new[] { "wait 0.01", "show MainCanvas" }, 150).SelectMany(c => c).ToArray();
            // The sound slider is set to 0.7 and two archers are placed before the start. The
            // script then runs 150 frames of 0.01 s, unchecks Sound Effects, and runs 150 more.
            var fight = HostRun.NewGame(0, "Easy", WithLevel("Level A\\nin 0 seconds 40 BoogerMonster at 4 per second",
                new[] { "slide SoundSlider 0.7", "key A", "clickat MainCanvas 700 220", "key A", "clickat MainCanvas 620 380", "key Escape", "click StartButton" }
                .Concat(frames).Concat(new[] { "click SoundCheckBox", "show SoundCheckBox" }).Concat(frames).ToArray()));
            // Splitting on the unchecked SoundCheckBox line separates the frames with sound on
            // from the frames with sound off.
            var halves = fight.Split("CheckBox SoundCheckBox [ ] \"Sound Effects\"");
            Assert.Contains("MediaElement source ../Sounds/arrow.mp3 volume 0.7 Playing", halves[0]);
            Assert.Contains("BoogerMonster", halves[1]);
            // Monsters are still drawn after sound is turned off, but no sound element is.
            Assert.DoesNotContain("MediaElement source", halves[1]);
        }

        [Fact]
        public void The_studio_logo_opens_the_studio_site()
        {
            // The logo click prints one navigation line with the _blank target, and nothing else.
            Assert.Equal("Navigate: http://studio.example _blank\n", HostRun.Game("click LogoImage"));
        }

        [Fact]
        public void Developer_keys_add_money_start_the_next_level_and_show_the_editor()
        {
            // EditMonsters is absent until the Ctrl+Alt+Shift+E keys. An unmodified M adds
            // nothing, so one Ctrl+Alt+Shift+M takes $700 to $10700. The first Ctrl+Alt+Shift+N
            // starts the level, and after five presses of N in all the label reads Level 4.
            var shown = HostRun.NewGame(0, "Easy", "show EditMonsters", "key M ctrl alt shift", "key M", "show PointsTextBlock",
                "key N ctrl alt shift", "show StartButton/StartTextBlock", "key E ctrl alt shift", "show EditMonsters",
                "key N ctrl alt shift", "key N ctrl alt shift", "key N ctrl alt shift", "key N ctrl alt shift", "show StartButton/LevelTextBlock");
            Assert.StartsWith("No element: EditMonsters", shown);
            Assert.Contains("\"$10700\"", shown);
            Assert.Contains("StartTextBlock \"Speed Up...\"", shown);
            Assert.Contains("CheckBox EditMonsters [ ] \"Edit Monsters\"", shown);
            Assert.EndsWith("LevelTextBlock \"Level 4\"\n", shown);
        }

        [Fact]
        public void The_edit_panel_sends_streams_edits_monsters_and_sets_money()
        {
            // The first sender sends 2 monsters. Sends of 0 and then 2.5 at 3 per second are
            // shown. The third sender streams for about two seconds. The second sender's defaults
            // editor rejects the velocity "fast" and keeps 120. The money is set to 1234, and the
            // level tester is opened.
            var shown = HostRun.NewGame(0, "Easy", "key E ctrl alt shift", "click EditMonsters",
                "type MonsterSender#0/SendTextBox 2", "click MonsterSender#0/SendButton",
                "type MonsterSender#0/StreamMonstersPerSecondTextBox 0", "type MonsterSender#0/SendPerSecondTextBox 0", "show MonsterSender#0/SendButton",
                "type MonsterSender#0/SendTextBox 2.5", "type MonsterSender#0/SendPerSecondTextBox 3", "show MonsterSender#0/SendButton",
                "click MonsterSender#2/StreamCheckBox", "wait 1", "type MonsterSender#2/StreamMonstersPerSecondTextBox x", "show MonsterSender#2/SendButton",
                "wait 1", "click MonsterSender#2/StreamCheckBox", "wait 0.5", "show MainCanvas",
                "click MonsterSender#1/EditButton", "show MonsterDefaultsEditor", "type VelocityTextBox fast", "click MonsterDefaultsEditor/DoneButton",
                "type VelocityTextBox 120", "click MonsterDefaultsEditor/DoneButton", "click MonsterSender#1/EditButton",
                "show MonsterDefaultsEditor/VelocityTextBox", "click MonsterDefaultsEditor/CancelButton",
                "type MoneyTextBox 1234", "click SetMoneyButton", "show PointsTextBlock", "click LevelTesterButton", "show LevelEditorControl/DoneButton");
            // The canvas piece runs from the canvas printout to the defaults editor printout.
            var canvas = Between(shown, "Canvas MainCanvas", "MonsterDefaultsEditor");
            // The number of split pieces is one more than the number of matches, so 3 means two
            // BoogerMonster images and 2 means one SnotRocket.
            Assert.Equal(3, canvas.Split("BoogerMonster.png").Length);
            Assert.Equal(2, canvas.Split("SnotRocket.png").Length);
            // Of the three SendButton printouts, two are disabled and one is enabled. The trailing
            // newline keeps the enabled pattern from matching the start of a disabled line.
            Assert.Equal(2, shown.Split("Button SendButton \"Send\" disabled").Length - 1);
            Assert.Equal(1, shown.Split("Button SendButton \"Send\"\n").Length - 1);
            Assert.Contains("TextBlock MonsterTypeTextBlock \"Sharpy\"", shown);
            Assert.Contains("MessageBox: Velocity is invalid", shown);
            Assert.Contains("TextBox VelocityTextBox text \"120\"", shown);
            Assert.Contains("\"$1234\"", shown);
            Assert.Contains("Button DoneButton \"Done\"", shown);
        }

        [Fact]
        public void The_level_editor_appends_waves_parses_and_resets_the_game()
        {
            // Button 3 of the helper panel appends a Mummy wave to "Level X". Done loads that
            // level. Text with "in x seconds" is rejected and the editor stays open. "Level Z" is
            // discarded by Cancel, and Start then brings a Mummy onto the canvas.
            var shown = HostRun.NewGame(0, "Easy", "key E ctrl alt shift", "click EditMonsters", "click LevelTesterButton",
                "type WavesTextBox Level X\\n", "click HelperButtonPanel/Button#3", "show WavesTextBox", "click LevelEditorControl/DoneButton",
                "show StartButton/LevelTextBlock", "click LevelTesterButton", "type WavesTextBox Level Y\\nin x seconds 1 Mummy at 1 per second",
                "click LevelEditorControl/DoneButton", "show LevelEditorControl/WavesTextBox", "type WavesTextBox Level Z", "click LevelEditorControl/CancelButton",
                "show StartButton/LevelTextBlock", "click StartButton", "wait 1.2", "show MainCanvas");
            Assert.Contains("TextBox WavesTextBox text \"Level X\\nin 0 seconds 1 Mummy at 2.5 per second\\n\"", shown);
            Assert.Contains("MessageBox: Error parsing levels on line 2\nTextBox WavesTextBox text \"Level Y\\nin x seconds", shown);
            // "Level X" shows twice, once after Done and once after Cancel, so Cancel left the
            // levels unchanged.
            Assert.Equal(2, shown.Split("LevelTextBlock \"Level X\"").Length - 1);
            Assert.Contains("Enemies/Mummy.png", shown);
        }

        [Fact]
        public void The_tower_defaults_editor_saves_the_first_level_of_a_tower()
        {
            // Right-clicking the first tower button opens its defaults editor for the Archer. The
            // cost "zz" is rejected, while a cost of 99 and piercing of 2 are saved. A later cost
            // of 5 is discarded by Cancel, as the tower info shown for key A proves.
            var shown = HostRun.NewGame(0, "Easy", "rightclick TowerSelection/TowerButtonControl#0", "show TowerDefaultsEditor/TowerTypeTextBlock",
                "type CostTextBox zz", "click TowerDefaultsEditor/DoneButton", "type CostTextBox 99", "type PeircingTextBox 2",
                "click TowerDefaultsEditor/DoneButton", "show TowerSelection/TowerButtonControl#0/CostTextBlock",
                "rightclick TowerSelection/TowerButtonControl#0", "type CostTextBox 5", "click TowerDefaultsEditor/CancelButton",
                "key A", "show TowerInfo");
            Assert.Contains("TextBlock TowerTypeTextBlock \"Archer\"", shown);
            Assert.Contains("MessageBox: Cost is invalid", shown);
            Assert.Contains("TextBlock CostTextBlock \"99\"", shown);
            Assert.Contains("TextBlock Cost \"Cost: $99\"", shown);
            Assert.Contains("TextBlock Peircing \"Peircing: 2\"", shown);
        }
    }
}
