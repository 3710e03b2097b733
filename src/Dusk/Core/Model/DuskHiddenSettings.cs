using Ixsalin.Core;
using System.Linq;
using System.IO;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Represents hidden settings for Dusk
    /// </summary>
    public class DuskHiddenSettings : BaseListener, IDuskHiddenSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settingsDir">The settings dir to use</param>
        /// <param name="deviceManagerCamera">The camera device manager</param>
        public DuskHiddenSettings(string settingsDir, IDeviceManagerCamera deviceManagerCamera)
        {
            // Both handlers belong to the camera device manager, so edits in the hidden settings
            // window change the mock guide camera directly.
            AllowMockGuideCamera = deviceManagerCamera.AllowMockGuider;
            MockGuideCameraImageFile = deviceManagerCamera.MockCameraImage;
            // The handlers must be assigned before the save file is added, so they exist when it
            // is registered.
            AddSaveFile(Path.Combine(settingsDir, "DuskHiddenSettings.txt"), true);
        }
        
        #region IDuskHiddenSettings members

        /// <summary>
        /// Gets whether a mock guide camera is allowed
        /// This camera, is just for testing - lets you take an image
        /// from file.
        /// </summary>
        public ISetableSmartHandler<bool> AllowMockGuideCamera { get; }

        /// <summary>
        /// Gets the mock image file name
        /// </summary>
        public ISetableSmartHandler<string> MockGuideCameraImageFile { get; }
        #endregion
    }
}
