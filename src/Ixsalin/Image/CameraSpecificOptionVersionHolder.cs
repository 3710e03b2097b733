/*
 * Lets version consumers hold one object while the underlying version option changes. Each of
 * HasOption, Major, Minor and Patch is a holder. Set links all four to another option's handlers
 * and Set(null) or Clear empties them, so GetDesc works on this holder just as on a direct option.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionVersionHolder : ICameraSpecificOptionVersion
    {
        private SmartHandlerHolder<bool> hasOption;
        private SmartHandlerHolder<int> major;
        private SmartHandlerHolder<int> minor;
        private SmartHandlerHolder<int> patch;

        public CameraSpecificOptionVersionHolder()
        {
            this.hasOption = new SmartHandlerHolder<bool>();
            this.major = new SmartHandlerHolder<int>();
            this.minor = new SmartHandlerHolder<int>();
            this.patch = new SmartHandlerHolder<int>();
        }

        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Here HasOption is linked first, the reverse of CameraSpecificOptionVersion.SetHandle,
        /// which publishes HasOption after the numbers.
        /// </summary>
        public void Set(ICameraSpecificOptionVersion option)
        {
            if (option == null)
            {
                this.hasOption.Clear();
                this.major.Clear();
                this.minor.Clear();
                this.patch.Clear();
            }
            else
            {
                this.hasOption.SetHandler(option.HasOption);
                this.major.SetHandler(option.Major);
                this.minor.SetHandler(option.Minor);
                this.patch.SetHandler(option.Patch);
            }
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
