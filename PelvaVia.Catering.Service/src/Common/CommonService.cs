/*
 * Collects hardware details through WMI and uploads them with store data, edits appSettings in the
 * running exe's config file, reads free disk space, and wraps several CommonApi calls. OnLine
 * writes the shared Public.IsConnectedApi and Public.backgroundType; DishesQueryService reads
 * backgroundType to choose its fast-food paths. UploadSystemConfig calls GetSystemConfig and
 * appends its output to the caller's list before sending. Most methods turn an exception into
 * null, -1 or "500"; GetHardDiskSpace has no try/catch, so an exception from DriveInfo reaches the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Pelvavia.Catering.Api.Common;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using System.IO;
using System.Configuration;

namespace PelvaVia.Catering.Service.Common
{
    public class CommonService
    {
        /// <summary>
        /// Created with each CommonService instance; every remote call in this class goes through
        /// it.
        /// </summary>
        CommonApi commonApi = new CommonApi();
        /// <summary>
        /// 硬件信息
        /// </summary>
        /// <returns></returns>

        public List<string> GetSystemConfig()
        {
            try
            {

                // Entries go in this order: ProcessorId then Name for each processor, total
                // memory, total disk size, each OS caption, each board serial, then one MAC. The
                // count depends on how many instances WMI returns, so indexes after the first
                // processor can shift.
                List<String> p = new List<string>();

                //ManagementClass用法，可return相关信息

                //1.cpu序列号（ProcessorId） 

                ManagementClass myCpu = new ManagementClass("Win32_Processor");
                foreach (ManagementObject mo in myCpu.GetInstances())
                {
                    p.Add(mo.Properties["ProcessorId"].Value.ToString());
                    p.Add(mo.Properties["Name"].Value.ToString());
                }

                //2.内存容量
                long memsize = 0;
                ManagementClass myMem = new ManagementClass("Win32_PhysicalMemory");
                foreach (ManagementObject mo in myMem.GetInstances())
                {
                    // Sums Capacity in bytes over all memory modules; two 8589934592-byte modules
                    // give 17179869184.
                    memsize += long.Parse(mo.Properties["Capacity"].Value.ToString());
                }
                // Integer division by 1073741824 truncates to whole GiB: 17179869184 gives "16G",
                // and 9.5 GiB would give "9G".
                p.Add((memsize / (1024 * 1024 * 1024)).ToString() + "G");

                //3.硬盘容量
                long diskId = 0;
                ManagementClass myDisk = new ManagementClass("Win32_DiskDrive");
                foreach (ManagementObject mo in myDisk.GetInstances())
                {
                    diskId += long.Parse(mo.Properties["Size"].Value.ToString());
                }
                // Sizes of all drives are summed and truncated the same way: 500107862016 bytes
                // gives "465G".
                p.Add((diskId / (1024 * 1024 * 1024)).ToString() + "G");

                //4.操作系统名称　
                ManagementClass myOs = new ManagementClass("Win32_OperatingSystem");
                foreach (ManagementObject mo in myOs.GetInstances())
                {
                    p.Add(mo.Properties["Caption"].Value.ToString());
                }

                //5.主板序列号
                ManagementClass myBoard = new ManagementClass("Win32_BaseBoard");
                foreach (ManagementObject mo in myBoard.GetInstances())
                {
                    p.Add(mo.Properties["SerialNumber"].Value.ToString());
                }

                //6、mac地址
                string macAddress = "";
                ManagementClass mac = new ManagementClass("Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in mac.GetInstances())
                {
                    // Only the first adapter with IPEnabled true is used; if none matches, the
                    // initial value is added, so the MAC entry still comes last.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        macAddress = mo["MacAddress"].ToString();
                        break;
                    }
                }
                p.Add(macAddress);

                return p;
            }
            catch
            {
                // A WMI failure or a property whose value is null throws inside the loops, and the
                // partly built list is replaced by null.
                return null;
            }
        }

        /// <summary>
        /// 上传门店硬件信息
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public int UploadSystemConfig(List<string> posInfo, bool isBlock = false)
        {
            try
            {
                List<String> hardwareList = GetSystemConfig();
                if (hardwareList != null)
                {
                    // The caller's own list is extended, so posInfo has changed after the call; if
                    // GetSystemConfig returned null, posInfo is uploaded as passed.
                    posInfo.AddRange(hardwareList);
                }
                ApiModel apiModel = commonApi.UploadSystemConfig(posInfo, isBlock);
                // 1 when the reply code is "0", 0 for any other code or no reply, -1 when
                // something throws.
                if (apiModel != null && apiModel.code == "0")
                {
                    return 1;
                }
                return 0;
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// 更改config
        /// </summary>
        /// <returns></returns>
        public int UpdateAppSettings(string key, string value)
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // The key must already exist: the indexer gives null for an absent key, the
                // assignment throws and the method returns -1.
                config.AppSettings.Settings[key].Value = value;
                config.Save();
                // Drops the cached section, so later ConfigurationManager.AppSettings reads in
                // this process see the saved value.
                ConfigurationManager.RefreshSection("appSettings");
                return 1;
            }
            catch { }
            return -1;
        }

        /// <summary>
        /// 获取硬盘空间
        /// </summary>
        /// <returns></returns>
        public long GetHardDiskSpace(string str_HardDiskName)
        {
            long freeSpaceMb = 0;

            // DriveInfo.Name ends with a backslash, so pass a bare letter: "C" becomes "C:\" and
            // matches, while "C:" matches nothing and gives 0.
            str_HardDiskName = str_HardDiskName + ":\\";

            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName)
                {
                    // Bytes divided by 1048576 gives whole MB: 5368709120 free bytes gives 5120.
                    freeSpaceMb = drive.TotalFreeSpace / (1024 * 1024);
                }
            }
            return freeSpaceMb;
        }
        public OnLineModel OnLine(Boolean isBlock = false)
        {
            try
            {
                OnLineModel result = commonApi.OnLine(isBlock);
                if (result != null && result.code == "0")
                {
                    // Success sets the flag and copies schemaOMP into backgroundType. A failed
                    // reply only clears the flag and leaves backgroundType as it was; an exception
                    // changes neither.
                    Public.IsConnectedApi = true;
                    Public.backgroundType = result.schemaOMP;
                }
                else
                {
                    Public.IsConnectedApi = false;
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 请求接口: sends request as the API method methodName and returns the reply JSON as
        /// text; a failed call (no reply, network error) returns "500".
        /// </summary>
        public string RequestInterface(string methodName, object request)
        {
            try
            {
                return commonApi.RequestInterface(methodName, request) ?? "500";
            }
            catch
            {
                return "500";
            }
        }

        /// <summary>
        /// 请求连接TCP端发送socket指令
        /// </summary>
        /// <param name="msg">要传输的指令、信息</param>
        /// <param name="isBlock">阻断线程标识</param>
        /// <returns></returns>
        public ApiModel RequestSocketBroadcast(string msg, Boolean isBlock = false)
        {
            try
            {
                // An exception and an empty reply both give null, so check for null before reading
                // code.
                return commonApi.RequestSocketBroadcast(msg,isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
