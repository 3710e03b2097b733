/*
 * Sends one message through the implementing transport.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageSender
    {
        void Send(IIxsalinMessage message);
    }
}
