/*
 * Drives the sprite library inside the test process, with each test building sprites on a detached
 * Canvas. Tests that depend on time reset the shared static GameClock first, and RunFrames raises
 * a rendering frame about every 16 ms to step the sprites. Motion, footprint geometry, frame
 * animation, adornments and the MathUtils helpers are checked against worked positions and times.
 * The "In process" collection stops these tests from running in parallel with others in that
 * collection, because GameClock is shared.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using SpriteLibrary;
using Xunit;

namespace MedievalTowerDefense.Tests
{
    /// <summary>
    /// The sprite engine on a Canvas, with frames raised through CompositionTarget.Rendering as the host raises them.
    /// </summary>
    [Collection("In process")]
    public class SpriteLibraryTests
    {
        /// <summary>
        /// Stops after the given seconds of wall time, or as soon as until returns true, which is
        /// checked before each frame. With no until it runs the full time.
        /// </summary>
        internal static void RunFrames(double seconds, Func<bool> until = null)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end && (until == null || !until()))
            {
                CompositionTarget.RaiseRendering();
                Thread.Sleep(16);
            }
        }

        /// <summary>
        /// A plain 10 by 10 rectangle sprite. Touches gives the tests a way to call IntersectsWith.
        /// </summary>
        private class TestSprite : Sprite
        {
            public TestSprite(Canvas surface) : base(new Rectangle { Width = 10, Height = 10 }, surface) { }

            public bool Touches(Sprite other) { return IntersectsWith(other); }
        }

        [Fact]
        public void A_sprite_moves_to_its_destination_and_waits_while_the_clock_is_stopped()
        {
            GameClock.Reset();
            var sprite = new TestSprite(new Canvas()) { VelocityInPixelsPerSecond = 300, RotationalVelocityDegreesPerSecond = 100000 };
            sprite.MoveCenterToDestination(65, 5, 3);

            // With the clock stopped, frames pass no game time, so the sprite stays at X 0.
            GameClock.Stop();
            RunFrames(0.1);
            Assert.Equal(0, sprite.X);

            GameClock.Start();
            // The trip from center (5, 5) to (65, 5) is 60 px, about 0.2 s at 300 px/s. The 2 s
            // limit only guards against a sprite that never arrives, and arrival is checked within
            // 3 px with the velocity dropped to 0.
            RunFrames(2, () => !sprite.ShouldMoveToDestination);
            Assert.False(sprite.ShouldMoveToDestination);
            Assert.InRange(sprite.FootPrintCenter.X, 62, 68);
            Assert.InRange(sprite.FootPrintCenter.Y, 2, 8);
            Assert.Equal(0, sprite.VelocityInPixelsPerSecond);
            sprite.Remove();
        }

        [Fact]
        public void The_time_factor_scales_game_time()
        {
            GameClock.Reset();
            var start = GameClock.GetTime();
            GameClock.TimeFactor = 3;
            Thread.Sleep(100);
            var scaled = (GameClock.GetTime() - start).TotalSeconds;
            // Resetting before the assert restores the clock even when the range check fails. 100
            // ms at factor 3 is about 0.3 s, and the range allows for sleep overshoot.
            GameClock.Reset();
            Assert.InRange(scaled, 0.25, 0.6);
        }

        [Fact]
        public void A_frame_after_a_hitch_never_moves_a_sprite_back()
        {
            GameClock.Reset();
            var sprite = new TestSprite(new Canvas()) { VelocityInPixelsPerSecond = 100 };
            // At 100 px/s, crediting the whole gap would move the sprite about 60 px for 600 ms,
            // or about 20 px plus the frames after it for 200 ms. The 20 px cap therefore shows
            // the gap is not credited in full, and the lower bound shows the sprite never moves
            // back.
            foreach (var hitch in new[] { 600, 200 })
            {
                RunFrames(0.05);
                var before = sprite.X;
                Thread.Sleep(hitch);
                RunFrames(0.05);
                Assert.InRange(sprite.X, before, before + 20);
            }
            sprite.Remove();
        }

        [Fact]
        public void Footprints_scale_and_decide_hits()
        {
            var canvas = new Canvas();
            var sprite = new TestSprite(canvas) { X = 100, Y = 50 };
            Assert.Equal(new Rect(100, 50, 10, 10), sprite.FootPrint);

            // Footprint offset and size scale with the sprite. Offset (2, 4) and size 6 by 4 times
            // 2, added to the origin (100, 50), give (104, 58, 12, 8), whose center is (110, 62).
            sprite.SetFootprint(2, 4, 6, 4);
            sprite.SetScale(2);
            Assert.Equal(new Rect(104, 58, 12, 8), sprite.FootPrint);
            Assert.Equal(new Point(110, 62), sprite.FootPrintCenter);
            sprite.Angle = 90;
            // The rotation center is the footprint center in unscaled local units: 2 + 6/2 = 5 and
            // 4 + 4/2 = 6.
            Assert.Equal(new Point(5, 6), new Point(sprite.RotateTransform.CenterX, sprite.RotateTransform.CenterY));
            // The hit test uses the unrotated footprint rect. (116, 66) is its bottom-right
            // corner, so edges count, while X 117 is one past the right edge.
            Assert.True(sprite.HitsFootPrint(new Point(116, 66)));
            Assert.False(sprite.HitsFootPrint(new Point(117, 62)));

            Assert.True(sprite.SpriteIsWithinRect(new Rect(116, 66, 5, 5)));
            Assert.False(sprite.SpriteIsWithinRect(new Rect(117, 0, 5, 100)));

            // The other sprite spans 115 to 125 across, which overlaps the footprint's 104 to 116.
            // At X 120 the spans no longer meet.
            var other = new TestSprite(canvas) { X = 115, Y = 60 };
            Assert.True(sprite.Touches(other));
            other.X = 120;
            Assert.False(sprite.Touches(other));
        }

        [Fact]
        public void A_provider_picks_frames_by_time_notifies_once_and_ends()
        {
            GameClock.Reset();
            var images = new ImageSource[] { new BitmapImage(), new BitmapImage(), new BitmapImage() };
            var provider = new VisualProvider(10, images, 1);
            int notified = 0, ended = 0;
            provider.FrameNotification += (s, e) => notified++;
            provider.AnimationHasEnded += (s, e) => ended++;

            // The first read gives frame 0, and after 150 ms the frame is 1. Reading frame 1 twice
            // still raises FrameNotification only once, and by 400 ms all three frames have
            // passed, so AnimationHasEnded fires and the first image comes back.
            Assert.Same(images[0], provider.GetImageSource());
            Assert.Equal(0, notified);
            Thread.Sleep(150);
            Assert.Same(images[1], provider.GetImageSource());
            Assert.Same(images[1], provider.GetImageSource());
            Assert.Equal(1, notified);
            Thread.Sleep(250);
            Assert.Same(images[0], provider.GetImageSource());
            Assert.Equal(1, ended);

            var still = new VisualProvider(0, images[2]);
            Assert.Same(images[2], still.GetImageSource());

            // With AutoRepeat, 350 ms reaches frame 3, which wraps to the first image instead of
            // ending.
            var repeating = new VisualProvider(10, images) { AutoRepeat = true };
            repeating.GetImageSource();
            Thread.Sleep(350);
            Assert.Same(images[0], repeating.GetImageSource());
        }

        [Fact]
        public void An_adornment_keeps_to_its_parent_and_goes_with_it()
        {
            GameClock.Reset();
            var canvas = new Canvas();
            var parent = new TestSprite(canvas) { X = 40, Y = 30, Angle = 90 };
            var adornment = new Adornment(new Rectangle { Width = 20, Height = 20 }, canvas);
            parent.AddAdornment(adornment);
            // The centers match even though the adornment is 20 by 20 and the parent 10 by 10.
            Assert.Equal(parent.FootPrintCenter, adornment.FootPrintCenter);

            parent.X = 70;
            // A frame carries the parent's new position and its 90 degree angle over to the
            // adornment.
            RunFrames(0.05);
            Assert.Equal(parent.FootPrintCenter, adornment.FootPrintCenter);
            Assert.Equal(90, adornment.Angle);

            adornment.Hide();
            Assert.False(adornment.IsVisible);
            // Removing the parent also removes the adornment, which leaves the canvas with no
            // children.
            parent.Remove();
            Assert.Empty(canvas.Children);
        }

        [Fact]
        public void MathUtils_geometry()
        {
            Assert.Equal(5, MathUtils.CalculateDistance(0, 0, 3, 4));
            // Angles run counterclockwise from +X with Y growing downward, so (1, -1), up and to
            // the right, is 45 degrees.
            Assert.Equal(45, MathUtils.FindAngleToPosition(0, 0, 1, -1), 6);
            Assert.Equal(135, MathUtils.FindAngleToPosition(0, 0, -1, -1), 6);
            Assert.Equal(225, MathUtils.FindAngleToPosition(0, 0, -1, 1), 6);
            Assert.Equal(315, MathUtils.FindAngleToPosition(0, 0, 1, 1), 6);

            // FindPoint and RotatePoint follow the same convention, in which 90 degrees points
            // toward smaller Y.
            var found = MathUtils.FindPoint(10, 10, 90, 5);
            Assert.Equal(10, found.X, 6);
            Assert.Equal(5, found.Y, 6);
            var rotated = MathUtils.RotatePoint(new Point(2, 0), new Point(0, 0), 90);
            Assert.Equal(0, rotated.X, 6);
            Assert.Equal(-2, rotated.Y, 6);

            // The diagonals cross at (5, 5), and the segment ending at (4, 4) stops short of that
            // point.
            Assert.True(MathUtils.LineSegmantsIntersect(new Point(0, 0), new Point(10, 10), new Point(0, 10), new Point(10, 0)));
            Assert.False(MathUtils.LineSegmantsIntersect(new Point(0, 0), new Point(4, 4), new Point(0, 10), new Point(10, 0)));
            Assert.True(MathUtils.LineIntersectsRectangle(new Point(-5, 5), new Point(5, 5), new Rect(0, 0, 10, 10)));
            Assert.False(MathUtils.LineIntersectsRectangle(new Point(-5, 20), new Point(5, 20), new Rect(0, 0, 10, 10)));
        }
    }
}
