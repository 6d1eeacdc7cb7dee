/*
 * Writes data as a UTF-8 body to url and reads the whole answer as text. The method defaults to
 * POST and Content-Type is always JSON; json adds an Accept header, and a token becomes a Bearer
 * Authorization header.
 */
using System.IO;
using System.Net;
using System.Text;

namespace eltaVex.Common.Utilities
{
    /// <summary>
    /// Sends one request to a service and returns the text of its answer. An answer with an error
    /// status throws WebException.
    /// </summary>
    public static class RestClient
    {
        public static string MakeRequest(string data, string url, bool json = false, string method = null, string token = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = string.IsNullOrEmpty(method) ? "POST" : method;
            request.ContentType = "application/json";
            if (json)
                request.Accept = "application/json";
            if (!string.IsNullOrEmpty(token))
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            // Null data becomes an empty body; ContentLength counts bytes, not characters, so an é
            // in data counts as 2.
            byte[] body = Encoding.UTF8.GetBytes(data ?? string.Empty);
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
