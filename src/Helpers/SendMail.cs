/*
 * Builds and sends one HTML mail per call. Both public methods wrap their attachment, if any, and
 * hand it to Send. Send reads the SMTP settings through getConfigValues on every call, sets
 * SMTP_USERNAME as the sender and delivers through SmtpClient with those credentials. Nothing here
 * catches errors, so a failed send reaches the caller.
 */
using DORNEVIO.Entities;
using System.Net;
using System.Net.Mail;

namespace DORNEVIO.Helpers
{
    /// <summary>
    /// Sends HTML mail through the SMTP server of the config values (SMTP_HOST, SMTP_PORT, SMTP_USERNAME, SMTP_PASSWORD).
    /// </summary>
    public class SendMail
    {
        public void SendEmailWithTemplate(string to, string cc, string subject, string body, string bcc, string fileName = "", MemoryStream attachment = null)
        {
            // With no stream there is no attachment; with a stream and an empty fileName, the
            // attachment is named "attachment.pdf".
            Send(to, cc, subject, body, bcc, attachment == null ? null : new Attachment(attachment, string.IsNullOrEmpty(fileName) ? "attachment.pdf" : fileName));
        }

        public void SendEmailWithAttachment(string to, string cc, string subject, string body, string bcc, string filePath)
        {
            Send(to, cc, subject, body, bcc, new Attachment(filePath));
        }

        private void Send(string to, string cc, string subject, string body, string bcc, Attachment attachment)
        {
            ConfigKeyInfo config = new CommonLogic().getConfigValues();
            // Disposing the message when Send ends also disposes the attachments it holds.
            using var message = new MailMessage(config.SMTP_USERNAME, to, subject, body) { IsBodyHtml = true };
            // MailAddressCollection.Add accepts a comma-separated list, so cc and bcc may name
            // several addresses.
            if (!string.IsNullOrEmpty(cc)) message.CC.Add(cc);
            if (!string.IsNullOrEmpty(bcc)) message.Bcc.Add(bcc);
            if (attachment != null) message.Attachments.Add(attachment);
            // int.Parse throws when SMTP_PORT is not a number, and the exception reaches the
            // caller.
            using var client = new SmtpClient(config.SMTP_HOST, int.Parse(config.SMTP_PORT))
            {
                Credentials = new NetworkCredential(config.SMTP_USERNAME, config.SMTP_PASSWORD)
            };
            client.Send(message);
        }
    }
}
