/*
 * Timer that can also be shut down with Shutdown.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinTimerManager : IIxsalinTimer
    {
        void Shutdown();
    }
}
