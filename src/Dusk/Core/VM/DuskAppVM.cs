using System;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Dusk.Core.Model;
using Ixsalin.Image;
using Ixsalin.Image.Control;
using System.Linq.Expressions;


namespace Dusk.Core.VM
{
    /// <summary>
    /// Implementation of the Dusk App view model
    /// </summary>
    public class DuskAppVM : StandardAppVM
    {
        /// <summary>
        /// The exposure and download fields are changed only through UpdateStruct and UpdateString,
        /// which keep them in step with the change notifications for ExposurePercent and
        /// DownloadPercent.
        /// </summary>
        readonly IDuskApp app;
        SmartHandler<ImageControlMouseMode> lmbMode;
        SmartHandler<ImageControlMouseMode> rmbMode;
        FullScreenControl fullScreenControl;
        IImageFilter mainImageFilter;
        double exposurePercent;
        string downloadPercent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="timing">Timing</param>
        /// <param name="app">The app instance to use</param>
        /// <param name="fullScreenControl">The full screen control to use</param>
        public DuskAppVM(ITimingHelper timing, IDuskApp app,
            FullScreenControl fullScreenControl)
            : base(timing, app)
        {
            this.app = app;
            DebugReporter.WriteMessage("Start of Dusk app vm ctor.");

            // The main and guide imagers each get their own subframe, filter wheel, display and
            // histogram view models, and are never swapped.
            IImager mImager = app.EquipmentManager.MainImager;
            IImager gImager = app.EquipmentManager.GuideImager;
            
            Camera = mImager.Camera;
            mainImageFilter = mImager.ImageFilter;

            MainSubFrameVM = new SubframeVM(mImager.Camera.Subframe);
            GuideSubFrameVM = new SubframeVM(gImager.Camera.Subframe);

            this.AboutWindowVM = new AboutWindowVM(app);
            this.AdvancedWindowVM = new AdvancedWindowVM(app.AdvancedSettings);
            // The guide display and the guide subframe must exist before GuideVM, which is given
            // both; CameraWindowVM comes last because it takes most of the view models built
            // above.
            GuideDisplayWindowVM = new DisplayWindowVM("Guide Display", gImager, gImager.ImageSettings, gImager.ImageFilter, app.GuideHistSettings, app.ButtonImageManager, "Guide Display");
            this.GuideVM = new GuideVM(gImager, app.GuideImageHistogramControl, app.GuideHistSettings, GuideSubFrameVM, GuideDisplayWindowVM);
            MainFWVM = new FWVM(mImager.FilterWheel, null);
            GuideFWVM = new FWVM(gImager.FilterWheel, null);
            ImageHistogram = mImager.ImageHistogram;
            this.DisplayWindowVM = new DisplayWindowVM(string.Empty, mImager, mImager.ImageSettings, mainImageFilter, app.HistSettings, app.ButtonImageManager, "Display");
            this.SaveWindowVM = new SaveWindowVM(app.ImageSaver);
            this.SequencerTabVM = new SequencerTabVM(mImager.SequenceManager, mImager.Sequencer);
            this.CameraWindowVM = new
                CameraWindowVM(timing, app, GuideVM, GuideDisplayWindowVM, MainFWVM, GuideFWVM, MainSubFrameVM,
                GuideSubFrameVM, SequencerTabVM);
            HiddenSettingsVM = new DuskHiddenSettingsVM(app.HiddenSettings);

            ImageHistogramViewerControl = app.ImageHistogramControl;
            // Of the view models built here, only the histogram viewer is added as a child.
            this.ImageHistogramViewerControlVM = this.AddChild(new ImageHistogramViewerControlVM(ImageHistogramViewerControl));

            /* and some other handlers */
            lmbMode = this.CreateSmartHandler(ImageControlMouseMode.Drag, Tools.GetPropertyName(() => this.LMBMode));
            rmbMode = this.CreateSmartHandler(ImageControlMouseMode.SubFrame, Tools.GetPropertyName(() => this.RMBMode));
            this.fullScreenControl = fullScreenControl;

            /* and some callback for when the showpixels value changes */
            AddFireChange(DisplayWindowVM.ShowPixelValue, () => ShowPixelValue);

            /* add a callback to listen for exposure ending, so that we can reset the exposure percentage */
            AddListen(Camera.ExposureEndTime, new System.Action(this.UpdateExposureInfo), false);

            // The starting value is 0 so the progress bar shows empty until the first update.
            exposurePercent = 0;
            AddListen(Camera.Status, new System.Action(this.UpdateExposureInfo), false);
            AddRepeat(new System.Action(this.Cycle), "DuskVM-Cycle");

            DebugReporter.WriteMessage("End of Dusk app vm ctor.");
        }

        void Cycle()
        {
            UpdateExposureInfo();
        }

