/*
 * Placeholder for a missing ranged option: HasOption is the shared always-false handler and Value
 * starts as SmartRangeInt.Empty, though the public setter still lets a caller replace it.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionUShortRangeEmpty : ICameraSpecificOptionUShortRange
    {
        public CameraSpecificOptionUShortRangeEmpty()
        {
            this.Value = SmartRangeInt.Empty;
        }

        public ISmartHandler<bool> HasOption
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISmartRangeInt Value
        {
            get;
            set;
        }
    }
}
