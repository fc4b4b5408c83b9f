// Stand-in for Silverlight's System.Windows on the phone: only the members the app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone;

namespace System.Windows
{
    public class DependencyObject
    {
        // The element that holds this one, and the x:Name scope of the component it was read into.
        internal DependencyObject Parent;
        internal Dictionary<string, object> NameScope;
    }

    public enum Visibility { Visible, Collapsed }

    public enum TextWrapping { NoWrap, Wrap }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public Projection Projection { get; set; }
        public event EventHandler<GestureEventArgs> Tap;
        public event KeyEventHandler KeyDown;

        /// <summary>Shown when it and every element that holds it are visible.</summary>
        internal bool IsShown => Visibility == Visibility.Visible && (Parent as UIElement)?.IsShown != false;

        internal virtual void OnTap(GestureEventArgs e)
        {
            Tap?.Invoke(this, e);
        }

        internal void OnKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double MaxHeight { get; set; } = double.PositiveInfinity;
        public object DataContext { get; set; }
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            return NameScope != null && NameScope.TryGetValue(name, out var found) ? found : null;
        }

        internal void OnLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class Application
    {
        public static Application Current { get; private set; }
        public Interop.SilverlightHost Host { get; } = new Interop.SilverlightHost();
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, resourceLocator);
        }

        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            UnhandledException?.Invoke(this, e);
        }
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

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        /// <summary>Prints the box; an OK/Cancel box takes its answer from the next input line.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            PhoneRuntime.Out.WriteLine("[message] " + caption + ": " + messageBoxText + (button == MessageBoxButton.OK ? " [ok]" : " [ok/cancel]"));
            // An OK box returns OK at once without reading input, while the phone's box waits for
            // the user. For an OK/Cancel box, any line other than ok, in any letter case, and also
            // the end of input, give Cancel.
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            return PhoneRuntime.ReadLine()?.ToLowerInvariant() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    [ContentProperty("States")]
    public class VisualStateGroup : DependencyObject
    {
        public List<VisualState> States { get; } = new List<VisualState>();
    }

    [ContentProperty("Storyboard")]
    public class VisualState : DependencyObject
    {
        public Storyboard Storyboard { get; set; }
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
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public enum Key { None, Space, Unknown }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; internal set; }
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}

namespace System.Windows.Ink
{
    // Named by a using in the app; nothing in it is called.
    internal class Stroke
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    // Named by a using in the app; nothing in it is called.
    internal class Popup
    {
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    // Named by a using in the app; nothing in it is called.
    internal class DeviceNetworkInformation
    {
    }
}
