// Stand-in for the phone, the host's part: it boots as a fresh install, starts the app from its
// manifest or a start-screen tile, and takes the user's taps, typing and keys one line at a time.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SkiaSharp;

namespace StandIn
{
    public class Phone
    {
        readonly TextReader input;
        readonly TextWriter output;
        readonly bool echo;
        readonly Assembly app = Assembly.Load("WindowsPhoneApplication1");
        readonly string startPage;

        /// <summary>Boots the phone: the app is installed afresh, with only its own tile on the start screen.</summary>
        public Phone(TextReader input, TextWriter output, bool echo = false)
        {
            this.input = input;
            this.output = output;
            this.echo = echo;
            PhoneRuntime.In = input;
            PhoneRuntime.Out = output;
            PhoneRuntime.Echo = echo;
            PhoneRuntime.Running = false;
            var manifest = Xaml.Read(app, "Properties/WMAppManifest.xml");
            startPage = "/" + manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
            IsolatedStorageSettings.ApplicationSettings.Clear();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.Remove();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory("Shared/ShellContent");
                store.CreateDirectory("shared/shellcontent");
            }
            ShellTile.Tiles.Clear();
            var title = manifest.Descendants().First(e => e.Name.LocalName == "PrimaryToken").Descendants().First(e => e.Name.LocalName == "Title").Value;
            ShellTile.Tiles.Add(new ShellTile { NavigationUri = new Uri(startPage, UriKind.Relative), Data = new StandardTileData { Title = title } });
        }

