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
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Stubs.Services
{
    public sealed class TlsFiles
    {
        public const string DefaultApnsPassword = "apns-stand-in";
        public static readonly string[] ServerHosts = { "localhost", "api.twilio.com" };

        public X509Certificate2 Ca;
        public X509Certificate2 Server;
        public string ApnsClientPath;
        public string ApnsPassword;
        public string BundlePath;

        public static TlsFiles Ensure(string dataRoot, string apnsPassword)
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
            t.ApnsPassword = apnsPassword ?? oldPw ?? DefaultApnsPassword;
            if (!File.Exists(clientPfx) || oldPw != t.ApnsPassword)
                File.WriteAllBytes(clientPfx, Issue(t.Ca, "CN=Apple Push Services: stand-in client, O=eltaVex stand-ins", null, "1.3.6.1.5.5.7.3.2", t.ApnsPassword));
            File.WriteAllText(pwFile, t.ApnsPassword + "\n");
            t.ApnsClientPath = clientPfx;

            string system = "/etc/ssl/certs/ca-certificates.crt";
            var bundle = new StringBuilder();
            if (File.Exists(system)) bundle.Append(File.ReadAllText(system)).Append('\n');
            bundle.Append("# eltaVex Services Stand-in CA\n").Append(t.Ca.ExportCertificatePem()).Append('\n');
            t.BundlePath = Path.Combine(dir, "ca-bundle.pem");
            File.WriteAllText(t.BundlePath, bundle.ToString());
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
}
