/*
 * Holds remark text, status codes and a category-id list as static properties, so one copy is
 * shared by the whole process; every value starts as 0 or null until some caller assigns it.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
  public static  class BatchRemarkFromcls
    {
       public static int batchdishesstatusZheng { get; set; }

      public static string batchremarkZheng { get; set; }

      public static string batchremarkZhengTemp { get; set; }

      /// <summary>
      /// Null until assigned, so callers must create the list before adding to it.
      /// </summary>
      public static List<ReportCategoryFidcls> ReportCategoryFidList { get; set; }

      public static string batchremarkCL { get; set; }
      public static string batchremarkCLTemp { get; set; }

      public static int batchdishesstatusCl { get; set; }
      /// <summary>
      /// 套餐备注
      /// </summary>
      public static string TaoCanRemark { get; set; }
      /// <summary>
      /// 套餐备注Temp
      /// </summary>
      public static string TaoCanRemarkTemp { get; set; }
    }

   public class ReportCategoryFidcls
   {
      public int reportcategoryfid { get; set; }
   }
}
