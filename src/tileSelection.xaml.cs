/*
 * Shows a page of six secondary-tile slots and fills each slot from the pinned Start tiles and
 * saved settings. When the page loads, each slot in turn looks for a pinned ShellTile whose
 * NavigationUri contains that slot's marker text. If a tile is found, the slot's text comes from
 * App.settings, and any chosen front or back image is read from isolated storage. If none is
 * found, the slot's settings are reset to empty values and placeholder text is shown. Tapping a
 * slot stores its number in the static MainPage.tileSelected and opens /edit-create.xaml.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using System.IO;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;

namespace WindowsPhoneApplication1
{
    public partial class tileSelection : PhoneApplicationPage
    {
        /// <summary>
        /// InitializeComponent builds the XAML tree, which creates the named text blocks, images
        /// and the flip storyboard used by the Loaded handler below.
        /// </summary>
        public tileSelection()
        {
            InitializeComponent();
        }

        private void secondary0_Tap(object sender, GestureEventArgs e)
        {
         
        }

        private void secondary3_Tap(object sender, GestureEventArgs e)
        {
         
        }

        private void secondary1_Tap(object sender, GestureEventArgs e)
        {
          

        }

        private void secondary2_Tap(object sender, GestureEventArgs e)
        {

        }

        /// <summary>
        /// Handles the six slots in the fixed order 1 to 6, using the same steps for each. Each
        /// slot is tied to one NavigationUri marker, four text keys, two image flags, two image
        /// files and a urlTile key, all ending in the slot number. The slot 4 image files, for
        /// example, are frontImage4.jpg and backImage4.jpg.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The flip animation starts before any slot is filled, so it runs even when no tile is
            // pinned and every slot shows placeholder text.
            flip.Storyboard.Begin();
            
            
            //-----------------------------------------------------Tile 1-------------------------------------------------------
            var activeTile1 = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("/TileLaunchPage1"));

            // FirstOrDefault gives null when no pinned tile's NavigationUri contains
            // "/TileLaunchPage1", and that sends the slot to the reset branch below. The check is
            // a substring match, so a URI such as /TileLaunchPage1.xaml?id=1 also counts; if
            // several tiles match, only the first in ActiveTiles is used.
            if (activeTile1 != null)
            {
         
                // These reads expect each key to hold a string. The (string) cast lets a null
                // value through but throws if the stored value is of another type.
                frontPreTextTile1.Text = (string)App.settings["frontTitle1"];
                fronbtPreTextContent1.Text = (string)App.settings["frontContent1"];
                backPreTextTitle1.Text = (string)App.settings["backTitle1"];
                backPreTextContent1.Text = (string)App.settings["backContent1"];

                // Unboxing with (bool) throws if the stored value is null or is not a bool. Only a
                // true flag leads to reading the front image file.
                if ((bool)App.settings["frontImageChoosen1"])
                {

                    // Each image gets its own BitmapImage, so the front and back controls never
                    // share one decoded bitmap.
                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/frontImage1.jpg", FileMode.Open, FileAccess.Read))
                    {
                        // SetSource reads the whole stream here, before the using blocks dispose
                        // the stream and the store.
                        bi.SetSource(stream);
                        // The image is sized to the 173 by 173 slot, not to the bitmap's pixel
                        // size, so a 336 by 336 picture is scaled down to fit the slot.
                        tile1.Height = 173;
                        tile1.Width = 173;
                    }
                    // Source is assigned after the using blocks close, and by then the bitmap
                    // already holds the decoded picture. When the flag is false this control keeps
                    // whatever the XAML gives it.
                    this.tile1.Source = bi;

                }
                // The back flag is checked on its own, so a slot can show a back image with no
                // front image, or the other way round.
                if ((bool)App.settings["backImageChoosen1"])
                {
                    BitmapImage bi = new BitmapImage();

                    // Files under shared/shellcontent sit in the isolated-storage folder that the
                    // phone shell can read tile images from, so the same file can also serve as
                    // the pinned tile's picture. FileMode.Open throws if the file is missing,
                    // which ends the handler and leaves the later slots unfilled.
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/backImage1.jpg", FileMode.Open, FileAccess.Read))
                    {
                        // The back image is decoded from the open stream in the same way as the
                        // front image above.
                        bi.SetSource(stream);
                        tile1back.Height = 173;
                        tile1back.Width = 173;
                    }
                    // The back image control gets its bitmap only after the stream and store have
                    // been disposed.
                    this.tile1back.Source = bi;

                }
            }

            else
            {

                // With no pinned tile for slot 1, all seven slot-1 keys are overwritten with empty
                // strings or false. A later read of these keys therefore finds blank values
                // instead of the text and image choices of a tile no longer on Start.
                App.settings["frontTitle1"] = "";
                App.settings["frontContent1"] = "";
                App.settings["backTitle1"] = "";
                App.settings["backContent1"] = "";
                App.settings["backImageChoosen1"] = false;
                App.settings["frontImageChoosen1"] = false;
                // The urlTile1 key is cleared along with the rest, although this page never
                // displays it.
                App.settings["urlTile1"] = "";
                // The placeholder text is set only on the controls and is not written to settings,
                // which keep the empty strings set just above.
                frontPreTextTile1.Text = "Secondary Tile 1";
                fronbtPreTextContent1.Text = "";
                backPreTextTitle1.Text = "";
                backPreTextContent1.Text = "tap here to create a new tile";



            }
           //------------------------------------tile2----------------------------------------

            var activeTile2 = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("/TileTwoPage"));

            // Slot 2 repeats the slot 1 steps, using the marker "/TileTwoPage", keys ending in 2,
            // and the files frontImage2.jpg and backImage2.jpg.
            if (activeTile2 != null)
            {

                frontPreTextTile2.Text = (string)App.settings["frontTitle2"];
                fronbtPreTextContent2.Text = (string)App.settings["frontContent2"];
                backPreTextTitle2.Text = (string)App.settings["backTitle2"];
                backPreTextContent2.Text = (string)App.settings["backContent2"];
                // Slots 2 to 6 call Begin on the shared flip storyboard again once their text is
                // set; slot 1 depends only on the call at the top of the handler.
                flip.Storyboard.Begin();
                // This false or true flag decides whether frontImage2.jpg is opened; when it is
                // true, the same missing-file and cast rules as slot 1 apply.
                if ((bool)App.settings["frontImageChoosen2"])
                {

                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/frontImage2.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile2.Height = 173;
                        tile2.Width = 173;
                    }
                    this.tile2.Source = bi;

                }
                if ((bool)App.settings["backImageChoosen2"])
                {
                    BitmapImage bi = new BitmapImage();

                    // The slot 2 back image comes from backImage2.jpg in the same shell-readable
                    // folder.
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/backImage2.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        // The back image is sized to the slot in the same way as the front.
                        tile2back.Height = 173;
                        tile2back.Width = 173;
                    }
                    this.tile2back.Source = bi;

                }
            }

            else
            {

                // Slot 2 has no pinned tile, so its seven keys are reset and placeholder text is
                // shown, as for slot 1.
                App.settings["frontTitle2"] = "";
                App.settings["frontContent2"] = "";
                App.settings["backTitle2"] = "";
                App.settings["backContent2"] = "";
                App.settings["backImageChoosen2"] = false;
                App.settings["frontImageChoosen2"] = false;
                App.settings["urlTile2"] = "";
                frontPreTextTile2.Text = "Secondary Tile 2";
                fronbtPreTextContent2.Text = "";
                backPreTextTitle2.Text = "";
                backPreTextContent2.Text = "tap here to create a new tile";



            }


            //------------------------------tile3-----------------------------------------------

            var activeTile3 = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("/TileThreePage"));

            // Slot 3 uses the marker "/TileThreePage" and settings keys and image files ending in
            // 3.
            if (activeTile3 != null)
            {

                frontPreTextTile3.Text = (string)App.settings["frontTitle3"];
                fronbtPreTextContent3.Text = (string)App.settings["frontContent3"];
                backPreTextTitle3.Text = (string)App.settings["backTitle3"];
                backPreTextContent3.Text = (string)App.settings["backContent3"];
                flip.Storyboard.Begin();
                // As in the other slots, the front flag must be a stored bool or the unboxing cast
                // throws.
                if ((bool)App.settings["frontImageChoosen3"])
                {

                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/frontImage3.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile3.Height = 173;
                        tile3.Width = 173;
                    }
                    this.tile3.Source = bi;

                }
                if ((bool)App.settings["backImageChoosen3"])
                {
                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/backImage3.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile3back.Height = 173;
                        tile3back.Width = 173;
                    }
                    this.tile3back.Source = bi;

                }
            }

            else
            {

                // Slot 3 reset: empty strings for the four text keys and urlTile3, and false for
                // both image flags.
                App.settings["frontTitle3"] = "";
                App.settings["frontContent3"] = "";
                App.settings["backTitle3"] = "";
                App.settings["backContent3"] = "";
                App.settings["backImageChoosen3"] = false;
                App.settings["frontImageChoosen3"] = false;
                App.settings["urlTile3"] = "";
                frontPreTextTile3.Text = "Secondary Tile 3";
                fronbtPreTextContent3.Text = "";
                backPreTextTitle3.Text = "";
                backPreTextContent3.Text = "tap here to create a new tile";



            }

            //------------------------------tile4-----------------------------------------------

            var activeTile4 = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("/TileFourPage"));

            // Slot 4 uses the marker "/TileFourPage"; its tap handler below is named
            // fileComp4_Tap.
            if (activeTile4 != null)
            {

                frontPreTextTile4.Text = (string)App.settings["frontTitle4"];
                fronbtPreTextContent4.Text = (string)App.settings["frontContent4"];
                backPreTextTitle4.Text = (string)App.settings["backTitle4"];
                backPreTextContent4.Text = (string)App.settings["backContent4"];
                flip.Storyboard.Begin();
                if ((bool)App.settings["frontImageChoosen4"])
                {

                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/frontImage4.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile4.Height = 173;
                        tile4.Width = 173;
                    }
                    this.tile4.Source = bi;

                }
                if ((bool)App.settings["backImageChoosen4"])
                {
                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/backImage4.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile4back.Height = 173;
                        tile4back.Width = 173;
                    }
                    this.tile4back.Source = bi;

                }
            }

            else
            {

                // Slot 4 reset, following the same pattern as the other slots.
                App.settings["frontTitle4"] = "";
                App.settings["frontContent4"] = "";
                App.settings["backTitle4"] = "";
                App.settings["backContent4"] = "";
                App.settings["backImageChoosen4"] = false;
                App.settings["frontImageChoosen4"] = false;
                App.settings["urlTile4"] = "";
                frontPreTextTile4.Text = "Secondary Tile 4";
                fronbtPreTextContent4.Text = "";
                backPreTextTitle4.Text = "";
                backPreTextContent4.Text = "tap here to create a new tile";

            }

            //------------------------------tile5-----------------------------------------------

            var activeTile5 = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("/TileFivePage"));

            // Slot 5 uses the marker "/TileFivePage" and settings keys and image files ending in
            // 5.
            if (activeTile5 != null)
            {

                frontPreTextTile5.Text = (string)App.settings["frontTitle5"];
                fronbtPreTextContent5.Text = (string)App.settings["frontContent5"];
                backPreTextTitle5.Text = (string)App.settings["backTitle5"];
                backPreTextContent5.Text = (string)App.settings["backContent5"];
                flip.Storyboard.Begin();
                if ((bool)App.settings["frontImageChoosen5"])
                {

                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/frontImage5.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile5.Height = 173;
                        tile5.Width = 173;
                    }
                    this.tile5.Source = bi;

                }
                if ((bool)App.settings["backImageChoosen5"])
                {
                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/backImage5.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile5back.Height = 173;
                        tile5back.Width = 173;
                    }
                    this.tile5back.Source = bi;

                }
            }

            else
            {

                // Slot 5 reset, following the same pattern as the other slots.
                App.settings["frontTitle5"] = "";
                App.settings["frontContent5"] = "";
                App.settings["backTitle5"] = "";
                App.settings["backContent5"] = "";
                App.settings["backImageChoosen5"] = false;
                App.settings["frontImageChoosen5"] = false;
                App.settings["urlTile5"] = "";
                frontPreTextTile5.Text = "Secondary Tile 5";
                fronbtPreTextContent5.Text = "";
                backPreTextTitle5.Text = "";
                backPreTextContent5.Text = "tap here to create a new tile";

            }

            //------------------------------tile6-----------------------------------------------

            var activeTile6 = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("/TileLaunchPage6"));

            // Slot 6 uses the same marker style as slot 1, but with the digit 6.
            // "/TileLaunchPage1" does not match a URI containing "/TileLaunchPage6", so the two
            // slots stay apart.
            if (activeTile6 != null)
            {

                frontPreTextTile6.Text = (string)App.settings["frontTitle6"];
                fronbtPreTextContent6.Text = (string)App.settings["frontContent6"];
                backPreTextTitle6.Text = (string)App.settings["backTitle6"];
                backPreTextContent6.Text = (string)App.settings["backContent6"];
                flip.Storyboard.Begin();
                if ((bool)App.settings["frontImageChoosen6"])
                {

                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/frontImage6.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile6.Height = 173;
                        tile6.Width = 173;
                    }
                    this.tile6.Source = bi;

                }
                if ((bool)App.settings["backImageChoosen6"])
                {
                    BitmapImage bi = new BitmapImage();

                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var stream = store.OpenFile("shared/shellcontent/backImage6.jpg", FileMode.Open, FileAccess.Read))
                    {
                        bi.SetSource(stream);
                        tile6back.Height = 173;
                        tile6back.Width = 173;
                    }
                    this.tile6back.Source = bi;

                }
            }

            else
            {

                // Slot 6 reset; it is the last slot, so this is the final step of the handler.
                App.settings["frontTitle6"] = "";
                App.settings["frontContent6"] = "";
                App.settings["backTitle6"] = "";
                App.settings["backContent6"] = "";
                App.settings["backImageChoosen6"] = false;
                App.settings["frontImageChoosen6"] = false;
                App.settings["urlTile6"] = "";
                frontPreTextTile6.Text = "Secondary Tile 6";
                fronbtPreTextContent6.Text = "";
                backPreTextTitle6.Text = "";
                backPreTextContent6.Text = "tap here to create a new tile";

            }
        }

        /// <summary>
        /// The slot number goes into the static MainPage.tileSelected before navigating. The Uri
        /// carries no query string, so that field is the only value this page passes to
        /// /edit-create.xaml about which slot was tapped.
        /// </summary>
        private void tileComp1_Tap(object sender, GestureEventArgs e)
        {
            MainPage.tileSelected = 1;
            // NavigationService.Navigate returns before the navigation finishes, so the Stop call
            // below still runs while this page is showing.
            this.NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
            // Stop halts the flip animation and returns it to its starting state. When the user
            // comes back, Loaded starts it again.
            this.flip.Storyboard.Stop();
         
          
        }

        /// <summary>
        /// Same as slot 1, but it records slot 2.
        /// </summary>
        private void tileComp2_Tap(object sender, GestureEventArgs e)
        {
            MainPage.tileSelected = 2;
            this.NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
            this.flip.Storyboard.Stop();


        }


        /// <summary>
        /// Same as slot 1, but it records slot 3.
        /// </summary>
        private void tileComp3_Tap(object sender, GestureEventArgs e)
        {
            MainPage.tileSelected = 3;
            this.NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
            this.flip.Storyboard.Stop();


        }

        /// <summary>
        /// Despite the fileComp name, this handler records slot 4, matching the "/TileFourPage"
        /// lookup above.
        /// </summary>
        private void fileComp4_Tap(object sender, GestureEventArgs e)
        {
            MainPage.tileSelected = 4;
            this.NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
            this.flip.Storyboard.Stop();


        }

        /// <summary>
        /// Records slot 5, then opens the same edit page and stops the animation.
        /// </summary>
        private void fileComp5_Tap(object sender, GestureEventArgs e)
        {
            MainPage.tileSelected = 5;
            this.NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
            this.flip.Storyboard.Stop();


        }

        /// <summary>
        /// Records slot 6, the highest value this page ever writes to MainPage.tileSelected.
        /// </summary>
        private void fileComp6_Tap(object sender, GestureEventArgs e)
        {
            MainPage.tileSelected = 6;
            this.NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
            this.flip.Storyboard.Stop();


        }
    }
}
