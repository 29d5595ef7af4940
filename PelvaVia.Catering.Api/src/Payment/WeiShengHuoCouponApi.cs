/*
 * Redeems a coupon through the server method usecouponcode and returns a
 * GatewayModel<UseCouponModel>, or null. When deal_id is set, the reply is read with a string
 * payload and rebuilt into that shape. Otherwise it is read directly as the target type.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using System;
using System.Windows;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using Commons = PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Payment
{
    public class WeiShengHuoCouponApi:BaseApi
    {
        /// <summary>
        /// 优惠券使用
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public GatewayModel<UseCouponModel> UseCouponCode(UseCouponCodeClass requestModel,bool isBlock)
        {
            try
            {
                // A null requestModel throws here and yields null, while a deal_id that is only
                // whitespace takes the direct path below.
                if (!String.IsNullOrWhiteSpace(requestModel.deal_id))
                {
                    GatewayModel<string> res = Get<GatewayModel<string>>(GetApiUrl(ApiURL, Commons.Public.ServerIP), "usecouponcode", requestModel, "post",isBlock);
                    GatewayModel<UseCouponModel> response = new GatewayModel<UseCouponModel>();
                    response.code = res.code;
                    response.msg = res.msg;
                    response.list = new Gateway_List<UseCouponModel>();
                    response.list.res = new UseCouponModel();
                    // The string payload becomes repeal_result. If res or res.list is null, this
                    // line throws and the catch returns null.
                    response.list.res.repeal_result = res.list.res;
                    return response;
                }
                return Get<GatewayModel<UseCouponModel>>(GetApiUrl(ApiURL, Commons.Public.ServerIP), "usecouponcode", requestModel, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
