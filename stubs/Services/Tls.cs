// Stand-in TLS material (for this project's tests and tries only): a CA of its own and the
// certificates the stand-ins need, kept in <data>/tls/:
//   ca.crt            the stand-in CA (PEM)           ca.pfx       its key (no password)
//   server.crt/.pfx   server certificate for localhost, 127.0.0.1, ::1 and api.twilio.com
//   apns-client.pfx   client certificate for the push job (password in apns-client.password)
//   ca-bundle.pem     /etc/ssl/certs/ca-certificates.crt plus ca.crt: run a job that talks TLS to
//                     a stand-in with SSL_CERT_FILE=<data>/tls/ca-bundle.pem
// Files already there are reused, so a bundle handed to a job stays valid across restarts.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    public sealed class TlsFiles
    {
        public const string DefaultApnsPassword = "apns-stand-in";
        public static readonly string[] ServerHosts = { "localhost", "api.twilio.com" };

        public X509Certificate2 Ca;
        public X509Certificate2 Server;

        public static TlsFiles Ensure(string dataRoot)
        {
            string dir = Path.Combine(dataRoot, "tls");
            Directory.CreateDirectory(dir);
            var t = new TlsFiles();
            string caPfx = Path.Combine(dir, "ca.pfx");
            string serverPfx = Path.Combine(dir, "server.pfx");
            string clientPfx = Path.Combine(dir, "apns-client.pfx");
            string pwFile = Path.Combine(dir, "apns-client.password");

            if (File.Exists(caPfx))
                t.Ca = X509CertificateLoader.LoadPkcs12FromFile(caPfx, null, X509KeyStorageFlags.Exportable);
            else
            {
                using (RSA key = RSA.Create(2048))
                {
                    var req = new CertificateRequest("CN=eltaVex Services Stand-in CA, O=eltaVex stand-ins", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                    req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
                    req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
                    using (X509Certificate2 ca = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10)))
                        File.WriteAllBytes(caPfx, ca.Export(X509ContentType.Pkcs12));
                }
                t.Ca = X509CertificateLoader.LoadPkcs12FromFile(caPfx, null, X509KeyStorageFlags.Exportable);
                File.Delete(serverPfx);
                File.Delete(clientPfx);
            }
            File.WriteAllText(Path.Combine(dir, "ca.crt"), t.Ca.ExportCertificatePem() + "\n");

            if (!File.Exists(serverPfx))
            {
                var san = new SubjectAlternativeNameBuilder();
                foreach (string h in ServerHosts) san.AddDnsName(h);
                san.AddIpAddress(IPAddress.Loopback);
                san.AddIpAddress(IPAddress.IPv6Loopback);
                File.WriteAllBytes(serverPfx, Issue(t.Ca, "CN=localhost, O=eltaVex stand-ins", san.Build(), "1.3.6.1.5.5.7.3.1", null));
            }
            t.Server = X509CertificateLoader.LoadPkcs12FromFile(serverPfx, null, X509KeyStorageFlags.Exportable);
            File.WriteAllText(Path.Combine(dir, "server.crt"), t.Server.ExportCertificatePem() + "\n");

            string oldPw = File.Exists(pwFile) ? File.ReadAllText(pwFile).Trim() : null;
            string password = oldPw ?? DefaultApnsPassword;
            if (!File.Exists(clientPfx) || oldPw != password)
                File.WriteAllBytes(clientPfx, Issue(t.Ca, "CN=Apple Push Services: stand-in client, O=eltaVex stand-ins", null, "1.3.6.1.5.5.7.3.2", password));
            File.WriteAllText(pwFile, password + "\n");

            string system = "/etc/ssl/certs/ca-certificates.crt";
            var bundle = new StringBuilder();
            if (File.Exists(system)) bundle.Append(File.ReadAllText(system)).Append('\n');
            bundle.Append("# eltaVex Services Stand-in CA\n").Append(t.Ca.ExportCertificatePem()).Append('\n');
            File.WriteAllText(Path.Combine(dir, "ca-bundle.pem"), bundle.ToString());
            return t;
        }

        private static byte[] Issue(X509Certificate2 ca, string subject, X509Extension san, string eku, string password)
        {
            using (RSA key = RSA.Create(2048))
            {
                var req = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
                req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid(eku) }, false));
                req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
                req.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
                if (san != null) req.CertificateExtensions.Add(san);
                byte[] serial = RandomNumberGenerator.GetBytes(16);
                serial[0] &= 0x7f;
                DateTimeOffset notAfter = DateTimeOffset.UtcNow.AddYears(5);
                if (notAfter > ca.NotAfter) notAfter = ca.NotAfter;
                using (X509Certificate2 cert = req.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), notAfter, serial))
                using (X509Certificate2 withKey = cert.CopyWithPrivateKey(key))
                    return withKey.Export(X509ContentType.Pkcs12, password);
            }
        }
    }

    /// <summary>Stand-in for APNS (legacy binary provider API, gateway.push.apple.com:2195): a TLS
    /// listener with the stand-in server certificate that asks for (and accepts any) client
    /// certificate and journals every frame: command 2, int32 frame length, item 1 = device
    /// token, item 2 = payload, UTF-8 JSON (see push.cs GeneratePayload). Nothing is written back,
    /// as with the real service on success.</summary>
    public static class Apns
    {
        public static async Task Run(Options opt, X509Certificate2 server, CancellationToken token)
        {
            var listener = new TcpListener(opt.Address, opt.ApnsPort);
            listener.Start();
            using (token.Register(() => listener.Stop()))
            {
                while (!token.IsCancellationRequested)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(token); }
                    catch (Exception) when (token.IsCancellationRequested) { break; }
                    _ = Task.Run(() => Serve(client, server, token));
                }
            }
        }

        private static async Task Serve(TcpClient client, X509Certificate2 server, CancellationToken token)
        {
            string remote = client.Client.RemoteEndPoint?.ToString();
            using (client)
            using (var ssl = new SslStream(client.GetStream(), false))
            {
                string clientCert = null;
                try
                {
                    // Any client certificate passes, whatever its issuer or dates, and only TLS
                    // 1.2 is offered; APNS accepts only a provider certificate issued by Apple.
                    await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
                    {
                        ServerCertificate = server,
                        ClientCertificateRequired = true,
                        EnabledSslProtocols = SslProtocols.Tls12,
                        RemoteCertificateValidationCallback = (s, c, ch, e) => true,
                    }, token);
                    clientCert = ssl.RemoteCertificate?.Subject;
                    var reader = new BinaryReader(ssl);
                    while (true)
                    {
                        int command = ssl.ReadByte();
                        if (command < 0) break;
                        var frame = new JObject { ["remote"] = remote, ["clientCertificate"] = clientCert, ["tlsProtocol"] = ssl.SslProtocol.ToString(), ["command"] = command };
                        // Here an unknown command closes the connection and nothing is written
                        // back; the APNS binary interface first sends a six-byte error response
                        // (command 8, a status byte and the notification identifier) and then
                        // closes.
                        if (command != 2)
                        {
                            frame["error"] = "unknown command " + command + "; connection closed";
                            Journal.Write("apns", "frame", frame);
                            break;
                        }
                        int declared = BigEndian(ReadExactly(ssl, 4));
                        frame["declaredFrameLength"] = declared;
                        int consumed = 0;
                        bool gotPayload = false;
                        while (!gotPayload && consumed < declared)
                        {
                            int id = ssl.ReadByte();
                            if (id < 0) throw new EndOfStreamException("connection closed inside a frame");
                            int len = BigEndian(ReadExactly(ssl, 2));
                            byte[] data = ReadExactly(ssl, len);
                            consumed += 3 + len;
                            // Token and payload are journalled as sent, with no check of token
                            // length or payload size, whereas APNS answers such faults with an
                            // error response; any other item id is only kept as base64 and never
                            // acted on.
                            switch (id)
                            {
                                case 1: frame["token"] = Convert.ToHexString(data).ToLowerInvariant(); frame["tokenLength"] = len; break;
                                case 2:
                                    string payload = Encoding.UTF8.GetString(data);
                                    frame["payload"] = payload;
                                    JToken parsed = Json.Parse(payload);
                                    if (parsed != null) frame["payloadJson"] = parsed;
                                    gotPayload = true;
                                    break;
                                default: frame["item" + id] = Convert.ToBase64String(data); break;
                            }
                        }
                        frame["actualFrameLength"] = consumed;
                        if (consumed != declared) frame["warning"] = "declared frame length " + declared + " but items took " + consumed + " bytes";
                        Journal.Write("apns", "frame", frame);
                    }
                }
                catch (Exception ex) when (!(ex is OperationCanceledException))
                {
                    Journal.Write("apns", "error", new JObject { ["remote"] = remote, ["clientCertificate"] = clientCert, ["error"] = ex.GetBaseException().Message });
                }
            }
        }

        private static byte[] ReadExactly(Stream s, int n)
        {
            byte[] b = new byte[n];
            s.ReadExactly(b, 0, n);
            return b;
        }

        private static int BigEndian(byte[] b)
        {
            int v = 0;
            foreach (byte x in b) v = (v << 8) | x;
            return v;
        }
    }

    /// <summary>Stand-in for the way out to api.twilio.com: an HTTP proxy (HTTPS_PROXY) that answers
    /// CONNECT api.twilio.com:443 and hands the tunnel to this program's own HTTPS listener (the
    /// SOAP port), whose certificate names api.twilio.com, so the Twilio route answers. CONNECT
    /// to any other host is refused (403) and journalled.</summary>
    public static class TwilioProxy
    {
        public static async Task Run(Options opt, int httpsPort, CancellationToken token)
        {
            var listener = new TcpListener(opt.Address, opt.ProxyPort);
            listener.Start();
            using (token.Register(() => listener.Stop()))
            {
                while (!token.IsCancellationRequested)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(token); }
                    catch (Exception) when (token.IsCancellationRequested) { break; }
                    _ = Task.Run(() => Serve(client, opt, httpsPort, token));
                }
            }
        }

        private static async Task Serve(TcpClient client, Options opt, int httpsPort, CancellationToken token)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string head = ReadHead(stream);
                if (head == null) return;
                string[] lines = head.Split("\r\n");
                string[] first = lines[0].Split(' ');
                var headers = new JObject();
                for (int i = 1; i < lines.Length; i++)
                {
                    int c = lines[i].IndexOf(':');
                    if (c > 0) headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
                }
                string method = first[0].ToUpperInvariant();
                string target = first.Length > 1 ? first[1] : "";
                // The port in the CONNECT target is ignored, so an allowed tunnel always reaches
                // this program's own HTTPS port; a forwarding proxy connects to the host and port
                // the client names.
                string host = target.Split(':')[0].ToLowerInvariant();
                // Any method other than CONNECT is refused with 403, even for api.twilio.com,
                // whereas a forward proxy would pass a plain HTTP request on.
                bool allowed = method == "CONNECT" && (host == "api.twilio.com");
                Journal.Write("proxy", method.ToLowerInvariant() + "-" + host, new JObject
                {
                    ["method"] = method,
                    ["target"] = target,
                    ["headers"] = headers,
                    ["tunnelledTo"] = allowed ? opt.Host + ":" + httpsPort : null,
                    ["answer"] = allowed ? 200 : 403,
                });
                if (!allowed)
                {
                    byte[] no = Encoding.ASCII.GetBytes("HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(no, token);
                    return;
                }
                using (var upstream = new TcpClient())
                {
                    await upstream.ConnectAsync(opt.Address, httpsPort, token);
                    byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                    await stream.WriteAsync(ok, token);
                    NetworkStream up = upstream.GetStream();
                    Task a = stream.CopyToAsync(up, token).ContinueWith(_ => { try { upstream.Client.Shutdown(SocketShutdown.Send); } catch { } });
                    Task b = up.CopyToAsync(stream, token).ContinueWith(_ => { try { client.Client.Shutdown(SocketShutdown.Send); } catch { } });
                    await Task.WhenAll(a, b);
                }
            }
        }

        /// <summary>Reads the request head byte by byte up to the blank line (so nothing of the
        /// tunnel that follows is swallowed).</summary>
        private static string ReadHead(Stream s)
        {
            var sb = new StringBuilder();
            while (sb.Length < 16384)
            {
                int b = s.ReadByte();
                if (b < 0) return null;
                sb.Append((char)b);
                if (sb.Length >= 4 && sb[sb.Length - 1] == '\n' && sb.ToString(sb.Length - 4, 4) == "\r\n\r\n")
                    return sb.ToString(0, sb.Length - 4);
            }
            return null;
        }
    }
}
