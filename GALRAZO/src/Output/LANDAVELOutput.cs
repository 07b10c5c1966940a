using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json;

namespace GALRAZO.Output
{
    /// <summary>
    /// Sends each hit and reset as one JSON text message over a WebSocket to the results service,
    /// under the device ID.
    /// </summary>
    public class LANDAVELOutput : IHitOutput
    {
        private readonly string deviceId;
        private readonly ClientWebSocket socket = new ClientWebSocket();
        private readonly object sendLock = new object();

        public event EventHandler<EventArgsT<string>> Log;

        /// <summary>
        /// Throws when the service can't be reached.
        /// </summary>
        public LANDAVELOutput(string deviceId)
        {
            this.deviceId = deviceId;
            // Wait gives up after 10 s without cancelling the connect, and the State check below
            // decides. The device ID is escaped so characters such as & or spaces stay inside the
            // query value.
            socket.ConnectAsync(new Uri($"ws://devices.example:5050/ws?deviceId={Uri.EscapeDataString(deviceId)}"), CancellationToken.None).Wait(10000);
            if (socket.State != WebSocketState.Open)
                throw new WebSocketException("No connection to the results service");
            // This runs on its own long-running thread because the receive loop blocks for as long
            // as the connection lasts.
            Task.Factory.StartNew(watchClose, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Reads until the service closes the socket or the connection drops, then logs it.
        /// </summary>
        private void watchClose()
        {
            var buffer = new ArraySegment<byte>(new byte[1024]);
            try
            {
                // Incoming messages are read and thrown away. Only a Close frame or a receive
                // exception ends the loop.
                while (socket.ReceiveAsync(buffer, CancellationToken.None).Result.MessageType != WebSocketMessageType.Close) { }
            }
            catch (Exception)
            {
            }
            // This is reached on a Close frame and on any receive error alike.
            OnLog("WS disconnected");
        }

        public void Send(EventArgsHit hit)
        {
            // The anonymous type's member names become the JSON property names, e.g. "DeviceID"
            // and "Lane".
            var message = JsonConvert.SerializeObject(new
            {
                DeviceID = deviceId,
                hit.Lane,
                hit.TargetNumber,
                hit.Hits,
                hit.Time,
                hit.StartTime,
                hit.VASTServer,
                hit.VASTCameraID,
            });
            try
            {
                // ClientWebSocket allows only one send in progress at a time, so sends from
                // different threads are serialised here.
                lock (sendLock)
                    socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            }
            catch (Exception ex)
            {
                // A failed send is only logged, and the hit is not sent again.
                OnLog($"WS could not send: {ex.GetBaseException().Message}");
            }
        }

        public void Stop()
        {
            try
            {
                // Only an open socket is closed. After a drop, Stop does nothing.
                if (socket.State == WebSocketState.Open)
                    socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(5000);
            }
            catch (Exception ex)
            {
                OnLog($"WS could not close: {ex.GetBaseException().Message}");
            }
        }

        private void OnLog(string text)
        {
            Log?.Invoke(this, new EventArgsT<string>(text));
        }
    }
}
