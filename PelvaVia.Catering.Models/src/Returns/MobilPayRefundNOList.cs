/*
 * Keeps a static, process-wide list of pairs linking a third-party trade number to a refund
 * request number; the list is null until assigned, so callers create it before adding.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
   public static class MobilPayRefundNOList
    {
       /// <summary>
       /// 第三方编码保存集合
       /// </summary>
       public static List<MobilPayRefundNo> MobilPayRefundNoList { get; set; }
    }

    public class MobilPayRefundNo
    {   
        /// <summary>
        /// 第三方流水编码
        /// </summary>
        public string MobilePayTradeNo { get; set; }

        /// <summary>
        /// 第三发退款唯一编码
        /// </summary>
        public string outRequestno { get; set; }
    }

}
