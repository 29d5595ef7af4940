/*
 * Turns an XML receipt template into bytes for a receipt printer. The constructor loads the
 * template's rows into mPrintRow. FillTemInfo writes dictionary values into the variant and
 * command columns. ProducePrintString or ProducePrintStringToList then walks the rows in order.
 * Each column becomes either a command sequence from GetCommand, or font bytes from GetControlWord
 * followed by text that GetPrintedString has cut and padded. Column widths are percentages of a
 * fixed 40-unit row, divided by a per-character width from GetByteLength. Producing output changes
 * the rows: printed text is cleared or cut down to its unprinted remainder, and empty rows are
 * flagged as hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace PrintFormat
{
    /// <summary>
    /// Instances hold mutable state in mPrintRow. After a produce call, each printed text column's
    /// ThisText is emptied or replaced by its leftover text, so a second call does not repeat the
    /// first output.
    /// </summary>
    public class CommPrintInfoZhongQi : IPrintFormat
    {
        /// <summary>
        /// Rows in print order. It is public, and both LoadTempXml and AddPrintRow append to it.
        /// </summary>
        public List<PrintRow> mPrintRow;

        /// <summary>
        /// GetPrintedString forces barcode column text to exactly this many characters, by left
        /// padding or by cutting.
        /// </summary>
        private int BARCODE_LENGTH = 13; //条形码长度
        private int BARCODE_TYPE = 69; // 条形码种类 EAN13

        #region Command Words  for zhongqi

        #region Half CUT
        /// <summary>
        /// These arrays are returned as-is by the cut and drawer accessors, and through GetCommand
        /// for the matching COMMAND_CON_ names. Callers get the shared array, so writing into a
        /// returned array changes every later use.
        /// </summary>
        private byte[] CW_HALF_CUT = { 0x1b, 0x6d };
        private byte[] CW_CUT = { 0x1b, 0x69 };
        private byte[] CW_Auto_CUT = { 0x1d, 0x56, 0x42, 0x00 };
        private byte[] CW_Kickout_DRAWER = { 0x1b, 0x70, 0x00, 0x19, 0xFA };
        #endregion

        /// <summary>
        /// GetLFCR returns this array. It is appended after every row that is not hidden.
        /// </summary>
        private byte[] CW_ENTER = new byte[] { 0x0D, 0x0A }; //LF

        #region TYPE setting
        /// <summary>
        /// GetControlWord picks one of these type prefixes from the font type. For the two barcode
        /// types it is emitted after the size bytes instead of before them.
        /// </summary>
        private byte[] CW_TYPE_CN = { 0x1c, 0x26 };
        private byte[] CW_TYPE_EN = { 0x1c, 0x2e };
        private byte[] CW_TYPE_BC = { 0x1d, 0x6b, 0x45, 0x0d };// BAR CODE EAN13
        private byte[] CW_TYPE_BC_NUM = { 0x1d, 0x48, 0x02, 0x1d, 0x6b, 0x45, 0x0d };
        #endregion

        #region POS 9911 setting

        /// <summary>
        /// GetControlWord selects from these tables by font type and FontSize. Any unrecognised
        /// size falls back to the _NOR entry of the same type.
        /// </summary>
        private byte[] CW_T_CN_NOR_S_NOR = { 0x1c, 0x21, 0x00 };
        private byte[] CW_T_CN_NOR_S_2H = { 0x1c, 0x21, 0x08 };
        private byte[] CW_T_CN_NOR_S_2W = { 0x1c, 0x21, 0x04 };
        private byte[] CW_T_CN_NOR_S_2H2W = { 0x1c, 0x21, 0x0C };

        private byte[] CW_T_EN_NOR_S_NOR = { 0x1b, 0x21, 0x00 };
        private byte[] CW_T_EN_NOR_S_2H = { 0x1b, 0x21, 0x10 };
        private byte[] CW_T_EN_NOR_S_2W = { 0x1b, 0x21, 0x20 };
        private byte[] CW_T_EN_NOR_S_2H2W = { 0x1b, 0x21, 0x30 };

        private byte[] CW_T_EN_HEI_S_NOR = { 0x1b, 0x21, 0x08 };
        private byte[] CW_T_EN_HEI_S_2H = { 0x1b, 0x21, 0x18 };
        private byte[] CW_T_EN_HEI_S_2W = { 0x1b, 0x21, 0x28 };
        private byte[] CW_T_EN_HEI_S_2H2W = { 0x1b, 0x21, 0x38 };

        /// <summary>
        /// These are used only for TYPE_BC_NORMAL and TYPE_BC_NUMBER columns, and are placed ahead
        /// of the matching CW_TYPE_BC prefix.
        /// </summary>
        private byte[] CW_T_BC_NOR_S_NOR = { 0x1D, 0x68, 0x32, 0x1D, 0x77, 0x01 };
        private byte[] CW_T_BC_NOR_S_2H = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NOR_S_2W = { 0x1d, 0x68, 0x32, 0x1d, 0x77, 0x02 };
        private byte[] CW_T_BC_NOR_S_2H2W = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x02 };

        private byte[] CW_T_BC_NUM_S_NOR = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NUM_S_2H = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NUM_S_2W = { 0x1d, 0x68, 0x32, 0x1d, 0x77, 0x02 };
        private byte[] CW_T_BC_NUM_S_2H2W = { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x02 };

        private byte[] CW_COLOR_BLACK = { 0x1b, 0x72, 0x00 };
        private byte[] CW_COLOR_RED = { 0x1b, 0x72, 0x01 };
        #endregion



        #endregion


        /// <summary>
        /// Any exception from loading is swallowed, so construction never fails because of the
        /// template. If the XML does not parse, no rows are loaded. If it fails partway through the
        /// row loop, the rows read before the failure stay in mPrintRow.
        /// </summary>
        public CommPrintInfoZhongQi(string templateFile, bool isFile)
        {
            mPrintRow = new List<PrintRow>();
            try
            {
                // When isFile is true, templateFile is treated as a path. When it is false,
                // templateFile is parsed as the XML text itself.
                LoadTempXml(templateFile, isFile);
            }
            catch (Exception) { }
        }

        #region IPrintFormat Members

        /// <summary>
        /// Appends to the end and always returns true.
        /// </summary>
        public bool AddPrintRow(PrintRow aNewRow)
        {
            mPrintRow.Add(aNewRow);
            return true;
        }

        /// <summary>
        /// An index past the end appends. An index equal to Count inserts at the end, which gives
        /// the same result. A negative index makes List.Insert throw.
        /// </summary>
        public bool AddPrintRow(PrintRow aNewRow, int index)
        {
            if (index > mPrintRow.Count)
                mPrintRow.Add(aNewRow);
            else
                mPrintRow.Insert(index, aNewRow);
            return true;
        }

        #region Load Template
        /// <summary>
        /// Load Template xml
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <returns></returns>
        public bool LoadTempXml(string xmlFileName, bool isFile)
        {
            // Setting XmlResolver to null stops the document's external references, such as DTDs
            // or external entities, from being fetched while loading.
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            if (isFile)
                xDoc.Load(xmlFileName);
            else
                xDoc.LoadXml(xmlFileName);

            // The XPath is evaluated from the document node, so it matches only a root element
            // named Rows. If there is none, xNode is null and the next line throws.
            XmlNode xNode = xDoc.SelectSingleNode("Rows");

            // Every child node is counted, including XML comments, and each count produces one
            // PrintRow.
            int iRow = xNode.ChildNodes.Count;
            // The index passed to ReadRowBaseInfo is 1-based. Rows are appended after any already
            // present, so loading a second template adds to the first.
            for (int j = 1; j <= iRow; j++)
            {
                PrintRow newRow = new PrintRow();
                newRow.ReadRowBaseInfo(xDoc, j);
                mPrintRow.Add(newRow);
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Fill variant in template
        /// </summary>
        /// <param name="KeyValues"></param>
        /// <returns></returns>
        public bool FillTemInfo(Dictionary<string, string> KeyValues)
        {
            // Ignored rows are skipped entirely. Within the other rows, only colVariant and
            // colCommand columns are filled. Always returns true.
            for (int j = 0; j < mPrintRow.Count; j++)
            {

                PrintRow aPRow = mPrintRow[j];
                if (aPRow.Ingore)
                    continue;
                for (int i = 0; i < aPRow.ColCount; i++)
                {
                    PrintCol aPCol = aPRow.GetCol(i);
                    // The lookup key is ThisText lowercased. With a default ordinal dictionary, a
                    // key such as "Name" never matches, and that column gets an empty value.
                    if (aPCol.ColType == EnumColType.colVariant || aPCol.ColType == EnumColType.colCommand)
                    {
                        //get Dictionary value,and is key not exist? set ""
                        if (KeyValues.ContainsKey(aPCol.ThisText.ToLower()))
                            aPCol.SetColValue(KeyValues[aPCol.ThisText.ToLower()]);
                        else
                            aPCol.SetColValue("");
                    }
                }
            }

            return true;
        }
        #region Produce Printed Message & ControlWords

        /// <summary>
        /// Concatenates every non-ignored row into one array. Each row contributes its column
        /// bytes, then CW_ENTER unless the row is flagged IsHideCommandLine.
        /// </summary>
        public byte[] ProducePrintString()
        {
            List<byte> aNetXPrintInfo = new List<byte>();
            List<byte> aRowPrintInfo = new List<byte>();
            int tmpTotalColMaxSize = 0;
            // This is the percentage of the row left after the current column. GetPrintedString
            // uses it for FULLROW overflow.
            int remainMaxSize = 100;
            bool isOverFlow = false;
            int variantLength = 0;

            for (int j = 0; j < mPrintRow.Count; j++)
            {
                PrintRow aRow = mPrintRow[j];
                if (aRow.Ingore)
                    continue;
                variantLength = 0;
                isOverFlow = false;
                aRowPrintInfo.Clear();
                tmpTotalColMaxSize = 0;
                for (int i = 0; i < aRow.ColCount; i++)
                {
                    PrintCol aCol = aRow.GetCol(i);
                    // Percentages are summed across the row. The column that pushes the sum past
                    // 100, and every column after it, are dropped. Example: sizes 60, 30, 20 reach
                    // 110 at the third column, so only the first two print.
                    tmpTotalColMaxSize += aCol.MaxSize;
                    remainMaxSize = 100 - tmpTotalColMaxSize;
                    if (tmpTotalColMaxSize > 100)
                    {
                        isOverFlow = false;
                        break;
                    }

                    // Only columns whose ColType is colConst emit bytes. Other columns are
                    // skipped, but their MaxSize still counts toward the row total.
                    if (aCol.ColType == EnumColType.colConst)
                    {
                        if (aCol.OriginalColType == EnumColType.colCommand)
                        {
                            string tmpB7Str = "";
                            // The length guard keeps Substring from throwing on short text.
                            // "COMMAND_CON_CUT" goes to GetCommand, while "ABC" is sent as literal
                            // bytes.
                            if (aCol.ThisText.Length >= "COMMAND_CON".Length)
                                tmpB7Str = aCol.ThisText.Substring(0, "COMMAND_CON".Length);
                            if (tmpB7Str == "COMMAND_CON")
                            { //Printer own command
                                aRowPrintInfo.AddRange(GetCommand(aCol.ThisText));
                            }
                            else
                            {
                                // Command-origin text without the prefix is written as
                                // Encoding.Default bytes, with no control word and no padding.
                                aRowPrintInfo.AddRange(Encoding.Default.GetBytes(aCol.ThisText));
                            }
                        }
                        else
                        {
                            // The running total and remaining percentage are passed only for the
                            // FULLROW branch of GetPrintedString.
                            byte[] colMsgByte = GetPrintedString(aCol.ThisText, aCol, tmpTotalColMaxSize, remainMaxSize);
                            // This counts characters of the decoded output, padding included. It
                            // is compared against ThisText's character length, not its byte
                            // length.
                            int colMsgByteCount = Encoding.Default.GetString(colMsgByte).Length;
                            if (colMsgByte.Length == 0)
                            {//===没有文字可以进行打印 清空原盛放的变量
                                aCol.ThisText = string.Empty;
                            }
                            else if (aCol.SizeOver != EnumSizeOverType.DISCARD && aCol.ThisText.Length - colMsgByteCount > 0)
                            {
                                // The printed number of characters is cut off the front and the
                                // rest is kept in the column. Example: ThisText "ABCDEFGH" with 5
                                // characters printed leaves "FGH", and isOverFlow is set.
                                aCol.ThisText = aCol.ThisText.Substring(colMsgByteCount);
                                isOverFlow = true;
                            }
                            else
                            {
                                // Reached for DISCARD columns and for text that fit completely.
                                // Either way, nothing is left in the column.
                                aCol.ThisText = string.Empty;
                            }
                            //===只要有变量，有一个不为空，就必须打印
                            if (aCol.OriginalColType == EnumColType.colVariant)
                            {
                                // The printed text is trimmed before its bytes are counted, so a
                                // variant that printed only spaces counts as empty.
                                string tmpText = Encoding.Default.GetString(colMsgByte).Trim();
                                variantLength += Encoding.Default.GetBytes(tmpText).Length;
                            }

                            // Font bytes go before each column's text, so every column sets its
                            // own type and size rather than inheriting the previous column's.
                            aRowPrintInfo.AddRange(GetControlWord(aCol)); //===Font type and size
                            aRowPrintInfo.AddRange(colMsgByte);
                        }
                    }
                    // When a FULLROW column overflows, the rest of the row's columns are not
                    // emitted in this call.
                    if (isOverFlow && aCol.SizeOver == EnumSizeOverType.FULLROW)
                    {
                        break;
                    }
                }
                //===只有变量没值的列 不进行打印
                if (variantLength > 0 || !aRow.HideVariantEmptyLine)
                {
                    // A row is written when some variant printed non-blank text, or when the row
                    // does not hide empty variant lines. A row with no variant columns and
                    // HideVariantEmptyLine true is therefore always hidden.
                    aNetXPrintInfo.AddRange(aRowPrintInfo.ToArray());
                }
                else
                {
                    // This method sets the flag but never clears it, so it stays on the row for
                    // later calls. It also suppresses the line feed below.
                    aRow.IsHideCommandLine = true;
                }

                //Add Lin Feed
                if (!aRow.IsHideCommandLine)
                {
                    // Hidden rows add no line feed, so they leave no blank line on the receipt.
                    aNetXPrintInfo.AddRange(GetLFCR());
                }

            }
            return aNetXPrintInfo.ToArray();
        }

        /// <summary>
        /// Builds the same per-row bytes as ProducePrintString, but returns them in blocks of up to
        /// 20 rows each.
        /// </summary>
        public List<byte[]> ProducePrintStringToList()
        {
            List<byte[]> aNetXPrintInfoList = new List<byte[]>();
            List<byte> aNetXPrintInfo = new List<byte>();
            List<byte> aRowPrintInfo = new List<byte>();
            int tmpTotalColMaxSize = 0;
            int remainMaxSize = 100;
            bool isOverFlow = false;
            int variantLength = 0;
            // Counts non-ignored rows, including hidden rows that added no bytes.
            int rowCount = 0;
            for (int j = 0; j < mPrintRow.Count; j++)
            {
                PrintRow aRow = mPrintRow[j];
                if (aRow.Ingore)
                    continue;
                variantLength = 0;
                isOverFlow = false;
                aRowPrintInfo.Clear();
                tmpTotalColMaxSize = 0;
                for (int i = 0; i < aRow.ColCount; i++)
                {
                    PrintCol aCol = aRow.GetCol(i);
                    tmpTotalColMaxSize += aCol.MaxSize;
                    remainMaxSize = 100 - tmpTotalColMaxSize;
                    if (tmpTotalColMaxSize > 100)
                    {
                        isOverFlow = false;
                        break;
                    }

                    if (aCol.ColType == EnumColType.colConst)
                    {
                        if (aCol.OriginalColType == EnumColType.colCommand)
                        {
                            string tmpB7Str = "";
                            if (aCol.ThisText.Length >= "COMMAND_CON".Length)
                                tmpB7Str = aCol.ThisText.Substring(0, "COMMAND_CON".Length);
                            if (tmpB7Str == "COMMAND_CON")
                            { //Printer own command
                                aRowPrintInfo.AddRange(GetCommand(aCol.ThisText));
                            }
                            else
                            {
                                aRowPrintInfo.AddRange(Encoding.Default.GetBytes(aCol.ThisText));
                            }
                        }
                        else
                        {
                            byte[] colMsgByte = GetPrintedString(aCol.ThisText, aCol, tmpTotalColMaxSize, remainMaxSize);
                            int colMsgByteCount = Encoding.Default.GetString(colMsgByte).Length;
                            if (colMsgByte.Length == 0)
                            {//===没有文字可以进行打印 清空原盛放的变量
                                aCol.ThisText = string.Empty;
                            }
                            else if (aCol.SizeOver != EnumSizeOverType.DISCARD && aCol.ThisText.Length - colMsgByteCount > 0)
                            {
                                aCol.ThisText = aCol.ThisText.Substring(colMsgByteCount);
                                isOverFlow = true;
                            }
                            else
                            {
                                aCol.ThisText = string.Empty;
                            }
                            //===只要有变量，有一个不为空，就必须打印
                            if (aCol.OriginalColType == EnumColType.colVariant)
                            {
                                string tmpText = Encoding.Default.GetString(colMsgByte).Trim();
                                variantLength += Encoding.Default.GetBytes(tmpText).Length;
                            }

                            aRowPrintInfo.AddRange(GetControlWord(aCol)); //===Font type and size
                            aRowPrintInfo.AddRange(colMsgByte);
                        }
                    }
                    if (isOverFlow && aCol.SizeOver == EnumSizeOverType.FULLROW)
                    {
                        break;
                    }
                }
                //===只有变量没值的列 不进行打印
                if (variantLength > 0 || !aRow.HideVariantEmptyLine)
                {
                    aNetXPrintInfo.AddRange(aRowPrintInfo.ToArray());
                }
                else
                {
                    aRow.IsHideCommandLine = true;
                }

                //Add Lin Feed
                if (!aRow.IsHideCommandLine)
                {
                    aNetXPrintInfo.AddRange(GetLFCR());
                }
                rowCount++;
                // With 45 counted rows the blocks hold 20, 20 and 5 rows. A block in which every
                // row produced nothing is not added.
                if (rowCount == 20)
                {
                    if (aNetXPrintInfo.Count > 0)
                    {
                        aNetXPrintInfoList.Add(aNetXPrintInfo.ToArray());
                        aNetXPrintInfo.Clear();
                    }
                    rowCount = 0;
                }
            }
            // Flushes the final partial block. When the row count is a multiple of 20, that block
            // was already added inside the loop.
            if (rowCount != 0)
            {
                if (aNetXPrintInfo.Count > 0)
                {
                    aNetXPrintInfoList.Add(aNetXPrintInfo.ToArray());
                    aNetXPrintInfo.Clear();
                }
            }
            return aNetXPrintInfoList;
        }
        #endregion

        /// <summary>
        /// Names must match exactly, including case. An unknown name returns an empty array and
        /// adds nothing to the output.
        /// </summary>
        public byte[] GetCommand(string Name)
        {
            byte[] aControlWord = new byte[0];
            switch (Name)
            {
                case "COMMAND_CON_ENTER": aControlWord = GetLFCR(); break;
                case "COMMAND_CON_CUT": aControlWord = GetCutControlWord(); break;
                case "COMMAND_CON_HALFCUT": aControlWord = GetHalfCutControlWord(); break;
                case "COMMAND_CON_AUTOCUT": aControlWord = GetAutoCutControlWord(); break;
                case "COMMAND_CON_KICKOUTDRAWER": aControlWord = GetKickoutDrawer(); break;

            }

            //customer define command given as hex bytes
            if (Name.Length >= "COMMAND_CON_HEX_".Length)
            {
                // The hex prefix is checked after the switch, so a matching name always overrides
                // the switch result.
                if (Name.Substring(0, "COMMAND_CON_HEX_".Length) == "COMMAND_CON_HEX_")
                {
                    aControlWord = GetCustomerDefineCommand(Name);
                }
            }
            return aControlWord;
        }

        /// <summary>
        /// Reads the text after the prefix as hex digit pairs, one byte per pair.
        /// "COMMAND_CON_HEX_0A0B0" gives 0x0A and 0x0B, and the odd trailing digit is ignored. A
        /// non-hex pair makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public byte[] GetCustomerDefineCommand(string Name)
        {
            List<byte> aControlWord = new List<byte>();

            // Names shorter than the prefix throw here. Only GetCommand checks the prefix before
            // calling this method.
            string tmpStr = Name.Substring("COMMAND_CON_HEX_".Length);
            for (int i = 0; i < tmpStr.Length / 2; i++)
            {
                int icontrolInteger = Convert.ToInt32(tmpStr.Substring(i * 2, 2), 16);
                aControlWord.Add((byte)icontrolInteger);
            }
            return aControlWord.ToArray();
        }

        /// <summary>
        /// Returns the CW_ENTER field itself, not a copy.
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

        /// <summary>
        /// GET half cut
        /// </summary>
        /// <returns></returns>
        public byte[] GetHalfCutControlWord()
        {
            return CW_HALF_CUT;
        }
        /// <summary>
        /// GET CUT ,all cut
        /// </summary>
        /// <returns></returns>
        public byte[] GetCutControlWord()
        {
            return CW_CUT;
        }

        /// <summary>
        /// int filled word
        /// </summary>
        /// <returns></returns>
        public byte[] GetFilledWord()
        {
            // A one-byte array holding a single space.
            byte[] aStr = new byte[1];
            aStr[0] = 0x20; //空格
            return aStr;
        }

        public byte[] GetAutoCutControlWord()
        {
            return CW_Auto_CUT;
        }
        /// <summary>
        /// 获取当前列的长度
        /// </summary>
        /// <param name="Percent">输入比例</param>
        /// <returns>当前列的实际长度</returns>
        public int GetColLength(int Percent)
        {
            //col length=row length* pecent
            return Percent * GetRowLength() / 100;
        }


        /// <summary>
        /// Every column width is a percentage of this fixed 40. GetColLength divides with integers,
        /// so 25% gives 10 units and 33% gives 13.
        /// </summary>
        public int GetRowLength()
        {
            return 40;
        }

        /// <summary>
        /// Simply returns the same value as GetByteLength.
        /// </summary>
        public int GetWordLength(PrintCol aPrintCol)
        {
            return GetByteLength(aPrintCol);
        }
        /// <summary>
        /// 获取一个英文字符需要占用的字节数 
        /// </summary>
        /// <returns></returns>
        public int GetByteLength(PrintCol aPrintCol)
        {
            int tmpWordLength = 1;
            // Row units per printed character. CN types use 2, or 4 for the 2WIDTH sizes. EN types
            // use 1, or 2 for the 2WIDTH sizes. Any other type, the barcode types included, uses
            // 2. Doubling the height alone never changes the width.
            switch (aPrintCol.ThisFont.FontType)
            {
                case "TYPE_CN_NORMAL": //: 2 byte each word
                case "TYPE_CN_MIX":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            tmpWordLength = 2;
                            break;
                        case "SIZE_2HEIGHT":
                            tmpWordLength = 2;
                            break;
                        case "SIZE_2WIDTH":
                            tmpWordLength = 4;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            tmpWordLength = 4;
                            break;
                        default:
                            tmpWordLength = 2;
                            break;
                    }
                    break;
                case "TYPE_EN_HEI":
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            tmpWordLength = 1;
                            break;
                        case "SIZE_2HEIGHT":
                            tmpWordLength = 1;
                            break;
                        case "SIZE_2WIDTH":
                            tmpWordLength = 2;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            tmpWordLength = 2;
                            break;
                        default:
                            tmpWordLength = 1;
                            break;
                    }
                    break;
                case "TYPE_EN_NORMAL": //等同小票打印机
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            tmpWordLength = 1;
                            break;
                        case "SIZE_2HEIGHT":
                            tmpWordLength = 1;
                            break;
                        case "SIZE_2WIDTH":
                            tmpWordLength = 2;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            tmpWordLength = 2;
                            break;
                        default:
                            tmpWordLength = 1;
                            break;
                    }
                    break;
                default: tmpWordLength = 2; //CN_NORMAL
                    break;
            }
            return tmpWordLength;
        }
        /// <summary>
        /// 获取设置该列用的控制字节
        /// </summary>
        /// <param name="pc">PrintCol type cLASS</param>
        /// <returns></returns>
        public byte[] GetControlWord(PrintCol pc, string pcThisText = "", int pdType = 0)
        {
            //===Add config by Print Settings PrintFont
            List<byte> lstTmpFontType = new List<byte>();
            List<byte> lstTmpFont = new List<byte>();
            List<byte> lstTmpFontColor = new List<byte>();
            List<byte> lstReturnAll = new List<byte>();
            // The type prefix is collected in lstTmpFontType and the size bytes in lstTmpFont. An
            // unrecognised font type falls back to the CN normal sequences.
            PrintFont aPFont = pc.ThisFont;
            if (aPFont != null)
            {
                switch (aPFont.FontType)
                {
                    case "TYPE_CN_NORMAL": //: 2 byte each word
                    case "TYPE_CN_MIX":
                        switch (aPFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                lstTmpFont.AddRange(CW_T_CN_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                lstTmpFont.AddRange(CW_T_CN_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                lstTmpFont.AddRange(CW_T_CN_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                lstTmpFont.AddRange(CW_T_CN_NOR_S_2H2W);
                                break;
                            default:
                                lstTmpFont.AddRange(CW_T_CN_NOR_S_NOR);
                                break;
                        }
                        lstTmpFontType.AddRange(CW_TYPE_CN);
                        break;
                    case "TYPE_EN_HEI":
                        switch (aPFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                lstTmpFont.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                lstTmpFont.AddRange(CW_T_EN_HEI_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                lstTmpFont.AddRange(CW_T_EN_HEI_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                lstTmpFont.AddRange(CW_T_EN_HEI_S_2H2W);
                                break;
                            default:
                                lstTmpFont.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                        }
                        lstTmpFontType.AddRange(CW_TYPE_EN);
                        break;
                    case "TYPE_EN_NORMAL":
                        switch (aPFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                lstTmpFont.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                lstTmpFont.AddRange(CW_T_EN_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                lstTmpFont.AddRange(CW_T_EN_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                lstTmpFont.AddRange(CW_T_EN_NOR_S_2H2W);
                                break;
                            default:
                                lstTmpFont.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                        }
                        lstTmpFontType.AddRange(CW_TYPE_EN);
                        break;
                    case "TYPE_BC_NORMAL":
                        switch (aPFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                lstTmpFont.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                lstTmpFont.AddRange(CW_T_BC_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                lstTmpFont.AddRange(CW_T_BC_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                lstTmpFont.AddRange(CW_T_BC_NOR_S_2H2W);
                                break;
                            default:
                                lstTmpFont.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                        }
                        lstTmpFontType.AddRange(CW_TYPE_BC);
                        break;
                    case "TYPE_BC_NUMBER":
                        switch (aPFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                lstTmpFont.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                lstTmpFont.AddRange(CW_T_BC_NUM_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                lstTmpFont.AddRange(CW_T_BC_NUM_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                lstTmpFont.AddRange(CW_T_BC_NUM_S_2H2W);
                                break;
                            default:
                                lstTmpFont.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                        }
                        lstTmpFontType.AddRange(CW_TYPE_BC_NUM);
                        break;
                    default:
                        lstTmpFont.AddRange(CW_T_CN_NOR_S_NOR);
                        lstTmpFontType.AddRange(CW_TYPE_CN);
                        break;
                }
            }
            switch (aPFont.FontColor)
            {
                case "COLOR_BLACK":
                    lstTmpFontColor.AddRange(CW_COLOR_BLACK);
                    break;
                case "COLOR_RED":
                    lstTmpFontColor.AddRange(CW_COLOR_RED);
                    break;
                default:
                    lstTmpFontColor.AddRange(CW_COLOR_BLACK);
                    break;
            }

            // Barcode types emit the size bytes before the type bytes. All other types put the
            // type first: TYPE_EN_NORMAL with SIZE_2WIDTH gives CW_TYPE_EN, then CW_T_EN_NOR_S_2W.
            if (aPFont.FontType == "TYPE_BC_NORMAL" || aPFont.FontType == "TYPE_BC_NUMBER")
            {
                lstReturnAll.AddRange(lstTmpFont.ToArray());
                lstReturnAll.AddRange(lstTmpFontType.ToArray());
            }
            else
            {
                lstReturnAll.AddRange(lstTmpFontType.ToArray());
                lstReturnAll.AddRange(lstTmpFont.ToArray());
            }

            return lstReturnAll.ToArray();
        }
        /// <summary>
        /// 获取当前列能使用的字符长度
        /// </summary>
        /// <param name="Percent">输入比率</param>
        /// <returns></returns>
        public int GetPrintableStringLength(int Percent, PrintCol aPrintCol)
        {
            int tmpCol = 0;
            int tmpWorldLength = 0;
            //1- get Col Width
            tmpCol = GetColLength(Percent);

            //2- get PrintWordLength in One Character
            tmpWorldLength = GetByteLength(aPrintCol);
            // MaxSize 50 gives 20 units, which is 10 CN characters or 20 EN characters. Truncation
            // adds up: 33% gives 13 units, which is 6 CN characters.
            return tmpCol / tmpWorldLength;
        }

        /// <summary>
        /// Returns the column text cut and padded to the column's width, encoded with
        /// Encoding.Default. That encoding is the system ANSI code page on .NET Framework and UTF-8
        /// on .NET Core. Barcode columns and zero-size columns skip the width and alignment logic.
        /// </summary>
        public byte[] GetPrintedString(string SourceStr, PrintCol aPrintCol, int TotalMaxSize, int RemainMaxSize)
        {
            //1- get MaxSize length
            //--Cut tmp string with max length
            //2- fill space with align
            string printMessage = "";
            if (aPrintCol.ThisFont.FontType == "TYPE_BC_NORMAL" || aPrintCol.ThisFont.FontType == "TYPE_BC_NUMBER")
            {
                // Empty text or "0" yields no bytes, which makes the caller clear the column.
                // "12345" becomes 8 spaces then "12345". Longer text keeps only its first 13
                // characters.
                if (SourceStr == "0" || SourceStr == string.Empty)
                {
                    printMessage = "";

                }
                else if (SourceStr.Length < BARCODE_LENGTH)
                {
                    string tmpstr = SourceStr;
                    tmpstr = tmpstr.PadLeft(BARCODE_LENGTH);
                    printMessage = tmpstr;
                }
                else
                {
                    printMessage = SourceStr.Substring(0, BARCODE_LENGTH);
                }
            }
            else if (aPrintCol.MaxSize == 0)
            {
                // MaxSize 0 means no width limit: the text is used unchanged, with no padding.
                printMessage = SourceStr;
            }
            else
            {
                int maxlength = 0;
                int tmpLeftLength = 0;
                int tmpAllLeftLength = 0;
                //1 - Get Printable String Length
                maxlength = GetPrintableStringLength(aPrintCol.MaxSize, aPrintCol);
                //2 - Get Source String Length,if sourceLength > MaxLength,Get Three Types to Print
                int sourceLength = SourceStr.Length;
                printMessage = SourceStr;

                // This changes the column itself, so it stays DISCARD on later calls. It also
                // makes the caller drop the overflow instead of keeping it.
                if (maxlength == 0 && aPrintCol.SizeOver == EnumSizeOverType.CUTSTRING)
                    aPrintCol.SizeOver = EnumSizeOverType.DISCARD;
                if (sourceLength > maxlength)
                {
                    switch (aPrintCol.SizeOver)
                    {
                        case EnumSizeOverType.FULLROW:
                            // FULLROW cuts to the width left after this column. For a 30% first
                            // column, RemainMaxSize is 70, which gives 28 EN characters, so
                            // 40-character text keeps its first 28.
                            tmpLeftLength = GetPrintableStringLength(RemainMaxSize, aPrintCol);
                            tmpAllLeftLength = GetPrintableStringLength(TotalMaxSize, aPrintCol);
                            if (SourceStr.Length > tmpLeftLength)
                            {
                                printMessage = SourceStr.Substring(0, tmpLeftLength);
                            }
                            else
                            {
                                printMessage = SourceStr + CommConst.Space(tmpAllLeftLength, " ");
                            }
                            break;
                        // CUTSTRING and DISCARD cut the same way here. They differ only in the
                        // caller, which keeps the remainder for CUTSTRING and drops it for
                        // DISCARD.
                        case EnumSizeOverType.CUTSTRING:
                            printMessage = SourceStr.Substring(0, maxlength);
                            break;
                        case EnumSizeOverType.DISCARD:
                            printMessage = SourceStr.Substring(0, maxlength);
                            break;
                        default:
                            printMessage = SourceStr;
                            break;
                    }

                }

                //3 -Fill with Align
                int PrintWordLength = GetByteLength(aPrintCol);
                // Padding is (maxlength minus the original length) times the character width. For
                // EN at maxlength 20, "ABC" aligned left gets 17 trailing spaces. For CN at
                // maxlength 10, two characters get 16 spaces, since each character takes 2 units.
                switch (aPrintCol.Align)
                {
                    case EnumAlignType.alignLeft:
                        printMessage = printMessage + CommConst.Space((maxlength - sourceLength) * PrintWordLength, " ");
                        break;
                    case EnumAlignType.alignRight:
                        printMessage = CommConst.Space((maxlength - sourceLength) * PrintWordLength, " ") + printMessage;
                        break;
                    case EnumAlignType.alignMIDDLE:
                        // The padding is halved with integer division. A gap of 17 puts 8 spaces
                        // on each side, so the result is 19 characters, one short of the full
                        // width.
                        string tmpWord = CommConst.Space((maxlength - sourceLength) * PrintWordLength / 2, " ");
                        printMessage = tmpWord + printMessage + tmpWord;
                        break;
                    default:
                        printMessage = printMessage + CommConst.Space((maxlength - sourceLength) * PrintWordLength, " ");
                        break;
                }
            }

            return Encoding.Default.GetBytes(printMessage);
        }
        #endregion
    }
}
