/*
 * Drives exposures on a camera held in a CameraHolderBase and tracks a control status
 * (NotConnected, NotRunning, SingleImage or LiveStream), the time left on the current exposure and
 * its completion percentage. The constructor subscribes to connection changes and generated
 * images, and registers Cycle as a repeating timer callback. In live-stream mode, Cycle starts the
 * next exposure once no image is pending and the optional external trigger allows it. It also
 * refreshes the time estimate. An arriving image clears the pending flag and ends single-image
 * mode. RealCameraControl also re-exposes the hot-pixel members of its RealCameraHolder.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class CameraControlBase<TCam> : BaseTimeListener, ICameraControlBase<TCam> where TCam : IControlableCamera
	{
		/// <summary>
		/// A static field in a generic class exists once per closed type, so CameraControl and
		/// RealCameraControl number their IDs independently, each starting at 1.
		/// </summary>
		static int Counter;
		int id;
		protected CameraHolderBase<TCam> cameraHolder;
		SmartHandler<CameraControlStatus> status;

		DateTime expectedImageEndTime;
		ExposureParams exposureParams;
		TimeSpan estimatedTimeToImage;

		TimeSpan imageTimeTotal;
		double imagePercentage;
		bool isTakingImage = false;

		IImageTrigger externalTrigger;

		public CameraControlBase
		(
			ITimingHelper timing,
			CameraHolderBase<TCam> holder,
			TCam empty
		)
			: base(timing)
		{
			id = ++Counter;

			isTakingImage = false;
			// Without a supplied holder, a new one is built around the empty camera, so
			// cameraHolder is never null.
			cameraHolder = holder == null ? new CameraHolderBase<TCam>(empty) : holder;
			status = new SmartHandler<CameraControlStatus>(CameraControlStatus.NotConnected);
			exposureParams = new ExposureParams();
			estimatedTimeToImage = TimeSpan.Zero;
			AddListen(cameraHolder.IsConnected, OnCameraIsConnectedChanged);
			AddListen<IRawImage>(cameraHolder.ImageGenerated, OnImageGenerated);
			AddRepeat(Cycle, "CameraControlBase-Cycle");
		}

		void Cycle()
		{
			// Only the two running modes need work; idle or disconnected controls skip the cycle.
			if (status != CameraControlStatus.LiveStream && status != CameraControlStatus.SingleImage)
				return;

			// Live streaming chains exposures: once the previous image has arrived, a new one
			// starts. If the trigger blocks it, the method returns without updating the estimate.
			if (!isTakingImage && status == CameraControlStatus.LiveStream)
			{
				if (CanTakeImage())
					DoStartImage(CameraControlStatus.LiveStream);
				else
					return;
			}

			// Example: a 5 s exposure started at 10:00:00 gives 3 s at 10:00:02. After 10:00:05
			// the negative difference is clamped to zero.
			var estimated = expectedImageEndTime - DateTime.Now;
			if (estimated < TimeSpan.Zero)
				estimated = TimeSpan.Zero;
			SetEstimatedTimeToImage(estimated);
		}

		public bool SetCamera(TCam camera)
		{
			// Any running exposure is cancelled before the holder switches cameras.
			StopExposure();

			return cameraHolder.SetCamera(camera);
		}

		public void SetExternalTrigger(IImageTrigger externalTrigger)
		{
			this.externalTrigger = externalTrigger;
		}

		void OnCameraIsConnectedChanged()
		{
			// Any connection change resets the status, so a running mode is dropped even when the
			// camera reconnects.
			status.Value = cameraHolder.IsConnected.Value ? CameraControlStatus.NotRunning : CameraControlStatus.NotConnected;
		}

		void OnImageGenerated(IRawImage image)
		{
			// Clearing the flag lets the next Cycle start another exposure in live-stream mode.
			isTakingImage = false;

			if (status.Value == CameraControlStatus.SingleImage)
				status.Value = CameraControlStatus.NotRunning;
		}

		public void Connect()
		{
			cameraHolder.Connect();
		}

		public void Disconnect()
		{
			cameraHolder.Disconnect();
		}

		public void TakeSingleImage()
		{
			if (!cameraHolder.IsConnected.Value)
				return;

			// A single image starts only from idle, never on top of a running exposure or live
			// stream.
			if (status != CameraControlStatus.NotRunning)
				return;

			DoStartImage(CameraControlStatus.SingleImage);
		}

		public void StartLiveStream()
		{
			if (!cameraHolder.IsConnected.Value)
				return;


			// Unlike TakeSingleImage there is no status check, so this also restarts an exposure
			// that is already running.
			DoStartImage(CameraControlStatus.LiveStream);
		}

		public void StopExposure()
		{
			if (!cameraHolder.IsConnected.Value)
				return;

			if (status == CameraControlStatus.NotRunning)
				return;

			isTakingImage = false;
			cameraHolder.CancelImage();
			status.Value = CameraControlStatus.NotRunning;
			SetEstimatedTimeToImage(TimeSpan.Zero);
		}

		public void RestartExposure()
		{
			// The limit uses the camera's own exposure parameters, not this control's. Example: a
			// 1 s exposure returns here, while a 10 s one is stopped and restarted in its current
			// mode. A null parameter object also falls through to the restart.
			if (cameraHolder.ExposureParams != null && cameraHolder.ExposureParams.ExposureTime < TimeSpan.FromSeconds(3))
				return;

			switch (status.Value)
			{
				case CameraControlStatus.SingleImage:
					StopExposure();
					TakeSingleImage();
					break;
				case CameraControlStatus.LiveStream:
					StopExposure();
					StartLiveStream();
					break;
			}
		}

		/// <summary>
		/// The parameter shadows the field, hence this.status below.
		/// </summary>
		void DoStartImage(CameraControlStatus status)
		{
			isTakingImage = true;
			cameraHolder.TakeImage(exposureParams);

			this.status.Value = status;

			// The end time and the total both come from the same exposure time, so the percentage
			// starts at 0 and reaches 100 as the estimate falls to zero.
			expectedImageEndTime = DateTime.Now + exposureParams.ExposureTime;
			imageTimeTotal = exposureParams.ExposureTime;
			SetEstimatedTimeToImage(exposureParams.ExposureTime);
		}

		bool CanTakeImage()
		{
			if (externalTrigger == null)
				return true;

			return externalTrigger.CanTakeImage.Value;
		}

		#region ICameraControl
		public event EventHandler ExposureTimeChanged;

		public bool SetExposureTime(TimeSpan time)
		{
			// The event fires only when the parameter object reports that the value changed.
			if (exposureParams.SetExposureTime(time))
			{
				ExposureTimeChanged.FireHandler(this);
				return true;
			}

			return false;
		}

		public event EventHandler BinningChanged;

		public bool SetXBin(int xBin)
		{
			// The parameter object decides whether the value changed and raises BinningChanged
			// itself.
			return exposureParams.SetXBin(xBin, BinningChanged, this);
		}

		public bool SetYBin(int yBin)
		{
			return exposureParams.SetYBin(yBin, BinningChanged, this);
		}

		public event EventHandler EstimatedTimeToImageUpdated;

		private void SetEstimatedTimeToImage(TimeSpan value)
		{
			this.estimatedTimeToImage = value;
			// Example: a total of 10 s with 4 s left gives 100 - 100 * 0.4 = 60 percent.
			this.imagePercentage = 100.0 - 100.0 * (this.estimatedTimeToImage.TotalMilliseconds / imageTimeTotal.TotalMilliseconds);
			EstimatedTimeToImageUpdated.FireHandler(this);
		}
		#endregion

		#region ICameraControlBase<TCam>

		public ISmartHandler<TCam> Camera
		{
			get { return cameraHolder.Camera; }
		}

		public ISmartHandler<bool> CameraIsConnected
		{
			get { return cameraHolder.IsConnected; }
		}

		public ISmartHandler<CameraStatus> CameraStatus
		{
			get { return cameraHolder.Status; }
		}

		public ISmartHandler<string> CameraSerialNumber
		{
			get { return cameraHolder.SerialNumber; }
		}

		public ISmartHandler<ICameraDetails> CameraDetails
		{
			get { return cameraHolder.Details; }
		}

		public ISmartHandler<CameraColourMode> CameraColourMode
		{
			get { return cameraHolder.ColourMode; }
		}

		public int ID
		{
			get { return id; }
		}

		public ISmartHandler<CameraControlStatus> Status
		{
			get { return status; }
		}

		public TimeSpan ExposureTime
		{
			get { return exposureParams.ExposureTime; }
		}

		public int XBin
		{
			get { return exposureParams.XBin; }
		}

		public int YBin
		{
			get { return exposureParams.YBin; }
		}

		public double ImagePercent
		{
			get { return imagePercentage; }
		}

		public TimeSpan EstimatedTimeToImage
		{
			get { return this.estimatedTimeToImage; }
		}

		public ISmartFunction<IRawImage> ImageGenerated
		{
			get { return cameraHolder.ImageGenerated; }
		}

		public ICoolingControl CoolingControl
		{
			get { return cameraHolder.CoolingControl; }
		} 
		#endregion
	}

	public class CameraControl : CameraControlBase<IControlableCamera>, ICameraControl
	{
		/// <summary>
		/// Builds its own holder around the empty camera.
		/// </summary>
		public CameraControl(ITimingHelper timing)
			: base(timing, null, Ixsalin.Image.Camera.Empty)
		{ }
	}

	public class RealCameraControl : CameraControlBase<IRealCamera>, IRealCameraControl
	{
		public RealCameraControl(ITimingHelper timing)
			: base(timing, new RealCameraHolder(), Ixsalin.Image.Camera.EmptyReal)
		{
			// The cast succeeds because the constructor above passed a RealCameraHolder. The
			// hot-pixel members are holders, so capturing them once stays valid across camera
			// changes.
			var realHolder = cameraHolder as RealCameraHolder;
			ClearHotPixels = realHolder.ClearHotPixels;
			ReCalcHotPixels = realHolder.ReCalcHotPixels;
			CancelHotPixelCalc = realHolder.CancelHotPixelCalc;
			HotPixelCalcFinished = realHolder.HotPixelCalcFinished;
			HotPixelCalcEndTime = realHolder.HotPixelCalcEndTime;
			HotPixelCalcState = realHolder.HotPixelCalcState;
		}

		#region IRealCameraControl
		public ISmartAction ClearHotPixels { get; private set; }
		public ISmartAction ReCalcHotPixels { get; private set; }
		public ISmartAction CancelHotPixelCalc { get; private set; }
		public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished { get; private set; }
		public ISmartHandler<DateTime> HotPixelCalcEndTime { get; private set; }
		public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState { get; private set; }
		#endregion
	}
}
