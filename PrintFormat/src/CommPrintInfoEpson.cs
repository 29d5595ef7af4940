/*
 * Turns an XML row template into a byte stream for a receipt printer, with the printer's command
 * sequences held as byte arrays. The constructor loads PrintRow objects into mPrintRow, and
 * FillTemInfo writes caller values into variable and command columns. ProducePrintString or
 * ProducePrintStringToList then walks the rows and emits, for each printable column, its colour,
 * font and size control bytes followed by the text that GetPrintedString fits to the column width.
 * Widths are percentages of a 40-unit row, which GetColLength and GetByteLength turn into
 * character counts. Producing output rewrites each column's ThisText to whatever did not fit, so a
 * second pass over the same rows sees that leftover text rather than the filled values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace PrintFormat
{
    /// <summary>
    /// Each instance owns one row list loaded from a template. The same object supplies the control
    /// sequences through its Get... methods and consumes the rows while building output.
    /// </summary>
    public class CommPrintInfoEpson : IPrintFormat
    {
        /// <summary>
        /// Rows in print order. LoadTempXml and AddPrintRow fill it; FillTemInfo and both Produce
        /// methods read it, and the Produce methods also change the columns' ThisText in place.
        /// </summary>
        public List<PrintRow> mPrintRow;

        /// <summary>
        /// GetPrintedString pads barcode text on the left, or cuts it, to exactly this many
        /// characters.
        /// </summary>
        private int BARCODE_LENGTH = 13;
        private int BARCODE_TYPE = 0x45;

        /// <summary>
        /// Fixed sequences returned by GetHalfCutControlWord, GetCutControlWord,
        /// GetAutoCutControlWord and GetKickoutDrawer, which templates reach through GetCommand.
        /// </summary>
        private byte[] CW_HALF_CUT = { 0x1B, 0x6D };
        private byte[] CW_CUT = { 0x1B, 0x69 };
        private byte[] CW_Auto_CUT = { 0x1D, 0x56, 0x42, 0x00 };
        private byte[] CW_Kickout_DRAWER = { 0x1B, 0x70, 0x00, 0x19, 0xFA };

        /// <summary>
        /// Returned by GetLFCR; it is appended after each visible row and for COMMAND_CON_ENTER.
        /// </summary>
        private byte[] CW_ENTER = { 0x0d, 0x0A };

        /// <summary>
        /// Type-selection sequences that GetControlWord writes into its Byte_C part; the CN one is
        /// also the fallback for unknown font types.
        /// </summary>
        private byte[] CW_TYPE_CN = { 0x1c, 0x26 };
        private byte[] CW_TYPE_EN = { 0x1c, 0x2e };
        private byte[] CW_TYPE_BC = { 0x1d, 0x6b, 0x45, 0x0d };
        private byte[] CW_TYPE_BC_NUM = { 0x1d, 0x48, 0x02, 0x1d, 0x6b, 0x45, 0x0d };

        /// <summary>
        /// Per-size sequences that GetControlWord writes into its Byte_T part, one for each
        /// FontSize value of the CN font types.
        /// </summary>
        private byte[] CW_T_CN_NOR_S_NOR = { 0x1c, 0x21, 0x00 };
        private byte[] CW_T_CN_NOR_S_2H = { 0x1c, 0x21, 0x08 };
        private byte[] CW_T_CN_NOR_S_2W = { 0x1c, 0x21, 0x04 };
        private byte[] CW_T_CN_NOR_S_2H2W = { 0x1c, 0x21, 0x0c };

        /// <summary>
        /// Per-size sequences for TYPE_EN_NORMAL, chosen by FontSize in GetControlWord.
        /// </summary>
        private byte[] CW_T_EN_NOR_S_NOR = { 0x1b, 0x21, 0x00 };
        private byte[] CW_T_EN_NOR_S_2H = { 0x1b, 0x21, 0x10 };
        private byte[] CW_T_EN_NOR_S_2W = { 0x1b, 0x21, 0x20 };
        private byte[] CW_T_EN_NOR_S_2H2W = { 0x1b, 0x21, 0x30 };

        /// <summary>
        /// Per-size sequences for TYPE_EN_HEI, chosen by FontSize in GetControlWord.
        /// </summary>
        private byte[] CW_T_EN_HEI_S_NOR = { 0x1b, 0x21, 0x08 };
        private byte[] CW_T_EN_HEI_S_2H = { 0x1b, 0x21, 0x18 };
        private byte[] CW_T_EN_HEI_S_2W = { 0x1b, 0x21, 0x28 };
        private byte[] CW_T_EN_HEI_S_2H2W = { 0x1b, 0x21, 0x38 };

        /// <summary>
        /// Per-size sequences for TYPE_BC_NORMAL; for barcode fonts these are emitted before the
        /// type sequence, not after it.
        /// </summary>
        private byte[] CW_T_BC_NOR_S_NOR = { 0x1d, 0x68, 0x32, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NOR_S_2H = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NOR_S_2W = { 0x1d, 0x68, 0x32, 0x1d, 0x77, 0x02 };
        private byte[] CW_T_BC_NOR_S_2H2W = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x02 };

        /// <summary>
        /// Per-size sequences for TYPE_BC_NUMBER, paired with CW_TYPE_BC_NUM in GetControlWord.
        /// </summary>
        private byte[] CW_T_BC_NUM_S_NOR = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NUM_S_2H = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NUM_S_2W = { 0x1d, 0x68, 0x32, 0x1d, 0x77, 0x02 };
        private byte[] CW_T_BC_NUM_S_2H2W = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x02 };


        /// <summary>
        /// Colour prefix that GetControlWord emits first; any FontColor other than COLOR_RED gets
        /// the black one.
        /// </summary>
        private byte[] CW_COLOR_BLACK = { 0x1b, 0x72, 0x00 };
        private byte[] CW_COLOR_RED = { 0x1b, 0x72, 0x01 };

        /// <summary>
        /// Loads the template straight away; isFile chooses between a file path and raw XML text.
        /// Any exception from loading is caught and dropped, so a bad template leaves mPrintRow
        /// holding only the rows read before the failure, possibly none.
        /// </summary>
        public CommPrintInfoEpson(string templateFile, bool isFile)
        {
            mPrintRow = new List<PrintRow>();
            try
            {
                LoadTempXml(templateFile, isFile);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Appends after all existing rows and always returns true.
        /// </summary>
        public bool AddPrintRow(PrintRow aNewRow)
        {
            mPrintRow.Add(aNewRow);
            return true;
        }

        /// <summary>
        /// An index above Count appends, an index equal to Count inserts at the end, and a negative
        /// index makes List.Insert throw ArgumentOutOfRangeException.
        /// </summary>
        public bool AddPrintRow(PrintRow aNewRow, int index)
        {
            if (index > mPrintRow.Count)
                mPrintRow.Add(aNewRow);
            else
                mPrintRow.Insert(index, aNewRow);
            return true;
        }

        /// <summary>
        /// Rows are added after any already in mPrintRow, so loading twice on one instance repeats
        /// the template's rows.
        /// </summary>
        public bool LoadTempXml(string xmlFileName, bool isFile)
        {
            XmlDocument xmlDoc = new XmlDocument();            
            // Turns off resolution of external resources, such as DTDs, referenced by the XML.
            xmlDoc.XmlResolver = null;
            if (isFile)
                xmlDoc.Load(xmlFileName);
            else             
                xmlDoc.LoadXml(xmlFileName);

            // The template's document element must be named Rows; otherwise SelectSingleNode
            // returns null and the next line throws NullReferenceException.
            XmlNode rowsNode = xmlDoc.SelectSingleNode("Rows");
            // Every child node counts, comment nodes included, and one PrintRow is created for
            // each.
            int rowCount = rowsNode.ChildNodes.Count;

            // Row numbers are 1-based; ReadRowBaseInfo gets the whole document and the number, not
            // the child node itself.
            for (int index = 1; index <= rowCount;index++ )
            {
                PrintRow row = new PrintRow();
                row.ReadRowBaseInfo(xmlDoc, index);
                mPrintRow.Add(row);
            }
            return true;
        }

        /// <summary>
        /// Keys in KeyValues must be lower-case, because each column's ThisText is lower-cased
        /// before lookup; a missing key sets the value to an empty string. Rows marked Ingore are
        /// left untouched, and the method always returns true.
        /// </summary>
        public bool FillTemInfo(Dictionary<string, string> KeyValues)
        {
            for (int i = 0; i < mPrintRow.Count; i++)
            {
                PrintRow PrintRow = mPrintRow[i];
                if (PrintRow.Ingore) continue;
                for (int colIndex = 0; colIndex < PrintRow.ColCount; colIndex++)
                {
                    PrintCol pc = PrintRow.GetCol(colIndex);
                    // Only variable and command columns take values; constant columns keep their
                    // template text.
                    if (pc.ColType == EnumColType.colVariant ||
                        pc.ColType == EnumColType.colCommand)
                        if (KeyValues.ContainsKey(pc.ThisText.ToLower()))
                            pc.SetColValue(KeyValues[pc.ThisText.ToLower()]);
                        else
                            pc.SetColValue("");
                }
            }
            return true;
        }

        //生成返回打印字节
        public byte[] ProducePrintString()
        {
            // RetcomBytes collects the whole output. LinPrintBytes holds one row and is dropped
            // when that row is hidden.
            List<byte> RetcomBytes = new List<byte>();           
            //调整过行内容
            List<byte> LinPrintBytes = new List<byte>();
            // Widths are percentages. totalMaxSize sums MaxSize across the row so far, and
            // leftRemainMaxSize is what stays free after the current column.
            int totalMaxSize = 0;
            int leftRemainMaxSize = 100;
            bool isFullRow = false;
            //该行真正print的byte个数
            int actualPrintStrLength = 0;
            for (int rIndex = 0; rIndex < mPrintRow.Count; rIndex++)
            {
                PrintRow pr = mPrintRow[rIndex];
                if (pr.Ingore) continue;
                // These counters are reset for each row; isFullRow is reset at the end of each row
                // instead.
                actualPrintStrLength = 0;
                LinPrintBytes.Clear();
                totalMaxSize = 0;
                for (int cIndex = 0; cIndex < pr.ColCount; cIndex++)
                {
                    PrintCol pc = pr.GetCol(cIndex);
                    totalMaxSize += pc.MaxSize;
                    // Example: columns of 30, 50 and 30 give running totals of 30, 80 and 110. The
                    // third passes 100, so neither it nor any later column in the row is emitted.
                    leftRemainMaxSize = (100 - totalMaxSize);
                    if (totalMaxSize > 100)
                    {
                        isFullRow = false;
                        break;
                    }
                    // Only columns whose ColType is colConst produce output; OriginalColType tells
                    // whether the text came from a command, a variable or the template.
                    if (pc.ColType == EnumColType.colConst)
                    {
                        //打印控制码
                        if (pc.OriginalColType == EnumColType.colCommand)
                        {
                            string _subStr = "";
                            // The length check keeps Substring from throwing on texts shorter than
                            // the prefix.
                            if (pc.ThisText.Length >= "COMMAND_CON".Length)
                                _subStr = pc.ThisText.Substring(0, "COMMAND_CON".Length);
                            if (_subStr == "COMMAND_CON")
                            {
                                // Command bytes get no font or colour prefix.
                                LinPrintBytes.AddRange(GetCommand(pc.ThisText));
                            }
                            else
                            {
                                // Command text without the COMMAND_CON prefix is sent as raw bytes
                                // in the process default encoding.
                                LinPrintBytes.AddRange(System.Text.Encoding.Default.GetBytes(pc.ThisText));
                            }
                            
                        }
                        else
                        {
                        //打印常量
                            byte[] byteNot = GetPrintedString(pc.ThisText, pc,totalMaxSize,leftRemainMaxSize);
                            // Decoding the produced bytes gives the number of characters actually
                            // sent, padding included; comparing it with the source length finds
                            // what did not fit.
                            int btsPrintLen = System.Text.Encoding.Default.GetString(byteNot).Length;                       
                            // ThisText ends up one of three ways. No output clears it; text longer
                            // than what was printed keeps only its unprinted tail and marks the
                            // row full, unless SizeOver is DISCARD; anything else clears it.
                            // Example: a 10-character text cut to 4 by CUTSTRING leaves its last 6
                            // characters in ThisText.
                            if (byteNot.Length == 0)
                            {
                                //该行内容打印为空，则为其置空
                                pc.ThisText = string.Empty;
                            }
                            else if (pc.SizeOver != EnumSizeOverType.DISCARD && (pc.ThisText.Length - btsPrintLen) > 0)
                            {
                                //匹配打印出来的个数，如果文字，打印出来的长度与元真正的文字长度不等，则为，多出的文字舍弃掉  只保留和所打印相同个数文字
                                pc.ThisText = pc.ThisText.Substring(btsPrintLen);
                                // Once set, isFullRow stays true for the rest of the row, so the
                                // next FULLROW column ends the row after it is written.
                                isFullRow = true; 
                            }
                            else
                            {
                                // Fully printed text, and DISCARD text, is cleared, so a later
                                // pass prints nothing for this column.
                                pc.ThisText = string.Empty;
                            }
                            //检测动态码值内容是否全为空
                            if (pc.OriginalColType == EnumColType.colVariant)
                            {
                                //统计真正所输出的内容
                                string _actualStr = System.Text.Encoding.Default.GetString(byteNot).Trim();
                                //统计每行，打印出来的字节数
                                actualPrintStrLength += System.Text.Encoding.Default.GetBytes(_actualStr).Length;
                            }
                            // Each constant column repeats its own font and colour bytes before
                            // its text, so no column depends on the style of the one before it.
                            LinPrintBytes.AddRange(GetControlWord(pc));
                            LinPrintBytes.AddRange(byteNot);
                        }
                    }
                    // A FULLROW column that overflowed here, or any FULLROW column after an
                    // overflow earlier in the row, stops the remaining columns.
                    if (isFullRow && pc.SizeOver == EnumSizeOverType.FULLROW)
                    {
                        break;
                    }

                }
                // actualPrintStrLength counts only non-blank bytes from variable columns. When
                // HideVariantEmptyLine is set and every variable came out blank, the whole row is
                // dropped, its constants and commands included.
                if (actualPrintStrLength > 0 || !pr.HideVariantEmptyLine)
                {
                    RetcomBytes.AddRange(LinPrintBytes.ToArray());
                }
                else
                {
                    // Setting IsHideCommandLine also suppresses the line feed below, so the
                    // dropped row leaves no blank line; nothing here clears the flag again.
                    pr.IsHideCommandLine = true;
                }
                // A row that is kept while IsHideCommandLine is already true is written without a
                // line feed, so it runs into the next row.
                if (!pr.IsHideCommandLine)
                {
                    RetcomBytes.AddRange(GetLFCR());
                }
                isFullRow = false;
            }
            return RetcomBytes.ToArray();


        }


        /// <summary>
        /// Renders exactly as ProducePrintString does, but splits the output into chunks of up to
        /// 20 processed rows each. Rows marked Ingore do not count toward the 20; hidden rows do.
        /// </summary>
        public List<byte[]> ProducePrintStringToList()
        {
            List<byte[]> resultList = new List<byte[]>();
            // LinPrintBytes1 accumulates the current chunk, while LinPrintBytes holds one row.
            List<byte> LinPrintBytes1 = new List<byte>();
            List<byte> LinPrintBytes = new List<byte>();

            int totalMaxSize = 0;
            int leftRemainMaxSize = 100;
            bool isFullRow = false;
            //该行真正print的byte个数
            int actualPrintStrLength = 0;
            // Rows handled since the last chunk was closed.
            int rstCount = 0;
            for (int rIndex = 0; rIndex < mPrintRow.Count; rIndex++)
            {
                PrintRow pr = mPrintRow[rIndex];
                if (pr.Ingore) continue;
                actualPrintStrLength = 0;
                LinPrintBytes.Clear();
                totalMaxSize = 0;
                for (int cIndex = 0; cIndex < pr.ColCount; cIndex++)
                {
                    PrintCol pc = pr.GetCol(cIndex);
                    totalMaxSize += pc.MaxSize;
                    leftRemainMaxSize = (100 - totalMaxSize);
                    // A column that pushes the total past 100 percent ends the row without being
                    // written.
                    if (totalMaxSize > 100)
                    {
                        isFullRow = false;
                        break;
                    }
                    if (pc.ColType == EnumColType.colConst)
                    {
                        //打印控制码
                        if (pc.OriginalColType == EnumColType.colCommand)
                        {
                            string _subStr = "";
                            if (pc.ThisText.Length >= "COMMAND_CON".Length)
                                _subStr = pc.ThisText.Substring(0, "COMMAND_CON".Length);
                            if (_subStr == "COMMAND_CON")
                            {
                                LinPrintBytes.AddRange(GetCommand(pc.ThisText));
                            }
                            else
                            {
                                LinPrintBytes.AddRange(System.Text.Encoding.Default.GetBytes(pc.ThisText));
                            }

                        }
                        else
                        {
                            //打印常量
                            byte[] byteNot = GetPrintedString(pc.ThisText, pc, totalMaxSize, leftRemainMaxSize);
                            int btsPrintLen = System.Text.Encoding.Default.GetString(byteNot).Length;
                            // Same three outcomes as in ProducePrintString: no output clears
                            // ThisText, the unprinted tail is kept unless SizeOver is DISCARD, and
                            // anything else is cleared.
                            if (byteNot.Length == 0)
                            {
                                //该行内容打印为空，则为其置空
                                pc.ThisText = string.Empty;
                            }
                            else if (pc.SizeOver != EnumSizeOverType.DISCARD && (pc.ThisText.Length - btsPrintLen) > 0)
                            {
                                //匹配打印出来的个数，如果文字，打印出来的长度与元真正的文字长度不等，则为，多出的文字舍弃掉  只保留和所打印相同个数文字
                                pc.ThisText = pc.ThisText.Substring(btsPrintLen);
                                isFullRow = true;
                            }
                            else
                            {
                                pc.ThisText = string.Empty;
                            }
                            //检测动态码值内容是否全为空
                            if (pc.OriginalColType == EnumColType.colVariant)
                            {
                                //统计真正所输出的内容
                                string _actualStr = System.Text.Encoding.Default.GetString(byteNot).Trim();
                                //统计每行，打印出来的字节数
                                actualPrintStrLength += System.Text.Encoding.Default.GetBytes(_actualStr).Length;
                            }
                            LinPrintBytes.AddRange(GetControlWord(pc));
                            LinPrintBytes.AddRange(byteNot);
                        }
                    }
                    if (isFullRow && pc.SizeOver == EnumSizeOverType.FULLROW)
                    {
                        break;
                    }

                }
                // Hidden rows still count toward the chunk, because rstCount is incremented below
                // either way.
                if (actualPrintStrLength > 0 || !pr.HideVariantEmptyLine)
                {
                    LinPrintBytes1.AddRange(LinPrintBytes.ToArray());
                }
                else
                {
                    pr.IsHideCommandLine = true;
                }
                if (!pr.IsHideCommandLine)
                {
                    LinPrintBytes1.AddRange(GetLFCR());
                }
                isFullRow = false;
                rstCount++;
                // Example: 45 visible rows give chunks of 20, 20 and 5 rows. A chunk whose rows
                // were all hidden has no bytes and is not added.
                if (rstCount == 20)
                {
                    if (LinPrintBytes1.Count > 0)
                    {
                        resultList.Add(LinPrintBytes1.ToArray());
                        LinPrintBytes1.Clear();
                    }
                    rstCount = 0;
                }
            }
            // Flushes the last partial chunk. When the row count is an exact multiple of 20,
            // rstCount is 0 and there is nothing left to flush.
            if (rstCount != 0)
            {
                if (LinPrintBytes1.Count > 0)
                {
                    resultList.Add(LinPrintBytes1.ToArray());
                    LinPrintBytes1.Clear();
                }
            }
            // The list is empty when no row produced any bytes.
            return resultList;
        }
        //获取命令的Byte
        public byte[] GetCommand(string Name)
        {
            // Maps a COMMAND_CON_ name to its byte sequence; an unknown name yields an empty
            // array.
            byte[] comByte= new byte[0];
            switch (Name)
            {
                case "COMMAND_CON_ENTER":
                    comByte = GetLFCR();
                    break;
                case "COMMAND_CON_CUT":
                    comByte = GetCutControlWord();
                    break;
                case "COMMAND_CON_HALFCUT":
                    comByte = GetHalfCutControlWord();
                    break;
                case "COMMAND_CON_AUTOCUT":
                    comByte = GetAutoCutControlWord();
                    break;
                case "COMMAND_CON_KICKOUTDRAWER":
                    comByte = GetKickoutDrawer();
                    break;
            }
            // The HEX check runs after the switch and overrides its result for any name that
            // starts with COMMAND_CON_HEX_.
            if (Name.Length >= "COMMAND_CON_HEX_".Length)
            {
                 if (Name.Substring(0, "COMMAND_CON_HEX_".Length) == "COMMAND_CON_HEX_")
                     comByte = GetCustomerDefineCommand(Name);
            }
            return comByte;
        }
        //获取自定义控制码
        public byte[] GetCustomerDefineCommand(string Name)
        {
            // Parses the text after COMMAND_CON_HEX_ two hex digits at a time. Example:
            // COMMAND_CON_HEX_0A0B1 yields bytes 0x0A and 0x0B, and the unpaired last digit is
            // ignored. A pair that is not hex makes Convert.ToInt32 throw FormatException, which
            // neither GetCommand nor the Produce methods catch.
            List<byte> commandList = new List<byte>();
            string cmdStr = Name.Substring("COMMAND_CON_HEX_".Length);
            for (int i = 0; i < cmdStr.Length / 2; i++)
            {
                int val = Convert.ToInt32(cmdStr.Substring(i * 2, 2), 16);
                commandList.Add((byte)val);
            }                                      
            return commandList.ToArray();
        }
        //换行
        public byte[] GetLFCR()
        {
            // Returns the field array itself, so every caller gets the same instance.
            return CW_ENTER;
        }
        //打开钱箱
        public byte[] GetKickoutDrawer()
        {
            return CW_Kickout_DRAWER;
        }
        //获取默认设置控制码
        public byte[] GetDefaultControlWord()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IPrintFormat GetPrintSettings()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        //半切
        public byte[] GetHalfCutControlWord()
        {
            return CW_HALF_CUT;

        }
        //全切控制码
        public byte[] GetCutControlWord()
        {
            return CW_CUT;
        }
        //补全控制码
        public byte[] GetFilledWord()
        {
            byte[] cw = new byte[1];
            cw[0] = 0x20;
            return cw;
        }
        //自动切纸
        public byte[] GetAutoCutControlWord()
        {
            return CW_Auto_CUT;
        }
        //获取一行中以个列最大的字节长度
        public int GetColLength(int Percent)
        {
            // Integer division truncates. With the 40-unit row, 33 percent gives 1320 / 100 = 13
            // units and 100 percent gives 40.
            return Percent * GetRowLength() / 100;
        }
        //获取一行的最大字节长度
        public int GetRowLength()
        {
            // Row width in single-width units, fixed at 40; every column width is derived from it.
            return 40;
        }
        //获取一个字符的长度
        public int GetWordLength(PrintCol aPrintCol)
        {
            // Returns exactly what GetByteLength returns.
            return GetByteLength(aPrintCol);
        }
        //获取一个字一个字符的长度
        public int GetByteLength(PrintCol aPrintCol)
        {
            // Width of one character in row units: the CN types take 2, or 4 at double width, and
            // the EN types take 1, or 2 at double width. Double height never changes the width. An
            // unknown size uses its type's normal width, and any other type, barcode types
            // included, counts as 2.
            int byteLen = 1;
            switch (aPrintCol.ThisFont.FontType)
            {
                case "TYPE_CN_NORMAL":
                case "TYPE_CN_MIX":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            byteLen = 2;
                            break;
                        case "SIZE_2HEIGHT":
                            byteLen = 2;
                            break;
                        case "SIZE_2WIDTH":
                            byteLen = 4;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            byteLen = 4;
                            break;
                        default:
                            byteLen = 2;
                            break;
                    }
                    break;
                case "TYPE_EN_HEI":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            byteLen = 1;
                            break;
                        case "SIZE_2HEIGHT":
                            byteLen = 1;
                            break;
                        case "SIZE_2WIDTH":
                            byteLen = 2;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            byteLen = 2;
                            break;
                        default:
                            byteLen = 1;
                            break;
                    }
                    break;
                case "TYPE_EN_NORMAL":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            byteLen = 1;
                            break;
                        case "SIZE_2HEIGHT":
                            byteLen = 1;
                            break;
                        case "SIZE_2WIDTH":
                            byteLen = 2;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            byteLen = 2;
                            break;
                        default:
                            byteLen = 1;
                            break;
                    }
                    break;
                default:
                    byteLen = 2;
                    break;
            }
            return byteLen;
        }
        //获取控制码
        public byte[] GetControlWord(PrintCol pc, string pcThisText = "", int pdType = 0)
        {
            // Builds the style prefix for one column from its ThisFont. The colour comes first;
            // text fonts then get the type sequence followed by the size sequence, while barcode
            // fonts get the size sequence followed by the type sequence. Unknown font types fall
            // back to the CN sequences, and unknown sizes to their type's normal size.
            List<byte> Byte_T = new List<byte>();
            List<byte> Byte_C = new List<byte>();
            List<byte> TmpReturn = new List<byte>();
            List<byte> Returnbt = new List<byte>();
            PrintFont pf= pc.ThisFont;
            //打印字体类型
            if (pf != null)
            {
                switch (pf.FontType)
                {
                    case "TYPE_CN_NORMAL":
                    case "TYPE_CN_MIX":
                        switch (pf.FontSize)
                        {
                            case "SIZE_NORMAL":
                                Byte_T.AddRange(CW_T_CN_NOR_S_NOR);                                
                                break;
                            case "SIZE_2HEIGHT":
                                Byte_T.AddRange(CW_T_CN_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                Byte_T.AddRange(CW_T_CN_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                Byte_T.AddRange(CW_T_CN_NOR_S_2H2W);
                                break;
                            default:
                                Byte_T.AddRange(CW_T_CN_NOR_S_NOR);
                                break;
                        }
                        Byte_C.AddRange(CW_TYPE_CN);
                        break;
                    case "TYPE_EN_HEI":
                        switch (pf.FontSize)
                        {
                            case "SIZE_NORMAL":
                                Byte_T.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                Byte_T.AddRange(CW_T_EN_HEI_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                Byte_T.AddRange(CW_T_EN_HEI_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                Byte_T.AddRange(CW_T_EN_HEI_S_2H2W);
                                break;
                            default:
                                Byte_T.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                        }
                        Byte_C.AddRange(CW_TYPE_EN);
                        break;
                    case "TYPE_EN_NORMAL":
                        switch (pf.FontSize)
                        {
                            case "SIZE_NORMAL":
                                Byte_T.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                Byte_T.AddRange(CW_T_EN_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                Byte_T.AddRange(CW_T_EN_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                Byte_T.AddRange(CW_T_EN_NOR_S_2H2W);
                                break;
                            default:
                                Byte_T.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                        }
                        Byte_C.AddRange(CW_TYPE_EN);
                        break;
                    case "TYPE_BC_NORMAL":
                        switch (pf.FontSize)
                        {
                            case "SIZE_NORMAL":
                                Byte_T.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                Byte_T.AddRange(CW_T_BC_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                Byte_T.AddRange(CW_T_BC_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                Byte_T.AddRange(CW_T_BC_NOR_S_2H2W);
                                break;
                            default:
                                Byte_T.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                        }
                        Byte_C.AddRange(CW_TYPE_BC);
                        break;
                    case "TYPE_BC_NUMBER":
                        switch (pf.FontSize)
                        {
                            case "SIZE_NORMAL":
                                Byte_T.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                Byte_T.AddRange(CW_T_BC_NUM_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                Byte_T.AddRange(CW_T_BC_NUM_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                Byte_T.AddRange(CW_T_BC_NUM_S_2H2W);
                                break;
                            default:
                                Byte_T.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                        }
                        Byte_C.AddRange(CW_TYPE_BC_NUM);
                        break;
                    default:
                        Byte_T.AddRange(CW_T_CN_NOR_S_NOR);
                        Byte_C.AddRange(CW_TYPE_CN);
                        break;
                }
            }

            //打印字体颜色
            switch (pf.FontColor)
            {
                case "COLOR_BLACK":
                    TmpReturn.AddRange(CW_COLOR_BLACK);
                    break;
                case "COLOR_RED":
                    TmpReturn.AddRange(CW_COLOR_RED);
                    break;
                default:
                    TmpReturn.AddRange(CW_COLOR_BLACK);
                    break;
            }

            if (pf.FontType == "TYPE_BC_NORMAL" || pf.FontType == "TYPE_BC_NUMBER")
            {
                Returnbt.AddRange(TmpReturn.ToArray());
                Returnbt.AddRange(Byte_T.ToArray());
                Returnbt.AddRange(Byte_C.ToArray());
            }
            else
            {
                Returnbt.AddRange(TmpReturn.ToArray());
                Returnbt.AddRange(Byte_C.ToArray());
                Returnbt.AddRange(Byte_T.ToArray());
            }

            return Returnbt.ToArray();

        }


        /// <param name="Percent">占位比</param>
        /// <param name="aPrintCol">字体样式</param>
        /// <returns>实际字符数</returns>
        public int GetPrintableStringLength(int Percent, PrintCol aPrintCol)
        {
            // Counts how many characters of this column's font fit in Percent of the row,
            // truncated. Example: 50 percent is 20 units, which holds 20 EN normal or 10 CN normal
            // characters. 25 percent with CN double width gives 10 / 4 = 2. A column too narrow
            // for one character gives 0.
            int col = 0;
            int word = 0;
            //一行 总共占位数
            col = GetColLength(Percent);
            //字体与控制码占位个数
            word = GetByteLength(aPrintCol);
            return col / word;
        }

        /// <summary>
        /// Returns the column text fitted to its width and encoded in the process default encoding.
        /// Barcode fonts are fixed at BARCODE_LENGTH characters. Other fonts are aligned by Align
        /// when the text fits and cut by SizeOver when it does not. TotalMaxSize and RemainMaxSize
        /// are the row percentages passed in by the Produce methods, and only the FULLROW case uses
        /// them.
        /// </summary>
        public byte[] GetPrintedString(string SourceStr, PrintCol aPrintCol,int TotalMaxSize,int RemainMaxSize)
        {

            string ReturnStr = "";
            
            if (aPrintCol.ThisFont.FontType == "TYPE_BC_NORMAL" || aPrintCol.ThisFont.FontType =="TYPE_BC_NUMBER")
            {
                // A barcode value of 0, or an empty one, produces no bytes, which makes the caller
                // clear the column.
                if (SourceStr == "0"||SourceStr == string.Empty)
                {
                }
                else
                {
                    if (SourceStr.Length < BARCODE_LENGTH)
                    {
                        string line = SourceStr;
                        // PadLeft fills with spaces on the left up to 13 characters; longer values
                        // keep their first 13.
                        line = line.PadLeft(BARCODE_LENGTH);
                        ReturnStr = line;

                    }
                    else
                    {
                        ReturnStr = SourceStr.Substring(0, BARCODE_LENGTH);
                    }
                }
                
            }
            else
            {
                // A MaxSize of 0 means no width limit: the text goes out unchanged, with no
                // alignment.
                if (aPrintCol.MaxSize == 0)
                    ReturnStr = SourceStr;
                else
                {
                    //从小票打印的头部至尾部，限制最大能打印出来的字节对于英文个数(不考虑字体与文字类型)
                    int maxLength = 0;
                    //剩余打印的文字
                    int remainLen = 0;
                    //按百分比算出来的真正打印的空格
                    int actualCommSpaceLength = 0;
                    //maxLength，为 声明打印列 宽度 英文字符个数                    
                    //SourceStr 为 所真正打印出来的字符个数
                    maxLength = GetPrintableStringLength(aPrintCol.MaxSize, aPrintCol);
                    int srcStrLen = SourceStr.Length;

                    //如果列占的最大比例小于   字体与控制符，其candle位，则打印出来的文字占用 其累计个数打印出来，否则不打印
                    if (maxLength == 0 && aPrintCol.SizeOver == EnumSizeOverType.CUTSTRING)
                        aPrintCol.SizeOver = EnumSizeOverType.DISCARD;

                    if (srcStrLen > maxLength)
                    {
                        switch (aPrintCol.SizeOver)
                        {
                            // FULLROW sizes the text by what is left of the row rather than by the
                            // column. remainLen is the number of characters that fit in
                            // RemainMaxSize, and text longer than that is cut to remainLen.
                            // Example: CN normal with RemainMaxSize 40 gives 16 units / 2 = 8
                            // characters.
                            case EnumSizeOverType.FULLROW:
                                remainLen = GetPrintableStringLength(RemainMaxSize, aPrintCol);
                                actualCommSpaceLength = GetPrintableStringLength(TotalMaxSize, aPrintCol);
                                if (SourceStr.Length > remainLen)
                                {
                                    ReturnStr = SourceStr.Substring(0, remainLen);
                                }
                                else
                                {
                                    // Text that fits in the remaining row is followed by
                                    // CommConst.Space output for actualCommSpaceLength, the
                                    // character count of TotalMaxSize.
                                    ReturnStr = SourceStr + CommConst.Space(actualCommSpaceLength," ");
                                }
                                break;
                            // CUTSTRING and DISCARD both keep the first maxLength characters. The
                            // caller keeps the unprinted tail for CUTSTRING but not for DISCARD.
                            case EnumSizeOverType.CUTSTRING:
                                ReturnStr = SourceStr.Substring(0, maxLength);
                                break;
                            case EnumSizeOverType.DISCARD:
                                ReturnStr = SourceStr.Substring(0, maxLength);
                                break;
                            default:
                                // Any other SizeOver value sends the whole text, even though it is
                                // longer than the column.
                                ReturnStr = SourceStr;
                                break;
                        }

                    }
                    // Padding counts are scaled by byteLength because each character of a wide
                    // font fills byteLength single-width units. Example: a CN normal column with
                    // maxLength 10 holding 2 characters, left-aligned, asks CommConst.Space for
                    // (10 - 2) * 2 = 16.
                    int byteLength = GetByteLength(aPrintCol);
                    // Only text that fits is aligned; overflowing text keeps the result chosen
                    // above.
                    if (srcStrLen <= maxLength)
                    switch (aPrintCol.Align)
                    {
                        case EnumAlignType.alignLeft:                            
                            ReturnStr = SourceStr + CommConst.Space((maxLength - srcStrLen) * byteLength," ");
                            break;
                        case EnumAlignType.alignRight:                            
                            ReturnStr = CommConst.Space((maxLength - srcStrLen) * byteLength," ") + SourceStr;
                            break;
                        case EnumAlignType.alignMIDDLE:                            
                            // Middle alignment halves the padding with integer division, so an odd
                            // count loses one unit. Example: 7 units of padding gives 3 on each
                            // side.
                            string tStr = CommConst.Space((maxLength - srcStrLen) * byteLength / 2," ");
                            ReturnStr = tStr + SourceStr + tStr;
                            break;
                        default:                            
                            ReturnStr = SourceStr + CommConst.Space((maxLength - srcStrLen) * byteLength," ");
                            break;
                    }
                }
                                
            }
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core and later, so the number of bytes per character depends on the runtime.
            return System.Text.Encoding.Default.GetBytes(ReturnStr);

        }
    }

}
