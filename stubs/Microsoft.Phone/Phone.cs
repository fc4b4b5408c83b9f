// Stand-in for the phone's SDK (Microsoft.Phone): frame and pages, navigation, the application
// service, the app bar, tiles and the launchers and choosers. Only the members the app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone;
using Microsoft.Phone.Shell;
using SkiaSharp;

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            frame.Navigate(source);
            return true;
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }

    public class NavigationEventArgs : EventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace Microsoft.Phone.Controls
{
    [ContentProperty("Content")]
    public class PhoneApplicationPage : FrameworkElement
    {
        internal string Uri;
        public UIElement Content { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }
    }

    /// <summary>
    /// Navigation is carried out after the running handler returns. The first frame the app creates
    /// is the one the phone navigates to the start page.
    /// </summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        internal static PhoneApplicationFrame Started;
        internal readonly List<PhoneApplicationPage> Pages = new List<PhoneApplicationPage>();
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public PhoneApplicationFrame()
        {
            Started = Started ?? this;
        }

        internal void Navigate(Uri uri)
        {
            PhoneRuntime.Post(() =>
            {
                var app = Application.Current.GetType().Assembly;
                // The query string is cut off and reaches the page nowhere, as there is no
                // NavigationContext here; on the phone, pages read it from
                // NavigationContext.QueryString.
                var path = uri.OriginalString.Split('?')[0];
                var type = app.GetType(Xaml.Read(app, path)?.Attribute(Xaml.X + "Class")?.Value ?? "");
                if (type == null)
                {
                    var failed = new NavigationFailedEventArgs(new InvalidOperationException("No XAML was found at the location '" + path + "'."));
                    NavigationFailed?.Invoke(this, failed);
                    if (!failed.Handled)
                        throw failed.Exception;
                    return;
                }
                var page = (PhoneApplicationPage)Activator.CreateInstance(type);
                page.Uri = path;
                page.Parent = this;
                page.NavigationService = new NavigationService(this);
                Pages.Add(page);
                Show(page);
            });
        }

        internal void GoBack()
        {
            if (Pages.Count < 2)
                throw new InvalidOperationException("There is no page to go back to.");
            PhoneRuntime.Post(() =>
            {
                Pages.RemoveAt(Pages.Count - 1);
                var page = Pages[Pages.Count - 1];
                Show(page);
            });
        }

