using Ixsalin.Core;
using Dusk.Core.VM;
using Ixsalin.Image;
using System.IO;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Dusk app settings
    /// </summary>
    public class DuskSettings : BaseListener
    {
        string saveFile;
        AboutWindowVM about;
        AdvancedWindowVM advanced;
        CameraWindowVM camera;
        DisplayWindowVM display;
        DisplayWindowVM guideDisplay;
        GuideVM guide;
        SaveWindowVM save;

        /// <summary>
        /// Dusk application settings that can be changed by the user
        /// </summary>
        /// <param name="dataDir">The data directory to use</param>
        /// <param name="app">The dusk app</param>
        /// <param name="about">The about window</param>
        /// <param name="advanced">The advanced window view model</param>
        /// <param name="camera">The camera window view model</param>
        /// <param name="display">The display window view model</param>
        /// <param name="guide">The guide window view model</param>
        /// <param name="save">The save window view model</param>
        /// <param name="guideDisplay">The guider dispaly window view model</param>
        public DuskSettings(string dataDir, DuskApp app, AboutWindowVM about,
            AdvancedWindowVM advanced,
            CameraWindowVM camera,
            DisplayWindowVM display,
            GuideVM guide,
            SaveWindowVM save,
            DisplayWindowVM guideDisplay
         )
        {
            // For example, a data directory of "/data" gives "/data/Settings/duskSettings.txt".
            saveFile = Path.Combine(dataDir, "Settings", "duskSettings.txt");

            this.about = about;
            this.advanced = advanced;
            this.camera = camera;
            this.display = display;
            this.guideDisplay = guideDisplay;
            this.guide = guide;
            this.save = save;

            IImager mImager = app.EquipmentManager.MainImager;
            IImager gImager = app.EquipmentManager.GuideImager;
            
            this.ImageSettings = mImager.ImageSettings;
            this.AdvancedSettings = app.AdvancedSettings;
            this.ImageControlSettings = mImager.ImageControlSettings;
            this.GuideImageControlSettings = gImager.ImageControlSettings;
            this.ExposureSettings = mImager.ExposureSettings;
            this.GuideExposureSettings = gImager.ExposureSettings;
            this.MainAutoFocuser = mImager.AutoFocuser;
            this.GuideAutoFocuser = gImager.AutoFocuser;            
            this.SaveSettings = app.ImageSaver;
            // This first snapshot is replaced by the one read from the file in Load, then taken
            // again on Save.
            this.DuskWindowVisibilitySettings = new DuskWindowVisibilitySettings(about, advanced, camera, display, guide, save, guideDisplay);
            

            // Load runs last, so every property it fills from the file already exists.
            Load();
        }

        void Load()
        {
            // If the file cannot be read, only the camera window is shown, so the first start
            // still opens a usable window.
            if (!XMLHelper.ReadFromXML(saveFile, this))
            {
                camera.SetIsVisible(true);
                return;
            }
            about.SetIsVisible(DuskWindowVisibilitySettings.About.Value);
            advanced.SetIsVisible(DuskWindowVisibilitySettings.Advanced.Value);
            camera.SetIsVisible(DuskWindowVisibilitySettings.Camera.Value);
            display.SetIsVisible(DuskWindowVisibilitySettings.Display.Value);
            guideDisplay.SetIsVisible(DuskWindowVisibilitySettings.GuideDisplay.Value);
            guide.SetIsVisible(DuskWindowVisibilitySettings.Guide.Value);
            save.SetIsVisible(DuskWindowVisibilitySettings.Save.Value);
        }

        /// <summary>
        /// Perfroms shutdown operations
        /// </summary>
        protected override void DoShutdown()
        {
            // Shutdown saves, so the window visibility is written as it was at exit.
            Save();
        }

        /// <summary>
        /// Forces a save of all the settings
        /// </summary>
        void Save()
        {
            // A new snapshot is taken first, so the visibility written out is the current one and
            // not the one loaded at start.
            this.DuskWindowVisibilitySettings = new DuskWindowVisibilitySettings(about, advanced, camera, display, guide, save, guideDisplay);
            XMLHelper.SaveToXML<DuskSettings>(saveFile, this);
        }

        /// <summary>
        /// Gets the image settings
        /// </summary>
        public IImageSettingsDetails ImageSettings { get; }

        /// <summary>
        /// Gets the advanced settings
        /// </summary>
        public IAdvancedSettings AdvancedSettings { get; }

        /// <summary>
        /// Gets the image control settings
        /// </summary>
        public IImageControlSettings ImageControlSettings { get; }

        /// <summary>
        /// Gets the guide image control settings
        /// </summary>
        public IImageControlSettings GuideImageControlSettings { get; }

        /// <summary>
        /// Gets the exposure settings
        /// </summary>
        public IExposureSettings ExposureSettings { get; }

        /// <summary>
        /// Gets the guide exposure settings
        /// </summary>
        public IExposureSettings GuideExposureSettings { get; }

        /// <summary>
        /// Gets the main auto focus settings
        /// </summary>
        public IAutoFocusSettings MainAutoFocuser { get; }

        /// <summary>
        /// Gets the guide auto focus settings
        /// </summary>
        public IAutoFocusSettings GuideAutoFocuser { get; }

        /// <summary>
        /// Gets the image saver settings
        /// </summary>
        public IImageSaver SaveSettings { get; }

        /// <summary>
        /// Gets the window visibility
        /// </summary>
        public IDuskWindowVisibilitySettings DuskWindowVisibilitySettings { get; set; }
    }
}
