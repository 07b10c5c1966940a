// NVR stand-in: the NVR is a device and can't be had here. It answers the calls NVRReader makes:
// an RSA key, a login checked against one user and password, the channels' camera addresses and the
// export of a channel's recording, which it serves from a file; an export of no positive length is
// refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace NVR
{
    public class NvrServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string user;
        private readonly string password;
        /// <summary>
        /// Channel number to camera address and recording file.
        /// </summary>
        private readonly Dictionary<int, (string address, string recording)> channels;
        private readonly List<RSACryptoServiceProvider> keys = new List<RSACryptoServiceProvider>();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private readonly Dictionary<string, int> tickets = new Dictionary<string, int>();

        public NvrServer(string hostAndPort, string user, string password, Dictionary<int, (string, string)> channels)
        {
            this.user = user;
            this.password = password;
            this.channels = channels;
            listener.Prefixes.Add($"http://{hostAndPort}/");
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(onRequest, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void onRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(onRequest, null);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                lock (keys)
                    handle(context);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"error {ex.Message}");
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        private void handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var form = new StreamReader(request.InputStream).ReadToEnd();
            var fields = form.Split('&').Where(f => f.Contains("=")).ToDictionary(f => f.Substring(0, f.IndexOf('=')), f => Uri.UnescapeDataString(f.Substring(f.IndexOf('=') + 1)));
            Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} {(path.EndsWith("login") ? "" : form)}");

            if (path == "/fcgi-bin/system.key")
            {
                var key = new RSACryptoServiceProvider(512);
                keys.Add(key);
                if (keys.Count > 10)
                    keys.RemoveAt(0);
                var p = key.ExportParameters(false);
                reply(context, JsonConvert.SerializeObject(new { n = hex(p.Modulus), e = hex(p.Exponent) }));
            }
            else if (path == "/fcgi-bin/system.login")
            {
                if (!keys.Any(k => decrypt(k, fields["encode"])?.EndsWith($":{user}:{password}".ToLower()) == true))
                {
                    context.Response.StatusCode = 401;
                    return;
                }
                var sid = Guid.NewGuid().ToString("N");
                sessions.Add(sid);
                reply(context, JsonConvert.SerializeObject(new { username = user, group = "admin", _SID_ = sid, encoder = channels.Keys.ToDictionary(c => c, c => true) }));
            }
            else if (!sessions.Contains(request.Cookies["_SID_"]?.Value ?? ""))
            {
                context.Response.StatusCode = 401;
            }
            else if (path == "/fcgi-bin/operator/gconf.query")
            {
                reply(context, JsonConvert.SerializeObject(channels.ToDictionary(c => c.Key, c => new { address = c.Value.address })));
            }
            else if (path == "/fcgi-bin/operator/database.export_create" && long.Parse(fields["length"]) <= 0)
            {
                context.Response.StatusCode = 400;
            }
            else if (path == "/fcgi-bin/operator/database.export_create")
            {
                var ticket = Guid.NewGuid().ToString("N");
                tickets[ticket] = int.Parse(fields["channel"]);
                reply(context, ticket);
            }
            else if (path == "/fcgi-bin/operator/database.export_status")
            {
                reply(context, tickets.ContainsKey(fields["ticket"]) ? "done" : "unknown");
            }
            else if (path == "/fcgi-bin/operator/database.export_fetch" && tickets.TryGetValue(request.QueryString["ticket"] ?? "", out var channel))
            {
                var data = File.ReadAllBytes(channels[channel].recording);
                context.Response.ContentType = "video/mp4";
                context.Response.OutputStream.Write(data, 0, data.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        /// <summary>
        /// Decrypts each 64 byte block of the hex code and joins the text; null when the key doesn't fit.
        /// </summary>
        private static string decrypt(RSACryptoServiceProvider key, string code)
        {
            try
            {
                var text = new StringBuilder();
                for (int i = 0; i + 128 <= code.Length; i += 128)
                {
                    var block = Enumerable.Range(0, 64).Select(b => Convert.ToByte(code.Substring(i + b * 2, 2), 16)).ToArray();
                    text.Append(Encoding.UTF8.GetString(key.Decrypt(block, RSAEncryptionPadding.Pkcs1)));
                }
                return text.ToString();
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static string hex(byte[] bytes) => string.Concat(bytes.Select(b => b.ToString("x2")));

        private static void reply(HttpListenerContext context, string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
