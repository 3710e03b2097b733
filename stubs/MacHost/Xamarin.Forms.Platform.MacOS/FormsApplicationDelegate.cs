// Stand-in for Xamarin.Forms.Platform.MacOS.FormsApplicationDelegate (needs Xamarin.Mac): the app
// delegate base of a Xamarin.Forms program on macOS. It shows the application's MainPage in
// MainWindow when launching finishes, and makes it disappear when the program quits.
using System;
using System.ComponentModel;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Platform.MacOS
{
    public abstract class FormsApplicationDelegate : NSApplicationDelegate
    {
        Application application;

        public abstract NSWindow MainWindow { get; }

        /// <summary>
        /// Makes <paramref name="application"/> the current one; its MainPage is shown when
        /// DidFinishLaunching runs.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            Application.SetCurrentApplication(application);
            this.application = application;
            application.PropertyChanged += OnApplicationPropertyChanged;
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
            if (MainWindow == null)
            {
                throw new InvalidOperationException("Please provide a main window in your app");
            }

            if (application == null)
            {
                throw new InvalidOperationException("You MUST invoke LoadApplication () before calling base.DidFinishLaunching ()");
            }

            UpdateMainPage();
            MainWindow.MakeKeyAndOrderFront(NSApplication.SharedApplication);
            application.SendStart();
        }

        public override void WillTerminate(NSNotification notification)
        {
            application?.MainPage?.SendDisappearing();
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage) && MainWindow != null)
            {
                UpdateMainPage();
            }
        }

        void UpdateMainPage()
        {
            if (application.MainPage != null)
            {
                MainWindow.ContentViewController = application.MainPage.CreateViewController();
            }
        }
    }
}
