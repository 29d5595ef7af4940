namespace PelvaVia.Catering.UIs.WpfPos.RecognizeControl
{
    /// <summary>
    /// 识别器使用的常量。
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 空的识别结果列表。
        /// </summary>
        public static readonly string[] EmptyAlternates = new string[0];

        /// <summary>
        /// 简体中文的语言标识。
        /// </summary>
        public static readonly int ChsLanguageId = 2052;
    }
}
