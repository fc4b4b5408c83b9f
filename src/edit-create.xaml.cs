/*
 * Edits the front and back of one live tile, either the app's main tile or a secondary tile,
 * picked by MainPage.tileSelected, which is part of every settings key and file name used here. A
 * chosen photo goes through SaveToFile into isolated storage as frontImageN.jpg or backImageN.jpg,
 * then is read back for display, and a flag in App.settings records that it exists. Text boxes
 * write their text to App.settings on every change. The done button renders the front picture plus
 * front text into frontImageRenderN.jpg, then updates the tile or pins a new one with
 * StandardTileData. sideSelected must be set before the shared photo chooser is shown, because its
 * completion handler reads it to pick the side.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Net.NetworkInformation;
 
namespace WindowsPhoneApplication1
{
    public partial class edit_create : PhoneApplicationPage
    {
        /// <summary>
        /// One chooser serves both sides. Its Completed handler is attached once, in the
        /// constructor, and sideSelected tells the handler which side the returned photo belongs
        /// to.
        /// </summary>
        PhotoChooserTask photoChooserTask = new PhotoChooserTask();
        /// <summary>
        /// 0 means front and 1 means back. The choose buttons set it before calling Show, and the
        /// Completed handler and SaveToFile read it.
        /// </summary>
        int sideSelected;
        /// <summary>
        /// frontImage and backImage mirror the per-tile "ImageChoosen" settings for this page and
        /// choose which branch the done button takes. urlPopupState keeps the url button from
        /// opening the popup again until ok or clear resets it.
        /// </summary>
        bool frontImage, backImage, urlPopupState;
        public static string done="";
        /// <summary>
        /// The launch page each secondary tile is pinned at, by tile number; tapping the pinned
        /// tile opens that page, and the tile list looks for the tile under the same name.
        /// </summary>
        static string[] tilePages = { "", "/TileLaunchPage1", "/TileTwoPage", "/TileThreePage", "/TileFourPage", "/TileFivePage", "/TileLaunchPage6" };

        /// <summary>
        /// Hooks the chooser's completion handler once per page instance, so each chosen photo is
        /// handled one time.
        /// </summary>
        public edit_create()
        {
            InitializeComponent();
            photoChooserTask.Completed += new EventHandler<PhotoResult>(photoChooserTask_Completed);
        }


        /// <summary>
        /// Runs only when the user actually picked a photo; a cancel leaves the images and flags
        /// unchanged. The photo is decoded and written to storage, and the saved file is then read
        /// back to fill the on-page image. For example, with tileSelected 2 and sideSelected 0 the
        /// file is /shared/shellcontent/frontImage2.jpg.
        /// </summary>
        void photoChooserTask_Completed(object sender, Microsoft.Phone.Tasks.PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                var imageObj = new BitmapImage();
                // The chosen photo stream is disposed as soon as SetSource has read it, so only
                // the decoded BitmapImage is carried forward.
                using (var photo = e.ChosenPhoto)
                    imageObj.SetSource(photo);

                {
                    // This must come before the reads below, because the displayed image is loaded
                    // from the file that SaveToFile writes.
                    SaveToFile(imageObj);

                    {

                        BitmapImage imageFront = new BitmapImage();
                        BitmapImage imageBack = new BitmapImage();
                        using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // Any value other than 0 is treated as the back side here, although
                            // the buttons only ever set 0 or 1.
                            if (sideSelected == 0)
                            {
                                // Reading back the stored JPEG means the page shows exactly what
                                // the tile will later use, not the chooser's original stream.
                                using (var fileStream = storage.OpenFile(("/shared/shellcontent/frontImage" + MainPage.tileSelected) + ".jpg", FileMode.Open, FileAccess.Read))
                                {
                                    imageFront.SetSource(fileStream);
                                    frontImageSelected.Height = 173;
                                    frontImageSelected.Width = 173;
                                };
                                frontImageSelected.Source = imageFront;

                                // Hides the front placeholder once a real image is shown. The
                                // front clear button makes it visible again.
                                frontSelection.Visibility = Visibility.Collapsed;
                                frontImage = true;
                                // Persisting the flag lets Loaded and the preview reload this
                                // image on later visits without going through the chooser again.
                                App.settings["frontImageChoosen"+MainPage.tileSelected] =true; 
                            }

                            else
                            {
                                using (var fileStream = storage.OpenFile(("/shared/shellcontent/backImage" + MainPage.tileSelected) + ".jpg", FileMode.Open, FileAccess.Read))
                                {
                                    imageBack.SetSource(fileStream);
                                    backImageSelected.Height = 173;
                                    backImageSelected.Width = 173;
                                };
                                backImageSelected.Source = imageBack;

                                backSelection.Visibility = Visibility.Collapsed;
                                backImage = true;
                                App.settings["backImageChoosen" + MainPage.tileSelected] = true;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the front side before showing the chooser. The 173 by 173 pixel request asks the
        /// chooser for a square crop at tile size. If Show throws InvalidOperationException, the
        /// exception is caught and the click does nothing.
        /// </summary>
        private void chooseImageButtonFront_Click(object sender, RoutedEventArgs e)
        {
            sideSelected = 0;
            try
            {
                photoChooserTask.PixelHeight = 173;
                photoChooserTask.PixelWidth = 173;
                photoChooserTask.Show();
            }

            catch (System.InvalidOperationException)
            {
            }


        }

        /// <summary>
        /// Converts the decoded photo to a WriteableBitmap and encodes it as JPEG at the bitmap's
        /// own pixel size, with quality 100 and orientation 0. FileMode.Create replaces any earlier
        /// image for the same side and tile. Only sideSelected 0 or 1 writes a file.
        /// </summary>
        void SaveToFile(BitmapImage image)
        {


            using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                var writableBitmap = new WriteableBitmap(image);

                if (sideSelected == 0)
                {
                    using (var fileStream = storage.OpenFile("/shared/shellcontent/frontImage" + MainPage.tileSelected + ".jpg", FileMode.Create))
                    {
                        // The two dimensions come from the bitmap itself, so a chooser crop of 173
                        // by 173 is stored at 173 by 173.
                        writableBitmap.SaveJpeg(fileStream, writableBitmap.PixelWidth, writableBitmap.PixelHeight,0,100);
                    };
                }
                else
                    if (sideSelected == 1)
                    {
                        using (var fileStream = storage.OpenFile("/shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg", FileMode.Create))
                        {
                            writableBitmap.SaveJpeg(fileStream, writableBitmap.PixelWidth, writableBitmap.PixelHeight,0,100);
                        };
                    }

            }
        }

        /// <summary>
        /// Mirrors the front button with sideSelected 1, so the completion handler stores the photo
        /// as backImageN.jpg.
        /// </summary>
        private void chooseImageButtonBack_Click(object sender, RoutedEventArgs e)
        {
            sideSelected = 1;
            try
            {
                photoChooserTask.PixelHeight = 173;
                photoChooserTask.PixelWidth = 173;
                photoChooserTask.Show();
            }

            catch (System.InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Tile 0 updates the first tile in ActiveTiles, which is the app's primary tile. Other
        /// tiles are updated if already pinned and created otherwise. Each path has four branches
        /// on frontImage and backImage. With a front image, saveImageR composes the photo and the
        /// front text. Without one, saveEmptyR composes the placeholder and the text. The back
        /// background points at the saved back photo only when one was chosen.
        /// </summary>
        private void doneButton_Click(object sender, EventArgs e)
        {

            if (MainPage.tileSelected == 0)
            {
                // This is the main tile path, so the tile's title, back title and back content all
                // come straight from the text boxes.
                ShellTile activeTile = ShellTile.ActiveTiles.First();
                if (activeTile != null)
                {
                    if (frontImage == true && backImage == true)

                    {
                        // The render must be written before the tile is updated, because
                        // BackgroundImage refers to the frontImageRender file by its isostore:
                        // URI.
                        saveImageR();
                        StandardTileData StandardTileData = new StandardTileData
                        {
                            BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                            BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg"),
                            Title = frontTitleBox.Text,
                            BackContent = backContentBox.Text,
                            BackTitle = backTitleBox.Text
                        };
                        activeTile.Update(StandardTileData);
                    }
                    else
                    {
                        // Front image without a back image: the front is still composed from the
                        // photo, but the back photo path is not used.
                        if (frontImage == true && backImage == false)

                        {
                            saveImageR();
                            StandardTileData StandardTileData = new StandardTileData
                            {
                                BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                                BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage-.jpg"),
                                Title = frontTitleBox.Text,
                                BackContent = backContentBox.Text,
                                BackTitle = backTitleBox.Text
                            };
                            activeTile.Update(StandardTileData);
                        }
                        else
                        {
                            // No front photo: saveEmptyR still writes frontImageRenderN.jpg, so
                            // the BackgroundImage URI below always names a freshly written file.
                            if (frontImage == false && backImage == true)

                            {
                                saveEmptyR();
                                StandardTileData StandardTileData = new StandardTileData
                                {
                                    Title = frontTitleBox.Text,
                                    BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                                    BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg"),
                                    BackContent = backContentBox.Text,
                                    BackTitle = backTitleBox.Text
                                };

                                activeTile.Update(StandardTileData);
                            }


                            else
                            {
                                // With both flags false, the tile still gets the front text
                                // rendered over the placeholder, along with the title and back
                                // text.
                                if (frontImage == false && backImage == false)

                                {
                                    saveEmptyR();
                                    StandardTileData StandardTileData = new StandardTileData
                                    {
                                        Title = frontTitleBox.Text,
                                        BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                                        BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage-.jpg"),
                                        BackContent = backContentBox.Text,
                                        BackTitle = backTitleBox.Text
                                    };
                                    activeTile.Update(StandardTileData);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Secondary tiles are found by their navigation URI, which is built below as the
                // tile's launch page from tilePages plus ".xaml". The match is a Contains test on
                // the page name, the same test the tile list uses.
                ShellTile checkTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(tilePages[MainPage.tileSelected]));
                // No pinned tile matched, so a new one is pinned. Index 0 of tilePages is never
                // looked up on this path, because tile 0 always takes the main-tile branch.
                if (checkTile == null)
                {
                    // For example, tileSelected 3 gives "/TileThreePage.xaml", and the Contains
                    // lookup finds it later through the "/TileThreePage" part.
                    string nav = tilePages[MainPage.tileSelected] + ".xaml";
                    if (frontImage == true && backImage == true)
                    {
                        // Creation follows the same render-then-describe order as the update
                        // paths, so the new tile's front is the freshly written composite.
                        saveImageR();
                        // Create Tile
                        StandardTileData StandardTileData = new StandardTileData
                        {
                            Title = frontTitleBox.Text,
                            BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),
                            BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg"),
                            BackContent = backContentBox.Text,
                            BackTitle = backTitleBox.Text
                        };
                        ShellTile.Create(new Uri(nav, UriKind.Relative), StandardTileData);
                    }
                    else
                    {
                        if (frontImage == true && backImage == false)
                        {
                            saveImageR();
                            // Create Tile
                            StandardTileData StandardTileData = new StandardTileData
                            {
                                Title = frontTitleBox.Text,
                                BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),
                                BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage-" + MainPage.tileSelected + ".jpg"),
                                BackContent = backContentBox.Text,
                                BackTitle = backTitleBox.Text
                            };

                            ShellTile.Create(new Uri(nav, UriKind.Relative), StandardTileData);
                        }
                        else
                        {
                            if (frontImage == false && backImage == true)
                            {
                                // A new tile without a front photo gets the placeholder-plus-text
                                // render as its front.
                                saveEmptyR();
                                // Create Tile
                                StandardTileData StandardTileData = new StandardTileData
                                {
                                    Title = frontTitleBox.Text,
                                    BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),
                                    BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg"),
                                    BackContent = backContentBox.Text,
                                    BackTitle = backTitleBox.Text
                                };
                                ShellTile.Create(new Uri(nav, UriKind.Relative), StandardTileData);
                            }
                            else
                            {
                                if (frontImage == false && backImage == false)
                                {
                                    saveEmptyR();
                                    // Create Tile
                                    StandardTileData StandardTileData = new StandardTileData
                                    {
                                        Title = frontTitleBox.Text,
                                        BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),
                                        BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage-" + MainPage.tileSelected + ".jpg"),
                                        BackContent = backContentBox.Text,
                                        BackTitle = backTitleBox.Text
                                    };

                                    ShellTile.Create(new Uri(nav, UriKind.Relative), StandardTileData);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Runs the same Contains lookup as checkTile, so it returns the same tile that
                    // was found above.
                    ShellTile activeTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(tilePages[MainPage.tileSelected]));
                    if (activeTile != null)
                    {
                        if (frontImage == true && backImage == true)

                        {
                            // Updating keeps the tile's navigation URI. Only the images and texts
                            // listed here change.
                            saveImageR();
                            StandardTileData StandardTileData = new StandardTileData
                            {
                                Title = frontTitleBox.Text,
                                BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                                BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg"),
                                BackContent = backContentBox.Text,
                                BackTitle = backTitleBox.Text
                            };


                            activeTile.Update(StandardTileData);
                        }
                        else
                        {
                            if (frontImage == true && backImage == false)

                            {
                                saveImageR();
                                StandardTileData StandardTileData = new StandardTileData
                                {
                                    Title = frontTitleBox.Text,
                                    BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                                    BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage-" + MainPage.tileSelected + ".jpg"),
                                    BackContent = backContentBox.Text,
                                    BackTitle = backTitleBox.Text
                                };

                                activeTile.Update(StandardTileData);
                            }
                            else
                            {
                                if (frontImage == false && backImage == true)

                                {
                                    // Same as the main tile: no front photo means the placeholder
                                    // render is used before the update.
                                    saveEmptyR();
                                    StandardTileData StandardTileData = new StandardTileData
                                    {
                                        Title = frontTitleBox.Text,
                                        BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                                        BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg"),
                                        BackContent = backContentBox.Text,
                                        BackTitle = backTitleBox.Text
                                    };

                                    activeTile.Update(StandardTileData);
                                }
                                else
                                {
                                    if (frontImage == false && backImage == false)

                                    {
                                        saveEmptyR();
                                        StandardTileData StandardTileData = new StandardTileData
                                        {
                                            Title = frontTitleBox.Text,
                                            BackgroundImage = new Uri("isostore:/shared/shellcontent/frontImageRender" + MainPage.tileSelected + ".jpg"),

                                            BackBackgroundImage = new Uri("isostore:/shared/shellcontent/backImage-" + MainPage.tileSelected + ".jpg"),
                                            BackContent = backContentBox.Text,
                                            BackTitle = backTitleBox.Text
                                        };

                                        activeTile.Update(StandardTileData);
                                    }
                                }
                            }
                        }
                        // Confirms updates of an existing secondary tile only. Creating a tile and
                        // updating the main tile do not show this message.
                        MessageBox.Show("your tile is now updated", "done", MessageBoxButton.OK);
                    }
                }
            }

            //settings

            App.settings["backContent" + MainPage.tileSelected] = backContentBox.Text;
            // Stores the texts again under each tile's keys, together with the line above. The
            // TextChanged handlers normally keep these keys current already.
            App.settings["frontTitle" + MainPage.tileSelected] = frontTitleBox.Text;
            App.settings["backTitle" + MainPage.tileSelected] = backTitleBox.Text;
                App.settings["frontContent"+MainPage.tileSelected]=frontContentBox.Text;


            // Returns without the main tile's exit prompt when nothing was entered. Front content
            // is not part of this test, so a tile with only front content still reaches the
            // prompt.
            if (frontImage == false && backImage == false && frontTitleBox.Text == "" && backTitleBox.Text == "" && backContentBox.Text =="")
            {
                return;

            }

            // Only the main tile is offered the choice to leave the app. Cancel keeps the user on
            // this page.
            if (MainPage.tileSelected == 0)
            {

                MessageBoxResult exitMessageBox = MessageBox.Show("done. your tile is now live. you can exit this app by clicking on the ok button or keep using it by pressing cancel. remember to pin the my live tile app to the homescreen to see your tile.", "done", MessageBoxButton.OKCancel);
                if (exitMessageBox == MessageBoxResult.OK)
                {
                    App.Quit();


                }

            }

        }
        /// <summary>
        /// Prepares the page in a fixed order: the url indicator for secondary tiles, a one-time
        /// notice, the text length limits, stored images reloaded from their flags, and finally the
        /// stored texts. Setting the texts raises TextChanged, whose handlers write the same values
        /// back to the same keys.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            //url popup
            if (MainPage.tileSelected > 0)
                
            {
                // The main tile has no url key in use here, because urls can only be assigned to
                // secondary tiles.
                urlBox.Text = (string)App.settings["urlTile" + MainPage.tileSelected];

                // A non-empty stored link shows the indicator, so users can see which tiles have a
                // link.
                if (((string)App.settings["urlTile" + MainPage.tileSelected])!="")

                {
                    urlIndicatorGrid.Visibility = Visibility.Visible;
                    urlIndOn.Storyboard.Begin();
                }
            }


            //message
            if ((bool)App.settings["secondEdit"]==false)
            {
                // A one-time notice: after the first showing, secondEdit is set to true so later
                // loads skip it.
                MessageBox.Show("You can now fully write on the front of the tile and assign a web page link to secondary tiles", "NEW IN THIS VERSION!", MessageBoxButton.OK);
                App.settings["secondEdit"] = true;
            }

        
            //texBoxmaxlength
            frontTitleBox.MaxLength = 17;
            // Together with the front title limit above, these caps are 17 characters for each
            // title, 38 for the back content and 75 for the front content, matching the space
            // available on a 173 pixel tile.
            backTitleBox.MaxLength = 17;
            backContentBox.MaxLength = 38;
            frontContentBox.MaxLength = 75;    

            //imchoosen
            if ((bool)App.settings["frontImageChoosen"+MainPage.tileSelected])
                { BitmapImage imageFront = new BitmapImage();
            // The flag is trusted to mean the file exists, because the chooser handler sets it
            // only after SaveToFile has written the image.
            frontSelection.Visibility = Visibility.Collapsed;
                using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                    
                    {
                        using (var fileStream = storage.OpenFile("shared/shellcontent/frontImage" + MainPage.tileSelected + ".jpg", FileMode.Open, FileAccess.Read))
                        {
                            imageFront.SetSource(fileStream);
                            frontImageSelected.Height = 173;
                            frontImageSelected.Width = 173;
                        };
                        frontImageSelected.Source = imageFront;

                        // Restores the in-memory flag from settings, so the done button takes the
                        // image branch without a new pick.
                        frontImage = true;
                    }
            }

            // Does the same for the back image, restoring both its preview and the backImage flag.
            if ((bool)App.settings["backImageChoosen"+MainPage.tileSelected])

            {
                BitmapImage imageBack = new BitmapImage();
                backSelection.Visibility = Visibility.Collapsed;
                using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var fileStream = storage.OpenFile("shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg", FileMode.Open, FileAccess.Read))
                    {
                        imageBack.SetSource(fileStream);
                        backImageSelected.Height = 173;
                        backImageSelected.Width = 173;
                    };
                    backImageSelected.Source = imageBack;


                    backImage = true;
                }
            }
                
            

           //write texboxes 

             frontTitleBox.Text = (string)App.settings["frontTitle" + MainPage.tileSelected];
             // These assignments come after the MaxLength setup, so the text boxes show the stored
             // strings under the new limits.
             backTitleBox.Text = (string)App.settings["backTitle" + MainPage.tileSelected];
             backContentBox.Text = (string)App.settings["backContent" + MainPage.tileSelected];
           frontContentBox.Text= (string)App.settings["frontContent"+MainPage.tileSelected];
        }

        /// <summary>
        /// Clears only the on-page images and the flag. The stored frontImageN.jpg stays in place,
        /// and the next done uses saveEmptyR because frontImage is false.
        /// </summary>
        private void clearButtonFront_Click(object sender, RoutedEventArgs e)
        {
            frontImagePreview.Source = null;
            frontImageSelected.Source = null;
            frontPreviewRect.Visibility = Visibility.Visible;
            frontSelection.Visibility = Visibility.Visible;
            App.settings["frontImageChoosen" + MainPage.tileSelected] = false;
            frontImage = false;

        }

        /// <summary>
        /// Works like the front clear for the back side. After it, done no longer points the back
        /// background at backImageN.jpg.
        /// </summary>
        private void clearButtonBack_Click(object sender, RoutedEventArgs e)
        {
            backImagePreview.Source = null;
            backImageSelected.Source = null;
            backSelection.Visibility = Visibility.Visible;
            backPreviewRect.Visibility = Visibility.Visible;
            App.settings["backImageChoosen" + MainPage.tileSelected] = false;
            backImage = false;
            
        }

           /// <summary>
           /// For the main tile this resets texts, flags and the tile itself, sending empty image
           /// URIs so the tile loses its pictures (null ones would leave them as they are). For a
           /// secondary tile it deletes the pinned tile if present and also clears the stored web link.
           /// </summary>
           private void clearAllButton_Click(object sender, EventArgs e)
        {

            // Nothing changes unless the user confirms with OK.
            if (MainPage.tileSelected == 0)
            {
                string messageBoxText = "are you sure you want to reset this tile?";

                MessageBoxResult exitMessageBox = MessageBox.Show(messageBoxText, "clear all", MessageBoxButton.OKCancel);
                if (exitMessageBox == MessageBoxResult.OK)

                {
                    App.settings["frontTitle" + MainPage.tileSelected] = "";
                    App.settings["backTitle" + MainPage.tileSelected] = "";
                    App.settings["backContent" + MainPage.tileSelected] = "";
                    App.settings["frontContent"+MainPage.tileSelected] = "";
                    backImageSelected.Source = null;
                    backImagePreview.Source = null;
                    backSelection.Visibility = Visibility.Visible;
                    App.settings["backImageChoosen" + MainPage.tileSelected] = false;
                    backImage = false;
                    frontImageSelected.Source = null;
                    frontImagePreview.Source = null;
                    frontPreviewRect.Visibility = Visibility.Visible;
                    backPreviewRect.Visibility = Visibility.Visible;
                    frontSelection.Visibility = Visibility.Visible;
                    App.settings["frontImageChoosen" + MainPage.tileSelected] = false;
                    frontImage = false;

                    backContentBox.Text = "";
                    backTitleBox.Text = "";
                    frontTitleBox.Text = "";
                    frontContentBox.Text = "";

                    // The update uses the text boxes after they have just been emptied, so the
                    // tile's title, back title and back content are sent as empty strings.
                    ShellTile activeTile = ShellTile.ActiveTiles.First();
                    if (activeTile != null)
                    {
                        StandardTileData StandardTileData = new StandardTileData
                        {
                            Title = frontTitleBox.Text,
                            BackgroundImage = new Uri("", UriKind.Relative),
                            BackBackgroundImage = new Uri("", UriKind.Relative),
                            BackContent = backContentBox.Text,
                            BackTitle = backTitleBox.Text
                        };

                        activeTile.Update(StandardTileData);
                    }
                }
            }
            else
            {
                string messageBoxText = "are you sure you want to delete this secondary tile?";

                MessageBoxResult exitMessageBox = MessageBox.Show(messageBoxText, "clear all", MessageBoxButton.OKCancel);
                if (exitMessageBox == MessageBoxResult.OK)
                {
                    // Finds the pinned tile with the same page-name test used when pinning. If no
                    // tile is pinned, only the stored settings and the page are reset.
                    ShellTile checkTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(tilePages[MainPage.tileSelected]));
                    if (checkTile != null)
                    {
                        //delete tile
                        checkTile.Delete();
                    }
                    //delete settings


                    App.settings["frontTitle" + MainPage.tileSelected] = "";
                    App.settings["backTitle" + MainPage.tileSelected] = "";
                    App.settings["backContent" + MainPage.tileSelected] = "";
                    App.settings["frontContent"+MainPage.tileSelected] = "";
                    
                    backImageSelected.Source = null;
                    frontImagePreview.Source = null;
                    backImagePreview.Source = null;
                    backSelection.Visibility = Visibility.Visible;
                    frontPreviewRect.Visibility = Visibility.Visible;
                    backPreviewRect.Visibility = Visibility.Visible;
                    App.settings["backImageChoosen" + MainPage.tileSelected] = false;
                    backImage = false;
                    frontImageSelected.Source = null;
                    frontSelection.Visibility = Visibility.Visible;
                    App.settings["frontImageChoosen" + MainPage.tileSelected] = false;
                    frontImage = false;

                    backContentBox.Text = "";
                    backTitleBox.Text = "";
                    frontTitleBox.Text = "";
                    frontContentBox.Text = "";
                    
                    // Clearing a secondary tile also removes its web link and hides the link popup
                    // and indicator, so the tile's state starts empty.
                    App.settings["urlTile" + MainPage.tileSelected] = "";
                    urlBox.Text = "";
                    urlPopup.Visibility= Visibility.Collapsed;
                    urlPopupState = false;
                    urlIndOff.Storyboard.Begin();

                }

            }
        }

        /// <summary>
        /// Leaves the page without saving anything beyond what TextChanged has already written to
        /// settings.
        /// </summary>
        private void backButton_Click(object sender, EventArgs e)
        {
            this.NavigationService.GoBack();

        }

        private void helpMenuItem_Click(object sender, EventArgs e)
        {
            // The only help this page gives. It describes the done flow and the url indicator for
            // secondary tiles.
            MessageBox.Show("to edit the tile enter text or choose an image an then press the \"done\" button. you can also assign a web page link to each secondary tile: an icon will show you if you assigned a web link to a specific tile.", "help", MessageBoxButton.OK);
        }

        private void okDismiss_Click(object sender, RoutedEventArgs e)
        {
            // Hides the message panel by playing its closing animation.
            messageOff.Storyboard.Begin();
        }

        /// <summary>
        /// Opens the preview and starts the flip animation, then loads each stored image whose flag
        /// is set. Preview texts come from settings rather than the boxes, and they match because
        /// every keystroke is saved. The placeholder rectangles are hidden only when an image
        /// loads.
        /// </summary>
        private void previewButton_Click(object sender, EventArgs e)
        {
            previewOn.Storyboard.Begin();
            flip.Storyboard.Begin();
            if ((bool)App.settings["frontImageChoosen" + MainPage.tileSelected])
            {
                frontPreviewRect.Visibility = Visibility.Collapsed;
                BitmapImage imageFront = new BitmapImage();
                using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var fileStream = storage.OpenFile("shared/shellcontent/frontImage" + MainPage.tileSelected + ".jpg", FileMode.Open, FileAccess.Read))
                    {
                        imageFront.SetSource(fileStream);
                        frontImagePreview.Height = 173;
                        frontImagePreview.Width = 173;
                    };
                    frontImagePreview.Source = imageFront;

                }
                    
            }
            if ((bool)App.settings["backImageChoosen" + MainPage.tileSelected])
            { 
                // The back preview rectangle is collapsed only when a back image exists. The clear
                // buttons make it visible again.
                backPreviewRect.Visibility = Visibility.Collapsed;
                BitmapImage imageBack = new BitmapImage();
                    using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (var fileStream = storage.OpenFile("shared/shellcontent/backImage" + MainPage.tileSelected + ".jpg", FileMode.Open, FileAccess.Read))
                        {
                            imageBack.SetSource(fileStream);
                            backImagePreview.Height = 173;
                            backImagePreview.Width = 173;
                        };
                        backImagePreview.Source = imageBack;
                    }
            }

            // Fills the preview from the same per-tile keys that the done button and Loaded use.
            previewTilteFrontPopup.Text = (string)App.settings["frontTitle" + MainPage.tileSelected];
            previewTitleBackPopup.Text = (string)App.settings["backTitle" + MainPage.tileSelected];
            previewContentBackPopup.Text = (string)App.settings["backContent" + MainPage.tileSelected];
            previewContentFrontPopup.Text = (string)App.settings["frontContent" + MainPage.tileSelected];
            
        }

        private void okDismissPreview_Click(object sender, RoutedEventArgs e)
        {

            // Also stops the flip, so it does not keep running while the preview is closed.
            previewOff.Storyboard.Begin();
            flip.Storyboard.Stop();
        }


        private void frontTitleBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke stores the text under a per-tile key. For example, tile 2 writes
            // "frontTitle2".
            App.settings["frontTitle" + MainPage.tileSelected] = frontTitleBox.Text; 
        }

        private void backTitleBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the back title setting in step with the box on every keystroke.
            App.settings["backTitle" + MainPage.tileSelected] = backTitleBox.Text; 
           
        }

        private void backContentBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the back content setting in step with the box on every keystroke.
            App.settings["backContent" + MainPage.tileSelected] = backContentBox.Text; 
        }

        private void frontContentBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Front content has no field on StandardTileData, so this stored text reaches the tile
            // only when saveImageR or saveEmptyR draws it into the front image.
            App.settings["frontContent" + MainPage.tileSelected] = frontContentBox.Text; 
        }

        /// <summary>
        /// Builds the tile front as a 173 by 173 bitmap. It draws the stored front photo at the
        /// origin, then the front content as white wrapped text in a 160 by 120 box shifted by (5,
        /// 5). The result is saved as frontImageRenderN.jpg, which the done button sets as
        /// BackgroundImage.
        /// </summary>
        private void saveImageR()
        {
            WriteableBitmap wb=new WriteableBitmap(173,173);

            BitmapImage imageFront = new BitmapImage();
            using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var fileStream = storage.OpenFile("/shared/shellcontent/frontImage" + MainPage.tileSelected + ".jpg", FileMode.OpenOrCreate, FileAccess.Read))
                {
                    imageFront.SetSource(fileStream);
                };
                // The Image is built in code and never added to the page. Render draws it directly
                // into the bitmap.
                Image imageShow = new Image() { Source = imageFront };
                // The transform is passed only to the text render, so just the text is offset. The
                // photo is rendered with a null transform.
                TranslateTransform tr = new TranslateTransform();
                tr.X = 5;
                tr.Y = 5;
                wb.Render(imageShow, null);
                // Invalidate after each Render commits the drawn pixels to the WriteableBitmap
                // before the next step uses them.
                wb.Invalidate();

                   

                TextBlock tb = new TextBlock();
                tb.Height = 120;
                tb.Width = 160;
                tb.FontSize = 20;
                tb.Text = frontContentBox.Text;
                tb.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                tb.TextWrapping = System.Windows.TextWrapping.Wrap;
                wb.Render(tb,tr);
                wb.Invalidate();

            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create overwrites the previous render, so the tile always gets the
                // latest composite.
                using (var stream = new IsolatedStorageFileStream(("/Shared/ShellContent/frontImageRender" + MainPage.tileSelected + ".jpg"), FileMode.Create, FileAccess.Write, isf))
                        {

                            // Saves at the bitmap's full 173 by 173 size, with orientation 0 and
                            // quality 100.
                            wb.SaveJpeg(stream, 173, 173, 0, 100);
                        }

            }

            }

        }


        /// <summary>
        /// The no-photo version of the front render. It draws the page's frontSelection placeholder
        /// as the background, then the front content as white wrapped text shifted by (8, 8). The
        /// text is 160 wide with a maximum height of 120, and the result goes to the same
        /// frontImageRenderN.jpg path.
        /// </summary>
        private void saveEmptyR()
        {
            WriteableBitmap wb = new WriteableBitmap(173, 173);
                TranslateTransform tr = new TranslateTransform();
                tr.X = 8;
                tr.Y = 8;
                // Renders a live page element, so the tile background looks like the placeholder
                // as currently shown on the page.
                wb.Render(frontSelection, null);



                TextBlock tb = new TextBlock();
                tb.Width = 160;
                tb.MaxHeight = 120;
                tb.FontSize = 20;
                tb.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                tb.TextWrapping = System.Windows.TextWrapping.Wrap;

                tb.Text = frontContentBox.Text;
                wb.Render(tb, tr);
                // One Invalidate after both renders commits the placeholder and the text together
                // before saving.
                wb.Invalidate();



            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Writes to the same file name as saveImageR, so whichever of the two ran last
                // defines the tile front.
                using (var stream = new IsolatedStorageFileStream(("/Shared/ShellContent/frontImageRender" + MainPage.tileSelected + ".jpg"), FileMode.Create, FileAccess.Write, isf))
                {

                    wb.SaveJpeg(stream, 173, 173, 0, 100);

                }

            }
        }

        /// <summary>
        /// Opens the url popup only for secondary tiles. On tile 0 a warning is shown instead.
        /// urlPopupState is set to true in both cases.
        /// </summary>
        private void addUrlButton_Click(object sender, EventArgs e)
        {
            if (urlPopupState == false)
            {
                if (MainPage.tileSelected != 0)
                {
                    urlPopup.Visibility = Visibility.Visible;
                    ulrPopOn.Storyboard.Begin();
                }
                else
                {
                    MessageBox.Show("sorry, you can't assign a Url link to the Main Tile", "Warning!", MessageBoxButton.OK);
                }
                urlPopupState = true;
            }
        }

        private void okUrl_Click(object sender, RoutedEventArgs e)
        {
            // The text is stored as typed. The only check is the empty test below, which decides
            // whether the indicator is shown.
            string thisUrl= urlBox.Text;
            ulrPopOff.Storyboard.Begin();
            // Stores the link under a per-tile key such as "urlTile3", the same key Loaded reads
            // to decide on the indicator.
            App.settings["urlTile" + MainPage.tileSelected] = thisUrl;
            urlPopupState = false;

            if (((string)App.settings["urlTile" + MainPage.tileSelected]) != "")
            {
                urlIndicatorGrid.Visibility = Visibility.Visible;
                urlIndOn.Storyboard.Begin();
            }
            else
            {
                urlIndOff.Storyboard.Begin();
            }
        }

        private void ApplicationBar_StateChanged(object sender, ApplicationBarStateChangedEventArgs e)
        {

        }

        /// <summary>
        /// After confirmation, removes the stored link, empties the box, closes the popup and hides
        /// the indicator.
        /// </summary>
        private void clearUrlButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult clearUrlMessageBoxResult = MessageBox.Show("are you sure you want to delete the URL link for this tile?", "Warning", MessageBoxButton.OKCancel);
                if (clearUrlMessageBoxResult == MessageBoxResult.OK)
                {
                    App.settings["urlTile" + MainPage.tileSelected] = "";
                    urlBox.Text = "";
                    ulrPopOff.Storyboard.Begin();
                    urlPopupState = false;
                    urlIndOff.Storyboard.Begin();
                }
        }

        /// <summary>
        /// Typing a space in the url box is swallowed, so a space typed there never reaches the
        /// box's text.
        /// </summary>
        private void urlBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true; // Mark this event as Handled. No processing in other controls will happen.
            }
        }

    }
}
