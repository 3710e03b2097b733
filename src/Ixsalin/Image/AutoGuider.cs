/*
 * Drives a guide camera and guider control through three user actions: taking a full frame to pick
 * a guide star, calibrating on that star with IxsalinGuiderCalibration, and guiding with
 * AutoGuiderStateMachine using the calibration's NS and WE vectors. Each action is a SmartToggle
 * whose start side is enabled by one of the can* flags. AssertMode recomputes those flags whenever
 * the camera connection, guider control, mode, selected star or calibration state changes. Camera
 * images reach SetLatestImage, which, after a full-frame request, filters the extracted stars and
 * selects the first one that passes.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class AutoGuider : BaseTimeListener, IAutoGuider, IAutoGuiderSettings
	{
		private enum Mode
		{
			Idle,
			TakingFullImage,
			Calibrating,
			AutoGuiding
		}

		private ICamera2 camera;
		private IGuiderControl guiderControl;

		private SmartHandler<Mode> mode;
		private SmartHandler<IImage> image;
		private SimpleArray<IImageStar> stars;

		private StarExtractorBasic startExtractor;
		
		/// <summary>
		/// The three can* flags are written only by AssertMode and gate the start action of the
		/// matching toggle. The stop actions are not gated.
		/// </summary>
		private SmartHandler<bool> canTakeFullImage;
		private SmartToggle takeFullImage;
		private SmartHandler<bool> canCalibrate;
		private SmartHandler<bool> canAutoGuide;
		private IxsalinGuiderCalibration ixsalinGuiderCalibration;
		private SmartToggle startStopCalibration;
		private AutoGuiderStateMachine autoGuiderStateMachine;

		public AutoGuider(ITimingHelper timing, string saveDir, ICamera2 camera, IGuiderControl guiderControl, ICamera2 mainImager = null)
		: base(timing)
		{
			this.camera = camera;
			this.guiderControl = guiderControl;

			mode = new SmartHandler<Mode>(Mode.Idle);

			startExtractor = new StarExtractorBasic();
			image = new SmartHandler<IImage>();
			stars = new SimpleArray<IImageStar>();
			SelectedStar = new SmartHandler<IImageStar>(null);

			canTakeFullImage = new SmartHandler<bool>(false);
			canCalibrate = new SmartHandler<bool>(false);
			canAutoGuide = new SmartHandler<bool>(false);

			takeFullImage = new SmartToggle(
				new SmartAction(() => OnTakeFullImage(), canTakeFullImage), "Take Image",
				new SmartAction(() => OnStopFullImage()), "Cancel Image"
			);
			startStopCalibration = new SmartToggle(
				new SmartAction(() => OnCalibrateStart(), canCalibrate), "Calibrate",
				new SmartAction(() => OnCalibrateStop()), "Cancel Calibrate"
			);
			AutoGuideStartStop = new SmartToggle(
				new SmartAction(() => OnStartAutoGuide(), canAutoGuide), "Start Auto Guide",
				new SmartAction(() => OnStopAutoGuide()), "Stop Auto Guide"
			);

			ManualPulseMS = SmartRangeInt.CreateLinear(100, 10000, 800, 100);

			// Pulser is assigned before the calibration and the guiding state machine are built,
			// because both receive it.
			Pulser = AddChild(
				new AutoGuiderPulser(timing, guiderControl, ManualPulseMS.Value)
			);
			ixsalinGuiderCalibration = AddChild(
				new IxsalinGuiderCalibration(timing, camera, Pulser, saveDir)
			);
			// When calibration reaches Finished, the toggle is turned off and the mode returns to
			// Idle.
			ixsalinGuiderCalibration.AddCallback(IxsalinGuiderCalibrationState.Finished, () => OnCalibrateFinished());
			autoGuiderStateMachine = AddChild(
				new AutoGuiderStateMachine(timing, camera, Pulser, mainImager)
			);

			// Any change in connection, mode, selected star or calibration flag recomputes the
			// enable flags.
			AddListen(camera.Connection.IsConnected, () => AssertMode(), false);
			AddListen(mode, () => AssertMode(), false);
			AddListen(SelectedStar, () => AssertMode(), false);
			AddListen(CalibrationInfo.HasCalibrated, () => AssertMode(), false);
			AddListen(guiderControl.Connection.IsConnected, () => AssertMode(), false);

			AddListen(camera.ImageGenerated, (i) => {
				SetLatestImage(i.CreateImage());
			});

			// Y binning follows X binning, so the single Binning setting, which exposes XBin,
			// keeps both axes equal.
			AddListen(camera.XBin.Value, (b) => {
				camera.YBin.Value.Value = b;
			}, false);

			AddSaveFile(Path.Combine(saveDir, "IxsalinGuiderSettings.txt"), true);
			// Called once, after all listeners are registered, to set the flags for the starting
			// state.
			AssertMode();
		}
		
		private void AssertMode()
		{
			// Without a camera connection nothing is enabled. With a camera but no guider control,
			// only a full frame can be taken.
			if(!IDeviceConnectionExtender.IsConnected(camera.Connection)) {
				canTakeFullImage.Value = false;
				canCalibrate.Value = false;
				canAutoGuide.Value = false;
				return;
			}

			var hasAutoGuider = guiderControl.HasGuiderControl.Value;
			DebugReporter.WriteMessage(string.Format("HasAutoGuide {0}", hasAutoGuider));
			if(!hasAutoGuider) {
				canTakeFullImage.Value = true;
				canCalibrate.Value = false;
				canAutoGuide.Value = false;
				return;
			}
			
			// In Idle, calibrating needs a selected star and guiding needs a finished calibration.
			// In any other mode, only the toggle belonging to that mode stays enabled.
			switch(mode.Value) {
				case Mode.Idle:
					canTakeFullImage.Value = true;
					canCalibrate.Value = SelectedStar.Value != null;
					canAutoGuide.Value = CalibrationInfo.HasCalibrated.Value;
					break;
				case Mode.TakingFullImage:
					canTakeFullImage.Value = true;
					canCalibrate.Value = false;
					canAutoGuide.Value = false;
					break;
				case Mode.Calibrating:
					canTakeFullImage.Value = false;
					canCalibrate.Value = true;
					canAutoGuide.Value = false;
					break;
				case Mode.AutoGuiding:
					canTakeFullImage.Value = false;
					canCalibrate.Value = false;
					canAutoGuide.Value = true;
					break;
			}
		}

		public void SetLatestImage(IImage finalImage)
		{
			image.Value = finalImage;
			// Any new image re-evaluates whether calibration is available unless guiding is running;
			// AssertMode may override this on its next change.
			if(mode.Value != Mode.AutoGuiding) {
				AssertMode();
			}

			// Only a frame requested through the take-image toggle is searched for stars. The mode
			// goes back to Idle first, and that change runs AssertMode through the mode listener.
			if(mode.Value == Mode.TakingFullImage) {
				mode.Value = Mode.Idle;

				var tempStars = startExtractor.ExtractStars(finalImage);
				// Stars must lie at least 35 pixels (25 plus 10) from every edge. In a 1280 by 960
				// frame, X must be within 35 to 1245 and Y within 35 to 925.
				int maxWidth = finalImage.Width() - 25 - 10;
				int maxHeight = finalImage.Height() - 25 - 10;
				
				// Size limits come from the calibration object's MinStarSize and MaxStarSize. A
				// star is kept only if both its width and height fall within them.
				int minSize = ixsalinGuiderCalibration.MinStarSize.Value.Value;
				int maxSize = ixsalinGuiderCalibration.MaxStarSize.Value.Value;

				// The list is cleared and refilled with firing turned off, then FireUpdated is
				// called once after filtering.
				stars.ClearAndFire(false);
				foreach(var i in tempStars) {
					if(!i.Width.IsWithinBounds(minSize, maxSize)) {
						continue;
					}

					if(!i.Height.IsWithinBounds(minSize, maxSize)) {
						continue;
					}

					if(!i.Position.X.IsWithinBounds(35, maxWidth)) {
						continue;
					}

					if(!i.Position.Y.IsWithinBounds(35, maxHeight)) {
						continue;
					}

					stars.Add(i, false);
				}
				
				stars.FireUpdated();

				// The first surviving star is selected. An empty list clears the selection, which
				// through its listener disables calibration.
				if(stars.Count == 0) {
					SelectedStar.Value = null;
				} else {
					SelectedStar.Value = stars[0];
				}
				
				// Returns the take-image toggle to its off side now that the frame has been
				// handled.
				takeFullImage.SetIsOn(false);
			}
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
			ixsalinGuiderCalibration.Start(SelectedStar.Value);
			mode.Value = Mode.Calibrating;
		}

		private void OnCalibrateStop()
		{
			ixsalinGuiderCalibration.Stop();
			mode.Value = Mode.Idle;
		}

		private void OnCalibrateFinished()
		{
			startStopCalibration.SetIsOn(false);
			mode.Value = Mode.Idle;
		}

		private void OnStartAutoGuide()
		{
			mode.Value = Mode.AutoGuiding;
			autoGuiderStateMachine.Start(ixsalinGuiderCalibration.CalibrationInfo.GetNSVector(), ixsalinGuiderCalibration.CalibrationInfo.GetWEVector());
		}

		private void OnStopAutoGuide()
		{
			mode.Value = Mode.Idle;
			autoGuiderStateMachine.Stop();
		}
		
		public ISmartToggle TakeFullImageStartStop { get { return takeFullImage; } }

		public ISmartToggle CalibrateStartStop { get { return startStopCalibration; } }
		public ISmartToggle AutoGuideStartStop { get; private set; }

		public IProgress CalibrationProgress { get { return ixsalinGuiderCalibration.Progress; } }
		public IAutoGuiderPulser Pulser { get; private set; }
		public IAutoGuiderCalibrationInfo CalibrationInfo { get { return ixsalinGuiderCalibration.CalibrationInfo; } }
		public ISmartHandler<IImage> Image { get { return image; } }
		
		public IArray<IImageStar> ImageStars { get { return stars; } }
		public ISetableSmartHandler<IImageStar> SelectedStar { get; private set; }
		
		public IDataSet AutoGuideDataNS { get { return autoGuiderStateMachine.AutoGuideDataNS; } }
		public IDataSet AutoGuideDataWE { get { return autoGuiderStateMachine.AutoGuideDataWE; } }

		public ISmartRangeTimeSpan ExposureTime { get { return camera.ExposureTime; } }
		public ISmartRangeInt Binning { get { return camera.XBin; } }

		public ISmartRangeInt CalibrationPulseMS { get { return ixsalinGuiderCalibration.PulseLengthMS; } }
		public ISmartRangeInt ManualPulseMS { get; private set; }

		public ISmartRangeInt MinPixelMove { get { return autoGuiderStateMachine.MinPixelMove; } }
		public ISmartRangeInt CorrectPercent { get { return autoGuiderStateMachine.CorrectPercent; } }
		public ISetableSmartHandler<bool> MeridianFlip { get { return autoGuiderStateMachine.MeridianFlip; } }
		public ISetableSmartHandler<AutoGuiderMeridianFlipType> MeridianFlipType { get { return autoGuiderStateMachine.MeridianFlipType; } }
		public ISetableSmartHandler<bool> Dither { get { return autoGuiderStateMachine.Dither; } }
		public ISmartRangeDouble DitherRange { get { return autoGuiderStateMachine.DitherRange; } }

		public ISmartHandler<IxsalinGuiderCalibrationState> CalibrationState { get { return ixsalinGuiderCalibration.CurrentState; } }
		public ISmartHandler<AutoGuiderStateMachineState> AutoGuideState { get { return autoGuiderStateMachine.CurrentState; } }
	}
}
