/*
 * Gateway for deal, coupon, card, credit-account and payment calls. Every method passes its
 * request object, a fixed server method name, "post" and the caller's isBlock flag to the
 * inherited Get<T>, and returns the result typed as that method's model. Two base addresses are
 * used. Most methods use GetApiUrl(ApiURL, Public.ServerIP) as is, while the card, credit-account
 * and qrcode methods start from GetApiUrl(WlApiURL, Public.YunServerIP) and rewrite its path with
 * string.Replace before the call. The class declares no fields, so calls share no state here.
 * Every method catches all exceptions and returns null.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.SettleAccounts;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.CreditAccount;

namespace Pelvavia.Catering.Api.Trade
{
    /// <summary>
    /// Result wrappers vary by method: GatewayModel&lt;T&gt; for the three deal calls, ApiModel for
    /// most card and credit calls, and standalone models elsewhere. Callers must therefore read
    /// each result by its own declared type and test it for null.
    /// </summary>
    public class TradeGateway : BaseApi
    {
        /// <summary>
        /// 节日卷领取卷信息
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<DealPreviewReturn> DealPreview(DealPreviewRequest requestModel, bool isBlock)
        {
            try
            {
                // dealPreview and dealCommit take separate request types and return separate
                // models, so this class does not carry a preview result into the commit; a caller
                // wanting both must copy values across itself.
                return this.Get<GatewayModel<DealPreviewReturn>>(GetApiUrl(ApiURL, Public.ServerIP), "dealPreview", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
       
        /// <summary>
        /// 节日卷领取卷
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<DealCommitReturn> DealCommit(DealCommitRequest requestModel, bool isBlock)
        {
            try
            {
                return this.Get<GatewayModel<DealCommitReturn>>(GetApiUrl(ApiURL, Public.ServerIP), "dealCommit", requestModel, "post", isBlock);
            }
            catch
            {
                // As elsewhere, the exception is discarded, so a null from here carries no detail
                // of which step failed.
                return null;
            }
        }
        
        /// <summary>
        /// 取消单领卷
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<Gateway_Result> DealCancel(DealCancelRequest requestModel, bool isBlock)
        {
            try
            {
                // The payload type here is Gateway_Result, unlike the preview and commit calls,
                // which each return their own model.
                return this.Get<GatewayModel<Gateway_Result>>(GetApiUrl(ApiURL, Public.ServerIP), "dealCancel", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 电子劵撤销
        /// </summary>
        /// <param name="ccr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CancelResultModel GetCancel(CouponCancelRequest ccr, bool isBlock)
        {
            try
            {
                // The mt. prefix groups this with mt.prepare, mt.consume, mt.queryTradeDetailTQ
                // and mt.queryById; all five go to the plain ApiURL address with no path rewrite.
                return this.Get<CancelResultModel>(GetApiUrl(ApiURL, Public.ServerIP), "mt.cancel", ccr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 电子劵查询
        /// </summary>
        /// <param name="cq"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CouponDataModel GetPrepare(CouponQuery cq, bool isBlock)
        {
            try
            {
                // Each mt. method returns a standalone model rather than ApiModel, so there is no
                // shared wrapper to inspect across them.
                return this.Get<CouponDataModel>(GetApiUrl(ApiURL, Public.ServerIP), "mt.prepare", cq, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 电子劵核销
        /// </summary>
        /// <param name="vc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public VerCouponResultModel GetConsume(VirCoupon vc, bool isBlock)
        {
            try
            {
                // The VirCoupon request is handed to Get<T> unchanged; nothing here checks it
                // against an earlier mt.prepare result.
                return this.Get<VerCouponResultModel>(GetApiUrl(ApiURL, Public.ServerIP), "mt.consume", vc, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 读卡数据模型
        /// </summary>
        /// <param name="cdvr">"cardDealView";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CardDealView(CardDealViewRequst cdvr, bool isBlock)
        {
            try
            {
                // The directory and file are swapped together: if the address from GetApiUrl
                // contains pzcatering-gateway/pzgateway.do, the call goes to
                // pzcatering-web/crmapi.do with the same host and prefix. string.Replace is
                // ordinal and case-sensitive and replaces every occurrence. If the text is absent,
                // the address is used unchanged.
                return this.Get<ApiModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzcatering-gateway/pzgateway.do", "pzcatering-web/crmapi.do"), "cardDealView", cdvr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 充值
        /// </summary>
        /// <param name="cdcr">"cardDealCommit";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CardDealCommit(CardDealCommitRequest cdcr, bool isBlock)
        {
            try
            {
                // Same rewrite as CardDealView; each of the four card methods repeats the two
                // literals, so a path change has to be made in all four.
                return this.Get<ApiModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzcatering-gateway/pzgateway.do", "pzcatering-web/crmapi.do"), "cardDealCommit", cdcr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 冲正交易
        /// </summary>
        /// <param name="cdcr">"cardDealCancel";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CardDealCancel(CardDealCancelRequest cdcr, bool isBlock)
        {
            try
            {
                // The cancel call uses the same rewritten address as the commit; only the method
                // name cardDealCancel and the request type differ.
                return this.Get<ApiModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzcatering-gateway/pzgateway.do", "pzcatering-web/crmapi.do"), "cardDealCancel", cdcr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询卡
        /// </summary>
        /// <param name="cir">"cardInfo";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CardInfoReturnsModel CardInfo(CardInfoRequests cir, bool isBlock)
        {
            try
            {
                // Shares the crmapi.do rewrite with the other card calls but returns
                // CardInfoReturnsModel instead of ApiModel.
                return this.Get<CardInfoReturnsModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzcatering-gateway/pzgateway.do", "pzcatering-web/crmapi.do"), "cardInfo", cir, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询准信账户余额
        /// </summary>
        /// <param name="gdqr">"gzDealQuery";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GzDealQuery(GzDealQueryRequest gdqr, bool isBlock)
        {
            try
            {
                // Only the file name is swapped, so the directory is kept: an address ending in
                // pzcatering-gateway/pzgateway.do becomes pzcatering-gateway/credit.do. The card
                // methods, by contrast, also change the directory to pzcatering-web.
                return this.Get<ApiModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "credit.do"), "gzDealQuery", gdqr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 准信账户消费入账
        /// </summary>
        /// <param name="gdcr">"gzDealCommit";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GzDealCommit(GzDealCommitRequest gdcr, bool isBlock)
        {
            try
            {
                // GzDealCommit and GzDealCancel both name their parameter gdcr but take different
                // types, GzDealCommitRequest and GzDealCannelRequest, so the compiler keeps them
                // from being swapped.
                return this.Get<ApiModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "credit.do"), "gzDealCommit", gdcr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 准信账户冲正交易
        /// </summary>
        /// <param name="gdcr">"gzDealCancel";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GzDealCancel(GzDealCannelRequest gdcr, bool isBlock)
        {
            try
            {
                // Same credit.do rewrite and ApiModel result as the query and commit calls; only
                // the method name gzDealCancel differs.
                return this.Get<ApiModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "credit.do"), "gzDealCancel", gdcr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="qcir">"queryCustomerInfo";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public QueryCustomerInfoReturnsModel QueryCustomerInfo(QueryCustomerInfoRequest qcir, bool isBlock)
        {
            try
            {
                // Uses the credit.do rewrite like the gz methods, but returns its own
                // QueryCustomerInfoReturnsModel instead of ApiModel.
                return this.Get<QueryCustomerInfoReturnsModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "credit.do"), "queryCustomerInfo", qcir, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 柜台结账
        /// </summary>
        /// <param name="ccc">"counterCheckout";</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PaymentListItemModel CounterCheckout(CouCheckoutClass ccc, bool isBlock)
        {
            try
            {
                // Sits among the rewritten calls but uses the plain ApiURL address with no
                // Replace, and returns PaymentListItemModel rather than an ApiModel wrapper.
                return this.Get<PaymentListItemModel>(GetApiUrl(ApiURL, Public.ServerIP), "counterCheckout", ccc, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 微信退款查询
        /// </summary>
        /// <param name="icbcpqrr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel QrcodeRejectQuery(ICBCePayQrcodeRejectRequest icbcpqrr, bool isBlock)
        {
            try
            {
                // Only the file name is swapped, to icbcpay.do, as the credit calls do for
                // credit.do. This method and QrcodeReject take the same request type, so the
                // method name string alone decides which server method receives it.
                return this.Get<ICBCPayModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "icbcpay.do"), "qrcodeRejectQuery", icbcpqrr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 微信支付订单查询
        /// </summary>
        /// <param name="icbcpqqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel QrcodeQuery(ICBCePayQrcodeQueryRequest icbcpqqr, bool isBlock)
        {
            try
            {
                // All four qrcode methods return ICBCPayModel, so pay, query, refund and
                // refund-query results are read through one type.
                return this.Get<ICBCPayModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "icbcpay.do"), "qrcodeQuery", icbcpqqr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 微信退款
        /// </summary>
        /// <param name="icbcpqrr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel QrcodeReject(ICBCePayQrcodeRejectRequest icbcpqrr, bool isBlock)
        {
            try
            {
                // The request type is the same as QrcodeRejectQuery's; only the name qrcodeReject
                // differs in the call.
                return this.Get<ICBCPayModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "icbcpay.do"), "qrcodeReject", icbcpqrr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 微信支付
        /// </summary>
        /// <param name="icbcpqpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ICBCPayModel QrcodePay(ICBCePayQrcodePayRequest icbcpqpr, bool isBlock)
        {
            try
            {
                // Each of the four qrcode methods repeats the pzgateway.do to icbcpay.do rewrite;
                // a path change must be made in all of them.
                return this.Get<ICBCPayModel>(GetApiUrl(WlApiURL, Public.YunServerIP).Replace("pzgateway.do", "icbcpay.do"), "qrcodePay", icbcpqpr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 微信支付
        /// </summary>
        /// <param name="wxpr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayMicropay WxPayMicropay(WeixinPayRequest wxpr, bool isBlock)
        {
            try
            {
                // The five wx. methods go to the plain ApiURL address with no path rewrite, unlike
                // the four qrcode methods.
                return this.Get<WXPayMicropay>(GetApiUrl(ApiURL, Public.ServerIP), "wx.payMicropay", wxpr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信支付订单查询
        /// </summary>
        /// <param name="wxpoqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayMicropay WxPayOrderquery(WeixinPayOrderQueryRequest wxpoqr, bool isBlock)
        {
            try
            {
                // Returns WXPayMicropay, the same type as WxPayMicropay, so the query result can
                // be read with the same code as the payment result.
                return this.Get<WXPayMicropay>(GetApiUrl(ApiURL, Public.ServerIP), "wx.payOrderquery", wxpoqr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信退款查询
        /// </summary>
        /// <param name="wxprqr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXRefundQuery WxRefundQuery(WeixinPayRefundQueryRequest wxprqr, bool isBlock)
        {
            try
            {
                // This call has its own request and result types, WeixinPayRefundQueryRequest and
                // WXRefundQuery, unlike the refund and reverse calls, which share theirs.
                return this.Get<WXRefundQuery>(GetApiUrl(ApiURL, Public.ServerIP), "wx.refundQuery", wxprqr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信退款
        /// </summary>
        /// <param name="wxprr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayRefund WxPayRefund(WeixinPayRefundRequest wxprr, bool isBlock)
        {
            try
            {
                // WxPayRefund and WxPayReverse take WeixinPayRefundRequest and return WXPayRefund;
                // they differ only in the method name string.
                return this.Get<WXPayRefund>(GetApiUrl(ApiURL, Public.ServerIP), "wx.payRefund", wxprr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 微信回滚
        /// </summary>
        /// <param name="wxprr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXPayRefund WxPayReverse(WeixinPayRefundRequest wxprr, bool isBlock)
        {
            try
            {
                // wx.payReverse is sent with the same request shape as wx.payRefund, so the caller
                // chooses the server method by which of the two it calls.
                return this.Get<WXPayRefund>(GetApiUrl(ApiURL, Public.ServerIP), "wx.payReverse", wxprr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 支付宝支付中心支付订单查询
        /// </summary>
        public PelvaVia.Catering.Models.PayCenter.PayCenterPrePayReturnModel PayCenterQueryOrder(PayCenterPrePayRequest pcppr, bool isBlock)
        {
            try
            {
                // PayCenterQueryOrder and PayCenterQueryRefund both take PayCenterPrePayRequest.
                // The refund query returns PayCenterRefundPayReturnModel, the same model
                // PayCenterRefund returns.
                return this.Get<PelvaVia.Catering.Models.PayCenter.PayCenterPrePayReturnModel>(GetApiUrl(ApiURL, Public.ServerIP), "payCenterQueryOrder", pcppr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 支付宝支付中心退款查询
        /// </summary>
        public PelvaVia.Catering.Models.PayCenter.PayCenterRefundPayReturnModel PayCenterQueryRefund(PayCenterPrePayRequest pcppr, bool isBlock)
        {
            try
            {
                return this.Get<PelvaVia.Catering.Models.PayCenter.PayCenterRefundPayReturnModel>(GetApiUrl(ApiURL, Public.ServerIP), "payCenterQueryRefund", pcppr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 支付宝支付中心退款
        /// </summary>
        public PelvaVia.Catering.Models.PayCenter.PayCenterRefundPayReturnModel PayCenterRefund(PelvaVia.Catering.Models.PayCenter.PayCenterRefundPay pcrp, bool isBlock)
        {
            try
            {
                // The request is the fully qualified PayCenterRefundPay, a separate type from the
                // PayCenterPrePayRequest used by the two queries.
                return this.Get<PelvaVia.Catering.Models.PayCenter.PayCenterRefundPayReturnModel>(GetApiUrl(ApiURL, Public.ServerIP), "payCenterRefund", pcrp, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 支付宝支付中心支付
        /// </summary>
        public PelvaVia.Catering.Models.PayCenter.PayCenterPrePayReturnModel PayCenterPrePay(PelvaVia.Catering.Models.PayCenter.PayCenterPrePay pcpp, bool isBlock)
        {
            try
            {
                // The result type matches PayCenterQueryOrder's, so a prepay result and an order
                // query result are read through the same model.
                return this.Get<PelvaVia.Catering.Models.PayCenter.PayCenterPrePayReturnModel>(GetApiUrl(ApiURL, Public.ServerIP), "payCenterPrePay", pcpp, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 支付宝退款
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliPayClassModel AliRefundTrade(AlipayRefundRequest arr, bool isBlock)
        {
            try
            {
                // The ali. methods all return AliPayClassModel, except ali.cancelTrade, which
                // returns AliCancelTradeModel.
                return this.Get<AliPayClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.refundTrade", arr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Posts ali.refundQuery with the caller's request, and returns the AliPayClassModel result
        /// or null on any exception.
        /// </summary>
        public AliPayClassModel AliRefundQuery(AlipayRefundQueryRequest arqr, bool isBlock)
        {
            try
            {
                return this.Get<AliPayClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.refundQuery", arqr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Posts ali.queryTrade. Pay, refund and both queries share AliPayClassModel, so callers
        /// tell the cases apart by which method they called.
        /// </summary>
        public AliPayClassModel AliQueryTrade(AlipayQueryTradeRequest aqtr, bool isBlock)
        {
            try
            {
                return this.Get<AliPayClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.queryTrade", aqtr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 支付宝支付
        /// </summary>
        /// <param name="atr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliPayClassModel AliPayTrade(AlipayTradeRequest atr, bool isBlock)
        {
            try
            {
                // Like every ali. call, this goes to the plain ApiURL address; the request type
                // AlipayTradeRequest is used by no other method here.
                return this.Get<AliPayClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.payTrade", atr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 支付宝交易冲正
        /// </summary>
        /// <param name="aprr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public AliCancelTradeModel AliCancelTrade(AlipayReverseRequest aprr, bool isBlock)
        {
            try
            {
                // The cancel result uses its own AliCancelTradeModel, so code that reads
                // AliPayClassModel for the other ali. calls does not apply here.
                return this.Get<AliCancelTradeModel>(GetApiUrl(ApiURL, Public.ServerIP), "ali.cancelTrade", aprr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取团券订单信息。
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public QueryTradeDetailTQReturn QueryTradeDetailTQ(CouponCodeReq ccr, bool isBlock)
        {
            try
            {
                // This method and CheckCouponCodeSearch both post a CouponCodeReq; they differ in
                // server method name (mt.queryTradeDetailTQ or mt.queryById) and result type.
                return this.Get<QueryTradeDetailTQReturn>(GetApiUrl(ApiURL, Public.ServerIP), "mt.queryTradeDetailTQ", ccr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 检查团购码是否存在
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public CheckCouponCodeSearchModel CheckCouponCodeSearch(CouponCodeReq ccr, bool isBlock)
        {
            try
            {
                // The server method name mt.queryById does not match the C# method name, so a
                // search for the string finds only this call.
                return this.Get<CheckCouponCodeSearchModel>(GetApiUrl(ApiURL, Public.ServerIP), "mt.queryById", ccr, "post", isBlock);
            }
            catch
            {
                return null;
            }
                
        }
    }
}
