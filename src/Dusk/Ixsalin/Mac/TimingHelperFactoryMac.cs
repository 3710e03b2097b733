using Ixsalin.Core;

namespace Ixsalin.Mac
{
    /// <summary>
    /// Creates the timing helpers used on the Mac.
    /// </summary>
    public static class TimingHelperFactoryMac
    {
        /// <summary>
        /// Creates a timing helper that cycles every given number of milliseconds on the main
        /// thread once started.
        /// </summary>
        public static ITimingHelperManager CreateTimer(int cycleMS)
        {
            return new TimingHelperMac(cycleMS);
        }
    }
}
