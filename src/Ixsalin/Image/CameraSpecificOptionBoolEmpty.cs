/*
 * Stands in for a boolean option a camera lacks: HasOption is the shared always-false handler, and
 * Value is a local handler starting at false that no driver sees.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionBoolEmpty : ICameraSpecificOptionBool
    {
        public CameraSpecificOptionBoolEmpty()
        {
            this.Value = new SmartHandler<bool>(false);
        }


        public ISmartHandler<bool> HasOption
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISetableSmartHandler<bool> Value
        {
            get;
            set;
        }
    }
}
