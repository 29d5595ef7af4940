namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 常量.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 空备选词组数组.
        /// </summary>
        public static readonly string[] EmptyAlternates = new string[0];

        /// <summary>
        /// 简体中文语言Id.
        /// </summary>
        public static readonly int ChsLanguageId = 0x0804;
    }
}
