using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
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
            List<string> addresses = new List<string>();
            try
            {
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        addresses.Add(ip.ToString());
                    }
                }
            }
            catch
            {
            }
            return addresses;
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

        /// <summary>
        /// 获取本机IP地址: the first IPv4 address of the first physical network card (PCI or USB, as the
        /// registry's network class lists it) that is up; else the first of GetLocalIpV4HostIPList; else "".
        /// </summary>
        public static string GetPhysicsNetworkCardIP()
        {
            try
            {
                foreach (NetworkInterface net in NetworkInterface.GetAllNetworkInterfaces())
                {
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + net.Id + @"\Connection", false);
                    if (key == null)
                    {
                        continue;
                    }
                    string pnpInstanceID = key.GetValue("PnpInstanceID", "").ToString();
                    if (pnpInstanceID.Length > 3 && (pnpInstanceID.Substring(0, 3) == "PCI" || pnpInstanceID.Substring(0, 3) == "USB")
                        && net.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (UnicastIPAddressInformation ip in net.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                return ip.Address.ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            List<string> hostAddresses = GetLocalIpV4HostIPList();
            return hostAddresses.Count > 0 ? hostAddresses[0] : "";
        }

        /// <summary>
        /// Whether this computer has a working network connection.
        /// </summary>
        public static bool IsConnectedInternet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
