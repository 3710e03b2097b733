/*
 * Listener that can be shut down with Shutdown.
 */
namespace Ixsalin.Core
{
    public interface IListenerItem
    {
        void Shutdown();
    }
}
