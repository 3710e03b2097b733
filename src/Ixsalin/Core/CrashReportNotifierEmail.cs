/*
 * Emails each reported error to a recipient list, with the application name in the subject and the
 * title and error text as the body. A per-hour cap decides whether each report is sent or silently
 * dropped.
 */
using System;
using System.Text;

namespace Ixsalin.Core
{
    public class CrashReportNotifierEmail : ICrashReportNotifier
    {
        private string appName;
        private IEmailRecipientList emailList;
        private IEmailSender sender;
        private int nEmail;
        private DateTime lastCountTime;
        public CrashReportNotifierEmail(string appName, IEmailRecipientList emailList, IEmailSender emailSender)
        {
            this.appName = appName; this.emailList = emailList;
            this.sender = emailSender;
        }
        public void WriteException(string title, string error)
        {
            if (!CanSendEmail())
                return;

            StringBuilder body = new StringBuilder();
            body.AppendLine(title);
            body.AppendLine(error);

            sender.SendEmail(emailList, string.Format("{0} Had An Error!", appName), body.ToString());
        }
        /// <summary>
        /// A call more than an hour after the window start opens a new window and is allowed. This
        /// includes the first call, because lastCountTime starts at DateTime.MinValue. Within a
        /// window the next 10 calls pass and later ones are refused, so a window sends at most 11
        /// emails.
        /// </summary>
        private bool CanSendEmail()
        {
            DateTime now = DateTime.Now;
            if ((now - lastCountTime) > TimeSpan.FromHours(1))
            {
                nEmail = 0;
                lastCountTime = now;
                return true;
            }
            if (++nEmail > 10)
                return false;

            return true;
        }
    }
}
