using System;

namespace PelvaVia.Catering.Licenses
{
    /// <summary>
    /// The licence of this installation as Validates.ValidateLicense read it; ognname stays empty
    /// while no valid licence has been read, which every caller takes as "not licensed".
    /// </summary>
    public static class Licenses
    {
        public static string ognname = "";
        public static DateTime validate = DateTime.MinValue;
        public static string ognguid = "";
        public static string ognno = "";
        public static string license = "";
        public static string serverip = "";
        public static string scheme = "";
        public static string mudule = "";
    }
}