        void Show(PhoneApplicationPage page)
        {
            // Only the frame's Navigated and the page's Loaded run here; Silverlight also calls
            // the pages' OnNavigatedFrom and OnNavigatedTo, which nothing here ever calls.
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.OnLoaded();
        }
    }

    /// <summary>The Toolkit's frame with page transitions; transitions are not shown here.</summary>
    public class TransitionFrame : PhoneApplicationFrame
    {
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Disabled, Enabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public PhoneApplicationService()
        {
            Current = this;
        }

        internal void OnLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());
        internal void OnClosing() => Closing?.Invoke(this, new ClosingEventArgs());

        /// <summary>The app leaves for a chooser or launcher, then comes back before the result.</summary>
        internal static void LeaveAndReturn(Action away)
        {
            // Here the app always returns at once with every page and field intact; on the phone
            // it stays away until the user comes back, and it may be tombstoned and rebuilt in the
            // meantime.
            var service = Current;
            PhoneRuntime.Post(() =>
            {
                service.Deactivated?.Invoke(service, new DeactivatedEventArgs());
                away();
                service.Activated?.Invoke(service, new ActivatedEventArgs());
            });
        }
    }

    public class ApplicationBarStateChangedEventArgs : EventArgs
    {
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
#pragma warning disable CS0067 // the stand-in's app bar never opens its menu
        public event EventHandler<ApplicationBarStateChangedEventArgs> StateChanged;
#pragma warning restore CS0067
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void OnClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }

    public abstract class ShellTileData
    {
    }

    public class StandardTileData : ShellTileData
    {
        public string Title { get; set; }
        public Uri BackgroundImage { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    /// <summary>The start screen's tiles: the app tile first, then the pinned secondary tiles.</summary>
    public class ShellTile
    {
        internal static readonly List<ShellTile> Tiles = new List<ShellTile>();
        internal StandardTileData Data = new StandardTileData();
        public static IEnumerable<ShellTile> ActiveTiles => Tiles.ToList();
        public Uri NavigationUri { get; internal set; }

        internal ShellTile()
        {
        }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            if (Tiles.Any(t => t.NavigationUri.OriginalString == navigationUri.OriginalString))
                throw new InvalidOperationException("Tiles can only be created once for each navigation URI.");
            // The tile is only added to the list; on the phone, creating a tile also takes the
            // user to the start screen, which deactivates the app.
            Tiles.Add(new ShellTile { NavigationUri = navigationUri, Data = (StandardTileData)initialData });
        }

        /// <summary>A property left null keeps the tile's value; an empty one clears it.</summary>
        public void Update(ShellTileData data)
        {
            var d = (StandardTileData)data;
            Data = new StandardTileData
            {
                Title = d.Title ?? Data.Title,
                BackgroundImage = d.BackgroundImage ?? Data.BackgroundImage,
                BackTitle = d.BackTitle ?? Data.BackTitle,
                BackContent = d.BackContent ?? Data.BackContent,
                BackBackgroundImage = d.BackBackgroundImage ?? Data.BackBackgroundImage
            };
        }

        public void Delete()
        {
            Tiles.Remove(this);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public Stream ChosenPhoto { get; internal set; }
    }

    /// <summary>Asks for a picture on this machine as the next input line: a path, or cancel.</summary>
    public class PhotoChooserTask
    {
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
        public event EventHandler<PhotoResult> Completed;

        public void Show()
        {
            var result = new PhotoResult { TaskResult = TaskResult.Cancel };
            PhoneApplicationService.LeaveAndReturn(() =>
            {
                PhoneRuntime.Out.WriteLine("[photo chooser] a picture's path, or cancel:");
                var path = PhoneRuntime.ReadLine();
                if (path == null || path == "cancel")
                    return;
                using (var picture = SKBitmap.Decode(path))
                {
                    if (picture == null)
                    {
                        PhoneRuntime.Out.WriteLine("[photo chooser] no picture at " + path);
                        return;
                    }
                    result.TaskResult = TaskResult.OK;
                    result.ChosenPhoto = Crop(picture);
                }
            });
            PhoneRuntime.Post(() => Completed?.Invoke(this, result));
        }

        /// <summary>The middle of the picture at the asked aspect, scaled to the asked size, as a JPEG.</summary>
        Stream Crop(SKBitmap picture)
        {
            int width = PixelWidth > 0 ? PixelWidth : picture.Width, height = PixelHeight > 0 ? PixelHeight : picture.Height;
            // The phone lets the user place the crop, but here it is always centred. For example,
            // a 1000x500 picture asked for at 200x200 gives scale = min(5, 2.5) = 2.5, so a
            // 500x500 square starting at x = 250, y = 0 is scaled down to 200x200.
            float scale = Math.Min((float)picture.Width / width, (float)picture.Height / height);
            var source = SKRect.Create((picture.Width - width * scale) / 2, (picture.Height - height * scale) / 2, width * scale, height * scale);
            var stream = new MemoryStream();
            using (var cropped = new SKBitmap(width, height))
            {
                using (var canvas = new SKCanvas(cropped))
                using (var image = SKImage.FromBitmap(picture))
                    canvas.DrawImage(image, source, SKRect.Create(width, height), new SKSamplingOptions(SKFilterMode.Linear));
                using (var image = SKImage.FromBitmap(cropped))
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 95))
                    data.SaveTo(stream);
            }
            stream.Position = 0;
            return stream;
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        public void Show()
        {
            PhoneRuntime.Out.WriteLine("[e-mail] to: " + To + "; subject: " + Subject);
            PhoneApplicationService.LeaveAndReturn(() => { });
        }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            PhoneRuntime.Out.WriteLine("[browser] opens " + Uri.OriginalString);
            PhoneApplicationService.LeaveAndReturn(() => { });
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>Silverlight's settings store: kept in memory, emptied at each boot of the phone.</summary>
    public sealed class IsolatedStorageSettings
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static IsolatedStorageSettings ApplicationSettings { get; } = new IsolatedStorageSettings();

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key) => values.ContainsKey(key);

        public void Add(string key, object value) => values.Add(key, value);

        public void Clear() => values.Clear();
    }
}
