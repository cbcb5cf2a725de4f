// Stand-in for the browser plug-in that hosts a Silverlight application. Given the application's
// assembly it creates its Application, raises Startup and Loaded, then reads one command a line from
// standard input (click, rightclick, down, up, move, leave, clickat, drag, key, type, slide, file,
// wait, show) until the input ends. Nothing runs between commands; `wait` runs frames in real time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Host APPLICATION.dll < commands");
                return 2;
            }
            var path = Path.GetFullPath(args[0]);
            var folder = Path.GetDirectoryName(path);
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                var file = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(file) ? context.LoadFromAssemblyPath(file) : null;
            };
            var host = new PluginHost(AssemblyLoadContext.Default.LoadFromAssemblyPath(path));
            string line;
            while ((line = Console.ReadLine()) != null)
                host.Execute(line);
            host.Close();
            return 0;
        }
    }

    internal class PluginHost
    {
        private const double FramesPerSecond = 60;
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private readonly Application App;
        private readonly UIElement Page;
        private UIElement Entered;

        public PluginHost(Assembly assembly)
        {
            var type = assembly.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t));
            App = (Application)Activator.CreateInstance(type);
            Guard(App.RaiseStartup);
            Page = App.RootVisual;
            Guard(() => RaiseLoaded(Page));
            RunDispatcher();
        }

        public void Execute(string line)
        {
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            var command = words[0];
            if (command == "wait")
            {
                Wait(Number(words[1]));
                return;
            }
            if (command == "file")
            {
                OpenFileDialog.NextAnswer = words.Length > 1 ? Rest(line, 1) : null;
                return;
            }
            if (command == "key")
            {
                Guard(() => PressKey(words));
                RunDispatcher();
                return;
            }
            if (command == "show" && words.Length == 1)
            {
                Show(Page, 0);
                return;
            }

            var target = words.Length > 1 ? Find(words[1]) : null;
            if (target == null)
            {
                Console.WriteLine(words.Length > 1 ? "No element: " + words[1] : "Unknown command: " + line);
                return;
            }
            switch (command)
            {
                case "show": Show(target, 0); break;
                case "click": Guard(() => Click(target)); break;
                case "rightclick": Guard(() => Mouse("MouseRightButtonDown", target, 0, 0)); break;
                case "down": Guard(() => Mouse("MouseLeftButtonDown", target, 0, 0)); break;
                case "up": Guard(() => Mouse("MouseLeftButtonUp", target, 0, 0)); break;
                case "move": Guard(() => Move(target, Number(words[2]), Number(words[3]))); break;
                case "leave": Guard(() => Leave(target)); break;
                case "clickat": Guard(() => ClickAt(target, Number(words[2]), Number(words[3]))); break;
                case "drag": Guard(() => Drag(target, words.Skip(2).Select(Number).ToArray())); break;
                // The text is set in one assignment, so TextChanged fires once per command rather
                // than once per keystroke as typing in Silverlight would; a literal \n in the
                // command becomes a newline.
                case "type": Guard(() => ((TextBox)target).Text = Rest(line, 2).Replace("\\n", "\n")); break;
                case "slide": Guard(() => ((RangeBase)target).Value = Number(words[2])); break;
                default: Console.WriteLine("Unknown command: " + line); break;
            }
            RunDispatcher();
        }

        /// <summary>The page is closed: the application's Exit is raised.</summary>
        public void Close()
        {
            Guard(App.RaiseExit);
        }

        #region Input

        private void Click(UIElement target)
        {
            var button = target as ButtonBase;
            if (button != null)
            {
                // A button is clicked by calling OnClick directly, with no mouse down or up
                // events, whereas in Silverlight the click comes out of the button's own mouse
                // handling.
                if (button.IsEnabled) button.OnClick();
                return;
            }
            Mouse("MouseLeftButtonDown", target, 0, 0);
            Mouse("MouseLeftButtonUp", target, 0, 0);
        }

        private void ClickAt(UIElement target, double x, double y)
        {
            Move(target, x, y);
            Mouse("MouseLeftButtonDown", target, x, y);
            Mouse("MouseLeftButtonUp", target, x, y);
        }

        private void Drag(UIElement target, double[] points)
        {
            Move(target, points[0], points[1]);
            Mouse("MouseLeftButtonDown", target, points[0], points[1]);
            Move(target, points[2], points[3]);
            Mouse("MouseLeftButtonUp", target, points[2], points[3]);
        }

        private void Move(UIElement target, double x, double y)
        {
            if (Entered != target)
            {
                Entered = target;
                target.RaiseMouse("MouseEnter", Args(target, x, y));
            }
            Mouse("MouseMove", target, x, y);
        }

        private void Leave(UIElement target)
        {
            Entered = null;
            target.RaiseMouse("MouseLeave", Args(target, 0, 0));
        }

        /// <summary>Raises a routed mouse event on what lies on top inside the target, bubbling up until Handled.</summary>
        private void Mouse(string kind, UIElement target, double x, double y)
        {
            var args = Args(target, x, y);
            for (var element = Source(target); element != null && !args.Handled; element = element.VisualParent)
                element.RaiseMouse(kind, args);
        }

        private static MouseButtonEventArgs Args(UIElement target, double x, double y)
        {
            var offset = MouseEventArgs.PageOffset(target);
            return new MouseButtonEventArgs { PagePosition = new Point(offset.X + x, offset.Y + y) };
        }

        /// <summary>The element that a click on the target lands on: the topmost of the layers stacked inside it.</summary>
        private static UIElement Source(UIElement target)
        {
            var element = target;
            // The pointer position plays no part here: at each level the last visible,
            // hit-testable child is taken, whereas Silverlight hit-tests by position against
            // element bounds.
            while (!(element is Panel && !(element is Grid)) && !(element is Control && !(element is UserControl)))
            {
                var top = element.VisualChildren.LastOrDefault(c => c.Visibility == Visibility.Visible && c.IsHitTestVisible);
                if (top == null) break;
                element = top;
            }
            return element;
        }

        private void PressKey(string[] words)
        {
            var modifiers = ModifierKeys.None;
            foreach (var word in words.Skip(2))
            {
                if (word == "ctrl") modifiers |= ModifierKeys.Control;
                if (word == "alt") modifiers |= ModifierKeys.Alt;
                if (word == "shift") modifiers |= ModifierKeys.Shift;
            }
            Keyboard.Modifiers = modifiers;
            try
            {
                // KeyDown is raised on the root page alone and no KeyUp follows, whereas
                // Silverlight raises KeyDown on the focused element, bubbles it up, and raises
                // KeyUp on release.
                Page.RaiseKeyDown(new KeyEventArgs { Key = (Key)Enum.Parse(typeof(Key), words[1], true) });
            }
            finally
            {
                Keyboard.Modifiers = ModifierKeys.None;
            }
        }

        #endregion

        #region Frames

        private void Wait(double seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            var next = DateTime.Now;
            while (DateTime.Now < end)
            {
                Frame();
                next = next.AddSeconds(1 / FramesPerSecond);
                var sleep = next - DateTime.Now;
                if (sleep > TimeSpan.Zero) Thread.Sleep(sleep);
            }
        }

        private void Frame()
        {
            var now = DateTime.Now;
            Guard(MediaElement.EndPlayed);
            Guard(CompositionTarget.RaiseRendering);
            foreach (var timer in DispatcherTimer.TakeDue(now).ToList())
                Guard(timer.RaiseTick);
            Guard(() => Storyboard.AdvanceAll(now));
            RunDispatcher();
        }

        private void RunDispatcher()
        {
            foreach (var work in Dispatcher.Current.TakeQueued().ToList())
                Guard(work);
        }

        /// <summary>Runs application code; its exception goes to Application.UnhandledException, as in Silverlight.</summary>
        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                while (exception is TargetInvocationException && exception.InnerException != null)
                    exception = exception.InnerException;
                // If no UnhandledException handler marks the exception handled, the process exits
                // with code 1, whereas the Silverlight plug-in reports the error to the hosting
                // page.
                if (App == null || !App.RaiseUnhandledException(exception))
                {
                    Console.WriteLine("Unhandled exception: " + exception);
                    Environment.Exit(1);
                }
            }
        }

        private static void RaiseLoaded(UIElement element)
        {
            foreach (var child in element.VisualChildren.ToList()) RaiseLoaded(child);
            var frameworkElement = element as FrameworkElement;
            if (frameworkElement != null) frameworkElement.RaiseLoaded();
        }

        #endregion

        #region Names and show

        /// <summary>Finds an element by segments joined by '/': an x:Name or a type name, with #i for the i-th visible match.</summary>
        private UIElement Find(string path)
        {
            var element = Page;
            foreach (var segment in path.Split('/'))
            {
                var parts = segment.Split('#');
                var index = parts.Length > 1 ? int.Parse(parts[1], Invariant) : 0;
                element = Visible(element).Where(e => (e as FrameworkElement)?.Name == parts[0] || e.GetType().Name == parts[0]).ElementAtOrDefault(index);
                if (element == null) return null;
            }
            return element;
        }

        private static IEnumerable<UIElement> Visible(UIElement element)
        {
            foreach (var child in element.VisualChildren.ToList())
            {
                if (child.Visibility != Visibility.Visible) continue;
                yield return child;
                foreach (var descendant in Visible(child)) yield return descendant;
            }
        }

        private static void Show(UIElement element, int depth)
        {
            Console.WriteLine(new string(' ', depth * 2) + Describe(element));
            foreach (var child in element.VisualChildren.ToList())
                if (child.Visibility == Visibility.Visible) Show(child, depth + 1);
        }

        /// <summary>What a person would see of an element.</summary>
        private static string Describe(UIElement element)
        {
            var words = new List<string> { element.GetType().Name };
            var frameworkElement = element as FrameworkElement;
            if (!string.IsNullOrEmpty(frameworkElement?.Name)) words.Add(frameworkElement.Name);
            if (element is TextBlock) words.Add(Quote(((TextBlock)element).Text));
            if (element is TextBox) words.Add("text " + Quote(((TextBox)element).Text));
            if (element is ToggleButton) words.Add(((ToggleButton)element).IsChecked == true ? "[x]" : "[ ]");
            if (element is ContentControl && ((ContentControl)element).Content is string) words.Add(Quote((string)((ContentControl)element).Content));
            if (element is RangeBase) words.Add("value " + Format(((RangeBase)element).Value));
            if (element is Image) words.Add("source " + (((Image)element).Source?.ToString() ?? "(none)"));
            if (element is Panel && ((Panel)element).Background is ImageBrush) words.Add("background " + ((Panel)element).Background);
            if (element is Shape)
            {
                var shape = (Shape)element;
                if (shape.Fill != null) words.Add("fill " + shape.Fill);
                if (shape.Stroke != null) words.Add("stroke " + shape.Stroke);
            }
            if (element is Border && ((Border)element).BorderBrush != null) words.Add("border " + ((Border)element).BorderBrush);
            if ((element is Shape || element is Border) && !double.IsNaN(frameworkElement.Width))
                words.Add("size " + Format(frameworkElement.Width) + "x" + Format(frameworkElement.Height));
            if (element is MediaElement)
            {
                var media = (MediaElement)element;
                words.Add("source " + media.Source + " volume " + Format(media.Volume) + " " + media.CurrentState);
            }
            if (element.VisualParent is Canvas)
                words.Add("at " + Format(Canvas.GetLeft(element)) + "," + Format(Canvas.GetTop(element)));
            if (element.Opacity < 1) words.Add("opacity " + Format(element.Opacity));
            if (element is Control && !((Control)element).IsEnabled) words.Add("disabled");
            return string.Join(" ", words);
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        private static string Format(double value)
        {
            return value.ToString("0.##", Invariant);
        }

        private static double Number(string text)
        {
            return double.Parse(text, Invariant);
        }

        private static string Rest(string line, int skipWords)
        {
            var rest = line.TrimStart();
            for (int i = 0; i < skipWords; i++)
            {
                var space = rest.IndexOfAny(new[] { ' ', '\t' });
                rest = space < 0 ? string.Empty : rest.Substring(space + 1).TrimStart();
            }
            return rest;
        }

        #endregion
    }
}
