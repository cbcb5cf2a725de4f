// Stand-in for Silverlight 4's System.Windows core: dependency objects and properties, UIElement,
// FrameworkElement, Application and the geometry structs. Plain values: no layout pass, no drawing.
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextWrapping { NoWrap, Wrap }
    /// <summary>
    /// FontWeight is a two-member enum here, while in Silverlight it is a struct whose values come
    /// from the FontWeights class.
    /// </summary>
    public enum FontWeight { Normal, Bold }
    public enum GridUnitType { Auto, Pixel, Star }
    public enum MessageBoxResult { None, OK, Cancel }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; private set; }
    }

    public class DependencyProperty
    {
        internal string Name;
        internal PropertyMetadata Metadata;

        /// <summary>
        /// propertyType and ownerType are dropped here, so a value of any type can be stored,
        /// whereas Silverlight's SetValue rejects a value that does not fit the registered property
        /// type.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { Name = name, Metadata = typeMetadata };
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> Values = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<string, object> Attached = new Dictionary<string, object>();
        internal event Action<DependencyProperty> PropertyValueChanged;

        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (Values.TryGetValue(dp, out value)) return value;
            return dp.Metadata == null ? null : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            Values[dp] = value;
            if (!Equals(old, value) && PropertyValueChanged != null) PropertyValueChanged(dp);
        }

        internal T GetAttached<T>(string name, T defaultValue)
        {
            object value;
            return Attached.TryGetValue(name, out value) ? (T)value : defaultValue;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
    }

    public class UIElement : DependencyObject
    {
        internal UIElement VisualParent;

        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;
        public Transform RenderTransform { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseButtonEventHandler MouseRightButtonDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// Does nothing here, while Silverlight measures the element and its children to set its
        /// DesiredSize.
        /// </summary>
        public void Measure(Size availableSize) { }
        /// <summary>
        /// Always true here, and nothing is captured, whereas Silverlight returns false when
        /// capture cannot be taken, as when no mouse button is down.
        /// </summary>
        public bool CaptureMouse() { return true; }
        public void ReleaseMouseCapture() { }

        /// <summary>
        /// Only this element's handlers run, while Silverlight bubbles MouseLeftButtonDown,
        /// MouseLeftButtonUp, MouseRightButtonDown and MouseMove up through the parent elements.
        /// </summary>
        internal void RaiseMouse(string kind, MouseEventArgs e)
        {
            Delegate handler = null;
            switch (kind)
            {
                case "MouseLeftButtonDown": handler = MouseLeftButtonDown; break;
                case "MouseLeftButtonUp": handler = MouseLeftButtonUp; break;
                case "MouseRightButtonDown": handler = MouseRightButtonDown; break;
                case "MouseMove": handler = MouseMove; break;
                case "MouseEnter": handler = MouseEnter; break;
                case "MouseLeave": handler = MouseLeave; break;
            }
            if (handler != null) handler.DynamicInvoke(this, e);
        }

        /// <summary>
        /// KeyDown also bubbles to parents in Silverlight, but reaches only this element here.
        /// </summary>
        internal void RaiseKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null) KeyDown(this, e);
        }

        /// <summary>The elements drawn inside this one, in drawing order.</summary>
        internal virtual IEnumerable<UIElement> VisualChildren { get { yield break; } }

        /// <summary>Makes the element a visual child of this one, as Silverlight does, once only.</summary>
        internal void Adopt(UIElement child)
        {
            if (child == null) return;
            if (child.VisualParent != null && child.VisualParent != this)
                throw new InvalidOperationException("Element is already the child of another element.");
            child.VisualParent = this;
        }

        internal static void Release(UIElement child)
        {
            if (child != null) child.VisualParent = null;
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;
        internal readonly List<Action> Bindings = new List<Action>();
        private object DataContextPrivate;

        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        /// <summary>
        /// Width, or 0 when unset, stands in for the size that Silverlight's layout pass computes,
        /// so Stretch alignment and automatic sizing never show up in ActualWidth or ActualHeight.
        /// </summary>
        public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        /// <summary>Bindings below this element read their source from it; setting it updates them.</summary>
        public object DataContext
        {
            // Gives only the locally set value, while in Silverlight DataContext is inherited, so
            // its getter returns a parent's value when none is set here.
            get { return DataContextPrivate; }
            set
            {
                DataContextPrivate = value;
                UpdateBindings(this);
            }
        }

        /// <summary>The DataContext of the nearest element, this one or a parent, that has one.</summary>
        internal object InheritedDataContext
        {
            get
            {
                for (UIElement e = this; e != null; e = e.VisualParent)
                {
                    var context = (e as FrameworkElement)?.DataContext;
                    if (context != null) return context;
                }
                return null;
            }
        }

        private static void UpdateBindings(UIElement element)
        {
            var framework = element as FrameworkElement;
            if (framework != null) foreach (var binding in framework.Bindings) binding();
            foreach (var child in element.VisualChildren) UpdateBindings(child);
        }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.VisualParent)
            {
                var scope = (e as FrameworkElement)?.NameScope;
                object found;
                if (scope != null && scope.TryGetValue(name, out found)) return found;
            }
            return null;
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public override string ToString() { return X + "," + Y; }
    }

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>A rectangle as Silverlight defines it: Empty has infinite position and negative infinite size.</summary>
    public struct Rect
    {
        /// <summary>
        /// Negative width or height are accepted here, while Silverlight's Rect constructor throws
        /// ArgumentException for them.
        /// </summary>
        public Rect(double x, double y, double width, double height) : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static Rect Empty
        {
            get { return new Rect { X = double.PositiveInfinity, Y = double.PositiveInfinity, Width = double.NegativeInfinity, Height = double.NegativeInfinity }; }
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
        public bool IsEmpty { get { return Width < 0; } }

        public bool Contains(Point point)
        {
            return !IsEmpty && point.X >= X && point.X <= Right && point.Y >= Y && point.Y <= Bottom;
        }

        public void Intersect(Rect rect)
        {
            if (IsEmpty || rect.IsEmpty || rect.X > Right || X > rect.Right || rect.Y > Bottom || Y > rect.Bottom)
            {
                this = Empty;
                return;
            }
            double left = Math.Max(X, rect.X), top = Math.Max(Y, rect.Y);
            Width = Math.Min(Right, rect.Right) - left;
            Height = Math.Min(Bottom, rect.Bottom) - top;
            X = left;
            Y = top;
        }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }

        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this()
        {
            TopLeft = TopRight = BottomRight = BottomLeft = uniformRadius;
        }

        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type) : this()
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }
        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; private set; }
        public ResourceDictionary Resources { get; set; }

        /// <summary>Opens a content file that ships beside the application's assembly.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            // Silverlight looks the URI up in the application package rather than on disk;
            // returning null for a missing resource matches Silverlight.
            var folder = Current != null ? Path.GetDirectoryName(Current.GetType().Assembly.Location) : AppContext.BaseDirectory;
            var file = Path.Combine(folder, uriResource.OriginalString.TrimStart('/'));
            if (!File.Exists(file)) return null;
            return new StreamResourceInfo(File.OpenRead(file));
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Markup.XamlLoader.Load(component, resourceLocator);
        }

        internal void RaiseStartup() { if (Startup != null) Startup(this, new StartupEventArgs()); }

        internal void RaiseExit() { if (Exit != null) Exit(this, EventArgs.Empty); }

        /// <summary>Gives an exception to UnhandledException; true when a handler marked it Handled.</summary>
        internal bool RaiseUnhandledException(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null) UnhandledException(this, args);
            return args.Handled;
        }
    }

    public class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            // No dialog is shown and OK comes back at once, while Silverlight blocks on a modal
            // dialog until the user closes it.
            Console.WriteLine("MessageBox: " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
        /// <summary>
        /// Starts at 0 here, while Silverlight's default is 60; neither setting has any effect in
        /// this stub.
        /// </summary>
        public int MaxFrameRate { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        internal StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
