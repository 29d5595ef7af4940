/*
 * Wraps the two order-timeout reminder calls on OffspringApi: one fetches the store's latest
 * reminder settings and the other stops a reminder. Both pass isBlock through unchanged and turn
 * any exception into a null return, so callers must null-check.
 */
using Pelvavia.Catering.Api.Offspring;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Print;

namespace PelvaVia.Catering.Service.Offspring
{
    /// <summary>
    /// 子系统
    /// </summary>
    public class OffspringService
    {
        /// <summary>
        /// One OffspringApi per service instance, shared by both methods.
        /// </summary>
        OffspringApi offspringApi = new OffspringApi();
        /// <summary>
        /// 拉去门店最新的订单超时提醒设置
        /// </summary>
        /// <returns></returns>
        public TimeoutReminderClassModel GetTickMsgget(bool isBlock = false)
        {
            // Fetching defaults isBlock to false, while stopping defaults it to true.
            try
            {
                return offspringApi.TickMsgget(isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 停止订单超时提醒
        /// </summary>
        /// <param name="trc"></param>
        /// <returns></returns>
        public ApiModel GetTickMsgstop(TimeoutReminderClass trc, bool isBlock = true)
        {
            try
            {
                return offspringApi.TickMsgstop(trc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
