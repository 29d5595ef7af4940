using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace PrintHelper
{
    /// <summary>
    /// Network (ESC/POS, raw TCP) printers: status queries and sending print data. A printer
    /// address is "ip" (port 9100) or "ip:port".
    /// </summary>
    public static class NetPrinter
    {
        public const int DefaultPort = 9100;

        /// <summary>Milliseconds to wait for a status answer.</summary>
        public static int SocketReceiveTimeout = 4000;
        /// <summary>Milliseconds a send may take, applied when IsOpenSocketSendTimeout is 1.</summary>
        public static int SocketSendTimeout = 4000;
        /// <summary>Milliseconds between status checks of a printer with no task (setting NoTaskStateTime).</summary>
        public static int NoTaskStateTime = 8000;
        /// <summary>When true a printer that accepts the connection counts as Ready without a status query.</summary>
        public static bool StatusSimplify = false;
        /// <summary>1: sends use SocketSendTimeout; otherwise they wait as long as the socket does.</summary>
        public static int IsOpenSocketSendTimeout = 1;

        public static IPEndPoint GetEndPoint(string aPrinterIP)
        {
            string host = aPrinterIP.Trim();
            int port = DefaultPort;
            int i = host.LastIndexOf(':');
            if (i > 0)
            {
                port = Convert.ToInt32(host.Substring(i + 1));
                host = host.Substring(0, i);
            }
            return new IPEndPoint(IPAddress.Parse(host), port);
        }

        private static Socket Open(string aPrinterIP)
        {
            IPEndPoint ep = GetEndPoint(aPrinterIP);
            if (!TimeOutSocket.Connect(ep, SocketSendTimeout)) return null;
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            s.ReceiveTimeout = SocketReceiveTimeout;
            if (IsOpenSocketSendTimeout == 1) s.SendTimeout = SocketSendTimeout;
            try
            {
                s.Connect(ep);
            }
            catch (SocketException)
            {
                SafeClose(s);
                return null;
            }
            return s;
        }

        public static void SafeClose(Socket aSocket)
        {
            if (aSocket == null) return;
            try
            {
                if (aSocket.Connected) aSocket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception) { }
            try
            {
                aSocket.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends each block of aData aRepeatCount times over one connection. 0 when all was sent,
        /// 1 when the printer can't be reached or a send fails.
        /// </summary>
        public static int SendBytesToPrinter(string aPrinterIP, List<byte[]> aData, int aPortType, int aPrinterFactoryID, int aRepeatCount)
        {
            Socket s = null;
            try
            {
                s = Open(aPrinterIP);
                if (s == null) return 1;
                for (int i = 0; i < aRepeatCount; i++)
                    foreach (byte[] block in aData)
                        s.Send(block);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
            finally
            {
                SafeClose(s);
            }
        }

        public static int SendBytesToPrinter(string aPrinterIP, List<byte[]> aData, int aPortType, int aRepeatCount)
        {
            return SendBytesToPrinter(aPrinterIP, aData, aPortType, -1, aRepeatCount);
        }

        /// <summary>Sends the first aLength bytes of aBuf once.</summary>
        public static int SendBytesToPrinter(string aPrinterIP, byte[] aBuf, int aLength)
        {
            byte[] data = new byte[aLength];
            Array.Copy(aBuf, data, aLength);
            return SendBytesToPrinter(aPrinterIP, new List<byte[]> { data }, (int)PrinterPortType.NetPrinter, 1);
        }

        /// <summary>
        /// Sends aCommand and reads the one-byte answer: -1 for no answer (the printer keeps
        /// silent), -2 when it can't be reached.
        /// </summary>
        private static int Query(Socket aSocket, byte[] aCommand)
        {
            try
            {
                aSocket.Send(aCommand);
                byte[] buf = new byte[1];
                int n = aSocket.Receive(buf);
                return n == 1 ? buf[0] : -1;
            }
            catch (SocketException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Status through the ESC/POS real-time commands: DLE EOT 2 (offline cause: 0x04 cover
        /// open, 0x20 stopped for paper end, 0x40 error) and DLE EOT 4 (paper sensor: 0x60 paper
        /// end). Closed when the printer can't be reached, Unknown when it doesn't answer.
        /// </summary>
        public static NetPrinterStatus GetPrinterStatSync(string aPrinterIP, bool aIsTest)
        {
            return ReadStatus(aPrinterIP, s =>
            {
                int cause = Query(s, new byte[] { 0x10, 0x04, 0x02 });
                if (cause < 0) return NetPrinterStatus.Unknown;
                if ((cause & 0x04) != 0) return NetPrinterStatus.CoverOpen;
                if ((cause & 0x40) != 0) return NetPrinterStatus.Error;
                int paper = Query(s, new byte[] { 0x10, 0x04, 0x04 });
                if (paper < 0) return NetPrinterStatus.Unknown;
                if ((cause & 0x20) != 0 || (paper & 0x60) == 0x60) return NetPrinterStatus.PaperEmpty;
                return NetPrinterStatus.Ready;
            });
        }

        /// <summary>
        /// 4000 series: DLE EOT 1 (printer status, 0x08 offline) before the checks of
        /// GetPrinterStatSync.
        /// </summary>
        public static NetPrinterStatus GetPrinterStatSync4000(string aPrinterIP, bool aIsTest)
        {
            NetPrinterStatus st = ReadStatus(aPrinterIP, s =>
            {
                int state = Query(s, new byte[] { 0x10, 0x04, 0x01 });
                if (state < 0) return NetPrinterStatus.Unknown;
                return (state & 0x08) != 0 ? NetPrinterStatus.Offline : NetPrinterStatus.Ready;
            });
            return st == NetPrinterStatus.Ready ? GetPrinterStatSync(aPrinterIP, aIsTest) : st;
        }

        /// <summary>思普瑞特 label printers: GS r 1 (paper sensor, 0x0C paper end).</summary>
        public static NetPrinterStatus GetPrinterStatBq(string aPrinterIP)
        {
            return ReadStatus(aPrinterIP, s =>
            {
                int paper = Query(s, new byte[] { 0x1D, 0x72, 0x01 });
                if (paper < 0) return NetPrinterStatus.Unknown;
                return (paper & 0x0C) != 0 ? NetPrinterStatus.PaperEmpty : NetPrinterStatus.Ready;
            });
        }

        /// <summary>
        /// 佳博 label printers (new IP command set): ESC ! ? answers one byte, 0x01 cover open,
        /// 0x04 paper end, others error; 0 ready.
        /// </summary>
        public static NetPrinterStatus GetPrinterStatBqJB(string aPrinterIP)
        {
            return ReadStatus(aPrinterIP, s =>
            {
                int st = Query(s, new byte[] { 0x1B, 0x21, 0x3F });
                if (st < 0) return NetPrinterStatus.Unknown;
                if (st == 0) return NetPrinterStatus.Ready;
                if ((st & 0x01) != 0) return NetPrinterStatus.CoverOpen;
                if ((st & 0x04) != 0) return NetPrinterStatus.PaperEmpty;
                return NetPrinterStatus.Error;
            });
        }

        /// <summary>芯烨 label printers answer the 佳博 command.</summary>
        public static NetPrinterStatus GetPrinterStatBqXprinter(string aPrinterIP)
        {
            return GetPrinterStatBqJB(aPrinterIP);
        }

        private static NetPrinterStatus ReadStatus(string aPrinterIP, Func<Socket, NetPrinterStatus> aQuery)
        {
            Socket s = null;
            try
            {
                s = Open(aPrinterIP);
                if (s == null) return NetPrinterStatus.Closed;
                if (StatusSimplify) return NetPrinterStatus.Ready;
                return aQuery(s);
            }
            catch (Exception)
            {
                return NetPrinterStatus.Unknown;
            }
            finally
            {
                SafeClose(s);
            }
        }
    }
}
