using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GALRAZO.Output
{
    /// <summary>
    /// Listens on a TCP port and writes each hit to every connected client as one line, in the
    /// same format as SerialOutput.
    /// </summary>
    public class TcpOutput : IHitOutput
    {
        private readonly int port;
        private TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public event EventHandler<EventArgsT<string>> Log;

        public TcpOutput(int port)
        {
            this.port = port;
        }

        /// <summary>
        /// Throws when the port can't be bound; clients are then accepted in the background.
        /// </summary>
        public void Start()
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        lock (clients)
                            clients.Add(client);
                        OnLog($"TCP client connected {client.Client.RemoteEndPoint}");
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            }, TaskCreationOptions.LongRunning);
        }

        public void Send(EventArgsHit hit)
        {
            // Same rule as SerialOutput: only hits on a target are sent.
            if (hit.TargetNumber <= 0)
                return;
            var line = Encoding.ASCII.GetBytes($"{hit.Time.ToString("HH:mm:ss")} {hit.Lane} {hit.TargetNumber}\r\n");
            lock (clients)
            {
                foreach (var client in clients.ToList())
                {
                    try
                    {
                        client.GetStream().Write(line, 0, line.Length);
                    }
                    catch (Exception)
                    {
                        clients.Remove(client);
                        client.Close();
                        OnLog("TCP client disconnected");
                    }
                }
            }
        }

        public void Stop()
        {
            listener?.Stop();
            lock (clients)
            {
                foreach (var client in clients)
                    client.Close();
                clients.Clear();
            }
        }

        private void OnLog(string text)
        {
            Log?.Invoke(this, new EventArgsT<string>(text));
        }
    }
}
