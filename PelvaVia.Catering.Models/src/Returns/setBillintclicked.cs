namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 保存按钮点击次数
    /// </summary>
  public static class setBillintclicked
    {
        /// <summary>
        /// Click count of the save/checkout button. It is kept so repeated clicks can be spotted.
        /// </summary>
        public static int is_clickedJZ { get; set; }
        /// <summary>
        /// 一键结账点击次数
        /// </summary>
        public static int is_clickedYJ { get; set; }
    }
}
