/*
 * Sends one plain-text message over SMTP to every address in a recipient list. It uses the stored
 * sender address and credentials against the Office 365 SMTP host on port 587 with SSL enabled.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace Ixsalin.Core
{
    public class EmailSender : IEmailSender
    {
        private string from;
        private ICredentialsByHost credentials;
        public EmailSender(string from, ICredentialsByHost credentials)
        {
            this.from = from;
            this.credentials = credentials;
        }
        /// <summary>
        /// Returns true once Send completes. Any exception, such as a malformed address or a failed
        /// connection, is reported to CrashReporter under this method's tag and becomes false
        /// instead of propagating.
        /// </summary>
        public bool SendEmail(IEmailRecipientList emailList, string subject, string body)
        {
            try
            {
                MailMessage message = new MailMessage();
                message.From = new MailAddress(from);
                foreach (IEmailRecipient recipient in emailList.Recipients)
                    message.To.Add(recipient.Email);

                SmtpClient client = new SmtpClient();
                client.Host = "smtp.office365.com";
                client.Port = 587;
                client.EnableSsl = true;
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                // Turning off default credentials makes the client authenticate with the
                // credentials passed to the constructor.
                client.UseDefaultCredentials = false;
                client.Credentials = credentials;
                message.Subject = subject;
                message.Body = body;
                client.Send(message);
                return true;
            }
            catch (Exception ex)
            {
                CrashReporter.WriteException("EmailSender-SendEmail", ex);
                return false;
            }
        }
    }
}
