using AppKit;
using CoreGraphics;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Dusk.DuskXamarin.Mac
{
    /// <summary>
    /// The app delegate: makes the main window, then on launch starts Forms, loads the application
    /// and puts the main page in the main window.
    /// </summary>
    [Register("AppDelegate")]
    public class AppDelegate : FormsApplicationDelegate
    {
        readonly Window10 mainWindow;

        public AppDelegate()
        {
            NSWindowStyle style = NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable | NSWindowStyle.Titled;
            CGRect rect = new CGRect(200.0f, 200.0f, 1024.0f, 768.0f);
            mainWindow = new Window10(rect, style, NSBackingStore.Buffered, false);
            mainWindow.Title = "Dusk";
        }

        public override NSWindow MainWindow
        {
            get { return mainWindow; }
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
            Forms.Init();
            // The application comes first: the main page's XAML takes its colours and styles from
            // the application's resources.
            var app = new App();
            var mainPage = new MainPage(mainWindow);
            app.MainPage = mainPage;
            LoadApplication(app);
            mainPage.SetCameraWindowParent(mainWindow);
            base.DidFinishLaunching(notification);
        }
    }
}
