/*
 * Reads a camera's version number for one option id from the Artemis driver and formats it as
 * text. SetHandle asks the driver whether the option exists. If it does not, the three parts are
 * cleared; otherwise all three are read in one call. The parts are read-only to callers, and
 * nothing here writes back to the driver.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class ICameraSpecificOptionVersionExtender
    {
        public static String GetDesc(this ICameraSpecificOptionVersion version, string separator = ".")
        {
            // Index 0 is the separator, so major 2, minor 10 and patch 3 give "2.10.3" by default,
            // or "2_10_3" when "_" is passed.
            return String.Format("{1}{0}{2}{0}{3}", separator, version.Major.Value, version.Minor.Value, version.Patch.Value);
        }
    }

    public class CameraSpecificOptionVersion : BaseListener, ICameraSpecificOptionVersion
    {
        private IntPtr handle;
        private ushort id;
        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> hasOption;
        private SmartHandler<int> major;
        private SmartHandler<int> minor;
        private SmartHandler<int> patch;

        public CameraSpecificOptionVersion(ushort id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            this.hasOption = new SmartHandler<bool>(false);
            this.major = new SmartHandler<int>(0);
            this.minor = new SmartHandler<int>(0);
            this.patch = new SmartHandler<int>(0);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            bool hO = this.artemisDLL.HasCameraSpecificOption(handle, this.id);
            // If the driver read returns nonzero, the parts keep the numbers from before this
            // call.
            if (!hO)
            {
                this.major.ClearValue();
                this.minor.ClearValue();
                this.patch.ClearValue();
            } else
            {
                ushort temp_major, temp_minor, temp_patch;
                if (this.artemisDLL.CameraSpecificOptionGet(handle, this.id, out temp_major, out temp_minor, out temp_patch) == 0)
                {
                    this.major.Value = temp_major;
                    this.minor.Value = temp_minor;
                    this.patch.Value = temp_patch;
                }
            }
            // HasOption is updated last, after the parts are cleared or filled, so a change to it
            // comes once the numbers are in place.
            this.hasOption.Value = hO;
        }

        public ISmartHandler<bool> HasOption
        {
            get
            {
                return this.hasOption;
            }
        }

        public ISmartHandler<int> Major
        {
            get
            {
                return this.major;
            }
        }

        public ISmartHandler<int> Minor
        {
            get
            {
                return this.minor;
            }
        }

        public ISmartHandler<int> Patch
        {
            get
            {
                return this.patch;
            }
        }
    }
}
