/*
 * Keeps a tab index plus an id, name and number statically, so every reader sees the last values
 * written.
 */
namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 选中外配员数据保存 for 外配员切换
    /// </summary>
  public  static class WPuser
    {
        public static int WPTabIndex { get; set; }
        public static int WPuserId { get; set; }
      public static string WPusername { get; set; }

      public static string WPuserno { get; set; }
    }
}
