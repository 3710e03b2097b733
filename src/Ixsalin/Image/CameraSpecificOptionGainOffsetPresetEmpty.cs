/*
 * Placeholder for a camera without this gain/offset preset. HasOption and HasPreset are both the
 * shared always-false handler, and Gain and Offset are local handlers starting at 0 that are never
 * sent anywhere, so the nullable helpers yield null.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionGainOffsetPresetEmpty : ICameraSpecificOptionGainOffsetPreset
    {
        public CameraSpecificOptionGainOffsetPresetEmpty()
        {
            this.Gain = new SmartHandler<ushort>(0);
            this.Offset = new SmartHandler<ushort>(0);
        }

        public ISmartHandler<bool> HasOption
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISmartHandler<bool> HasPreset
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISetableSmartHandler<ushort> Gain
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ushort> Offset
        {
            get;
            private set;
        }
    }
}
