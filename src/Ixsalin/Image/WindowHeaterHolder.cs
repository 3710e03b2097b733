/*
 * Presents whichever IWindowHeater is currently assigned through its own holder objects, so one
 * WindowHeaterHolder can stand for different heaters over time. SetFrom points the holders at a
 * heater's HasWindowHeater and Power; null, and therefore Clear, clears both holders.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class WindowHeaterHolder : IWindowHeater
    {
        private SmartHandlerHolder<bool> hasWindowHeater;
        private SmartRangeIntHolder power;

        /// <summary>
        /// With null, the holders stay as freshly created and Clear is not called.
        /// </summary>
        public WindowHeaterHolder(IWindowHeater heater = null)
        {
            this.hasWindowHeater = new SmartHandlerHolder<bool>();
            this.power = new SmartRangeIntHolder();

            if (heater != null)
            {
                this.SetFrom(heater);
            }
        }

        public void Clear()
        {
            this.SetFrom(null);
        }

        public void SetFrom(IWindowHeater heater)
        {
            if (heater == null)
            {
                this.hasWindowHeater.Clear();
                this.power.Clear();
                return;
            }

            this.hasWindowHeater.SetHandler(heater.HasWindowHeater);
            this.power.SetFrom(heater.Power);
        }

        public ISmartHandler<bool> HasWindowHeater
        {
            get { return this.hasWindowHeater; }
        }

        public ISmartRangeInt Power
        {
            get { return this.power; }
        }
    }
}
