/*
 * Callback that is handed one message.
 */
namespace Ixsalin.Core
{
    public delegate void IxsalinMessageHandler(IIxsalinMessage message);
}
