// NVR stand-in: the NVR is a device and can't be had here.
//   mono NVR.exe HOST:PORT USER PASSWORD CAMERA_URL=RECORDING [CAMERA_URL=RECORDING ...]
// Channels are numbered 1, 2, ... in the order given.
using System;
using System.Linq;

namespace NVR
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("usage: NVR.exe HOST:PORT USER PASSWORD CAMERA_URL=RECORDING ...");
                Environment.Exit(2);
            }
            var channels = args.Skip(3).Select((a, i) => (i + 1, a.Substring(0, a.LastIndexOf('=')), a.Substring(a.LastIndexOf('=') + 1)))
                .ToDictionary(c => c.Item1, c => (c.Item2, c.Item3));
            var server = new NvrServer(args[0], args[1], args[2], channels);
            server.Start();
            Console.WriteLine($"NVR stand-in on http://{args[0]}/ with {channels.Count} channel(s)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
