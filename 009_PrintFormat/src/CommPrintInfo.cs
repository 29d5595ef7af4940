using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Printing;

namespace PrintFormat
{
    /// <summary>
    /// Turns template rows into printer bytes: load the XML, fill values with FillTemInfo, then
    /// call ProducePrintString or ProducePrintStringToList. The order of mPrintRow is the print
    /// order.
    /// </summary>
    public class CommPrintInfo : IPrintFormat
    {
        public List<PrintRow> mPrintRow;
        #region 属性
        //条形码配置
        private int BARCODE_LENGTH = 13;        //条形码长度
        private int BARCODE_TYPE = 0x45;        //条形码类型

        //控制字
        private Byte[] CW_HALF_CUT = new Byte[2] { 0x1B, 0x6D };
        private Byte[] CW_CUT = new Byte[2] { 0x1B, 0x69 };
        private Byte[] CW_Auto_CUT = new Byte[4] { 0x1D, 0x56, 0x42, 0x00 };

        //打开钱箱指令
        private Byte[] CW_Kickout_DRAWER = new Byte[5] { 0x1B, 0x70, 0x00, 0x19, 0xFA };

        /// <summary>
        /// CR then LF, sent after every row that is not hidden.
        /// </summary>
        private Byte[] CW_ENTER = new Byte[2] { 0x0D, 0x0A };
        private Byte[] CW_TYPE_CN = new Byte[2] { 0x1C, 0x26 };
        private Byte[] CW_TYPE_EN = new Byte[2] { 0x1C, 0x2E };
        
        //私有条码方式
        private Byte[] CW_TYPE_BC = new Byte[4] { 0x1D, 0x6B, 0x45, 0x0D };    //CODE39标准条码，但是LF0000条码模式，是最后加0x0D走纸?
        private Byte[] CW_TYPE_BC_NUM = new Byte[7] { 0x1D, 0x48, 0x02, 0x1D, 0x6B, 0x45, 0x0D };
        #region 字体控制
        //普通中文 静音 正常点 两倍高 两倍宽 两倍高宽
        private Byte[] CW_T_CN_NOR_S_NOR = new Byte[3] { 0x1C, 0x21, 0x00 };
        private Byte[] CW_T_CN_NOR_S_2H = new Byte[3] { 0x1C, 0x21, 0x08 };
        private Byte[] CW_T_CN_NOR_S_2W = new Byte[3] { 0x1C, 0x21, 0x04 };
        /// <summary>
        /// Each combined value is the OR of its height and width values: 0x08 | 0x04 = 0x0C.
        /// </summary>
        private Byte[] CW_T_CN_NOR_S_2H2W = new Byte[3] { 0x1C, 0x21, 0x0C };
        //普通英文 静音 正常点 两倍高 两倍宽 两倍高宽
        private Byte[] CW_T_EN_NOR_S_NOR = new Byte[3] { 0x1B, 0x21, 0x00 };
        private Byte[] CW_T_EN_NOR_S_2H = new Byte[3] { 0x1B, 0x21, 0x10 };
        private Byte[] CW_T_EN_NOR_S_2W = new Byte[3] { 0x1B, 0x21, 0x20 };
        /// <summary>
        /// As above: 0x10 | 0x20 = 0x30.
        /// </summary>
        private Byte[] CW_T_EN_NOR_S_2H2W = new Byte[3] { 0x1B, 0x21, 0x30 };
        //英文加粗 静音 正常点 两倍高 两倍宽 两倍高宽
        private Byte[] CW_T_EN_HEI_S_NOR = new Byte[3] { 0x1B, 0x21, 0x08 };
        /// <summary>
        /// Each bold value is the matching normal English value plus 0x08.
        /// </summary>
        private Byte[] CW_T_EN_HEI_S_2H = new Byte[3] { 0x1B, 0x21, 0x18 };
        private Byte[] CW_T_EN_HEI_S_2W = new Byte[3] { 0x1B, 0x21, 0x28 };
        private Byte[] CW_T_EN_HEI_S_2H2W = new Byte[3] { 0x1B, 0x21, 0x38 };
        //普通条码 静音 正常点 两倍高 两倍宽 两倍高宽
        private Byte[] CW_T_BC_NOR_S_NOR = new Byte[6] { 0x1D, 0x68, 0x32, 0x1D, 0x77, 0x01 };  //HHHH WW:
        private Byte[] CW_T_BC_NOR_S_2H = new Byte[6] { 0x1D, 0x68, 0x64, 0x1D, 0x77, 0x01 };
        private Byte[] CW_T_BC_NOR_S_2W = new Byte[6] { 0x1D, 0x68, 0x32, 0x1D, 0x77, 0x02 };
        private Byte[] CW_T_BC_NOR_S_2H2W = new Byte[6] { 0x1D, 0x68, 0x64, 0x1D, 0x77, 0x02 };
        //数字条码 静音 正常点 两倍高 两倍宽 两倍高宽 
        private Byte[] CW_T_BC_NUM_S_NOR = new Byte[6] { 0x1D, 0x68, 0x64, 0x1D, 0x77, 0x01 };  //HHHH WW:
        private Byte[] CW_T_BC_NUM_S_2H = new Byte[6] { 0x1D, 0x68, 0x64, 0x1D, 0x77, 0x01 };
        private Byte[] CW_T_BC_NUM_S_2W = new Byte[6] { 0x1D, 0x68, 0x32, 0x1D, 0x77, 0x02 };
        private Byte[] CW_T_BC_NUM_S_2H2W = new Byte[6] { 0x1D, 0x68, 0x64, 0x1D, 0x77, 0x02 };

