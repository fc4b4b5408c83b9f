using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsPhoneApplication1.Tests
{
    /// <summary>Boots the stand-in phone and plays the user's input lines; the phone's state is global.</summary>
    static class PhoneSession
    {
        /// <summary>Plays the lines; an Action among them runs when the phone reaches it.</summary>
        public static string Run(params object[] lines)
        {
            var output = new StringWriter();
            new Phone(new Script(lines), output).Run();
            return output.ToString();
        }

        /// <summary>What the phone showed at the last screen command.</summary>
        public static string LastScreen(string output) => output.Substring(output.LastIndexOf("[screen]"));

        class Script : TextReader
        {
            readonly System.Collections.Generic.Queue<object> lines;

            public Script(object[] lines)
            {
                this.lines = new System.Collections.Generic.Queue<object>(lines);
            }

            public override string ReadLine()
            {
                while (lines.Count > 0 && lines.Peek() is Action action)
                    ((Action)lines.Dequeue())();
                return lines.Count > 0 ? (string)lines.Dequeue() : null;
            }
        }

        /// <summary>A small picture of one colour on this machine, as the user would choose it.</summary>
        public static string Picture(int width, int height, SKColor color, SKEncodedImageFormat format = SKEncodedImageFormat.Jpeg)
        {
            var path = Path.Combine(Path.GetTempPath(), "tile-" + width + "x" + height + "-" + color + "." + format.ToString().ToLowerInvariant());
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(color);
                using (var image = SKImage.FromBitmap(bitmap))
                using (var data = image.Encode(format, 90))
                using (var file = File.Create(path))
                    data.SaveTo(file);
            }
            return path;
        }

        /// <summary>A picture in the app's store, found as the phone finds it.</summary>
        public static SKBitmap Stored(string path)
        {
            var found = Phone.FindInStore(path);
            if (found == null)
                return null;
            using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.OpenFile(found, FileMode.Open, FileAccess.Read))
                return SKBitmap.Decode(stream);
        }

        public static string Setting(string key) => App.settings[key].ToString();
    }
}
