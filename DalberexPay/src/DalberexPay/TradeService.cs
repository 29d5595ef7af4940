using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.SettleAccounts;

namespace DalberexPay
{
    /// <summary>
    /// The Dalberex (澳觅) trade calls of DalberexPayService: the same gateway methods as the POS's
    /// Alipay calls (ali.payTrade, ali.queryTrade, ali.refundTrade, ali.refundQuery), read into
    /// this plug-in's own reply models, which carry the payload under "dalberex". Any exception
    /// gives null. The calls don't block by default: DalberexPayRefundWindow makes them on a
    /// worker thread and shows its own wait animation.
    /// </summary>
    public class TradeService : BaseApi
    {
        public AliPayClassModel GetAliPayTrade(AlipayTradeRequest atr, bool isBlock = false)
        {
            try
            {
                atr.terminal_id = Public.LocalIpV4HostIP;
                return Get<AliPayClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.payTrade", atr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        public AliPayClassModel GetAliQueryTrade(AlipayQueryTradeRequest aqtr, bool isBlock = false)
        {
            try
            {
                return Get<AliPayClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.queryTrade", aqtr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        public DalberexRefundTradeModel GetAliRefundTrade(AlipayRefundRequest arr, bool isBlock = false)
        {
            try
            {
                return Get<DalberexRefundTradeModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.refundTrade", arr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        public DalberexRefundTradeModel GetAliRefundQuery(AlipayRefundQueryRequest arqr, bool isBlock = false)
        {
            try
            {
                return Get<DalberexRefundTradeModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.refundQuery", arqr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
