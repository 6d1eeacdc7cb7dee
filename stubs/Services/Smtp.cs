// Stand-in (for this project's tests and tries only) for the SMTP servers the jobs send mail
// through (System.Net.Mail; port 25 unless SSL is on). Hands on to the SmtpServer package: any
// sender, recipient and login are accepted; each mail is kept as <data>/mail/<seq>.eml and a
// journal entry (envelope, headers, subject, attachment names).
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using Newtonsoft.Json.Linq;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace Stubs.Services
{
    /// <summary>
    /// Runs an SMTP listener that, unlike a real mail server, accepts any login (or none) and any
    /// sender and recipient, and answers OK to every mail while delivering nothing. Each message is
    /// instead written raw to mail/&lt;seq&gt;.eml, with a journal entry parsed by MimeKit. A mail
    /// that MimeKit cannot parse is still kept, and its entry gets parseError.
    /// </summary>
    public static class SmtpSink
    {
        public static Task Start(Options opt, X509Certificate2 certificate, CancellationToken token)
        {
            ISmtpServerOptions options = new SmtpServerOptionsBuilder()
                .ServerName("smtp.stand-in.local")
                .Endpoint(b =>
                {
                    b.Endpoint(new IPEndPoint(opt.Address, opt.SmtpPort))
                     .AllowUnsecureAuthentication(true)
                     .AuthenticationRequired(false);
                    if (certificate != null) b.Certificate(certificate);   // STARTTLS for senders with SSL on
                })
                .Build();
            var provider = new SmtpServer.ComponentModel.ServiceProvider();
            provider.Add(new MailStore());
            provider.Add(new AnyUser());
            var server = new SmtpServer.SmtpServer(options, provider);
            return server.StartAsync(token);
        }

        private sealed class AnyUser : IUserAuthenticator
        {
            public Task<bool> AuthenticateAsync(ISessionContext context, string user, string password, CancellationToken cancellationToken)
            {
                context.Properties["stand-in.user"] = user;
                return Task.FromResult(true);
            }
        }

        private sealed class MailStore : MessageStore
        {
            public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                byte[] bytes = buffer.ToArray();
                long n = Store.Next("mail");
                string dir = Store.PathOf("mail");
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, n.ToString("D6") + ".eml");
                File.WriteAllBytes(file, bytes);

                var entry = new JObject
                {
                    ["eml"] = "mail/" + Path.GetFileName(file),
                    ["envelopeFrom"] = transaction.From == null ? null : (transaction.From.User + "@" + transaction.From.Host),
                    ["envelopeTo"] = new JArray(transaction.To.Select(m => m.User + "@" + m.Host)),
                    ["authUser"] = context.Properties.TryGetValue("stand-in.user", out object u) ? (string)u : null,
                    ["secure"] = context.Pipe != null && context.Pipe.IsSecure,
                    ["size"] = bytes.Length,
                };
                try
                {
                    MimeMessage msg;
                    using (var ms = new MemoryStream(bytes)) msg = MimeMessage.Load(ms);
                    entry["from"] = msg.From.ToString();
                    entry["to"] = new JArray(msg.To.Mailboxes.Select(m => m.Address));
                    entry["cc"] = new JArray(msg.Cc.Mailboxes.Select(m => m.Address));
                    entry["subject"] = msg.Subject;
                    entry["isHtml"] = msg.HtmlBody != null;
                    string text = msg.HtmlBody ?? msg.TextBody ?? "";
                    entry["bodyStart"] = text.Length > 500 ? text.Substring(0, 500) + "..." : text;
                    entry["attachments"] = new JArray(msg.Attachments.Select(a =>
                        a is MimePart p ? (JToken)new JObject { ["name"] = p.FileName, ["contentType"] = p.ContentType.MimeType }
                                        : new JObject { ["name"] = a.ContentDisposition?.FileName, ["contentType"] = a.ContentType.MimeType }));
                }
                catch (Exception ex)
                {
                    entry["parseError"] = ex.Message;
                }
                Journal.Write("smtp", "mail", entry);
                return Task.FromResult(SmtpResponse.Ok);
            }
        }
    }
}
