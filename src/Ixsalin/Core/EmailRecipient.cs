/*
 * Immutable recipient: a Guid identifier paired with an email address string, both fixed at
 * construction.
 */
using System;

namespace Ixsalin.Core
{
    public class EmailRecipient : IEmailRecipient
    {
        public EmailRecipient(Guid id, string email)
        {
            this.ID = id;
            this.Email = email;
        }
        public Guid ID { get; private set; }
        public string Email { get; private set; }
    }
}
