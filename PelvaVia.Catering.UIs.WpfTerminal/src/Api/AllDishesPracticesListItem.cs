namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 做法接口
    /// </summary>
   public class AllDishesPracticesListItem
    {
        /// <summary>
        /// 做法编号
        /// </summary>
        public string PNo { get; set; }
        /// <summary>
        /// 做法名称
        /// </summary>
        public string PName { get; set; }
    }
}
