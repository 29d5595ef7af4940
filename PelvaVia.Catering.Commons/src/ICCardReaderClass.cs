/*
 * Reads a contactless card's identifier through a serial reader driven by the native MingTech
 * calls, and keeps the reader handle in the shared Public.Icdev so later reads reuse it.
 * ReadCardID is the entry point: for brand 1 and card type 1 it returns the card's serial number
 * as a decimal string, and for types 2 and 3 it reads one or more data blocks through
 * CardReadingMethod and joins the text. The type 1 path calls rf_init itself and CardReadingMethod
 * calls Setrfinit, when the handle is missing or a call returns a negative code. getOddResult
 * thins the block text and ErrorMsg turns a status code into a message. WriteLog sends diagnostics
 * to the log and swallows its own failures.
 */
using PelvaVia.Catering.Models.Returns;
using System;
using System.Collections.Generic;
using System.Text;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 读卡类
    /// </summary>
    public sealed class ICCardReaderClass
    {
        /// <summary>
        /// 读取物理卡ID
        /// </summary>
        /// <returns></returns>
        public string ReadCardID(ReadCardDeviceClass ReadCardDeviceCls, out string errorMsg)
        {
            // errorMsg is cleared before anything else, so a successful read, which never sets it,
            // returns an empty message; an unknown brand or card type also returns "" with an
            // empty message.
            errorMsg = "";
            // Any exception from a reader call or from reading the settings ends in an empty
            // result, and errorMsg keeps whatever it held when the exception was thrown.
            try
            {
                string ReadCardID = "";

                // Only brand 1 is handled; any other brand, and any card type other than 1, 2 or 3
                // under brand 1, returns "" with no message.
                switch (ReadCardDeviceCls.readingcardbrand)
                {
                    case 1:
                        //顶尖读卡器
                        switch (ReadCardDeviceCls.readingcardtype)
                        {
                            case 1:

                                int st = 0;
                                // 只有当Public.Icdev <= 0 时创建 IC 卡读写方法的实例
                                if (Public.Icdev <= 0 && Public.Icdev < 1000)
                                {
                                    // porttype is 1-based (COM1 = 1) while rf_init takes a 0-based
                                    // port, so 1 is subtracted.
                                    short port = (short)(ReadCardDeviceCls.porttype - 1);
                                    // The rf_init result becomes the shared handle; a negative
                                    // code is stored in Public.Icdev too, and because that value
                                    // is still not above 0 the next type 1 read tries init again.
                                    Public.Icdev = MingTech.common.rf_init(port, ReadCardDeviceCls.portbaudrate);

                                    WriteLog("IcDev:" + Public.Icdev + ",port:" + port.ToString());
                                }

                                // A positive Icdev is a usable handle; otherwise the value is
                                // passed to ErrorMsg as the error code.
                                if (Public.Icdev > 0)
                                {

                                    // snr receives the card's 32-bit serial number; ToString gives
                                    // it in decimal with no padding, so a serial of 1234 yields
                                    // "1234".
                                    UInt32 snr = 0;
                                    //返回物理卡号
                                    st = MingTech.mifareone.rf_card(Public.Icdev, ReadCardDeviceCls.pattern, out snr);
                                    // rf_beep's status overwrites st but is never checked, so a
                                    // beep failure does not change the result.
                                    if (st == 0)
                                    {
                                        // 完成一次读卡后，蜂鸣器一声
                                        st = MingTech.common.rf_beep(Public.Icdev, 10);
                                        ReadCardID = snr.ToString();
                                    }
                                    else
                                    {
                                        ReadCardID = "";
                                        // A new one-entry dictionary is built because ErrorMsg
                                        // takes the card type as key and the status as value; with
                                        // type 1 the status selects a message from ErrorMsg's
                                        // table, e.g. 4 gives 认证失败.
                                        ReadCardErr = new Dictionary<int, int>();
                                        ReadCardErr.Add(ReadCardDeviceCls.readingcardtype, st);
                                        errorMsg = ErrorMsg(ReadCardErr);
                                    }
                                }

                                else
                                {
                                    ReadCardID = "";
                                    ReadCardErr = new Dictionary<int, int>();
                                    // Here the value passed is the handle itself, so an init
                                    // failure of -32 gives 打开端口错误, while a handle of 0 is not in
                                    // the table and gives the generic 读卡其他错误，请重试.
                                    ReadCardErr.Add(ReadCardDeviceCls.readingcardtype, Public.Icdev);
                                    errorMsg = ErrorMsg(ReadCardErr);
                                }
                                break;
                            // Types 2 and 3 call init here only when Icdev is exactly 0; a
                            // negative handle left by a failed init is not retried at this point,
                            // but CardReadingMethod's no-handle branch calls Setrfinit again.
                            case 2:
                            case 3:
                                // 只有当Public.Icdev == 0 时创建 IC 卡读写方法的实例
                                if (Public.Icdev == 0 && Public.Icdev < 1000)
                                {
                                    // Setrfinit sets Public.Icdev itself; the returned port is
                                    // used only for the log line.
                                    short port = Setrfinit(ReadCardDeviceCls);

                                    WriteLog("IcDev:" + Public.Icdev + ",port:" + port.ToString());
                                }

                                // With a sector list, each sector is read in turn and the pieces
                                // are joined in list order, for example "12" then "34" gives
                                // "1234".
                                if (ReadCardDeviceCls.SectorAndareaList != null && ReadCardDeviceCls.SectorAndareaList.Count > 0)
                                {
                                    string NameCardID = "";
                                    // Each sector gets a fresh ReadCardDeviceClass that copies the
                                    // device settings and overlays that sector's block, range,
                                    // key, reading type, prefix and suffix, so each piece is read
                                    // and formatted on its own before joining.
                                    ReadCardDeviceClass tempRead = new ReadCardDeviceClass();
                                    foreach (ReadCardDeviceSectorAndareaClass rcds in ReadCardDeviceCls.SectorAndareaList)
                                    {
                                        NameCardID = "";

                                        tempRead = new ReadCardDeviceClass();
                                        tempRead.readingcardbrand = ReadCardDeviceCls.readingcardbrand;
                                        tempRead.readingcardtype = ReadCardDeviceCls.readingcardtype;
                                        tempRead.porttype = ReadCardDeviceCls.porttype;
                                        tempRead.pattern = ReadCardDeviceCls.pattern;
                                        tempRead.portbaudrate = ReadCardDeviceCls.portbaudrate;
                                        tempRead.sectornumber = rcds.sectornumber;
                                        tempRead.areanumber = rcds.areanumber;
                                        tempRead.areanumberstart = rcds.areanumberstart;
                                        tempRead.areabumberlength = rcds.areabumberlength;
                                        tempRead.password = rcds.password;
                                        tempRead.readingtype = rcds.readingtype;
                                        tempRead.prefix = rcds.prefix;
                                        tempRead.suffix = rcds.suffix;

                                        // The first failed sector stops the loop and the result
                                        // is empty, and errorMsg holds that failure.
                                        if (!CardReadingMethod(tempRead, out NameCardID, out errorMsg))
                                        {
                                            ReadCardID = "";
                                            break;
                                        }
                                        // Pieces are appended with no separator, so each sector's
                                        // own prefix and suffix land inside the joined text; a
                                        // first sector with prefix "P" reading "12" followed by
                                        // "34" gives "P1234".
                                        ReadCardID += NameCardID;
                                    }

                                }
                                else
                                {
                                    // Without a sector list the device's own settings describe the
                                    // single block; the bool result is not needed because a failed
                                    // read already leaves ReadCardID empty, though errorMsg stays
                                    // empty for failures from rf_request through
                                    // rf_authentication.
                                    CardReadingMethod(ReadCardDeviceCls, out ReadCardID, out errorMsg);

                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        ReadCardID = "";
                        break;
                }
                return ReadCardID;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Runs the request, anticollision, select, key load, authenticate and read sequence on one
        /// block; returns true and sets ReadCardID only when the block read succeeds.
        /// </summary>
        private bool CardReadingMethod(ReadCardDeviceClass ReadCardDeviceCls, out string ReadCardID, out string errorMsg)
        {
            // Both outputs are cleared first so every false return leaves ReadCardID empty; only a
            // failed block read, a missing handle or an exception put text in errorMsg, while
            // failures in the handshake steps return false with an empty message.
            errorMsg = "";
            ReadCardID = "";
            try
            {

                if (Public.Icdev > 0)
                {

                    int st = 0;
                    ushort tag_type = 0;
                    Byte snr_size = 0;
                    UInt32 snr = 0;

                    bool usingDefaultKey = false;
                    // Tries at most twice: first with the configured key, then once more with the
                    // default key if authentication fails.
                    while (true)
                    {

                        // Cleared on each pass so the retry with the default key starts with no
                        // values left from the first pass.
                        tag_type = 0;
                        snr_size = 0;
                        snr = 0;

                        // Reset, request, anticollision and select all run again on each pass, so
                        // the default-key attempt repeats the whole handshake; the reset status is
                        // not checked.
                        MingTech.mifareone.rf_reset(Public.Icdev, 3);

                        st = MingTech.mifareone.rf_request(Public.Icdev, 1, out tag_type);

                        if (st != 0)
                        {
                            WriteLog("IcDev-rf_request:" + Public.Icdev + "-" + st);

                            // Negative codes are treated as a lost connection, so the reader is
                            // reinitialised for the next attempt; a positive code just fails this
                            // read.
                            if (st < 0)
                            {
                                Setrfinit(ReadCardDeviceCls);
                            }

                            return false;
                        }

                        //返回物理卡号
                        st = MingTech.mifareone.rf_anticoll(Public.Icdev, 0, out snr);
                        // As with rf_request, a negative code reinitialises the reader and any
                        // non-zero code fails this read.
                        if (st != 0)
                        {
                            WriteLog("IcDev-rf_anticoll:" + Public.Icdev + "-" + st);

                            if (st < 0)
                            {
                                Setrfinit(ReadCardDeviceCls);
                            }
                            return false;
                        }

                        st = MingTech.mifareone.rf_select(Public.Icdev, snr, out snr_size);
                        if (st != 0)
                        {
                            WriteLog("IcDev-rf_select:" + Public.Icdev + "-" + st);

                            if (st < 0)
                            {
                                Setrfinit(ReadCardDeviceCls);
                            }
                            return false;
                        }

                        // rd_pass is replaced by the encoded key text, so its initial 17-byte
                        // array is unused; pass has 7 bytes, which holds the 6 bytes produced from
                        // a 12-character key.
                        Byte[] rd_pass = new byte[17];
                        Byte[] pass = new Byte[7];
                        if (!usingDefaultKey)
                        {
                            // A null password makes GetBytes throw, which ends in the catch below
                            // with 读卡其他错误，请重试.
                            rd_pass = System.Text.Encoding.ASCII.GetBytes(ReadCardDeviceCls.password);
                        }
                        else
                        {
                            //初始密码
                            rd_pass = System.Text.Encoding.ASCII.GetBytes("FFFFFFFFFFFF");
                        }

                        // Converts the 12 hex characters of the key into 6 bytes in pass.
                        MingTech.common.a_hex(rd_pass, pass, rd_pass.Length);

                        //加载密钥
                        st = MingTech.common.rf_load_key(Public.Icdev, 0, ReadCardDeviceCls.sectornumber, pass);
                        // A failed key load ends the read without trying the default key; only an
                        // authentication failure leads to the retry.
                        if (st != 0)
                        {
                            WriteLog("IcDev-rf_load_key:" + Public.Icdev + "-" + st);

                            if (st < 0)
                            {
                                Setrfinit(ReadCardDeviceCls);
                            }
                            return false;
                        }

                        // The same sector number is used for key loading, authentication and the
                        // block address below.
                        st = MingTech.mifareone.rf_authentication(Public.Icdev, 0, ReadCardDeviceCls.sectornumber);//读扇区号
                        if (st != 0)
                        {
                            WriteLog("IcDev-rf_authentication:" + Public.Icdev + "-" + st);

                            if (st < 0)
                            {
                                Setrfinit(ReadCardDeviceCls);
                            }

                            // When the default key also fails the read gives up; a negative code
                            // has already reinitialised the reader just above.
                            if (usingDefaultKey)
                            {
                                return false;
                            }
                            // Setting the flag and looping once more repeats the handshake with
                            // the default key, which caps the loop at two passes.
                            usingDefaultKey = true;
                        }
                        else
                        {
                            // The only way out of the loop apart from a return, so the block read
                            // below runs only after a successful authentication.
                            break;
                        }

                    }

                    int i;
                    Byte[] r_buff = new Byte[16];
                    // name holds 32 characters because each of the 16 block bytes becomes two hex
                    // characters.
                    Byte[] name = new Byte[32];

                    for (i = 0; i < 16; i++)        //数组初始化（均为0值）
                    {
                        r_buff[i] = 0;
                    }
                    for (i = 0; i < 32; i++)        //数组初始化（均为0值）
                    {
                        name[i] = 0;
                    }

                    // Block number = sector * 4 + block in sector; for example sector 2, block 1
                    // gives block 9.
                    st = MingTech.mifareone.rf_read(Public.Icdev, (ReadCardDeviceCls.sectornumber * 4) + ReadCardDeviceCls.areanumber, r_buff);//块号
                    if (st == 0)
                    {
                        //转换为字符串
                        MingTech.common.hex_a(r_buff, name, 16);

                        // ASCII gives one character per byte, so ReadCardID becomes the
                        // 32-character hex text of the block.
                        ReadCardID = System.Text.Encoding.ASCII.GetString(name);

                        // areanumberstart is 1-based; for example start 3 and length 8 take
                        // characters 3 to 10. A start of 0 or a range past 32 characters throws
                        // and is caught below.
                        if (ReadCardDeviceCls.areanumberstart > -1 && ReadCardDeviceCls.areabumberlength > -1)
                        {
                            ReadCardID = ReadCardID.Substring(ReadCardDeviceCls.areanumberstart - 1, ReadCardDeviceCls.areabumberlength);

                            // readingtype 1 keeps the characters at 1-based odd positions and 2
                            // the even ones, e.g. "12345678" gives "1357" or "2468"; any other
                            // value keeps the whole range.
                            switch (ReadCardDeviceCls.readingtype)
                            {
                                case 1:
                                    //奇数
                                    ReadCardID = getOddResult(ReadCardID, 1);
                                    break;
                                case 2:
                                    //偶数
                                    ReadCardID = getOddResult(ReadCardID, 2);
                                    break;
                                default:
                                    break;
                            }

                            // Prefix and suffix are added after the odd or even pick, so they are
                            // never thinned.
                            if (! string.IsNullOrEmpty(ReadCardDeviceCls.prefix))
                            {
                                ReadCardID = ReadCardDeviceCls.prefix + ReadCardID;
                            }
                            if (!string.IsNullOrEmpty(ReadCardDeviceCls.suffix))
                            {
                                ReadCardID = ReadCardID + ReadCardDeviceCls.suffix;
                            }

                            MingTech.common.rf_beep(Public.Icdev, 10);//读卡完成后，蜂鸣器一声
                        }

                        // Returns true even when no range is set; the full 32-character hex string
                        // is then used with no prefix, suffix or beep.
                        return true;
                    }
                    else
                    {
                        // A failed block read is the only handshake-stage failure that sets a
                        // message, and it does not reinitialise the reader.
                        errorMsg = "读卡失败";

                        return false;
                    }
                }
                else
                {
                    errorMsg = "打开端口失败";
                    // Icdev not positive means there is no reader handle, so init is tried again
                    // for the next call.
                    Setrfinit(ReadCardDeviceCls);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The user sees only a generic message; the exception details go to the log alone.
                errorMsg = "读卡其他错误，请重试";
                WriteLog("CardReadingMethod出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }

        }
        /// <summary>
        /// Reinitialises the reader and updates the shared handle in Public.Icdev; returns the
        /// 0-based port used.
        /// </summary>
        private short Setrfinit(ReadCardDeviceClass ReadCardDeviceCls)
        {
            // porttype 1 becomes port 0, the same conversion as the type 1 path in ReadCardID; the
            // handle is overwritten even when rf_init returns a negative code.
            short port = (short)(ReadCardDeviceCls.porttype - 1);
            Public.Icdev = MingTech.common.rf_init(port, ReadCardDeviceCls.portbaudrate);
            return port;
        }
        /// <summary>
        /// 取得奇数号或偶数的卡号
        /// </summary>
        /// <param name="allNumbers">所有数字</param>
        /// <param name="readingtype">readingtype:1单数号,2双数号</param>
        /// <returns></returns>
        private string getOddResult(string allNumbers, int readingtype)
        {
            // Index 0 goes to oddResult because the caller counts positions from 1: "ABCDE" gives
            // odd "ACE" and even "BD"; an empty string gives "".
            string oddResult = "";
            string evenResult = "";

            for (int i = 0; i < allNumbers.Length; i++)
            {
                if (i % 2 != 0)
                {
                    evenResult += allNumbers[i].ToString();
                }
                else
                {
                    oddResult += allNumbers[i].ToString();
                }
            }


            // Any readingtype other than 1 returns the even positions; CardReadingMethod only
            // calls this with 1 or 2.
            if (readingtype == 1)
            {
                return oddResult;

            }
            else
            {
                return evenResult;
            }


        }
        /// <summary>
        /// 当返回负数时错误显示
        /// </summary>
        /// <param name="ReadCardErr"></param>
        /// <returns></returns>
        private string ErrorMsg(Dictionary<int, int> ReadCardErr)
        {
            // Only key 1 has a table; any other key, and an empty dictionary, gives "".
            string ReadCardErrMsg = "";
            foreach (KeyValuePair<int, int> kvp in ReadCardErr)
            {
                switch (kvp.Key)
                {
                    case 1://顶尖

                        switch (kvp.Value)
                        {
                            case -16:
                                ReadCardErrMsg = "通讯错误";
                                break;
                            case -17:
                                ReadCardErrMsg = "超时错误";
                                break;
                            case -32:
                                ReadCardErrMsg = "打开端口错误";
                                break;
                            case -33:
                                ReadCardErrMsg = "获得端口参数错误";
                                break;
                            case -34:
                                ReadCardErrMsg = "设置端口参数错误";
                                break;
                            case -35:
                                ReadCardErrMsg = "关闭端口出错";
                                break;
                            case -36:
                                ReadCardErrMsg = "端口被占用";
                                break;
                            case -48:
                                ReadCardErrMsg = "格式错误";
                                break;
                            case -49:
                                ReadCardErrMsg = "数据格式错误";
                                break;
                            case -50:
                                ReadCardErrMsg = "数据长度错误";
                                break;
                            case -64:
                                ReadCardErrMsg = "读错误";
                                break;
                            case -65:
                                ReadCardErrMsg = "写错误";
                                break;
                            case -66:
                                ReadCardErrMsg = "无接收错误";
                                break;
                            case -80:
                                ReadCardErrMsg = "不够减错误";
                                break;
                            case -81:
                                ReadCardErrMsg = "取版本号错误";
                                break;
                            // Code 1 maps to an empty message, so that failure reaches the caller
                            // with no text.
                            case 1:
                                ReadCardErrMsg = "";
                                break;
                            case 2:
                                ReadCardErrMsg = "数据校验错误";
                                break;
                            case 3:
                                ReadCardErrMsg = "数值为空错误";
                                break;

                            case 4:
                                ReadCardErrMsg = "认证失败";
                                break;
                            case 5:
                                ReadCardErrMsg = "奇偶校验错误";
                                break;
                            case 6:
                                ReadCardErrMsg = "读写设备与卡片通讯错误";
                                break;
                            case 8:
                                ReadCardErrMsg = "读卡序列号错误";
                                break;
                            case 9:
                                ReadCardErrMsg = "密码类型错误";
                                break;
                            case 10:
                                ReadCardErrMsg = "卡片尚未被认证";
                                break;
                            case 11:
                                ReadCardErrMsg = "读卡操作比特数错误";
                                break;
                            case 12:
                                ReadCardErrMsg = "读卡操作字节数错误";
                                break;
                            case 15:
                                ReadCardErrMsg = "写卡操作失败";
                                break;
                            case 16:
                                ReadCardErrMsg = "增值操作失败";
                                break;
                            case 17:
                                ReadCardErrMsg = "减值操作失败";
                                break;
                            case 18:
                                ReadCardErrMsg = "读卡操作失败";
                                break;
                            case 19:
                                ReadCardErrMsg = "传输缓冲区溢出";
                                break;
                            case 21:
                                ReadCardErrMsg = "传输帧错误";
                                break;
                            case 23:
                                ReadCardErrMsg = "未知的传输需求";
                                break;
                            case 24:
                                ReadCardErrMsg = "防冲突错误";
                                break;
                            case 25:
                                ReadCardErrMsg = "感应模块复位错误";
                                break;
                            case 26:
                                ReadCardErrMsg = "非认证接口";
                                break;
                            case 27:
                                ReadCardErrMsg = "模块通讯超时";
                                break;

                            case 60:
                                ReadCardErrMsg = "非正常操作";
                                break;

                            case 100:
                                ReadCardErrMsg = "错误的数据";
                                break;
                            case 124:
                                ReadCardErrMsg = "错误的参数值";
                                break;


                            // Codes not listed, 0 among them, fall back to the generic retry
                            // message.
                            default:
                                ReadCardErrMsg = "读卡其他错误，请重试";
                                break;
                        }
                        break;

                    default:
                        ReadCardErrMsg = "";
                        break;
                }
                // Only the first entry is used.
                break;
            }
            return ReadCardErrMsg;
        }

        /// <summary>
        /// Rebuilt before each ErrorMsg call in ReadCardID, so it holds only the last failure as a
        /// single entry and is shared by that instance's calls.
        /// </summary>
        private Dictionary<int, int> ReadCardErr;
        private void WriteLog(string content)
        {
            try
            {
                // Log failures are swallowed so logging can never break a card read.
                WebUtils.WriteLog("读卡器", content);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
