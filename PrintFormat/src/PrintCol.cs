/*
 * Holds one print column's layout (text, font, width, overflow handling, alignment and type),
 * loads it from the layout XML and fills it with runtime data. ReadInputColInfo reads each setting
 * through InputColValue, which builds a 1-based XPath under //Rows/Row[row]/Cols/Col[col]. A
 * missing or unknown value leaves the constructor default in place. SetColValue later turns a
 * variant or command column into a constant one. OriginalColType keeps the type first assigned
 * through ColType, so the two values together tell what the column was and what it is now.
 */
using System;

namespace PrintFormat
{
    public class PrintCol
    {
        #region private variant
        private string mThisText;
        private PrintFont mThisFont;         //打印列的字体属性信息
        private int mMaxSize;               //最大打印空间，以字符为单位
        private EnumSizeOverType mSizeOver;   //字符满了后的处理状态
        private EnumColType mColType;         //列类型
        /// <summary>
        /// Set only by the ColType setter on its first assignment; it stays colNone while ColType
        /// has never been assigned through the property.
        /// </summary>
        private EnumColType mOriginalColType;    //列原始类型
        private EnumAlignType mAlign;          //列的对齐方式
        #endregion
        public PrintFont ThisFont
        {
            set { mThisFont = value; }
            get { return mThisFont; }
        }

        /// <summary>
        /// 列的对齐方式
        /// </summary>
        public EnumAlignType Align
        {
            set { mAlign = value; }
            get { return mAlign; }
        }
        /// <summary>
        /// 列的类型
        /// </summary>
        public EnumColType ColType
        {
            set { mColType = value; 
                // colNone means the original type has not been recorded yet. The first value
                // assigned here, including one assigned in PrintRow.Clone, becomes the original
                // type, and later assignments leave it unchanged.
                if(OriginalColType ==  EnumColType.colNone ) mOriginalColType = mColType ; }
            get { return mColType; }
        }
        public EnumSizeOverType SizeOver
        {
            set { mSizeOver = value; }
            get { return mSizeOver; }
        }
        /// <summary>
        /// 打印内容，如果列为变量列则为变量名称，为常量列为常量内容
        /// </summary>
        public string ThisText
        {
            set { mThisText = value; }
            get { return mThisText; }
        }

        /// <summary>
        /// 列原始类型
        /// </summary>
        public EnumColType OriginalColType
        {
            get { return mOriginalColType; }
        }

        /// <summary>
        /// 列的总宽
        /// </summary>
        public int MaxSize
        {
            set { mMaxSize = value; }
            get { return mMaxSize; }
        }
        /// <summary>
        /// 初始化默认列信息
        /// </summary>
        public PrintCol()
        {
            // Written to the field directly so that OriginalColType stays colNone; the first
            // ColType assignment, for example from ReadInputColInfo, is then the one recorded.
            mColType = EnumColType.colConst;
            mOriginalColType = EnumColType.colNone;
            mMaxSize = 5;
            mSizeOver = EnumSizeOverType.FULLROW;
            mThisText = "Text";
            mAlign = EnumAlignType.alignLeft;
            mThisFont = new PrintFont();
        }
        /// <summary>
        /// 根据传进来的值加工列的内容，如果是变量列则替换进列内容，如果是命令列则判断是不是变量命令
        /// </summary>
        /// <param name="aData"></param>
        /// <returns></returns>
        public bool SetColValue(string aData)
        {
            // Always returns true. After one call a variant or command column is colConst, so a
            // second call on the same instance replaces nothing; const columns are never changed.
            bool mSuccess = true;

            string mOldThisText = ThisText ;
            if (ColType == EnumColType.colVariant)
            {
                ColType = EnumColType.colConst; //之所以不直接改 mColType 是为了保存，此时对象实际类型
                // For a variant column the incoming data replaces the variable name held in
                // ThisText.
                ThisText = aData;

                //若为中文加工全角
                if (ThisFont.FontType == "TYPE_CN_NORMAL")
                {//将半角的字符串改成全角的
                    ThisText = CommConst.ToSBC(ThisText);
                }
                else if (ThisFont.FontType == "TYPE_CN_MIX")
                {
                }

            }
            else if (ColType == EnumColType.colCommand)
            {
                ColType = EnumColType.colConst;  //之所以不直接改 mColType 是为了保存，此时对象实际类型
                // Only command columns whose text starts with COMMAND_VAR (ordinal,
                // case-sensitive) take the data; other command text stays as written, but the
                // column has still become colConst.
                if (ThisText != null && ThisText.StartsWith("COMMAND_VAR", StringComparison.Ordinal))
                    ThisText = aData;
            }
            return mSuccess;
        }


