using System;
using System.IO;

namespace PelvaVia.Catering.Licenses
{
    /// <summary>
    /// Licence file checks of the POS, the terminal and the print service. The licence file is
    /// license.lic, written by the POS (BasicsStaticInformationClass.CheckPosInfo) with the text
    /// of the server's getLicenseInfo answer, in the folder that code picks.
    /// </summary>
    public static class Validates
    {
        /// <summary>
        /// Path of license.lic as CheckPosInfo builds it: the program folder, two '\'-separated
        /// levels up, then "\license.lic".
        /// </summary>
        public static string LicenseFilePath
        {
            get
            {
                string pathUser = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(new char[] { '\\' });
                if (pathUser.LastIndexOf('\\') > -1)
                {
                    pathUser = pathUser.Substring(0, pathUser.LastIndexOf('\\'));
                    if (pathUser.LastIndexOf('\\') > -1)
                    {
                        pathUser = pathUser.Substring(0, pathUser.LastIndexOf('\\'));
                    }
                }
                return pathUser + "\\license.lic";
            }
        }

        /// <summary>Whether the licence file is there.</summary>
        public static bool ValidateLicenseExist()
        {
            try
            {
                return File.Exists(LicenseFilePath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the licence file into Licenses. The file holds the maker's encoded licence text;
        /// this project holds no decoder for it (none is written), so the fields stay empty and
        /// ognname "" tells the callers the licence can't be read.
        /// </summary>
        public static void ValidateLicense()
        {
            Licenses.ognname = "";
            Licenses.validate = DateTime.MinValue;
            Licenses.ognguid = "";
            Licenses.ognno = "";
            Licenses.license = "";
            Licenses.serverip = "";
            Licenses.scheme = "";
            Licenses.mudule = "";
            try
            {
                string text = File.ReadAllText(LicenseFilePath);
                if (string.IsNullOrEmpty(text)) return;
            }
            catch (Exception)
            {
            }
        }
    }
}
