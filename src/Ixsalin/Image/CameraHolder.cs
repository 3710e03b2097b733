/*
 * Wraps a swappable camera behind fixed handler objects, so observers keep one set of references
 * while the camera underneath changes. SetCamera substitutes the empty camera for null and ignores
 * a camera that is the same as the current one. Otherwise it detaches and disconnects the previous
 * camera, rebinds the connection, status, colour-mode, image and guider holders, copies the serial
 * number and details, then calls the DoSetCamera hook and connects the new camera. Commands and
 * exposure parameters are forwarded to the current camera.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class CameraHolderBase<ICam> : BaseHolder, IControlableCamera where ICam : IControlableCamera
	{
		#region Private
		ICam empty;
		SmartHandler<ICam> camera;

		SmartHandlerHolder<bool> isConnected;
		SmartHandlerHolder<CameraStatus> status;

		SmartHandler<string> serialNumber;
		SmartHandler<ICameraDetails> details;

		SmartHandlerHolder<CameraColourMode> colourMode;
		SmartFunctionHolder<IRawImage> imageGenerated;

		GuiderControlHolder guiderControl;
		#endregion

		/// <summary>
		/// When an editor camera is given, it is bound immediately, as SetCamera would do.
		/// </summary>
		public CameraHolderBase(ICam empty, ICam editor = default(ICam)) : base(false)
		{
			this.empty = empty;
			this.camera = new SmartHandler<ICam>();
			this.isConnected = new SmartHandlerHolder<bool>(false);
			this.status = new SmartHandlerHolder<CameraStatus>(CameraStatus.NotConnected);
			this.serialNumber = new SmartHandler<string>(string.Empty);
			this.details = new SmartHandler<ICameraDetails>(new CameraDetails());
			this.colourMode = new SmartHandlerHolder<CameraColourMode>(CameraColourMode.CameraDefault);
			// Cooling control is registered with the base holder under its property name and
			// starts with no value.
			this.CoolingControl = AddHolder<ICoolingControl>(Tools.GetPropertyName(() => CoolingControl), null);
			this.guiderControl = new GuiderControlHolder();
			this.imageGenerated = new SmartFunctionHolder<IRawImage>(null);

			if (editor != null)
				SetCamera(editor);
		}

		public bool SetCamera(ICam value)
		{
			if (value == null)
				value = empty;

            // Re-setting the same camera returns false and avoids a needless disconnect and
            // reconnect.
            if (Tools.AreTheSame(camera.Value, value))
				return false;

			SetFrom(value);

			if (camera.Value != null)
			{
				// Image forwarding is detached before the old camera disconnects. The check skips
				// the first call, when no camera is set yet.
				imageGenerated.Set(null);
				camera.Value.Disconnect();
			}

            isConnected.SetHandler(value.IsConnected);
            status.SetHandler(value.Status);
            // Serial number and details are copied as values, not bound, so they change only on
            // the next SetCamera.
            serialNumber.Value = value.SerialNumber;
            details.Value = value.Details;
            colourMode.SetHandler(value.ColourMode);

			imageGenerated.Set(value.ImageGenerated);

            guiderControl.Set(value.GuiderControl);
            
			// The camera is published after all bindings are in place, so observers of Camera see
			// consistent state.
			camera.Value = value;

			DoSetCamera(value);
			// Connecting is part of switching; its result does not affect the return value.
			value.Connect();

			return true;
		}

		protected virtual void DoSetCamera(ICam camera)
		{ }

		public bool Connect()
		{
			return camera.Value.Connect();
		}

		public void Disconnect()
		{
			camera.Value.Disconnect();
		}

		public void TakeImage(IExposureParams exposureParams)
		{
			camera.Value.TakeImage(exposureParams);
		}

		public void CancelImage()
		{
			camera.Value.CancelImage();
		}

		#region ICameraBase<ICam>

		public IExposureParams ExposureParams
		{
			get { return camera.Value.ExposureParams; }
		}

		public ISmartHandler<ICam> Camera
		{
			get { return this.camera; }
		}

		public ISmartHandler<bool> IsConnected
		{
			get { return this.isConnected; }
		}

		public ISmartHandler<CameraStatus> Status
		{
			get { return this.status; }
		}

		public ISmartHandler<CameraColourMode> ColourMode
		{
			get { return this.colourMode; }
		}

		public ISmartFunction<IRawImage> ImageGenerated
		{
			get { return this.imageGenerated; }
		}
        #endregion

        #region IControlableCamera
        public ISmartHandler<string> SerialNumber
        {
            get{ return serialNumber; }
        }

        /// <summary>
        /// The explicit ICamera members return the current plain values behind the public handlers.
        /// </summary>
        string ICamera.SerialNumber
        {
            get { return serialNumber.Value; }
        }

        public ISmartHandler<ICameraDetails> Details
        {
            get { return details; }
        }

        ICameraDetails ICamera.Details
        {
            get { return details.Value; }
        }
        
        public ICoolingControl CoolingControl { get; private set; }

		public IGuiderControl GuiderControl
		{
			get { return guiderControl; }
		}
		#endregion
	}

	public class CameraHolder : CameraHolderBase<IControlableCamera>, IControlableCamera
	{
		public CameraHolder() : base(Ixsalin.Image.Camera.Empty) { }

		/// <summary>
		/// Hides the base method with the same behaviour, typed for IControlableCamera.
		/// </summary>
		public new bool SetCamera(IControlableCamera value)
		{
			return base.SetCamera(value);
		}
	}
}
