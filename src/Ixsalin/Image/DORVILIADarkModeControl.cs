using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Shutter control on DORVILIA cameras
    /// </summary>
    public class DORVILIADarkModeControl : BaseListener, IDarkModeControl
    {
        /// <summary>
        /// The can control handler.
        /// </summary>
        private SmartHandler<bool> canControl;

        /// <summary>
        /// The DORVILIA handle.
        /// </summary>
        private uint handle;

        /// <summary>
        /// The DORVILIA dll.
        /// </summary>
        private Core.DORVILIA.IQSIDLL dll;

        /// <summary>
        /// Initializes a new instance of the <see cref="DORVILIADarkModeControl"/> class.
        /// </summary>
        /// <param name="dll">The dll.</param>
        public DORVILIADarkModeControl(Core.DORVILIA.IQSIDLL dll)
        {
            this.dll = dll;
            this.handle = 0;
            this.canControl = new SmartHandler<bool>(false);
            this.DarkMode = new SmartHandler<bool>(false);
            // The final false argument passed to AddListen is the only thing that separates this
            // listener from those set up with true elsewhere.
            this.AddListen(this.DarkMode, this.SetDarkMode, false);
        }

        /// <summary>
        /// Sets the handle.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="hasShutter">hasShutter</param>
        public void SetHandle(uint handle, bool hasShutter)
        {
            // DarkMode is always reset to false when a new handle is set. canControl is set after
            // that reset only when the camera has a shutter.
            this.handle = handle;
            if (!hasShutter)
            {
                this.canControl.Value = false;
                this.DarkMode.Value = false;
            }
            else
            {
                this.DarkMode.Value = false;
                this.canControl.Value = true;
            }
        }

        /// <summary>
        /// Sets the dark mode.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        private void SetDarkMode(bool value)
        {
            // With no shutter, any requested value is ignored and DarkMode keeps its current
            // value.
            if (!this.canControl.Value)
            {
                return;
            }

            this.DarkMode.Value = value;
        }

        /// <summary>
        /// Gets a value indicating whether can control.
        /// </summary>
        public ISmartHandler<bool> CanControl
        {
            get
            {
                return this.canControl;
            }
        }

        /// <summary>
        /// Gets a value indicating whether dark mode.
        /// </summary>
        public ISetableSmartHandler<bool> DarkMode { get; private set; }
    }
}
