// Stand-in (for this project's tests and tries only) for the outside services the jobs call:
// the eServiceAnalytics API, IDM (REST, SMS), app acknowledgements, eInspection, eForms, LMS,
// the alarm-code API, a URL shortener, FCM (legacy HTTP), SMTP, APNS (legacy binary over TLS),
// Twilio (through an HTTPS proxy) and the OrganisationManager SOAP services.
//
//   dotnet run --project stubs/Services -- --data <folder> [--seed <folder>] [--host 127.0.0.1]
//       [--http-port 18080] [--smtp-port 25] [--apns-port 12195] [--proxy-port 18888]
//       [--soap-port 18443] [--apns-password <pw>]
//
// A port of 0 turns that listener off. Every request is written to <data>/journal/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    public sealed class Options
    {
        public string Data;
        public string Seed;
        public string Host = "127.0.0.1";
        public int HttpPort = 18080;
        public int SmtpPort = 25;
        public int ApnsPort = 12195;
        public int ProxyPort = 18888;
        public int SoapPort = 18443;
        public string ApnsPassword;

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
                    case "--host": o.Host = Next(); break;
                    case "--http-port": o.HttpPort = int.Parse(Next()); break;
                    case "--smtp-port": o.SmtpPort = int.Parse(Next()); break;
                    case "--apns-port": o.ApnsPort = int.Parse(Next()); break;
                    case "--proxy-port": o.ProxyPort = int.Parse(Next()); break;
                    case "--soap-port": o.SoapPort = int.Parse(Next()); break;
                    case "--apns-password": o.ApnsPassword = Next(); break;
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
                Console.Error.WriteLine("usage: Services --data <folder> [--seed <folder>] [--host ip] [--http-port n] [--smtp-port n] [--apns-port n] [--proxy-port n] [--soap-port n] [--apns-password pw]");
                return 2;
            }

            Directory.CreateDirectory(opt.Data);
            if (!string.IsNullOrEmpty(opt.Seed)) CopyTree(Path.GetFullPath(opt.Seed), opt.Data);
            Store.Root = opt.Data;
            Journal.Init(opt.Data);

            TlsFiles tls = TlsFiles.Ensure(opt.Data, opt.ApnsPassword);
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
                if (opt.HttpPort > 0) k.Listen(opt.Address, opt.HttpPort);
                // HTTPS: the OrganisationManager SOAP services, and the end of the Twilio tunnel.
                if (opt.SoapPort > 0) k.Listen(opt.Address, opt.SoapPort, l => l.UseHttps(tls.Server));
            });
            WebApplication app = builder.Build();
            app.Run(HttpFront.Handle);

            var endpoints = new JObject
            {
                ["pid"] = Environment.ProcessId,
                ["data"] = opt.Data,
                ["http"] = opt.HttpPort > 0 ? "http://" + opt.Host + ":" + opt.HttpPort + "/" : null,
            };
            app.Lifetime.ApplicationStopping.Register(() => cts.Cancel());
            try { await app.StartAsync(cts.Token); }
            catch (Exception ex)
            {
                Console.Error.WriteLine("cannot start the HTTP listeners: " + ex.GetBaseException().Message);
                return 1;
            }
            var background = new List<Task>();
            if (opt.SmtpPort > 0)
            {
                background.Add(Watch("smtp", SmtpSink.Start(opt, tls.Server, cts.Token), endpoints));
                endpoints["smtp"] = opt.Host + ":" + opt.SmtpPort;
            }
            if (opt.ApnsPort > 0)
            {
                background.Add(Watch("apns", Apns.Run(opt, tls.Server, cts.Token), endpoints));
                endpoints["apns"] = opt.Host + ":" + opt.ApnsPort;
            }
            if (opt.SoapPort > 0)
                endpoints["https"] = "https://" + opt.Host + ":" + opt.SoapPort + "/";
            if (opt.ProxyPort > 0 && opt.SoapPort > 0)
            {
                background.Add(Watch("proxy", TwilioProxy.Run(opt, opt.SoapPort, cts.Token), endpoints));
                endpoints["proxy"] = "http://" + opt.Host + ":" + opt.ProxyPort;
            }
            else if (opt.ProxyPort > 0)
                Console.Error.WriteLine("[proxy] off: it hands CONNECT api.twilio.com to the HTTPS (--soap-port) listener, which is off");
            endpoints["caBundle"] = tls.BundlePath;
            endpoints["apnsClientPfx"] = tls.ApnsClientPath;
            endpoints["apnsClientPassword"] = tls.ApnsPassword;
            await Task.Delay(300);   // a listener whose port is taken has failed by now
            lock (endpoints) Store.Save("services.json", endpoints);
            Console.WriteLine("Services stand-in ready: " + endpoints.ToString(Newtonsoft.Json.Formatting.None));

            try { await Task.Delay(Timeout.Infinite, cts.Token); } catch (OperationCanceledException) { }
            await app.StopAsync();
            return 0;
        }

        /// <summary>Reports a listener that stops with an error (e.g. its port is taken).</summary>
        private static Task Watch(string name, Task task, JObject endpoints)
        {
            return task.ContinueWith(t =>
            {
                if (!t.IsFaulted) return;
                Console.Error.WriteLine("[" + name + "] stopped: " + t.Exception.GetBaseException().Message);
                lock (endpoints) endpoints.Remove(name);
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
