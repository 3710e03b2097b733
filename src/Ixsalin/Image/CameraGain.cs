/*
 * Exposes a camera's gain and offset, separately for normal and preview exposures, as ranged
 * integers backed by the Artemis DLL. SetHandle asks the device whether it supports gain, then
 * rebuilds the four ranges from the values it reports. After that, a change to any range value
 * sends the matching gain and offset pair to the device through SetGain.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class CameraGain : BaseListener, ICameraGain
	{
		#region private
		IArtemisDLL dll;
		IntPtr handle;
		SmartHandler<bool> hasGainControl;
		SmartRangeIntHolder gain;
		SmartRangeIntHolder previewGain;
		SmartRangeIntHolder offset;
		SmartRangeIntHolder previewOffset;
		#endregion

		public CameraGain(IArtemisDLL dll)
		{
			this.dll = dll;
			this.hasGainControl = new SmartHandler<bool>(false);
			this.gain = new SmartRangeIntHolder(new SmartRangeIntEmpty());
			this.previewGain = new SmartRangeIntHolder(new SmartRangeIntEmpty());
			this.offset = new SmartRangeIntHolder(new SmartRangeIntEmpty());
			this.previewOffset = new SmartRangeIntHolder(new SmartRangeIntEmpty());

			// Each listener sends a pair: a change to Gain also resends the current Offset, and
			// likewise for the preview pair.
			AddListen(this.Gain.Value, () => SetGain(false));
			AddListen(this.Offset.Value, () => SetGain(false));
			AddListen(this.PreviewGain.Value, () => SetGain(true));
			AddListen(this.PreviewOffset.Value, () => SetGain(true));
		}

		private void SetGain(bool isPreview)
		{
			// A zero handle means no device is bound or it lacks gain control, so nothing is sent.
			if (this.handle == IntPtr.Zero)
				return;
			var gainValue = isPreview ? this.PreviewGain.Value.Value : this.Gain.Value.Value;
			var offsetValue = isPreview ? this.PreviewOffset.Value.Value : this.Offset.Value.Value;
            dll.SetGain(handle, isPreview, gainValue, offsetValue);
		}

		public void SetHandle(IntPtr handle)
		{
			this.hasGainControl.Value = new SmartHandler<bool>(dll.HasGain(handle)).Value;

			if (this.HasGainControl.Value)
			{
				int gain, offset;
				dll.GetGain(handle, false, out gain, out offset);

				int pGain, pOffset;
				dll.GetGain(handle, true, out pGain, out pOffset);

				// The handle is zeroed while the ranges are rebuilt, so any listener fired by
				// SetFrom returns early in SetGain instead of writing the values just read back to
				// the device.
				this.handle = IntPtr.Zero;
				// Gain spans 0 to 63 and offset 1 to 512, both in steps of 1, each starting at the
				// device's current value.
				this.gain.SetFrom(SmartRangeInt.CreateLinear(0, 63, gain, 1));
				this.offset.SetFrom(SmartRangeInt.CreateLinear(1, 512, offset, 1));

				this.previewGain.SetFrom(SmartRangeInt.CreateLinear(0, 63, pGain, 1));
				this.previewOffset.SetFrom(SmartRangeInt.CreateLinear(1, 512, pOffset, 1));
				this.handle = handle;

			}
			else
			{
				// The handle stays zero, so later edits to the empty ranges never reach the
				// device.
				this.handle = IntPtr.Zero;
				this.gain.SetFrom(new SmartRangeIntEmpty());
				this.offset.SetFrom(new SmartRangeIntEmpty());

				this.previewGain.SetFrom(new SmartRangeIntEmpty());
				this.previewOffset.SetFrom(new SmartRangeIntEmpty());
			}
		}

		public ISmartHandler<bool> HasGainControl
		{
			get { return this.hasGainControl; }
		}

		public ISmartRangeInt Gain
		{
			get { return this.gain; }
		}

		public ISmartRangeInt PreviewGain
		{
			get { return this.previewGain; }
		}

		public ISmartRangeInt Offset
		{
			get { return this.offset; }
		}

		public ISmartRangeInt PreviewOffset
		{
			get { return this.previewOffset; }
		}

	}
}
