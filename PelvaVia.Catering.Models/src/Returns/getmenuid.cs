/*
 * Keeps one menu id statically, shared process-wide and 0 until set.
 */
namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 点菜体恤保存菜单ID静态变量
    /// </summary>
  public static  class getmenuid
    {
       public static int getMenuid { get; set; }
    }
}
