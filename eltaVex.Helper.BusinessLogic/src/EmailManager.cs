/*
 * Sends HTML email over SMTP using server settings supplied when the manager is constructed. Each
 * SendEmail call builds a new SmtpClient and MailMessage from those settings, fills in the
 * recipients, body and file attachments, and sends synchronously. Errors are not thrown to the
 * caller; they are written to an event log and reported as a false return.
 */
using eltaVex.Common.Entities;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using eltaVex.Common.Utilities;

namespace eltaVex.Helper.BusinessLogic
{
    public class EmailManager
    {
        /// <summary>
        /// Server, login, SSL flag and port read by every SendEmail call.
        /// </summary>
        MailCredentials smtp = null;
        public EmailManager(MailCredentials mail)
        {
            smtp = mail;
        }

        /// <summary>
        /// Sends an HTML email through the configured SMTP server.
        /// </summary>
        public bool SendEmail(List<string> emailTo, List<string> ccTo, string subject, string body,
            string emailFrom, List<FileAttachment> attachments, bool callsendcomplete, string eventlogger, string accesstoken = "", string responselinesid = "", string filename = "")
        {
            bool isemailsent = false;

            try
            {

                using SmtpClient smtpClient = new SmtpClient(smtp.Server);
                smtpClient.UseDefaultCredentials = false;
                smtpClient.Credentials = new NetworkCredential(smtp.Username, smtp.Password);
                // A null SSL setting means SSL is off, which also leaves the client's default port
                // in place.
                smtpClient.EnableSsl = smtp.SMTPSSLEnabled != null ? Convert.ToBoolean(smtp.SMTPSSLEnabled) : false;
                if (smtpClient.EnableSsl) // apply port only if ssl enabled
                    smtpClient.Port = Convert.ToInt32(smtp.SMTPPort);
                using MailMessage mail = new MailMessage();
                mail.From = new MailAddress(emailFrom);

                // With no To list, the CC addresses become the To recipients and CC stays empty;
                // e.g. emailTo empty, ccTo {"a@x"} sends to a@x in To.
                if (emailTo == null || emailTo.Count == 0)
                {
                    emailTo = ccTo;
                }
                else if (ccTo != null)
                {
                    foreach (string address in ccTo)
                    {
                        // Null and empty entries are skipped rather than rejected.
                        if (address != "" && address != null)
                            mail.CC.Add(new MailAddress(address));
                    }
                }
                if (emailTo != null)
                {
                    foreach (string address in emailTo)
                    {
                        if (address != "" && address != null)
                            mail.To.Add(new MailAddress(address));
                    }
                }

                mail.Body = body;
                mail.Subject = subject;
                mail.IsBodyHtml = true;



                if (attachments != null && attachments.Count > 0)
                {
                    foreach (FileAttachment attachment in attachments)
                    {
                        // Each attachment is read from its file path.
                        Attachment oAtt = new Attachment(attachment.filepath);
                        mail.Attachments.Add(oAtt);
                    }
                }

                smtpClient.SendCompleted += (sender, e) =>
                {
                    mail.Attachments.Clear();
                    mail.Attachments.Dispose();
                    mail.Dispose();
                    smtpClient.Dispose();
                };



                // Nothing is sent, and false is returned, when both lists are null or empty.
                if ((emailTo != null && emailTo.Count > 0) || (ccTo != null && ccTo.Count > 0))
                {
                    smtpClient.Send(mail);
                    isemailsent = true;
                }



            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed address or a missing attachment file, is logged
                // under the given event log name and leaves the result false.
                EventLoger loger = new EventLoger();
                loger.WriteToEventLog(eventlogger, ex.ToString());


            }
            return isemailsent;
        }
    }
}
