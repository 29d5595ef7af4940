using System.Text;
using System.Management;
using System.Security.Cryptography;

namespace DataSecurity
{
    class HardWareInfo
    {
        /// <summary>
        /// 获取硬件信息
        /// </summary>
        /// <returns></returns>
        public string getInfo()
        {
            string s = "";
            string id = "";
            id = identifier("Win32_BIOS", "Manufacturer");
            if (id == string.Empty)
            {
                id = "000000";
            }
            s += id;  // BIOS manufacturer
            id = identifier("Win32_BIOS", "SerialNumber");
            if (id == string.Empty)
            {
                id = "000000";
            }
            s += id;  // BIOS serial number
            id = identifier("Win32_DiskDrive", "Model");
            if (id == string.Empty)
            {
                id = "000000";
            }
            s += id;  // Harddisk model
            id = identifier("Win32_DiskDrive", "Signature");
            if (id == string.Empty)
            {
                id = "000000";
            }
            s += id;  // Harddisk signature
            return GetHash(s);
        }
        /// <summary>       
        /// 机器码的md5加密       
        /// </summary>       
        /// <param name="s">机器码</param>       
        /// <returns></returns>       
        private static string GetHash(string s)
        {
            // Create MD5 hash object
            MD5 sec = new MD5CryptoServiceProvider();
            ASCIIEncoding enc = new ASCIIEncoding();
            //convert input string to array of bytes as hash methods accept arrays of bytes as parameters            
            byte[] bt = enc.GetBytes(s);
            // Returns hexadecimal string
            return GetHexString(sec.ComputeHash(bt));
        }
        /// <summary>
        /// 机器码转化成16进制数          
        /// </summary>        
        /// <param name="bt">机器码字节信息</param>       
        /// <returns>返回16进制数</returns>
        private static string GetHexString(byte[] bt)
        {
            string s = string.Empty;
            for (int i = 0; i < bt.Length; i++)
            {
                byte b = bt[i];
                // Return the unsigned value of 4 lower order bits 
                int n, n1, n2;
                n = (int)b;
                n1 = n & 15;
                n2 = (n >> 4) & 15;
                if (n2 > 9)
                    s += ((char)(n2 - 10 + (int)'A')).ToString();
                else
                    s += n2.ToString();
                if (n1 > 9)
                    s += ((char)(n1 - 10 + (int)'A')).ToString();
                else
                    s += n1.ToString();
                if ((i + 1) != bt.Length && (i + 1) % 2 == 0)
                    s += "-";
            }
            return s;
        }
        /// <summary>
        /// 硬件信息获取方法     
        /// </summary>
        /// <param name="wmiClass">类名</param>
        /// <param name="wmiProperty">返回属性</param>
        /// <returns></returns>
        private static string identifier(string wmiClass, string wmiProperty)
        {
            string result = "";
            System.Management.ManagementClass mc =
                    new System.Management.ManagementClass(wmiClass);
            System.Management.ManagementObjectCollection moc = mc.GetInstances();
            foreach (System.Management.ManagementObject mo in moc)
            {
                //Only get the first one            
                if (result == "")
                {
                    try
                    {
                        result = mo[wmiProperty].ToString();
                        break;
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }
   
    }
}
