/*
 * Socket that can also be shut down with Shutdown.
 */
namespace Ixsalin.Core
{
    public interface IManageableIxsalinSocket : IIxsalinSocket, IBytesReceiver, IBytesSender
    {
        void Shutdown();
    }
}
