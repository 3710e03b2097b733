/*
 * Sends guide commands for a camera's built-in guide port through the camera library, using a
 * handle and a flag that SetHandle sets together. Each command is silently dropped while the
 * handle is zero or the flag is false. The connection only switches its own reported state and
 * never contacts the device.
 */
#region using

using Ixsalin.Core;
using ArtemisDLL.NET;
using System;

#endregion

namespace Ixsalin.Image
{
    public class GuiderControl : IGuiderControl
    {
        public GuiderControl(IArtemisDLL dll)
        {
            this.dll = dll;
            this.handle = IntPtr.Zero;
            this.hasGuiding = new SmartHandler<bool>(false);
            this.connection = new DeviceConnection(() =>
            {
                this.connection.SetConnected();
            },
            () =>
            {
                this.connection.SetDisconnected();
            });
        }

        /// <summary>
        /// Until this is called with a non-zero handle and true, all guide commands are ignored.
        /// </summary>
        public void SetHandle(IntPtr handle, bool hasGuider)
        {
            this.handle = handle;
            this.hasGuiding.Value = hasGuider;
        }

        public void Guide(GuideDirection direction)
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }

            // The direction enum is passed to the library as its integer value.
            this.dll.Guide(this.handle, (int)direction);
        }

        public void GuidePort(int nibble)
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }

            // nibble is passed to the library unchanged; no range check is made here.
            this.dll.GuidePort(this.handle, nibble);
        }

        public void PulseGuide(GuideDirection direction, int ms)
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }

            // Direction is passed as its integer value and ms unchanged.
            this.dll.PulseGuide(this.handle, (int)direction, ms);
        }

        public void StopGuiding()
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }

            if (!this.hasGuiding.Value)
            {
                return;
            }

            this.dll.StopGuiding(this.handle);
        }

        public IDeviceConnection Connection
        {
            get { return this.connection; }
        }

        public ISmartHandler<bool> HasGuiderControl
        {
            get { return this.hasGuiding; }
        }

        private IArtemisDLL dll;
        private IntPtr handle;
        private SmartHandler<bool> hasGuiding;
        private DeviceConnection connection;
    }
}
