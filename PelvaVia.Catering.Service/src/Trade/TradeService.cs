/*
 * Wraps payment, coupon, stored-value card, credit-account and bill-lookup calls so that failures
 * become plain return values instead of exceptions. Two backends are held: tradeGateway serves
 * nearly every method, while tradeApi serves only the two serial-number methods, which reduce
 * their ApiModel reply to a bool. Several methods fill request fields from Public before sending,
 * using the local IPv4 address or the login number. The pay-center methods also fill bizDataModel
 * by deserializing the reply's bizData string. GetCheckCouponCodeSearch is the one method that
 * repeats a call, up to three times. An exception gives null for model-returning methods, true for
 * SerialnoExist and false for SerialnoSet.
 */
using Pelvavia.Catering.Api.Trade;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.PayCenter;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.CreditAccount;
namespace PelvaVia.Catering.Service.Trade
{
    public class TradeService
    {
        /// <summary>
        /// Used only by SerialnoExist and SerialnoSet.
        /// </summary>
        private TradeApi tradeApi = new TradeApi();
        /// <summary>
        /// Backend for every other method; one instance per TradeService, shared by all calls on
        /// it.
        /// </summary>
        private TradeGateway tradeGateway = new TradeGateway();
        /// <summary>
        /// 获取交易预览
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<DealPreviewReturn> DealPreview(DealPreviewRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The GatewayModel comes back untouched, so its status fields are left for the
                // caller to read.
                return tradeGateway.DealPreview(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取交易确认
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<DealCommitReturn> DealCommit(DealCommitRequest requestModel, bool isBlock = true)
        {
            try
            {
                // Nothing here links this commit to an earlier DealPreview; carrying preview data
                // into the commit request is left to the caller.
                return tradeGateway.DealCommit(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取交易撤销
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<Gateway_Result> DealCancel(DealCancelRequest requestModel, bool isBlock = true)
        {
            try
            {
                // The cancellation reply is typed GatewayModel<Gateway_Result>, unlike the typed
                // payloads of preview and commit.
                return tradeGateway.DealCancel(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 订单是否存在
        /// </summary>
        /// <param name="number"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public bool SerialnoExist(string number, bool isBlock = true)
        {
            try
            {
                // Only the reply's code field is read; any other content is dropped.
                ApiModel result = tradeApi.SerialnoExist(number, isBlock);
                // Code "0" is the only reply read as not present (false). A null reply, any other
                // code such as "1", or an exception all yield true, so a failed lookup reads the
                // same as an existing serial number.
                if (result != null && result.code == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }
        }
        /// <summary>
        /// 设置订单
        /// </summary>
        /// <param name="number"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public bool SerialnoSet(string number, bool isBlock = true)
        {
            try
            {
                ApiModel result = tradeApi.SerialnoSet(number, isBlock);
                // This is the opposite mapping to SerialnoExist: only code "0" returns true. Null,
                // other codes and exceptions give false, so callers cannot tell a refusal from a
                // failed call.
                if (result != null && result.code == "0")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 优惠卷撤销
        /// </summary>
        /// <param name="ccr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CancelResultModel GetCancel(PelvaVia.Catering.Models.SettleAccounts.CouponCancelRequest ccr, bool isBlock = true)
        {
            try
            {
                // CancelResultModel is returned directly, with no GatewayModel or ApiModel
                // wrapper; null means the call threw.
                return tradeGateway.GetCancel(ccr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 准备劵
        /// </summary>
        /// <param name="cq"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CouponDataModel GetPrepare(CouponQuery cq, bool isBlock = true)
        {
            try
            {
                // CouponDataModel comes back unwrapped and unchanged from the gateway.
                return tradeGateway.GetPrepare(cq, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 优惠劵消费
        /// </summary>
        /// <param name="vc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public VerCouponResultModel GetConsume(VirCoupon vc, bool isBlock = true)
        {
            try
            {
                // The VerCouponResultModel is returned exactly as the gateway produced it.
                return tradeGateway.GetConsume(vc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 新储值卡消费试算
        /// </summary>
        /// <param name="cdvr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetCardDealView(CardDealViewRequst cdvr, bool isBlock = true)
        {
            try
            {
                // Each Get-prefixed card or credit-account method here forwards to the gateway
                // method of the same name without the prefix, the commit and cancel calls
                // included.
                return tradeGateway.CardDealView(cdvr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 新储值卡储值提交
        /// </summary>
        /// <param name="cdcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetCardDealCommit(CardDealCommitRequest cdcr, bool isBlock = true)
        {
            try
            {
                // Returns a non-generic ApiModel, as do the card view and cancel calls.
                return tradeGateway.CardDealCommit(cdcr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 新储值卡储值撤销
        /// </summary>
        /// <param name="cdcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetCardDealCancel(CardDealCancelRequest cdcr, bool isBlock = true)
        {
            try
            {
                // The cancel request type differs from the commit one, but the reply shape is the
                // same plain ApiModel.
                return tradeGateway.CardDealCancel(cdcr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 储值卡储值查询
        /// </summary>
        /// <param name="cir"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CardInfoReturnsModel GetCardInfo(CardInfoRequests cir, bool isBlock = true)
        {
            try
            {
                // Returns the gateway's CardInfoReturnsModel, not wrapped in ApiModel.
                return tradeGateway.CardInfo(cir, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 挂账交易查询
        /// </summary>
        /// <param name="gdqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetGzDealQuery(GzDealQueryRequest gdqr, bool isBlock = true)
        {
            try
            {
                // The three Gz methods form a query, commit and cancel set on tradeGateway; each
                // returns a non-generic ApiModel, or null if the call threw.
                return tradeGateway.GzDealQuery(gdqr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 挂账交易提交
        /// </summary>
        /// <param name="gdcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetGzDealCommit(GzDealCommitRequest gdcr, bool isBlock = true)
        {
            try
            {
                return tradeGateway.GzDealCommit(gdcr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 挂账交易撤销
        /// </summary>
        /// <param name="gdcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetGzDealCancel(GzDealCannelRequest gdcr, bool isBlock = true)
        {
            try
            {
                // The request type is spelled GzDealCannelRequest and is passed through as is.
                return tradeGateway.GzDealCancel(gdcr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 挂账信息查询
        /// </summary>
        /// <param name="qcir"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public QueryCustomerInfoReturnsModel GetQueryCustomerInfo(QueryCustomerInfoRequest qcir, bool isBlock = true)
        {
            try
            {
                // Customer credit information comes back as QueryCustomerInfoReturnsModel,
                // unwrapped.
                return tradeGateway.QueryCustomerInfo(qcir, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 柜台结账
        /// </summary>
        /// <param name="ccc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PaymentListItemModel GetCounterCheckout(PelvaVia.Catering.Models.Requests.CouCheckoutClass ccc, bool isBlock = true)
        {
            try
            {
                // The checkout result is a single PaymentListItemModel, and the request type is
                // taken from the Requests namespace by its full name.
                return tradeGateway.CounterCheckout(ccc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 工行二维码支付查询接口
        /// </summary>
        /// <param name="icbcpqrr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel GetQrcodeRejectQuery(ICBCePayQrcodeRejectRequest icbcpqrr, bool isBlock = true)
        {
            try
            {
                // This takes a reject request type (ICBCePayQrcodeRejectRequest) and calls the
                // gateway's QrcodeRejectQuery. GetQrcodeReject below takes the same request type
                // but calls QrcodeReject instead.
                return tradeGateway.QrcodeRejectQuery(icbcpqrr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 工行二维码支付查询
        /// </summary>
        /// <param name="icbcpqqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel GetQrcodeQuery(ICBCePayQrcodeQueryRequest icbcpqqr, bool isBlock = true)
        {
            try
            {
                // All four QR-code methods return ICBCPayModel, so the method called, not the
                // result type, distinguishes pay, query and reject outcomes.
                return tradeGateway.QrcodeQuery(icbcpqqr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 工行二维码撤销
        /// </summary>
        /// <param name="icbcpqrr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel GetQrcodeReject(ICBCePayQrcodeRejectRequest icbcpqrr, bool isBlock = true)
        {
            try
            {
                return tradeGateway.QrcodeReject(icbcpqrr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 工行二维码支付
        /// </summary>
        /// <param name="icbcpqpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel GetQrcodePay(ICBCePayQrcodePayRequest icbcpqpr, bool isBlock = false)
        {
            try
            {
                // isBlock defaults to false here, while the three other QR-code methods above
                // default to true.
                return tradeGateway.QrcodePay(icbcpqpr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信刷卡支付[上下午场]
        /// </summary>
        /// <param name="wxpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayMicropay GetWxPayMicropay(WeixinPayRequest wxpr, bool isBlock = false)
        {
            try
            {
                // The caller's spbill_create_ip is replaced with the local IPv4 address from
                // Public before sending. A null wxpr throws on this line and yields null without
                // any gateway call.
                wxpr.spbill_create_ip = Commons.Public.LocalIpV4HostIP;
                return tradeGateway.WxPayMicropay(wxpr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 订单查询(上下午场)
        /// </summary>
        /// <param name="wxpoqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayMicropay GetWxPayOrderquery(WeixinPayOrderQueryRequest wxpoqr, bool isBlock = true)
        {
            try
            {
                // The order query returns the same WXPayMicropay type as the micropay call.
                return tradeGateway.WxPayOrderquery(wxpoqr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 退款查询(上下午场)
        /// </summary>
        /// <param name="wxprqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXRefundQuery GetWxRefundQuery(WeixinPayRefundQueryRequest wxprqr, bool isBlock = true)
        {
            try
            {
                // Returns WXRefundQuery, a different type from the WXPayRefund returned by the
                // refund and reverse calls.
                return tradeGateway.WxRefundQuery(wxprqr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信刷卡退款(上下午场)
        /// </summary>
        /// <param name="wxprr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayRefund GetWxPayRefund(WeixinPayRefundRequest wxprr, bool isBlock = true)
        {
            try
            {
                // Refund and reverse take the same WeixinPayRefundRequest type and both return
                // WXPayRefund; only the gateway method differs.
                return tradeGateway.WxPayRefund(wxprr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信冲正接口[上下午场]
        /// </summary>
        /// <param name="wxprr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayRefund GetWxPayReverse(WeixinPayRefundRequest wxprr, bool isBlock = true)
        {
            try
            {
                // Nothing in the request marks it as a reverse, so calling this method rather than
                // GetWxPayRefund is what selects the operation.
                return tradeGateway.WxPayReverse(wxprr, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 支付中心订单查询
        /// </summary>
        /// <param name="pcppr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PayCenterPrePayReturnModel GetPayCenterQueryOrder(PayCenterPrePayRequest pcppr, bool isBlock = false)
        {
            try
            {
                // If the gateway returns null, the next line throws and the catch returns null, so
                // null covers both a failed call and an empty reply. isBlock defaults to false
                // here, unlike the other three pay-center methods.
                PayCenterPrePayReturnModel model = tradeGateway.PayCenterQueryOrder(pcppr, isBlock);
                model.bizDataModel = new PayCenterPrePayReturn();
                // bizDataModel is filled by passing the reply's bizData through
                // Classloc.DeserializeJsonToObject into PayCenterPrePayReturn. If that throws, the
                // whole model is discarded and null is returned. This result replaces the instance
                // assigned on the line above.
                model.bizDataModel = Classloc.DeserializeJsonToObject<PayCenterPrePayReturn>(model.bizData);
                return model;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 支付中心退款查询
        /// </summary>
        /// <param name="pcppr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PayCenterRefundPayReturnModel GetPayCenterQueryRefund(PayCenterPrePayRequest pcppr, bool isBlock = true)
        {
            try
            {
                // The refund query reuses PayCenterPrePayRequest as its request type but parses
                // bizData into PayCenterRefundPayReturn.
                PayCenterRefundPayReturnModel model = tradeGateway.PayCenterQueryRefund(pcppr, isBlock);
                model.bizDataModel = new PayCenterRefundPayReturn();
                model.bizDataModel = Classloc.DeserializeJsonToObject<PayCenterRefundPayReturn>(model.bizData);
                return model;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 支付中心退款
        /// </summary>
        /// <param name="pcrp"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PayCenterRefundPayReturnModel GetPayCenterRefund(PayCenterRefundPay pcrp, bool isBlock = true)
        {
            try
            {
                // operNo is set to the current login number, replacing whatever the caller
                // supplied. A null pcrp fails here, and the method returns null without calling
                // the gateway.
                pcrp.operNo = Public.LoginNo;
                PayCenterRefundPayReturnModel model = tradeGateway.PayCenterRefund(pcrp, isBlock);
                model.bizDataModel = new PayCenterRefundPayReturn();
                model.bizDataModel = Classloc.DeserializeJsonToObject<PayCenterRefundPayReturn>(model.bizData);
                return model;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 支付中心预支付
        /// </summary>
        /// <param name="pcpp"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PayCenterPrePayReturnModel GetPayCenterPrePay(PayCenterPrePay pcpp, bool isBlock = true)
        {
            try
            {
                // clientip and operNo are both overwritten from Public, so values the caller put
                // in them are not sent.
                pcpp.clientip = Commons.Public.LocalIpV4HostIP;
                pcpp.operNo = Public.LoginNo;
                PayCenterPrePayReturnModel model = tradeGateway.PayCenterPrePay(pcpp, isBlock);
                model.bizDataModel = new PayCenterPrePayReturn();
                // Parsed the same way as in GetPayCenterQueryOrder, into PayCenterPrePayReturn.
                model.bizDataModel = Classloc.DeserializeJsonToObject<PayCenterPrePayReturn>(model.bizData);
                return model;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 支付宝异常退款业务
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliPayClassModel GetAliRefundTrade(AlipayRefundRequest arr, bool isBlock = true)
        {
            try
            {
                // Refund, refund query, order query and pay return AliPayClassModel unchanged;
                // only cancel uses a separate AliCancelTradeModel.
                return tradeGateway.AliRefundTrade(arr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 支付宝退单查询业务
        /// </summary>
        /// <param name="arqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliPayClassModel GetAliRefundQuery(AlipayRefundQueryRequest arqr, bool isBlock = false)
        {
            try
            {
                // isBlock defaults to false for refund query, order query and pay trade, but to
                // true for refund and cancel.
                return tradeGateway.AliRefundQuery(arqr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 支付宝订单查询
        /// </summary>
        /// <param name="aqtr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliPayClassModel GetAliQueryTrade(AlipayQueryTradeRequest aqtr, bool isBlock = false)
        {
            try
            {
                return tradeGateway.AliQueryTrade(aqtr, isBlock);
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// 支付宝收款交易业务
        /// </summary>
        /// <param name="atr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliPayClassModel GetAliPayTrade(AlipayTradeRequest atr, bool isBlock = false)
        {
            try
            {
                // terminal_id is set to the same local IPv4 address that the WeChat and pay-center
                // methods send in their IP fields. A null atr throws here and gives null.
                atr.terminal_id = Commons.Public.LocalIpV4HostIP;
                return tradeGateway.AliPayTrade(atr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 支付宝取消交易
        /// </summary>
        /// <param name="aprr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliCancelTradeModel GetAliCancelTrade(AlipayReverseRequest aprr, bool isBlock = true)
        {
            try
            {
                // Cancel takes an AlipayReverseRequest; the reply is returned as the gateway built
                // it.
                return tradeGateway.AliCancelTrade(aprr, isBlock);
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// 抖音消费查询
        /// </summary>
        /// <param name="ccr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public QueryTradeDetailTQReturn GetQueryTradeDetailTQ(CouponCodeReq ccr, bool isBlock = true)
        {
            try
            {
                // Uses the same CouponCodeReq request type as GetCheckCouponCodeSearch below.
                return tradeGateway.QueryTradeDetailTQ(ccr, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询抖音团购券额度
        /// </summary>
        /// <param name="ccr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CheckCouponCodeSearchModel GetCheckCouponCodeSearch(CouponCodeReq ccr, bool isBlock = false)
        {
            try
            {
                // A reply counts as usable only if code is "0", info is present and none of
                // singleValue, couponBuyPrice or dealValue equals -1. Example: code "0" with
                // dealValue -1 fails the check and triggers a second call with the same request.
                CheckCouponCodeSearchModel model = tradeGateway.CheckCouponCodeSearch(ccr, isBlock);
                if (model != null && model.code == "0" && model.info != null && model.info.singleValue != -1 && model.info.couponBuyPrice != -1 && model.info.dealValue != -1)
                {
                    return model;
                }
                else
                {
                    // Second attempt, with the same request and the same check.
                    model = tradeGateway.CheckCouponCodeSearch(ccr, isBlock);
                    if (model != null && model.code == "0" && model.info != null && model.info.singleValue != -1 && model.info.couponBuyPrice != -1 && model.info.dealValue != -1)
                    {
                        return model;
                    }
                    // The third reply is returned unchecked, so after two unusable replies the
                    // caller may still get null, a non-"0" code or -1 values.
                    return tradeGateway.CheckCouponCodeSearch(ccr, isBlock);
                }
            }
            catch
            {
                // An exception from any of the three calls ends the attempts and returns null.
                return null;
            }
        }
    }
}
