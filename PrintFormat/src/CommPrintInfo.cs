/*
 * Loads a print template whose root "Rows" element holds one child per row, appending a PrintRow
 * for each to mPrintRow, and then turns those rows into one byte array for a printer. LoadTempXml
 * must run before ProducePrintString, which reads only mPrintRow; rows from repeated loads
 * accumulate. Each row's columns share a width budget of 100. Command columns are expanded, and
 * other columns pass through GetPrintedString with their control word in front. A line break
 * follows each row unless the row is marked hidden.
 */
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
    public partial class CommPrintInfo : IPrintFormat
    {
        /// <summary>
        /// 读取一个XML打印模板文件
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <returns>成功 或 失败</returns>
        public bool LoadTempXml(string xmlFileName, bool isFile)
        {
            //读取xml
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, external resources referenced by the document, such as a DTD, are
            // not fetched while loading.
            xdoc.XmlResolver = null;
            if (isFile)
                xdoc.Load(xmlFileName);
            else
                xdoc.LoadXml(xmlFileName);

            // The document element must be named Rows; its child count sets how many rows are
            // read.
            XmlNode xn = xdoc.SelectSingleNode("Rows");
            // Positions run from 1 to the child count, so with three children ReadRowBaseInfo
            // receives 1, 2 and 3 along with the whole document.
            for (int i = 1; i <= xn.ChildNodes.Count; i++)
            {
                PrintRow row = new PrintRow();
                row.ReadRowBaseInfo(xdoc, i);
                mPrintRow.Add(row);
            }
            // Load errors surface as exceptions, so a normal return is always true.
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


            // This flag is not reset per row: it becomes true when a column's text is cut and
            // becomes false only when a row's widths pass 100.
            bool IsThisColNeedNewline = false;//是否该列是否出现超长现象,如果出属性为FULLROW的情况，则需要处理
            int VariantColLen = 0;//检查是话费单里变量的长度，如果为空，则这行不需要打印出来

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
                    // With widths 40, 50 and 20, usedlen reaches 110 at the third column, so that
                    // column and any after it are dropped. remainlen is the space left after the
                    // current column.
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
                            // The length check keeps Substring from throwing on text shorter than
                            // the prefix.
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
                            // This counts the characters actually printed after decoding, not
                            // bytes, so it can be compared with ThisText.Length.
                            int strTextByteLength = Encoding.Default.GetString(strTextByte).Length;
                            if (strTextByte.Length == 0)
                            {
                                //去掉这个列,后边的都不打印了
                                pc.ThisText = string.Empty;
                            }
                            else if (pc.SizeOver != EnumSizeOverType.DISCARD
                                && pc.ThisText.Length - strTextByteLength > 0)
                            {
                                // For 10 characters with 6 printed, ThisText keeps its first 4
                                // characters.
                                pc.ThisText = pc.ThisText.Substring(0, pc.ThisText.Length - strTextByteLength);
                                IsThisColNeedNewline = true;
                            }
                            else
                            {
                                pc.ThisText = string.Empty;
                            }

                            if (pc.OriginalColType == EnumColType.colVariant)
                            {
                                // Only variant columns count, and trimming makes whitespace-only
                                // values add nothing.
                                string afterGetPrintString = Encoding.Default.GetString(strTextByte).Trim();
                                VariantColLen += Encoding.Default.GetBytes(afterGetPrintString).Length;

                            }

                            // The column's control word is emitted before its text bytes.
                            PrintColByte.AddRange(GetControlWord(pc));
                            PrintColByte.AddRange(strTextByte);
                        }
                    }

                    //如果出现了整行打印的情况
                    if (IsThisColNeedNewline)
                    {
                        // A cut FULLROW column ends the row, and its remaining columns are
                        // skipped.
                        if (pc.SizeOver == EnumSizeOverType.FULLROW)
                        {
                            //打印了换行
                            //如果还有后续列，不过直接丢弃这行剩余的那部分
                            break;
                        }
                    }
                }
                // A row is kept if any variant printed something or hiding is off. Otherwise it is
                // marked hidden, which also suppresses its line break below.
                if (VariantColLen > 0 || !aRow.HideVariantEmptyLine)
                {
                    listPrintString.AddRange(PrintColByte.ToArray());
                }
                else
                {
                    aRow.IsHideCommandLine = true;
                }

                if (!aRow.IsHideCommandLine)
                {
                    listPrintString.AddRange(GetLFCR());
                }
            }

            return listPrintString.ToArray();
        }
    }
}
