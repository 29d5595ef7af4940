/*
 * Drives serial weighing scales chosen by a brand code and a type code on a
 * getElectronicScaleClass settings object. ElectronicScaleInit opens the device, GetWeight returns
 * the weight as a numeric string, and Peelskin, ClearZero and destoryComm send tare, zero and
 * close commands to the matching device object. Public.ElectronicScaleDev is the shared open flag:
 * 1 after a successful open and 0 after a failed one; brand 2 and 3 scales also share
 * ComPortClass.serialPort. When the device is not open, GetWeight calls ElectronicScaleInit itself
 * and returns "0" for that call, so callers keep polling. Errors come back as strings built by
 * ErrorMsg rather than as exceptions.
 */
using System;
using System.Data;
using System.Text;

using System.Collections.Generic;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    ///  电子秤类
    /// </summary>
    public sealed class ElectronicScaleClass
    {
        /// <summary>
        /// 电子秤初始化类(带返回错误信息)
        /// </summary>
        public string ElectronicScaleInit(getElectronicScaleClass getElectronicScaleCls)
        {
            // Any exception, such as a portbaudrate that Convert.ToInt32 rejects, becomes the
            // returned message instead of propagating.
            try
            {
                // An empty result means no failure was detected. Brand or type codes that match no
                // case also return empty without opening anything.
                string scaleErrMsg = "";
                // Brand 1 supports types 1 and 2, brand 2 supports type 3, and brand 3 supports
                // type 4; any other pair falls through to a default that does nothing.
                switch (getElectronicScaleCls.electronicscalebrand)
                {
                    case 1:
                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 1:    //平板式
                                // The shared scale object is created while ElectronicScaleDev is
                                // 0; the flag doubles as the "created" flag, so clearing it (as a
                                // failed open below does) makes the next call create again.
                                if (Public.ElectronicScaleDev == 0)
                                {
                                    // ElectronicScaleDev doubles as the "created" flag here, so
                                    // the object is created only once until a failed open clears
                                    // the flag.
                                    ElectronicScale.commonDingJian.CreateComm();
                                    Public.ElectronicScaleDev = 1;
                                }

                                // The port name is "com" followed by porttype, so porttype 3 gives
                                // "com3"; the baud rate goes through Convert.ToInt32.
                                if (!ElectronicScale.commonDingJian.openport("com" + getElectronicScaleCls.porttype, Convert.ToInt32(getElectronicScaleCls.portbaudrate)))
                                {

                                    // The entry is keyed by electronicscaletype, which is 1 in
                                    // this branch, so ErrorMsg reads it as device code 1, the
                                    // open-port failure message.
                                    scaleErr = new Dictionary<int, int>();
                                    scaleErr.Add(getElectronicScaleCls.electronicscaletype, 1);
                                    scaleErrMsg = ErrorMsg(scaleErr);
                                    // Clearing the flag and destroying the object together makes
                                    // the next call run CreateComm again before it retries the
                                    // open.
                                    Public.ElectronicScaleDev = 0;
                                    ElectronicScale.commonDingJian.destoryComm();
                                }
                                break;
                            case 2:
                                // Type 2 has no separate create step, so the open result alone
                                // decides the flag.
                                if (ElectronicScale.DingJian_OS2X.__Open("com" + getElectronicScaleCls.porttype, Convert.ToInt32(getElectronicScaleCls.portbaudrate)))
                                {
                                    Public.ElectronicScaleDev = 1;
                                }
                                else
                                {
                                    Public.ElectronicScaleDev = 0;
                                    scaleErrMsg = ErrorMsg(new Dictionary<int, int>() { { 1, 1 } });
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case 2:

                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 3://台式 
                                scaleErrMsg = "";
                                // There are three cases: no port object, so create one; a closed
                                // port object, so dispose it and create a new one; or an already
                                // open port, which is left alone with scaleErrMsg still empty, so
                                // the flag becomes 1.
                                if (ComPortClass.serialPort == null)
                                {
                                    ComPortClass.ComPort("com" + getElectronicScaleCls.porttype, getElectronicScaleCls.portbaudrate, out scaleErrMsg);
                                }
                                else if (!ComPortClass.serialPort.IsOpen)
                                {
                                    // Close and Dispose errors are ignored so that a broken port
                                    // object cannot block creating a new one.
                                    try
                                    {
                                        ComPortClass.serialPort.Close();
                                        ComPortClass.serialPort.Dispose();
                                    }
                                    catch
                                    { }

                                    ComPortClass.ComPort("com" + getElectronicScaleCls.porttype, getElectronicScaleCls.portbaudrate, out scaleErrMsg);
                                }
                                // ComPort reports failure only through its out message, so an
                                // empty message is taken as a successful open.
                                if (string.IsNullOrEmpty(scaleErrMsg))
                                {
                                    Public.ElectronicScaleDev = 1;
                                    WebUtils.WriteLog("电子称初始化建宇-TCS-15", "初始化成功");

                                }
                                else
                                {
                                    WebUtils.WriteLog("电子称初始化建宇-TCS-15", "初始化失败" + scaleErrMsg);
                                    Public.ElectronicScaleDev = 0;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case 3:
                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 4://ACS-15
                                scaleErrMsg = "";
                                // This is the same open-or-recreate sequence as brand 2 type 3,
                                // using the same ComPortClass.serialPort; only the log label
                                // differs.
                                if (ComPortClass.serialPort == null)
                                {
                                    ComPortClass.ComPort("com" + getElectronicScaleCls.porttype, getElectronicScaleCls.portbaudrate, out scaleErrMsg);
                                }
                                else if (!ComPortClass.serialPort.IsOpen)
                                {
                                    try
                                    {
                                        ComPortClass.serialPort.Close();
                                        ComPortClass.serialPort.Dispose();
                                    }
                                    catch
                                    { }

                                    ComPortClass.ComPort("com" + getElectronicScaleCls.porttype, getElectronicScaleCls.portbaudrate, out scaleErrMsg);
                                }
                                if (string.IsNullOrEmpty(scaleErrMsg))
                                {
                                    Public.ElectronicScaleDev = 1;
                                    WebUtils.WriteLog("电子称初始化大华-ACS-15Ab", "初始化成功");
                                }
                                else
                                {
                                    WebUtils.WriteLog("电子称初始化大华-ACS-15Ab", "初始化失败" + scaleErrMsg);
                                    Public.ElectronicScaleDev = 0;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }

                return scaleErrMsg;
            }
            catch (Exception ex)
            {
                // The exception text becomes the error string, while Public.ElectronicScaleDev
                // keeps whatever value it had when the exception was thrown.
                return ex.Message;
            }
        }
        /// <summary>
        /// 电子秤取得重量
        /// </summary>
        public string GetWeight(getElectronicScaleClass getElectronicScaleCls, out string errorMsg, out bool wenDingFlag)
        {
            // The out values are set before the try, so paths that never touch them, including the
            // catch, return an empty errorMsg and a false wenDingFlag.
            wenDingFlag = false;
            errorMsg = "";
            try
            {
                string DeviceWeight = "";
                switch (getElectronicScaleCls.electronicscalebrand)
                {
                    case 1://顶尖
                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 1://平板
                                // When the device is not open, this call only tries to open it and
                                // reports "0". errorMsg carries the message from
                                // ElectronicScaleInit, which is empty on success.
                                if (Public.ElectronicScaleDev == 0)
                                {
                                    errorMsg = ElectronicScaleInit(getElectronicScaleCls);
                                    WeightDouble = "0";
                                }
                                else
                                {
                                    // Spaces are stripped first. bSubstring is then called with
                                    // start 0 and a length two characters short of the stripped
                                    // reading.
                                    DeviceWeight = ElectronicScale.commonDingJian.GetWeight().Replace(" ", "");
                                    // A reading that contains "FF" anywhere is reported as weight
                                    // 0, with no error message.
                                    if (!DeviceWeight.Contains("FF"))
                                    {
                                        WeightDouble = bSubstringClass.bSubstring(DeviceWeight, 0, DeviceWeight.Length - 2); ;
                                    }
                                    else
                                    {
                                        WeightDouble = "0";
                                    }
                                }
                                break;
                            case 2://高速计重秤

                                if (Public.ElectronicScaleDev == 0)
                                {
                                    errorMsg = ElectronicScaleInit(getElectronicScaleCls);
                                    WeightDouble = "0";
                                }
                                else
                                {
                                    try
                                    {
                                        // The reading is comma-separated: the first field is a
                                        // status letter and the third is the weight. For example,
                                        // "S,GS,1.250" splits into three parts, the "S" sets
                                        // wenDingFlag, and float.Parse turns "1.250" into "1.25".
                                        DeviceWeight = ElectronicScale.DingJian_OS2X.__udeWeight();
                                        if (DeviceWeight != "")
                                        {
                                            string[] aryhighWeight = DeviceWeight.Split(',');
                                            if (aryhighWeight.Length > 2)
                                            {
                                                // Status "F" gives weight 0 and error code 13. Any
                                                // other status is accepted as a weight, and only "S"
                                                // marks it with wenDingFlag.
                                                if (aryhighWeight[0] == "F")
                                                {
                                                    WeightDouble = "0";

                                                    errorMsg = ErrorMsg(new Dictionary<int, int>() { { 1, 13 } });
                                                }
                                                else
                                                {
                                                    if (aryhighWeight[0] == "S")
                                                    {
                                                        wenDingFlag = true;
                                                    }
                                                    // float.Parse uses the current culture. A
                                                    // non-numeric weight field throws into the catch
                                                    // below, which reports code 14 with a "！！" suffix.
                                                    WeightDouble = float.Parse(aryhighWeight[2]).ToString();

                                                }
                                            }
                                            else
                                            {
                                                WeightDouble = "0";
                                                // The suffix tells failures apart when they share
                                                // code 14: no suffix means an empty reading, "！"
                                                // means fewer than three fields, and "！！" means an
                                                // exception.
                                                errorMsg = ErrorMsg(new Dictionary<int, int>() { { 1, 14 } }) + "！";
                                            }
                                        }
                                        else
                                        {
                                            WeightDouble = "0";
                                            errorMsg = ErrorMsg(new Dictionary<int, int>() { { 1, 14 } }) + "";//获取重量失败
                                        }
                                    }
                                    catch
                                    {
                                        WeightDouble = "0";
                                        errorMsg = ErrorMsg(new Dictionary<int, int>() { { 1, 14 } }) + "！！";
                                    }
                                }

                                break;
                            default:
                                break;
                        }
                        break;
                    case 2://建宇
                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 3:
                                if (ComPortClass.serialPort == null || !ComPortClass.serialPort.IsOpen)
                                {
                                    errorMsg = ElectronicScaleInit(getElectronicScaleCls);
                                    WeightDouble = "0";
                                }
                                else
                                {
                                    // Only bytes already in the receive buffer are read. With none
                                    // waiting, the buffer is empty, nothing is parsed, and
                                    // WeightDouble keeps the previous reading.
                                    byte[] readBuffer = new byte[ComPortClass.serialPort.BytesToRead];
                                    ComPortClass.serialPort.Read(readBuffer, 0, readBuffer.Length);
                                    string serialdata = Encoding.UTF8.GetString(readBuffer).Trim();
                                    if (serialdata.Length > 0)
                                    {
                                        // Splitting on both CR and LF leaves empty entries between
                                        // "\r\n" pairs; these have one field and are skipped. The
                                        // first line with exactly four comma fields is used, and
                                        // the loop then stops.
                                        string[] lines = serialdata.Split('\r', '\n');
                                        for (int i = 0; i < lines.Length; i++)
                                        {
                                            string line = lines[i];
                                            string[] strData = line.Split(',');
                                            if (strData.Length == 4)
                                            {//说明返回是  ＷＮ,GS,0.000,kg
                                                // "ST" anywhere in the line sets wenDingFlag. For
                                                // example, "ST,GS,1.500,kg" gives true and a weight
                                                // of "1.5", while a line without "ST" clears the
                                                // flag.
                                                if (line.IndexOf("ST") > -1)
                                                {
                                                    wenDingFlag = true;
                                                }
                                                else
                                                {
                                                    wenDingFlag = false;

                                                }
                                                WeightDouble = float.Parse(strData[2]).ToString();
                                                break;
                                            }
                                        }
                                    }

                                }

                                break;
                            default:
                                break;
                        }
                        break;
                    case 3://大华
                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 4:
                                if (ComPortClass.serialPort == null || !ComPortClass.serialPort.IsOpen)
                                {
                                    errorMsg = ElectronicScaleInit(getElectronicScaleCls);
                                    WeightDouble = "0";
                                }
                                else
                                {
                                    byte[] readBuffer = new byte[ComPortClass.serialPort.BytesToRead];
                                    ComPortClass.serialPort.Read(readBuffer, 0, readBuffer.Length);
                                    string serialdata = Encoding.UTF8.GetString(readBuffer).Trim();
                                    if (serialdata.Length > 0)
                                    {
                                        // Records are split on the two-character sequence "\n\r",
                                        // and only the first record is parsed.
                                        string[] records = serialdata.Split(new string[] { "\n\r" }, StringSplitOptions.None);

                                        if (records != null && records.Length != 0)
                                        {
                                            // The record must split on four spaces into exactly
                                            // three parts. The first part is divided by 1000, so
                                            // "1500    a    b" gives "1.5". This branch always
                                            // sets wenDingFlag when the first part is non-blank.
                                            string[] strWeight = records[0].Split(new string[] { "    " }, StringSplitOptions.None);
                                            if (strWeight.Length == 3)
                                            {
                                                if (!string.IsNullOrEmpty(strWeight[0].Trim()))
                                                {
                                                    WeightDouble = (double.Parse(strWeight[0]) / 1000).ToString();
                                                    wenDingFlag = true;

                                                }
                                            }
                                        }

                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    default:

                        // An unknown brand resets the stored reading to "0". Unknown types within
                        // a known brand leave the previous reading in place.
                        WeightDouble = "0";
                        break;
                }
                // The value returned is the shared field, so any path that did not assign it
                // returns the last stored reading.
                return WeightDouble;
            }
            catch (Exception ex)
            {

                // Any exception is reported only as weight "0"; errorMsg keeps whatever it held
                // when the exception was thrown.
                return "0";
            }
        }
        /// <summary>
        /// 关闭电子秤端口
        /// </summary>
        public void destoryComm(getElectronicScaleClass getElectronicScaleCls, out string errorMsg)
        {
            errorMsg = "";
            try
            {
                // Only brand 1 devices are closed here; other brand codes leave errorMsg empty and
                // do nothing.
                switch (getElectronicScaleCls.electronicscalebrand)
                {
                    case 1:
                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 1:
                                // The port is closed before the object is destroyed, which
                                // reverses the create-then-open order used in ElectronicScaleInit.
                                ElectronicScale.commonDingJian.closeport();
                                ElectronicScale.commonDingJian.destoryComm();
                                break;
                            case 2:
                                ElectronicScale.DingJian_OS2X.__Close();
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// This field is written only on the brand 1 type 1 open failure and is passed straight to
        /// ErrorMsg.
        /// </summary>
        private Dictionary<int, int> scaleErr;
        /// <summary>
        /// 当返回负数时错误显示
        /// </summary>
        /// <param name="scaleErr"></param>
        /// <returns></returns>
        private string ErrorMsg(Dictionary<int, int> scaleErr)
        {
            string scaleErrMsg = "";
            // Only the first pair is read because of the break after the switch, and an empty
            // dictionary returns "". Key 1 selects the device messages; any other key gives "".
            // Values 1 to 14 each map to one message, and anything else gives the generic retry
            // message.
            foreach (KeyValuePair<int, int> kvp in scaleErr)
            {
                switch (kvp.Key)
                {
                    case 1://ElectronicScale

                        switch (kvp.Value)
                        {
                            case 1:
                                scaleErrMsg = "打开串口失败!";
                                break;
                            case 2:
                                scaleErrMsg = "关闭串口失败!";
                                break;
                            case 3:
                                scaleErrMsg = "设置单价成功!";
                                break;
                            case 4:
                                scaleErrMsg = "设置单价失败!";
                                break;
                            case 5:
                                scaleErrMsg = "去皮成功!";
                                break;
                            case 6:
                                scaleErrMsg = "去皮失败!";
                                break;
                            case 7:
                                scaleErrMsg = "清零成功!";
                                break;
                            case 8:
                                scaleErrMsg = "清零失败!";
                                break;
                            case 9:
                                scaleErrMsg = "下载成功";
                                break;
                            case 10:
                                scaleErrMsg = "下载失败";
                                break;
                            case 11:
                                scaleErrMsg = "上传成功";
                                break;
                            case 12:
                                scaleErrMsg = "上传失败";
                                break;
                            case 13:
                                scaleErrMsg = "重量溢出或没有开机归零";
                                break;
                            case 14:
                                scaleErrMsg = "获取重量失败";
                                break;
                            default:
                                scaleErrMsg = "其他错误，请重试";
                                break;
                        }
                        break;

                    default:
                        scaleErrMsg = "";
                        break;
                }
                break;
            }
            return scaleErrMsg;
        }
        /// <summary>
        /// 电子称去皮
        /// </summary>
        public bool Peelskin(getElectronicScaleClass getElectronicScaleCls)
        {
            try
            {
                // Taring is refused and logged while the open flag is 0, so ElectronicScaleInit or
                // GetWeight must have opened the device first.
                if (Public.ElectronicScaleDev == 0)
                {
                    WebUtils.WriteLog("电子秤", "去皮（Peelskin）失败，因为电子秤未初始化.");
                    return false;
                }

                // Only brand 1 scales support taring; every other brand or type returns false.
                switch (getElectronicScaleCls.electronicscalebrand)
                {
                    case 1:

                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 1:
                                return ElectronicScale.commonDingJian.Peelskin();
                            case 2:
                                return ElectronicScale.DingJian_OS2X.__Tare("1234");
                            default:
                                return false;
                        }

                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                // The message, stack trace and source are logged as a single string, and the
                // caller sees only false.
                WebUtils.WriteLog("电子秤", "去皮（Peelskin）错误: " + ex.Message + ex.StackTrace + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// 电子称清零
        /// </summary>
        public bool ClearZero(getElectronicScaleClass getElectronicScaleCls)
        {
            try
            {

                // Unlike Peelskin, this does not check Public.ElectronicScaleDev. An unopened
                // device is left to the device call, and an exception there is logged and returned
                // as false.
                switch (getElectronicScaleCls.electronicscalebrand)
                {
                    case 1:

                        switch (getElectronicScaleCls.electronicscaletype)
                        {
                            case 1:
                                return ElectronicScale.commonDingJian.ClearZero();
                            case 2:
                                return ElectronicScale.DingJian_OS2X.__Zero("1234");
                            default:
                                return false;
                        }

                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("电子秤", "清零（ClearZero）错误: " + ex.Message + ex.StackTrace + ex.Source);

                return false;
            }
        }
        /// <summary>
        /// This field holds the last reading between GetWeight calls and starts at "0".
        /// </summary>
        private string WeightDouble = "0";
    }
}
