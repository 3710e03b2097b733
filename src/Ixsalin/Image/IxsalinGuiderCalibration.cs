/*
 * Calibrates a guider by pulsing the mount and measuring how far the star field moves in
 * guide-camera images. After a reference image it works the north-south axis, then west-east. Each
 * step sends a pulse through the pulser, waits for it to end, exposes, and passes the image to
 * ImageMovementTracker; the returned shift is filed by direction. GetNextPulseState alternates
 * direction reversals (recorded as WithBL) with repeats in the same direction (WithoutBL). When
 * both axes are done, CalculateResults writes per-second X and Y rates and a backlash value for
 * each axis into CalibrationInfo and sets HasCalibrated.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class IxsalinGuiderCalibration : IxsalinStateMachine<IxsalinGuiderCalibrationState>
	{
		/// <summary>
		/// One measured shift: the direction pulsed, the X and Y shift ImageMovementTracker
		/// reported for its image, and whether the pulse followed a direction reversal.
		/// </summary>
		public struct PulseInfo
		{			
			public PulseInfo(GuideDirection direction, double dx, double dy, PulseInfoBacklashType backlash) : this()
			{
				Direction = direction;
				DX = dx;
				DY = dy;
				Backlash = backlash;
			}

			public GuideDirection Direction { get; private set; }
			public double DX { get; private set; }
			public double DY { get; private set; }
			public PulseInfoBacklashType Backlash { get; private set; }
		}

		public enum PulseInfoBacklashType
		{
			WithBL,
			WithoutBL,
			Unknown
		}

		private ICamera2 camera;
		private IAutoGuiderPulser pulser;

		private Progress progress;

		/// <summary>
		/// Latest camera image, stored only in the two waiting states and set back to null once
		/// used, so a non-null value marks an unprocessed frame.
		/// </summary>
		private IRawImage rawImage;
		
		private IImageStar guideStar;

		private ImageMovementTracker movementTracker;
		/// <summary>
		/// nDir is the NmrPulse value for the run. nDirRemaining counts down the reversals left on
		/// the current axis.
		/// </summary>
		private int nDir;
		private int nDirRemaining;
		private int nImagesSoFar;
		private int pulseMS;
		/// <summary>
		/// Unknown marks the first pulse of an axis, whose image is not recorded. Otherwise it
		/// holds the type the next recorded image receives.
		/// </summary>
		private PulseInfoBacklashType backlashType;

		private TimeSpan pulseWait;

		private IxsalinGuiderCalibrationState lastPulseState;
		private GuideDirection lastGuideDirection;

		private SmartHandler<string> errorMessage;

		private SimpleArray<PulseInfo> northPulses;
		private SimpleArray<PulseInfo> southPulses;
		private SimpleArray<PulseInfo> eastPulses;
		private SimpleArray<PulseInfo> westPulses;
		
		public const int GuideWindowSize = 25;

		public IxsalinGuiderCalibration(ITimingHelper timing, ICamera2 camera, IAutoGuiderPulser pulser, string settingsDir)
		: base(timing, "IxsalinGuiderCalibration")
		{
			this.camera = camera;
			this.pulser = pulser;
			
			progress = new Progress();

			rawImage = null;

			errorMessage = new SmartHandler<string>();
			
			northPulses = new SimpleArray<PulseInfo>();
			southPulses = new SimpleArray<PulseInfo>();
			eastPulses = new SimpleArray<PulseInfo>();
			westPulses = new SimpleArray<PulseInfo>();

			movementTracker = new ImageMovementTracker(true);
			
			NmrPulse = SmartRangeInt.CreateLinear(1, 10, 3, 1);
			PulseLengthMS = SmartRangeInt.CreateLinear(100, 10000, 800, 100);
			// MinStarSize and MaxStarSize are read by AutoGuider to filter candidate stars; this
			// class does not use them.
			MinStarSize = SmartRangeInt.CreateLinear(1, 29, 5, 1);
			MaxStarSize = SmartRangeInt.CreateLinear(2, 30, 20, 1);
			
			CalibrationInfo = AddChild<AutoGuiderCalibrationInfo>(new AutoGuiderCalibrationInfo(settingsDir));

			AddListen(camera.ImageGenerated, (i) => OnImageGenerated(i));
		}

		private void OnImageGenerated(IRawImage image)
		{
			switch(CurrentState.Value) {
				case IxsalinGuiderCalibrationState.WaitingForStartImage:
				case IxsalinGuiderCalibrationState.WaitForImage:
					rawImage = image;
					break;
			}
		}

		/// <summary>
		/// Clears the pulse lists, progress and tracker before entering Start, so a repeated
		/// calibration does not mix in shifts from earlier runs.
		/// </summary>
		public void Start(IImageStar guideStar)
		{
			northPulses.Clear();
			southPulses.Clear();
			eastPulses.Clear();
			westPulses.Clear();
			
			movementTracker.Reset();
			progress.Start(0);
			nImagesSoFar = 0;
			
			this.guideStar = guideStar;
			Start(IxsalinGuiderCalibrationState.Start);
		}

		protected override void OnStop()
		{
			progress.Cancel();
		}
		
		protected override IxsalinGuiderCalibrationState Update(IxsalinGuiderCalibrationState state)
		{
			switch(state) {
				case IxsalinGuiderCalibrationState.Start:
					// NmrPulse and PulseLengthMS are read once here, so changes made during a run
					// take effect only at the next Start.
					nDir = NmrPulse.Value.Value;
					nDirRemaining = nDir;

					pulseMS = Equation.ClosestInt(PulseLengthMS.Value.Value);
					// pulseWait is the pulse length plus 500 ms, so 800 ms pulses give 1.3 s.
					pulseWait = TimeSpan.FromMilliseconds(pulseMS + 500);
					backlashType = PulseInfoBacklashType.Unknown;
					
					camera.StartExposure();
					return IxsalinGuiderCalibrationState.WaitingForStartImage;

				case IxsalinGuiderCalibrationState.WaitingForStartImage:
					return WaitForStartImage();

				case IxsalinGuiderCalibrationState.PulseNorth:
					return Pulse(state, GuideDirection.North);
					
				case IxsalinGuiderCalibrationState.PulseSouth:
					return Pulse(state, GuideDirection.South);
					
				case IxsalinGuiderCalibrationState.PulseWest:
					return Pulse(state, GuideDirection.West);

				case IxsalinGuiderCalibrationState.PulseEast:
					return Pulse(state, GuideDirection.East);

				case IxsalinGuiderCalibrationState.WaitForPulse:
					return WaitForPulse();

				case IxsalinGuiderCalibrationState.TakeImage:
					return TakeImage();
					
				case IxsalinGuiderCalibrationState.WaitForImage:
					return WaitForImage();

				case IxsalinGuiderCalibrationState.Finished:
					progress.Complete();
					Stop();
					return IxsalinGuiderCalibrationState.Finished;
					
				default:
					throw new Exception("IxsalinGuiderCalibration - Update - Unexpected State");
			}
		}
		
		private IxsalinGuiderCalibrationState WaitForStartImage()
		{
			if(this.rawImage == null) {
				return IxsalinGuiderCalibrationState.WaitingForStartImage;
			}

			// The first image only sets the tracker's reference; its shift is discarded.
			movementTracker.Update(rawImage.CreateImageAsIs());
			rawImage = null;
			return IxsalinGuiderCalibrationState.PulseNorth;
		}

		private IxsalinGuiderCalibrationState Pulse(IxsalinGuiderCalibrationState state, GuideDirection direction)
		{
			lastPulseState = state;
			lastGuideDirection = direction;
			
			pulser.Pulse(direction, pulseMS);
			
			WaitFor(pulseWait);
			return IxsalinGuiderCalibrationState.WaitForPulse;
		}
		
		private IxsalinGuiderCalibrationState WaitForPulse()
		{
			if(pulser.IsPulsing.Value) {
				return IxsalinGuiderCalibrationState.WaitForPulse;
			}

			return IxsalinGuiderCalibrationState.TakeImage;
		}
		
		private IxsalinGuiderCalibrationState TakeImage()
		{
			camera.StartExposure();
			return IxsalinGuiderCalibrationState.WaitForImage;
		}
		
		private IxsalinGuiderCalibrationState WaitForImage()
		{
			if(rawImage == null) {
				return IxsalinGuiderCalibrationState.WaitForImage;
			}

			Vector moveVector = movementTracker.Update(rawImage.CreateImageAsIs());
			rawImage = null;

			// The image after an axis's first pulse, taken while the type is Unknown, is not
			// stored; that pulse only leads into the reversals that follow.
			if(backlashType != PulseInfoBacklashType.Unknown) {
				PulseInfo pulseInfo = new PulseInfo(lastGuideDirection, moveVector[0], moveVector[1], backlashType);

				switch(lastGuideDirection) {
					case GuideDirection.North:
						northPulses.Add(pulseInfo, true);
						break;
					case GuideDirection.South:
						southPulses.Add(pulseInfo, true);
						break;
					case GuideDirection.East:
						eastPulses.Add(pulseInfo, true);
						break;
					case GuideDirection.West:
						westPulses.Add(pulseInfo, true);
						break;
				}
			}
			
			nImagesSoFar++;
			progress.UpdatePercent(100.0 * nImagesSoFar / (9 * nDir));

			return GetNextPulseState();
		}

		/// <summary>
		/// Trace with nDir 3 on the NS axis: North (not recorded), South WithBL, South WithoutBL,
		/// North WithBL, North WithoutBL and so on, each WithBL step counting nDirRemaining down
		/// from 6. When a WithBL image after South finds the count at 0, the axis switches to West
		/// and backlashType resets to Unknown. That gives 14 images per axis: north gets 3 WithBL
		/// and 3 WithoutBL, south 4 and 3. The WE axis ends on East, and then the results are
		/// calculated.
		/// </summary>
		private IxsalinGuiderCalibrationState GetNextPulseState()
		{
			switch(backlashType) {
				case PulseInfoBacklashType.WithBL:
					if(nDirRemaining == 0) {
						nDirRemaining = nDir;
						backlashType = PulseInfoBacklashType.Unknown;

						switch(lastPulseState) {
							case IxsalinGuiderCalibrationState.PulseNorth:
							case IxsalinGuiderCalibrationState.PulseSouth:
								return IxsalinGuiderCalibrationState.PulseWest;
							case IxsalinGuiderCalibrationState.PulseWest:
							case IxsalinGuiderCalibrationState.PulseEast:
								CalculateResults();
								return IxsalinGuiderCalibrationState.Finished;
						}
					} else {
						nDirRemaining--;
						backlashType = PulseInfoBacklashType.WithoutBL;

						return lastPulseState;
					}

					break;
				case PulseInfoBacklashType.WithoutBL:
				case PulseInfoBacklashType.Unknown:
					// Coming from Unknown, the countdown becomes 2 * nDir, replacing the nDir it
					// was given at Start or at the axis change. Coming from WithoutBL, it is kept.
					if(backlashType == PulseInfoBacklashType.Unknown) {
						nDirRemaining = nDir * 2;
					}
					
					backlashType = PulseInfoBacklashType.WithBL;
					switch(lastPulseState) {
						case IxsalinGuiderCalibrationState.PulseNorth:
							return IxsalinGuiderCalibrationState.PulseSouth;
						case IxsalinGuiderCalibrationState.PulseSouth:
							return IxsalinGuiderCalibrationState.PulseNorth;
						case IxsalinGuiderCalibrationState.PulseWest:
							return IxsalinGuiderCalibrationState.PulseEast;
						case IxsalinGuiderCalibrationState.PulseEast:
							return IxsalinGuiderCalibrationState.PulseWest;
					}

					break;
			}

			// Reached only if lastPulseState is not one of the four pulse states.
			throw new Exception("AutoGuider - GetNextPulseState - Something went wrong!");
		}
			
		private void CalculateResults()
		{
			CalculatePulseSeconds(northPulses, southPulses, CalibrationInfo.NSPulseSecondX, CalibrationInfo.NSPulseSecondY, CalibrationInfo.NSPulseBacklash);
			CalculatePulseSeconds(eastPulses, westPulses, CalibrationInfo.WEPulseSecondX, CalibrationInfo.WEPulseSecondY, CalibrationInfo.WEPulseBacklash);

			CalibrationInfo.HasCalibrated.Value = true;
		}

		/// <summary>
		/// Shifts from the first list are added and those from the opposite list subtracted, so
		/// pulses in both directions count toward one signed direction (north for NS, east for WE).
		/// WithBL and WithoutBL entries are averaged separately.
		/// </summary>
		private void CalculatePulseSeconds(IArray<PulseInfo> pulseInfos, IArray<PulseInfo> oppositePulseInfos, ISetableSmartHandler<double> x, ISetableSmartHandler<double> y, ISetableSmartHandler<TimeSpan> backlash)
		{
			double dx = 0;
			double dy = 0;
			int len = 0;

			double backDX = 0;
			double backDY = 0;
			int backLen = 0;

			foreach(var p in pulseInfos) {
				switch(p.Backlash) {
					case PulseInfoBacklashType.WithBL:
						backDX += p.DX;
						backDY += p.DY;
						backLen++;
						break;
					case PulseInfoBacklashType.WithoutBL:
						dx += p.DX;
						dy += p.DY;
						len++;
						break;
				}
			}

			foreach(var p in oppositePulseInfos) {
				switch(p.Backlash) {
					case PulseInfoBacklashType.WithBL:
						backDX -= p.DX;
						backDY -= p.DY;
						backLen++;
						break;
					case PulseInfoBacklashType.WithoutBL:
						dx -= p.DX;
						dy -= p.DY;
						len++;
						break;
				}
			}

			// If no WithoutBL entries were collected, these double divisions give NaN rather than
			// throwing.
			dx /= len;
			dy /= len;
			// The backlash sums are divided by the count of pulses with backlash.
			backDX /= backLen;
			backDY /= backLen;

			// Both scalings turn pixels per pulse into pixels per second: multiplying by 1000 /
			// pulseMS and dividing by 0.001 * pulseMS apply the same factor.
			double secondsInMS = 1000.0 / pulseMS;
			Vector diff = new Vector(new double[2] {secondsInMS * dx, secondsInMS * dy});
			double magDiff = diff.Magnitude;

			double backlashSeconds = 0.001 * pulseMS;
			Vector backDiff = new Vector(new double[2] {backDX / backlashSeconds, backDY / backlashSeconds });

			// Worked example with 800 ms pulses: a WithoutBL average of (4, 0) gives diff (5, 0)
			// px/s, and a WithBL average of (3, 0) gives backDiff (3.75, 0). The shortfall of 1.25
			// over magnitude 5 is 0.25, stored as 0.25 seconds.
			double lastX = diff[0] - backDiff[0];
			double lastY = diff[1] - backDiff[1];
			double lastDiff = Math.Sqrt(lastX * lastX + lastY * lastY);
			
			// x and y receive the WithoutBL rate for the axis. backlash receives the ratio |diff -
			// backDiff| / |diff|, expressed as seconds.
			x.Value = diff[0];
			y.Value = diff[1];
			backlash.Value = TimeSpan.FromSeconds(lastDiff / magDiff);
		}

		
		public ISmartRangeInt NmrPulse { get; private set; }
		
		public ISmartRangeInt PulseLengthMS { get; private set; }
		
		public ISmartRangeInt MinStarSize { get; private set; }
		public ISmartRangeInt MaxStarSize { get; private set; }

		public ISmartHandler<string> ErrorMessage { get { return errorMessage; } }

		public IAutoGuiderCalibrationInfo CalibrationInfo { get; private set; }

		public ISmartToggle StartStopCalibration { get; private set; }

		public IProgress Progress { get { return progress; } }
	}
}
