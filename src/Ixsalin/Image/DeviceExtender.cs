/*
 * Two devices count as the same when both Name and Serial match by C# string equality, which is
 * ordinal and case-sensitive.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class DeviceExtender
    {
        public static bool IsTheSameAs(this IDevice device, IDevice two)
        {
            // A null two throws here, because its Serial is read before any comparison.
            return IsTheSameAs(device, two.Serial, two.Name);
        }

        public static bool IsTheSameAs(this IDevice device, string serial, string name)
        {
            if (device.Name != name)
            {
                return false;
            }

            if (device.Serial != serial)
            {
                return false;
            }

            return true;
        }
    }
}
