namespace PrintFormat
{
    /// <summary>
    /// Values are cast from integers read out of the template; rowRecordSet is -1, not the next
    /// number after rowConst.
    /// </summary>
    public enum EnumRowType {
        rowValue = 0,
        rowConst = 1 , //Const
        rowRecordSet  = -1 ,//RecordSet
        rowSingle = 2 ,

        rowHead = 3 ,
        rowBody = 4,
        rowTail = 5 
    }
    public enum EnumColType
    {
        colCommand = -1 , //Command Col
        colConst = 0 , //Const Col
        colVariant = 1 , //Variant Col
        /// <summary>
        /// Marks an original column type not yet set; columns of this type are skipped when a row
        /// decides whether it is command-only.
        /// </summary>
        colNone = -2  //Col don't have original col type
    }
    /// <summary>
    /// 当一行长度大于定义打印机宽度时的处理方式
    /// </summary>
    public enum EnumSizeOverType
    {
        FULLROW = 0 ,       
        CUTSTRING = 1 , 
        DISCARD = 2,        
        CUTSTRINGS = 3,     
        DISCARDS = 4    
    }
    public enum EnumAlignType {
        alignLeft = 0 ,
        alignMIDDLE = 1 ,
        alignRight = 2
    }
}
