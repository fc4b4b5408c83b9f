// Stand-in for Silverlight's media, imaging and animation on the phone: only the members the app
// uses. SkiaSharp decodes, draws and encodes the pictures; storyboards jump to their last frame.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone;
using SkiaSharp;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color White => Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        internal SKColor ToSkia() => new SKColor(Color.R, Color.G, Color.B, Color.A);
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Transform : DependencyObject
    {
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Projection : DependencyObject
    {
    }

    public class PlaneProjection : Projection
    {
        public double RotationX { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal SKBitmap Bitmap;
        public int PixelWidth => Bitmap?.Width ?? 0;
        public int PixelHeight => Bitmap?.Height ?? 0;
    }

    public class BitmapImage : BitmapSource
    {
        public void SetSource(Stream streamSource)
        {
            var data = new MemoryStream();
            streamSource.CopyTo(data);
            data.Position = 0;
            Bitmap = SKBitmap.Decode(data) ?? throw new Exception("The picture could not be decoded.");
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            Bitmap = new SKBitmap(pixelWidth, pixelHeight);
            Bitmap.Erase(SKColors.Transparent);
        }

        public WriteableBitmap(BitmapSource source)
        {
            Bitmap = source.Bitmap.Copy();
        }

        /// <summary>Draws the element and what it holds at the transform's offset.</summary>
        public void Render(UIElement element, Transform transform)
        {
            // Only a TranslateTransform's offset is used here, and any other transform draws at
            // 0,0 untransformed, whereas Silverlight applies the whole transform; an element's
            // Projection is never applied either.
            var offset = transform as TranslateTransform;
            using (var canvas = new SKCanvas(Bitmap))
                Draw(canvas, element, (float)(offset?.X ?? 0), (float)(offset?.Y ?? 0));
        }

        /// <summary>
        /// Empty because Render already draws into the pixels; in Silverlight, rendered content
        /// appears in the bitmap only after Invalidate is called.
        /// </summary>
        public void Invalidate()
        {
        }

        static void Draw(SKCanvas canvas, UIElement element, float x, float y)
        {
            if (element.Visibility != Visibility.Visible)
                return;
            var framed = element as FrameworkElement;
            if (element is Image image && image.Source is BitmapSource source && source.Bitmap != null)
                using (var picture = SKImage.FromBitmap(source.Bitmap))
                    canvas.DrawImage(picture, SKRect.Create(x, y, Size(framed.Width, source.PixelWidth), Size(framed.Height, source.PixelHeight)), new SKSamplingOptions(SKFilterMode.Linear));
            else if (element is Rectangle rectangle && rectangle.Fill is SolidColorBrush fill)
                using (var paint = new SKPaint { Color = fill.ToSkia() })
                    canvas.DrawRect(SKRect.Create(x, y, Size(framed.Width, 0), Size(framed.Height, 0)), paint);
            else if (element is TextBlock text)
                DrawText(canvas, text, x, y);
            else if (element is Panel panel)
                foreach (var child in panel.Children)
                    Draw(canvas, child, x, y);
        }

        static float Size(double size, int natural) => double.IsNaN(size) ? natural : (float)size;

        static void DrawText(SKCanvas canvas, TextBlock text, float x, float y)
        {
            using (var font = new SKFont(SKTypeface.Default, (float)text.FontSize))
            using (var paint = new SKPaint { Color = (text.Foreground as SolidColorBrush)?.ToSkia() ?? SKColors.White, IsAntialias = true })
            {
                var lines = new List<string>();
                foreach (var word in (text.Text ?? "").Split(' '))
                {
                    if (lines.Count > 0 && text.TextWrapping == TextWrapping.Wrap && !double.IsNaN(text.Width) && font.MeasureText(lines[lines.Count - 1] + " " + word) > text.Width)
                        lines.Add(word);
                    else if (lines.Count > 0)
                        lines[lines.Count - 1] += " " + word;
                    else
                        lines.Add(word);
                }
                var bottom = y + (float)Math.Min(double.IsNaN(text.Height) ? double.PositiveInfinity : text.Height, text.MaxHeight);
                canvas.Save();
                canvas.ClipRect(new SKRect(x, y, double.IsNaN(text.Width) ? float.MaxValue : x + (float)text.Width, Math.Min(bottom, float.MaxValue)));
                var lineHeight = font.Spacing;
                for (int i = 0; i < lines.Count; i++)
                    canvas.DrawText(lines[i], x, y + i * lineHeight - font.Metrics.Ascent, SKTextAlign.Left, font, paint);
                canvas.Restore();
            }
        }
    }

    public static class Extensions
    {
        /// <summary>Encodes the bitmap as a JPEG of the size and quality given.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var source = bitmap.Bitmap;
            using (var scaled = source.Width == targetWidth && source.Height == targetHeight ? source.Copy() : source.Resize(new SKImageInfo(targetWidth, targetHeight), new SKSamplingOptions(SKFilterMode.Linear)))
            using (var image = SKImage.FromBitmap(scaled))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
                data.SaveTo(targetStream);
        }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal string TargetName;
        internal string TargetProperty;
        internal abstract object LastValue { get; }
    }

    /// <summary>Begin sets each target property to its animation's last key frame; Stop puts back the values it had.</summary>
    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        readonly List<KeyValuePair<Action<object>, object>> baseValues = new List<KeyValuePair<Action<object>, object>>();
        public List<Timeline> Children { get; } = new List<Timeline>();

        internal override object LastValue => null;

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.TargetProperty = path;
        }

        /// <summary>
        /// Begin returns with each target already at its final value, so code reading it straight
        /// afterwards sees the end state; in Silverlight the values change over the following
        /// frames and a Completed event marks the end, which has no counterpart here.
        /// </summary>
        public void Begin()
        {
            bool running = baseValues.Count > 0;
            foreach (var child in Children)
            {
                object target = NameScope[child.TargetName];
                var path = child.TargetProperty.Split('.', ')').Select(p => p.Trim('(', ')')).Where(p => p != "").ToArray();
                // "(UIElement.Projection).(PlaneProjection.RotationX)": each owner's property in turn.
                var names = path.Length == 1 ? path : path.Where((p, i) => i % 2 == 1).ToArray();
                for (int i = 0; i < names.Length - 1; i++)
                    target = target.GetType().GetProperty(names[i]).GetValue(target);
                var property = target.GetType().GetProperty(names[names.Length - 1]);
                var owner = target;
                if (!running)
                    baseValues.Add(new KeyValuePair<Action<object>, object>(v => property.SetValue(owner, v), property.GetValue(owner)));
                property.SetValue(owner, Xaml.Convert(child.LastValue, property.PropertyType));
            }
        }

        public void Stop()
        {
            foreach (var value in baseValues)
                value.Key(value.Value);
            baseValues.Clear();
        }
    }

    [ContentProperty("KeyFrames")]
    public class DoubleAnimationUsingKeyFrames : Timeline
    {
        public List<DoubleKeyFrame> KeyFrames { get; } = new List<DoubleKeyFrame>();
        internal override object LastValue => KeyFrames.Last().Value;
    }

    public class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }
    }

    public class LinearDoubleKeyFrame : DoubleKeyFrame
    {
    }

    [ContentProperty("KeyFrames")]
    public class ObjectAnimationUsingKeyFrames : Timeline
    {
        public List<ObjectKeyFrame> KeyFrames { get; } = new List<ObjectKeyFrame>();
        internal override object LastValue => KeyFrames.Last().Value;
    }

    public class ObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
    }

    public class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }
}
