/*
 * Launches each program through HostRun with only show commands and checks the printed element
 * tree of its first screen. For the game that is the new-game panel, tower selection and score
 * fields, and for the path builder its canvas and side panel.
 */
using Xunit;

namespace MedievalTowerDefense.Tests
{
    /// <summary>Both programs start from their App on the host stand-in.</summary>
    public class StartTests
    {
        [Fact]
        public void The_game_starts_on_the_new_game_screen_over_the_map()
        {
            var shown = HostRun.Game("show NewGameControl", "show TowerSelection", "show PointsTextBlock", "show MissedMonstersTextBlock");
            // The selection rectangle is printed exactly once, after EasyButton and before
            // MediumButton, so it sits with the Easy choice.
            var selected = shown.IndexOf("Rectangle SelectedRectangle");
            Assert.InRange(selected, shown.IndexOf("CoolButton EasyButton"), shown.IndexOf("CoolButton MediumButton"));
            Assert.Equal(selected, shown.LastIndexOf("Rectangle SelectedRectangle"));
            Assert.Contains("TextBlock \"Insane\"", shown);
            Assert.Contains("CoolButton backButton disabled", shown);
            Assert.Contains("Rectangle ImageRectangle fill image ../Images/Maps/Castle6Thumb.jpg", shown);
            // The newline right after nextButton shows it is printed without the disabled mark
            // that backButton carries.
            Assert.Contains("CoolButton nextButton\n", shown);
            Assert.Contains("TextBlock \"Start\"", shown);
            Assert.Contains("TextBlock CostTextBlock \"280\"", shown);
            Assert.Contains("TextBlock PointsTextBlock", shown);
            Assert.Contains("TextBlock MissedMonstersTextBlock", shown);
        }

        [Fact]
        public void PathBuilder_starts_with_its_canvas_and_side_panel()
        {
            var shown = HostRun.PathBuilder("show");
            // The newline and indent place the orange 20 by 20 rectangle as a child printed under
            // the canvas, matching the slider's value of 20.
            Assert.Contains("Canvas MainCanvas\n      Rectangle stroke Orange size 20x20", shown);
            Assert.Contains("Button LoadImageButton \"Load Image\"", shown);
            Assert.Contains("Slider SizeSlider value 20", shown);
            Assert.Contains("CheckBox ZoneCheckBox [ ] \"Zone\"", shown);
            Assert.Contains("TextBox PointsTextBox text \"\"", shown);
        }
    }
}
