namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// The numeric values are fixed explicitly, so their order must not change if they are stored
    /// or compared as numbers.
    /// </summary>
    public enum CalculatorKeyType
    {
        /// <summary>
        /// 数字
        /// </summary>
        Num = 0,
        /// <summary>
        /// 删除
        /// </summary>
        Delete = 1,
        /// <summary>
        /// 清空
        /// </summary>
        DeleteAll = 2,
        /// <summary>
        /// 点 .
        /// </summary>
        Point = 3,
        /// <summary>
        /// 字母
        /// </summary>
        Letter = 4,
        /// <summary>
        /// 确定
        /// </summary>
        OK = 5,
        /// <summary>
        /// 按键
        /// </summary>
        Key = 6,
        /// <summary>
        /// 运算符 (typed into the text like a digit)
        /// </summary>
        Operator = 7,
        /// <summary>
        /// 账单号 (typed into the text like a digit)
        /// </summary>
        BillNum = 8,
        /// <summary>
        /// 功能键
        /// </summary>
        FunctionButton = 9,
        /// <summary>
        /// 空白键
        /// </summary>
        Blank = 10,
        /// <summary>
        /// 隐藏键盘
        /// </summary>
        Hide = 11
    }
}
