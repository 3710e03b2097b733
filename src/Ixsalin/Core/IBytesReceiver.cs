/*
 * Exposes a BytesReceived event that hands byte arrays to its subscribers.
 */
namespace Ixsalin.Core
{
    public interface IBytesReceiver
    {
        event BytesHandler BytesReceived;
    }
}
