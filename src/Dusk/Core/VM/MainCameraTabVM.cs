/*
 * Gathers the main imager's controls for the main camera tab. These are its image start/stop and
 * auto-save toggles, a loop toggle over the exposure mode, and child view models for exposure,
 * filter wheel, subframe, cooling and auto-saving. Each child is built from the matching part of
 * the imager.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using static Dusk.Core.Model.PremadeStrings;


namespace Dusk.Core.VM
{
    public class MainCameraTabVM : VMBaseCore
    {
        public MainCameraTabVM(ITimingHelper timing, IImager mainImager) : base(null)
        {
            TakeImage = mainImager.Camera.StartStopImage;

            // The first action sets the camera to LiveStream and the second sets it back to
            // SingleImage. Both labels are empty.
            LoopExposure =
                new SmartToggle(() => { mainImager.Camera.ExposureMode.Value = CameraExposureMode.LiveStream; },
                                string.Empty,
                                () => { mainImager.Camera.ExposureMode.Value = CameraExposureMode.SingleImage; },
                                string.Empty);

            AutoSave = mainImager.AutoSaver.AutoSave;
            
            ExposureSettings = new ExposureSettingsVM(mainImager.Camera, true, true, true, false, false);
            FilterWheel = new FilterWheelVM(mainImager.FilterWheel);
            Subframe = new SubframeVM(mainImager.Camera.Subframe);
            Cooling = new CoolingControlVM(mainImager.Camera.CoolingControl, mainImager.Camera.CameraSpecificOptions);
            ImageAutoSaver = new ImageAutoSaverVM(mainImager.AutoSaver, false);
        }

        public ISmartToggle TakeImage { get; }
        public ISmartToggle LoopExposure { get; }
        public ISmartToggle AutoSave { get; }

        public ExposureSettingsVM ExposureSettings { get; }
        public FilterWheelVM FilterWheel { get; }
        public SubframeVM Subframe { get; }
        public CoolingControlVM Cooling { get; }
        public ImageAutoSaverVM ImageAutoSaver { get; }
    }
}
