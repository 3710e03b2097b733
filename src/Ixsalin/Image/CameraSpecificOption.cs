/*
 * Exposes camera-specific options as observable values tied to a device handle. SetHandle reads
 * availability and the current setting from the device into HasOption and Value. While that read
 * runs, an isUpdating flag stops the Value listener from writing the same value back. After that,
 * any change to Value is sent to the device through SendValue, but only once a non-zero handle is
 * stored. The DORVILIA classes reach the device through delegates with a uint handle, and
 * CameraSpecificOption does so through IArtemisDLL by option id. The Empty classes give fixed,
 * unavailable options, and the Holder classes give stable objects that are rebound with Set.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public class DORVILIACameraSpecificOptionBool : BaseListener, ICameraSpecificOptionBool
    {
        /// <summary>
        /// Receives the handle and the new value. Its bool result is not used here.
        /// </summary>
        private Func<uint, bool, bool> setFunc;
        /// <summary>
        /// DORVILIAFunc delegates are called as (handle, out value).
        /// </summary>
        private DORVILIAFunc<bool> getFunc;
        private DORVILIAFunc<bool> canSetFunc;

        private uint handle;
        private SmartHandler<bool> hasOption;
        private bool isUpdating;
        /// <summary>
        /// Assigned only by the second constructor. With the first constructor it stays false, so
        /// availability comes only from canSetFunc.
        /// </summary>
        private bool canSet;

        /// <summary>
        /// hasOption starts false and is asked of canSetFunc again on every SetHandle.
        /// </summary>
        public DORVILIACameraSpecificOptionBool(
            Func<uint, bool, bool> setFunc, 
            DORVILIAFunc<bool> getFunc,
            DORVILIAFunc<bool> canSetFunc)
        {
            this.canSetFunc = canSetFunc;
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.handle = 0;
            this.hasOption = new SmartHandler<bool>(false);

            this.Value = new SmartHandler<bool>();
            AddListen(Value, SendValue, false);
        }

        /// <summary>
        /// Availability is fixed: hasOption starts as canSet, and since canSetFunc is null,
        /// SetHandle never changes it.
        /// </summary>
        public DORVILIACameraSpecificOptionBool(
            Func<uint, bool, bool> setFunc,
            DORVILIAFunc<bool> getFunc,
            bool canSet = true)
        {
            this.canSet = canSet;
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.handle = 0;
            this.hasOption = new SmartHandler<bool>(canSet);

            this.Value = new SmartHandler<bool>();
            AddListen(Value, SendValue, false);
        }

        public void SetHandle(uint handle)
        {
            this.handle = handle;
            // Only the first constructor supplies canSetFunc. Its answer replaces hasOption for
            // this handle.
            if (canSetFunc != null)
            {
                bool res;
                canSetFunc(handle, out res);
                hasOption.Value = res;
            }
            // While isUpdating is set, SendValue returns early, so loading the device's setting
            // never writes it straight back.
            isUpdating = true;
            // Either availability source allows the read. Otherwise Value is forced to false so an
            // unavailable option does not keep a value from a previous handle.
            if (hasOption.Value || canSet)
            {
                bool bValue;
                getFunc(handle, out bValue);
                Value.Value = bValue;
            }
            else
                Value.Value = false;
            isUpdating = false;
        }

        private void SendValue()
        {
            // Nothing is written before SetHandle has supplied a handle (0 until then) or while a
            // read-back is in progress.
            if (handle == 0 || isUpdating)
                return;
            setFunc(handle, Value.Value);
        }

        public ISmartHandler<bool> HasOption { get { return hasOption; } }
        public ISetableSmartHandler<bool> Value { get; private set; }
    }

    /// <summary>
    /// Same protocol as the bool version for any T. An unavailable option resets Value to
    /// default(T).
    /// </summary>
    public class DORVILIACameraSpecificOption<T> : BaseListener, ICameraSpecificOption<T>
    {
        private uint handle;
        private Func<uint, T, bool> setFunc;
        private DORVILIAFunc<T> getFunc;
        private DORVILIAFunc<bool> canSetFunc;

        private SmartHandler<bool> hasOption;
        private bool isUpdating;
        private bool canSet;

        public DORVILIACameraSpecificOption(
            Func<uint, T, bool> setFunc,
            DORVILIAFunc<T> getFunc,
            DORVILIAFunc<bool> canSetFunc)
        {
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.canSetFunc = canSetFunc;
            this.handle = 0;
            this.hasOption = new SmartHandler<bool>(false);

            this.Value = new SmartHandler<T>(default(T));
            AddListen(Value, SendValue, false);
        }
        public DORVILIACameraSpecificOption(
            Func<uint, T, bool> setFunc,
            DORVILIAFunc<T> getFunc,
            bool canSet = true)
        {
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.canSet = canSet;
            this.handle = 0;
            this.hasOption = new SmartHandler<bool>(canSet);

            this.Value = new SmartHandler<T>(default(T));
            AddListen(Value, SendValue, false);
        }

        public void SetHandle(uint handle)
        {
            this.handle = handle;
            if (canSetFunc != null)
            {
                bool res;
                canSetFunc(handle, out res);
                hasOption.Value = res;
            }
            // Suppresses SendValue while Value is loaded from the device.
            isUpdating = true;
            if (hasOption.Value || canSet)
            {
                T value;
                getFunc(handle, out value);
                Value.Value = value;
            }
            else
                Value.Value = default(T);
            isUpdating = false;
        }

        private void SendValue()
        {
            if (handle ==  0 || isUpdating)
                return;

            setFunc(handle, Value.Value);
        }

        public ISmartHandler<bool> HasOption { get { return hasOption; } }
        public ISetableSmartHandler<T> Value { get; private set; }
    }

    /// <summary>
    /// Asks the DLL by numeric id whether the option exists, and uses converter to turn the raw
    /// ushort it reads into T.
    /// </summary>
    public class CameraSpecificOption<T> : BaseListener, ICameraSpecificOption<T>
    {
        private IntPtr handle;
        private ushort id;
        private IArtemisDLL artemisDLL;
        private Func<ushort, T> converter;
        private SmartHandler<bool> hasOption;
        private bool isUpdating;

        public CameraSpecificOption(ushort id, IArtemisDLL artemisDLL, Func<ushort, T> converter)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.converter = converter;
            this.handle = IntPtr.Zero;
            this.hasOption = new SmartHandler<bool>(false);

            this.Value = new SmartHandler<T>(default(T));
            AddListen(Value, SendValue, false);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            // Asked again for every new handle, so switching cameras refreshes HasOption.
            this.hasOption.Value = artemisDLL.HasCameraSpecificOption(handle, id);
            isUpdating = true;
            if (!hasOption.Value)
                this.Value.Value = default(T);
            else
            {
                ushort sValue;
                var result = artemisDLL.CameraSpecificOptionGet(handle, id, out sValue);
                // A failed read leaves Value at what it held before, unlike the unavailable
                // branch, which resets it to default(T).
                if (result == ArtemisError.OK)
                {
                    this.Value.Value = converter(sValue);
                }
            }
            isUpdating = false;
        }

        private void SendValue()
        {
            if (handle == IntPtr.Zero || isUpdating)
                return;

            // Value.Value is passed to the DLL as it is, with no converter applied on this path.
            artemisDLL.CameraSpecificOptionSet(handle, id, Value.Value);
        }

        public ISmartHandler<bool> HasOption { get { return hasOption; } }
        public ISetableSmartHandler<T> Value { get; private set; }
    }

    /// <summary>
    /// HasOption is always false. Value is a plain handler, and nothing in this class sends its
    /// changes to a device.
    /// </summary>
    public class CameraSpecificOptionEmpty<T> : ICameraSpecificOption<T>
    {
        public CameraSpecificOptionEmpty()
        {
            this.Value = new SmartHandler<T>(default(T));
        }

        public ISmartHandler<bool> HasOption { get { return SmartHandler.AlwaysFalse; } }
        public ISetableSmartHandler<T> Value { get; set; }
    }

    /// <summary>
    /// Gives consumers HasOption and Value objects that stay the same while the option behind them
    /// is swapped by Set. Passing null clears both.
    /// </summary>
    public class CameraSpecificOptionHolder<T> : ICameraSpecificOption<T>
    {
        private SmartHandlerHolder<bool> hasOption;
        private SmartSettableHandlerHolder<T> value;

        public CameraSpecificOptionHolder()
        {
            this.hasOption = new SmartHandlerHolder<bool>();
            this.value = new SmartSettableHandlerHolder<T>(default(T));
        }

        public void Clear()
        {
            Set(null);
        }
        public void Set(ICameraSpecificOption<T> option)
        {
            if (option == null)
            {
                hasOption.Clear();
                value.Clear();
                return;
            }
            hasOption.SetHandler(option.HasOption);
            this.value.SetHandler(option.Value);
        }

        public ISmartHandler<bool> HasOption { get { return hasOption; } }
        public ISetableSmartHandler<T> Value { get { return value; } }
    }

    /// <summary>
    /// Value is refreshed only on demand through RefreshValue, and every change to Address is
    /// written to the device right away.
    /// </summary>
    public class CameraSpecificOptionsDebugIOLine : BaseListener, ICameraSpecificOptionsDebugIOLine
    {
        private SmartHandler<bool> value;
        private IntPtr handle;

        public CameraSpecificOptionsDebugIOLine(ushort id, IArtemisDLL artemisDLL)
        {
            this.handle = IntPtr.Zero;
            this.Address = SmartRangeInt.CreateLinear(0, 0x1ff, 0, 1);
            this.value = new SmartHandler<bool>(false);

            this.RefreshValue = new SmartAction(() =>
            {
                ushort address;
                bool bValue;
                // The read also returns an address, which is discarded. Value changes only when
                // the result is OK.
                var result = artemisDLL.CameraSpecificOptionGet(handle, id, out address, out bValue);
                if (result == ArtemisError.OK)
                    value.Value = bValue;
            });

            // This listener has no handle or isUpdating check, so it calls the DLL with whatever
            // handle is stored, which is IntPtr.Zero before SetHandle.
            AddListen(Address.Value, () =>
            {
                artemisDLL.CameraSpecificOptionSet(handle, id, Address.Value.Value);
            }, false);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            // Reading right after the handle is stored makes Value reflect the new device.
            RefreshValue.Perform();
        }


        public ISmartRangeInt Address { get; private set; }
        public ISmartHandler<bool> Value { get { return value; } }
        public ISmartAction RefreshValue { get; private set; }
    }

    public class CameraSpecificOptionsDebugIOLineEmpty : ICameraSpecificOptionsDebugIOLine
    {
        /// <summary>
        /// One shared instance that reports no address, a false value and an empty action.
        /// </summary>
        private static CameraSpecificOptionsDebugIOLineEmpty empty = new CameraSpecificOptionsDebugIOLineEmpty();
        public static ICameraSpecificOptionsDebugIOLine Empty { get { return empty; } }

        public ISmartRangeInt Address { get { return SmartRangeInt.Empty; } }
        public ISmartHandler<bool> Value { get { return SmartHandler.AlwaysFalse; } }
        public ISmartAction RefreshValue { get { return SmartAction.Empty; } }
    }

    public class CameraSpecificOptionsDebugIOLineHolder : ICameraSpecificOptionsDebugIOLine
    {
        private SmartRangeIntHolder address;
        private SmartHandlerHolder<bool> value;
        private SmartActionHolder refreshValue;

        public CameraSpecificOptionsDebugIOLineHolder()
        {
            this.address = new SmartRangeIntHolder();
            this.value = new SmartHandlerHolder<bool>();
            this.refreshValue = new SmartActionHolder();
        }

        public void Clear()
        {
            Set(null);
        }
        /// <summary>
        /// Null clears all three holders. Otherwise each is rebound to the matching member of the
        /// given line.
        /// </summary>
        public void Set(ICameraSpecificOptionsDebugIOLine debug)
        {
            if (debug == null)
            {
                this.address.Clear();
                this.value.Clear();
                this.refreshValue.Clear();
                return;
            }
            this.address.SetFrom(debug.Address);
            this.value.SetHandler(debug.Value);
            this.refreshValue.SetAction(debug.RefreshValue);
        }

        public ISmartRangeInt Address { get { return address; } }
        public ISmartHandler<bool> Value { get { return value; } }
        public ISmartAction RefreshValue { get { return refreshValue; } }
    }
}
