/*
 * Fetches base station settings from the server and turns them into the terminal's startup state.
 * getBaseStations wraps the inherited GetApi. CreateBasestationsFileContent calls it and copies
 * values from the first station into static settings on Common and Public. When every station has
 * the same type, it also writes the hotel name, station and ordering device lists as text files.
 * It returns "0" or "1" from the shared Public.StartTerminal flag.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class getBaseStation : BaseApi
    {
        /// <summary>
        /// 获取基站对应的配置文件
        /// </summary>
        /// <returns></returns>
        public List<basestations> getBaseStations(getBaseStationBizContent bizContent, out string msg, out string code)
        {
            // msg and code are whatever GetApi sets; the caller checks code before using the list.
            return GetApi<basestations>(bizContent, out msg, out code);
        }
        /// <summary>
        /// 判断是否存在KDS，存在 启用KDS，判断全部基站启用按键 1 开启 0关闭
        /// </summary>
        /// <param name="bizContent"></param>
        /// <returns></returns>
        public string CreateBasestationsFileContent(getBaseStationBizContent bizContent, out string errmsg)
        {

            // The text files go into a TXT subfolder of the application's base directory.
            string str_DIC = AppDomain.CurrentDomain.BaseDirectory + "TXT\\";
            errmsg = string.Empty;
            System.Text.StringBuilder build = new System.Text.StringBuilder();
            List<PelvaVia.Catering.Models.basestations> basestations = getBaseStations(bizContent, out string msg, out string code);

            // On any code other than "0" nothing is written and StartTerminal is set to false.
            if (code == "0")
            {
                // An empty station list counts as a failure.
                if (basestations.Count > 0)
                {
                    // These three values come from the first station and are set before the type
                    // check. They stay applied even if the stations turn out to differ.
                    Common.KdsStartup = basestations[0].kdsstartup;//是否启用KDS 1启用 0不启用
                    int BLType = basestations[0].basestationtype;
                    Public.BLPrePrintOrCustomerFlag = basestations[0].printcustomerorrecoverflag;//是否启用按键打印客用单  1打 0不打

                    bool is_DeviceType = false;//记录是否存在不一样的基站
                    // Compares each later station with the first and stops at the first mismatch.
                    // For example, types 1,1,2 stop at index 2.
                    for (int i = 1; i < basestations.Count; i++)
                    {
                        if (basestations[i].basestationtype != BLType)
                        {
                            is_DeviceType = true;
                            break;
                        }
                    }
                    // If any station's type differs, nothing below runs and StartTerminal keeps
                    // whatever value it already had.
                    if (is_DeviceType == false)
                    {
                        PelvaVia.Catering.Commons.Public.BLType = basestations[0].basestationtype;

                        // Types 1 to 4 each pick a DCJ_VERSION; any other value leaves DCJ_VERSION
                        // unchanged while BLType is still set.
                        switch (basestations[0].basestationtype)
                        {
                            case 1:
                                Common.DCJ_VERSION = Common.DCJ_VERSION_BL09;
                                break;
                            case 2:
                                Common.DCJ_VERSION = Common.DCJ_VERSION_BL11;
                                break;
                            case 3:
                                Common.DCJ_VERSION = Common.DCJ_VERSION_BL09_J;
                                break;
                            case 4:
                                Common.DCJ_VERSION = Common.DCJ_VERSION_BL09_MSKD_1_3;
                                break;
                        }
                        Common.DCJ_PrePrintOrCustomerFlag = basestations[0].printcustomerorrecoverflag.ToString().Trim();
                        string str_jz = "";
                        string str_dcj = "";
                        // Each station adds a "number port" line to the station text. Each of its
                        // meal orders adds one line to the device text.
                        for (int i = 0; i < basestations.Count; i++)
                        {
                            str_jz = str_jz + basestations[i].basestationno + " " + basestations[i].port + "\r\n";
                            List<mealorder> mealorders = basestations[i].mealorderlist;
                            for (int j = 0; j < mealorders.Count; j++)
                            {
                                // Types 3 and 4 write only the device number and station number.
                                // Other types also append zdtype and kdsparameters.
                                if (PelvaVia.Catering.Commons.Public.BLType == 3 || PelvaVia.Catering.Commons.Public.BLType == 4)
                                {
                                    str_dcj = str_dcj + mealorders[j].basestationdeviceno + " " + mealorders[j].basestationno + "\r\n";
                                }
                                else
                                {
                                    str_dcj = str_dcj + mealorders[j].basestationdeviceno + " " + mealorders[j].basestationno + " " + mealorders[j].zdtype + " " + mealorders[j].kdsparameters + "\r\n";
                                }
                            }
                        }
                        // Both texts must have content. If no station has any meal orders, the
                        // device text is empty and startup fails.
                        if (str_jz != "" && str_dcj != "")
                        {
                            // Any exception while writing makes startup fail, but files already
                            // written by then stay on disk.
                            try
                            {
                                //存放数据文件
                                FileUtil.CreateAndWriteText(str_DIC + "\\酒店名称.txt", PelvaVia.Catering.Commons.Public.OgnName.TrimEnd('\r', '\n'));
                                FileUtil.CreateAndWriteText(str_DIC + "\\基站.txt", str_jz.TrimEnd('\r', '\n'));
                                FileUtil.CreateAndWriteText(str_DIC + "\\点菜机.txt", str_dcj.TrimEnd('\r', '\n'));
                                Public.StartTerminal = true;

                            }
                            catch (Exception)
                            {
                                PelvaVia.Catering.Commons.Public.StartTerminal = false;
                            }
                        }
                        else
                        {
                            PelvaVia.Catering.Commons.Public.StartTerminal = false;
                        }
                    }
                }
                else
                {
                    PelvaVia.Catering.Commons.Public.StartTerminal = false;
                }

            }
            else
            {
                PelvaVia.Catering.Commons.Public.StartTerminal = false;
            }
            //返回信息，判断客户端是否可以连接
            if (PelvaVia.Catering.Commons.Public.StartTerminal == true)
            {
                // The caller only gets this single character, so the detailed msg from the server
                // is not passed back.
                build.Append("0");//成功
            }
            else
            {
                build.Append("1");//失败
            }
            return build.ToString().TrimEnd('\r', '\n');
        }
        public class getBaseStationBizContent
        {
            /// <summary>
            /// 终端ip地址
            /// </summary>
            public List<string> computerip { get; set; }
        }
    }
}
