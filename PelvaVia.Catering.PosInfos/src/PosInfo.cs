/*
 * Process-wide static store for the terminal's number, password, type, IP and site IP.
 * Validates.ValidatePosInfo writes these from the config files and resets all of them when a read
 * fails, so callers should run it before reading these values.
 */
namespace PelvaVia.Catering.PosInfos
{
    public static class PosInfo
    {
        private static string posNo;

        public static string PosNo
        {
            get { return PosInfo.posNo; }
            set { PosInfo.posNo = value; }
        }

        private static string posPwd;

        public static string PosPwd
        {
            get { return PosInfo.posPwd; }
            set { PosInfo.posPwd = value; }
        }

        /// <summary>
        /// Stays 0 until ServerIP.dat is read, and a failed read also leaves it at 0.
        /// </summary>
        private static int posType;

        public static int PosType
        {
            get { return PosInfo.posType; }
            set { PosInfo.posType = value; }
        }

        private static string posIP;

        public static string PosIP
        {
            get { return PosInfo.posIP; }
            set { PosInfo.posIP = value; }
        }

        private static string posSiteIP;

        public static string PosSiteIP
        {
            get { return PosInfo.posSiteIP; }
            set { PosInfo.posSiteIP = value; }
        }
    }
}
