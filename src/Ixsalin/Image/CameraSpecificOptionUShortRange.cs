/*
 * Links one numeric camera option that has a driver-reported range to the Artemis driver.
 * SetHandle checks for the option and either clears the range or fills it from the driver's
 * minimum, maximum and current value. Afterwards, changes to the inner value handler are sent back
 * through SendValue. The isUpdating flag covers the load, so the freshly read value is not written
 * straight back.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{

    public static class ICameraSpecificOptionUShortRangeExtender
    {
        public static ushort? GetNullableValue(this ICameraSpecificOptionUShortRange option)
        {
            if (option.HasOption.Value)
            {
                // The range holds its value as an int, so it is narrowed back to ushort; values
                // loaded from the driver arrive as ushort and fit.
                return (ushort)option.Value.Value.Value;
            }
            return null;
        }
    }

    public class CameraSpecificOptionUShortRange : BaseListener, ICameraSpecificOptionUShortRange
    {
        private IntPtr handle;
        private ushort id;
        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> hasOption;
        private SmartRangeIntHolder value;
        private bool isUpdating;

        public CameraSpecificOptionUShortRange(ushort id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            this.hasOption = new SmartHandler<bool>(false);
            this.value = new SmartRangeIntHolder();
            // The listener is attached to the inner value handler of the range, not to the range
            // object itself, so only changes reported by that handler reach SendValue.
            this.AddListen(this.Value.Value, this.SendValue);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            this.hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, this.id);
            this.isUpdating = true;
            if (!hasOption.Value)
            {
                this.value.Clear();
            }
            else
            {
                ushort temp;
                ushort temp_min, temp_max;
                if (this.artemisDLL.CameraSpecificOptionGet(handle, this.id, out temp_min, out temp_max, out temp) == 0)
                {
                    // If the driver read returns nonzero, the range keeps whatever it held before
                    // this call.
                    this.value.SetFrom(SmartRangeInt.CreateLinear(temp_min, temp_max, temp, 1));
                }
            }
            this.isUpdating = false;
        }

        private void SendValue()
        {
            if (this.handle == System.IntPtr.Zero || this.isUpdating)
            {
                return;
            }
            this.artemisDLL.CameraSpecificOptionSet(this.handle, this.id, this.Value.Value.Value);
        }

        public ISmartHandler<bool> HasOption
        {
            get
            {
                return this.hasOption;
            }
        }

        public ISmartRangeInt Value
        {
            get
            {
                return this.value;
            }
        }

    }
}
