/*
 * Drives a network video recorder over its HTTP fcgi endpoints to log in and export recorded video
 * as a file. Login fetches the recorder's RSA public key, encrypts padded credentials with it,
 * keeps the returned session and then loads the channel map. Every later call reuses the shared
 * static WebClient, address, session and channels, so Login must succeed first. An export is
 * started by channel number or by matching a camera address, then a job ticket is polled with
 * CheckJob and fetched with DownloadJob.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using log4net;

namespace NVRReader
{
    public class public_key
    {
        public string n;
        public string e;
        /// <summary>
        /// Parses the hex string two digits at a time, so "0A1F" becomes {0x0A, 0x1F}; an odd
        /// length makes the last Substring throw.
        /// </summary>
        internal byte[] nAsByteArray()
        {
            return Enumerable.Range(0, n.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(n.Substring(x, 2), 16))
                .ToArray();
        }
        internal byte[] eAsByteArray()
        {
            return Enumerable.Range(0, e.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(e.Substring(x, 2), 16))
                .ToArray();
        }

    }
    public class session
    {
        public string username { get; set; }
        public string group { get; set; }
        public string _SID_ { get; set; }
        public Dictionary<int,bool> encoder { get; set; }
    }
    public class channel
    {
        public string address { get; set; }
    }
    public class NVRReader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NVRReader));
        public static void Login(string addr, string username, string password)
        {
            try
            {
                ip = addr;
                log.InfoFormat("Getting public key from NVR from {0}", "http://" + ip + "/fcgi-bin/system.key");
                string resp = wc.DownloadString("http://" + ip + "/fcgi-bin/system.key");
                log.InfoFormat("Response {0}", resp);
                // The key arrives as JSON with hex strings n and e, which generateCode uses as
                // modulus and exponent.
                pk = JsonConvert.DeserializeObject<public_key>(resp);
                var code = generateCode(pk, username, password);
                // The encoded credentials are masked in the log rather than written out.
                log.InfoFormat("Loging in to {0} with data {1}", "http://" + ip + "/fcgi-bin/system.login", "encode=***&mode=liveview");
                resp = wc.UploadString("http://" + ip + "/fcgi-bin/system.login", "encode=" + code + "&mode=liveview");
                log.InfoFormat("Response: {0} characters", resp == null ? 0 : resp.Length);
                session = JsonConvert.DeserializeObject<session>(resp);
                loadChannels();
            }
            catch(Exception ex)
            {
                log.ErrorFormat("Error: {0}", ex);
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }
        static WebClient wc = new WebClient();
        private static string ip = null;
        private static void loadChannels()
        {
            wc.Headers.Clear();
            // Each operator request must carry the session id and username as cookies, which is
            // why the headers are rebuilt here and before every later call.
            wc.Headers.Add(HttpRequestHeader.Cookie, "_SID_=" + session._SID_ + "; username=" + session.username + "; mode=playback; saved_username=" + session.username);
            var response = wc.UploadString("http://" + ip + "/fcgi-bin/operator/gconf.query", "path=%2Fsystem%2Fsoftware%2Fmeteor%2Fencoder");
            // The reply is a JSON object keyed by integer channel number, each value holding the
            // camera address that StartExport matches against.
            channels = JsonConvert.DeserializeObject<Dictionary<int, channel>>(response);
        }
        private static string generateCode(public_key pk, string username, string password)
        {
            byte[] seedBytes = new byte[8];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(seedBytes);
            }
            // Clearing the sign bit keeps the hex seed free of a minus sign, at most 16 digits.
            long seed = BitConverter.ToInt64(seedBytes, 0) & long.MaxValue;
            string rseed = seed.ToString("X");

            string base_s = ":" + username + ":" + password;
            int blockSize = 0;
            int paddedLength = 0;
            int pos = 0;

            string code = "";
            int modulusHexLength = pk.n.Length;
            // A 128-digit modulus is 64 bytes; PKCS#1 v1.5 padding takes 11, leaving 53 plaintext
            // bytes per block, and 159 is three blocks. A 256-digit modulus gives 128 - 11 = 117,
            // and 234 is two blocks.
            if (modulusHexLength == 128)
            {
                blockSize = 53;
                paddedLength = 159;
            }
            else if (modulusHexLength == 256)
            {
                blockSize = 117;
                paddedLength = 234;
            }
            // For user "admin" and password "pw", base_s is ":admin:pw" (9 chars), so a 128-digit
            // key needs 150 seed chars in front to reach 159.
            int nAmountOfPads = paddedLength - base_s.Length;
            pos = rseed.Length;
            // Doubling repeats the seed until it is at least as long as the padding, then the
            // prefix is cut to size.
            while(pos < nAmountOfPads)
            {
                rseed = rseed + rseed;
                pos += pos;
            }
            base_s = rseed.Substring(0, nAmountOfPads) + base_s;

            var RSA = new RSACryptoServiceProvider(512);
            RSA.FromXmlString(String.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", Convert.ToBase64String(pk.nAsByteArray()), Convert.ToBase64String(pk.eAsByteArray())));
            pos = 0;
            // Each block is encrypted separately and appended as lowercase hex; for the 64-byte
            // key that gives three 128-digit chunks, 384 characters.
            while (pos < paddedLength)
            {
                foreach (var i in RSA.Encrypt(Encoding.UTF8.GetBytes(base_s.ToLower().Substring(pos, blockSize)), RSAEncryptionPadding.Pkcs1)) 
                    code += i.ToString("x2");
                pos += blockSize;
            }
            return code;
        }

        public static string StartExport(string ip, DateTime start, int seconds)
        {
            // The channel address must match whole, so 192.168.1.1 does not pick the camera at 192.168.1.10.
            return startExport(channels.Where(c => Regex.IsMatch(ip, @"(?<![\w.])" + Regex.Escape(c.Value.address) + @"(?![\w.])")).Select(c => c.Key).First(), start, seconds);
        }
        static Dictionary<int,channel> channels;
        public static string startExport(int channel, DateTime start, int seconds)
        {
            wc.Headers.Clear();
            wc.Headers.Add(HttpRequestHeader.Cookie, "_SID_=" + session._SID_ + "; username=" + session.username + "; mode=playback; saved_username=" + session.username);
            // The recorder expects microseconds since the Unix epoch: 00:00:10 UTC on 1 January
            // 1970 becomes 10,000,000. Fractional seconds are dropped by the cast before scaling.
            var start_s = (long)start.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds*1000*1000;
            var length = (long)seconds * 1000 * 1000;
            return wc.UploadString("http://"+ip+"/fcgi-bin/operator/database.export_create", "channel=" + channel.ToString()
                + "&start_time=" + start_s.ToString() + "&length=" + length.ToString() + "&format=3gp&filename=gogo.3gp");
        }
        static session session;
        static public_key pk;
        public static bool CheckJob(string job)
        {
            wc.Headers.Clear();
            wc.Headers.Add(HttpRequestHeader.Cookie, "_SID_=" + session._SID_ + "; username=" + session.username + "; mode=playback; saved_username=" + session.username);
            // True only when the response body is exactly "done"; any other status reads as not
            // finished.
            return wc.UploadString("http://" + ip + "/fcgi-bin/operator/database.export_status", "ticket=" + Uri.EscapeDataString(job)) == "done";
        }
        public static byte[] DownloadJob(string job)
        {
            wc.Headers.Clear();
            wc.Headers.Add(HttpRequestHeader.Cookie, "_SID_=" + session._SID_ + "; username=" + session.username + "; mode=playback; saved_username=" + session.username);
            // The ticket is URL-escaped because it is placed in the query string.
            return wc.DownloadData("http://" + ip + "/fcgi-bin/operator/database.export_fetch?ticket=" + Uri.EscapeDataString(job));
        }
    }
}
