/*
 * Hands out client sockets for a host and port and removes them again.
 */
namespace Ixsalin.Core
{
    public interface IIOManager
    {
        IIxsalinSocket GetClient(string host, int port);
        void Remove(IIxsalinSocket socket);
    }
}
