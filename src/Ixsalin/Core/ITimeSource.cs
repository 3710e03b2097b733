namespace Ixsalin.Core
{
    /// <summary>
    /// Source of timed updates.
    /// </summary>
    public interface ITimeSource : IUpdatable
    {
        /// <summary>
        /// Starts the updates.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the updates.
        /// </summary>
        void Stop();
    }
}