        /// <summary>
        /// 读取优化输入的列信息，初始化本类的实例
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="row"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public bool ReadInputColInfo(System.Xml.XmlDocument xDoc,int row,int colIndex)
        { 
            // Text values map onto enum members. On a fresh column an unknown or missing value
            // (InputColValue returns empty) assigns nothing here, so the type stays colConst and
            // OriginalColType stays colNone.
            string  curValue=InputColValue(xDoc,row,colIndex ,"ColType");
            switch (curValue)
            { 
                case"Col_Type_Const":
            ColType = EnumColType.colConst;
                    break;
                case"Col_Type_Variant":ColType = EnumColType.colVariant ;
                    break; 
                case"Col_Type_Command": ColType = EnumColType.colCommand;
                    break;
                default:
                 
                    break;
            }

            curValue = string.Empty;
            // Unrecognised text keeps the current SizeOver, which is FULLROW for a fresh column;
            // Align below follows the same rule with alignLeft.
            curValue=InputColValue(xDoc,row,colIndex ,"SizeOver"); 
            switch (curValue)
            { 
                case "SIZEOVER_FULL_ROW":SizeOver = EnumSizeOverType.FULLROW;
                    break;
                case "SIZEOVER_CUT_STRING": SizeOver = EnumSizeOverType.CUTSTRING;
                    break;
                 case "SIZEOVER_DISCARD": SizeOver = EnumSizeOverType.DISCARD ;
                    break;
                 case "SIZEOVER_CUT_STRING_S":SizeOver = EnumSizeOverType.CUTSTRINGS ;
                    break;

                 case "SIZEOVER_DISCARD_S":SizeOver = EnumSizeOverType.DISCARDS;
                    break;

                 default :
                    break;
            }
            curValue = string.Empty;
            curValue=InputColValue(xDoc,row,colIndex ,"Align");
            switch (curValue)
            { 
                 case "ALIGN_LEFT":
            Align = EnumAlignType.alignLeft;
                    break;
                 case "ALIGN_MIDDLE":
            Align = EnumAlignType.alignMIDDLE;
                    break;
                case "ALIGN_RIGHT":
            Align = EnumAlignType.alignRight;
                    break; 
                default:
                    break;
            }
            
            // Convert.ToInt32 throws FormatException when the MaxSize element is missing or empty,
            // because InputColValue then returns an empty string rather than null.
            MaxSize = Convert.ToInt32(InputColValue(xDoc,row,colIndex ,"MaxSize"));
            ThisText = InputColValue(xDoc,row,colIndex ,"Text");
            // Only the exact text 1 marks the font as default. Anything else, including a missing
            // element, gives false, and the three font settings are then read from the Font child
            // element and trimmed.
            ThisFont.IsDefault = (InputColValue(xDoc,row,colIndex ,"isDefault","Font") == "1" ? true : false);
            if (!ThisFont.IsDefault)
            {
                ThisFont.FontColor = InputColValue(xDoc, row, colIndex, "Color", "Font").Trim();
                ThisFont.FontSize = InputColValue(xDoc, row, colIndex, "Size", "Font").Trim();
                ThisFont.FontType = InputColValue(xDoc, row, colIndex, "Type", "Font").Trim();
            }
            return true;
        }
        private string InputColValue(System.Xml.XmlDocument xDoc ,int row,int col,string curKey)
        {
            return InputColValue(xDoc ,row ,col ,curKey ,"");
        }
        private string InputColValue(System.Xml.XmlDocument xDoc ,int row,int col,string curKey,string subKey)
        {//读取行信息相关数据
            // XPath positions are 1-based: row 2, col 3, curKey Size and subKey Font give
            // //Rows/Row[2]/Cols/Col[3]/Font/Size. SelectSingleNode returns the first match in
            // document order.
            string sTmp = "//Rows/Row[" + row + "]/Cols/Col[" + col + "]/";
            if (subKey != string.Empty)
                sTmp += subKey + "/";

            sTmp += curKey;
            System.Xml.XmlNode node = xDoc.SelectSingleNode(sTmp);
            // A missing node yields an empty string, which the callers' switches fall through as
            // unknown.
            if (node == null)
            {
                return "";
            }
            else
            {
                return node.InnerText;
            }

        }
    }//public class PrintCol
}
