/*
 * Updatable list of email recipients.
 */
namespace Ixsalin.Core
{
    public interface IEmailRecipientList : IUpdatable
    {
        IArray<IEmailRecipient> Recipients { get; }
    }
}
