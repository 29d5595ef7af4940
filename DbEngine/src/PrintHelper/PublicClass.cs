/*
 * Holds process-wide values in static properties, namely OgnNo, OgnName, License, YunServerIP,
 * ServerIP, mComputerIP and schemaOMP, plus a shared printer device list. Every caller in the
 * process reads and writes the same copy.
 */
using Models.Requests;
using System.Collections.Generic;

namespace PrintHelper
{
    public static class PublicClass
    {
        public static string OgnNo { get; set; }

        public static string OgnName { get; set; }

        public static string License { get; set; }

        public static string YunServerIP { get; set; }

        public static string ServerIP { get; set; }

        public static string mComputerIP { get; set; }

        public static int schemaOMP { get; set; }

        /// <summary>
        /// Created once when the type is initialized, so callers change its contents in place.
        /// List&lt;T&gt; does not synchronize concurrent writers.
        /// </summary>
        public static List<printerdevicesClass> printerdevicesList = new List<printerdevicesClass>();
    }
}
