// Stand-in (for this project's tests and tries only) for the HTTP front of the outside services:
// one dispatcher that journals every request, matches the route by the END of the path (any
// prefix, case-insensitive, doubled slashes collapsed), and hands it to the stand-in service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    /// <summary>What a stand-in sees of one HTTP request.</summary>
    public sealed class Req
    {
        public string Method;
        public string Path;          // normalised: lower case, single slashes, no trailing slash
        public string RawTarget;     // as sent, including the query
        public IQueryCollection Query;
        public IHeaderDictionary Headers;
        public string Body;
        public JToken Json;          // Body parsed leniently, or null
        public Match Match;          // the route's match on Path
        public string Scheme;

        public string Header(string name) => Headers.TryGetValue(name, out var v) ? v.ToString() : null;
    }

    /// <summary>What a stand-in answers.</summary>
    public sealed class Resp
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public string Body = "";
        public JObject Note;   // extra facts for the journal entry

        public static Resp JsonOf(JToken token, int status = 200) => new Resp { Status = status, Body = Stubs.Services.Json.Text(token) };
        public static Resp Text(string text, int status = 200) => new Resp { Status = status, ContentType = "text/plain; charset=utf-8", Body = text };
        public static Resp Error(int status, string message) => JsonOf(new JObject { ["error"] = message }, status);
    }

    public sealed class Route
    {
        public string Service;
        public string Name;
        public string Method;   // null = any
        public Regex Pattern;   // matched against the normalised path
        public Func<Req, Resp> Handle;
    }

    public static class HttpFront
    {
        private static readonly List<Route> routes = new List<Route>();
        private static int prefixCount;
        private static readonly string[] journalHeaders = { "Host", "Content-Type", "Authorization", "Sender", "SOAPAction", "Accept", "User-Agent" };

        /// <summary>Registers a route whose path ends with <paramref name="suffix"/> (a regex on the
        /// lower-case path, so "(?:^|/)" anchoring is added here).</summary>
        public static void Add(string service, string name, string method, string suffix, Func<Req, Resp> handle)
        {
            routes.Add(new Route
            {
                Service = service,
                Name = name,
                Method = method,
                Pattern = new Regex("(?:^|/)" + suffix + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant),
                Handle = handle,
            });
        }

        /// <summary>Registers a route by path prefix (e.g. "/ack/"); prefix routes are tried first.</summary>
        public static void AddPrefix(string service, string name, string method, string prefix, Func<Req, Resp> handle)
        {
            routes.Insert(prefixCount++, new Route
            {
                Service = service,
                Name = name,
                Method = method,
                Pattern = new Regex("^" + Regex.Escape(prefix.TrimEnd('/')) + "(?:/(.*))?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant),
                Handle = handle,
            });
        }

        public static async Task Handle(HttpContext ctx)
        {
            string raw = ctx.Features.Get<IHttpRequestFeature>()?.RawTarget ?? (ctx.Request.Path + ctx.Request.QueryString);
            string path = ctx.Request.Path.HasValue ? ctx.Request.Path.Value : "/";
            path = Regex.Replace(path, "/{2,}", "/");
            if (path.Length > 1) path = path.TrimEnd('/');

            string body;
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();

            var req = new Req
            {
                Method = ctx.Request.Method.ToUpperInvariant(),
                Path = path,
                RawTarget = raw,
                Query = ctx.Request.Query,
                Headers = ctx.Request.Headers,
                Body = body,
                Json = Json.Parse(body),
                Scheme = ctx.Request.Scheme,
            };

            Route route = null;
            foreach (Route r in routes)
            {
                Match m = r.Pattern.Match(path);
                if (m.Success && (r.Method == null || r.Method == req.Method)) { route = r; req.Match = m; break; }
            }

            Resp resp;
            try
            {
                if (route != null)
                    resp = route.Handle(req);
                else
                    resp = Resp.Error(404, "no stand-in route for " + req.Method + " " + path);
            }
            catch (Exception ex)
            {
                resp = Resp.Error(500, ex.GetType().Name + ": " + ex.Message);
            }

            var headers = new JObject();
            foreach (string h in journalHeaders)
                if (ctx.Request.Headers.TryGetValue(h, out var v)) headers[h] = v.ToString();
            var entry = new JObject
            {
                ["method"] = req.Method,
                ["path"] = raw,
                ["scheme"] = req.Scheme,
                ["headers"] = headers,
                ["body"] = req.Json ?? (JToken)new JValue(body),
                ["bodyIsJson"] = req.Json != null,
                ["response"] = new JObject
                {
                    ["status"] = resp.Status,
                    ["body"] = (resp.ContentType.StartsWith("application/json") ? Json.Parse(resp.Body) : null) ?? new JValue(resp.Body),
                },
            };
            if (resp.Note != null) entry["note"] = resp.Note;
            Journal.Write(route?.Service ?? "unknown", route?.Name ?? path, entry);

            ctx.Response.StatusCode = resp.Status;
            ctx.Response.ContentType = resp.ContentType;
            await ctx.Response.WriteAsync(resp.Body ?? "");
        }
    }
}
