/*
 * Maps a type code to a config file in the application base directory, then either reports whether
 * that file exists or loads it into PosInfo. Type 1 selects Pos.dat, 2 selects SiteIp.dat and any
 * other value ServerIP.dat. Both methods repeat this mapping, so they must be changed together.
 */
using PelvaVia.Catering.Commons;
using System;

namespace PelvaVia.Catering.PosInfos
{
    public static class Validates
    {
        /// <summary>
        /// 验证文件
        /// </summary>
        /// <returns>存在返回True，不存在返回False</returns>
        public static bool ValidatePosExist(int type)
        {
            bool flag = false;
            string fileName = "Pos.dat";
            if (type == 1)
            {
                fileName = "Pos.dat";
            }
            else if (type == 2)
            {
                fileName = "SiteIp.dat";
            }
            else
            {
                fileName = "ServerIP.dat";
            }
            try
            {
                // Any exception from the existence check counts as a missing file, so this returns
                // false instead of throwing.
                if (FileUtil.FileIsExist(AppDomain.CurrentDomain.BaseDirectory + fileName))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 验证文件配置信息
        /// </summary>
        /// <param name="type">
        /// 默认是收银机 Pos.dat POS终端
        /// </param>
        public static void ValidatePosInfo(int type)
        {
            string fileName = "Pos.dat";
            if (type == 1)
            {
                fileName = "Pos.dat";
            }
            else if (type == 2)
            {
                fileName = "SiteIp.dat";
            }
            else
            {
                fileName = "ServerIP.dat";
            }
            //验证文件的有效性
            string PosInfoString = "";
            try
            {
                PosInfoString = FileUtil.FileToString(AppDomain.CurrentDomain.BaseDirectory + fileName);
                // The order matters: DES decryption runs on the raw file text, then
                // Base64Util.Decrypt runs on its result.
                PosInfoString = EncodeHelper.DesDecrypt(PosInfoString, "CHANGEME");
                PosInfoString = Base64Util.Decrypt(PosInfoString);
                // Split treats every character here as a separator, so "a!b@c" gives three fields.
                // Empty entries are kept, which shifts the position of field 11.
                char[] arg = "!PelvaVia@#$!".ToCharArray();
                string[] allPosInfo = PosInfoString.Split(arg);
                if (type == 1)
                {
                    PosInfo.PosNo = allPosInfo[0];
                    PosInfo.PosPwd = allPosInfo[11];
                }
                else if (type == 2)
                {
                    PosInfo.PosSiteIP = allPosInfo[11];
                }
                else
                {
                    PosInfo.PosType = int.Parse(allPosInfo[0]);
                    PosInfo.PosIP = allPosInfo[11];
                }
            }
            catch (Exception)
            {
                // Any failure clears all five fields, not only the ones this type would set.
                // Failures include a missing file, fewer than twelve fields or a non-numeric type.
                PosInfo.PosNo = "";
                PosInfo.PosPwd = "";
                PosInfo.PosType = 0;
                PosInfo.PosIP = "";
                PosInfo.PosSiteIP = "";
            }
        }
    }
}
