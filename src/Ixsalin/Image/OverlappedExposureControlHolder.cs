/*
 * Gives consumers an overlapped exposure interface they can bind to once while the control behind
 * it changes. Set points each of the six holders at the matching member of the given control.
 * Set(null) or Clear clears all six holders.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class OverlappedExposureControlHolder : IOverlappedExposureControl
    {
        private SmartHandlerHolder<bool> hasOverlappedExposure;
        private SmartHandlerHolder<bool> hasShortMode;
        private SmartSettableHandlerHolder<OverlappedExposureMode> mode;
        private SmartRangeIntHolder ms;
        private SmartRangeIntHolder lines;
        private SmartHandlerHolder<double> gap;

		public OverlappedExposureControlHolder()
		{
            hasOverlappedExposure = new SmartHandlerHolder<bool>();
            hasShortMode = new SmartHandlerHolder<bool>();
            // Only the mode holder gets an initial value, None.
            mode = new SmartSettableHandlerHolder<OverlappedExposureMode>(OverlappedExposureMode.None);
            ms = new SmartRangeIntHolder();
            lines = new SmartRangeIntHolder();
            gap = new SmartHandlerHolder<double>();
		}

        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// The flag, mode and gap holders take the control's handlers through SetHandler, while the
        /// two ranges go through SetFrom. Passing OverlappedExposureControlEmpty.App instead of
        /// null gives always-false flags and empty ranges rather than cleared holders.
        /// </summary>
        public void Set(IOverlappedExposureControl control)
        {
            if (control == null)
            {
                hasOverlappedExposure.Clear();
                hasShortMode.Clear();
                mode.Clear();
                ms.Clear();
                lines.Clear();
                gap.Clear();
                return;
            }

            hasOverlappedExposure.SetHandler(control.HasOverlappedExposure);
            hasShortMode.SetHandler(control.HasShortMode);
            mode.SetHandler(control.Mode);
            ms.SetFrom(control.MS);
            lines.SetFrom(control.Lines);
            gap.SetHandler(control.Gap);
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
            get
            {
                return mode;
            }
        }

        public ISmartRangeInt MS
        {
            get
            {
                return ms;
            }
        }

        public ISmartRangeInt Lines
        {
            get
            {
                return lines;
            }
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
