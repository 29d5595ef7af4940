using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// Network helpers of the POS and the terminal service.
    /// </summary>
    public static class NetworkUtil
    {
        /// <summary>
        /// The IPv4 addresses of this computer (its host name's addresses), as text; empty when
        /// none is found or the look-up fails.
        /// </summary>
        public static List<string> GetLocalIpV4HostIPList()
        {
            List<string> list = new List<string>();
            try
            {
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        list.Add(ip.ToString());
                    }
                }
            }
            catch
            {
            }
            return list;
        }
    }
}
