// Stand-in for Silverlight 4's System.Windows.Media, .Media.Imaging and .Media.Animation: brushes,
// colours and transforms keep their values; images keep their source and read only a PNG or JPEG
// header; CompositionTarget.Rendering and storyboards are driven by the host, one frame at a time.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace System.Windows.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        /// <summary>
        /// A value equal to a Colors property prints as that property's name, such as Red;
        /// Silverlight's Color.ToString always gives the #AARRGGBB hex form.
        /// </summary>
        public override string ToString()
        {
            foreach (var named in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (Equals(named.GetValue(null))) return named.Name;
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
        public static Color DarkGray { get { return Color.FromArgb(255, 169, 169, 169); } }
        public static Color ForestGreen { get { return Color.FromArgb(255, 34, 139, 34); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
    }

    public class Brush : DependencyObject
    {
        public Transform Transform { get; set; }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }

        public Color Color { get; set; }

        public override string ToString() { return Color.ToString(); }
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public Stretch Stretch { get; set; } = Stretch.Fill;

        public override string ToString() { return "image " + ImageSource; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Transform : DependencyObject
    {
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class TransformGroup : Transform
    {
        public Collection<Transform> Children { get; } = new Collection<Transform>();
    }

    public static class CompositionTarget
    {
        /// <summary>Raised once a frame, before the frame is drawn.</summary>
        public static event EventHandler Rendering;

        internal static void RaiseRendering()
        {
            // The arguments carry no rendering time, whereas Silverlight passes a
            // RenderingEventArgs with RenderingTime.
            if (Rendering != null) Rendering(null, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
    }

    /// <summary>Keeps its UriSource without reading it; SetSource reads a PNG or JPEG header for its size.</summary>
    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }

        /// <summary>
        /// The Uri is never read, so PixelWidth and PixelHeight stay 0, where Silverlight fills
        /// them once the image has been downloaded and opened.
        /// </summary>
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }

        public Uri UriSource { get; set; }

        public void SetSource(Stream streamSource)
        {
            var reader = new BinaryReader(streamSource);
            var head = reader.ReadBytes(8);
            if (head.Length == 8 && head[0] == 0x89 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
            {
                reader.ReadBytes(8);
                PixelWidth = ReadBigEndian(reader, 4);
                PixelHeight = ReadBigEndian(reader, 4);
                return;
            }
            if (head.Length >= 2 && head[0] == 0xFF && head[1] == 0xD8)
            {
                streamSource.Position = 2;
                while (streamSource.Position < streamSource.Length)
                {
                    if (reader.ReadByte() != 0xFF) continue;
                    int marker = reader.ReadByte();
                    if (marker == 0xFF || marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) continue;
                    int length = ReadBigEndian(reader, 2);
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        reader.ReadByte();
                        PixelHeight = ReadBigEndian(reader, 2);
                        PixelWidth = ReadBigEndian(reader, 2);
                        return;
                    }
                    streamSource.Position += length - 2;
                }
            }
            throw new InvalidOperationException("The image format is not recognized.");
        }

        private static int ReadBigEndian(BinaryReader reader, int count)
        {
            int value = 0;
            foreach (var b in reader.ReadBytes(count)) value = (value << 8) | b;
            return value;
        }

        public override string ToString()
        {
            return UriSource != null ? UriSource.OriginalString : PixelWidth + "x" + PixelHeight + " bitmap";
        }
    }
}

namespace System.Windows.Media.Animation
{
    public enum ClockState { Active, Filling, Stopped }

    public class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }

        public string Path { get; private set; }
    }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; } = new Duration(TimeSpan.FromSeconds(1));

        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            if (Completed != null) Completed(this, EventArgs.Empty);
        }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    /// <summary>Runs its animations over their Duration in real time, frame by frame, as the host raises frames.</summary>
    public class Storyboard : Timeline
    {
        private static readonly List<Storyboard> Running = new List<Storyboard>();
        private DateTime StartTime;
        private ClockState State = ClockState.Stopped;
        private readonly Dictionary<DoubleAnimation, double> StartValues = new Dictionary<DoubleAnimation, double>();

        /// <summary>The element whose names the animations' TargetName refer to.</summary>
        internal FrameworkElement NameScopeOwner;

        public Collection<Timeline> Children { get; } = new Collection<Timeline>();

        public static void SetTargetName(Timeline element, string name) { element.Attached["Storyboard.TargetName"] = name; }
        public static string GetTargetName(Timeline element) { return element.GetAttached<string>("Storyboard.TargetName", null); }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.Attached["Storyboard.TargetProperty"] = path; }
        public static PropertyPath GetTargetProperty(Timeline element) { return element.GetAttached<PropertyPath>("Storyboard.TargetProperty", null); }

        public void Begin()
        {
            StartValues.Clear();
            foreach (var animation in Children.OfType<DoubleAnimation>())
                StartValues[animation] = animation.From ?? (double)Property(animation).GetValue(Target(animation));
            StartTime = DateTime.Now;
            State = ClockState.Active;
            if (!Running.Contains(this)) Running.Add(this);
            Advance(StartTime);
        }

        /// <summary>
        /// Animated properties keep the last value a frame set, whereas Silverlight's Stop returns
        /// them to their values from before the storyboard began.
        /// </summary>
        public void Stop()
        {
            State = ClockState.Stopped;
            Running.Remove(this);
        }

        public ClockState GetCurrentState() { return State; }

        /// <summary>Moves every running storyboard to the given time.</summary>
        internal static void AdvanceAll(DateTime now)
        {
            foreach (var storyboard in Running.ToArray()) storyboard.Advance(now);
        }

        /// <summary>
        /// Only DoubleAnimation children are run, linearly, and the storyboard's own Duration plays
        /// no part; Silverlight also runs other timeline kinds, easing and the storyboard's
        /// Duration.
        /// </summary>
        private void Advance(DateTime now)
        {
            var elapsed = now - StartTime;
            bool done = true;
            foreach (var animation in Children.OfType<DoubleAnimation>())
            {
                var duration = animation.Duration.TimeSpan.TotalSeconds;
                var progress = duration <= 0 ? 1 : Math.Min(1, elapsed.TotalSeconds / duration);
                done &= progress >= 1;
                var from = StartValues[animation];
                var to = animation.To ?? from;
                Property(animation).SetValue(Target(animation), from + (to - from) * progress);
            }
            if (done)
            {
                State = ClockState.Filling;
                Running.Remove(this);
                RaiseCompleted();
            }
        }

        private object Target(Timeline animation)
        {
            return NameScopeOwner.FindName(GetTargetName(animation));
        }

        private PropertyInfo Property(Timeline animation)
        {
            // Only the last dotted segment of the path is used, looked up by reflection as a
            // public property of the target: (UIElement.Opacity) gives Opacity.
            var path = GetTargetProperty(animation).Path.Trim('(', ')');
            return Target(animation).GetType().GetProperty(path.Substring(path.LastIndexOf('.') + 1));
        }
    }
}
