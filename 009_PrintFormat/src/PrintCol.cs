using System;
using System.Xml;

namespace PrintFormat
{
    public class PrintCol
    {
        private string mThisText;           //1.文本
        private PrintFont mThisFont;        //2.字体
        private int mMaxSize;              //3.列最大长度
        private EnumSizeOverType mSizeOver; //4.分页后，超过列的最大长度
        private EnumColType mColType;
        private EnumColType mOriginalColType;

        private EnumAlignType mAlign;   //5.对齐方式
        public PrintFont ThisFont
        {
            get
            {
                return mThisFont;

            }
            set
            {
                mThisFont = value;
            }
        }
        public EnumAlignType Align
        {
            get
            {
                return mAlign;

            }
            set
            {
                mAlign = value;
            }
        }
        public EnumColType ColType
        {
            get
            {
                return mColType;
            }
            set
            {
                mColType = value;
                // OriginalColType is captured only on the first assignment through this setter.
                // The constructor writes mColType directly and leaves the original as colNone, so
                // later changes, such as those in SetColValue, keep the first type read.
                if (OriginalColType == EnumColType.colNone) this.mOriginalColType = mColType;
            }
        }
        public EnumSizeOverType SizeOver
        {
            get
            {
                return mSizeOver;

            }
            set
            {
                mSizeOver = value;
            }
        }

        public string ThisText
        {
            get
            {
                return mThisText;

            }
            set
            {
                mThisText = value;
            }
        }
        public EnumColType OriginalColType
        {
            get
            {
                return mOriginalColType;
            }
        }

        public int MaxSize
        {
            get
            {
                return mMaxSize;
            }
            set
            {
                mMaxSize = value;
            }
        }

        public PrintCol()
        {
            //默认值
            mColType = EnumColType.colConst;
            mOriginalColType = EnumColType.colNone;
            mMaxSize = 5;
            mSizeOver = EnumSizeOverType.FULLROW;
            mThisText = "Text";
            mAlign = EnumAlignType.alignLeft;
            mThisFont = new PrintFont();
        }
        /// <summary>
        /// 设置Col的Text
        /// </summary>
        /// <param name="aData"></param>
        /// <returns></returns>
        public bool SetColValue(string aData)
        {
            bool result = true;
            // A variant or command column is turned into a constant here. A second call therefore
            // changes nothing, and the result is always true.
            if (ColType == EnumColType.colVariant)
            {   //1.变量
                //1.1设置变量常量为相应类型
                ColType = EnumColType.colConst;
                //1.2设置变量常量内容
                ThisText = aData;

                // The conversion runs only when the font type equals this key exactly, case
                // included.
                if (ThisFont.FontType == "TYPE_CN_NORMAL")
                {
                    ThisText = CommConst.ToSBC(ThisText);
                }
            }
            else if (ColType == EnumColType.colCommand)
            {   //2.指令
                ColType = EnumColType.colConst;

                // Only command text that starts with COMMAND_VAR is replaced by the data. Any
                // other command keeps its text but still becomes a constant.
                if (ThisText != null && ThisText.StartsWith("COMMAND_VAR", StringComparison.Ordinal))
                    ThisText = aData;
            }
            return result;
        }
        /// <summary>
        /// 读取格式文件的配置项Col
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="row"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public bool ReadInputColInfo(XmlDocument xDoc, int row, int colIndex)
        {
            string curKey = string.Empty;
            curKey = InputColValue(xDoc, row, colIndex, "ColType");
            // Unknown or missing keys match no case, so the constructor default stays in place.
            // The same holds for SizeOver and Align below.
            switch (curKey)
            {
                case "Col_Type_Const": this.ColType = EnumColType.colConst; break;
                case "Col_Type_Variant": this.ColType = EnumColType.colVariant; break;
                case "Col_Type_Command": this.ColType = EnumColType.colCommand; break;
            }
            curKey = string.Empty;
            curKey = InputColValue(xDoc, row, colIndex, "SizeOver");
            switch (curKey)
            {
                case "SIZEOVER_FULL_ROW": this.SizeOver = EnumSizeOverType.FULLROW; break;
                case "SIZEOVER_CUT_STRING": this.SizeOver = EnumSizeOverType.CUTSTRING; break;
                case "SIZEOVER_DISCARD": this.SizeOver = EnumSizeOverType.DISCARD; break;
            }
            curKey = string.Empty;
            curKey = InputColValue(xDoc, row, colIndex, "Align");
            switch (curKey)
            {
                case "ALIGN_LEFT": this.Align = EnumAlignType.alignLeft; break;
                case "ALIGN_MIDDLE": this.Align = EnumAlignType.alignMIDDLE; break;
                case "ALIGN_RIGHT": this.Align = EnumAlignType.alignRight; break;
            }

            // A missing MaxSize node comes back as an empty string, and Convert.ToInt32 throws
            // FormatException on it.
            this.MaxSize = Convert.ToInt32(InputColValue(xDoc, row, colIndex, "MaxSize"));
            // A missing Text node replaces the default text with an empty string.
            this.ThisText = InputColValue(xDoc, row, colIndex, "Text");
            #region 3.读取Font

            // Only the exact text "1" marks the font as default. In that case color, size and type
            // keep the values PrintFont already holds.
            ThisFont.IsDefault = (InputColValue(xDoc, row, colIndex, "isDefault", "Font") == "1" ? true : false);
            if (!ThisFont.IsDefault)
            {
                ThisFont.FontColor = InputColValue(xDoc, row, colIndex, "Color", "Font").Trim();
                ThisFont.FontSize = InputColValue(xDoc, row, colIndex, "Size", "Font").Trim();
                ThisFont.FontType = InputColValue(xDoc, row, colIndex, "Type", "Font").Trim();
            }
            #endregion
            return true;
        }
        private string InputColValue(XmlDocument xDoc, int row, int col, string curKey)
        {
            return InputColValue(xDoc, row, col, curKey, "");
        }
        /// <summary>
        /// 读取XML的值
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="curKey"></param>
        /// <param name="subKey"></param>
        /// <returns></returns>
        private string InputColValue(XmlDocument xDoc, int row, int col, string curKey, string subKey)
        {
            // XPath positions start at 1. For example, row 2, col 3, key Size under Font gives
            // //Rows/Row[2]/Cols/Col[3]/Font/Size.
            string xmlPath = "//Rows/Row[" + row + "]/Cols/Col[" + col + "]/";
            if (!(subKey == string.Empty)) xmlPath += subKey + "/";
            xmlPath += curKey;
            XmlNode xNode = xDoc.SelectSingleNode(xmlPath);
            // A missing node gives an empty string rather than null, so callers can call Trim
            // without a check.
            if (xNode == null) return "";
            return xNode.InnerText;
        }

    }
}
