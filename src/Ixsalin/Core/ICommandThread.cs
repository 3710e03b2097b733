/*
 * Accepts commands to be processed by a command thread.
 */
namespace Ixsalin.Core
{
    public interface ICommandThread
    {
        void AddComamnd(ICommandThreadCommand command);
    }
}
