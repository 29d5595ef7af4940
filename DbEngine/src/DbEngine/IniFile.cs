/*
 * Reads and writes keys in a single INI file through the Win32 private-profile functions in
 * kernel32, using the file path fixed when the object is built.
 */
using System.Runtime.InteropServices;

namespace DbEngine
{
    class IniFile
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);


        private string sPath = null;

        public IniFile(string path)
        {
            sPath = path;
        }

        /// <summary>
        /// Passes straight through to WritePrivateProfileString; its return value is not checked.
        /// </summary>
        public void Writue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, sPath);
        }

        public string ReadValue(string section, string key)
        {
            // The buffer holds 255 characters, so longer values come back truncated. A missing key
            // yields the empty default.
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, sPath);
            return temp.ToString();
        }
    }
}
