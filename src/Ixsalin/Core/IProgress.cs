namespace Ixsalin.Core
{
    /// <summary>
    /// Contains progress information.
    /// </summary>
    public interface IProgress
    {
        /// <summary>
        /// Is running flag.
        /// </summary>
        ISmartHandler<bool> IsRunning { get; }

        /// <summary>
        /// Percentage of progress.
        /// </summary>
        ISmartHandler<double> ProgressPercent { get; }
    }
}
