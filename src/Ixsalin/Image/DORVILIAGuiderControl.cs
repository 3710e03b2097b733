using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    /// <summary>
    /// Direct guide control for DORVILIA cameras
    /// </summary>
    public class DORVILIAGuiderControl : IGuiderControl
    {
        /// <summary>
        /// Dorvilia dll.
        /// </summary>
        private IQSIDLL dll;

        /// <summary>
        /// The camera handle.
        /// </summary>
        private uint handle;

        /// <summary>
        /// Does this camera have guide control.
        /// </summary>
        private SmartHandler<bool> hasGuiding;

        /// <summary>
        /// The connection.
        /// </summary>
        private DeviceConnection connection;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DORVILIAGuiderControl"/> class.
        /// </summary>
        /// <param name="dll">The dll.</param>
        public DORVILIAGuiderControl(IQSIDLL dll)
        {
            this.dll = dll;
            this.handle = 0;
            this.hasGuiding = new SmartHandler<bool>(false);
            // Connect and disconnect only change the connection state; no device calls are made.
            this.connection = new DeviceConnection(() => this.connection.SetConnected(), () => this.connection.SetDisconnected());
        }

        /// <summary>
        /// Sets the handle.
        /// </summary>
        /// <param name="handle">The value.</param>
        /// <param name="hasGuider">hasGuider</param>
        public void SetHandle(uint handle, bool hasGuider)
        {
            // Handle 0 turns off every guide call, whatever hasGuider was given.
            this.handle = handle;
            this.hasGuiding.Value = hasGuider;
        }

        /// <summary>
        /// Guides the specified direction.
        /// </summary>
        /// <param name="direction">The direction.</param>
        public void Guide(GuideDirection direction)
        {
            if (this.handle == 0)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }
        }

        /// <summary>
        /// Guides the port.
        /// </summary>
        /// <param name="nibble">The nibble.</param>
        public void GuidePort(int nibble)
        {
            if (this.handle == 0)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }
        }

        /// <summary>
        /// Pulses the guide.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <param name="ms">The ms.</param>
        public void PulseGuide(GuideDirection direction, int ms)
        {
            if (this.handle == 0)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }

            // GuideDirection is cast straight to DORVILIA_GuideDirection, so both enums must have
            // matching numeric values.
            this.dll.PulseGuide(this.handle, (DORVILIA_GuideDirection)direction, ms);
        }

        /// <summary>
        /// Stops the guiding.
        /// </summary>
        public void StopGuiding()
        {
            if (this.handle == 0)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public IDeviceConnection Connection
        {
            get
            {
                return this.connection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether has guider control.
        /// </summary>
        public ISmartHandler<bool> HasGuiderControl
        {
            get
            {
                return this.hasGuiding;
            }
        }
    }
}
