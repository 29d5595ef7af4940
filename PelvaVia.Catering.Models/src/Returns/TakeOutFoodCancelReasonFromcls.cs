/*
 * Holds one cancel-reason string statically, shared process-wide and null until set.
 */
namespace PelvaVia.Catering.Models.Returns
{
    public static class TakeOutFoodCancelReasonFromcls
    {
       /// <summary>
       /// 外卖菜品取消原因
       /// </summary>
     public static string TakeOutFoodCancelReason { get; set; }
    }
}
