/*
 * Byte socket with an observable connection flag.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinSocket : IBytesReceiver, IBytesSender
    {
        ISmartHandler<bool> IsConnected{get;}
    }
}
