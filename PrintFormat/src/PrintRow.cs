/*
 * Represents one line of a print layout: its type, record-set name, visibility flags and an
 * ordered list of PrintCol columns. ReadRowBaseInfo loads a row from the layout XML through
 * GetInputVallue, then builds the columns with ReadColInfo. It finally runs
 * RefreshCommandLineStatus, which marks rows made only of command columns as hidden. Setting
 * OriginalRowType also sets RowType, so loading sets both, while later RowType changes keep the
 * original. Clone builds a new PrintCol for each column, so SetColValue on a clone's column leaves
 * the source row's column unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PrintFormat
{
    public class PrintRow
    {
        #region PrivteVarant
        private EnumRowType mRowType;               //行类型
        private EnumRowType mOriginalRowType;        //原始行类型
        private string mRowName;                    //记录集的名称
        private List<PrintCol> mCols;               //Cols Object
        private bool mIngore;                       //是否忽略这一行
        private bool mIsHideCommandLine;            //是否隐藏包含命令的行例如换行，进纸，剪纸命令行
        private bool mHideVariantEmptyLine;         //当Record集为空时是否显示

        #endregion
        #region Contstructors 
        public PrintRow()
        {
            mOriginalRowType = EnumRowType.rowValue;
            mRowType = EnumRowType.rowValue;
            mRowName = string.Empty;
            mIngore = false;
            mIsHideCommandLine = false;
            mHideVariantEmptyLine = false;
            mCols = new List<PrintCol>();
        }
        /// <summary>
        /// 全参数行信息初始化
        /// </summary>
        /// <param name="aRowType"></param>
        /// <param name="aRowName"></param>
        /// <param name="aIngore"></param>
        /// <param name="aIsHideCommandLine"></param>
        /// <param name="aHideVariantEmptyLine"></param>
        public PrintRow(EnumRowType aRowType ,string aRowName ,bool aIngore,bool aIsHideCommandLine,bool aHideVariantEmptyLine)
        {
            mOriginalRowType = aRowType;
            mRowType = aRowType;
            mRowName = aRowName;
            mIngore = aIngore;
            mIsHideCommandLine = aIsHideCommandLine;
            mHideVariantEmptyLine = aHideVariantEmptyLine;
            mCols = new List<PrintCol>();
        }
        #endregion
        /// <summary>
        /// 读取行的基本信息
        /// </summary>
        /// <param name="xDoc">XML</param>
        /// <param name="rowIndex">Index</param>
        /// <returns></returns>
        public bool ReadRowBaseInfo(XmlDocument xDoc ,int rowIndex )
        {

            string curKey = "RowType";

            // GetInputVallue already turns the RowType text into a numeric string. An empty result
            // means the Row has no RowType or an empty one, and then the flags, name and columns
            // are all skipped.
            string curValue = GetInputVallue(xDoc, rowIndex, curKey);
            if (curValue != string.Empty)
            { 
                // Going through OriginalRowType also sets RowType, so both start equal; the
                // branches below test RowType.
                OriginalRowType =(EnumRowType) Convert.ToInt32(curValue);
                curKey = "Ingore";
                curValue = GetInputVallue(xDoc,rowIndex,curKey);
                // Convert.ToBoolean accepts True or False in any letter case; the empty text
                // returned for a missing Ingore element makes it throw FormatException.
                Ingore =  Convert.ToBoolean(curValue);
                

                curKey = "HideEmptyVar";
                curValue = GetInputVallue(xDoc, rowIndex, curKey);
                // Same parsing rules as Ingore, but written straight to the field.
                mHideVariantEmptyLine = Convert.ToBoolean(curValue );

                // Reset here, but recomputed from the column types by RefreshCommandLineStatus
                // below.
                IsHideCommandLine = false ;
                if (RowType == EnumRowType.rowRecordSet)
                {
                    curKey = "RowName";
                    curValue = GetInputVallue(xDoc,rowIndex,curKey);
                    RowName = curValue;
                }
                else if (RowType == EnumRowType.rowConst)
                {
                    curKey = "RowName";
                    curValue = GetInputVallue(xDoc, rowIndex, curKey);
                    // A const row keeps its existing RowName when the element is empty or missing;
                    // rows that are neither const nor record sets never read RowName.
                    if(!string.IsNullOrEmpty(curValue))
                    {
                        RowName = curValue;
                    }
                }
                ReadColInfo(xDoc,rowIndex);//***读取这行的列信息
            }
            // Also runs when no RowType was found; no columns were read then, so the row is not
            // hidden.
            RefreshCommandLineStatus();
            return true;
        }
        /// <summary>
        /// 获取一行的总长度
        /// </summary>
        public int GetRowLenght()
        {
            // Sum of the columns' MaxSize values: widths 5, 10 and 3 give 18, and a row with no
            // columns gives 0.
            int   tmpLength =0 ;
            for (int  i = 0;  i < this.mCols.Count; i++)
			{ 
			tmpLength += mCols[i].MaxSize ; 
			}
            return  tmpLength ;
        }
        /// <summary>
        /// 读取本行的状态信息
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="rowIndex"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetInputVallue( XmlDocument xDoc ,int rowIndex ,string key)
        {
            string returnValue  = string.Empty ;
            XmlNode  node = xDoc.SelectSingleNode("//Rows/Row[" + rowIndex + "]/" + key);
            //字符串为空时的情况 子节点不存在的处理
            if (node != null) 
            { 
                returnValue = node.InnerText;
                if (returnValue == string.Empty) {
                    return returnValue;
                }
                // RowType is the only key whose text is translated. Row_Type_Const becomes 1,
                // Row_Type_RecordSet becomes -1 and any other non-empty text becomes 0 (rowValue),
                // matching the EnumRowType values.
                if (key == "RowType")
                {
                    switch (returnValue )
                    {
                        case "Row_Type_Const":
                            returnValue = Convert.ToInt32(EnumRowType.rowConst).ToString();
                            break;
                        case "Row_Type_RecordSet":
                            returnValue = Convert.ToInt32(EnumRowType.rowRecordSet).ToString();
                            break;
                        default:
                            returnValue = Convert.ToInt32( EnumRowType.rowValue).ToString();
                            break;
                    }
                }
            }
            return returnValue;
        }

        //***************刷新是否是命令行，只含命令的行不显示出来////
        private void RefreshCommandLineStatus()
        {
            // The flag depends only on column types: at least one colCommand and no other typed
            // column. [command, command] hides the row, [command, const] does not, and a row with
            // no columns is never hidden. colNone columns count in neither total. Only
            // ReadRowBaseInfo calls this, so AddNewCol and SetColValue do not update the flag.
            this.mIsHideCommandLine = false;
            int tmpCommandCount = 0, tmpNotCommandCount = 0;
            foreach (PrintCol  o  in this.mCols)
            {
                if (o.ColType == EnumColType.colCommand)
                {
                    tmpCommandCount++;
                }
                else if (o.ColType != EnumColType.colNone)
                {
                    tmpNotCommandCount++;
                }
            }
            if (tmpCommandCount > 0 && tmpNotCommandCount == 0) this.mIsHideCommandLine = true;
        }
        /// <summary>
        /// reader col base info
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool  ReadColInfo(XmlDocument xDoc, int rowIndex)
        {
            string curXPath = string.Empty;
            // Throws NullReferenceException if the row has no Cols element. The loop runs once per
            // child node of Cols and reads Col[i] by 1-based position, so it expects every child
            // of Cols to be a Col element.
            XmlNode node = xDoc.SelectSingleNode("//Rows/Row[" +rowIndex+ "]/Cols");

            for (int i = 1, icount = node.ChildNodes.Count; i <= icount; i++)
            {
                //***读取一列的各种属性  
                PrintCol aCol = new PrintCol();
                // Columns are appended in document order, which is the 0-based order GetCol uses.
                aCol.ReadInputColInfo(xDoc, rowIndex, i);

                mCols.Add(aCol);
            }

             

            return true;
        }
        #region public method
        /// <summary>
        /// 将本行信息新加一列
        /// </summary>
        /// <param name="aPrintCol"></param>
        /// <returns></returns>
        public bool AddNewCol(PrintCol aPrintCol)
        {
            bool success = true;
            // Stores the given instance itself, not a copy, and does not re-run
            // RefreshCommandLineStatus; always returns true.
            mCols.Add(aPrintCol);
            return success;
        }
        /// <summary>
        /// 对本行的对象使用深度克隆
        /// </summary>
        /// <returns></returns>
        public PrintRow Clone()
        {
            // This constructor sets RowType and OriginalRowType from one value, so the original
            // type is copied separately afterwards.
            PrintRow clone = new PrintRow(RowType, RowName, Ingore, IsHideCommandLine, HideVariantEmptyLine);
            clone.mOriginalRowType = this.mOriginalRowType;
            // Each column is rebuilt field by field. Assigning ColType to a new PrintCol records
            // it as that column's OriginalColType, so the clone's original column type is the
            // source's current ColType, not the source's OriginalColType.
            for (int i = 0; i < this.mCols.Count; i++)
            {
                PrintCol tmpCol = new PrintCol();
                tmpCol.Align = this.mCols[i].Align  ;
                tmpCol.ColType = this.mCols[i].ColType;
                tmpCol.MaxSize = this.mCols[i].MaxSize;
                tmpCol.SizeOver = this.mCols[i].SizeOver;
                // The font comes from ThisFont.Copy() instead of reusing the source column's
                // PrintFont reference.
                tmpCol.ThisFont = this.mCols[i].ThisFont.Copy();
                tmpCol.ThisText = this.mCols[i].ThisText;
                clone.mCols.Add(tmpCol);
            }
            return clone;
        }

        /// <summary>
        /// 取得一列的对象
        /// </summary>
        /// <param name="index">列的序列号</param>
        /// <returns></returns>
        public PrintCol GetCol(int index)
        {
            // Out-of-range indexes return null instead of throwing, so callers must check the
            // result; the index is 0-based, unlike the 1-based XML positions.
            if (index < 0) return null;
            if (index >= mCols.Count) return null;
            return mCols[index];
        }
        #endregion

        #region GetterAndSetters
        public int ColCount
        {
            get { return this.mCols.Count; }
        }
        public string RowName
        {
            set { mRowName = value; }
            get { return mRowName; }
        }
        public EnumRowType RowType
        {
            set { mRowType = value; }
            get { return mRowType; }
        }
        public EnumRowType OriginalRowType
        {
            // Setting the original type also overwrites the current RowType, whereas setting
            // RowType alone leaves the original unchanged.
            set { mOriginalRowType = value;
            mRowType = mOriginalRowType;
            }
            get { return mOriginalRowType; }
        }
        public bool Ingore
        {
            set { mIngore = value; }
            get { return mIngore; }
        }
        public bool IsHideCommandLine
        {
            set { mIsHideCommandLine = value; }
            get { return mIsHideCommandLine; }
        }
        public bool HideVariantEmptyLine
        {
            set { mHideVariantEmptyLine = value; }
            get { return mHideVariantEmptyLine; }
        }
        #endregion
    }
}
