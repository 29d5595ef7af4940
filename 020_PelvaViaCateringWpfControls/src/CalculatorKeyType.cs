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
        Key = 6
    }
}
