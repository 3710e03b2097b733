/*
 * Implements the gain/offset preset interface with four auto-properties that only this class can
 * assign, on top of the BaseHolder base type.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionGainOffsetPresetHolder : BaseHolder, ICameraSpecificOptionGainOffsetPreset
    {
        public CameraSpecificOptionGainOffsetPresetHolder()
        {
        }

        /// <summary>
        /// HasOption and HasPreset are read-only handlers, while Gain and Offset are settable ones,
        /// matching the interface.
        /// </summary>
        public ISmartHandler<bool> HasOption
        {
            get;
            private set;
        }

        public ISmartHandler<bool> HasPreset
        {
            get;
            private set;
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
