namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 无操作时长（锁屏判断用）
    /// </summary>
    public class OverTimeClassModel
    {
        /// <summary>
        /// 鼠标键盘静止的秒数
        /// </summary>
        public long tm { get; set; }
    }
}