        #endregion

        #region 颜色
        private Byte[] CW_COLOR_BLACK = new Byte[3] { 0x1B, 0x72, 0x00 };
        private Byte[] CW_COLOR_RED = new Byte[3] { 0x1B, 0x72, 0x01 };
        #endregion
        #endregion

        /// <summary>
        /// Set from the template file name. When true, GetControlWord sends no colour command.
        /// </summary>
        bool isZhongQi = false;

        /// <summary>
        /// Any load error is swallowed, leaving fewer rows or none. The constructor gives callers
        /// no sign of the failure.
        /// </summary>
        public CommPrintInfo(string templateFile, bool isFile,string aTempFileName)
        {
            // The list is created before the try, so it exists even when loading fails.
            mPrintRow = new List<PrintRow>();
            try
            {
                // This runs before the template loads. A null aTempFileName throws here, the catch
                // swallows it, and the object is left with no rows.
                isZhongQi = aTempFileName.Contains("中崎");
                LoadTempXml(templateFile, isFile);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 添加一行打印内容
        /// </summary>
        /// <param name="aNewRow"></param>
        /// <returns></returns>
        public bool AddPrintRow(PrintRow aNewRow)
        {
            mPrintRow.Add(aNewRow);
            return true;
        }
        public bool AddPrintRow(PrintRow aNewRow, int index)
        {
            // An index equal to Count also appends, through Insert. A negative index throws
            // ArgumentOutOfRangeException.
            if (index > mPrintRow.Count)
                mPrintRow.Add(aNewRow);
            else
                mPrintRow.Insert(index, aNewRow);
            return true;
        }



        /// <summary>
        /// 读取一个XML打印模板文件
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <returns>成功 或 失败</returns>
        public bool LoadTempXml(string xmlFileName, bool isFile)
        {
            //读取xml
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, DTDs and external entities named in the template are not fetched.
            xdoc.XmlResolver = null;
            if (isFile)
                xdoc.Load(xmlFileName);
            else
                xdoc.LoadXml(xmlFileName);

            // The root must be an element named Rows, or xn is null and the loop throws. Every
            // child node, comments included, produces one row, read by its 1-based position.
            XmlNode xn = xdoc.SelectSingleNode("Rows");
            for (int i = 1; i <= xn.ChildNodes.Count; i++)
            {
                PrintRow row = new PrintRow();
                row.ReadRowBaseInfo(xdoc, i);
                // Rows are appended, so loading a second template adds to the rows already held.
                mPrintRow.Add(row);
            }
            return true;
        }


        /// <summary>
        /// Fills variable and command columns in place. Calling it again overwrites the earlier
        /// values, and ignored rows are left untouched.
        /// </summary>
        public bool FillTemInfo(Dictionary<string, string> KeyValues)
        {
            //开始填充模板
            try
            {
                foreach (PrintRow aRow in mPrintRow)
                {
                    //如果是忽略行，则不处理
                    if (aRow.Ingore)
                        continue;

                    for (int i = 0; i < aRow.ColCount; i++)
                    {
                        PrintCol aCol = aRow.GetCol(i);
                        if (aCol.ColType == EnumColType.colVariant || aCol.ColType == EnumColType.colCommand)
                        {
                            // Keys are looked up in lower case, so dictionary keys must be lower
                            // case unless the dictionary uses a case-insensitive comparer. A
                            // missing key fills the column with an empty string.
                            if (KeyValues.ContainsKey(aCol.ThisText.ToLower()))
                                aCol.SetColValue(KeyValues[aCol.ThisText.ToLower()]);
                            else
                                aCol.SetColValue("");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Columns filled before the exception keep their new values. Returning false does
                // not undo them.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 产生打印字符
        /// </summary>
        /// <returns></returns>
        public byte[] ProducePrintString()
        {
            List<byte> listPrintString = new List<byte>();
            List<byte> PrintColByte = new List<byte>();
            string result = string.Empty;
            int usedlen = 0;
            int remainlen = 100;


            bool IsThisColNeedNewline = false;//是否该列是否出现超长现象,如果出属性为FULLROW的情况，则需要处理
            int VariantColLen = 0;//检查是话费单里变量的长度，如果为空，则这行不需要打印出来

            for (int i = 0; i < mPrintRow.Count; i++)
            {
                PrintRow aRow = mPrintRow[i];

                //如果是忽略行，则不处理
                if (aRow.Ingore)
                    continue;
                // Per-row state is reset here. The row buffer joins the output only after every
                // column has been handled.
                VariantColLen = 0;
                PrintColByte.Clear();
                usedlen = 0;
                for (int j = 0; j < aRow.ColCount; j++)
                {
                    PrintCol pc = aRow.GetCol(j);
                    // MaxSize is a percentage of the row. Once the running total passes 100, this
                    // column and all after it are dropped. For example, 40 + 40 + 30 drops the
                    // third column.
                    usedlen += pc.MaxSize;
                    // remainlen is the share left after this column. In the example above it is 20
                    // after the second column.
                    remainlen = 100 - usedlen;
                    if (usedlen > 100)
                    {
                        IsThisColNeedNewline = false;
                        break;
                    }

                    // Only colConst columns produce bytes, but other types still use up their
                    // MaxSize share.
                    if (pc.ColType == EnumColType.colConst)
                    {
                        if (pc.OriginalColType == EnumColType.colCommand)
                        {
                            string strCOMMAND_CON = "";
                            // The length check keeps Substring from throwing on short text.
                            // Command text without the COMMAND_CON prefix is printed as plain
                            // text.
                            if(pc.ThisText.Length>= "COMMAND_CON".Length)
                                strCOMMAND_CON = pc.ThisText.Substring(0, "COMMAND_CON".Length);
                            if (strCOMMAND_CON == "COMMAND_CON")
                            {
                                PrintColByte.AddRange(GetCommand(pc.ThisText));
                            }
                            else
                            {
                                PrintColByte.AddRange(Encoding.Default.GetBytes(pc.ThisText));
                            }
                        }
                        else
                        {
                            //如果是普通的换行等控制符号，则直接添加
                            byte[] strTextByte = GetPrintedString(pc.ThisText, pc, usedlen, remainlen);
                            int strTextByteLength = Encoding.Default.GetString(strTextByte).Length;
                            if (strTextByte.Length == 0)
                            {
                                //去掉这个列,后边的都不打印了
                                pc.ThisText = string.Empty;
                            }
                            else if (pc.SizeOver != EnumSizeOverType.DISCARD
                                && pc.ThisText.Length - strTextByteLength > 0)
                            {
                                pc.ThisText = pc.ThisText.Substring(0, pc.ThisText.Length - strTextByteLength);
                                IsThisColNeedNewline = true;
                            }
                            else
                            {
                                pc.ThisText = string.Empty;
                            }

                            // Only template variables count toward VariantColLen. They are
                            // measured in bytes after trimming, so a variable filled with spaces
                            // counts as empty.
                            if (pc.OriginalColType == EnumColType.colVariant)
                            {
                                string afterGetPrintString = Encoding.Default.GetString(strTextByte).Trim();
                                VariantColLen += Encoding.Default.GetBytes(afterGetPrintString).Length;

                            }

                            PrintColByte.AddRange(GetControlWord(pc));
                            PrintColByte.AddRange(strTextByte);
                        }
                    }

                    //如果出现了整行打印的情况
                    if (IsThisColNeedNewline)
                    {
                        // A FULLROW overflow ends the row here, and the remaining columns are not
                        // printed.
                        if (pc.SizeOver == EnumSizeOverType.FULLROW)
                        {
                            //打印了换行
                            //如果还有后续列，不过直接丢弃这行剩余的那部分
                            break;
                        }
                    }
                }
                // When HideVariantEmptyLine is set, a row whose variables are all empty is dropped
                // along with its line end.
                if (VariantColLen > 0 || !aRow.HideVariantEmptyLine)
                {
                    listPrintString.AddRange(PrintColByte.ToArray());
                }
                else
                {
                    // The flag stays on the row object, so later calls also drop this row's line
                    // end even if its values are refilled.
                    aRow.IsHideCommandLine = true;
                }

                if (!aRow.IsHideCommandLine)
                {
                    listPrintString.AddRange(GetLFCR());
                }
            }




            return listPrintString.ToArray();
        }

        /// <summary>
        /// 产生打印字符
        /// </summary>
        /// <returns></returns>
        public List<byte[]> ProducePrintStringToList()
        {
            List<byte[]> lsPrintString = new List<byte[]>();
            List<byte> PrintString = new List<byte>();
            List<byte> PrintColByte = new List<byte>();
            string result = string.Empty;
            int usedlen = 0;
            int remainlen = 100;


            bool IsThisColNeedNewline = false;//是否该列是否出现超长现象,如果出属性为FULLROW的情况，则需要处理
            int VariantColLen = 0;//检查是话费单里变量的长度，如果为空，则这行不需要打印出来

            int PrintRowCount = 0;
            for (int i = 0; i < mPrintRow.Count; i++)
            {
                PrintRow aRow = mPrintRow[i];

                //如果是忽略行，则不处理
                if (aRow.Ingore)
                    continue;
                VariantColLen = 0;
                PrintColByte.Clear();
                usedlen = 0;
                for (int j = 0; j < aRow.ColCount; j++)
                {
                    PrintCol pc = aRow.GetCol(j);
                    usedlen += pc.MaxSize;
                    remainlen = 100 - usedlen;
                    if (usedlen > 100)
                    {
                        IsThisColNeedNewline = false;
                        break;
                    }

                    if (pc.ColType == EnumColType.colConst)
                    {
                        if (pc.OriginalColType == EnumColType.colCommand)
                        {
                            string strCOMMAND_CON = "";
                            if (pc.ThisText.Length >= "COMMAND_CON".Length)
                                strCOMMAND_CON = pc.ThisText.Substring(0, "COMMAND_CON".Length);
                            if (strCOMMAND_CON == "COMMAND_CON")
                            {
                                PrintColByte.AddRange(GetCommand(pc.ThisText));
                            }
                            else
                            {
                                PrintColByte.AddRange(Encoding.Default.GetBytes(pc.ThisText));
                            }
                        }
                        else
                        {
                            // A picture column starts with the 12-character marker "tupiantupian"
                            // followed by Base64 image data. Text of 12 characters or fewer is
                            // handled as ordinary text.
                            if (pc.ThisText.Length > 12)
                            {
                                if (pc.ThisText.Substring(0, 12).Equals("tupiantupian"))
                                {
                                    List<byte[]> pixlist = GetPrintInvoicePicData(pc.ThisText.Substring(12));
                                    // A picture that decodes counts as content, so the row prints
                                    // even when HideVariantEmptyLine is set.
                                    if (pixlist.Count > 0)
                                    {
                                        for (int q = 0; q < pixlist.Count; q++)
                                        {
                                            PrintColByte.AddRange(pixlist[q]);
                                        }
                                        //图片数据也算作有内容，这行需要打印
                                        VariantColLen = pixlist.Count;
                                    }
                                }
                                else
                                {
                                    ProducePrintStringToListZhengDan(PrintColByte, usedlen, remainlen, ref IsThisColNeedNewline, ref VariantColLen, pc);
                                }
                            }
                            else
                            {
                                ProducePrintStringToListZhengDan(PrintColByte, usedlen, remainlen, ref IsThisColNeedNewline, ref VariantColLen, pc);
                            }
                        }
                    }

                    //如果出现了整行打印的情况
                    if (IsThisColNeedNewline)
                    {
                        if (pc.SizeOver == EnumSizeOverType.FULLROW)
                        {
                            //打印了换行
                            //如果还有后续列，不过直接丢弃这行剩余的那部分
                            break;
                        }
                    }
                }
                if (VariantColLen > 0 || !aRow.HideVariantEmptyLine)
                {
                    PrintString.AddRange(PrintColByte.ToArray());
                }
                else
                {
                    aRow.IsHideCommandLine = true;
                }

                if (!aRow.IsHideCommandLine)
                {
                    PrintString.AddRange(GetLFCR());
                }

                // Hidden rows still count toward the 20-row chunk, so a chunk can hold fewer
                // printed lines. An empty chunk is never added.
                PrintRowCount++;

                //默认20行作为打印的分包
                if (PrintRowCount == 20)
                {
                    if (PrintString.Count > 0)
                    {
                        lsPrintString.Add(PrintString.ToArray());
                        PrintString.Clear();
                    }
                    PrintRowCount = 0;
                }

            }

            // The last partial chunk is flushed here. If no row produced bytes, the list is empty.
            if (PrintRowCount != 0)
            {
                if (PrintString.Count > 0)
                {
                    lsPrintString.Add(PrintString.ToArray());
                    PrintString.Clear();
                }
            }

            return lsPrintString;
        }

        #region 新打小票代码
        /// <summary>
        /// 正单，小票打印，就是将byte形成byte[]返回给传入参数，打印处理在里边已经完成，外部不只用传递minitfile
        /// </summary>
        /// <param name="PrintColByte">需要打印信息</param>
        /// <param name="TotalMaxSize">变量maxsize之和应该小于100</param>
        /// <param name="RemainMaxSize">剩余的长度</param>
        /// <param name="IsThisColNeedNewline">是否换行参数</param>
        /// <param name="VariantColLen">没有变量则不打印印此行</param>
        /// <param name="pc">打印行信息</param>
        private void ProducePrintStringToListZhengDan(List<byte> PrintColByte, int TotalMaxSize, int RemainMaxSize, ref bool IsThisColNeedNewline, ref int VariantColLen, PrintCol pc)
        {
            // This matches the text branch in ProducePrintString. Change both together so the two
            // outputs stay the same.
            byte[] strTextByte = GetPrintedString(pc.ThisText, pc, TotalMaxSize, RemainMaxSize);
            int strTextByteLength = Encoding.Default.GetString(strTextByte).Length;
            if (strTextByte.Length == 0)
            {
                //去掉这个列,后边的都不打印了
                pc.ThisText = string.Empty;
            }
            else if (pc.SizeOver != EnumSizeOverType.DISCARD
                && pc.ThisText.Length - strTextByteLength > 0)
            {
                pc.ThisText = pc.ThisText.Substring(0, pc.ThisText.Length - strTextByteLength);
                IsThisColNeedNewline = true;
            }
            else
            {
                pc.ThisText = string.Empty;
            }

            if (pc.OriginalColType == EnumColType.colVariant)
            {
                string afterGetPrintString = Encoding.Default.GetString(strTextByte).Trim();
                VariantColLen += Encoding.Default.GetBytes(afterGetPrintString).Length;
            }

            PrintColByte.AddRange(GetControlWord(pc));
            PrintColByte.AddRange(strTextByte);

        }

        #endregion


        /// <summary>
        /// 获取命令控制符
        /// </summary>
        /// <param name="Name">控制符内容</param>
        /// <returns>命令控制符</returns>
        public byte[] GetCommand(string Name)
        {
            byte[] byCommand = new byte[0];

            //直接用英文命令字符，不需要转换
            switch (Name)
            {
                // Names are matched exactly, including case.
                case "COMMAND_CON_ENTER":
                    byCommand = GetLFCR();
                    break;
                case "COMMAND_CON_CUT":
                    byCommand = GetCutControlWord();
                    break;
                case "COMMAND_CON_HALFCUT":
                    byCommand = GetHalfCutControlWord();
                    break;
                case "COMMAND_CON_AUTOCUT":
                    byCommand = GetAutoCutControlWord();
                    break;
                case "COMMAND_CON_KICKOUTDRAWER":
                    byCommand = GetKickoutDrawer();
                    break;
            }

            //自定义16进制控制字
            if (Name.Length >= "COMMAND_CON_HEX_".Length)
            {
                if (Name.Substring(0, "COMMAND_CON_HEX_".Length) == "COMMAND_CON_HEX_")
                {
                    byCommand = GetCustomerDefineCommand(Name);
                }
            }

            return byCommand;
        }



        public byte[] GetCustomerDefineCommand(string Name)
        {
            List<byte> customerDefineCommand = new List<byte>();

            string strHex = Name.Substring("COMMAND_CON_HEX_".Length);

            // Hex digits are read in pairs: "0A0B" gives {0x0A, 0x0B}. A trailing odd digit is
            // dropped, and a non-hex pair throws FormatException.
            for (int i = 0; i < strHex.Length / 2; i++)
            {
                int SuperStr = Convert.ToInt32(strHex.Substring(i * 2, 2), 16);
                customerDefineCommand.Add((byte)SuperStr);
            }

            return customerDefineCommand.ToArray();
        }

        /// <summary>
        /// The getters return the shared field arrays, not copies. Callers must not modify what
        /// they receive, or every later row changes.
        /// </summary>
        public byte[] GetLFCR()
        {
            return CW_ENTER;
        }

        public byte[] GetKickoutDrawer()
        {
            return CW_Kickout_DRAWER;
        }

        public byte[] GetDefaultControlWord()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IPrintFormat GetPrintSettings()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public byte[] GetHalfCutControlWord()
        {
            return CW_HALF_CUT;
        }

        public byte[] GetCutControlWord()
        {
            return CW_CUT;
        }

        public byte[] GetFilledWord()
        {
            byte[] tmp = new byte[1];
            tmp[0] = 0x20;
            return tmp;
        }

        /// <summary>
        /// 自动切纸
        /// </summary>
        /// <returns></returns>
        public byte[] GetAutoCutControlWord()
        {
            return CW_Auto_CUT;
        }




        public int GetColLength(int Percent)
        {
            // The result is an integer percentage of a 40-unit row, rounded down: 25 gives 10, and
            // 33 gives 13.
            return ((Percent * this.GetRowLength()) / 100);
        }

        public int GetRowLength()
        {
            return 40;
        }

        public int GetWordLength(PrintCol aPrintCol)
        {
            return this.GetByteLength(aPrintCol);
        }

        /// <summary>
        /// Units one character takes: Chinese types take 2, or 4 when double width. English types
        /// take 1, or 2 when double width. Any other type takes 2. Double height never changes the
        /// width. ThisFont must not be null.
        /// </summary>
        public int GetByteLength(PrintCol aPrintCol)
        {
            int byteOfWord = 1;

            switch (aPrintCol.ThisFont.FontType)
            {
                case "TYPE_CN_NORMAL":
                case "TYPE_CN_MIX":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        //普通 2字节
                        case "SIZE_NORMAL":
                            byteOfWord = 2;
                            break;
                        //2倍高 2字节
                        case "SIZE_2HEIGHT":
                            byteOfWord = 2;
                            break;
                        //2倍宽 4字节
                        case "SIZE_2WIDTH":
                            byteOfWord = 4;
                            break;
                        //2倍高 2倍宽
                        case "SIZE_2HEIGHT_2WIDTH":
                            byteOfWord = 4;
                            break;

                        default:
                            byteOfWord = 2;
                            break;
                    }
                    break;
                case "TYPE_EN_HEI":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        //普通
                        case "SIZE_NORMAL":
                            byteOfWord = 1;
                            break;
                        //2倍高
                        case "SIZE_2HEIGHT":
                            byteOfWord = 1;
                            break;
                        //2倍宽
                        case "SIZE_2WIDTH":
                            byteOfWord = 2;
                            break;
                        //2倍高 2倍宽
                        case "SIZE_2HEIGHT_2WIDTH":
                            byteOfWord = 2;
                            break;

                        default:
                            byteOfWord = 1;
                            break;
                    }
                    break;
                case "TYPE_EN_NORMAL":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        //普通
                        case "SIZE_NORMAL":
                            byteOfWord = 1;
                            break;
                        //2倍高
                        case "SIZE_2HEIGHT":
                            byteOfWord = 1;
                            break;
                        //2倍宽
                        case "SIZE_2WIDTH":
                            byteOfWord = 2;
                            break;
                        //2倍高 2倍宽
                        case "SIZE_2HEIGHT_2WIDTH":
                            byteOfWord = 2;
                            break;

                        default:
                            byteOfWord = 1;
                            break;
                    }
                    break;
                default:
                    byteOfWord = 2;
                    break;
            }
            return byteOfWord;
        }

        /// <summary>
        /// 获取具体控制字符
        /// </summary>
        /// <param name="pc"></param>
        /// <returns></returns>
        public byte[] GetControlWord(PrintCol pc)
        {
            List<byte> byFont = new List<byte>();
            List<byte> byType = new List<byte>();
            List<byte> byColor = new List<byte>();

            List<byte> byTotalWord = new List<byte>();
            PrintFont pf = pc.ThisFont;
            //根据字体类型处理
            if (pf != null)
            {
                switch (pf.FontType)
                {
                    case "TYPE_CN_NORMAL":
                    case "TYPE_CN_MIX":
                        switch (pf.FontSize)
                        {
                            //普通
                            case "SIZE_NORMAL":
                                // Both the Chinese and the English size commands are sent, so both
                                // character sets take the chosen size.
                                byFont.AddRange(CW_T_CN_NOR_S_NOR);
                                byFont.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                            //2倍高
                            case "SIZE_2HEIGHT":
                                byFont.AddRange(CW_T_CN_NOR_S_2H);
                                byFont.AddRange(CW_T_EN_NOR_S_2H);
                                break;
                            //2倍宽
                            case "SIZE_2WIDTH":
                                byFont.AddRange(CW_T_CN_NOR_S_2W);
                                byFont.AddRange(CW_T_EN_NOR_S_2W);
                                break;
                            //2倍高 2倍宽
                            case "SIZE_2HEIGHT_2WIDTH":
                                byFont.AddRange(CW_T_CN_NOR_S_2H2W);
                                byFont.AddRange(CW_T_EN_NOR_S_2H2W);
                                break;

                            default:
                                byFont.AddRange(CW_T_CN_NOR_S_NOR);
                                byFont.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                        }
                        byType.AddRange(CW_TYPE_CN);
                        break;
                    case "TYPE_EN_HEI":
                        switch (pf.FontSize)
                        {
                            //普通
                            case "SIZE_NORMAL":
                                byFont.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                            //2倍高
                            case "SIZE_2HEIGHT":
                                byFont.AddRange(CW_T_EN_HEI_S_2H);
                                break;
                            //2倍宽
                            case "SIZE_2WIDTH":
                                byFont.AddRange(CW_T_EN_HEI_S_2W);
                                break;
                            //2倍高 2倍宽
                            case "SIZE_2HEIGHT_2WIDTH":
                                byFont.AddRange(CW_T_EN_HEI_S_2H2W);
                                break;

                            default:
                                byFont.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                        }
                        byType.AddRange(CW_TYPE_EN);
                        break;
                    case "TYPE_EN_NORMAL":
                        switch (pf.FontSize)
                        {
                            //普通
                            case "SIZE_NORMAL":
                                // English normal text also sends the Chinese size command, but it
                                // selects the English type through CW_TYPE_EN.
                                byFont.AddRange(CW_T_CN_NOR_S_NOR);
                                byFont.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                            //2倍高
                            case "SIZE_2HEIGHT":
                                byFont.AddRange(CW_T_CN_NOR_S_2H);
                                byFont.AddRange(CW_T_EN_NOR_S_2H);
                                break;
                            //2倍宽
                            case "SIZE_2WIDTH":
                                byFont.AddRange(CW_T_CN_NOR_S_2W);
                                byFont.AddRange(CW_T_EN_NOR_S_2W);
                                break;
                            //2倍高 2倍宽
                            case "SIZE_2HEIGHT_2WIDTH":
                                byFont.AddRange(CW_T_CN_NOR_S_2H2W);
                                byFont.AddRange(CW_T_EN_NOR_S_2H2W);
                                break;

                            default:
                                byFont.AddRange(CW_T_CN_NOR_S_NOR);
                                byFont.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                        }
                        byType.AddRange(CW_TYPE_EN);
                        break;
                    case "TYPE_BC_NORMAL":
                        switch (pf.FontSize)
                        {
                            //普通
                            case "SIZE_NORMAL":
                                byFont.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                            //2倍高
                            case "SIZE_2HEIGHT":
                                byFont.AddRange(CW_T_BC_NOR_S_2H);
                                break;
                            //2倍宽
                            case "SIZE_2WIDTH":
                                byFont.AddRange(CW_T_BC_NOR_S_2W);
                                break;
                            //2倍高 2倍宽
                            case "SIZE_2HEIGHT_2WIDTH":
                                byFont.AddRange(CW_T_BC_NOR_S_2H2W);
                                break;

                            default:
                                byFont.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                        }
                        byType.AddRange(CW_TYPE_BC);
                        break;
                    case "TYPE_BC_NUMBER":
                        switch (pf.FontSize)
                        {
                            //普通
                            case "SIZE_NORMAL":
                                byFont.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                            //2倍高
                            case "SIZE_2HEIGHT":
                                byFont.AddRange(CW_T_BC_NUM_S_2H);
                                break;
                            //2倍宽
                            case "SIZE_2WIDTH":
                                byFont.AddRange(CW_T_BC_NUM_S_2W);
                                break;
                            //2倍高 2倍宽
                            case "SIZE_2HEIGHT_2WIDTH":
                                byFont.AddRange(CW_T_BC_NUM_S_2H2W);
                                break;

                            default:
                                byFont.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                        }
                        byType.AddRange(CW_TYPE_BC_NUM);
                        break;

                    //没找到，默认为中文默认
                    default:
                        // An unknown font type gets the Chinese normal size and type commands,
                        // which matches the 2-unit width GetByteLength gives it.
                        byFont.AddRange(CW_T_CN_NOR_S_NOR);
                        byType.AddRange(CW_TYPE_CN);
                        break;
                }


            }

            switch (pf.FontColor)
            {
                //默认黑色控制字
                //颜色优先考虑，本身允许，但LF0000打印在黑白情况，会打印出两次，在后边!
                case "COLOR_BLACK":
                    byColor.AddRange(CW_COLOR_BLACK);
                    
                    break;
                case "COLOR_RED":
                    byColor.AddRange(CW_COLOR_RED);
                    break;

                //没找到，默认为黑色
                default:
                    byColor.AddRange(CW_COLOR_BLACK);
                    
                    break;

            }

            //条码先输出字体控制，再输出条码类型
            if (pf.FontType == "TYPE_BC_NORMAL" || pf.FontType == "TYPE_BC_NUMBER")
            {
                // Colour always comes first when it is sent. For barcodes the height and width
                // bytes come before the barcode type command. For text the type command comes
                // first.
                if (!isZhongQi)
                    byTotalWord.AddRange(byColor.ToArray());
                byTotalWord.AddRange(byFont.ToArray());
                byTotalWord.AddRange(byType.ToArray());
            }
            else
            {
                // When the template file name contained the marker text, no colour command is sent
                // at all.
                if (!isZhongQi)
                    byTotalWord.AddRange(byColor.ToArray());
                byTotalWord.AddRange(byType.ToArray());
                byTotalWord.AddRange(byFont.ToArray());
            }


            return byTotalWord.ToArray();
        }

        public int GetPrintableStringLength(int Percent, PrintCol aPrintCol)
        {
            int len = 0, wordLen = 0;

            len = this.GetColLength(Percent);
            wordLen = this.GetByteLength(aPrintCol);

            // This is how many characters fit in the column. MaxSize 50 gives 50 × 40 / 100 = 20
            // units, and a Chinese normal font at 2 units each fits 20 / 2 = 10. The divisor is
            // never below 1.
            return len / wordLen;
        }

        public byte[] GetPrintedString(string SourceStr, PrintCol aPrintCol,
            int TotalMaxSize, int RemainMaxSize)
        {
            string result = "";
            // For a barcode, "0" or an empty string gives an empty array, which the callers treat
            // as an empty column.
            if (aPrintCol.ThisFont.FontType == "TYPE_BC_NORMAL" || aPrintCol.ThisFont.FontType == "TYPE_BC_NUMBER")
            {
                //为0或空时不输出条码内容
                if (SourceStr != "0" && SourceStr != string.Empty)
                {
                    // Barcode text is forced to exactly BARCODE_LENGTH characters. "12345" becomes
                    // eight spaces followed by "12345", and a longer value keeps only its first 13
                    // characters.
                    if (SourceStr.Length < BARCODE_LENGTH)
                    {
                        string temp = SourceStr;
                        temp = temp.PadLeft(BARCODE_LENGTH);
                        result = temp;
                    }
                    else
                    {
                        result = SourceStr.Substring(0, BARCODE_LENGTH);
                    }
                }
                
            }
            else
            {
                //如果列宽度为0，则按原样输出
                if (aPrintCol.MaxSize == 0)
                {
                    //可变宽度的，默认、前置对齐，右边不补空格，按照打印的算
                    result = SourceStr;
                }
                else
                {
                    int PrintableMaxSize = 0;//此列最大可总显示长度
                    int LastLineMaxSize = 0;//整行最后一列剩余长度

                    int TotalPrintableMaxSize = 0;


                    //根据字体计算出一行可打印的汉字数,英文数字
                    PrintableMaxSize = this.GetPrintableStringLength(aPrintCol.MaxSize, aPrintCol);


                    //如果是奇数，说明 24个字符，则最后一个字符必须要和一个空格组合在一起，否则会打印出问题！
                    if (CommConst.length(SourceStr) % 2 != 0)
                    {
                        switch (aPrintCol.Align)
                        {
                            case EnumAlignType.alignLeft:
                                SourceStr = SourceStr + @" ";
                                break;
                            case EnumAlignType.alignRight:
                                SourceStr = " " + SourceStr;
                                break;
                            case EnumAlignType.alignMIDDLE:
                                SourceStr = SourceStr + @" ";
                                break;
                            default:
                                SourceStr = SourceStr + @" ";
                                break;
                        }
                    }


                    int iSourceStrByteLen = CommConst.length(SourceStr) / 2;

                    //可变宽度的如果最大值为0，按照没有处理过一样，不对数据处理？
                    if (PrintableMaxSize == 0 && aPrintCol.SizeOver == EnumSizeOverType.CUTSTRING)
                        aPrintCol.SizeOver = EnumSizeOverType.DISCARD;

                    //查字符长度是否超长,超长，就执行后边的操作
                    if (iSourceStrByteLen > PrintableMaxSize)
                    {
                        switch (aPrintCol.SizeOver)
                        {
                            //如果是打印出超过的部分(对于终端打印机而言，如果一行只容30个汉字，打印35个将自动换行)
                            case EnumSizeOverType.FULLROW:
                                LastLineMaxSize = this.GetPrintableStringLength(RemainMaxSize, aPrintCol);
                                TotalPrintableMaxSize = this.GetPrintableStringLength(TotalMaxSize, aPrintCol);
                                if (SourceStr.Length > LastLineMaxSize)
                                {
                                    result = SourceStr.Substring(0, LastLineMaxSize);
                                }
                                else
                                {
                                    result = SourceStr + CommConst.Space(TotalPrintableMaxSize, " ");
                                }
                                break;

                            case EnumSizeOverType.CUTSTRING:
                                result = SourceStr.Substring(0, PrintableMaxSize);
                                break;
                            //如果是丢弃超过的部分
                            case EnumSizeOverType.DISCARD:
                                result = SourceStr.Substring(0, PrintableMaxSize);
                                break;
                            default:
                                result = SourceStr;
                                break;

                        }

                    }

                    int oneCNWordLength = GetByteLength(aPrintCol);

                    // A one-unit font gives 1 / 2 = 0, so the divisor falls back to 2 instead of
                    // dividing by zero.
                    int strByteCnt = oneCNWordLength / 2 > 0 ? oneCNWordLength / 2 : 2;
                    switch (aPrintCol.Align)
                    {

                        //添加右边的空格
                        case EnumAlignType.alignLeft:

                            // Padding is counted in single-width spaces. For a Chinese normal font
                            // (2 units per character, strByteCnt 1) with PrintableMaxSize 10 and
                            // iSourceStrByteLen 4, (10 − 4) × 2 / 1 = 12 spaces are added.
                            result = SourceStr + CommConst.Space((PrintableMaxSize - iSourceStrByteLen) * oneCNWordLength / strByteCnt, " ");
                            break;
                        //添加左边的空格
                        case EnumAlignType.alignRight:
                            result = CommConst.Space((PrintableMaxSize - iSourceStrByteLen) * oneCNWordLength / strByteCnt, " ") + SourceStr;
                            break;
                        //添加左边和右边的空格
                        case EnumAlignType.alignMIDDLE:
                            // The gap is halved and put on both sides. With the numbers above,
                            // each side gets 6 spaces, so an odd gap loses one space.
                            string str = CommConst.Space((PrintableMaxSize - iSourceStrByteLen) * oneCNWordLength / 2 / strByteCnt, " ");
                            result = str + SourceStr + str;
                            break;
                        default:
                            result = SourceStr + CommConst.Space((PrintableMaxSize - iSourceStrByteLen) * oneCNWordLength / strByteCnt, " ");
                            break;
                    }
                }
            }
            // Encoding.Default is the machine's ANSI code page, so the bytes for non-ASCII text
            // depend on the host's system locale.
            return System.Text.Encoding.Default.GetBytes(result);
        }

        public List<byte[]> GetPrintInvoicePicData(string PrintinvoiceValues)
        {
            List<byte[]> printpicdata = new List<byte[]>();

            Bitmap bitmap = null;
            try
            {
                // An invalid Base64 string or an unreadable image lands in the catch and returns
                // an empty list, so nothing is printed for the picture.
                byte[] bytes = Convert.FromBase64String(PrintinvoiceValues);
                MemoryStream memoryStream = new MemoryStream(bytes);
                memoryStream.Position = 0;

                System.Drawing.Image pic = System.Drawing.Image.FromStream(memoryStream);

                memoryStream.Close();
                bitmap = new Bitmap(pic);
            }
            catch (Exception)
            {
                return printpicdata;
            }

            if (bitmap != null)
            {
                byte[] PRN_PIC_CONTROL_CODE_NORMAL = new byte[3] { 0x1b, 0x61, 0x01 };

                byte[] ESC = new byte[3] { 0x1B, 0x61, 0x00 };
                byte[] one = new byte[3] { 0x1B, 0x33, 0x00 };
                printpicdata.Add(one);
                byte[] LEN = new byte[5] { 0x1B, 0x2A, 33, 0, 0 };
                // The width goes out as low byte, then high byte: 300 pixels give 44 and 1. A
                // width of 65536 or more wraps in the high byte.
                LEN[3] = (byte)(bitmap.Width % 256);
                LEN[4] = (byte)(bitmap.Width / 256);
                // Height / 24 + 1 bands are sent, so a height that is a multiple of 24 ends with
                // one blank band. A 48-pixel image gives 3 bands, and the last is all zero.
                for (int i = 0; i < bitmap.Height / 24 + 1; i++)
                {

                    printpicdata.Add(PRN_PIC_CONTROL_CODE_NORMAL);
                    // The same LEN array instance is added once per band, so changing it after the
                    // loop changes every band.
                    printpicdata.Add(LEN);
                    for (int j = 0; j < bitmap.Width; j++)
                    {
                        byte[] temp = { 0x00, 0x00, 0x00 };
                        for (int k = 0; k < 24; k++)
                        {
                            // Rows below the bottom of the image stay 0, which pads the last band
                            // to 24 dots.
                            if (((i * 24) + k) < bitmap.Height)   // if within the BMP size
                            {
                                Color c = bitmap.GetPixel(j, (i * 24) + k);
                                // A pixel prints as a dot only when its red channel is exactly 0.
                                // Every other pixel stays blank.
                                if (c.R == 0)
                                {
                                    // Bit 7 of the first byte is the top pixel of the band. For k
                                    // = 10 the pixel sets 128 >> 2 = 0x20 in temp[1]. Each k sets
                                    // a different bit, so += works as OR.
                                    temp[k / 8] += (byte)(128 >> (k % 8));
                                }
                            }
                        }
                        printpicdata.Add(temp);
                    }
                    // "\n" in GB18030 is the single byte 0x0A, which ends each 24-dot band.
                    byte[] newline12 = System.Text.Encoding.GetEncoding("gb18030").GetBytes(("\n"));
                    printpicdata.Add(newline12);
                }

                byte[] enter = System.Text.Encoding.GetEncoding("gb18030").GetBytes(("\n"));
                printpicdata.Add(enter);
                byte[] ESC2 = new byte[3] { 0x1B, 0x32, 0 };
                printpicdata.Add(ESC2);

                printpicdata.Add(ESC);
            }

            return printpicdata;
        }
    }
}
