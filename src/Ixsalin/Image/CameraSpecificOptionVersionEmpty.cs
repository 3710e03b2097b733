/*
 * Placeholder for a camera without a version option. HasOption is the shared always-false handler,
 * and major, minor and patch are local handlers at 0, so GetDesc on it gives "0.0.0".
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionVersionEmpty : ICameraSpecificOptionVersion
    {
        public CameraSpecificOptionVersionEmpty()
        {
            this.Major = new SmartHandler<int>(0);
            this.Minor = new SmartHandler<int>(0);
            this.Patch = new SmartHandler<int>(0);
        }

        public ISmartHandler<bool> HasOption
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISmartHandler<int> Major
        {
            get;
            private set;
        }

        public ISmartHandler<int> Minor
        {
            get;
            private set;
        }

        public ISmartHandler<int> Patch
        {
            get;
            private set;
        }
    }
}
