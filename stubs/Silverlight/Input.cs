// Stand-in for Silverlight 4's System.Windows.Input, .Threading and .Browser: mouse and key event
// arguments that the host fills, DispatcherTimer and Dispatcher run by the host's frames, and the
// browser's page, which prints what it is asked to do. Also one plain type for each namespace that
// the project only names in a `using` (System.Windows.Ink, .Documents, .Media.Effects).
using System.Collections.Generic;

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    [Flags]
    public enum ModifierKeys { None = 0, Alt = 1, Control = 2, Shift = 4, Windows = 8 }

    public enum Key
    {
        None, Back, Tab, Enter, Shift, Ctrl, Alt, CapsLock, Escape, Space, PageUp, PageDown, End, Home,
        Left, Up, Right, Down, Insert, Delete,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Keyboard
    {
        public static ModifierKeys Modifiers { get; internal set; }
    }

    public class MouseEventArgs : RoutedEventArgs
    {
        /// <summary>Where the mouse is, relative to the page.</summary>
        internal Point PagePosition;

        public bool Handled { get; set; }

        /// <summary>The mouse position relative to an element; elements on a Canvas are offset by Canvas.Left and Top.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            var offset = PageOffset(relativeTo);
            return new Point(PagePosition.X - offset.X, PagePosition.Y - offset.Y);
        }

        internal static Point PageOffset(UIElement element)
        {
            double x = 0, y = 0;
            for (var e = element; e != null && e.VisualParent != null; e = e.VisualParent)
            {
                x += Controls.Canvas.GetLeft(e);
                y += Controls.Canvas.GetTop(e);
            }
            return new Point(x, y);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; internal set; }
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>Work queued for the next turn of the host's loop.</summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();
        private readonly Queue<Action> Queue = new Queue<Action>();

        public void BeginInvoke(Action a) { Queue.Enqueue(a); }

        internal IEnumerable<Action> TakeQueued()
        {
            while (Queue.Count > 0) yield return Queue.Dequeue();
        }
    }

    /// <summary>Raises Tick each time its Interval has passed, as the host runs frames.</summary>
    public class DispatcherTimer
    {
        private static readonly List<DispatcherTimer> Running = new List<DispatcherTimer>();
        private DateTime Due;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.Now + Interval;
            IsEnabled = true;
            if (!Running.Contains(this)) Running.Add(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            Running.Remove(this);
        }

        /// <summary>The timers whose time has come; each is due again an Interval later.</summary>
        internal static IEnumerable<DispatcherTimer> TakeDue(DateTime now)
        {
            foreach (var timer in Running.ToArray())
            {
                if (!timer.IsEnabled || timer.Due > now) continue;
                timer.Due = now + timer.Interval;
                yield return timer;
            }
        }

        internal void RaiseTick()
        {
            if (Tick != null) Tick(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    /// <summary>The browser window around the plug-in: prints what it is asked to do.</summary>
    public class HtmlWindow
    {
        public void Navigate(Uri navigateToUri)
        {
            Console.WriteLine("Navigate: " + navigateToUri.OriginalString);
        }

        public void Navigate(Uri navigateToUri, string target)
        {
            Console.WriteLine("Navigate: " + navigateToUri.OriginalString + " " + target);
        }

        public object Eval(string code)
        {
            Console.WriteLine("Eval: " + code);
            return null;
        }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Silverlight's ink stroke; nothing in the project draws ink.</summary>
    public class Stroke
    {
    }
}

namespace System.Windows.Documents
{
    /// <summary>Silverlight's rich-text element; nothing in the project uses rich text.</summary>
    public class TextElement : DependencyObject
    {
    }
}

namespace System.Windows.Media.Effects
{
    /// <summary>Silverlight's pixel effect; nothing in the project applies one.</summary>
    public class Effect : DependencyObject
    {
    }
}
