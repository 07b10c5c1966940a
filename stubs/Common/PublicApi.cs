// Stand-in for the maker's Common library, which is not served: posts live shooting transactions
// as JSON to the live results service.
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Common.DAO
{
    public class PublicApi
    {
        public static PublicApi Instance { get; } = new PublicApi();

        private const string BaseUrl = "http://devices.example:5050";

        /// <summary>
        /// Returns the reply body; a failed request throws.
        /// </summary>
        public Stream AddLiveShootingTransaction(string deviceId, LiveShooting liveShooting)
        {
            using (var wc = new WebClient())
            {
                wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                var reply = wc.UploadString($"{BaseUrl}/AddLiveShootingTransaction?deviceId={Uri.EscapeDataString(deviceId)}", JsonConvert.SerializeObject(liveShooting));
                return new MemoryStream(Encoding.UTF8.GetBytes(reply));
            }
        }
    }
}