        /// <summary>
        /// Only the branch for the current state is updated. While an image is being taken the
        /// download text keeps its last value, and while downloading the exposure value is left
        /// where it was.
        /// </summary>
        void UpdateExposureInfo()
        {
            switch (Camera.Status.Value)
            {
                case CameraStatus.NotConnected:
                case CameraStatus.Standby:
                    this.UpdateStruct(ref exposurePercent, 0, nameof(ExposurePercent));
                    UpdateString(ref downloadPercent, "Standby", nameof(DownloadPercent));
                    break;
                case CameraStatus.TakingImage:
                    this.UpdateStruct(ref exposurePercent, Camera.ExposurePercent(), nameof(ExposurePercent));
                    break;
                case CameraStatus.DownloadingImage:
                    int perc = Camera.DownloadPercent.Value;
                    // A download percentage of 0 or below shows plain "Downloading", so an early 0
                    // never shows as "Downloading 0%".
                    UpdateString(ref downloadPercent, perc > 0 ? string.Format("Downloading {0}%", perc) : "Downloading", nameof(DownloadPercent));
                    break;
            }
        }

        /// <summary>
        /// This shows an empty string outside a download, where UpdateExposureInfo shows "Standby".
        /// </summary>
        void UpdateDownloadInfo()
        {
            if (Camera.Status.Value == CameraStatus.DownloadingImage)
            {
                int perc = Camera.DownloadPercent.Value;
                UpdateString(ref downloadPercent, perc > 0 ? string.Format("Downloading {0}%", perc) : "Downloading", nameof(DownloadPercent));
            }
            else
            {
                UpdateString(ref downloadPercent, string.Empty, nameof(DownloadPercent));
            }
        }

        #region Binding properties

        /// <summary>
        /// Gets the main image left mouse button mode
        /// </summary>
        public ImageControlMouseMode LMBMode
        {
            get { return (ImageControlMouseMode)lmbMode; }
        }

        /// <summary>
        /// Gets the main image right mouse button mode
        /// </summary>
        public ImageControlMouseMode RMBMode
        {
            get { return (ImageControlMouseMode)rmbMode; }
        }

        /// <summary>
        /// Gets the main image
        /// </summary>
        public IImageFilter MainImageFilter
        {
            get { return mainImageFilter; }
        }

        /// <summary>
        /// Gets the main image control settings
        /// </summary>
        public IImageControlSettings MainImageControlSettings
        {
            get { return app.EquipmentManager.MainImager.ImageControlSettings; }
        }

        /// <summary>
        /// Gets the full screen control
        /// </summary>
        public IFullScreenControl FullScreenControl
        {
            get { return fullScreenControl; }
        }

        /// <summary>
        /// Gets the camera
        /// </summary>
        public ICamera2 Camera { get; }
        /// <summary>
        /// Gets the cameras window view model
        /// </summary>
        public CameraWindowVM CameraWindowVM { get; }
        /// <summary>
        /// Gets the about window view model
        /// </summary>
        public AboutWindowVM AboutWindowVM { get; }
        /// <summary>
        /// Gets the advanced window view model
        /// </summary>
        public AdvancedWindowVM AdvancedWindowVM { get; }
        /// <summary>
        /// Gets the display window view model
        /// </summary>
        public DisplayWindowVM DisplayWindowVM { get; }
        /// <summary>
        /// Gets the guide display window view model
        /// </summary>
        public DisplayWindowVM GuideDisplayWindowVM { get; }
        /// <summary>
        /// Gets the guide window view model
        /// </summary>
        public GuideVM GuideVM { get; }
        /// <summary>
        /// Gets the save window view model
        /// </summary>
        public SaveWindowVM SaveWindowVM { get; }
        /// <summary>
        /// Gets the sequencer tab view model
        /// </summary>
        public SequencerTabVM SequencerTabVM { get; }
        /// <summary>
        /// Gets the main filter wheel view model
        /// </summary>
        public FWVM MainFWVM { get; }
        /// <summary>
        /// Gets the guider filter wheel view model
        /// </summary>
        public FWVM GuideFWVM { get; }
        /// <summary>
        /// Gets the hidden settings view model
        /// </summary>
        public DuskHiddenSettingsVM HiddenSettingsVM { get; }
        /// <summary>
        /// Gets the exposure progress percentage
        /// </summary>
        public double ExposurePercent
        {
            // The stored value is scaled from 0 to 100 down to 0 to 1, so 45 comes out as 0.45.
            get { return exposurePercent / 100.0; }
            private set
            {
                exposurePercent = value;
            }
        }
        /// <summary>
        /// Gets the download percentage
        /// </summary>
        public string DownloadPercent
        {
            get { return downloadPercent; }
            private set { downloadPercent = value; }
        }
        /// <summary>
        /// Gets a flag showing whether the pixel value should be displayed on the display
        /// </summary>
        public bool ShowPixelValue
        {
            get { return DisplayWindowVM.ShowPixelValue.Value; }
        }
        /// <summary>
        /// Gets the image histogram
        /// </summary>
        public IImageHistogram ImageHistogram { get; }

        /// <summary>
        /// Gets the image histogram view model
        /// </summary>
        public ImageHistogramViewerControlVM ImageHistogramViewerControlVM { get; }

        /// <summary>
        /// Gets the view model of the histogram control to use
        /// </summary>
        public IImageHistogramViewerControl ImageHistogramViewerControl { get; }
        /// <summary>
        /// Gets the view model of the main subframe to use
        /// </summary>
        public SubframeVM MainSubFrameVM { get; }
        /// <summary>
        /// Gets the view model of the guider subframe to use
        /// </summary>
        public SubframeVM GuideSubFrameVM { get; }
        #endregion
    }
}
