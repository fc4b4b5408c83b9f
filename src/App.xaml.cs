/*
 * Sets up the phone application and the state its pages share. The constructor hooks the
 * unhandled-exception handler, turns on the frame-rate counter under a debugger, and builds the
 * root frame once. On launch it seeds the isolated-storage settings with defaults for tile slots
 * and flags, adding only keys that are missing, so values saved earlier are kept. Pages read and
 * write the static settings field and the lazily created view model. Quit ends the app by throwing
 * a private exception type, which the unhandled-exception handler recognises and leaves unhandled
 * without breaking into the debugger.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhoneApplication1
{
    public partial class App : Application
    {
        /// <summary>
        /// Guards InitializePhoneApplication so the root frame and its handlers are created only
        /// once.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        public App()
        {
            // Hooked before InitializeComponent so that exceptions raised while the XAML loads
            // also reach the handler, including the one thrown by Quit.
            UnhandledException += Application_UnhandledException;

            if (Debugger.IsAttached)
            {
                // The frame-rate counter is shown only while a debugger is attached, so it never
                // appears for normal users.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            InitializeComponent();

            // Must run after InitializeComponent; it creates RootFrame, but the frame is shown
            // only after its first navigation completes.
            InitializePhoneApplication();
        }

        /// <summary>
        /// Writes a default for each key that is not already stored. Adding a key that already
        /// exists would throw, and overwriting it would lose saved tile data, so every Add is
        /// guarded by Contains. Indexes 0 to 6 cover the main tile (0) and six secondary tiles.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {

            // For each index, the group holds two image flags (false) and the title and
            // back-content strings (empty).
            if (!settings.Contains("frontImageChoosen0"))
            {
                settings.Add("frontImageChoosen0", false);
            }
            if (!settings.Contains("backImageChoosen0"))
            {
                settings.Add("backImageChoosen0", false);
            }
            if (!settings.Contains("frontTitle0"))
            {
                settings.Add("frontTitle0", "");
            }
            if (!settings.Contains("backTitle0"))
            {
                settings.Add("backTitle0", "");
            }
            if (!settings.Contains("backContent0"))
            {
                settings.Add("backContent0", "");
            }

            if (!settings.Contains("frontImageChoosen1"))
            {
                settings.Add("frontImageChoosen1", false);
            }
            if (!settings.Contains("backImageChoosen1"))
            {
                settings.Add("backImageChoosen1", false);
            }
            if (!settings.Contains("frontTitle1"))
            {
                settings.Add("frontTitle1", "");
            }
            if (!settings.Contains("backTitle1"))
            {
                settings.Add("backTitle1", "");
            }
            if (!settings.Contains("backContent1"))
            {
                settings.Add("backContent1", "");
            }

            if (!settings.Contains("frontImageChoosen2"))
            {
                settings.Add("frontImageChoosen2", false);
            }
            if (!settings.Contains("backImageChoosen2"))
            {
                settings.Add("backImageChoosen2", false);
            }
            if (!settings.Contains("frontTitle2"))
            {
                settings.Add("frontTitle2", "");
            }
            if (!settings.Contains("backTitle2"))
            {
                settings.Add("backTitle2", "");
            }
            if (!settings.Contains("backContent2"))
            {
                settings.Add("backContent2", "");
            }

            if (!settings.Contains("frontImageChoosen3"))
            {
                settings.Add("frontImageChoosen3", false);
            }
            if (!settings.Contains("backImageChoosen3"))
            {
                settings.Add("backImageChoosen3", false);
            }
            if (!settings.Contains("frontTitle3"))
            {
                settings.Add("frontTitle3", "");
            }
            if (!settings.Contains("backTitle3"))
            {
                settings.Add("backTitle3", "");
            }
            if (!settings.Contains("backContent3"))
            {
                settings.Add("backContent3", "");
            }

            if (!settings.Contains("frontImageChoosen4"))
            {
                settings.Add("frontImageChoosen4", false);
            }
            if (!settings.Contains("backImageChoosen4"))
            {
                settings.Add("backImageChoosen4", false);
            }
            if (!settings.Contains("frontTitle4"))
            {
                settings.Add("frontTitle4", "");
            }
            if (!settings.Contains("backTitle4"))
            {
                settings.Add("backTitle4", "");
            }
            if (!settings.Contains("backContent4"))
            {
                settings.Add("backContent4", "");
            }

            if (!settings.Contains("frontImageChoosen5"))
            {
                settings.Add("frontImageChoosen5", false);
            }
            if (!settings.Contains("backImageChoosen5"))
            {
                settings.Add("backImageChoosen5", false);
            }
            if (!settings.Contains("frontTitle5"))
            {
                settings.Add("frontTitle5", "");
            }
            if (!settings.Contains("backTitle5"))
            {
                settings.Add("backTitle5", "");
            }
            if (!settings.Contains("backContent5"))
            {
                settings.Add("backContent5", "");
            }

            if (!settings.Contains("frontImageChoosen6"))
            {
                settings.Add("frontImageChoosen6", false);
            }
            if (!settings.Contains("backImageChoosen6"))
            {
                settings.Add("backImageChoosen6", false);
            }
            if (!settings.Contains("frontTitle6"))
            {
                settings.Add("frontTitle6", "");
            }
            if (!settings.Contains("backTitle6"))
            {
                settings.Add("backTitle6", "");
            }
            if (!settings.Contains("backContent6"))
            {
                settings.Add("backContent6", "");
            }


            // The front-content strings are seeded separately but cover the same 0 to 6 range as
            // the groups above.
            if (!settings.Contains("frontContent0"))
            {
                settings.Add("frontContent0", "");
            }
            if (!settings.Contains("frontContent1"))
            {
                settings.Add("frontContent1", "");
            }
            if (!settings.Contains("frontContent2"))
            {
                settings.Add("frontContent2", "");
            }
            if (!settings.Contains("frontContent3"))
            {
                settings.Add("frontContent3", "");
            }
            if (!settings.Contains("frontContent4"))
            {
                settings.Add("frontContent4", "");
            }
            if (!settings.Contains("frontContent5"))
            {
                settings.Add("frontContent5", "");
            }
            if (!settings.Contains("frontContent6"))
            {
                settings.Add("frontContent6", "");
            }

            // Only four secondary flags exist, indexes 0 to 3, unlike the seven tile groups.
            if (!settings.Contains("secondary0"))
            {
                settings.Add("secondary0", false);
            }
            if (!settings.Contains("secondary1"))
            {
                settings.Add("secondary1", false);
            }
            if (!settings.Contains("secondary2"))
            {
                settings.Add("secondary2", false);
            }
            if (!settings.Contains("secondary3"))
            {
                settings.Add("secondary3", false);
            }

            // These two edit flags start as false on first launch.
            if (!settings.Contains("firstEdit"))
            {
                settings.Add("firstEdit", false);
            }
            if (!settings.Contains("secondEdit"))
            {
                settings.Add("secondEdit", false);
            }

            // The URL keys run from 1 to 6, with no 0, matching the secondary tile pages. The tile
            // pages index these keys directly and treat an empty string as "no address yet", so
            // this seed sends a new tile to the editor.
            if (!settings.Contains("urlTile1"))
            {
                settings.Add("urlTile1", "");
            }
            if (!settings.Contains("urlTile2"))
            {
                settings.Add("urlTile2", "");
            }
            if (!settings.Contains("urlTile3"))
            {
                settings.Add("urlTile3", "");
            }
            if (!settings.Contains("urlTile4"))
            {
                settings.Add("urlTile4", "");
            }
            if (!settings.Contains("urlTile5"))
            {
                settings.Add("urlTile5", "");
            }
            if (!settings.Contains("urlTile6"))
            {
                settings.Add("urlTile6", "");
            }
        }



        /// <summary>
        /// Throws at once, so no code after a call to Quit runs. The exception then reaches
        /// Application_UnhandledException.
        /// </summary>
        public static void Quit()
        {
            throw new QuitException();
        }


        /// <summary>
        /// Created on the first read of ViewModel and then shared by every page for the life of the
        /// process.
        /// </summary>
        private static MainViewModel viewModel = null;

        public static MainViewModel ViewModel
        {
            get
            {
                if (viewModel == null)
                {
                    viewModel = new MainViewModel();
                }

                return viewModel;
            }
        }

        /// <summary>
        /// Every page reads and writes tile data through this one shared store, under the keys
        /// seeded at launch.
        /// </summary>
        public static System.IO.IsolatedStorage.IsolatedStorageSettings settings = System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings;

        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Reloads view-model data when the app comes back and the data is not already loaded, such
        /// as after a new process is started on resume.
        /// </summary>
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            if (!ViewModel.IsDataLoaded)
            {
                ViewModel.LoadData();
            }
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {   
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }


        /// <summary>
        /// Only breaks into an attached debugger. Without a debugger, the failure is not handled
        /// here.
        /// </summary>
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }


        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // A Quit request returns early without setting Handled, so the exception stays
            // unhandled and the runtime ends the app without a debugger break.
            if (e.ExceptionObject is QuitException)
            {
                return;
            }

            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }


        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // A TransitionFrame is a PhoneApplicationFrame that also supports page transition
            // animations.
            RootFrame = new TransitionFrame();
            // The frame becomes the visible root only after its first navigation, so the splash
            // screen stays up until a page is ready.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

           
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }


        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Assigning RootVisual hands the screen from the splash to the navigated frame.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Unhooked so the root visual is set on the first navigation only.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }



        /// <summary>
        /// Marker type that lets the unhandled-exception handler tell a requested exit apart from a
        /// real error.
        /// </summary>
        class QuitException : Exception
        {
        }
    }
}
