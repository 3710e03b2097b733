namespace Ixsalin.Core
{
    /// <summary>
    /// Contains information on a running computation.
    /// </summary>
    public interface IProgressInfo
    {
        /// <summary>
        /// Is the computation running?
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Raised when the value of running changes.
        /// </summary>
        event SimpleHandler IsRunningChanged;

        /// <summary>
        /// Progress of the computation, between 0 and 1.
        /// </summary>
        double Progress { get; }

        /// <summary>
        /// Raised when the value of the progress changes.
        /// </summary>
        event SimpleHandler ProgressChanged;
    }
}
