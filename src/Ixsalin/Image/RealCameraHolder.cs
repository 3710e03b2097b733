/*
 * Extends the camera holder with hot-pixel and column-repair members for real cameras. Each
 * hot-pixel member is exposed through a holder, so its reference stays fixed across camera swaps.
 * The base SetCamera calls DoSetCamera, which rebinds every hot-pixel holder to the new camera and
 * replaces the column-repair reference. Shutdown sets the camera to null, which the base replaces
 * with the empty real camera after disconnecting the previous one.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
	public class RealCameraHolder : CameraHolderBase<IRealCamera>, IRealCamera, IShutdown
	{
		/// <summary>
		/// The holders must exist before the optional SetCamera below, because DoSetCamera writes
		/// into them.
		/// </summary>
		public RealCameraHolder(IRealCamera value = null) : base(Ixsalin.Image.Camera.EmptyReal)
		{
			clearHotPixels = new SmartActionHolder();
			reCalcHotPixels = new SmartActionHolder();
			cancelHotPixelCalc = new SmartActionHolder();
			hotPixelCalcFinished = new SmartFunctionHolder<IPermanentHotPixelResults>();
			hotPixelCalcEndTime = new SmartHandlerHolder<DateTime>();
			hasHotPixels = new SmartHandlerHolder<bool>();
			hotPixelCalcState = new SmartHandlerHolder<PermanentHotPixelCalcState>();
			columnRepair = CameraColumnRepair.Empty;

            if (value != null)
                SetCamera(value);
		}

		public void Shutdown()
		{
            SetCamera(null);
		}

		#region private

		SmartActionHolder clearHotPixels;
		SmartActionHolder reCalcHotPixels;
		SmartActionHolder cancelHotPixelCalc;
		SmartFunctionHolder<IPermanentHotPixelResults> hotPixelCalcFinished;
		SmartHandlerHolder<DateTime> hotPixelCalcEndTime;
		SmartHandlerHolder<bool> hasHotPixels;
		SmartHandlerHolder<PermanentHotPixelCalcState> hotPixelCalcState;

		ICameraColumnRepair columnRepair;
		#endregion

		protected override void DoSetCamera(IRealCamera value)
		{
			// A null camera detaches every holder and falls back to the empty column repair.
			if (value == null)
			{
				clearHotPixels.SetAction(null);
				reCalcHotPixels.SetAction(null);
				cancelHotPixelCalc.SetAction(null);
				hotPixelCalcFinished.Set(null);
				hotPixelCalcEndTime.SetHandler(null);
				hasHotPixels.SetHandler(null);
				hotPixelCalcState.SetHandler(null);
				columnRepair = CameraColumnRepair.Empty;
				return;
			}

			clearHotPixels.SetAction(value.ClearHotPixels);
			reCalcHotPixels.SetAction(value.ReCalcHotPixels);
			cancelHotPixelCalc.SetAction(value.CancelHotPixelCalc);
			hotPixelCalcFinished.Set(value.HotPixelCalcFinished);
			hotPixelCalcEndTime.SetHandler(value.HotPixelCalcEndTime);
			hasHotPixels.SetHandler(value.HasHotPixels);
			hotPixelCalcState.SetHandler(value.HotPixelCalcState);
			// Column repair is replaced by reference, not held. A caller that kept the previous
			// ColumnRepair still sees the old camera's object.
			columnRepair = value.ColumnRepair;
		}

        #region IControlableCamera
        public string SerialNumber { get; private set; }
        public ICameraDetails Details { get; private set; }

        public ISmartAction ClearHotPixels
        {
            get { return clearHotPixels; }
        }

        public ISmartAction ReCalcHotPixels
        {
            get { return reCalcHotPixels; }
        }

        public ISmartAction CancelHotPixelCalc
        {
            get { return cancelHotPixelCalc; }
        }

        public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished
        {
            get { return hotPixelCalcFinished; }
        }

        public ISmartHandler<DateTime> HotPixelCalcEndTime
        {
            get { return hotPixelCalcEndTime; }
        }

        public ISmartHandler<bool> HasHotPixels
        {
            get { return hasHotPixels; }
        }

        public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState
        {
            get { return hotPixelCalcState;}
        }

        public ICameraColumnRepair ColumnRepair
        {
            get { return columnRepair; }
        }
        #endregion

    }
}
