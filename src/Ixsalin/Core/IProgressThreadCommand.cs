namespace Ixsalin.Core
{
    /// <summary>
    /// Command run on a thread that reports progress.
    /// </summary>
    public interface IProgressThreadCommand
    {
        /// <summary>
        /// Run the command.
        /// </summary>
        /// <param name="threadInfo">Progress information of the thread.</param>
        void Run(IProgressThreadInfo threadInfo);
    }

    /// <summary>
    /// Command run on a thread that reports progress and returns a result.
    /// </summary>
    /// <typeparam name="T">Type of result.</typeparam>
    public interface IProgressThreadCommand<T>
    {
        /// <summary>
        /// Run the command.
        /// </summary>
        /// <param name="threadInfo">Progress information of the thread.</param>
        /// <returns>Result of the command.</returns>
        T Run(IProgressThreadInfo threadInfo);
    }
}
