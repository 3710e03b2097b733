namespace Ixsalin.Core
{
    /// <summary>
    /// Describes a method to activate actions.
    /// </summary>
    public interface ITimingHelperManager : ITimingHelper
    {
        /// <summary>
        /// Starts the actions being actioned.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the actions being active.
        /// </summary>
        void Stop();
    }
}
