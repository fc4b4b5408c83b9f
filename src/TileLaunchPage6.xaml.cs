/*
 * Handles launches from the sixth tile: on load, an empty "urlTile6" setting sets
 * MainPage.tileSelected to 6 and opens the edit-create page, otherwise the stored address opens in
 * the web browser task and App.Quit is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace WindowsPhoneApplication1
{
    public partial class TileLaunchPage6 : PhoneApplicationPage
    {
        /// <summary>
        /// Becomes true once the first load is handled, so any later Loaded on this instance only
        /// calls App.Quit.
        /// </summary>
        bool nav6 = false;
        
        public TileLaunchPage6()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (nav6 == false)
            {
                if((string)App.settings["urlTile6"] == "")
                {
                    MainPage.tileSelected = 6;
                    // MainPage.tileSelected is set first so the edit-create page has the tile
                    // number 6 when it loads.
                    NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
                    nav6 = true;
                }
                else
                {
                    WebBrowserTask wbt = new WebBrowserTask();
                    wbt.Uri = new Uri("http://" + (string)App.settings["urlTile6"]);
                    nav6 = true;
                    wbt.Show();
                    App.Quit();
                }
            }
            else
            {
                App.Quit();
            }
        }

    }
}
