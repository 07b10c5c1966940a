/*
 * Holds one camera's configuration, loaded as a list from JSON by Json.NET and written back by
 * hand through getJSON. TargetLocations maps an integer key to a list of points and starts empty.
 */
using GALRAZO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;

namespace GALRAZO.Camera
{
    public class CameraSettings
    {
        public string Url { get; set; }
        public int FirstLane { get; set; }
        public int LastLane { get; set; }

        public int Gap { get; set; }
        public int Width { get; set; }
        public string VASTServer { get; set; }
        public int VASTCameraID { get; set; }

        public string Reader { get; set; }

        /// <summary>
        /// Runtime state set by the camera reader, which locks on this settings object to change
        /// it.
        /// </summary>
        public bool Connected { get; set; }
        public double Fps { get; set; }

        public Dictionary<int, List<Point>> TargetLocations { get; set; }
        public CameraSettings()
        {
            TargetLocations = new Dictionary<int, List<Point>>();
        }

        /// <summary>
        /// The JSON is built by hand: numbers are written as quoted strings and text as escaped
        /// JSON strings. Connected and Fps are left out.
        /// </summary>
        internal object getJSON()
        {

            var str = "";

            // Each entry becomes "key" : [{"x":..,"y":..},...] plus a comma, and the last comma is
            // trimmed; with no entries TargetLocations is written as {}.
            foreach (var location in TargetLocations )
            {
                str += $@"""{location.Key.ToString()}"" : [" + string.Join(",", location.Value.Select(p => $"{{\"x\":{p.X},\"y\":{p.Y}}}")) + "],";
            }
            if (str.EndsWith(","))
                str = str.Substring(0, str.Length - 1);

            return $@"{{
    ""Url"" : {JsonConvert.ToString(this.Url)},
    ""FirstLane"" : ""{this.FirstLane}"",
    ""LastLane"" : ""{this.LastLane}"",
    ""Gap"" : ""{this.Gap}"",
    ""Width"" : ""{this.Width}"",
    ""VASTServer"" : {JsonConvert.ToString(this.VASTServer)},
    ""VASTCameraID"" : ""{this.VASTCameraID}"",
    ""Reader"" : {JsonConvert.ToString(this.Reader)},
    ""TargetLocations"" : {{{str}}}
}}";

        }

        internal static List<CameraSettings> buildFromJSON(string json)
        {
            // Expects a JSON array of settings objects, whereas getJSON writes one object.
            var settings = JsonConvert.DeserializeObject<List<CameraSettings>>(json);

            return settings;
        }
    }
}
