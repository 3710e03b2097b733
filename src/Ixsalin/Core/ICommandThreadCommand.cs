namespace Ixsalin.Core
{
    /// <summary>
    /// Command run on a command thread.
    /// </summary>
    public interface ICommandThreadCommand
    {
        void Process();
    }
}
