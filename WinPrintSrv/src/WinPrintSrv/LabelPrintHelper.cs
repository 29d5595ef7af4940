/*
 * Builds raw label-printer command streams for kitchen dish labels, one label per dish unit. Each
 * public builder first counts the total labels so that each label can carry an "n/total" sequence.
 * It then emits, for every label, a setup block, the label text and a print command. Each command
 * string is encoded as gb2312 and appended as its own byte[] element. GetSprt5837 and GetJb5837
 * place fixed fields at fixed coordinates. The three 4030 builders read the label size from a
 * template (getLableSize) and fill that template per label through GetTemplateSetPrintData, which
 * turns each template row into TEXT lines via PrintDataAdd. aKeyValues is shared and changed as
 * labels are built: dish properties, pagesum and infocreatedate are written back into it.
 */
using PrintFormat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using PelvaVia.Catering.Commons;
using System.Windows.Forms;
namespace WinPrintSrv
{
    /// <summary>
    /// Stateless static builders. Every public builder returns a list in which each element is one
    /// complete command line (or, in GetXprinter4030, one whole label) in the order it was
    /// produced.
    /// </summary>
    public class LabelPrintHelper
    {

        /// <summary>
        /// 获取票版打印数据
        /// </summary>
        /// <param name="aListData"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static List<byte[]> GetSprt5837(List<PrintDishesData> aListData, Dictionary<string, string> aKeyValues)
        {
            // Fixed-layout builder: header, dish name, taste/remark, price and hotel line at set
            // rows, with no template. The keys tableno, tablename, targettableno, infocreatedate,
            // hoteltel and hotelname must all exist in aKeyValues, or the indexer throws
            // KeyNotFoundException.
            List<byte[]> printData = new List<byte[]>();
            string headtable = "";
            // Header choice: with a table number, the header is "桌:" plus the table name, or the
            // table number when the name is empty, cut by GetString to 5 width units. Example:
            // tablename "大厅A12" becomes "桌:大厅A". Without a table number, targettableno is prefixed
            // instead.
            if (aKeyValues["tableno"] != null && !aKeyValues["tableno"].Equals(""))
            {
                if (aKeyValues["tablename"] != null && !aKeyValues["tablename"].Equals(""))
                {
                    headtable = "桌:" + GetString(aKeyValues["tablename"], 5, "");
                }
                else
                {
                    headtable = "桌:" + GetString(aKeyValues["tableno"], 5, "");
                }
            }
            else
            {
                headtable = aKeyValues["targettableno"] + GetString(aKeyValues["tablename"], 5, "");
            }

            string strTableName = aKeyValues["tablename"];
            // A table name containing '#' replaces the whole header with a one-character platform
            // mark plus the text from '#' on. For example, "美团#12" gives "美#12". A null
            // tablename leaves the header as it is.
            if (strTableName != null && strTableName.IndexOf("#") != -1)
            {
                string prefix = "";
                string suffix = strTableName.Substring(strTableName.IndexOf("#"));
                if (strTableName.IndexOf("美团") != -1)
                {
                    prefix = "美";
                }
                else if (strTableName.IndexOf("百度") != -1)
                {
                    prefix = "百";
                }
                else if (strTableName.IndexOf("饿了么") != -1)
                {
                    prefix = "饿";
                }
                headtable = prefix + suffix;
            }
            // The header gains two spaces and the order time as "MM/dd HH:mm"; a missing or
            // unparseable date falls back to now.
            headtable = headtable + "  " + DateToPrintString(aKeyValues["infocreatedate"]);
            string hoteltel = aKeyValues["hoteltel"].ToString();
            string hotelname = aKeyValues["hotelname"].ToString();
            // The phone length halved and rounded up is subtracted from 13 to cap the hotel name
            // in characters. Example: an 11-digit phone gives 5+1=6, so the name keeps at most 7
            // characters.
            int countTel = 0;
            if (hoteltel != null && !hoteltel.Equals(""))
            {
                int j = hoteltel.Length / 2;
                int m = hoteltel.Length % 2 == 0 ? 0 : 1;

                countTel = j + m;
            }

            int maxHotelName = 13 - countTel;
            if (hotelname != null && !hotelname.Equals(""))
            {
                if (hotelname.Length > maxHotelName)
                {
                    hotelname = hotelname.Substring(0, maxHotelName);
                }
            }


            string hotelTell = hotelname + " " + hoteltel;

            // n is the running label number shown on each label; pageCount is the total shown
            // after the slash.
            int n = 1;
            int pageCount  = 0;
            // An item with typeCount 1 always yields one label; any other item yields count
            // labels. Example: one typeCount-1 item plus a dish with count 2 gives pageCount 3.
            foreach (PrintDishesData rPrintInfo in aListData)
            {
                if (rPrintInfo.typeCount == 1)//标签
                {
                    pageCount += 1;
                }
                else //菜品
                { 
                    pageCount += (int)rPrintInfo.count;
                }
            }
            // This loop must match the counting above so the last label reads "total/total"; the
            // int cast drops any fraction of count.
            foreach (PrintDishesData rPrintInfo in aListData)
            {
                int j = (int)rPrintInfo.count;
                if (rPrintInfo.typeCount == 1)
                {
                    j = 1;//标签
                }
                for (int i = 0; i < j; i++)
                {
                    string tablenos = "";

                    // Example: "桌:大厅A  05/12 14:30 2/3" for the second of three labels.
                    tablenos = headtable + " " + n + "/" + pageCount;
                    n++;
                    // Each label opens with a beep, the page header, a clear and the print
                    // direction. Most lines end in CRLF, but DIRECTION ends in LF only.
                    printData.AddRange(toByteList1(ExString.getBytes("SOUND 1,1" + '\r' + '\n' + "BEEP" + '\r' + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("! 0 200 200 300 1" + '\r' + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("CLS" + '\r' + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("DIRECTION 1" + '\n', "gb2312")));
                    // Every field starts at x 20; beginY steps through rows 0, 41, 135, 204 and
                    // 243 for header, name, taste, price and hotel.
                    int beginX = 20;
                    int beginY = 0;
                    printData.AddRange(toByteList1(ExString.getBytes("TEXT 4 11 " + beginX + " " + beginY + " " + tablenos
                    + '\r' + '\n', "gb2312")));

                    beginY = 41;
                    string dishesName = "";
                    // Name, cooking method (with its "【做法】" tag removed) and dnname are joined by
                    // '/'. Example: "宫保鸡丁" with "【做法】微辣" gives "宫保鸡丁/微辣".
                    dishesName += rPrintInfo.dishesname;//菜品名称

                    if (rPrintInfo.practiceName != null && !rPrintInfo.practiceName.Equals(""))
                    {
                        dishesName = dishesName + '/' + rPrintInfo.practiceName.Replace("【做法】", "");//菜品做法
                    }
                    if (rPrintInfo.dnname != null && !rPrintInfo.dnname.Equals(""))
                    {
                        dishesName = dishesName + '/' + rPrintInfo.dnname;//2016年12月20日 优化厨打标签打印是品牌名称问题
                    }
                    string dishesNames = dishesName;
                    // The cut counts characters, not bytes, so 18 Chinese characters pass through
                    // at full length.
                    if (dishesName.Length >= 18)
                    {
                        dishesNames = dishesName.Substring(0, 18);
                    }

                    printData.AddRange(toByteList1(ExString.getBytes("TEXT 4 22 " + beginX + " " + beginY + " " + dishesNames
                                    + '\r' + '\n', "gb2312")));//菜品名称

                    beginY = 135;
                    // The taste line is printed only when the joined taste and remark are
                    // non-empty; the "【备注】" tag is stripped and the text is cut to 27 characters.
                    string detailStatus = rPrintInfo.detailstatus + rPrintInfo.remark;//口味+备注
                    if (detailStatus != null && !detailStatus.Equals(""))
                    {
                        string detailStatuss = detailStatus.Replace("【备注】", "");
                        if (detailStatuss.Length >= 27)
                        {
                            detailStatuss = detailStatuss.Substring(0, 27);
                        }
                        printData.AddRange(toByteList1(ExString.getBytes("TEXT 4 11 " + beginX + " " + beginY + " " + "-" + detailStatuss
                                        + '\r' + '\n', "gb2312")));//菜品口味和备注
                    }

                    beginY = 204;
                    printData.AddRange(toByteList1(ExString.getBytes("TEXT 4 11 " + beginX + " " + beginY + " " + "￥" + rPrintInfo.singleamount
                                    + '\r' + '\n', "gb2312")));//菜品价格

                    beginY = 243;
                    printData.AddRange(toByteList1(ExString.getBytes("TEXT 4 11 " + beginX + " " + beginY + " " + hotelTell
                                    + '\r' + '\n', "gb2312")));//酒楼名称 酒楼电话


                    // FORM followed by PRINT ends each label's page.
                    printData.AddRange(toByteList1(ExString.getBytes("FORM" + '\r' + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("PRINT" + '\r' + '\n', "gb2312")));
                }
            }

            return printData;
        }

        /// <summary>
        /// 获得xp-420b标签打印数据(模板取消nSpace nLength，标签模版不要做相关设置)
        /// </summary>
        /// <param name="aListData"></param>
        /// <param name="aKeyValues"></param>
        /// <param name="tempDic"></param>
        /// <param name="aTempFileName"></param>
        /// <returns></returns>
        public static List<byte[]> GetSprt4030(List<PrintDishesData> aListData, Dictionary<string, string> aKeyValues, Dictionary<string, string> tempDic, string aTempFileName, int printbrand)
        {
            // Template builder: the label size comes from the template, and each label's text
            // comes from GetTemplateSetPrintData, which also advances the sequence number s.
            List<byte[]> printData = new List<byte[]>();
            string printDataStr = "";
            int s = 1;
            int ct = 0;
            // ct is the sequence total. A typeCount-1 item adds 1; any other item adds its count
            // when positive, else 1. Example: counts 3, 0 and a label item give 3+1+1=5.
            foreach (PrintDishesData rPrintInfo in aListData)
            {
                if (rPrintInfo.typeCount == 1)
                {
                    ct += 1;
                }
                else
                {
                    if ((int)rPrintInfo.count > 0)
                    {
                        ct += (int)rPrintInfo.count;
                    }
                    else
                    {
                        ct += 1;
                    }
                }
            }

            // These defaults are immediately reset and then replaced by getLableSize when the
            // template's first row carries numeric sizes.
            int widthMM = 40;
            int heightMM = 29;
            getLableSize(tempDic, aTempFileName, ref widthMM, ref heightMM);

            foreach (PrintDishesData rPrintInfo in aListData)
            {
                // A negative count prints a single label, and a typeCount-1 item always prints
                // one.
                int j = (int)rPrintInfo.count;
                if ((int)rPrintInfo.count < 0)
                {
                    j = 1; //标签
                }
                if (rPrintInfo.typeCount == 1) //标签
                    j = 1;
                for (int i = 0; i < j; i++)
                {

                    // Setup uses speed 4, density 8 and gap sensing with a 3 mm gap and 0 mm
                    // offset, with LF line ends. CLS, tear mode and direction follow before the
                    // text, and PRINT 1 closes the label.
                    printData.AddRange(toByteList1(ExString.getBytes(getJBsetup(printbrand, widthMM, heightMM, 4, 8, 0, 3, 0, "\n"), "gb2312")));//temptopreview
                    printData.AddRange(toByteList1(ExString.getBytes("CLS" + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("SET TEAR ON" + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("DIRECTION 1" + '\n', "gb2312")));
                    // s goes in and comes back incremented, so numbering continues across dishes,
                    // from 1 up to ct.
                    s = GetTemplateSetPrintData(aKeyValues, tempDic, aTempFileName, printData, ref printDataStr, s, ct, rPrintInfo, printbrand, widthMM);
                    printData.AddRange(toByteList1(ExString.getBytes("PRINT 1" + '\r' + '\n', "gb2312")));
                }
            }
            return printData;
        }

        /// <summary>
        /// 获得佳博标签打印数据(模板取消nSpace nLength，标签模版不要做相关设置)
        /// </summary>
        /// <param name="aListData"></param>
        /// <param name="aKeyValues"></param>
        /// <param name="aTempName"></param>
        /// <returns></returns>
        public static List<byte[]> GetJb4030(List<PrintDishesData> aListData, Dictionary<string, string> aKeyValues, Dictionary<string, string> tempDic, string aTempFileName,int printbrand)
        {
            // Same flow as GetSprt4030, except every command ends in CRLF, SET TEAR ON and
            // DIRECTION 1 come before CLS, and the label ends with PRINT 1,1.
            List<byte[]> printData = new List<byte[]>();
            string printDataStr = "";
            int s = 1;
            int ct = 0;
            foreach (PrintDishesData rPrintInfo in aListData)
            {
                if (rPrintInfo.typeCount == 1)
                {
                    ct += 1;
                }
                else
                {
                    if ((int)rPrintInfo.count > 0)
                    {
                        ct += (int)rPrintInfo.count;
                    }
                    else
                    {
                        ct += 1;
                    }
                }
            }

            int widthMM = 40;
            int heightMM = 29;
            getLableSize(tempDic, aTempFileName, ref widthMM, ref heightMM);

            foreach (PrintDishesData rPrintInfo in aListData)
            {
                int j = (int)rPrintInfo.count;
                if ((int)rPrintInfo.count < 0)
                {
                    j = 1; //标签
                }
                if (rPrintInfo.typeCount == 1) //标签
                    j = 1;
                for (int i = 0; i < j; i++)
                {
                    printData.AddRange(toByteList1(ExString.getBytes(getJBsetup(printbrand, widthMM, heightMM, 4, 8, 0, 3, 0, "\r\n"), "gb2312")));//temptopreview
                    printData.AddRange(toByteList1(ExString.getBytes("SET TEAR ON" + '\r' + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("DIRECTION 1" + '\r' + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("CLS" + '\r' + '\n', "gb2312")));
                    s = GetTemplateSetPrintData(aKeyValues, tempDic, aTempFileName, printData, ref printDataStr, s, ct, rPrintInfo, printbrand, widthMM);
                    printData.AddRange(toByteList1(ExString.getBytes("PRINT 1,1" + '\r' + '\n', "gb2312")));//打印 1张,打印1份
                }
            }
            return printData;
        }

        //用指定模版生成标签打印数据
        private static int GetTemplateSetPrintData(Dictionary<string, string> aKeyValues,Dictionary<string, string> tempDic, string aTempFileName, List<byte[]> PrintData,ref string PrintDataStr,int s,int ct, PrintDishesData rPrintInfo,int printbrand,int TabWidth=40)
        {
            // Despite its name, x becomes the vertical start of the first text row: it is passed
            // to PrintDataAdd as h.
            int x = 12;//根据模版不同进行配置
            string pSeq = s + "/" + ct;
            // The template is parsed again for every label from tempDic[aTempFileName]; a missing
            // key throws KeyNotFoundException.
            CommPrintInfo cpInfo = new CommPrintInfo(tempDic[aTempFileName], false, aTempFileName);
            // Every public property of the dish overwrites its lowercase key in the caller's
            // dictionary, so values from the previous dish never leak into this label.
            ConvertStringToDic(rPrintInfo, aKeyValues,true);
            //替换变量
            aKeyValues["pagesum".ToLower()] = pSeq.ToString();//pSeq
            // infocreatedate is rewritten in place, so each later label re-parses the already
            // shortened "MM/dd HH:mm" text.
            aKeyValues["infocreatedate".ToLower()] = DateToPrintString(aKeyValues["infocreatedate"]);
            cpInfo.FillTemInfo(aKeyValues);//添加打印信息

            // The incremented s is returned so the caller's next label gets the next number.
            s = s + 1;

            // Brands 9, 11 and 12 start at vertical 4, brand 8 at 22, and every other brand at 12.
            switch (printbrand)
            {
                case 9://芯烨
                case 11:
                case 12:
                    x = 4;
                    break;
                case 8://北洋
                    x = 22;
                    break;

                default:
                    break;
            }
            // printY is passed as PrintDataAdd's beginX, so it is the fixed horizontal position of
            // every row.
            int printY = 10;

            int n = x;

            for (int j = 0; j < cpInfo.mPrintRow.Count; j++)
            {
                var itm = cpInfo.mPrintRow[j];
                // Rows flagged Ingore produce no text; getLableSize reads the label size from such
                // a first row.
                if (itm.Ingore)
                {
                    continue;
                }
                // The row is drawn at scale 2 in both directions if any of its columns uses
                // SIZE_2HEIGHT_2WIDTH; other font sizes leave it at 1.
                int isScaleX = 1;//横向放大倍数
                string printContent = "";
                for (int j1 = 0; j1 < itm.ColCount; j1++)
                {
                    var itm1 = itm.GetCol(j1);
                    switch (itm1.ThisFont.FontSize)
                    {
                        case "SIZE_NORMAL":
                            break;
                        case "SIZE_2HEIGHT":
                            break;
                        case "SIZE_2WIDTH":
                            break;
                        case "SIZE_2HEIGHT_2WIDTH":
                            isScaleX = 2;
                            break;
                        default:
                            break;
                    }
                    string pText = "";

                    // A column with MaxSize m is padded with spaces to 2m bytes (on the left only
                    // for right alignment), then cut by GetString to 2m width units. Example:
                    // MaxSize 3, right-aligned "鸡(大)" gives "鸡大" after the bracket cleanup.
                    if (itm1.MaxSize != 0)
                    {
                        PrintFormat.EnumAlignType alignType = itm1.Align;
                        switch (alignType)
                        {
                            case EnumAlignType.alignLeft:
                                //控制打印输出的列中的字符的左右对齐
                                pText = itm1.ThisText + addString(' ', (itm1.MaxSize * 2 - ExString.LengthByte(itm1.ThisText)));
                                break;
                            case EnumAlignType.alignRight:
                                pText = addString(' ', (itm1.MaxSize * 2 - ExString.LengthByte(itm1.ThisText))) + itm1.ThisText;
                                break;
                            case EnumAlignType.alignMIDDLE:
                                //现实中心对齐，这种效果已经够，方法中没有处理居中的函数
                                pText = itm1.ThisText + addString(' ', (itm1.MaxSize * 2 - ExString.LengthByte(itm1.ThisText)));
                                break;
                            default:
                                pText = itm1.ThisText + addString(' ', (itm1.MaxSize * 2 - ExString.LengthByte(itm1.ThisText)));
                                break;
                        }
                        //控制内容长度适合打印
                        printContent += GetString(pText, (itm1.MaxSize * 2), "").Replace("(", "").Replace(")","/").TrimEnd(new char[1] { '/' });//去除别名带来的括号，去除结尾的斜杠
                    }
                    else
                    {
                        // A column with MaxSize 0 is appended raw, with no padding or cutting.
                        printContent += itm1.ThisText;
                    }
                }
            
                // A numeric RowName caps how many wrapped lines the row may use. An empty or
                // non-numeric name gives 2.
                int Multiple = 2;//行间距倍数
                if (string.IsNullOrEmpty(itm.RowName))
                {
                    Multiple = 2;
                }
                else
                {
                    try
                    {
                        Multiple = Convert.ToInt32(itm.RowName);
                    }
                    catch (Exception)
                    {
                        Multiple = 2;
                    }
                }
               // n takes back the next free vertical position, so template rows stack without
               // overlapping.
               n= PrintDataAdd(printbrand, PrintData, ref PrintDataStr, Multiple, printY,

                n, printContent, isScaleX, TabWidth);
            }
            return s;
        }

        /// <summary>
        /// 获取模版设置的标签尺寸(mm)【模版解析版标签尺寸】
        /// </summary>
        /// <param name="tempDic"></param>
        /// <param name="aTempFileName"></param>
        private static void getLableSize(Dictionary<string, string> tempDic, string aTempFileName,ref int widthMM, ref int heightMM)
        {
            // The size is reset first, so whatever the caller passed in is ignored.
            widthMM = 40;
            heightMM = 29;
            CommPrintInfo cpInfo = new CommPrintInfo(tempDic[aTempFileName], false, aTempFileName);
            // Row 0 is always read, but only a row flagged Ingore supplies the size. Its column 0
            // gives the width and column 1 the height in mm, each used only when numeric. Example:
            // "50" and "30" give "SIZE 50 mm, 30 mm".
            var itm = cpInfo.mPrintRow[0];
            if (itm.Ingore)
            {
                var itm1 = itm.GetCol(0);
                if (!string.IsNullOrEmpty(itm1.ThisText) && ValidateUtil.IsNumber(itm1.ThisText))
                {
                    widthMM = int.Parse(itm1.ThisText);
                }
               itm1 = itm.GetCol(1);
               if (!string.IsNullOrEmpty(itm1.ThisText) && ValidateUtil.IsNumber(itm1.ThisText))
               {
                   heightMM = int.Parse(itm1.ThisText);
               }
            }
        }

        /// <summary>
        /// 对象转化字典
        /// </summary>
        private static void ConvertStringToDic(PrintDishesData apdd, Dictionary<string, string> KeyValues,bool bReplace)
        {
            // Any exception during reflection or dictionary updates is caught; the copy stops, and
            // keys written so far are kept.
            try
            {
                // Convert.ToString turns a null property value into an empty string, so every
                // property produces a key.
                PropertyInfo[] properties = apdd.GetType().GetProperties();

                foreach (PropertyInfo property in properties)
                {
                    if (!KeyValues.ContainsKey(property.Name.ToLower())) //初始化就有这些占位字段
                        KeyValues.Add(property.Name.ToLower(), Convert.ToString(property.GetValue(apdd, null)));
                    else
                    {
                        // With bReplace false, existing keys keep their values and only missing
                        // ones are added.
                        if (bReplace)
                            KeyValues[property.Name.ToLower()] = Convert.ToString(property.GetValue(apdd, null));
                    }
                }
            }
            catch (Exception ex)
            {
                string sErr = ex.Message;
            }
        }

        /// <summary>
        /// 传入一个菜名， 返回应该再加上的空格
        /// </summary>
        /// <param name="rPrintInfo"></param>
        /// <returns></returns>
        private static int getdishesnameLength(PrintDishesData rPrintInfo)
        {
            // Under a double-byte default code page, a 2-character brand name gives 44 - 4 = 40.
            return 44 - Encoding.Default.GetBytes(rPrintInfo.dnname).Length;
        }

        /// <summary>
        /// 标签数据显示
        /// </summary>
        /// <param name="PrintData"></param>
        /// <param name="PrintDataStr"></param>
        /// <param name="PrintCount"></param>
        /// <param name="h"></param>
        /// <param name="showDishesName"></param>
        /// <param name="XYmultiplication"></param>
        /// <param name="TabWidth"></param>
        /// <returns></returns>
        private static int PrintDataAdd(int printbrand, List<byte[]> PrintData, ref string PrintDataStr, int PrintCount, int beginX, int h, string showDishesName, int XYmultiplication = 1, int TabWidth = 40)
        {
            // Wraps showDishesName into at most PrintCount TEXT lines, starting at vertical
            // position h. It returns the position below the last line drawn.
            string TableNo = showDishesName;
            // s1 is the printed width in bytes: the byte length times the scale, so doubled text
            // counts twice as wide.
            int s1 = Encoding.Default.GetBytes(showDishesName).Length * XYmultiplication;
            // Bytes per line are set by the label width: 40 mm gives (int)(40*0.3*2) = 24.
            int minLengthForCount2 = (int)(TabWidth * 0.3 * 2);
            // The line count is s1 divided by the line width, rounded up. Example: 30 bytes at
            // scale 1 with width 24 gives 2 lines. Empty text gives 0 lines and leaves h
            // unchanged.
            int count = s1 % minLengthForCount2 == 0 ? s1 / minLengthForCount2 : s1 / minLengthForCount2 + 1;
            // Text beyond PrintCount lines is not printed.
            if (count > PrintCount) count = PrintCount;
            for (int i = 0; i <= count - 1; i++)
            {
                // Source slices shrink by the scale factor. At width 24 and scale 2, each line
                // takes 12 source bytes starting at i*12.
                TableNo = PrintFormat.bSubstringClass.bSubstring(showDishesName, i * minLengthForCount2 / XYmultiplication, minLengthForCount2 / XYmultiplication);
                // Brands 9, 11 and 12 end lines in CRLF, and brand 8 steps 30 dots instead of 32
                // at scale 1. Brand 14 appends to PrintDataStr rather than PrintData. Scale 2
                // steps 50 dots for every brand.
                switch (printbrand)
                {
                    case 9:
                    case 11:
                    case 12:
                        PrintData.AddRange(toByteList1(ExString.getBytes("TEXT " + beginX + "," + h + ",\"TSS24.BF2\",0," + XYmultiplication + "," + XYmultiplication + ",\"" + TableNo + "\"" + '\r' + '\n', "gb2312")));
                        if (XYmultiplication == 1)
                            h += 32;
                        else
                            h += 50;
                        break;
                    case 14:
                        PrintDataStr += "TEXT " + beginX + "," + h + ",\"TSS24.BF2\",0," + XYmultiplication + "," + XYmultiplication + ",\"" +TableNo + "\"" + '\n';
                        if (XYmultiplication == 1)
                            h += 32;
                        else
                            h += 50;
                        break;
                    case 8:
                        PrintData.AddRange(toByteList1(ExString.getBytes("TEXT " + beginX + "," + h + ",\"TSS24.BF2\",0," + XYmultiplication + "," + XYmultiplication + ",\"" + TableNo + "\"" + '\n', "gb2312")));
                        if (XYmultiplication == 1)
                            h += 30;
                        else
                            h += 50;
                        break;
                    default:
                        PrintData.AddRange(toByteList1(ExString.getBytes("TEXT " + beginX + "," + h + ",\"TSS24.BF2\",0," + XYmultiplication + "," + XYmultiplication + ",\"" + TableNo + "\"" + '\n', "gb2312")));
                        if (XYmultiplication == 1)
                            h += 32;
                        else
                            h += 50;
                        break;
                }
            }
            // Example: starting at 12 with two scale-1 lines, the next row begins at 76.
            return h;
        }

        /// <summary>
        /// 获取佳博标签打印数据
        /// </summary>
        /// <param name="aListData"></param>
        /// <param name="aKeyValues"></param>
        /// <returns></returns>
        public static List<byte[]> GetJb5837(List<PrintDishesData> aListData, Dictionary<string, string> aKeyValues, int andH,Dictionary<string, string> tempDic, string aTempFileName,int printbrand)
        {
            // Fixed-layout builder for a 58 x 47 mm label with the "TSS24.BF2" font. andH shifts
            // every row down by the same number of dots. The same aKeyValues keys as GetSprt5837
            // must be present.
            List<byte[]> printData = new List<byte[]>();
            //桌号 + 时间
            string headtable = "";//获取标签上的桌号
            if (aKeyValues["tableno"] != null && !aKeyValues["tableno"].Equals(""))
            {
                if (aKeyValues["tablename"] != null && !aKeyValues["tablename"].Equals(""))
                {
                    headtable = "桌:" + GetString(aKeyValues["tablename"], 5, "");
                }
                else
                {
                    headtable = "桌:" + GetString(aKeyValues["tableno"], 5, "");
                }
            }
            else
            {
                headtable = aKeyValues["targettableno"] + GetString(aKeyValues["tablename"], 5, "");
            }

            string strTableName = aKeyValues["tablename"];
            // Here tablename must be non-null, because IndexOf is called on it directly.
            if (strTableName.IndexOf("#") != -1)
            {
                string prefix = "";
                string suffix = strTableName.Substring(strTableName.IndexOf("#"));
                if (strTableName.IndexOf("美团") != -1)
                {
                    prefix = "美";
                }
                else if (strTableName.IndexOf("百度") != -1)
                {
                    prefix = "百";
                }
                else if (strTableName.IndexOf("饿了么") != -1)
                {
                    prefix = "饿";
                }
                headtable = prefix + suffix;
            }
            headtable = headtable + "  " + DateToPrintString(aKeyValues["infocreatedate"]);
            string hoteltel = aKeyValues["hoteltel"].ToString();
            string hotelname = aKeyValues["hotelname"].ToString();
            int countTel = 0;
            if (hoteltel != null && !hoteltel.Equals(""))
            {
                int j = hoteltel.Length / 2;
                int m = hoteltel.Length % 2 == 0 ? 0 : 1;

                countTel = j + m;
            }

            int maxHotelName = 13 - countTel;
            if (hotelname != null && !hotelname.Equals(""))
            {
                if (hotelname.Length > maxHotelName)
                {
                    hotelname = hotelname.Substring(0, maxHotelName);
                }
            }
            //酒楼名称 + 电话
            string hotelTell = hotelname + " " + hoteltel;

            int n = 1;
            int pageCount = 0;

            foreach (PrintDishesData rPrintInfo in aListData)
            {
                if (rPrintInfo.typeCount == 1)//标签
                {
                    pageCount += 1;
                }
                else //菜品
                {
                    pageCount += (int)rPrintInfo.count;
                }
            }
            foreach (PrintDishesData rPrintInfo in aListData)
            {
                int j = (int)rPrintInfo.count;
                if (rPrintInfo.typeCount == 1)//标签
                {
                    j = 1;
                }
                for (int i = 0; i < j; i++)
                {
                    string tablenos = "";

                    tablenos = headtable + " " + n + "/" + pageCount;
                    n++;

                    // CLS comes before the size setup. Speed 4, density 8 and a 3 mm gap are used,
                    // and PRINT 1,1 is followed by another CLS.
                    printData.AddRange(toByteList1(ExString.getBytes("CLS" + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes(getJBsetup(printbrand, 58, 47, 4, 8, 0, 3, 0, "\n"), "gb2312")));//temptopreview
                    printData.AddRange(toByteList1(ExString.getBytes("SET TEAR ON" + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("DIRECTION 1" + '\n', "gb2312")));

                    /*桌号 + 时间*/
                    int i1 = 20;
                    // The header sits at 15 + andH; the name starts at 55, its second line at 125,
                    // then taste at 180, price at 215 and hotel at 250, all plus andH.
                    int h = 15 + andH;
                    printData.AddRange(toByteList1(ExString.getBytes("TEXT " + i1 + "," + h + ",\"TSS24.BF2\",0,1,1,\"" + tablenos + "\"" + '\n', "gb2312")));
                    h = 55 + andH;

                    /*菜品名称|做法|备注*/
                    string dishesName = "";
                    dishesName += rPrintInfo.dishesname;//菜品名称

                    if (rPrintInfo.practiceName != null && !rPrintInfo.practiceName.Equals(""))
                    {
                        dishesName = dishesName + '/' + rPrintInfo.practiceName.Replace("【做法】", "");//菜品做法
                    }

                    if (rPrintInfo.dnname != null && !rPrintInfo.dnname.Equals(""))
                    {
                        // Unlike GetSprt5837, the literal "   1" separates the name from dnname
                        // instead of '/'.
                        dishesName = dishesName + "   1" + rPrintInfo.dnname;//2016年12月20日 优化厨打标签打印是品牌名称问题
                    }

                    string dishesName1 = dishesName;
                    string dishesName2 = null;
                    // The name is split at 9 characters into two double-size lines, and characters
                    // past 18 are dropped. Example: a 12-character name gives lines of 9 and 3.
                    if (dishesName.Length >= 9)
                    {
                        dishesName1 = dishesName.Substring(0, 9);
                        if (dishesName.Length >= 18)
                        {
                            dishesName2 = dishesName.Substring(9, 9);
                        }
                        else
                        {
                            dishesName2 = dishesName.Substring(9, dishesName.Length - 9);
                        }
                    }

                    printData.AddRange(toByteList1(ExString.getBytes("TEXT " + i1 + "," + h + ",\"TSS24.BF2\",0,2,2,\"" + dishesName1 + "\"" + '\r' + '\n', "gb2312")));//菜品名称
                    if (dishesName2 != null)
                    {
                        h = 125 + andH;
                        printData.AddRange(toByteList1(ExString.getBytes("TEXT " + i1 + "," + h + ",\"TSS24.BF2\",0,2,2,\"" + dishesName2 + "\"" + '\r' + '\n', "gb2312")));
                    }

                    h = 180 + andH;
                    string detailStatus = rPrintInfo.detailstatus + rPrintInfo.remark;//口味+备注
                    if (detailStatus != null && !detailStatus.Equals(""))
                    {
                        string detailStatuss = detailStatus.Replace("【备注】", "");
                        // Taste and remark are cut to 18 characters here, since the text uses the
                        // 24-dot font at scale 1.
                        if (detailStatuss.Length >= 18)
                        {
                            detailStatuss = detailStatuss.Substring(0, 18);
                        }
                        printData.AddRange(toByteList1(ExString.getBytes("TEXT " + i1 + "," + h + ",\"TSS24.BF2\",0,1,1,\" -" + detailStatuss + "\"" + '\r' + '\n', "gb2312")));
                    }

                    /*单 价*/
                    h = 215 + andH;
                    printData.AddRange(toByteList1(ExString.getBytes("TEXT " + i1 + "," + h + ",\"TSS24.BF2\",0,1,1,\"￥" + rPrintInfo.singleamount + "\"" + '\r' + '\n', "gb2312")));

                    /*酒楼名称+电话*/
                    h = 250 + andH;
                    printData.AddRange(toByteList1(ExString.getBytes("TEXT " + i1 + "," + h + ",\"TSS24.BF2\",0,1,1,\"" + hotelTell + "\"" + '\r' + '\n', "gb2312")));//酒楼名称 酒楼电话

                    printData.AddRange(toByteList1(ExString.getBytes("PRINT 1,1" + '\n', "gb2312")));
                    printData.AddRange(toByteList1(ExString.getBytes("CLS" + '\n', "gb2312")));
                }
            }
            return printData;
        }

        /// <summary>
        /// 获得芯烨xp-430b 标签打印
        /// </summary>
        /// <param name="aListData"></param>
        /// <param name="aKeyValues"></param>
        /// <param name="tempDic"></param>
        /// <param name="aTempFileName"></param>
        /// <returns></returns>
        public static List<byte[]> GetXprinter4030(List<PrintDishesData> aListData, Dictionary<string, string> aKeyValues, Dictionary<string, string> tempDic, string aTempFileName,int printbrand)
        {
            // Like the other template builders, but each label is built as one string ending in
            // EOP. It uses speed 3 and is encoded as one byte[] per label.
            List<byte[]> printData = new List<byte[]>();
            string printDataStr = "";
            int s = 1;
            int ct = 0;
            foreach (PrintDishesData rPrintInfo in aListData)
            {
                if (rPrintInfo.typeCount == 1)
                {
                    ct += 1;
                }
                else
                {
                    if ((int)rPrintInfo.count > 0)
                    {
                        ct += (int)rPrintInfo.count;
                    }
                    else
                    {
                        ct += 1;
                    }
                }
            }

            int widthMM = 40;
            int heightMM = 29;
            getLableSize(tempDic, aTempFileName, ref widthMM, ref heightMM);

            foreach (PrintDishesData rPrintInfo in aListData)
            {
                int j = (int)rPrintInfo.count;
                if ((int)rPrintInfo.count < 0)
                {
                    j = 1; //标签
                }
                if (rPrintInfo.typeCount == 1) //标签
                    j = 1;
                for (int i = 0; i < j; i++)
                {
                    // The string is reset per label, so each element of printData holds exactly
                    // one label.
                    printDataStr = "";

                    printDataStr += getJBsetup(printbrand, widthMM, heightMM, 3, 8, 0, 3, 0, "\n");
                    printDataStr += "SET TEAR ON" + '\n';
                    printDataStr += "DIRECTION 1" + '\n';
                    printDataStr += "CLS" + '\n';

                    // printDataStr is passed by reference, so brand-14 TEXT lines land inside this
                    // label's string. For other brands, PrintDataAdd writes its lines straight
                    // into printData.
                    s = GetTemplateSetPrintData(aKeyValues, tempDic, aTempFileName, printData, ref printDataStr, s, ct, rPrintInfo, printbrand, widthMM);

                    printDataStr += "PRINT 1,1" + '\n';
                    printDataStr += "EOP" + '\n';

                    printData.AddRange(toByteList1(ExString.getBytes(printDataStr, "gb2312")));
                }
            }
            return printData;
        }

        /// <summary>
        /// 获取标签打印机设置字符串
        /// </summary>
        /// <param name="printbrand"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="speed"></param>
        /// <param name="density"></param>
        /// <param name="sensor"></param>
        /// <param name="sensor_distance"></param>
        /// <param name="sensor_offset"></param>
        /// <returns></returns>
        private static string getJBsetup(int printbrand, int width, int height, int speed, int density, int sensor, int sensor_distance, int sensor_offset, string newline = "\n")
        {
            // Builds the setup block: size, speed, density and sensor lines, each followed by
            // newline. Example: brand 9, 40 x 29 mm, speed 4, density 8, gap 3/0 gives "SIZE 40
            // mm, 29 mm", "SPEED 4", "DENSITY 8", "GAP 3 mm, 0 mm".
            string setup = "";
            string _size = string.Format("SIZE {0} mm, {1} mm", width, height);
            string _speed = "";
            string _density = "DENSITY " + density;
            string _sensor = "";
            if (sensor == 0)
            {
                switch (printbrand)
                {
                    // Brand 8 gets no SPEED command and a gap without offset, and its empty speed
                    // still leaves a blank line.
                    case 8: //贝码特不支持速度设置
                        _sensor = "GAP " + sensor_distance + " mm";
                        break;
                    default:
                        _speed = "SPEED " + speed;
                        _sensor = string.Format("GAP {0} mm, {1} mm", sensor_distance, sensor_offset);
                        break;
                }
            }
            else if (sensor == 1)
            {
                // sensor 1 selects black-line sensing, using the same distance and offset.
                _speed = "SPEED " + speed;
                _sensor = string.Format("BLINE {0} mm, {1} mm", sensor_distance, sensor_offset);
            }

            // Any sensor value other than 0 or 1 leaves speed and sensor empty, yet all four
            // newlines are still written.
            setup = _size + newline + _speed + newline + _density + newline + _sensor + newline;
            return setup;
        }


        /// <summary>
        /// 转换成byteList类型
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private static List<byte[]> toByteList1(byte[] b)
        {
            // Wraps one array in a list so AddRange appends it as a single element rather than
            // byte by byte.
            List<byte[]> list = new List<byte[]>();
            list.Add(b);
            return list;
        }
        /// <summary>
        /// 转换成byteList类型
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private static List<byte> toByteList(byte[] b)
        {
            // Copies the array byte by byte into a new list.
            List<byte> list = new List<byte>();
            foreach (byte element in b)
            {
                list.Add(element);
            }
            return list;
        }

        /// <summary>
        /// 转换成byte[]型
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static byte[] toByteList(List<byte> list)
        {
            // Copies the list back into a new array of the same length.
            byte[] b = new byte[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                b[i] = list[i];
            }
            return b;
        }
        /// <summary>
        /// 时间转换
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string DateToPrintString(object date)
        {
            DateTime dDate;
            try
            {
                // A null date throws inside the try, so null, like unparseable text, gives the
                // current time.
                dDate = Convert.ToDateTime(date.ToString());
                return dDate.ToString("MM/dd HH:mm");
            }
            catch (Exception)
            {
                dDate = DateTime.Now;
                return dDate.ToString("MM/dd HH:mm");
            }
        }

        /// <summary>
        /// 转换成对应长度的字符串
        /// </summary>
        /// <param name="cr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string addString(char cr, int length)
        {
            //控制len的边界，小于等于0直接返回空字符串
            if (length <= 0)
                return "";
            // Example: addString(' ', 3) returns three spaces.
            return new string(cr, length);        //'一个字符串的构造函数，它由指定重复次数的指定 Unicode 字符组成。  
        }//'函数功能： 按长度循环字符串。

        /// <summary>
        /// 获取规定长度的字符串
        /// </summary>
        /// <param name="text">字符串</param>
        /// <param name="length">长度,在小票上按3个字符分一行</param>
        /// <param name="replacetxt">替换文本</param>
        /// <returns></returns>
        public static string GetString(string text, int length, string replacetxt)
        {
            // len is the width used so far, where characters below 255 count 1 and all others
            // count 2.
            int len = 0;
            StringBuilder sb = new StringBuilder();
            char[] charText = text.ToCharArray();
            for (int j = 0; j != charText.Length; j++)
            {
                // Once the width is full, replacetxt marks the cut and the loop stops. Text that
                // fits exactly gets no marker.
                if (len >= length)
                {
                    sb.Append(replacetxt);
                    break;
                }
                // Example: GetString("ab桌子c", 5, "") gives "ab桌 ". 子 would overflow by one unit,
                // so one space takes its place and the width stays exactly 5.
                if (charText[j] < 255)
                    len++;
                else
                    len += 2;
                if (len <= length)
                    sb.Append(charText[j]);
                else
                {
                    int skip = len - length;
                    for (int i = 0; i < skip; i++)
                    {
                        sb.Append(" ");
                    }
                }
            }
            return sb.ToString();
        }
    }
}
