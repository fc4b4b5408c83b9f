using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace WindowsPhoneApplication1
{
    public partial class TileThreePage : PhoneApplicationPage
    {
        public TileThreePage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Loaded fires again when the user comes back from the editor. This flag makes that second
        /// load quit instead of opening the editor again.
        /// </summary>
        bool nav3 = false;
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!nav3)
            {
                if (App.settings["urlTile3"].ToString() == "")
                {
                    MainPage.tileSelected = 3;
                    NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
                    nav3 = true;
                }
                else
                {
                    var webBrowserTask = new WebBrowserTask();
                    webBrowserTask.Uri = new Uri("http://" + App.settings["urlTile3"].ToString());
                    nav3 = true;
                    webBrowserTask.Show();
                    // Quit throws, so nav3 is set before it and nothing after this line runs.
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
