// Stand-in (for this project's tests and tries only) for the outside services the jobs call:
// the eServiceAnalytics API, IDM (REST, SMS), app acknowledgements, eInspection, eForms, LMS,
// the alarm-code API, a URL shortener, FCM (legacy HTTP), SMTP, APNS (legacy binary over TLS),
// Twilio (through an HTTPS proxy) and the OrganisationManager SOAP services.
//
//   dotnet run --project stubs/Services -- --data <folder> [--seed <folder>]
//
// It listens on 127.0.0.1: HTTP 18080, SMTP 25, APNS 12195, proxy 18888, HTTPS (SOAP) 18443.
// Every request is written to <data>/journal/.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Logging;

namespace Stubs.Services
{
    public sealed class Options
    {
        public string Data;
        public string Seed;
        public readonly string Host = "127.0.0.1";
        public readonly int HttpPort = 18080;
        public readonly int SmtpPort = 25;
        public readonly int ApnsPort = 12195;
        public readonly int ProxyPort = 18888;
        public readonly int SoapPort = 18443;

        public IPAddress Address => IPAddress.Parse(Host);

        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value after " + a);
                switch (a)
                {
                    case "--data": o.Data = Next(); break;
                    case "--seed": o.Seed = Next(); break;
                    default: throw new ArgumentException("unknown option " + a);
                }
            }
            if (string.IsNullOrEmpty(o.Data)) throw new ArgumentException("--data <folder> is required");
            o.Data = Path.GetFullPath(o.Data);
            return o;
        }
    }

    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            Options opt;
            try { opt = Options.Parse(args); }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine("usage: Services --data <folder> [--seed <folder>]");
                return 2;
            }

            Directory.CreateDirectory(opt.Data);
            if (!string.IsNullOrEmpty(opt.Seed)) CopyTree(Path.GetFullPath(opt.Seed), opt.Data);
            Store.Root = opt.Data;
            Journal.Init(opt.Data);

            TlsFiles tls = TlsFiles.Ensure(opt.Data);
            Analytics.Register();
            Idm.Register();
            Apps.Register();
            Notify.Register();
            Soap.Register();

            var cts = new CancellationTokenSource();

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = Array.Empty<string>(), ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Limits.MaxRequestBodySize = 512L * 1024 * 1024;
                k.Listen(opt.Address, opt.HttpPort);
                // HTTPS: the OrganisationManager SOAP services, and the end of the Twilio tunnel.
                k.Listen(opt.Address, opt.SoapPort, l => l.UseHttps(tls.Server));
            });
            WebApplication app = builder.Build();
            app.Run(HttpFront.Handle);

            app.Lifetime.ApplicationStopping.Register(() => cts.Cancel());
            try { await app.StartAsync(cts.Token); }
            catch (Exception ex)
            {
                Console.Error.WriteLine("cannot start the HTTP listeners: " + ex.GetBaseException().Message);
                return 1;
            }
            Watch("smtp", SmtpSink.Start(opt, tls.Server, cts.Token));
            Watch("apns", Apns.Run(opt, tls.Server, cts.Token));
            Watch("proxy", TwilioProxy.Run(opt, opt.SoapPort, cts.Token));

            try { await Task.Delay(Timeout.Infinite, cts.Token); } catch (OperationCanceledException) { }
            await app.StopAsync();
            return 0;
        }

        /// <summary>Reports a listener that stops with an error (e.g. its port is taken).</summary>
        private static Task Watch(string name, Task task)
        {
            return task.ContinueWith(t =>
            {
                if (!t.IsFaulted) return;
                Console.Error.WriteLine("[" + name + "] stopped: " + t.Exception.GetBaseException().Message);
            });
        }

        private static void CopyTree(string from, string to)
        {
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, dir)));
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(to, Path.GetRelativePath(from, file)), true);
        }
    }
}
