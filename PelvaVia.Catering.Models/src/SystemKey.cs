namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 快捷键设置
    /// </summary>
    public class SystemKey
    {
        /// <summary>
        /// Key names are kept as plain strings, and this class does not parse or check them.
        /// </summary>
        public int PID { get; set; }
        public string Pname { get; set; }
        /// <summary>
        /// 键
        /// </summary>
        public string KeyModifiers { get; set; }
        /// <summary>
        /// 组合键
        /// </summary>
        public string Keys { get; set; }
    }
}
