/*
 * Turns a row-and-column print template into raw printer byte streams. Rows live in mPrintRow.
 * FillTemInfo first replaces the text of each variant or command column with a value looked up by
 * name. ProducePrintStringToList then walks the rows and lays out each column through
 * GetPrintedString, by width percentage, font byte width, alignment and overflow rule; it puts the
 * font, size, colour and barcode control bytes from GetControlWord in front and groups the
 * finished rows into chunks. Command columns become fixed control sequences or bytes given in hex,
 * and columns carrying base64 images are rendered by one of two bitmap encoders. Producing output
 * rewrites each column's ThisText and can set a row's IsHideCommandLine, so the fill step must
 * come first and a second run over the same rows can give different bytes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Drawing;
using System.IO;
namespace PrintFormat
{
    public partial class CommPrintInfo : IPrintFormat
    {
        /// <summary>
        /// Rows in print order, each holding its columns. A row whose Ingore flag is set is skipped
        /// both when values are filled and when bytes are produced.
        /// </summary>
        public List<PrintRow> mPrintRow;
        /// <summary>
        /// Set when the template file name contains a fixed marker string; when true,
        /// GetControlWord leaves out the colour command for every column.
        /// </summary>
        private bool isZhongQi;

        /// <summary>
        /// Starts with no rows and loads no template, so rows must be added with AddPrintRow. A
        /// null name throws from Contains out of the constructor.
        /// </summary>
        public CommPrintInfo(string aTempFileName)
        {
            mPrintRow = new List<PrintRow>();
            isZhongQi = aTempFileName.Contains("中崎");
        }

        /// <summary>
        /// Sets the marker flag and then loads the template through LoadTempXml. Any exception is
        /// swallowed, so the object is always built. A null name fails before loading, leaving no
        /// rows and the flag false; a load failure keeps whatever rows were added before it.
        /// </summary>
        public CommPrintInfo(string templateFile, bool isFile, string aTempFileName)
        {
            mPrintRow = new List<PrintRow>();
            try
            {
                isZhongQi = aTempFileName.Contains("中崎");
                this.LoadTempXml(templateFile, isFile);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 向打印格式里增加一行
        /// </summary>
        /// <param name="aNewRow">将要增加的行；</param>        
        public bool AddPrintRow(PrintRow aNewRow)
        {
            // Appends at the end and always reports true.
            this.mPrintRow.Add(aNewRow);
            return true;
        }

        /// <summary>
        /// 向打印格式里的指定位置增加一行    
        /// </summary>
        /// <param name="aNewRow">将要增加的行；</param>
        /// <param name="index">行的序号</param>
        public bool AddPrintRow(PrintRow aNewRow, int index)
        {
            // An index past the end appends instead of throwing, and an index equal to Count also
            // appends, through Insert. A negative index still makes Insert throw
            // ArgumentOutOfRangeException.
            if (index > mPrintRow.Count)
                this.mPrintRow.Add(aNewRow);
            else
                this.mPrintRow.Insert(index, aNewRow);
            return true;
        }

        /// <summary>
        /// 把要打印变量值赋相应的单据格式里面的每一行每一列上；应用每张单据都是根据以赋值后的单据格式打印的
        /// </summary>
        /// <param name="KeyValues">存储要打印变量的值,key为变量名
        /// 如Dictionary&lt;string,string&gt; KeyValues= new Dictionary&lt;string,string&gt;();</param>
        public bool FillTemInfo(Dictionary<string, string> KeyValues)
        {
            // Any exception stops the loop and returns false, leaving the columns handled before
            // the failure already filled.
            try
            {
                //KeyValues:存储要打印的变量值,key为变量名
                PrintRow pr;
                PrintCol prc;

                for (int i = 0; i < mPrintRow.Count; i++)
                {
                    PrintRow aPrintRow = mPrintRow[i];
                    pr = aPrintRow;
                    if (aPrintRow.Ingore)
                        continue;
                    for (int j = 0; j < aPrintRow.ColCount; j++)
                    {
                        PrintCol aPrintCol = aPrintRow.GetCol(j);
                        prc = aPrintCol;
                        // The lookup key is the column text run through ToLower. With the
                        // dictionary's default case-sensitive comparer, the caller's keys must
                        // therefore be lower case: column text "PatName" only matches the key
                        // "patname". A missing key sets the value to an empty string, so no
                        // placeholder text is printed.
                        if (aPrintCol.ColType == EnumColType.colVariant || aPrintCol.ColType == EnumColType.colCommand) //遍历所有对象，如果是变量则根据变量赋值
                            if (KeyValues.ContainsKey(aPrintCol.ThisText.ToLower()))
                                aPrintCol.SetColValue(KeyValues[aPrintCol.ThisText.ToLower()]);
                            else
                                aPrintCol.SetColValue(""); //如果找不到变量，则把此变量替换为空
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取打印内容并存储在List中，以便发送时分行
        /// </summary>
        /// <param name="PrintInfoTypeIDStr">存储的是一个string流水号字符串，标示不同的单据，走不同的代码应对不同的单据 </param>
        /// <returns></returns>
        public List<byte[]> ProducePrintStringToList(string PrintInfoTypeIDStr, int printbrand,int pdType)
        {
            // Each returned array is one chunk of consecutive processed rows, so a sender can pass
            // them on separately. A row is built in aStoredByte and then moved, with its line end,
            // into rowByte, which collects the current chunk.
            List<byte[]> ret = new List<byte[]>();

            List<byte> aStoredByte = new List<byte>();      
            List<byte> rowByte = new List<byte>();
            string msg = string.Empty;
            // Running sum of the MaxSize percentages of the current row's columns; columns are
            // laid out until the sum passes 100.
            int aTotalMaxSize = 0;
            int aRemainMaxSize = 100;
            bool IsThisColNeedNewline = false; //判断此列是否为换行列
            // Counts content that makes a row worth keeping: image arrays, or bytes of trimmed
            // variant text. A row with HideVariantEmptyLine set is kept only when this is above
            // zero.
            int IsVariantExcludeControlWord = 0; //如果所有的变量值都被排除，则向相应的行末尾添加一个换行符
            // Rows processed since the last chunk was emitted, hidden rows included.
            int CountFillVariant = 0;
            // Rows per chunk. The type IDs listed below get 100 and every other ID gets 20.
            // Example: 45 processed rows give one chunk with ID "12", but three chunks of 20, 20
            // and 5 rows with any unlisted ID.
            int Eightenten = 20;
            //这里的对58位热敏、热敏抓取数，80位非热敏的对应的打印项，（打印凭证，解款单，抓药单（中崎）,调价单打印模版，打印记录单打印模版,门办打印抓药单（中崎）不知道在哪设置头部的内容，所以暂时按一张单据的形式打）
            if(PrintInfoTypeIDStr =="12" || PrintInfoTypeIDStr == "52" || PrintInfoTypeIDStr == "92" || PrintInfoTypeIDStr=="119"
                || PrintInfoTypeIDStr == "39" || PrintInfoTypeIDStr == "79" || PrintInfoTypeIDStr == "4" || PrintInfoTypeIDStr == "44"
                || PrintInfoTypeIDStr == "84" ||  PrintInfoTypeIDStr  == "3" || PrintInfoTypeIDStr == "43" || PrintInfoTypeIDStr == "83" || PrintInfoTypeIDStr == "118" || PrintInfoTypeIDStr == "38"
                || PrintInfoTypeIDStr == "78")
            {
                Eightenten = 100;     
            }
            else
            {
                Eightenten = 20;   
            }
            for (int i = 0; i < mPrintRow.Count; i++)
            {
                PrintRow aPrintRow = mPrintRow[i];
                if (aPrintRow.Ingore)
                    continue;
                // Per-row counters and buffers are reset so one row's content cannot keep the next
                // row visible.
                IsVariantExcludeControlWord = 0;
                aStoredByte.Clear();
                aTotalMaxSize = 0;
                for (int j = 0; j < aPrintRow.ColCount; j++)
                {
                    PrintCol aPrintCol = aPrintRow.GetCol(j);
                    // MaxSize is the column width as a percentage of the row. Once the running sum
                    // passes 100 the row stops and later columns are dropped. Example: widths 40,
                    // 40 and 30 print only the first two columns, since 40 + 40 + 30 = 110 > 100.
                    aTotalMaxSize += aPrintCol.MaxSize;
                    aRemainMaxSize = 100 - aTotalMaxSize;
                    if (aTotalMaxSize > 100)
                    {
                        // 该列的宽度溢出到其它列上则停止输入该行的有效字符
                        IsThisColNeedNewline = false;
                        break;
                    }

                    //凡是与变量有关，都必须把前缀和后缀的控制符写上去
                    switch (aPrintCol.ColType)
                    {
                        // Only constant columns produce bytes here. A column of any other type
                        // adds its width to the running sum but emits nothing.
                        case EnumColType.colConst:
                            // FillTemInfo turned the variant and command columns into constants
                            // (SetColValue), so constants are what is printed. A COMMAND_CON
                            // value is sent as a control sequence; any other value is sent as raw
                            // text with no width handling.
                            if (aPrintCol.OriginalColType == EnumColType.colCommand)
                            {
                                string sttttt = "";
                                // The prefix test checks the length before calling Substring, so
                                // text shorter than the prefix is never read past its end.
                                if (aPrintCol.ThisText.Length >= "COMMAND_CON".Length)
                                   sttttt = aPrintCol.ThisText.Substring(0, "COMMAND_CON".Length);
                                if (sttttt == "COMMAND_CON")
                                {
                                    // GetCommand maps the name to control bytes; an unknown
                                    // COMMAND_CON name yields no bytes.
                                    aStoredByte.AddRange(GetCommand(aPrintCol.ThisText));
                                }
                                else
                                {
                                    aStoredByte.AddRange(Encoding.Default.GetBytes(aPrintCol.ThisText));
                                }
                                
                            }
                            else
                            {
                                // Text made of "tupiantupian" followed by base64 marks an image.
                                // The marker alone, exactly 12 characters with no data, falls
                                // through to normal text layout.
                                if (aPrintCol.ThisText.Length > 12)
                                {

                                    // The image data is everything after the 12-character marker.
                                    if (aPrintCol.ThisText.Substring(0, 12) == "tupiantupian")
                                    {
                                        List<byte[]> myPrintByte = new List<byte[]>();
                                        // printbrand 1 selects the encoder that rotates the image
                                        // and sends one record per pixel column. Any other value
                                        // selects the band encoder, which keeps the image's
                                        // orientation.
                                        if (printbrand == 1)
                                        {
                                            myPrintByte = GetPrintInvoicePicData_SPRT(aPrintCol.ThisText.Substring(12));
                                        }
                                        else
                                        {
                                            myPrintByte = GetPrintInvoicePicData(aPrintCol.ThisText.Substring(12));
                                        }
                                        if (myPrintByte.Count > 0)
                                        {
                                            for (int Li = 0; Li < myPrintByte.Count; Li++)
                                            {
                                                aStoredByte.AddRange(myPrintByte[Li]);
                                            }


                                            // Setting the counter to the number of image arrays
                                            // keeps the row even when HideVariantEmptyLine is set.
                                            // A failed decode returns no arrays and leaves the
                                            // counter unchanged.
                                            IsVariantExcludeControlWord = myPrintByte.Count;
                                        }
                                    }
                                    else
                                    {
                                        // Normal text goes through width, alignment and overflow
                                        // layout, which also rewrites the column's ThisText.
                                        ProducePrintStringToListZhengDan(aStoredByte, aTotalMaxSize, aRemainMaxSize, ref IsThisColNeedNewline, ref IsVariantExcludeControlWord, aPrintCol, pdType);
                                    }

                                }
                                else
                                {
                                    ProducePrintStringToListZhengDan(aStoredByte, aTotalMaxSize, aRemainMaxSize, ref IsThisColNeedNewline, ref IsVariantExcludeControlWord, aPrintCol, pdType);
                                }
                            }
                            break;
                    }

                    // A FULLROW column that overflowed ends the row here, and later columns are
                    // skipped.
                    if (IsThisColNeedNewline && aPrintCol.SizeOver == EnumSizeOverType.FULLROW)
                    {
                        // 该列的宽度溢出到其它列上则停止输入该行的有效字符
                        break;
                    }
                }
                // A row is kept when it printed variant content or an image, or when it is not
                // marked to hide empty variant lines. Otherwise all of its bytes are dropped,
                // constants and commands included.
                if (IsVariantExcludeControlWord > 0 || !aPrintRow.HideVariantEmptyLine)
                {
                    rowByte.AddRange(aStoredByte.ToArray());
                }
                else
                {
                    // The flag is set on the row object itself, so it stays set after this call
                    // and suppresses the line end below.
                    aPrintRow.IsHideCommandLine = true;
                }
                // Rows get a line end unless flagged hidden; a row that is flagged hidden but kept
                // still sends its bytes, only without the line end.
                if (!aPrintRow.IsHideCommandLine)
                {
                    rowByte.AddRange(GetLFCR());
                }
                CountFillVariant++;
                // Every Eightenten processed rows, the collected bytes become one chunk. A chunk
                // whose rows were all hidden adds nothing to the result, but the count is still
                // reset.
                if (CountFillVariant == Eightenten)
                {
                    if (rowByte.Count > 0)
                    {
                        ret.Add(rowByte.ToArray());
                        rowByte.Clear();
                    }
                    CountFillVariant = 0;
                }   
            }
            // Flushes the last partial chunk. With no printable rows the result is an empty list.
            if (CountFillVariant != 0)
            {
                if (rowByte.Count > 0)
                {
                    ret.Add(rowByte.ToArray());
                    rowByte.Clear();
                }
            }

            return ret;
        }

        /// <summary>
        /// 把打印列内容转换为行字符串
        /// </summary>
        /// <param name="aPrintCol">打印列的所有信息</param>
        /// <param name="TotalMaxSize">列宽度之和</param>
        /// <param name="RemainMaxSize">剩余列宽度</param>        
        private void ProducePrintStringToListZhengDan(List<byte> PrintColByte, int TotalMaxSize, int RemainMaxSize, ref bool IsThisColNeedNewline, ref int VariantColLen, PrintCol pc, int pdType)
        {
            // Keeps the text as it was before layout, because ThisText is rewritten below and
            // GetControlWord needs the original for the barcode length byte.
            string SourceStr = pc.ThisText;
            // The laid-out text in Encoding.Default, including padding and any CUTSTRINGS line
            // breaks.
            byte[] aByteArray = GetPrintedString(pc.ThisText, pc, TotalMaxSize, RemainMaxSize);
            // Decoded back to a string so its character count can be compared with ThisText's
            // length.
            int LengthOfaByteArray = Encoding.Default.GetString(aByteArray).Length;
            // After layout ThisText keeps only what is left for later. It becomes empty when
            // nothing was printed, or when the printed text is at least as long as the source.
            if (aByteArray.Length == 0)
            {
                pc.ThisText = string.Empty;
            }
            else if (pc.ThisText.Length - LengthOfaByteArray > 0)
            {
                EnumSizeOverType type = pc.SizeOver;
                if (type == EnumSizeOverType.DISCARD || type == EnumSizeOverType.DISCARDS)
                {

                }
                else
                {
                    pc.ThisText = pc.ThisText.Substring(0, pc.ThisText.Length - LengthOfaByteArray);
                    IsThisColNeedNewline = true;
                }
            }
            else
            {
                pc.ThisText = string.Empty;
            }
            // Only columns that began as variants count toward keeping the row. The text is
            // trimmed so padding alone counts as zero: printed "Tom   " adds 3 bytes, and an
            // all-space value adds 0.
            if (pc.OriginalColType == EnumColType.colVariant)
            {
                string LengthOfaString = Encoding.Default.GetString(aByteArray).Trim();
                VariantColLen = VariantColLen + Encoding.Default.GetBytes(LengthOfaString).Length;
            }

            // Barcodes are positioned with an alignment command instead of space padding.
            // Alignment is reset to left after the data so the columns that follow are not
            // shifted.
            if (pc.ThisFont.FontType == "TYPE_BC_NORMAL" || pc.ThisFont.FontType == "TYPE_BC_NUMBER")
            {
                switch (pc.Align)
                {
                    case EnumAlignType.alignLeft:
                        PrintColByte.AddRange(CW_ALIGN_CONTENT_LEFT);
                        break;
                    case EnumAlignType.alignRight:
                        PrintColByte.AddRange(CW_ALIGN_CONTENT_RIGHT);
                        break;
                    case EnumAlignType.alignMIDDLE:
                        PrintColByte.AddRange(CW_CONTENT_CENTERED);
                        break;
                    default:
                        PrintColByte.AddRange(CW_ALIGN_CONTENT_LEFT);
                        break;
                }
                
            }
            // Control bytes go in front of the text bytes, since they set the font, size, colour
            // and mode that the text prints in.
            PrintColByte.AddRange(GetControlWord(pc, SourceStr, pdType)); //根据格式获取控制字和格式符
            PrintColByte.AddRange(aByteArray);

            if (pc.ThisFont.FontType == "TYPE_BC_NORMAL" || pc.ThisFont.FontType == "TYPE_BC_NUMBER")
            {
                PrintColByte.AddRange(CW_ALIGN_CONTENT_LEFT);
            }
        }

        /// <summary>
        /// 根据模版中的正文部分信息获取打印控制字节码
        /// </summary>
        /// <param name="Name"></param>
        /// <returns>返回打印控制字节码</returns>
        public byte[] GetCommand(string Name)
        {
            // Unknown names give an empty array. A name starting with COMMAND_CON_HEX_ is checked
            // after the fixed names and replaces any earlier result with the bytes parsed from its
            // hex part.
            byte[] ret = new byte[0];
            switch (Name)
            {
                case "COMMAND_CON_ENTER":
                    ret = GetLFCR();
                    break;
                case "COMMAND_CON_CUT":
                    ret = GetCutControlWord();
                    break;
                case "COMMAND_CON_HALFCUT":
                    ret = GetHalfCutControlWord();
                    break;
                case "COMMAND_CON_AUTOCUT":
                    ret = GetAutoCutControlWord();
                    break;
                case "COMMAND_CON_KICKOUTDRAWER":
                    ret = GetKickoutDrawer();
                    break;
            }

            if (Name.Length >= "COMMAND_CON_HEX_".Length)
            {
                if (Name.Substring(0, "COMMAND_CON_HEX_".Length) == "COMMAND_CON_HEX_")
                {
                    ret = this.GetCustomerDefineCommand(Name);
                }
            }
            return ret;
        }

        /// <summary>
        /// 读取自定义的Hex指令到byte数组
        /// </summary>
        /// <param name="Name">Hex指令名称</param>
        /// <returns>返回当前Hex指令对应的字节数据</returns>
        public byte[] GetCustomerDefineCommand(string Name)
        {

            List<byte> ret = new List<byte>();

            // Each two hex digits give one byte, read with Convert.ToInt32 in base 16. An odd
            // trailing digit is ignored, and a non-hex pair throws FormatException. Example:
            // "COMMAND_CON_HEX_0A7F1" gives {0x0A, 0x7F}.
            string hexCommand = Name.Substring("COMMAND_CON_HEX_".Length);
            //两位，一个字节
            for (int i = 0; i < hexCommand.Length / 2; i++)
            {
                int rst = Convert.ToInt32(hexCommand.Substring(i * 2, 2), 16);
                ret.Add((byte)rst);
            }

            return ret.ToArray();
        }

       
        /// <summary>
        /// 获取换行回车控制字节，不同的类型打印机，不一样
        /// </summary>        
        /// <returns>换行回车控制字节</returns>
        public byte[] GetLFCR()
        {
            // Returns the field array itself, carriage return then line feed; the callers shown
            // only copy it with AddRange.
            return CW_ENTER;
        }

        /// <summary>
        /// 获取开钱箱控制字符,获取打开钱箱控制字节码
        /// ESC p<0,25,250> ;     25,250 是打开钱箱的频率
        /// </summary>
        /// <returns>返回开钱箱控制字符</returns>
        public byte[] GetKickoutDrawer()
        {
            return CW_Kickout_DRAWER;
        }

        /// <summary>
        /// 获取打印机没设置时的初始控制字符；
        /// 举例：重置，复位；
        /// </summary>
        /// <returns>返回打印机没设置时的初始控制字符；</returns>
        public byte[] GetDefaultControlWord()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// 打印报表时，获取报表格式信息列表
        /// 便于创建报表和单据正文的打印模版格式
        /// </summary>
        /// <returns>报表打印格式的抽象接口</returns>
        public IPrintFormat GetPrintSettings()
        {
            throw new Exception("The method or operation is not implemented.");
        }


        /// <summary>
        /// 获取半切纸控制字节
        /// </summary>       
        /// <returns>返回半切纸控制字节</returns>
        public byte[] GetHalfCutControlWord()
        {
            return CW_HALF_CUT;
        }

        /// <summary>
        /// 获取切纸控制字节
        /// </summary>
        /// <returns>返回切纸控制字节</returns>
        public byte[] GetCutControlWord()
        {
            return CW_CUTNEW;
        }

        /// <summary>
        /// 获得填充字符（一般是空格，有特殊字符串处理格式的可以在这里进行重载）
        /// </summary>
        /// <returns>返回空格</returns>
        public byte[] GetFilledWord()
        {
            // A single space byte.
            return new byte[] { (byte)' ' };
        }

        /// <summary>
        /// 获取自动切纸控制字符
        /// </summary>
        /// <returns>返回自动切纸控制字符</returns>
        public byte[] GetAutoCutControlWord()
        {
            return CW_Auto_CUT;
        }


        /// <summary>
        /// 获取列列在打印行中所占的宽度（单位：字节数）
        /// </summary>
        /// <param name="Percent">该列在行中所占的比例(整数，如30，表示打印行中的30%的长度用来打印该列的文字)</param>
        /// <returns>返回列在打印行中所占的宽度（单位：字节数）</returns>
        public int GetColLength(int Percent)
        {
            // Integer arithmetic on a fixed 40-byte row: 30 percent gives 30 * 40 / 100 = 12
            // bytes, 33 percent gives 13, and anything under 3 percent gives 0.
            return (Percent * this.GetRowLength() / 100);
        }

        /// <summary>
        /// 获取该打印设备行打印宽度（单位：字节数）
        /// </summary>
        /// <returns>返回该打印设备行打印宽度（单位：字节数）</returns>
        public int GetRowLength()
        {
            return 40; //每行无格式打印字符串数为40
        }

        /// <summary>
        /// 获取一个打印字符的字节数，即之前控制字符的长度
        /// </summary>
        /// <param name="aPrintCol">打印列对象</param>
        /// <returns>返回每个字符的字符长度(字节数）</returns>
        public int GetWordLength(PrintCol aPrintCol)
        {
            // Gives the same result as GetByteLength.
            return GetByteLength(aPrintCol);
        }

        /// <summary>
        /// 获取一个打印字符的字节数，即之前控制字符的长度
        /// </summary>
        /// <param name="aPrintCol">打印列对象</param>
        /// <returns>返回每个字符的字符长度(字节数）</returns>
        public int GetByteLength(PrintCol aPrintCol)
        {
            // Bytes per printed character. CN types take 2, or 4 at double width. EN types take 1,
            // or 2 at double width. Double height alone changes nothing. Any other font type,
            // barcodes included, counts as 2, and unknown sizes fall back to the normal width.
            int returnlength = 1;
            switch (aPrintCol.ThisFont.FontType)
            {
                case "TYPE_CN_NORMAL": //适合汉字
                case "TYPE_CN_MIX": //适合汉字
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            returnlength = 2;
                            break;
                        case "SIZE_2HEIGHT":
                            returnlength = 2;
                            break;
                        case "SIZE_2WIDTH":
                            returnlength = 4;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            returnlength = 4;
                            break;
                        default:
                            returnlength = 2;
                            break;
                    }
                    break;
                case "TYPE_EN_HEI":
                    switch(aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            returnlength = 1;
                            break;
                        case "SIZE_2HEIGHT":
                            returnlength = 1;
                            break;
                        case "SIZE_2WIDTH":
                            returnlength = 2;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            returnlength = 2;
                            break;
                        default:
                            returnlength = 1;
                            break;
                    }
                    break;
                case "TYPE_EN_NORMAL": //适合字母
                    switch (aPrintCol.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            returnlength = 1;
                            break;
                        case "SIZE_2HEIGHT":
                            returnlength = 1;
                            break;
                        case "SIZE_2WIDTH":
                            returnlength = 2;
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            returnlength = 2;
                            break;
                        default:
                            returnlength = 1;
                            break;
                    }
                    break;
                default:
                    returnlength = 2;
                    break;
            }
            return returnlength;
        }

        /// <summary>
        /// 获取打印列对应的控制字节        
        /// </summary>
        /// <param name="pc">打印列对象</param>
        /// <returns>返回打印列对应的控制字节</returns>
        public byte[] GetControlWord(PrintCol pc, string pcThisText = "", int pdType = 0)
        {
            // TypeString collects size commands, TypeBarcode the character or barcode mode
            // command, and TypeColor the colour command. They are joined in an order chosen by the
            // font type below. Without a font the result is empty.
            List<byte> TypeString = new List<byte>();
            List<byte> TypeBarcode = new List<byte>();
            List<byte> TypeColor = new List<byte>();
            List<byte> ReConByte = new List<byte>();
            PrintFont aPrintFont = pc.ThisFont;
            if (aPrintFont != null)
            {

                switch (aPrintFont.FontType)
                {
                    case "TYPE_CN_NORMAL": //适合汉字
                    case "TYPE_CN_MIX": //适合汉字
                        // CN fonts send both a CN and an EN size command, so mixed text prints at
                        // one size; unknown sizes fall back to normal.
                        switch (aPrintFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                TypeString.AddRange(CW_T_CN_NOR_S_NOR);
                                TypeString.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                TypeString.AddRange(CW_T_CN_NOR_S_2H);
                                TypeString.AddRange(CW_T_EN_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                TypeString.AddRange(CW_T_CN_NOR_S_2W);
                                TypeString.AddRange(CW_T_EN_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                TypeString.AddRange(CW_T_CN_NOR_S_2H2W);
                                TypeString.AddRange(CW_T_EN_NOR_S_2H2W);
                                break;
                            default:
                                TypeString.AddRange(CW_T_CN_NOR_S_NOR);
                                TypeString.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                        }
                        TypeBarcode.AddRange(CW_TYPE_CN); //设置汉字模式
                        break;
                    case "TYPE_EN_HEI": //适合字母
                        switch (aPrintFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                TypeString.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                TypeString.AddRange(CW_T_EN_HEI_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                TypeString.AddRange(CW_T_EN_HEI_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                TypeString.AddRange(CW_T_EN_HEI_S_2H2W);
                                break;
                            default:
                                TypeString.AddRange(CW_T_EN_HEI_S_NOR);
                                break;
                        }
                        TypeBarcode.AddRange(CW_TYPE_EN);
                        break;
                    // Sends the same pair of size commands as the CN types but selects the EN
                    // mode.
                    case "TYPE_EN_NORMAL": //适合字母
                        switch (aPrintFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                TypeString.AddRange(CW_T_CN_NOR_S_NOR);
                                TypeString.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                TypeString.AddRange(CW_T_CN_NOR_S_2H);
                                TypeString.AddRange(CW_T_EN_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                TypeString.AddRange(CW_T_CN_NOR_S_2W);
                                TypeString.AddRange(CW_T_EN_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                TypeString.AddRange(CW_T_CN_NOR_S_2H2W);
                                TypeString.AddRange(CW_T_EN_NOR_S_2H2W);
                                break;
                            default:
                                TypeString.AddRange(CW_T_CN_NOR_S_NOR);
                                TypeString.AddRange(CW_T_EN_NOR_S_NOR);
                                break;
                        }
                        TypeBarcode.AddRange(CW_TYPE_EN);
                        break;
                    case "TYPE_BC_NORMAL": //条码123
                        switch (aPrintFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                TypeString.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                TypeString.AddRange(CW_T_BC_NOR_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                TypeString.AddRange(CW_T_BC_NOR_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                TypeString.AddRange(CW_T_BC_NOR_S_2H2W);
                                break;
                            default:
                                TypeString.AddRange(CW_T_BC_NOR_S_NOR);
                                break;
                        }
                        // The barcode template is cloned so writing the length byte leaves the
                        // shared field unchanged for later columns. Index 6 gets CommConst.length
                        // of the original text plus 2, keeping the low byte on little-endian
                        // machines: 12 gives 14, and 300 gives 302, truncated to 46.
                        byte[] temp_Did = (byte[])CW_TYPE_BC.Clone();
                        temp_Did[6] = System.BitConverter.GetBytes((CommConst.length(pcThisText) + 2))[0];
                        TypeBarcode.AddRange(temp_Did); //设置打印条码的格式
                        break;
                    case "TYPE_BC_NUMBER": //条码
                        switch (aPrintFont.FontSize)
                        {
                            case "SIZE_NORMAL":
                                TypeString.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                            case "SIZE_2HEIGHT":
                                TypeString.AddRange(CW_T_BC_NUM_S_2H);
                                break;
                            case "SIZE_2WIDTH":
                                TypeString.AddRange(CW_T_BC_NUM_S_2W);
                                break;
                            case "SIZE_2HEIGHT_2WIDTH":
                                TypeString.AddRange(CW_T_BC_NUM_S_2H2W);
                                break;
                            default:
                                TypeString.AddRange(CW_T_BC_NUM_S_NOR);
                                break;
                        }
      
                        byte[] temp_Did1 = (byte[])CW_TYPE_BC_NUM.Clone();
                        temp_Did1[6] = System.BitConverter.GetBytes((CommConst.length(pcThisText) + 2))[0];
                        TypeBarcode.AddRange(temp_Did1); //设置打印条码的格式
                        break;
                    default:
                        // Unknown font types print as normal-size CN.
                        TypeString.AddRange(CW_T_CN_NOR_S_NOR);
                        TypeBarcode.AddRange(CW_TYPE_CN);
                        break;
                }

                // Colour commands are built only for pdType 0 and 1; any other pdType gets none.
                switch (pdType)
                {
                    case 0:
                    case 1:
                        switch (aPrintFont.FontColor)
                        {
                            case "COLOR_BLACK":
                                TypeColor.AddRange(CW_COLOR_BLACK);
                                break;
                            case "COLOR_RED":
                                TypeColor.AddRange(CW_COLOR_RED);
                                break;
                            default:
                                TypeColor.AddRange(CW_COLOR_BLACK);
                                break;
                        }
                        break;
                }
               

                // For barcodes the mode command comes last, after colour and size, so the barcode
                // data appended next follows it directly. For text the mode command comes before
                // the size commands.
                if (aPrintFont.FontType == "TYPE_BC_NORMAL" || aPrintFont.FontType == "TYPE_BC_NUMBER")
                {
                    // Colour is left out entirely for templates whose file name carries the
                    // marker.
                    if (!isZhongQi)
                        ReConByte.AddRange(TypeColor.ToArray());
                    ReConByte.AddRange(TypeString.ToArray());
                    ReConByte.AddRange(TypeBarcode.ToArray());
                }
                else
                {
                    if (!isZhongQi)
                        ReConByte.AddRange(TypeColor.ToArray());

                    ReConByte.AddRange(TypeBarcode.ToArray());
                    ReConByte.AddRange(TypeString.ToArray());
                }
            }
            return ReConByte.ToArray(); //由字体类型和字体大小抽象出来的控制字节
        }

        /// <summary>
        /// 获取该列是根据列的宽度获取可打印bytes的长度
        /// </summary>
        /// <param name="Percent">单位：百分百，如GetPrintableStringLength(30,"PrintableString");即要求获取宽度占30%的打印列PrintableString的长度</param>
        /// <param name="aPrintCol">printCol对象</param>
        /// <returns>返回打印列的实际长度（实际打印长度，单位：字节数）</returns>
        public int GetPrintableStringLength(int Percent, PrintCol aPrintCol)
        {
            // Characters that fit: column bytes divided by bytes per character. Example: MaxSize
            // 30 with a CN double-width font gives 12 / 4 = 3. GetByteLength never returns 0, so
            // the division is always defined.
            int ColLength = 0;
            int PrintableStrLength = 0;
            ColLength = GetColLength(Percent);
            PrintableStrLength = GetByteLength(aPrintCol);
            return (ColLength / PrintableStrLength); //实际打印长度
        }

        /// <summary>
        /// 确定打印列的实际输出字符串，可打印字符少就取原字符串，
        /// 多则取可打印字符串，以及完成根据对齐方式，补充空格等需求；
        /// 返回Encoding.Default.GetBytes(str)可以打印的字符串，除了根据列的宽度补上的空格以外，可以无任何
        /// 在此函数之后不会管可打印字符串了，发到打印机的直接是返回的这个完整byte信息，是可以直接打印的字符串
        /// 而还有其它代码可能会继续处理没有被输出到行的字符串，以便发第二行；因此不要在此函数修改原字符串，原字符串后面的代码可能会根据原字符串处理   
        /// </summary>
        /// <param name="SourceStr">获取要打印列的文本</param>
        /// <param name="aPrintCol">打印列的结构</param>
        /// <param name="TotalMaxSize">总的列宽度</param>
        /// <param name="RemainMaxSize">列剩余宽度</param>
        /// <returns>返回可打印的字符串，除了根据列的宽度补上的空格以外，可以无任何；</returns>
        public byte[] GetPrintedString(string SourceStr, PrintCol aPrintCol, int TotalMaxSize, int RemainMaxSize)
        {
            // Starts empty, so a barcode column whose text is "0" or empty prints nothing, and the
            // caller then clears its ThisText.
            string aString = "";

            if (aPrintCol.ThisFont.FontType == "TYPE_BC_NORMAL" || aPrintCol.ThisFont.FontType == "TYPE_BC_NUMBER")
            {
                if (SourceStr == "0" || SourceStr == string.Empty)
                {
                    //nothing do;
                }
                else
                {
                    aString = SourceStr;
                }
            }
            else
            {
                // MaxSize 0 means no width limit: the text is printed as it is, without padding.
                if (aPrintCol.MaxSize == 0)
                {
                    aString = SourceStr;
                }
                else
                {
                    int ColPrintableStrLen = GetPrintableStringLength(aPrintCol.MaxSize, aPrintCol); //填充的值是1个字节。当填充为汉字时，这个值需要调整，减1


                    //偶数字符偏移补齐
                    if (CommConst.length(SourceStr) % 2 != 0)
                    {
                        // A right-aligned text gets its extra space on the left so it stays
                        // against the right edge; every other alignment pads on the right.
                        switch (aPrintCol.Align)
                        {
                            case EnumAlignType.alignLeft:
                                SourceStr = SourceStr + " ";
                                break;
                            case EnumAlignType.alignRight:
                                SourceStr = " " + SourceStr;
                                break;
                            case EnumAlignType.alignMIDDLE:
                                SourceStr = SourceStr + " ";
                                break;
                            default:
                                SourceStr = SourceStr + " ";
                                break;
                        }
                    }

                    // A zero-width column would make the CUTSTRINGS piece count divide by zero, so
                    // the cutting modes are switched to DISCARD here. The change is written to the
                    // column and persists.
                    if (ColPrintableStrLen == 0)
                        if (aPrintCol.SizeOver == EnumSizeOverType.CUTSTRING || aPrintCol.SizeOver == EnumSizeOverType.CUTSTRINGS)
                            aPrintCol.SizeOver = EnumSizeOverType.DISCARD;

                    //得到当前列中字符对应的可打印长度（当前行对应的列）
                    int byteWeight = GetByteLength(aPrintCol);
                    // sub scales the padding: byteWeight 1 halves to 0 and so falls back to 2,
                    // byteWeight 2 gives 1, and byteWeight 4 gives 2.
                    int sub = byteWeight / 2 > 0 ? byteWeight / 2 : 2;
                    string TempReturnStr = "";
                    int stringCount = 0;
                    switch (aPrintCol.SizeOver)
                    {
                        case EnumSizeOverType.CUTSTRINGS:
                            // The piece count is the length divided by twice the character count,
                            // rounded up. Example: length 25 with 6 characters per line gives 25 /
                            // 12 = 2 remainder 1, so 3 pieces.
                            int NUM = (CommConst.length(SourceStr) % (ColPrintableStrLen * 2)) == 0 ? (CommConst.length(SourceStr) / (ColPrintableStrLen * 2)) : (CommConst.length(SourceStr) / (ColPrintableStrLen * 2) + 1);
                            aString = "";
                            //截取字符串
                            for (int intCount = 0; intCount < NUM; intCount++)
                            {
                                // Each piece starts at its index times twice the character count,
                                // in the units bSubstring uses. getRetStrLen measures the piece
                                // and evens out its non-hanzi part before it is padded to the
                                // column width.
                                TempReturnStr = bSubstringClass.bSubstring(SourceStr, intCount * (ColPrintableStrLen * 2), ColPrintableStrLen * 2);
                                TempReturnStr = getRetStrLen(TempReturnStr, out stringCount);
                                aString += formatStringMethod(TempReturnStr, aPrintCol, ColPrintableStrLen, stringCount, byteWeight, sub);
                                // Pieces are joined with CR LF, with none after the last; the
                                // row's own line end is added by ProducePrintStringToList.
                                if (intCount < (NUM - 1))
                                {
                                    aString += "\r\n";
                                }
                            }
                            break;
                        case EnumSizeOverType.DISCARDS:
                            // Only the first piece is printed, and the rest is dropped from this
                            // line.
                            TempReturnStr = bSubstringClass.bSubstring(SourceStr, 0, ColPrintableStrLen * 2);//截取字符
                            TempReturnStr = getRetStrLen(TempReturnStr, out stringCount);
                            aString = formatStringMethod(TempReturnStr, aPrintCol, ColPrintableStrLen, stringCount, byteWeight, sub);
                            break;
                        default:
                            // Every other mode, DISCARD included, pads the whole text without
                            // cutting it. Its length in characters is taken as half of
                            // CommConst.length.
                            aString = formatStringMethod(SourceStr, aPrintCol, ColPrintableStrLen, CommConst.length(SourceStr) / 2, byteWeight, sub);
                            break;
                    }
                }
            }
            return Encoding.Default.GetBytes(aString);
        }

        /// <summary>
        /// Counts character slots: each hanzi counts 1, and every two other units count 1, rounded
        /// up. An odd number of other units gets a trailing space. Example: if CommConst.length
        /// gives 5 for a string with one hanzi, there are 3 other units, the count is 1 + 2 = 3,
        /// and a space is appended.
        /// </summary>
        private string getRetStrLen(string retStr, out int retStrCount)
        {
            retStrCount = 0;
            int ChineseNum = 0;
            int EngNum = 0;
            ChineseNum = CommConst.GetHanziNumFromString(retStr);
            EngNum = CommConst.length(retStr) - ChineseNum * 2;
            int EngHalf = (EngNum % 2 == 0) ? (EngNum / 2) : ((EngNum / 2) + 1);
            retStrCount = ChineseNum + EngHalf;

            if (EngNum % 2 != 0)
            {
                retStr = retStr + " ";
            }

            return retStr;
        }

        /// <summary>
        /// Pads to the column width with (ColPrintableStrLen − StringLength) * byteWeight / sub
        /// spaces; centred text puts half of that on each side. Example: an EN normal column of 12
        /// characters holding 5 gets (7 * 1) / 2 = 3 spaces, and a CN normal column of 6 holding 4
        /// gets (2 * 2) / 1 = 4.
        /// </summary>
        private string formatStringMethod(string SourceStr, PrintCol aPrintCol, int ColPrintableStrLen, int StringLength, int byteWeight, int sub)
        {
            string ReturnStr;
            switch (aPrintCol.Align)
            {
                case EnumAlignType.alignLeft:
                    ReturnStr = SourceStr + CommConst.Space(((ColPrintableStrLen - StringLength) * byteWeight / sub), " ");
                    break;
                case EnumAlignType.alignRight:
                    ReturnStr = CommConst.Space(((ColPrintableStrLen - StringLength) * byteWeight / sub), " ") + SourceStr;
                    break;
                case EnumAlignType.alignMIDDLE:
                    String SpaceString = CommConst.Space(((ColPrintableStrLen - StringLength) * byteWeight / 2 / sub), " ");
                    ReturnStr = SpaceString + SourceStr + SpaceString;
                    break;
                default:
                    ReturnStr = SourceStr + CommConst.Space(((ColPrintableStrLen - StringLength) * byteWeight / sub), " ");
                    break;
            }

            return ReturnStr;
        }



        /// <summary>
        /// Decodes a base64 image and sends it rotated, one record per pixel column of the rotated
        /// image. Bad base64 or unreadable image data returns an empty list, which the caller
        /// treats as no image.
        /// </summary>
        public List<byte[]> GetPrintInvoicePicData_SPRT(string PrintinvoiceValues)
        {

            List<byte[]> myByteLi = new List<byte[]>();
            Bitmap btmp = null;

            try
            {

                byte[] picbyte = Convert.FromBase64String(PrintinvoiceValues);

                MemoryStream mm = new MemoryStream(picbyte);

                mm.Position = 0;
                Image backImg = Image.FromStream(mm);
                btmp = new Bitmap(backImg);
                // The stream can be closed only now: the image may read it until the Bitmap copy
                // is built, and the copy is used from this point on.
                mm.Close();

            }
            catch (Exception ex)
            {
                return myByteLi;
            }

            if (btmp != null)
            {
                byte[] printstart = { 0x1b, 0x33, 0x00 };
                myByteLi.Add(printstart);

                Bitmap bitMap;

                // Mode 5 rotates by 90 degrees and mirrors horizontally, so each column yy of the
                // result becomes one record.
                BitmapFlip(btmp, 5, out bitMap);


                Color pixelColor;

                byte[] printCommand = { 0x15,0x01 };
                // Each iteration builds one record: a 0x16 byte, a length byte, then three bytes
                // per 24-dot band.
                for (int yy = 0; yy < bitMap.Width; yy++)
                {
                    List<byte> temli = new List<byte>();
                    temli.Add((byte)0x16);


                    // The length byte is three bytes per band, with Height / 24 + 1 bands.
                    // Example: Height 100 gives 5 bands and 15. A height that is a multiple of 24
                    // adds a final all-zero band, and heights of 2040 and up wrap in the byte
                    // cast.
                    temli.Add((byte)((bitMap.Height / 24 + 1) * 3));


                    for (int x = 0; x < (bitMap.Height / 24 + 1); x++)
                    {
                        byte[] dataArray = new byte[3];
                        for (int y = 0; y < 24; y++)
                        {
                            if (x * 24 + y < bitMap.Height)
                            {
                                pixelColor = bitMap.GetPixel(yy, x * 24 + y);

                                // Only the red channel is tested: a pixel prints when R is 0,
                                // whatever its other channels. Bit 7 of each byte is the top dot
                                // of its 8-dot group.
                                if (pixelColor.R == 0)
                                {
                                    dataArray[y / 8] = (byte)(dataArray[y / 8] + (0x80 >> (y % 8)));

                                }
                            }
                        }
                  

                        temli.Add(dataArray[0]);
                        temli.Add(dataArray[1]);
                        temli.Add(dataArray[2]);
                    }
                    // The same printCommand array is added in front of every record.
                    myByteLi.Add(printCommand);
                    myByteLi.Add(temli.ToArray());


                }

                // The image ends with the bytes named printstop, and alignment is then reset to
                // left.
                byte[] printstop = { 0x1b, 0x32 , 0x00};


                myByteLi.Add(printstop);
               
                byte[] printToLeft_Byte = CW_ALIGN_CONTENT_LEFT;
                myByteLi.Add(printToLeft_Byte);
            }

            return myByteLi;
        }

        /// <summary>
        /// 获取打印图片的数据
        /// </summary>
        /// <param name="PrintinvoiceValues">图片的base64数据</param>
        /// <returns>返回打印数据</returns>
        public List<byte[]> GetPrintInvoicePicData(string PrintinvoiceValues)
        {
            // Uses the same decoding and failure rule as the SPRT variant, but without rotation:
            // the image is sent band by band in its own orientation, each band centred.
            List<byte[]> myByteLi = new List<byte[]>();

            Bitmap btmp = null;

            try
            {
                byte[] picbyte = Convert.FromBase64String(PrintinvoiceValues);

                MemoryStream mm = new MemoryStream(picbyte);

                mm.Position = 0;
                Image backImg = Image.FromStream(mm);
                btmp = new Bitmap(backImg);
                mm.Close();

            }
            catch (Exception ex)
            {
                return myByteLi;
            }

            if (btmp != null)
            {
                byte[] printstart = { 0x1b, 0x33, 0x00 };
                myByteLi.Add(printstart);


                Color pixelColor;

                // Header bytes carrying the image width in pixels as two bytes, low then high: a
                // width of 300 gives 44 and 1.
                byte[] printCommand = { 0x1b, 0x2a, 0x00, 0x00, 0x00 };
                printCommand[2] = 33;
                printCommand[3] = ((byte)(btmp.Width % 256));
                printCommand[4] = ((byte)(btmp.Width / 256));

                // One pass per 24-row band, with Height / 24 + 1 bands as in the SPRT variant.
                // Each band is centred and headed, then gets three bytes per pixel column and a
                // line feed.
                for (int x = 0; x < (btmp.Height / 24 + 1); x++)
                {
                    myByteLi.Add(CW_CONTENT_CENTERED);

                    myByteLi.Add(printCommand);
                    for (int yy = 0; yy < btmp.Width; yy++)
                    {
                        byte[] dataArray = new byte[3];
                        for (int y = 0; y < 24; y++)
                        {
                            if (x * 24 + y < btmp.Height)
                            {
                                pixelColor = btmp.GetPixel((yy), x * 24 + y);

                                if (pixelColor.R == 0)
                                {
                                    dataArray[y / 8] = (byte)(dataArray[y / 8] + (0x80 >> (y % 8)));

                                }
                            }
                        }


                        myByteLi.Add(dataArray);
                    }
                    // The newline is encoded with gb18030, which gives a single line feed byte.
                    byte[] temdat = System.Text.Encoding.GetEncoding("gb18030").GetBytes("\n");
                    myByteLi.Add(temdat);

                }

                // An extra line feed follows the last band, then printstop and left alignment, as
                // in the SPRT variant.
                byte[] tending = System.Text.Encoding.GetEncoding("gb18030").GetBytes("\n");
                myByteLi.Add(tending);
                byte[] printstop = { 0x1b, 0x32, 0x00 };
                myByteLi.Add(printstop);
                byte[] printToLeft_Byte = CW_ALIGN_CONTENT_LEFT;
                myByteLi.Add(printToLeft_Byte);
            }

            return myByteLi;

        }
        /// <summary>  
        /// 翻转24bit位图  
        /// </summary>  
        /// <param name="btSource">原图</param>  
        /// <param name="iFlip">翻转模式<para>0—翻转180</para>  
        /// <para>1—翻转90</para>  
        /// <para>2—翻转180</para>  
        /// <para>3—翻转270</para>  
        /// <para>4—横向翻转</para>  
        /// <para>5—横向翻转并翻转90</para>  
        /// <para>6—横向翻转并翻转180</para>  
        /// <para>7—横向翻转并翻转270</para></param>  
        /// <param name="btDes">新图</param>  
        private void BitmapFlip(System.Drawing.Bitmap btSource, int iFlip, out System.Drawing.Bitmap btDes)
        {
            // Works on a clone, so the source bitmap is left untouched. An iFlip outside 0 to 7
            // returns the plain copy, and modes 0 and 2 give the same 180-degree turn.
            btDes = (System.Drawing.Bitmap)btSource.Clone();
            switch (iFlip)
            {
                case 0:
                    btDes.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
                case 1:
                    btDes.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    break;
                case 2:
                    btDes.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
                case 3:
                    btDes.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    break;
                case 4:
                    //仅水平翻转  
                    btDes.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    break;
                case 5:
                    //水平翻转之后再向右翻转90  
                    btDes.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipX);
                    break;
                case 6:
                    //水平翻转之后再向右翻转180  
                    btDes.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    break;
                case 7:
                    //水平翻转之后再向右翻转270  
                    btDes.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);
                    break;
            }
        }

        #region 打印时要用到的固定(没办法从配置文件中读出的)控制字符

        //每行的字符数
        private int BARCODE_LENGTH = 30;

        //条码类型
        private int BARCODE_TYPE = 0x45;


        //半切纸
        private byte[] CW_HALF_CUT = new byte[] { 0x1b, 109 };

        //切纸
        private byte[] CW_CUT = new byte[] { 0x1b, 105 };

        //切纸
        private byte[] CW_CUTNEW = new byte[] { 0x1d, 0x56, 1 };

        //自动切纸
        private byte[] CW_Auto_CUT = new byte[] { 0x1d, 0x56, 0x42, 0x00 };

        //开钱箱
        private byte[] CW_Kickout_DRAWER = new byte[] { 0x1B, 0x70, 0x00, 0x19, 0xFA };

        //回车
        private byte[] CW_ENTER = new byte[] { (byte)'\r', (byte)'\n' };

        //汉字模式
        private byte[] CW_TYPE_CN = new byte[] { 0x1C, 0x26 };

        //字母模式
        private byte[] CW_TYPE_EN = new byte[] { 0x1C, 0x2e };

        //条码模式
        private byte[] CW_TYPE_BC = new byte[] { 0x1d, 0x48, 0x00, 0x1d, 0x6b, 0x49, 0x11, 0x7b, 0x42};

        //条码数字模式
        private byte[] CW_TYPE_BC_NUM = new byte[] { 0x1d, 0x48, 0x02, 0x1d, 0x6b, 0x49, 0x11, 0x7b, 0x42};

        //汉字字符模式
        //大小01
        private byte[] CW_T_CN_NOR_S_NOR = new byte[] { 0x1c, 0x21, 0x00 };
        /// <summary>
        /// The same command with a different last byte for each size; GetControlWord picks one by
        /// FontSize.
        /// </summary>
        private byte[] CW_T_CN_NOR_S_2H = new byte[] { 0x1c, 0x21, 0x08 };
        private byte[] CW_T_CN_NOR_S_2W = new byte[] { 0x1c, 0x21, 0x04 };
        private byte[] CW_T_CN_NOR_S_2H2W = new byte[] { 0x1c, 0x21, 0x0C };

        //字母控制字符
        private byte[] CW_T_EN_NOR_S_NOR = new byte[] { 0x1b, 0x21, 0x00 };
        /// <summary>
        /// Sent together with the matching CN size command for CN and EN_NORMAL fonts.
        /// </summary>
        private byte[] CW_T_EN_NOR_S_2H = new byte[] { 0x1b, 0x21, 0x10 };
        private byte[] CW_T_EN_NOR_S_2W = new byte[] { 0x1b, 0x21, 0x20 };
        private byte[] CW_T_EN_NOR_S_2H2W = new byte[] { 0x1b, 0x21, 0x30 };

        /// <summary>
        /// Used only for TYPE_EN_HEI fonts, which get no CN size command.
        /// </summary>
        private byte[] CW_T_EN_HEI_S_NOR = new byte[] { 0x1b, 0x21, 0x08 };
        private byte[] CW_T_EN_HEI_S_2H = new byte[] { 0x1b, 0x21, 0x18 };
        private byte[] CW_T_EN_HEI_S_2W = new byte[] { 0x1b, 0x21, 0x28 };
        private byte[] CW_T_EN_HEI_S_2H2W = new byte[] { 0x1b, 0x21, 0x38 };

        //条码控制字符
        //大小02
        private byte[] CW_T_BC_NOR_S_NOR = new byte[] { 0x1d, 0x68, 0x32, 0x1d, 0x77, 0x01 };
        /// <summary>
        /// Chosen by FontSize for TYPE_BC_NORMAL and sent before the barcode mode bytes.
        /// </summary>
        private byte[] CW_T_BC_NOR_S_2H = new byte[] { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NOR_S_2W = new byte[] { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x03 };
        private byte[] CW_T_BC_NOR_S_2H2W = new byte[] { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x02 };


        //条码数字
        private byte[] CW_T_BC_NUM_S_NOR = new byte[] { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NUM_S_2H = new byte[] { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x01 };
        private byte[] CW_T_BC_NUM_S_2W = new byte[] { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x03 };
        private byte[] CW_T_BC_NUM_S_2H2W = new byte[] { 0x1d, 0x68, 0x64, 0x1d, 0x77, 0x02 };

        /// <summary>
        /// Sent only for pdType 0 or 1, and never for templates whose file name carries the marker.
        /// </summary>
        private byte[] CW_COLOR_BLACK = new byte[] {0x1b,0x72,0x00};
        private byte[] CW_COLOR_RED = new byte[] {0x1b,0x72,0x01};

        //对齐方式
        private byte[] CW_ALIGN_CONTENT_RIGHT = new byte[] { 0x1b, 0x61, 0x02 };//右对齐
        /// <summary>
        /// Used to position barcodes and image bands; left alignment is restored after each barcode
        /// and each image.
        /// </summary>
        private byte[] CW_CONTENT_CENTERED = new byte[] { 0x1b, 0x61, 0x01 };//居中
        private byte[] CW_ALIGN_CONTENT_LEFT = new byte[] { 0x1b, 0x61, 0x00 }; //左对齐

        #endregion
    }


}
