using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Control;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Represents the Dusk app
    /// </summary>
    public class DuskApp : StandardApp, IDuskApp
    {
        readonly IArtemisDLL dll;
        AutoSaverBase autoSaver;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="timing">Timing</param>
        /// <param name="type">The type of this application</param>
        /// <param name="osHelper">The os helper</param>
        /// <param name="componentFactory">The component factory</param>
        /// <param name="imageManager">The image manager</param>
        public DuskApp(ITimingHelper timing, IxsalinApplicationType type, IOSHelperImage osHelper, IComponentFactory componentFactory, IButtonImageManager imageManager)
            : base("Dusk", type, timing, Company.Ixsalin)
        {
            // These defaults are static and must be set before the equipment manager builds any
            // histograms or stretchers.
            PixelHistogram.DefaultBucketSize = 32;
            // BlackLevelDefault is set to 16 here and set to 0 again further down, before the
            // image saver is created. Objects built between the two lines see 16.
            PixelStretcher.BlackLevelDefault = 16;

            InitDebug();
            DebugReporter.WriteMessage("Hello From Dusk");
            // The camera library handle is kept for the app's lifetime and shut down in
            // DoShutdown.
            dll = Ixsalin.Core.ArtemisDLL.Direct;
            APIVersion = new SmartHandlerHolder<int>(dll.APIVersion);
            DLLVersion = new SmartHandlerHolder<int>(dll.DLLVersion);
            DuskVersion = new SmartHandler<string>(Tools.GetApplicationVersionDescription());

            EquipmentManager = this.AddChild<EquipmentManager>(new Ixsalin.Image.EquipmentManager(timing, DataDir, SettingsDir, AppName, dll, componentFactory, osHelper, MemoryMappedFileFactory));
            IImager mainImager = EquipmentManager.MainImager;
            IImager guideImager = EquipmentManager.GuideImager;
            
            this.HistSettings = new HistogramSettings();
            this.GuideHistSettings = new HistogramSettings();
            this.AdvancedSettings = new AdvancedSettings(this.EquipmentManager.Settings, mainImager.Sequencer);
            // This is added as a child, like the equipment manager and the image saver.
            this.HiddenSettings = this.AddChild<DuskHiddenSettings>(new DuskHiddenSettings(SettingsDir, EquipmentManager.GuideCameraManager.CameraManager));

            // The auto saver is stored in a field but nothing here reads it.
            autoSaver = new AutoSaverBase();
            
            PixelStretcher.BlackLevelDefault = 0;
            this.ImageSaver = this.AddChild<Ixsalin.Image.ImageSaver>(new ImageSaver(this.AppName, DataDir, mainImager.ImageFilter, MemoryMappedFileFactory));
            this.ImageHistogramControl = new ImageHistogramViewerControl(mainImager.ImageFilter);
            this.GuideImageHistogramControl = new ImageHistogramViewerControl(guideImager.ImageFilter);
            
            this.ButtonImageManager = imageManager;
            DebugReporter.WriteMessage("End of Dusk app ctor.");
        }

        /// <summary>
        /// Perfroms app shutdown
        /// </summary>
        protected override void DoShutdown()
        {
            // The base shutdown runs first, so children can finish while the library is still
            // loaded. Only after that is the library itself shut down.
            base.DoShutdown();
            dll.Shutdown();
        }

        #region properties

        /// <summary>
        /// Gets the api version as a smart handler
        /// </summary>
        public ISmartHandler<int> APIVersion { get; private set; }

        /// <summary>
        /// Gets the dll version as a smart handler
        /// </summary>
        public ISmartHandler<int> DLLVersion { get; private set; }

        /// <summary>
        /// Gets the Dusk version as a smart handler
        /// </summary>
        public ISmartHandler<string> DuskVersion { get; private set; }

        /// <summary>
        /// Gets the equipment maanager
        /// </summary>
        public IEquipmentManager EquipmentManager { get; }

        /// <summary>
        /// Gets the image histogram control
        /// </summary>
        public IImageHistogramViewerControl ImageHistogramControl { get; }

        /// <summary>
        /// Gets the image histogram control for the guider
        /// </summary>
        public IImageHistogramViewerControl GuideImageHistogramControl { get; }

        /// <summary>
        /// Gets the image saver
        /// </summary>
        public IImageSaver ImageSaver { get; }

        /// <summary>
        /// Gets the advanced settings
        /// </summary>
        public IAdvancedSettings AdvancedSettings { get; }

        /// <summary>
        /// Gets the histogram settings
        /// </summary>
        public IHistogramSettings HistSettings { get; }

        /// <summary>
        /// Gets the guide histogram settings
        /// </summary>
        public IHistogramSettings GuideHistSettings { get; }

        /// <summary>
        /// Gets the hidden settings
        /// </summary>
        public IDuskHiddenSettings HiddenSettings { get; }

        /// <summary>
        /// Gets the button image manager
        /// </summary>
        public IButtonImageManager ButtonImageManager { get; }

        #endregion
    }
}
