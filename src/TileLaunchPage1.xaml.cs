/*
 * Handles launches from the first tile: on load, an empty "urlTile1" setting sets
 * MainPage.tileSelected to 1 and opens the edit-create page, otherwise the stored address opens in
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
    public partial class TileLaunchPage1 : PhoneApplicationPage
    {

        /// <summary>
        /// Becomes true once the first load is handled, so any later Loaded on this instance only
        /// calls App.Quit.
        /// </summary>
        bool nav1 = false;

        public TileLaunchPage1()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (nav1 == false)
            {
                if((string)App.settings["urlTile1"] == "")
                {
                    MainPage.tileSelected = 1;
                    NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
                    nav1 = true;
                }
                else
                {
                    WebBrowserTask wbt = new WebBrowserTask();
                    wbt.Uri = new Uri("http://" + (string)App.settings["urlTile1"]);
                    nav1 = true;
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
