using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Shell;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Tasks;

namespace WindowsPhoneApplication1
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {

            InitializeComponent();
            DataContext = App.ViewModel;
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        // Load data for the ViewModel Items
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }
        }

        /// <summary>
        /// Index of the tile the editor works on: 0 is the main tile, and the tile list and the
        /// tile pages set 1 to 6. It is static so the edit page can read it after navigation.
        /// </summary>
        public static int tileSelected;
        
        private void editMain_Tap(object sender, RoutedEventArgs e)
        {
            tileSelected = 0;
            NavigationService.Navigate(new Uri("/edit-create.xaml", UriKind.Relative));
        }

        private void editSecondary_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/tileSelection.xaml", UriKind.Relative));
        }
        
        private void Image_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            EmailComposeTask email = new EmailComposeTask();
            email.To = "support@mail.example";
            email.Subject = "My Live Tile: ";
            email.Show();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Turns idle detection back on when this page loads, so the phone may lock normally
            // here.
            Microsoft.Phone.Shell.PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Enabled;
        }

    }
}
