/*
 * Forwards a boolean option through a stable object whose underlying option can be swapped. Set
 * points the HasOption and Value holders at another option's handlers, and Set(null) or Clear
 * detaches them. Code bound to this holder keeps one reference while the option behind it changes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionBoolHolder : ICameraSpecificOptionBool
    {
        private SmartHandlerHolder<bool> hasOption;
        private SmartSettableHandlerHolder<bool> value;

        public CameraSpecificOptionBoolHolder()
        {
            this.hasOption = new SmartHandlerHolder<bool>();
            // Unlike hasOption, the value holder is given false as its starting value.
            this.value = new SmartSettableHandlerHolder<bool>(false);
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(ICameraSpecificOptionBool option)
        {
            if (option == null)
            {
                this.hasOption.Clear();
                this.value.Clear();
            }
            else
            {
                this.hasOption.SetHandler(option.HasOption);
                this.value.SetHandler(option.Value);
            }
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
            get
            {
                return this.value;
            }
        }

    }
}
