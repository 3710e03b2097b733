/*
 * Exposes a MessageReceived event for incoming messages.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageReceiver
    {
        event IxsalinMessageHandler MessageReceived;
    }
}
