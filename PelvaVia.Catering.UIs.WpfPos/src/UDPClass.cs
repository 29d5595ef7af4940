/*
 * Sends and receives UTF-8 text over UDP port 13060. udpSend broadcasts a string to the local
 * network, and udpmsg binds that port, waits for one datagram and returns its text. Each call
 * opens and closes its own socket.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public class UDPClass
    {
        public static UdpClient client = null;
        private static string receiveString = null;
        private static Byte[] receiveData = null;
        public static System.Threading.Thread thrRecv;

        /// <summary>
        /// Receive overwrites this with the sender's address and port, so after a call it holds the
        /// source of the last datagram.
        /// </summary>
        public static IPEndPoint remotePoint = new IPEndPoint(IPAddress.Any, 0);

        public static bool udpmsg(out string ReceiveString)
        {
            try
            {
                // If another socket already holds this port, for example a second concurrent call,
                // a SocketException makes the method return false with an empty string.
                client = new UdpClient(13060);
                // Blocks the calling thread until a datagram arrives, with no timeout set.
                receiveData = client.Receive(ref remotePoint);
                receiveString = Encoding.UTF8.GetString(receiveData);
                client.Close();
                ReceiveString = receiveString;
                return true;
            }
            catch (SocketException se)
            {
                ReceiveString = "";
                UIs.WpfPos.SettleAccounts.Api.WriteLog("UDPClass通知", "udpmsgSocketException出错:" + se.Message);
                return false;
            }
            catch (Exception e)
            {
                ReceiveString = "";
                UIs.WpfPos.SettleAccounts.Api.WriteLog("UDPClass通知", "udpmsg出错:" + e.Message);
                return false;
            }
        }

        public static void UDPClassclientClose()
        {
        }

        public static void udpSend(string UDPmsg)
        {
            UdpClient uc = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            // The limited broadcast address reaches hosts on the local segment that listen on the
            // port udpmsg binds.
            IPEndPoint remoteip = new IPEndPoint(IPAddress.Parse("255.255.255.255"), 13060);
            String s = UDPmsg;
            Byte[] sendb = Encoding.UTF8.GetBytes(s);
            uc.Send(sendb,sendb.Length, remoteip);
            uc.Close();
        }

    }
}
