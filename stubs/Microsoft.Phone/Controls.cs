// Stand-in for Silverlight's controls and shapes on the phone: only the members the app uses.
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; } = 20;
        public Brush Foreground { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : FrameworkElement
    {
        string text = "";
        public int MaxLength { get; set; }
        public event TextChangedEventHandler TextChanged;

        /// <summary>Setting a different text raises TextChanged, typed or set by code.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        /// <summary>One key typed: KeyDown, then the character unless handled or at MaxLength.</summary>
        internal void Type(char c)
        {
            // Every character but a space reaches KeyDown as Key.Unknown here, whereas Silverlight
            // reports letters and digits as their own keys, so a KeyDown handler can only tell
            // spaces apart from the rest.
            var e = new KeyEventArgs { Key = c == ' ' ? Key.Space : Key.Unknown };
            OnKeyDown(e);
            if (!e.Handled && (MaxLength == 0 || Text.Length < MaxLength))
                Text += c;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal override void OnTap(GestureEventArgs e)
        {
            base.OnTap(e);
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
