/*
 * Gives a ranged option one stable object whose source can change. Set links HasOption to the
 * given option's handler and takes the range through SetFrom, while Set(null) or Clear empties
 * both.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionUShortRangeHolder : ICameraSpecificOptionUShortRange
    {
        private SmartHandlerHolder<bool> hasOption;
        private SmartRangeIntHolder value;

        public CameraSpecificOptionUShortRangeHolder()
        {
            this.hasOption = new SmartHandlerHolder<bool>();
            this.value = new SmartRangeIntHolder();
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(ICameraSpecificOptionUShortRange option)
        {
            if (option == null)
            {
                this.hasOption.Clear();
                this.value.Clear();
            }
            else
            {
                this.hasOption.SetHandler(option.HasOption);
                // The range goes through SetFrom rather than a handler link, the same call
                // CameraSpecificOptionUShortRange uses to load driver data.
                this.value.SetFrom(option.Value);
            }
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