        /// <summary>Carries out each input line until quit or the end of the input.</summary>
        public void Run()
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (echo)
                    output.WriteLine("> " + line);
                if (line.Trim() == "quit")
                    break;
                Do(line.Trim());
            }
            output.WriteLine("[the phone is off]");
        }

        void Do(string line)
        {
            var words = line.Split(new[] { ' ' }, 3);
            var page = PhoneRuntime.Running ? PhoneApplicationFrame.Started?.Pages.LastOrDefault() : null;
            var element = page != null && words.Length > 1 ? page.FindName(words[1]) as UIElement : null;
            switch (words[0])
            {
                case "":
                    return;
                case "start":
                    Start(startPage);
                    return;
                case "tiles":
                    ShowTiles();
                    return;
                case "open":
                    var tiles = ShellTile.ActiveTiles.ToList();
                    if (words.Length > 1 && int.TryParse(words[1], out var n) && n >= 0 && n < tiles.Count)
                        Start(tiles[n].NavigationUri.OriginalString);
                    else
                        output.WriteLine("[no such tile]");
                    return;
            }
            if (page == null)
            {
                output.WriteLine("[the app is not running]");
                return;
            }
            switch (words[0])
            {
                case "screen":
                    ShowScreen(page);
                    return;
                case "back":
                    PhoneRuntime.Run(() =>
                    {
                        if (PhoneApplicationFrame.Started.Pages.Count > 1)
                            page.NavigationService.GoBack();
                        else
                        {
                            PhoneApplicationService.Current.OnClosing();
                            PhoneRuntime.Close("back on the first page");
                        }
                    });
                    return;
                case "appbar":
                    var text = line.Substring("appbar".Length).Trim();
                    var item = page.ApplicationBar?.Buttons.Cast<ApplicationBarMenuItem>().Concat(page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == text);
                    if (item == null)
                        output.WriteLine("[no app bar item " + text + "]");
                    else
                        PhoneRuntime.Run(item.OnClick);
                    return;
            }
            if (element == null || !element.IsShown)
            {
                output.WriteLine("[nothing named " + (words.Length > 1 ? words[1] : "") + " is on the screen]");
                return;
            }
            var box = element as TextBox;
            switch (words[0])
            {
                case "tap":
                    PhoneRuntime.Run(() =>
                    {
                        var e = new GestureEventArgs();
                        for (var tapped = element; tapped != null && !e.Handled; tapped = tapped.Parent as UIElement)
                            tapped.OnTap(e);
                    });
                    return;
                case "type" when box != null:
                    PhoneRuntime.Run(() =>
                    {
                        foreach (var c in words.Length > 2 ? words[2] : "")
                            box.Type(c);
                    });
                    return;
                case "clear" when box != null:
                    PhoneRuntime.Run(() => box.Text = "");
                    return;
            }
            output.WriteLine("[the phone does not know: " + line + "]");
        }

        /// <summary>Starts the app afresh at the page: App, then Launching, then the frame it made is navigated.</summary>
        void Start(string uri)
        {
            PhoneRuntime.Close("started again");
            PhoneApplicationFrame.Started = null;
            PhoneRuntime.Running = true;
            PhoneRuntime.Run(() =>
            {
                Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
                PhoneApplicationService.Current.OnLaunching();
                PhoneApplicationFrame.Started.Navigate(new Uri(uri, UriKind.Relative));
            });
        }

        void ShowScreen(PhoneApplicationPage page)
        {
            output.WriteLine("[screen] " + page.Uri);
            foreach (var named in page.NameScope.Where(n => n.Value is UIElement e && e.IsShown))
            {
                string what;
                switch (named.Value)
                {
                    case TextBlock t: what = "\"" + t.Text + "\""; break;
                    case TextBox t: what = "text box \"" + t.Text + "\""; break;
                    case Button b: what = "button " + b.Content; break;
                    case Image i: what = i.Source is BitmapSource s ? "image " + s.PixelWidth + "x" + s.PixelHeight : "image, no picture"; break;
                    case Rectangle _: what = "rectangle"; break;
                    default: what = named.Value.GetType().Name.ToLowerInvariant(); break;
                }
                output.WriteLine("  " + named.Key + ": " + what);
            }
            if (page.ApplicationBar != null)
                output.WriteLine("  app bar: " + string.Join(" | ", page.ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>().Select(i => i.Text))
                    + "; menu: " + string.Join(" | ", page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>().Select(i => i.Text)));
        }

        void ShowTiles()
        {
            var tiles = ShellTile.ActiveTiles.ToList();
            for (int i = 0; i < tiles.Count; i++)
            {
                var data = tiles[i].Data;
                output.WriteLine("[tile " + i + "] " + tiles[i].NavigationUri.OriginalString + "; title \"" + data.Title + "\"; back title \"" + data.BackTitle + "\"; back content \"" + data.BackContent + "\"");
                ShowImage("front", data.BackgroundImage);
                ShowImage("back", data.BackBackgroundImage);
            }
        }

        void ShowImage(string side, Uri uri)
        {
            if (string.IsNullOrEmpty(uri?.OriginalString))
                return;
            var path = FindInStore(uri.OriginalString.Replace("isostore:", ""));
            string what = "not in the store";
            if (path != null)
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                using (var stream = store.OpenFile(path, FileMode.Open, FileAccess.Read))
                using (var codec = SKCodec.Create(stream))
                    what = codec == null ? "not a picture" : codec.Info.Width + "x" + codec.Info.Height;
            output.WriteLine("    " + side + " " + uri.OriginalString + ": " + what);
        }

        /// <summary>The phone's store ignores case: the stored path that matches the URI's path, or null.</summary>
        public static string FindInStore(string path)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                return Find(store, "", path.Trim('/').Split('/'), 0);
        }

        static string Find(IsolatedStorageFile store, string folder, string[] parts, int i)
        {
            var pattern = folder + "*";
            bool Same(string name) => string.Equals(name, parts[i], StringComparison.OrdinalIgnoreCase);
            if (i == parts.Length - 1)
                return store.GetFileNames(pattern).Where(Same).Select(f => folder + f).FirstOrDefault();
            return store.GetDirectoryNames(pattern).Where(Same).Select(d => Find(store, folder + d + "/", parts, i + 1)).FirstOrDefault(f => f != null);
        }
    }
}
