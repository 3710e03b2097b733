/*
 * Ordered recipient list that gives each added address a fresh Guid. Adding the same address twice
 * yields two entries with different IDs. Entries are exposed read-only as IEmailRecipient.
 */
using System;

namespace Ixsalin.Core
{
    public class EmailRecipientList : BaseUpdatable, IEmailRecipientList
    {
        PublicArray<IEmailRecipient, EmailRecipient> recipients;
        public EmailRecipientList()
        {
            recipients = new PublicArray<IEmailRecipient, EmailRecipient>();
        }
        public void Clear()
        {
            recipients.Clear(false);
        }
        public IEmailRecipient Add(string email)
        {
            return recipients.Add(new EmailRecipient(Guid.NewGuid(), email));
        }
        public IArray<IEmailRecipient> Recipients { get { return recipients; } }
    }
}
