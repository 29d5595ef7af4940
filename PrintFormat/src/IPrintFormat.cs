namespace PrintFormat
{
    /// <summary>
    /// Implemented by a printer driver, which supplies the control bytes and turns column text into
    /// the bytes that are printed.
    /// </summary>
    public interface IPrintFormat
    {
        /// <summary>
        /// <para>获取Name指定的命令</para>
        /// <para>Name参数如：Printer Inititialize、Printer CutPaper、Printer Feed LF</para>
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        byte[] GetCommand(string Name);

        byte[] GetCustomerDefineCommand(string Name);

        byte[] GetLFCR();

        byte[] GetKickoutDrawer();

        byte[] GetDefaultControlWord();
        /// <summary>
        /// VC++使用的返回对象时出现存储溢出异常，所以用IPrintFormat这种类型的指针获取
        /// </summary>
        /// <returns></returns>
        IPrintFormat  GetPrintSettings();

        /// <summary>
        /// <para>取得扣除控制字符外的可打印字符串的长度，表头</para>
        /// <para>Percent =1 ：Normal</para>
        /// <para>Percent =2 ：DoubleSizeHigh</para>
        /// <para>Percent =4 ：QuadraleSize</para>
        /// </summary>
        /// <param name="Percent"></param>
        /// <param name="aPrintCol"></param>
        /// <returns></returns>
        int GetPrintableStringLength(int Percent, PrintCol aPrintCol);
        /// <summary>
        /// Percent follows the same scale as GetPrintableStringLength: 1 normal, 2 double height, 4
        /// quadruple.
        /// </summary>
        int GetColLength(int Percent);

        byte[] GetHalfCutControlWord();
        byte[] GetCutControlWord();
        byte[] GetAutoCutControlWord();
        int GetRowLength();

        /// <summary>
        /// 当列为变量列时，取得它可以看到的最大列宽，用来填充字符串
        /// </summary>
        /// <returns></returns>
        int GetWordLength(PrintCol aPrintCol);
        int GetByteLength(PrintCol aPrintCol);


        //********************打印格式转换的几个主要函数*****//
        byte[] GetControlWord(PrintCol pc  , string pcThisText = ""  , int pdType = 0);
        byte[] GetPrintedString(string SourceStr, PrintCol aPrintCol, int TotalMaxSize, int RemainMaxSize);
        byte[] GetFilledWord();
    }
}
