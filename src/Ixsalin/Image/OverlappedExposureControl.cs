/*
 * Drives a camera's overlapped exposure through an IArtemisDLL bound to a native camera handle.
 * SetHandle stores the handle and asks the DLL whether overlapped exposure and short mode are
 * supported. From then on, any change to Mode, MS or Lines resends the current configuration at
 * once. Gap is read from the DLL only when UpdateGap is called.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class OverlappedExposureControl : BaseListener, IOverlappedExposureControl
    {
        /// <summary>
        /// Stays zero until SetHandle is called, so DLL calls made before then receive IntPtr.Zero.
        /// </summary>
        private IntPtr handle;
        private IArtemisDLL dll;
        private SmartHandler<bool> hasOverlappedExposure;
        private SmartHandler<bool> hasShortMode;
        private SmartHandler<double> gap;

		public OverlappedExposureControl(IArtemisDLL dll)
		{
            this.dll = dll;
            this.handle = IntPtr.Zero;
            hasOverlappedExposure = new SmartHandler<bool>(false);
            hasShortMode = new SmartHandler<bool>(false);
            gap = new SmartHandler<double>(0);

            Mode = new SmartHandler<OverlappedExposureMode>(OverlappedExposureMode.None);
            // Both ranges run from 0 to 10000 in steps of 1, starting at 0.
            MS = SmartRangeInt.CreateLinear(0, 10000, 0, 1);
            Lines = SmartRangeInt.CreateLinear(0, 10000, 0, 1);
            // All three listeners call SendValues. A change to the inactive mode's value still
            // triggers a send, but only the active mode's value is sent.
            AddListen(Mode, SendValues);
            AddListen(MS.Value, SendValues);
            AddListen(Lines.Value, SendValues);
		}

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            bool isShortMode;
            // One DLL call returns the capability result, and the short-mode flag comes back
            // through an out parameter.
            this.hasOverlappedExposure.Value = this.dll.HasOverlappedExposure(this.handle, out isShortMode);
            this.hasShortMode.Value = isShortMode;
        }

        public void UpdateGap()
        {
            this.gap.Value = this.dll.GetOverlappedGap(this.handle);
        }

        /// <summary>
        /// Maps the selected mode to one DLL call: None clears overlapped exposure, MS sends MS's
        /// value, and Lines sends Lines' value. Any other enum value sends nothing.
        /// </summary>
        private void SendValues()
        {
            switch (Mode.Value)
            {
                case OverlappedExposureMode.None:
                    this.dll.SetOverlappedNone(this.handle);
                    break;
                case OverlappedExposureMode.MS:
                    this.dll.SetOverlappedMS(this.handle, MS.Value.Value);
                    break;
                case OverlappedExposureMode.Lines:
                    this.dll.SetOverlappedLines(this.handle, Lines.Value.Value);
                    break;
                default:
                    break;
            }
        }

        public ISmartHandler<bool> HasOverlappedExposure
        {
            get
            {
                return hasOverlappedExposure;
            }
        }

        public ISmartHandler<bool> HasShortMode
        {
            get
            {
                return hasShortMode;
            }
        }

        public ISetableSmartHandler<OverlappedExposureMode> Mode
        {
            get;
            private set;
        }

        public ISmartRangeInt MS
        {
            get;
            private set;
        }

        public ISmartRangeInt Lines
        {
            get;
            private set;
        }

        public ISmartHandler<double> Gap
        {
            get
            {
                return gap;
            }
        }
    }
}
