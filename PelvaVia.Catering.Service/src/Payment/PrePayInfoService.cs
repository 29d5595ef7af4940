/*
 * Reads and deletes prepayment records keyed by order number through PrePayInfoApi. Each method
 * builds a getPrePayInfoRequestsClass from its arguments, forwards it with isBlock, and returns
 * null if the call throws.
 */
using Pelvavia.Catering.Api.Payment;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.Payment
{
    /// <summary>
    /// 预付款（全时）
    /// </summary>
    public class PrePayInfoService
    {
        PrePayInfoApi PrePayInfoApi = new PrePayInfoApi();
        /// <summary>
        /// 根据订单号获取预账信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        public getPrePayInfoClass getPrePayInfo(string orderNo, string billId = "", bool isBlock = false)
        {
            try
            {
                // billId defaults to an empty string and is always sent in the billid field along
                // with orderNo.
                return PrePayInfoApi.GetPrePayInfo(new getPrePayInfoRequestsClass() { orderNo = orderNo, billid = billId }, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 根据订单号删除预账信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public ApiModel delPrePayInfo(string orderNo, bool isBlock = false)
        {
            try
            {
                // Only orderNo is set here; billid keeps whatever default
                // getPrePayInfoRequestsClass gives it.
                return PrePayInfoApi.DelPrePayInfo(new getPrePayInfoRequestsClass() { orderNo = orderNo }, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
