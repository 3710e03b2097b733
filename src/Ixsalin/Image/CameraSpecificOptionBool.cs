/*
 * Links one boolean camera option, picked by a numeric id, to the Artemis driver interface.
 * SetHandle binds a camera handle, asks the driver whether that camera has the option and loads
 * its current state into Value. After that, each change reported on Value is written back to the
 * driver through SendValue. The isUpdating flag separates loading from sending, so SendValue
 * returns early for values read from the camera while SetHandle runs.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionBool : BaseListener, ICameraSpecificOptionBool
    {
        private IntPtr handle;
        private ushort id;
        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> hasOption;
        private bool isUpdating;

        public CameraSpecificOptionBool(ushort id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            this.hasOption = new SmartHandler<bool>(false);
            this.Value = new SmartHandler<bool>(false);
            this.AddListen(this.Value, this.SendValue);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            this.hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, this.id);
            this.isUpdating = true;
            // Without the option, Value is forced to false; if the driver read returns nonzero,
            // Value keeps whatever it held before.
            if (!hasOption.Value)
            {
                this.Value.Value = false;
            }
            else
            {
                bool temp;
                if (this.artemisDLL.CameraSpecificOptionGet(handle, this.id, out temp) == 0)
                {
                    this.Value.Value = temp;
                }
            }
            this.isUpdating = false;
        }

        private void SendValue()
        {
            // Before SetHandle the handle is Zero, so changes stay local and nothing reaches the
            // driver.
            if (this.handle == System.IntPtr.Zero || this.isUpdating)
            {
                return;
            }
            this.artemisDLL.CameraSpecificOptionSet(this.handle, this.id, this.Value.Value);
        }

        public ISmartHandler<bool> HasOption
        {
            get
            {
                return this.hasOption;
            }
        }

        public ISetableSmartHandler<bool> Value
        {
            get;
            private set;
        }
    }
}
