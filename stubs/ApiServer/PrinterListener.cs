// Stand-in for a network receipt printer (ESC/POS over raw TCP, as on port 9100): a listener on
// 127.0.0.1 that keeps every byte it receives and, unlike a real printer, never answers a status
// query. Tests point a printer's port at Address ("127.0.0.1:port").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PelvaVia.Catering.Stubs
{
    public class PrinterListener : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly MemoryStream received = new MemoryStream();

        public PrinterListener()
        {
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The printer address as the print service's settings write it.</summary>
        public string Address { get { return "127.0.0.1:" + Port; } }

        /// <summary>All bytes received so far, over all connections.</summary>
        public byte[] Received
        {
            get { lock (received) return received.ToArray(); }
        }

        private void Loop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; }
                new Thread(() => Read(client)) { IsBackground = true }.Start();
            }
        }

        private void Read(TcpClient client)
        {
            using (client)
            {
                var buf = new byte[4096];
                try
                {
                    NetworkStream s = client.GetStream();
                    int n;
                    while ((n = s.Read(buf, 0, buf.Length)) > 0)
                        lock (received) received.Write(buf, 0, n);
                }
                catch (IOException) { }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
