using System.IO;
using Xunit;

namespace MedievalTowerDefense.Tests
{
    /// <summary>PathBuilder's jobs, driven through its App and MainPage on the host stand-in.</summary>
    public class PathBuilderJobTests
    {
        private static string TempFile(string extension, byte[] bytes)
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
            File.WriteAllBytes(file, bytes);
            return file;
        }

        [Fact]
        public void Load_image_takes_an_image_and_refuses_other_files()
        {
            var png = TempFile(".png", new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 80, 0, 0, 0, 60, 8, 2, 0, 0, 0 });
            var text = TempFile(".png", new byte[] { (byte)'h', (byte)'i' });
            var shown = HostRun.PathBuilder("file " + png, "click LoadImageButton", "show BackgroundImage",
                "file " + text, "click LoadImageButton", "show BackgroundImage", "file", "click LoadImageButton", "show BackgroundImage");
            Assert.Equal("Image BackgroundImage source 80x60 bitmap\nMessageBox: Could not open file.\n" +
                         "Image BackgroundImage source 80x60 bitmap\nImage BackgroundImage source 80x60 bitmap\n", shown);
        }

        [Fact]
        public void Clicks_add_path_points_that_undo_and_clear_take_away()
        {
            var shown = HostRun.PathBuilder("clickat MainCanvas 100 50", "clickat MainCanvas 200 80", "clickat MainCanvas 300 90",
                "show PointsTextBox", "click UndoButton", "show", "click ClearButton", "show MainCanvas", "show PointsTextBox");
            Assert.Contains("TextBox PointsTextBox text \"100, 50, 20\\n200, 80, 20\\n300, 90, 20\"", shown);
            Assert.Contains("TextBox PointsTextBox text \"100, 50, 20\\n200, 80, 20\"", shown);
            Assert.Contains("Rectangle stroke Red size 20x20 at 90,40", shown);
            Assert.Contains("Rectangle stroke Red size 20x20 at 190,70", shown);
            Assert.DoesNotContain("Red size 20x20 at 290,80", shown);
            Assert.EndsWith("Canvas MainCanvas\n  Rectangle stroke Orange size 20x20 at 290,80\nTextBox PointsTextBox text \"\"\n", shown);
        }

        [Fact]
        public void The_slider_sets_a_whole_size_and_the_cursor_follows_the_mouse_until_it_leaves()
        {
            var shown = HostRun.PathBuilder("slide SizeSlider 30.6", "show SizeSlider", "move MainCanvas 100 100", "show MainCanvas",
                "clickat MainCanvas 100 100", "show PointsTextBox", "leave MainCanvas", "show MainCanvas");
            Assert.Contains("Slider SizeSlider value 31", shown);
            Assert.Contains("Canvas MainCanvas\n  Rectangle stroke Orange size 31x31 at 84.5,84.5\n", shown);
            Assert.Contains("text \"100, 100, 31\"", shown);
            Assert.EndsWith("Canvas MainCanvas\n  Rectangle stroke Red size 31x31 at 84.5,84.5\n", shown);
        }

        [Fact]
        public void In_zone_mode_a_drag_draws_a_zone()
        {
            var shown = HostRun.PathBuilder("click ZoneCheckBox", "up MainCanvas 120 80", "drag MainCanvas 10 20 110 70", "show MainCanvas",
                "drag MainCanvas 400 300 350 260", "show PointsTextBox");
            Assert.Contains("Rectangle stroke Red size 100x50 at 10,20", shown);
            Assert.Contains("TextBox PointsTextBox text \"10, 20, 100, 50\\n400, 300, 50, 40\\n\"", shown);
        }
    }
}
