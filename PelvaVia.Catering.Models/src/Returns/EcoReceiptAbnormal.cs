/*
 * Holds a single static flag, shared process-wide and 0 until set.
 */
namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 电子收据付款异常变量类
    /// </summary>
  public static  class EcoReceiptAbnormal
    {
        public static int EcoReceiptAbnormalFlag { get; set; }
    }
}
