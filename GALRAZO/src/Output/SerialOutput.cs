/*
 * Sends hit reports as text lines over a serial port that is configured at construction, opened by
 * Start and closed by Stop. Log reports connects, disconnects and open failures.
 */
using System;
using System.IO.Ports;

namespace GALRAZO.Output
{
    public class SerialOutput : IHitOutput
    {
        SerialPort port;
        public event EventHandler<EventArgsT<string>> Log;

        public SerialOutput(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }

        public void Send(EventArgsHit hit)
        {
           // Hits are silently dropped while the port is closed or when the target number is zero
           // or negative.
           if (port.IsOpen && hit.TargetNumber > 0)
            {
                // For example, lane 3 hitting target 2 at 14:05:09 writes "14:05:09 3 2" followed
                // by the port's NewLine.
                port.WriteLine($"{ hit.Time.ToString("HH:mm:ss")} {hit.Lane} {hit.TargetNumber}");
            }
        }

        internal void Start()
        {
            try
            {
                // A failed open is logged rather than thrown, which leaves the port closed so that
                // Send does nothing.
                port.Open();
                OnLog("Serial connected");
            }
            catch (Exception ex)
            {
                OnLog(ex.Message);
            }
        }

        private void OnLog(string p)
        {
            Log?.Invoke(this, new EventArgsT<string>(p));
        }

        public void Stop()
        {
            if (port.IsOpen)
            {
                port.Close();
                OnLog("Serial disconnected");
            }
        }
    }
}
