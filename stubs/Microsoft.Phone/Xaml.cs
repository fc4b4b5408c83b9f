// Stand-in for Silverlight's XAML reader: builds a component's element tree from the XAML that the
// app embeds, sets properties, hooks events to the component's handlers and registers x:Name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace Microsoft.Phone
{
    internal static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] DefaultNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation" };
        // The phone's default accent colour, for the theme brush that tile rendering draws.
        static readonly Dictionary<string, Brush> ThemeBrushes = new Dictionary<string, Brush> { { "PhoneAccentBrush", new SolidColorBrush(Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2)) } };

        /// <summary>The root element of an embedded XAML file of the assembly, or null.</summary>
        internal static XElement Read(Assembly assembly, string path)
        {
            using (var stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
                return stream == null ? null : XDocument.Load(stream).Root;
        }

        internal static void Load(object component, Uri resourceLocator)
        {
            var uri = resourceLocator.OriginalString;
            var root = Read(component.GetType().Assembly, uri.Substring(uri.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length));
            Apply(component, root, component, new Dictionary<string, object>());
        }

        static void Apply(object target, XElement element, object component, Dictionary<string, object> names)
        {
            if (target is DependencyObject d)
                d.NameScope = names;
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    SetProperty(target, "Name", attribute.Value);
                }
                else if (attribute.Name.Namespace == X)
                    continue;
                else if (attribute.Name.LocalName.Contains("."))
                {
                    var parts = attribute.Name.LocalName.Split('.');
                    var setter = Resolve(attribute.Name.Namespace + parts[0], component)?.GetMethod("Set" + parts[1], BindingFlags.Public | BindingFlags.Static);
                    var value = setter == null ? null : Convert(attribute.Value, setter.GetParameters()[1].ParameterType);
                    if (value != null)
                        setter.Invoke(null, new[] { target, value });
                }
                else if (target.GetType().GetEvent(attribute.Name.LocalName) is EventInfo e)
                {
                    var handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, handler));
                }
                else
                    SetProperty(target, attribute.Name.LocalName, attribute.Value);
            }
            foreach (var child in element.Elements())
            {
                var local = child.Name.LocalName;
                if (local.Contains("."))
                {
                    var values = child.Elements().Select(c => Create(c, component, names)).Where(v => v != null).ToList();
                    var property = target.GetType().GetProperty(local.Substring(local.IndexOf('.') + 1));
                    if (property != null)
                        Add(target, property, values);
                }
                else if (Create(child, component, names) is object value)
                {
                    var content = target.GetType().GetCustomAttribute<ContentPropertyAttribute>();
                    if (content != null)
                        Add(target, target.GetType().GetProperty(content.Name), new List<object> { value });
                }
            }
        }

        static void Add(object target, PropertyInfo property, List<object> values)
        {
            foreach (var value in values)
            {
                if (value is DependencyObject d && target is DependencyObject parent)
                    d.Parent = parent;
                if (property.GetValue(target) is IList list && !property.CanWrite)
                    list.Add(value);
                else
                    property.SetValue(target, value);
            }
        }

        static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            var type = Resolve(element.Name, component);
            // An element of an unknown type is dropped with everything in it, where Silverlight's
            // reader throws a XamlParseException.
            if (type == null)
                return null;
            var created = Activator.CreateInstance(type);
            Apply(created, element, component, names);
            return created;
        }

        static Type Resolve(XName name, object component)
        {
            var ns = name.NamespaceName;
            if (!ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
                return DefaultNamespaces.Select(n => typeof(Xaml).Assembly.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            var parts = ns.Substring("clr-namespace:".Length).Split(';');
            var typeName = parts[0] + "." + name.LocalName;
            return parts.Length > 1 ? Type.GetType(typeName + ", " + parts[1].Substring("assembly=".Length)) : component.GetType().Assembly.GetType(typeName);
        }

        static void SetProperty(object target, string name, string text)
        {
            var property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
                return;
            var value = Convert(text, property.PropertyType);
            if (value != null)
                property.SetValue(target, value);
        }

        /// <summary>A XAML text as a value of the type, or null where the stand-in has none for it.</summary>
        internal static object Convert(object value, Type type)
        {
            var text = value as string;
            if (text == null || type == typeof(string) || type == typeof(object))
                return value;
            if (text.StartsWith("{"))
            {
                var key = text.Trim('{', '}').Split(' ').Last();
                // Only this one theme brush resolves. Bindings and other markup extensions give
                // null, so the property keeps its default.
                return text.StartsWith("{StaticResource") && ThemeBrushes.TryGetValue(key, out var brush) ? brush : null;
            }
            if (type == typeof(double))
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : (object)null;
            if (type.IsEnum)
                return Enum.TryParse(type, text, true, out var e) ? e : null;
            // Only "#AARRGGBB" becomes a brush here. Named colours and "#RRGGBB", which
            // Silverlight accepts, give null.
            if (type.IsAssignableFrom(typeof(SolidColorBrush)) && text.StartsWith("#") && text.Length == 9)
            {
                var argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
                return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
            }
            // A text it cannot convert is skipped and the property keeps its default, where
            // Silverlight's reader throws.
            return null;
        }
    }
}
