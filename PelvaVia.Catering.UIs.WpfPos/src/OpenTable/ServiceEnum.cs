namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// 台位服务费类型（台位 value3：0不收服务费；1比率；2定额）
    /// </summary>
    public enum ServiceEnum
    {
        /// <summary>
        /// 比率服务费
        /// </summary>
        BiLiService = 1,
        /// <summary>
        /// 定额服务费
        /// </summary>
        DingEService = 2
    }
}
