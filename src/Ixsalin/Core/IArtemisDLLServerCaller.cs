/*
 * Offers a Cycle step and WaitForResponse, which takes one message and returns another.
 */
namespace Ixsalin.Core
{
    public interface IArtemisDLLServerCaller
    {
        void Cycle();
        IIxsalinMessage WaitForResponse(IIxsalinMessage message);
    }
}
