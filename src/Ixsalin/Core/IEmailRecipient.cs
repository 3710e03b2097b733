/*
 * One email address identified by a Guid.
 */
using System;

namespace Ixsalin.Core
{
    public interface IEmailRecipient
    {
        Guid ID { get; }
        string Email { get; }
    }
}
