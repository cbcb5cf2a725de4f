// Stand-in for Silverlight 4's controls (System.Windows.Controls, .Controls.Primitives, .Shapes):
// panels keep their children and parent links, attached properties are stored per element, controls
// keep their values and raise their events. Nothing is laid out or drawn; MediaElement plays nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public enum Orientation { Vertical, Horizontal }
    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }
    public enum MediaElementState { Closed, Opening, Buffering, Playing, Paused, Stopped }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>Children of a panel: adding sets the child's parent, removing clears it.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement Owner;

        internal UIElementCollection(UIElement owner) { Owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            Owner.Adopt(item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement.Release(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, UIElement item)
        {
            UIElement.Release(this[index]);
            Owner.Adopt(item);
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) UIElement.Release(item);
            base.ClearItems();
        }
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
        public Brush Foreground { get; set; }
    }

    public class ContentControl : Control
    {
        private object ContentPrivate;

        public object Content
        {
            get { return ContentPrivate; }
            set
            {
                Release(ContentPrivate as UIElement);
                Adopt(value as UIElement);
                ContentPrivate = value;
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { if (Content is UIElement) yield return (UIElement)Content; }
        }
    }

    public class UserControl : Control
    {
        private UIElement ContentPrivate;

        public UIElement Content
        {
            get { return ContentPrivate; }
            set
            {
                Release(ContentPrivate);
                Adopt(value);
                ContentPrivate = value;
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { if (Content != null) yield return Content; }
        }
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    public class Slider : RangeBase
    {
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
    }

    public class Canvas : Panel
    {
        public static double GetLeft(UIElement element) { return element.GetAttached("Canvas.Left", 0d); }
        public static void SetLeft(UIElement element, double length) { element.Attached["Canvas.Left"] = length; }
        public static double GetTop(UIElement element) { return element.GetAttached("Canvas.Top", 0d); }
        public static void SetTop(UIElement element, double length) { element.Attached["Canvas.Top"] = length; }
        public static int GetZIndex(UIElement element) { return element.GetAttached("Canvas.ZIndex", 0); }
        public static void SetZIndex(UIElement element, int value) { element.Attached["Canvas.ZIndex"] = value; }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class Grid : Panel
    {
        public Collection<RowDefinition> RowDefinitions { get; } = new Collection<RowDefinition>();
        public Collection<ColumnDefinition> ColumnDefinitions { get; } = new Collection<ColumnDefinition>();

        public static void SetRow(FrameworkElement element, int value) { element.Attached["Grid.Row"] = value; }
        public static void SetColumn(FrameworkElement element, int value) { element.Attached["Grid.Column"] = value; }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.Attached["Grid.ColumnSpan"] = value; }
    }

    public class Border : FrameworkElement
    {
        private UIElement ChildPrivate;

        public UIElement Child
        {
            get { return ChildPrivate; }
            set
            {
                Release(ChildPrivate);
                Adopt(value);
                ChildPrivate = value;
            }
        }

        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { if (Child != null) yield return Child; }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;
        public Brush Foreground { get; set; }
        public double FontSize { get; set; } = 11;
        public FontWeight FontWeight { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class TextBox : Control
    {
        private string TextPrivate = string.Empty;

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return TextPrivate; }
            set
            {
                if (TextPrivate == value) return;
                TextPrivate = value ?? string.Empty;
                if (TextChanged != null) TextChanged(this, new TextChangedEventArgs());
            }
        }

        public bool AcceptsReturn { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; } = Stretch.Uniform;
    }

    /// <summary>Plays nothing: Play and Stop set its state, and a played medium ends on the next frame.</summary>
    public class MediaElement : FrameworkElement
    {
        private static readonly List<MediaElement> Ending = new List<MediaElement>();

        public Uri Source { get; set; }
        public TimeSpan Position { get; set; }
        public double Volume { get; set; } = 0.5;
        public bool AutoPlay { get; set; } = true;
        public MediaElementState CurrentState { get; private set; }

        public event RoutedEventHandler MediaEnded;

        public void Play()
        {
            CurrentState = MediaElementState.Playing;
            if (!Ending.Contains(this)) Ending.Add(this);
        }

        public void Stop()
        {
            CurrentState = MediaElementState.Stopped;
            Position = TimeSpan.Zero;
            Ending.Remove(this);
        }

        /// <summary>Ends every medium that was playing when the frame began.</summary>
        internal static void EndPlayed()
        {
            foreach (var media in Ending.ToArray())
            {
                Ending.Remove(media);
                media.CurrentState = MediaElementState.Stopped;
                if (media.MediaEnded != null) media.MediaEnded(media, new RoutedEventArgs());
            }
        }
    }

    public static class ToolTipService
    {
        public static void SetToolTip(DependencyObject element, object value) { element.Attached["ToolTipService.ToolTip"] = value; }
    }

    /// <summary>Answers the file that the host was given for the next dialog, or cancels when none was.</summary>
    public class OpenFileDialog
    {
        internal static string NextAnswer;

        public string Filter { get; set; }
        public FileInfo File { get; private set; }

        /// <summary>
        /// Filter is ignored and no check is made that the call comes from a user-initiated event;
        /// Silverlight throws a SecurityException for a dialog shown outside one.
        /// </summary>
        public bool? ShowDialog()
        {
            var answer = NextAnswer;
            NextAnswer = null;
            if (answer == null) return false;
            File = new FileInfo(answer);
            return true;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class ToggleButton : ButtonBase
    {
        private bool? IsCheckedPrivate = false;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return IsCheckedPrivate; }
            set
            {
                if (IsCheckedPrivate == value) return;
                IsCheckedPrivate = value;
                // A null value raises Unchecked here, whereas Silverlight raises Indeterminate
                // when IsChecked becomes null.
                var handler = value == true ? Checked : Unchecked;
                if (handler != null) handler(this, new RoutedEventArgs());
            }
        }

        internal override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public class RangeBase : Control
    {
        private double ValuePrivate;

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;

        public double Value
        {
            get { return ValuePrivate; }
            set
            {
                var old = ValuePrivate;
                ValuePrivate = Math.Max(Minimum, Math.Min(Maximum, value));
                // The arguments are created without the old and new value, which Silverlight's
                // ValueChanged arguments carry.
                if (old != ValuePrivate && ValueChanged != null)
                    ValueChanged(this, new RoutedPropertyChangedEventArgs<double>());
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
    }

    public class Rectangle : Shape
    {
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

    public class Ellipse : Shape
    {
    }
}
