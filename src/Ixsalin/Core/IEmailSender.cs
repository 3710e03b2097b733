/*
 * Sends a subject and body to a recipient list and reports success as bool.
 */
namespace Ixsalin.Core
{
    public interface IEmailSender
    {
        bool SendEmail(IEmailRecipientList emailList, string subject, string body);
    }
}
