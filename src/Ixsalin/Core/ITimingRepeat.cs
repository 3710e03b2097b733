using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Describes how long to wait to generate a time.
    /// </summary>
    public interface ITimingRepeat
    {
        /// <summary>
        /// Given the current date, generate the data next time interval
        /// </summary>
        /// <param name="current">Current date</param>
        /// <returns>Generated next time data.</returns>
        DateTime GenerateNext(DateTime current);
    }
}
