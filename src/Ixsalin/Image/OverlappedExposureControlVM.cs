/*
 * Presents an overlapped exposure control to the view. A settings editor built over the control
 * supplies the editable fields, and HasOverlappedExposure is re-announced whenever the control's
 * flag changes so that bindings refresh.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class OverlappedExposureControlVM : VMBaseCore
    {
        private IOverlappedExposureControl control;

		public OverlappedExposureControlVM(IOverlappedExposureControl control)
            : base()
		{
            this.control = control;

            Settings = new SettingsEditor(control, true);

            AddFireChange(control.HasOverlappedExposure, () => HasOverlappedExposure);
		}

        public bool HasOverlappedExposure
        {
            get
            {
                // Reads the control's current flag on each access; nothing is cached.
                return control.HasOverlappedExposure.Value;
            }
        }

        public SettingsEditor Settings
        {
            get;
            private set;
        }
    }
}
