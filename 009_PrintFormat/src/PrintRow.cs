using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PrintFormat
{
    public class PrintRow
    {
        private EnumRowType mRowType;
        private EnumRowType mOriginalRowType;
        private string mRowName;
        private List<PrintCol> mCols;
        private bool mIngore;
        private bool mIsHideCommandLine;
        private bool mHideVariantEmptyLine;

        public PrintRow()
        {
            this.mOriginalRowType = EnumRowType.rowValue;
            this.mRowType = EnumRowType.rowValue;
            this.mRowName = string.Empty;
            this.mIngore = false;
            this.mIsHideCommandLine = false;
            this.mHideVariantEmptyLine = false;
            mCols = new List<PrintCol>();

        }
        public PrintRow(EnumRowType aRowType, string aRowName, bool aIngore, bool aIsHideCommandLine, bool aHideVariantEmptyLine)
        {
            this.mOriginalRowType = aRowType;
            this.mRowType = aRowType;
            this.mRowName = aRowName;
            this.mIngore = aIngore;
            this.mIsHideCommandLine = aIsHideCommandLine;
            this.mHideVariantEmptyLine = aHideVariantEmptyLine;
            mCols = new List<PrintCol>();
        }
        /// <summary>
        /// 读取格式文件中Row节点的基本项目
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public bool ReadRowBaseInfo(XmlDocument xDoc, int rowIndex)
        {
            string curKey = "RowType";
            string rowValue = GetInputVallue(xDoc, rowIndex, curKey); //0.RowType
            // Without a RowType node, nothing else is read and no columns are loaded. The hide
            // flag is still recomputed below.
            if (rowValue != string.Empty)
            {
                // This setter also overwrites RowType, so the rowRecordSet check below sees the
                // value just read.
                this.OriginalRowType = (EnumRowType)(Convert.ToInt32(rowValue));
                //0.Ingore
                curKey = "Ingore";
                rowValue = GetInputVallue(xDoc, rowIndex, curKey);
                // A missing node yields an empty string, which Convert.ToBoolean rejects with
                // FormatException. Only "True" or "False", in any case, are accepted, and "1" also
                // throws.
                this.Ingore = Convert.ToBoolean(rowValue);
                //0.HideEmptyVar
                curKey = "HideEmptyVar";
                rowValue = GetInputVallue(xDoc, rowIndex, curKey);
                this.mHideVariantEmptyLine = Convert.ToBoolean(rowValue);
                this.IsHideCommandLine = false;
                if (this.RowType == EnumRowType.rowRecordSet)
                {   //1.getRowName存放查询结果数据库表名
                    curKey = "RowName";
                    rowValue = GetInputVallue(xDoc, rowIndex, curKey);
                    this.RowName = rowValue;
                }
                //2.读取Colums                    
                ReadColInfo(xDoc, rowIndex);
            }
            //3.刷新是否隐藏
            RefreshCommandLineStatus();

            return true;
        }

        /// <summary>
        /// 获得当前Row的总列数
        /// </summary>
        /// <returns></returns>
        public int GetRowLenght()
        {
            // The width is the sum of every column's MaxSize. For example, sizes 5, 10 and 2 give
            // 17, and a row with no columns gives 0.
            int totalLength = 0;
            for (int j = 0; j < mCols.Count; j++)
            {
                totalLength += mCols[j].MaxSize;
            }
            return totalLength;
        }
        /// <summary>
        /// 从指定XML中，查询具体节点值
        /// </summary>
        /// <param name="xDoc">xml文档</param>
        /// <param name="rowIndex">行数</param>
        /// <param name="key">Xpath</param>
        /// <returns></returns>
        private string GetInputVallue(XmlDocument xDoc, int rowIndex, string key)
        {
            string rowValue = string.Empty;
            XmlNode xNode = xDoc.SelectSingleNode("//Rows/Row[" + rowIndex + "]/" + key);
            if (xNode != null)
            {
                rowValue = xNode.InnerText;
                // A node that is present but empty is treated as an error. A missing node returns
                // an empty string instead.
                if (rowValue == string.Empty) throw new Exception("Row's Value is Empty!");
                // The RowType text is turned into the enum's integer as a string so the caller can
                // parse it back. Any unknown text maps to rowValue.
                if (key == "RowType")
                {
                    switch (rowValue)
                    {
                        case "Row_Type_Const": rowValue = Convert.ToInt32(EnumRowType.rowConst).ToString(); break;
                        case "Row_Type_RecordSet": rowValue = Convert.ToInt32(EnumRowType.rowRecordSet).ToString(); break;
                        default: rowValue = Convert.ToInt32(EnumRowType.rowValue).ToString(); break;
                    }
                }
            }
            return rowValue;
        }
        /// <summary>
        /// The line is hidden only when it has at least one command column and no const or variant
        /// column. Columns of type colNone are not counted. For example, two command columns hide
        /// the line, while a command plus a const keeps it shown, and a row with no columns is
        /// never hidden.
        /// </summary>
        private void RefreshCommandLineStatus()
        {
            mIsHideCommandLine = false;
            int commCount = 0;
            int nComCount = 0;
            foreach (PrintCol col in mCols)
            {
                if (col.ColType == EnumColType.colCommand)
                {
                    commCount++;
                }
                else if (col.ColType != EnumColType.colNone)
                {
                    nComCount++;
                }
            }
            if (commCount > 0 && nComCount == 0)
                mIsHideCommandLine = true;
        }
        /// <summary>
        /// 读取格式文件的配置项Col
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool ReadColInfo(XmlDocument xDoc, int rowIndex)
        {
            // When RowType is present the row must have a Cols element, since xNode is used
            // without a null check. Every child node is counted and addressed as Col[n].
            XmlNode xNode = xDoc.SelectSingleNode("//Rows/Row[" + rowIndex + "]" + "/Cols");
            int colCount = xNode.ChildNodes.Count;
            for (int colIndex = 1; colIndex <= colCount; colIndex++)
            {
                PrintCol thisCol = new PrintCol();
                thisCol.ReadInputColInfo(xDoc, rowIndex, colIndex);
                this.mCols.Add(thisCol);
            }

            return true;
        }

        public bool AddNewCol(PrintCol aPrintCol)
        {
            bool result = true;
            mCols.Add(aPrintCol);
            return result;
        }

        public PrintCol GetCol(int index)
        {
            // An index out of range returns null instead of throwing.
            if (index < 0 || index >= mCols.Count) return null;
            return mCols[index];
        }

        /// <summary>
        /// ColType is set through its setter, so each copied column takes the source's current type
        /// as its original type. The row likewise takes the current RowType as its original.
        /// </summary>
        public PrintRow Clone()
        {
            PrintRow result = new PrintRow(this.RowType, this.RowName, this.Ingore, this.IsHideCommandLine, this.HideVariantEmptyLine);
            for (int i = 0; i < this.mCols.Count; i++)
            {
                PrintCol newCol = new PrintCol();
                newCol.Align = this.mCols[i].Align;
                newCol.ColType = this.mCols[i].ColType;
                newCol.MaxSize = this.mCols[i].MaxSize;
                newCol.SizeOver = this.mCols[i].SizeOver;
                newCol.ThisFont = this.mCols[i].ThisFont.Copy();
                newCol.ThisText = this.mCols[i].ThisText;

                result.mCols.Add(newCol);
            }
            return result;
        }
        #region 属性设置

        public int ColCount
        {
            get { return this.mCols.Count; }
        }
        /// <summary>
        /// 读取rowName字段，对查询结果的
        /// </summary>
        public string RowName
        {
            get
            {
                return mRowName;
            }
            set
            {
                mRowName = value;
            }
        }

        public EnumRowType RowType
        {
            get
            {
                return mRowType;
            }
            set
            {
                mRowType = value;
            }
        }

        /// <summary>
        /// Setting the original type resets the current type to match. Setting RowType leaves the
        /// original unchanged.
        /// </summary>
        public EnumRowType OriginalRowType
        {
            get
            {
                return mOriginalRowType;
            }
            set
            {
                mOriginalRowType = value;
                this.mRowType = this.mOriginalRowType;
            }
        }
        public bool Ingore
        {
            get
            {
                return mIngore;
            }
            set
            {
                mIngore = value;
            }
        }
        public bool IsHideCommandLine
        {
            get
            {
                return mIsHideCommandLine;
            }
            set
            {
                mIsHideCommandLine = value;
            }
        }
        public bool HideVariantEmptyLine
        {
            get
            {
                return mHideVariantEmptyLine;
            }
            set
            {
                mHideVariantEmptyLine = value;
            }
        }
        #endregion
    }
}
