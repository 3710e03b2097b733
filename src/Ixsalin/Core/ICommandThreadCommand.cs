/*
 * Commands for a command thread: the plain form returns nothing, and the generic form returns a
 * reference-type result.
 */
namespace Ixsalin.Core
{
    public interface ICommandThreadCommand
    {
        void Process();
    }
}

namespace Ixsalin.Core
{
    public interface ICommandThreadCommand<T>
        where T : class
    {
        T Process();
    }
}
