/*
 * Holds a flag, a number and a name statically; all start as 0 or null and are shared
 * process-wide.
 */
namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 服务员密码静态存储类
    /// </summary>
   public static class WaiterNos 
    {
       public static int openFlag { get; set; }
       public static string WaiterNo { get; set; }

       /// <summary>
       /// 云端服务员姓名
       /// </summary>
       public static string WaiterName { get; set; }
    }
}
