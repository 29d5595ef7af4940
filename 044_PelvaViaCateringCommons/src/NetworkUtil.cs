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

        /// <summary>
        /// 验证IP: the IPv4 address of "a.b.c.d" or "a.b.c.d:port" (a network printer's port
        /// field), or "-1" when the text is no such address. The text is not trimmed.
        /// </summary>
        public static string GetValidIP(string ip)
        {
            if (string.IsNullOrEmpty(ip)) return "-1";
            string[] hostPort = ip.Split(':');
            if (hostPort.Length > 2) return "-1";
            if (hostPort.Length == 2)
            {
                int port;
                if (!int.TryParse(hostPort[1], out port) || port < 1 || port > 65535) return "-1";
            }
            string[] parts = hostPort[0].Split('.');
            if (parts.Length != 4) return "-1";
            foreach (string part in parts)
            {
                int n;
                if (part.Length == 0 || part.Length > 3 || !int.TryParse(part, System.Globalization.NumberStyles.None, null, out n) || n > 255) return "-1";
            }
            return hostPort[0];
        }
    }
}
