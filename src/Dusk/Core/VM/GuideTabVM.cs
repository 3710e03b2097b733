/*
 * Gathers what the guide camera tab needs from the guide imager: the autoguider's image, calibrate
 * and guide start/stop toggles, show/hide toggles of the guide-related windows, and child view
 * models for exposure, subframe, cooling, filter wheel, guide info and guide pulses. The
 * autoguider's own settings go into a settings editor, whose Dither setting is enabled only after
 * calibration has completed. Connection state and calibration progress are forwarded as view
 * properties.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class GuideTabVM : VMBaseCore
    {
        private IImager imager;
        private IAutoGuider autoGuider;

        public GuideTabVM(IImager imager, GuideVM guideVM, DisplayWindowVM guideDisplayVM) : base(null)
        {
            this.imager = imager;
            this.autoGuider = imager.AutoGuider;

            this.TakeImage = autoGuider.TakeFullImageStartStop;
            this.Calibrate = autoGuider.CalibrateStartStop;
            this.AutoGuide = autoGuider.AutoGuideStartStop;
            this.GuideInfoVM = new GuideInfoVM(autoGuider);
            this.GuidePulseVM = new GuidePulseVM(autoGuider);
            this.ShowGuideWindow = guideVM.ShowHideToggle;
            this.ShowGuideDisplaySettings = guideDisplayVM.ShowHideToggle;
            this.ShowGuideInfo = this.GuideInfoVM.ShowHideToggle;
            this.ShowGuidePulse = this.GuidePulseVM.ShowHideToggle;

            // Seeded with the current HasCalibrated value, so the Dither setting has the correct
            // enabled state before the first change arrives. After that it mirrors every later
            // change.
            var canEnableDither = new SmartHandler<bool>(autoGuider.CalibrationInfo.HasCalibrated.Value);
            this.AddListen(autoGuider.CalibrationInfo.HasCalibrated, a => canEnableDither.Value = a);

            this.Settings = new SettingsEditor(autoGuider, true);
            this.Settings.SetVisibilityFunction(() => autoGuider.ManualPulseMS);

            // The setting is identified by the name taken from the Dither property expression.
            this.Settings.SetEnabledFunction(Tools.GetPropertyName(() => autoGuider.Dither), canEnableDither);

            this.ExposureSettings = new ExposureSettingsVM(imager.Camera, true, true, true, false, false);
            this.Subframe = new SubframeVM(imager.Camera.Subframe);
            this.Cooling = new CoolingControlVM(imager.Camera.CoolingControl, imager.Camera.CameraSpecificOptions);
            this.FilterWheel = new FilterWheelVM(imager.FilterWheel);

            // HasGuideCamera and the two calibration properties below are refreshed through these
            // AddFireChange links to the handlers they read.
            this.AddFireChange(imager.Camera.Connection.IsConnected, () => this.HasGuideCamera);

            this.AddFireChange(autoGuider.CalibrationProgress.ProgressPercent, () => this.CalibrationProgress);
            this.AddFireChange(autoGuider.CalibrationProgress.IsRunning, () => this.ShowCalibrationProgress);
        }

        /// <summary>
        /// Builds a toggle whose on and off actions set the handler to true and false, starting in
        /// the handler's current state.
        /// </summary>
        private ISmartToggle CreateToggleFromSmartHandler(ISetableSmartHandler<bool> handler, string text)
        {
            var toggle = new SmartToggle(() => { handler.Value = true; }, text, () => { handler.Value = false; }, text);
            toggle.SetIsOn(handler.Value);

            return toggle;
        }

        public bool HasGuideCamera { get { return imager.Camera.Connection.IsConnected.Value; } }

        public ISmartToggle TakeImage { get; private set; }
        public ISmartToggle Calibrate { get; private set; }
        public ISmartToggle AutoGuide { get; private set; }

        public ISmartToggle ShowGuideWindow { get; private set; }
        public ISmartToggle ShowGuideDisplaySettings { get; private set; }
        public ISmartToggle ShowGuideInfo { get; private set; }
        public ISmartToggle ShowGuidePulse { get; private set; }

        public SettingsEditor Settings { get; private set; }
        public ExposureSettingsVM ExposureSettings { get; private set; }
        public SubframeVM Subframe { get; private set; }
        public CoolingControlVM Cooling { get; private set; }
        public FilterWheelVM FilterWheel { get; private set; }

        public GuideInfoVM GuideInfoVM { get; private set; }
        public GuidePulseVM GuidePulseVM { get; private set; }

        /// <summary>
        /// The autoguider reports a percentage, and dividing by 100 gives a fraction. For example,
        /// 45 becomes 0.45.
        /// </summary>
        public double CalibrationProgress { get { return this.autoGuider.CalibrationProgress.ProgressPercent.Value / 100d; } }
        public bool ShowCalibrationProgress { get { return this.autoGuider.CalibrationProgress.IsRunning.Value; } }
    }
}
