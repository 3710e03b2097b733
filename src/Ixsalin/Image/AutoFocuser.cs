/*
 * Couples a camera and a focuser to an autofocus state machine, and works out which of two actions
 * may be started: taking a full image or running autofocus. A private Mode value moves between
 * Idle, TakingFullImage and AutoFocus through the toggle handlers and the machine's Finished
 * callback. Any change to Mode, to either connection status or to the chosen AutoFocusType reruns
 * AssertMode, which sets the two enabling flags. Each new image goes through SetLatestImage, which
 * unlocks autofocus, computes a single-image FWHM in manual mode and passes the image on to the
 * state machine.
 */
using System;
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
    /// <summary>
    /// Class that bridges the ICamera2, IFocuser and AutoFocusStateMachine
    /// </summary>
    public class AutoFocuser : BaseTimeListener, IAutoFocuser
    {
        /// <summary>
        /// The enabling flags start from the camera's connection state only; the AssertMode call at
        /// the end then also takes the focuser and the mode into account.
        /// </summary>
        public AutoFocuser(ITimingHelper timing, string saveDir, IFocuser focuser, ICamera2 camera, IIxsalinMemoryMappedFileFactory mmfFactory)
            : base(timing)
        {
            this.focuser = focuser;
            this.camera = camera;
            mode = new SmartHandler<Mode>(Mode.Idle);
            canTakeFullImage = new SmartHandler<bool>(camera.Connection.IsConnected());
            canAutoFocus = new SmartHandler<bool>(camera.Connection.IsConnected());
            isAutoFocusing = new SmartHandler<bool>();
            hasTakenImage = false;
            takeFullImage = new SmartToggle(new SmartAction(OnTakeFullImage, canTakeFullImage), "Take Image", new SmartAction(OnStopFullImage), "Cancel Full Image");

            autoFocusStartStop = new SmartToggle(new SmartAction(OnCalibrateStart, canAutoFocus), "AutoFocus", new SmartAction(OnCalibrateStop), "Cancel AutoFocus");

            autoFocusStateMachine = new AutoFocusStateMachine(timing, focuser, camera, saveDir, mmfFactory);

            // When a run ends, the toggle goes back to its AutoFocus side and Mode returns to
            // Idle, which reruns AssertMode through the mode listener.
            autoFocusStateMachine.AddCallback(AutoFocusStateMachine.AutoFocusStateMachineState.Finished, () =>
            {
                autoFocusStartStop.SetIsOn(false);
                mode.Value = Mode.Idle;
            });

            AutoFocusType = new SmartHandler<AutoFocusType>(Image.AutoFocusType.None);

            starExtractor = new StarExtractorBasic();
            fwhmCalculator = new FWHMCalculator();
            manualFocusFWHM = new SmartHandler<double>();

            AddListen(camera.Connection.Status, AssertMode, false);
            AddListen(focuser.Connection.Status, AssertMode, false);
            AddListen(AutoFocusType, AssertMode, false);
            AddListen(mode, AssertMode, false);
            AddListen(mode, () =>
            {
                isAutoFocusing.Value = (mode.Value == Mode.AutoFocus);
            }, false);
            // Binning is exposed as XBin alone, so Y binning is made to follow it and stays
            // square, e.g. setting XBin to 2 gives 2x2.
            AddListen(camera.XBin.Value, (int b) =>
            {
                camera.YBin.Value.Value = b;
            }, false);
            AddSaveFile(Path.Combine(saveDir, "IxsalinFocusSettings.txt"), true);

            AssertMode();
        }

        /// <summary>
        /// Without both devices connected, autofocus is off and full images depend only on the
        /// camera, e.g. camera connected and focuser not gives true for images and false for
        /// autofocus. In Idle, autofocus also needs an image received since construction and the
        /// Auto type. During a run the autofocus flag stays set and full images are blocked.
        /// </summary>
        private void AssertMode()
        {
            if (!camera.Connection.IsConnected() || !focuser.IsConnected())
            {
                canTakeFullImage.Value = camera.Connection.IsConnected();
                canAutoFocus.Value = false;
                return;
            }
            switch (mode.Value)
            {
            case Mode.Idle:
                canTakeFullImage.Value = true;
                canAutoFocus.Value = hasTakenImage &&
                    (AutoFocusType.Value == Image.AutoFocusType.Auto);
                break;
            case Mode.TakingFullImage:
                canTakeFullImage.Value = true;
                canAutoFocus.Value = false;
                break;
            case Mode.AutoFocus:
                canTakeFullImage.Value = false;
                canAutoFocus.Value = true;
                break;
            }
        }

        public void SetLatestImage(IImage latestImage)
        {
            // Records that an image exists and reruns AssertMode, so AutoFocus can become
            // available in Idle.
            hasTakenImage = true;
            AssertMode();

            // if we are just running manual focus, then we just want to update the FWHM
            // basically do what the full state machine does except this is only for the one image
            if (AutoFocusType.Value != Image.AutoFocusType.Manual)
            {
                // might have been manual previously
                manualFocusFWHM.Value = 0;
            }
            else
            {
                // Manual mode measures focus on this one image: stars are extracted and the FWHM
                // from them is published.
                IArray<IImageStar> stars = starExtractor.ExtractStars(latestImage);
                manualFocusFWHM.Value = fwhmCalculator.Calculate(latestImage, stars, 0);
            }

            // state machine will only do something after it is started
            // so it can just use whatever is left over from the last full image
            autoFocusStateMachine.SetLatestImage(latestImage);
        }

        private void OnTakeFullImage()
        {
            camera.StartExposure();
            mode.Value = Mode.TakingFullImage;
        }

        private void OnStopFullImage()
        {
            camera.StopExposure();
            mode.Value = Mode.Idle;
        }

        private void OnCalibrateStart()
        {
            // The run is restricted to the camera's current subframe rectangle.
            autoFocusStateMachine.Start(camera.Subframe.X.Value.Value,
                camera.Subframe.Y.Value.Value,
                camera.Subframe.Width.Value.Value,
                camera.Subframe.Height.Value.Value);
            mode.Value = Mode.AutoFocus;
        }

        private void OnCalibrateStop()
        {
            autoFocusStateMachine.Stop();
            mode.Value = Mode.Idle;
        }

        public ISmartRangeTimeSpan ExposureTime { get { return camera.ExposureTime; } }

        /// <summary>
        /// Y binning is not exposed here because the constructor copies X binning into it.
        /// </summary>
        public ISmartRangeInt Binning { get { return camera.XBin; } }

        public ISmartToggle TakeFullImageStartStop { get { return camera.StartStopImage; } }

        public ISmartToggle AutoFocusStartStop { get { return autoFocusStartStop; } }

        public IProgress AutoFocusProgress { get { return autoFocusStateMachine.Progress; } }

        public ISmartHandler<int> CentralPosition { get { return autoFocusStateMachine.CentralPosition; } }

        public ISmartRangeInt Range { get { return autoFocusStateMachine.Range; } }

        public ISmartRangeInt NmrPosition { get { return autoFocusStateMachine.NmrPosition; } }

        public IArray<IFocusVCurveInfo> FocusVCurvePoints { get { return autoFocusStateMachine.FocusVCurvePoints; } }

        public IFocusVCurveParams VCurveResult { get { return autoFocusStateMachine.VCurveResult; } }

        public ISmartHandler<double> HFR { get { return autoFocusStateMachine.HFR; } }

        /// <summary>
        /// Watched by AssertMode; only Auto allows an autofocus run, and only Manual produces the
        /// per-image FWHM.
        /// </summary>
        public ISetableSmartHandler<AutoFocusType> AutoFocusType { get; private set; }

        public ISmartHandler<double> ManualFocusFWHM { get { return manualFocusFWHM; } }

        private enum Mode
        {
            Idle,
            TakingFullImage,
            AutoFocus,
        }

        private IFocuser focuser;
        private ICamera2 camera;
        private SmartHandler<Mode> mode;
        private bool hasTakenImage;
        private SmartHandler<bool> canTakeFullImage;
        private SmartToggle takeFullImage;
        private SmartHandler<bool> canAutoFocus;
        private SmartHandler<bool> isAutoFocusing;
        private SmartToggle autoFocusStartStop;
        private AutoFocusStateMachine autoFocusStateMachine;
        private StarExtractorBasic starExtractor;
        private FWHMCalculator fwhmCalculator;
        private SmartHandler<double> manualFocusFWHM;
    }
}
