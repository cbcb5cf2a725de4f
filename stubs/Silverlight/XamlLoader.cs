// Stand-in for Silverlight's XAML parser behind Application.LoadComponent: reads the .xaml that the
// build embeds, creates its elements, sets attributes with the conversions that the project's XAML
// uses, fills the x:Name namescope, wires event attributes to the x:Class object, and keeps the
// one-way {Binding Path} to the inherited DataContext that a control's text needs.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    internal static class XamlLoader
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly XNamespace PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly string[] SilverlightNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging"
        };

        private class Context
        {
            public object Component;
            public readonly Dictionary<string, object> Scope = new Dictionary<string, object>();
            public readonly List<Storyboard> Storyboards = new List<Storyboard>();
        }

        /// <summary>Loads "/Assembly;component/Path.xaml" from that assembly's embedded resources onto the component.</summary>
        public static void Load(object component, Uri uri)
        {
            var location = uri.OriginalString.TrimStart('/');
            var split = location.IndexOf(";component/", StringComparison.Ordinal);
            var assemblyName = location.Substring(0, split);
            var resourceName = location.Substring(split + ";component/".Length);
            // First throws if no loaded assembly has that name, and the .xaml must be embedded as
            // a manifest resource whose name is exactly the path after ";component/".
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == assemblyName);
            XDocument document;
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null) throw new InvalidOperationException("No XAML resource " + uri.OriginalString);
                document = XDocument.Load(stream);
            }

            var context = new Context { Component = component };
            Fill(component, document.Root, context);
            var root = component as FrameworkElement;
            if (root != null) root.NameScope = context.Scope;
            foreach (var storyboard in context.Storyboards) storyboard.NameScopeOwner = root;
        }

        private static void Fill(object target, XElement element, Context context)
        {
            foreach (var attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration) continue;
                if (attribute.Name.Namespace == XamlNamespace)
                {
                    if (attribute.Name.LocalName == "Name") SetName(target, attribute.Value, context);
                    continue;
                }
                if (attribute.Name.Namespace != XNamespace.None) continue;
                SetAttribute(target, element, attribute.Name.LocalName, attribute.Value, context);
            }

            foreach (var node in element.Nodes())
            {
                var text = node as XText;
                if (text != null && !string.IsNullOrWhiteSpace(text.Value))
                {
                    AddContent(target, text.Value.Trim());
                    continue;
                }
                var child = node as XElement;
                if (child == null) continue;
                if (child.Name.LocalName.Contains("."))
                {
                    FillPropertyElement(target, child, context);
                }
                else
                {
                    AddContent(target, Create(child, context));
                }
            }
        }

        private static void SetName(object target, string name, Context context)
        {
            context.Scope[name] = target;
            var element = target as FrameworkElement;
            if (element == null) return;
            // One name per element, as in Silverlight: a page's name for a control replaces the name that
            // the control's own XAML gave its root.
            if (element.NameScope != null && element.Name != null) element.NameScope.Remove(element.Name);
            element.Name = name;
        }

        private static void SetAttribute(object target, XElement element, string name, string value, Context context)
        {
            var dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(element.GetDefaultNamespace(), name.Substring(0, dot), element);
                var setter = owner.GetMethod("Set" + name.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
                setter.Invoke(null, new[] { target, Convert(value, setter.GetParameters()[1].ParameterType) });
                return;
            }

            var eventInfo = target.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                var handler = FindMethod(context.Component.GetType(), value);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, context.Component, handler));
                return;
            }

            var property = FindProperty(target.GetType(), name);
            if (value.StartsWith("{Binding", StringComparison.Ordinal))
            {
                Bind((FrameworkElement)target, property, value);
                return;
            }
            property.SetValue(target, Convert(value, property.PropertyType));
        }

        /// <summary>
        /// A one-way binding {Binding Path} to a dependency property of the DataContext that the target
        /// inherits; it is looked up again when a DataContext is set above it.
        /// </summary>
        private static void Bind(FrameworkElement target, PropertyInfo property, string markup)
        {
            // Only {Binding Name} and {Binding Path=Name} are read, and only to a dependency
            // property of the source; Silverlight bindings also take CLR properties, dotted paths,
            // Mode, Converter and other options, none of which are parsed here.
            var path = markup.Trim('{', '}').Substring("Binding".Length).Trim();
            if (path.StartsWith("Path=", StringComparison.Ordinal)) path = path.Substring("Path=".Length);
            DependencyObject source = null;
            DependencyProperty dependencyProperty = null;
            Action update = () =>
            {
                var value = source.GetValue(dependencyProperty);
                property.SetValue(target, property.PropertyType == typeof(string) ? System.Convert.ToString(value, CultureInfo.InvariantCulture) : value);
            };
            Action<DependencyProperty> changed = p => { if (p == dependencyProperty) update(); };
            target.Bindings.Add(() =>
            {
                var context = target.InheritedDataContext as DependencyObject;
                if (context == source) return;
                if (source != null) source.PropertyValueChanged -= changed;
                source = context;
                if (source == null) return;
                dependencyProperty = (DependencyProperty)source.GetType()
                    .GetField(path + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
                update();
                source.PropertyValueChanged += changed;
            });
        }

        private static void FillPropertyElement(object target, XElement propertyElement, Context context)
        {
            var name = propertyElement.Name.LocalName;
            var property = FindProperty(target.GetType(), name.Substring(name.IndexOf('.') + 1));
            var current = property.GetValue(target);
            foreach (var child in propertyElement.Elements())
            {
                var value = Create(child, context);
                var dictionary = current as ResourceDictionary;
                if (dictionary != null)
                {
                    var key = (string)child.Attribute(XamlNamespace + "Key") ?? (string)child.Attribute(XamlNamespace + "Name");
                    dictionary[key] = value;
                }
                else if (current is IList)
                {
                    ((IList)current).Add(value);
                }
                else
                {
                    property.SetValue(target, value);
                }
            }
        }

        /// <summary>Adds a child element or text to the element's content property.</summary>
        private static void AddContent(object target, object content)
        {
            // Content goes only to this fixed list of types, while Silverlight follows each type's
            // ContentProperty attribute, so any other type that declares one throws here.
            if (target is Panel) ((Panel)target).Children.Add((UIElement)content);
            else if (target is Border) ((Border)target).Child = (UIElement)content;
            else if (target is UserControl) ((UserControl)target).Content = (UIElement)content;
            else if (target is ContentControl) ((ContentControl)target).Content = content;
            else if (target is TextBlock) ((TextBlock)target).Text = (string)content;
            else if (target is Storyboard) ((Storyboard)target).Children.Add((Timeline)content);
            else if (target is TransformGroup) ((TransformGroup)target).Children.Add((Transform)content);
            else throw new InvalidOperationException(target.GetType().Name + " takes no content.");
        }

        private static object Create(XElement element, Context context)
        {
            var type = ResolveType(element.Name.Namespace, element.Name.LocalName, element);
            var instance = Activator.CreateInstance(type);
            var storyboard = instance as Storyboard;
            if (storyboard != null) context.Storyboards.Add(storyboard);
            Fill(instance, element, context);
            return instance;
        }

        private static Type ResolveType(XNamespace ns, string name, XElement element)
        {
            if (ns == PresentationNamespace)
            {
                var silverlight = typeof(UIElement).Assembly;
                foreach (var candidate in SilverlightNamespaces)
                {
                    var type = silverlight.GetType(candidate + "." + name);
                    if (type != null) return type;
                }
            }
            else if (ns.NamespaceName.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                var clrNamespace = ns.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var type = assembly.GetType(clrNamespace + "." + name);
                    if (type != null) return type;
                }
            }
            throw new InvalidOperationException("Unknown XAML type " + name + " in " + element.BaseUri);
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            throw new InvalidOperationException(type.Name + " has no property " + name);
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var method = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (method != null) return method;
            }
            throw new InvalidOperationException(type.Name + " has no handler " + name);
        }

        private static object Convert(string value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            var culture = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) return value;
            if (type == typeof(double)) return value == "Auto" ? double.NaN : double.Parse(value, culture);
            if (type == typeof(int)) return int.Parse(value, culture);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(Color)) return ParseColor(value);
            if (typeof(Brush).IsAssignableFrom(type)) return new SolidColorBrush(ParseColor(value));
            if (type == typeof(ImageSource)) return new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
            if (type == typeof(Uri)) return new Uri(value, UriKind.RelativeOrAbsolute);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(value, culture);
            if (type == typeof(Duration)) return new Duration(TimeSpan.Parse(value, culture));
            if (type == typeof(PropertyPath)) return new PropertyPath(value);
            if (type == typeof(CornerRadius)) return new CornerRadius(double.Parse(value, culture));
            if (type == typeof(Thickness))
            {
                var parts = value.Split(',').Select(p => double.Parse(p, culture)).ToArray();
                if (parts.Length == 1) return new Thickness(parts[0]);
                if (parts.Length == 2) return new Thickness(parts[0], parts[1], parts[0], parts[1]);
                return new Thickness(parts[0], parts[1], parts[2], parts[3]);
            }
            if (type == typeof(GridLength))
            {
                if (value == "Auto") return GridLength.Auto;
                if (value.EndsWith("*", StringComparison.Ordinal))
                    return new GridLength(value == "*" ? 1 : double.Parse(value.TrimEnd('*'), culture), GridUnitType.Star);
                return new GridLength(double.Parse(value, culture), GridUnitType.Pixel);
            }
            // Silverlight's parser also uses type converters declared on types, so a property type
            // outside this list throws here even where Silverlight would convert it.
            throw new InvalidOperationException("No XAML conversion to " + type.Name);
        }

        private static Color ParseColor(string value)
        {
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                var hex = value.Substring(1);
                if (hex.Length == 6) hex = "FF" + hex;
                var argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            // Names resolve only against the static properties of Colors, while Silverlight's XAML
            // parser also accepts named colours, such as CornflowerBlue, that its Colors class
            // does not offer.
            var named = typeof(Colors).GetProperty(value, BindingFlags.Public | BindingFlags.Static);
            if (named == null) throw new InvalidOperationException("Unknown colour " + value);
            return (Color)named.GetValue(null);
        }
    }
}
