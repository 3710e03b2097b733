/*
 * Builds the macOS main page of the app. It creates the timer, INDI client, component factory,
 * core app and view model, then nine separate AppKit windows, each pairing a native NSWindow with
 * a wrapper object driven by one view model. Closing any of these windows is routed to that view
 * model's show/hide toggle. Position helpers store window frames under the app's data directory.
 * After construction the host calls SetCameraWindowParent to attach child windows and settle their
 * visibility, and OnDisappearing shuts down the helpers, settings and app.
 */
using System;
using Xamarin.Forms;
using Ixsalin.Core;
using AppKit;
using CoreGraphics;
using Dusk.Core.Model;
using Dusk.Core.VM;
using Ixsalin.IxsalinXamarin.Mac;
using Ixsalin.Mac;
using Xamarin.Forms.Platform.MacOS;
using Ixsalin.IxsalinXamarin.Mac.IxsalinINDI;
using Ixsalin.Image;

namespace Dusk.DuskXamarin.Mac
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// The core app model; vm wraps it together with the timer and full-screen control and is
        /// the page's binding context.
        /// </summary>
        DuskApp app;
        ITimingHelperManager timing;
        DuskAppVM vm;
        FullScreenControl fullscreen;
        DuskSettings duskSettings;

        /// <summary>
        /// Each native window below is paired with a wrapper of the matching name that supplies its
        /// content view controller and is bound to one view model.
        /// </summary>
        NSWindow nsCameraWindow;
        NSWindow nsGuideWindow;
        NSWindow nsAboutWindow;
        NSWindow nsAdvancedWindow;
        NSWindow nsSaveWindow;
        NSWindow nsMainDisplayWindow;
        NSWindow nsGuideDisplayWindow;
        NSWindow nsGuidePulseWindow;
        NSWindow nsGuideInfoWindow;
        CameraWindow cameraWindow;
        GuideWindow guideWindow;
        AboutWindow aboutWindow;
        AdvancedWindow advancedWindow;
        SaveWindow saveWindow;
        DisplayWindow mainDisplayWindow;
        DisplayWindow guideDisplayWindow;
        GuidePulseWindow guidePulseWindow;
        GuideInfoWindow guideInfoWindow;

        /// <summary>
        /// One helper per saved window, each given the data directory and a name; winPosHelper
        /// tracks the main window passed to the constructor and is built without a name.
        /// </summary>
        WindowPositionHelper winPosHelper;
        WindowPositionHelper aboutPosHelper;
        WindowPositionHelper advancedPosHelper;
        WindowPositionHelper camPosHelper;
        WindowPositionHelper displayPosHelper;
        WindowPositionHelper guideDisplayPosHelper;
        WindowPositionHelper guidePosHelper;
        WindowPositionHelper savePosHelper;
        WindowPositionHelper guidePulsePosHelper;

        /// <summary>
        /// Construction order matters: the factory needs the INDI client, the app needs the
        /// factory, and the view model needs the app, so each must exist before the next is built.
        /// </summary>
        public MainPage(NSWindow nsMainWindow)
        {
            timing = TimingHelperFactoryMac.CreateTimer(1);
            InitMac.Init();

            fullscreen = new FullScreenControl(OnFullScreen, BackFromFullScreen);

            // The same INDI client instance is handed to both the component factory and the camera
            // window.
            IxsalinINDIClient indiClient = new IxsalinINDIClient(timing, "");
            ComponentFactoryMac factory = new ComponentFactoryMac(indiClient);

            app = new DuskApp(timing, IxsalinApplicationType.Mac, OSHelperImageStandard.App, factory, new ButtonImageManagerMac());
            vm = new DuskAppVM(timing, app, fullscreen);
            // Controls created by InitializeComponent inherit vm as their binding context from the
            // page.
            BindingContext = vm;
            timing.Start();
            InitializeComponent();

            // Reused for the guide info settings path and for every position helper.
            string datadir = app.DataDir;

            // Camera window
            NSWindowStyle winStyle = NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable | NSWindowStyle.Titled;
            // CGRect arguments are x, y, width and height in AppKit screen points. The camera
            // window alone is created with defer true, so its window-server resources can be
            // created later, when it is first shown.
            CGRect camRect = new CGRect(500.0f, 200.0f, 850.0f, 580.0f);
            nsCameraWindow = new NSWindow(camRect, winStyle, NSBackingStore.Buffered, defer: true);
            nsCameraWindow.Title = "Camera";
            // Every window starts hidden; later visibility is driven through its view model's
            // ShowHideToggle.
            nsCameraWindow.IsVisible = false;
            cameraWindow = new CameraWindow(vm.CameraWindowVM, nsCameraWindow, indiClient);

            // Guide window
            NSWindowStyle guideStyle = NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable | NSWindowStyle.Titled;
            CGRect guide = new CGRect(0.0f, 700.0f, 800.0f, 600.0f);
            nsGuideWindow = new NSWindow(guide, guideStyle, NSBackingStore.Buffered, defer: false);
            nsGuideWindow.Title = "Guide";
            nsGuideWindow.IsVisible = false;
            guideWindow = new GuideWindow(vm.GuideVM, nsGuideWindow);

            // About window
            NSWindowStyle aboutStyle = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            CGRect about = new CGRect(0.0f, 200.0f, 300.0f, 400.0f);
            nsAboutWindow = new NSWindow(about, aboutStyle, NSBackingStore.Buffered, defer: false);
            nsAboutWindow.Title = "About";
            nsAboutWindow.IsVisible = false;
            aboutWindow = new AboutWindow(vm.AboutWindowVM, nsAboutWindow);

            // Advanced window
            NSWindowStyle advancedStyle = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            CGRect advanced = new CGRect(0.0f, 200.0f, 200.0f, 200.0f);
            nsAdvancedWindow = new NSWindow(advanced, advancedStyle, NSBackingStore.Buffered, defer: false);
            nsAdvancedWindow.Title = "Advanced";
            nsAdvancedWindow.IsVisible = false;
            advancedWindow = new AdvancedWindow(vm.AdvancedWindowVM, nsAdvancedWindow);

            // Save window
            NSWindowStyle saveStyle = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            CGRect save = new CGRect(100.0f, 500.0f, 350.0f, 300.0f);
            nsSaveWindow = new NSWindow(save, saveStyle, NSBackingStore.Buffered, defer: false);
            nsSaveWindow.Title = "Save";
            nsSaveWindow.IsVisible = false;
            saveWindow = new SaveWindow(vm.SaveWindowVM, nsSaveWindow);

            // Main Display Settings
            NSWindowStyle displayStyle = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            CGRect display = new CGRect(100.0f, 500.0f, 500.0f, 450.0f);
            nsMainDisplayWindow = new NSWindow(display, displayStyle, NSBackingStore.Buffered, defer: false);
            nsMainDisplayWindow.Title = "Main Display Settings";
            nsMainDisplayWindow.IsVisible = false;
            mainDisplayWindow = new DisplayWindow(vm.DisplayWindowVM, nsMainDisplayWindow);

            // Guide Display Settings
            NSWindowStyle guideDisplayStyle = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            CGRect guideDisplay = new CGRect(100.0f, 500.0f, 500.0f, 450.0f);
            nsGuideDisplayWindow = new NSWindow(guideDisplay, guideDisplayStyle, NSBackingStore.Buffered, defer: false);
            nsGuideDisplayWindow.Title = "Guide Display Settings";
            nsGuideDisplayWindow.IsVisible = false;
            guideDisplayWindow = new DisplayWindow(vm.GuideDisplayWindowVM, nsGuideDisplayWindow);

            // Guide Pulse
            NSWindowStyle guidePulseStyle = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            CGRect guidePulse = new CGRect(200.0f, 200.0f, 500.0f, 250.0f);
            nsGuidePulseWindow = new NSWindow(guidePulse, guidePulseStyle, NSBackingStore.Buffered, defer: false);
            nsGuidePulseWindow.Title = "Guide Pulse";
            nsGuidePulseWindow.IsVisible = false;
            // The guide pulse and guide info windows take their view models from the camera view
            // model's GuideTab rather than directly from vm.
            guidePulseWindow = new GuidePulseWindow(vm.CameraWindowVM.GuideTab.GuidePulseVM, nsGuidePulseWindow);

            // Guide Info
            NSWindowStyle guideInfoStyle = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            CGRect guideInfo = new CGRect(200.0f, 200.0f, 800.0f, 500.0f);
            nsGuideInfoWindow = new NSWindow(guideInfo, guideInfoStyle, NSBackingStore.Buffered, defer: false);
            nsGuideInfoWindow.Title = "Guide Info";
            nsGuideInfoWindow.IsVisible = false;
            // Besides its view model, guide info gets a name and a settings folder formed by
            // appending "/Settings/" to the data directory.
            guideInfoWindow = new GuideInfoWindow(vm.CameraWindowVM.GuideTab.GuideInfoVM, nsGuideInfoWindow, "guide_info", datadir + "/Settings/");

            // Bind the contents of the windows			
            nsCameraWindow.ContentViewController = cameraWindow.CreateViewController();
            // The frame is applied again after the content controller is set, because assigning a
            // content view controller can resize the window to fit its view.
            nsCameraWindow.SetFrame(camRect, display: true);
            // A close from the title bar performs the view model's toggle, so its show/hide state
            // follows the window; each window below is wired the same way to its own view model.
            nsCameraWindow.WillClose += (sender, e) => { vm.CameraWindowVM.ShowHideToggle.Toggle.Perform(); };

            nsGuideWindow.ContentViewController = guideWindow.CreateViewController();
            nsGuideWindow.SetFrame(guide, display: true);
            nsGuideWindow.WillClose += (sender, e) => { vm.GuideVM.ShowHideToggle.Toggle.Perform(); };

            nsAboutWindow.ContentViewController = aboutWindow.CreateViewController();
            nsAboutWindow.SetFrame(about, display: true);
            nsAboutWindow.WillClose += (sender, e) => { vm.AboutWindowVM.ShowHideToggle.Toggle.Perform(); };

            nsAdvancedWindow.ContentViewController = advancedWindow.CreateViewController();
            nsAdvancedWindow.SetFrame(advanced, display: true);
            nsAdvancedWindow.WillClose += (sender, e) => { vm.AdvancedWindowVM.ShowHideToggle.Toggle.Perform(); };

            nsSaveWindow.ContentViewController = saveWindow.CreateViewController();
            nsSaveWindow.SetFrame(save, display: true);
            nsSaveWindow.WillClose += (sender, e) => { vm.SaveWindowVM.ShowHideToggle.Toggle.Perform(); };

            nsMainDisplayWindow.ContentViewController = mainDisplayWindow.CreateViewController();
            nsMainDisplayWindow.SetFrame(display, display: true);
            nsMainDisplayWindow.WillClose += (sender, e) => { vm.DisplayWindowVM.ShowHideToggle.Toggle.Perform(); };

            nsGuideDisplayWindow.ContentViewController = guideDisplayWindow.CreateViewController();
            nsGuideDisplayWindow.SetFrame(guideDisplay, display: true);
            nsGuideDisplayWindow.WillClose += (sender, e) => { vm.GuideDisplayWindowVM.ShowHideToggle.Toggle.Perform(); };

            nsGuidePulseWindow.ContentViewController = guidePulseWindow.CreateViewController();
            nsGuidePulseWindow.SetFrame(guidePulse, display: true);
            nsGuidePulseWindow.WillClose += (sender, e) => { vm.CameraWindowVM.GuideTab.GuidePulseVM.ShowHideToggle.Toggle.Perform(); };

            nsGuideInfoWindow.ContentViewController = guideInfoWindow.CreateViewController();
            nsGuideInfoWindow.SetFrame(guideInfo, display: true);
            nsGuideInfoWindow.WillClose += (sender, e) => { vm.CameraWindowVM.GuideTab.GuideInfoVM.ShowHideToggle.Toggle.Perform(); };

            // Restore the last position
            winPosHelper = new WindowPositionHelper(datadir, nsMainWindow); // Window position helper
            // These helpers are created after the SetFrame calls above, so any frame a helper
            // applies replaces the default rectangles. The guide info window gets no position
            // helper.
            aboutPosHelper = new WindowPositionHelper(datadir, nsAboutWindow, "about");
            advancedPosHelper = new WindowPositionHelper(datadir, nsAdvancedWindow, "advanced");
            camPosHelper = new WindowPositionHelper(datadir, nsCameraWindow, "camera");
            displayPosHelper = new WindowPositionHelper(datadir, nsMainDisplayWindow, "display");
            guideDisplayPosHelper = new WindowPositionHelper(datadir, nsGuideDisplayWindow, "guide_display");
            guidePosHelper = new WindowPositionHelper(datadir, nsGuideWindow, "guide");
            savePosHelper = new WindowPositionHelper(datadir, nsSaveWindow, "save");
            guidePulsePosHelper = new WindowPositionHelper(datadir, nsGuidePulseWindow, "guide_pulse");

            // Keeps the camera window's current position but forces its size back to camRect, 850
            // by 580, and skips the redraw since the window is still hidden.
            nsCameraWindow.SetFrame(new CGRect(nsCameraWindow.Frame.Left, nsCameraWindow.Frame.Top, camRect.Width, camRect.Height), display: false);

            // Hands controls named in the XAML to the image control and histogram viewer, which
            // need them after InitializeComponent has created them.
            MainImageControl.histGrid = HistGrid;
            HistViewer.histControlView = HistControlView;

            // Settings use the directory returned by Tools.GetDataDir for the app name, and
            // receive the app plus seven window view models: about, advanced, camera, display,
            // guide, save and guide display.
            duskSettings = new DuskSettings(Tools.GetDataDir(app.AppName, true), app,
                vm.AboutWindowVM,
                vm.AdvancedWindowVM,
                vm.CameraWindowVM,
                vm.DisplayWindowVM,
                vm.GuideVM,
                vm.SaveWindowVM,
                vm.GuideDisplayWindowVM);

            // Pressing the recentre button calls MainImageControl.OnResize through a SmartAction.
            RecentreButton.Source = "centre_up.png";
            RecentreButton.Action = new SmartAction(MainImageControl.OnResize);
            MainImageControl.buttonFrame = ButtonFrame;
        }

        /// <summary>
        /// Exposes the XAML histogram grid to code outside the page.
        /// </summary>
        public Xamarin.Forms.Grid HistogramGrid
        {
            get { return HistGrid; }
        }

        /// <summary>
        /// Must run after construction, once the host main window exists. Seven windows are
        /// attached with ordering Above, so they stay above the parent and move with it. The guide
        /// pulse and guide info windows are not attached here, but their toggles are still
        /// performed below.
        /// </summary>
        public void SetCameraWindowParent(NSWindow window)
        {
            window.AddChildWindow(nsCameraWindow, NSWindowOrderingMode.Above);
            window.AddChildWindow(nsGuideWindow, NSWindowOrderingMode.Above);
            window.AddChildWindow(nsAboutWindow, NSWindowOrderingMode.Above);
            window.AddChildWindow(nsAdvancedWindow, NSWindowOrderingMode.Above);
            window.AddChildWindow(nsMainDisplayWindow, NSWindowOrderingMode.Above);
            window.AddChildWindow(nsGuideDisplayWindow, NSWindowOrderingMode.Above);
            window.AddChildWindow(nsSaveWindow, NSWindowOrderingMode.Above);

            // To get all the windows to display correctly on startup do a toggle twice
            vm.GuideVM.ShowHideToggle.Toggle.Perform();
            // Each view model's toggle is performed twice in a row; the same pairing follows for
            // all nine view models.
            vm.GuideVM.ShowHideToggle.Toggle.Perform();

            vm.AboutWindowVM.ShowHideToggle.Toggle.Perform();
            vm.AboutWindowVM.ShowHideToggle.Toggle.Perform();

            vm.AdvancedWindowVM.ShowHideToggle.Toggle.Perform();
            vm.AdvancedWindowVM.ShowHideToggle.Toggle.Perform();

            vm.DisplayWindowVM.ShowHideToggle.Toggle.Perform();
            vm.DisplayWindowVM.ShowHideToggle.Toggle.Perform();

            vm.GuideDisplayWindowVM.ShowHideToggle.Toggle.Perform();
            vm.GuideDisplayWindowVM.ShowHideToggle.Toggle.Perform();

            vm.SaveWindowVM.ShowHideToggle.Toggle.Perform();
            vm.SaveWindowVM.ShowHideToggle.Toggle.Perform();

            vm.CameraWindowVM.ShowHideToggle.Toggle.Perform();
            vm.CameraWindowVM.ShowHideToggle.Toggle.Perform();

            vm.CameraWindowVM.GuideTab.GuidePulseVM.ShowHideToggle.Toggle.Perform();
            vm.CameraWindowVM.GuideTab.GuidePulseVM.ShowHideToggle.Toggle.Perform();

            vm.CameraWindowVM.GuideTab.GuideInfoVM.ShowHideToggle.Toggle.Perform();
            vm.CameraWindowVM.GuideTab.GuideInfoVM.ShowHideToggle.Toggle.Perform();
        }

        private void OnFullScreen()
        {
        }

        private void BackFromFullScreen()
        {
        }

        /// <summary>
        /// Shutdown runs in a fixed order: the window position helpers first, then the settings,
        /// then the app itself, which was the source of every view model the helpers and settings
        /// were built from.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            winPosHelper.Shutdown();
            aboutPosHelper.Shutdown();
            advancedPosHelper.Shutdown();
            camPosHelper.Shutdown();
            displayPosHelper.Shutdown();
            guideDisplayPosHelper.Shutdown();
            guidePosHelper.Shutdown();
            savePosHelper.Shutdown();
            duskSettings.Shutdown();
            app.Shutdown();
        }
    }
}
