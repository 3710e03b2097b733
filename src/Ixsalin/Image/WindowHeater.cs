/*
 * Exposes a camera window heater's power as a range with bounds 0 and 255 and sends each change to
 * the camera library. SetHandle reads the current power to learn whether a heater exists; the
 * shared Empty instance stands in when there is none.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class WindowHeater : BaseListener, IWindowHeater
    {
        public static IWindowHeater Empty
        {
            get
            {
                return empty;
            }
        }

        private IArtemisDLL dll;
        private IntPtr handle;
        private SmartHandler<bool> hasWindowHeater;

        public WindowHeater(IArtemisDLL dll)
        {
            this.dll = dll;
            this.hasWindowHeater = new SmartHandler<bool>(false);
            this.Power = SmartRangeInt.CreateLinear(0, 255, 0, 1);
            // The listener reads the handle field when it runs, so it uses the handle from the
            // latest SetHandle.
            AddListen(this.Power.Value, (v) =>
            {
                dll.SetWindowHeaterPower(handle, v);
            }, false);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;

            int value;
            // A failed read counts as no heater: the flag turns false and Power is set to 0.
            if (dll.GetWindowHeaterPower(handle, out value))
            {
                this.hasWindowHeater.Value = true;
                this.Power.Value.Value = value;
            }
            else
            {
                DebugReporter.WriteMessage("Can't Get Window Heater Power");
                this.hasWindowHeater.Value = false;
                this.Power.Value.Value = 0;
            }
        }

        public ISmartHandler<bool> HasWindowHeater
        {
            get { return this.hasWindowHeater; }
        }

        public ISmartRangeInt Power { get; private set; }

        private static IWindowHeater empty = new WindowHeaterEmpty();
    }
}
