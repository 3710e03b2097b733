namespace Ixsalin.Core
{
    /// <summary>
    /// Object to be passed to threads allowing running progress to be set.
    /// </summary>
    public interface IProgressThreadInfo
    {
        /// <summary>
        /// Sets the progress of the computation, and will fire a progress update event.
        /// </summary>
        /// <param name="percent"></param>
        void SetProgress(double percent);

        /// <summary>
        /// Used for the thread to alert that the computation has completed, and will fire an update event.
        /// </summary>
        void SetFinished();

        /// <summary>
        /// Contains whether the computation being handled by the thread has been requested to terminate. This value does not stop the computation automatically, so must be handled by the sub-class code.
        /// </summary>
        bool HasBeenCancelled { get; }
    }
}
