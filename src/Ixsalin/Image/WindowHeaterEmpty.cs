/*
 * Placeholder heater that reports no heater and a power range with both bounds at 0.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class WindowHeaterEmpty : IWindowHeater
    {
        public WindowHeaterEmpty()
        {
            this.HasWindowHeater = new SmartHandler<bool>(false);
            this.Power = SmartRangeInt.CreateLinear(0, 0, 0, 1);
        }

        public ISmartHandler<bool> HasWindowHeater { get; private set; }

        public ISmartRangeInt Power { get; private set; }
    }
}
