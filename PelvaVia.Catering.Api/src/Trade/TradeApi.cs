/*
 * Sends the two serial-number calls, serialno.exist and serialno.set, to the address from
 * GetApiUrl(ApiURL, Public.ServerIP) through the inherited Get<T>. Each wraps the caller's string
 * in an anonymous object with a single serialno property. Both return null when any exception is
 * raised, so callers check for null first.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.SettleAccounts;

namespace Pelvavia.Catering.Api.Trade
{
    public class TradeApi : BaseApi
    {
        /// <summary>
        /// 检查牌照号是否存在
        /// </summary>
        /// <param name="number">牌照号</param>
        /// <returns></returns>
        public ApiModel SerialnoExist(string number, bool isBlock)
        {
            try
            {
                // SerialnoSet builds the same single-property shape, so the property name serialno
                // must change in both places together.
                var _requestModel = new { serialno = number };
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "serialno.exist", _requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 设置牌照号
        /// </summary>
        /// <param name="number">牌照号</param>
        /// <returns></returns>
        public ApiModel SerialnoSet(string number, bool isBlock)
        {

            try
            {
                var _requestModel = new { serialno = number };
                // Only the server method name differs from SerialnoExist; a null number is placed
                // in the object as is and goes to Get<T> unchecked.
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "serialno.set", _requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
