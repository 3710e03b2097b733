namespace Ixsalin.Core
{
    /// <summary>
    /// Provides the results of a process.
    /// </summary>
    public interface IProcessHelper
    {
        /// <summary>
        /// Results of the process.
        /// </summary>
        string Results { get; }
    }
}
