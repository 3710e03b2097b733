/*
 * Implements the overlapped exposure interface for when the feature is absent. Both capability
 * flags are always false, MS and Lines return SmartRangeInt.Empty, and nothing here acts on Mode.
 * One shared instance is exposed through App.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class OverlappedExposureControlEmpty : IOverlappedExposureControl
    {
        public static IOverlappedExposureControl App
        {
            get
            {
                return app;
            }
        }

		public OverlappedExposureControlEmpty()
		{
            Mode = new SmartHandler<OverlappedExposureMode>(OverlappedExposureMode.None);
            // Created with no initial value and never updated here.
            Gap = new SmartHandler<double>();
		}

        public ISmartHandler<bool> HasOverlappedExposure
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISmartHandler<bool> HasShortMode
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISetableSmartHandler<OverlappedExposureMode> Mode
        {
            get;
            private set;
        }

        public ISmartRangeInt MS
        {
            get
            {
                return SmartRangeInt.Empty;
            }
        }

        public ISmartRangeInt Lines
        {
            get
            {
                return SmartRangeInt.Empty;
            }
        }

        public ISmartHandler<double> Gap
        {
            get;
            private set;
        }

        /// <summary>
        /// Set when the type is initialised, so App returns the same instance every time.
        /// </summary>
        private static IOverlappedExposureControl app = new OverlappedExposureControlEmpty();
    }
}
