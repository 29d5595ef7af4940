namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models
{
    /// <summary>
    /// 预结单/账单 数据类型
    /// </summary>
    public class FinalStatementModel
    {
        /// <summary>
        /// 文本1
        /// </summary>
        public string Text1 { get; set; }
        /// <summary>
        /// 文本2
        /// </summary>
        public string Text2 { get; set; }

        /// <summary>
        /// 文本3
        /// </summary>
        public string Text3 { get; set; }

        /// <summary>
        /// 是否启用分割线
        /// </summary>
        public bool IsLine { get; set; }

        /// <summary>
        /// 是否启用上分割线
        /// </summary>
        public bool IsDrawTopLine { get; set; }
        /// <summary>
        /// 是否启用粗体
        /// </summary>
        public bool IsBold { get; set; }

        /// <summary>
        /// Zero when unset, like any int auto-property.
        /// </summary>
        public int ColumnSpan { get; set; }

        /// <summary>
        /// Null unless assigned. Readers of this model must allow for that.
        /// </summary>
        public string ControlName { get; set; }
    }

}
