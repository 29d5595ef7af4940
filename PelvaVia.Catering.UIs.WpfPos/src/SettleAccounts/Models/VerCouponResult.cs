using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models
{
  /// <summary>
  /// Read message whenever result is not 1.
  /// </summary>
  public class VerCouponResult
    {
        public List<string> couponCodes { get; set; }//true 券码集合
        public string dealTitle { get; set; }//true 团购标题
        public int dealid { get; set; }//true 团购id
        public double dealValue { get; set; }//true–团购价格，用于结算给商户
        public string message { get; set; }//true 说明 （核算结果的文字说明）
        public string poiid { get; set; }//true 门店id
        public int result { get; set; }//true 核销结果（1正常，其他为异常）
    }
}
