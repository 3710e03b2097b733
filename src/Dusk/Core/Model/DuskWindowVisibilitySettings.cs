using Ixsalin.Core;
using Dusk.Core.VM;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Class to hold window visibility
    /// </summary>
    public class DuskWindowVisibilitySettings : IDuskWindowVisibilitySettings
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public DuskWindowVisibilitySettings()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="about">The about window</param>
        /// <param name="advanced">The advanced window view model</param>
        /// <param name="camera">The camera window view model</param>
        /// <param name="display">The display window view model</param>
        /// <param name="guide">The guide window view model</param>
        /// <param name="save">The save window view model</param>
        /// <param name="guideDisplay">The guider dispaly window view model</param>
        public DuskWindowVisibilitySettings(AboutWindowVM about,
            AdvancedWindowVM advanced,
            CameraWindowVM camera,
            DisplayWindowVM display,
            GuideVM guide,
            SaveWindowVM save,
            DisplayWindowVM guideDisplay
)
        {
            // Each value is read once here; later toggles do not change this object.
            About = new SmartHandler<bool>(about.ShowHideToggle.IsOn.Value);
            Advanced = new SmartHandler<bool>(advanced.ShowHideToggle.IsOn.Value);
            Camera = new SmartHandler<bool>(camera.ShowHideToggle.IsOn.Value);
            Display = new SmartHandler<bool>(display.ShowHideToggle.IsOn.Value);
            GuideDisplay = new SmartHandler<bool>(guideDisplay.ShowHideToggle.IsOn.Value);
            Guide= new SmartHandler<bool>(guide.ShowHideToggle.IsOn.Value);
            Save = new SmartHandler<bool>(save.ShowHideToggle.IsOn.Value);
        }

        #region properties

        /// <summary>
        /// Gets and sets whetehr the about window is visible
        /// </summary>
        public ISetableSmartHandler<bool> About { get; set; }
        /// <summary>
        /// Gets and sets whetehr the advanced window is visible
        /// </summary>
        public ISetableSmartHandler<bool> Advanced { get; set; }
        /// <summary>
        /// Gets and sets whetehr the camera window is visible
        /// </summary>
        public ISetableSmartHandler<bool> Camera { get; set; }
        /// <summary>
        /// Gets and sets whetehr the display window is visible
        /// </summary>
        public ISetableSmartHandler<bool> Display { get; set; }
        /// <summary>
        /// Gets and sets whetehr the guiderdispaly window is visible
        /// </summary>
        public ISetableSmartHandler<bool> GuideDisplay { get; set; }
        /// <summary>
        /// Gets and sets whetehr the guider window is visible
        /// </summary>
        public ISetableSmartHandler<bool> Guide { get; set; }
        /// <summary>
        /// Gets and sets whetehr the save window is visible
        /// </summary>
        public ISetableSmartHandler<bool> Save { get; set; }
        #endregion
    }
}
