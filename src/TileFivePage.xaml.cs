/*
 * Runs each time the fifth tile's page loads. If no address is stored under urlTile5, it sets the
 * tile index to 5 and opens the editor. Otherwise it opens the browser and quits. The nav5 flag
 * makes any later load of this page instance, such as coming back from the editor, quit instead.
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
    public partial class TileFivePage : PhoneApplicationPage
    {
        public TileFivePage()
        {
            InitializeComponent();
        }
        bool nav5 = false;
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!nav5)
            {
                if (App.settings["urlTile5"].ToString() == "")
                {
                    MainPage.tileSelected = 5;
                    NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
                    nav5 = true;
                }
                else
                {
                    var webBrowserTask = new WebBrowserTask();
                    webBrowserTask.Uri = new Uri("http://" + App.settings["urlTile5"].ToString());
                    nav5 = true;
                    // Show must come before Quit, because Quit throws and nothing after it runs.
                    webBrowserTask.Show();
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
