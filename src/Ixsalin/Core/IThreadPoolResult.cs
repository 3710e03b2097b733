namespace Ixsalin.Core
{
    /// <summary>
    /// Result of a thread pool computation.
    /// </summary>
    /// <typeparam name="T">Type of result.</typeparam>
    public interface IThreadPoolResult<T>
    {
        /// <summary>
        /// Result of the computation.
        /// </summary>
        T Result { get; }
    }
}
