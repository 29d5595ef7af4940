/*
 * Thin wrappers around back-end calls for OpenID lookup, member accounts and discount schemes.
 * Each method catches exceptions and returns null, so callers check for null and for code "0"
 * rather than catching. UserAccount also reports msg, code and shop_id through out parameters on
 * every path. GetDiscount is static and takes login and table context for its request.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.Models.Common;

namespace MobilePayAndMember
{
    public class ServiceClass
    {
        /// <summary>
        /// API client used by the two OpenID lookups.
        /// </summary>
        ApiClass ApiCls = new ApiClass();

        /// <summary>
        ///  获取二维码中的条码四获取OpenID接口
        /// </summary>
        /// <param name="RequestCls"></param>
        /// <returns></returns>
        public PayCenterClassModel GetPayCenterAuthcodetoopenidQuery(RequestClass RequestCls, bool isBlock = true)
        {
            // Any exception from the API call becomes null, which the window treats like a failed
            // lookup.
            try
            {
                // isBlock is passed through to the API unchanged.
                PayCenterClassModel result = ApiCls.GetPayCenterAuthcodetoopenid(RequestCls, isBlock);
                return result;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取微信小程序二维码中的条码获取OpenID接
        /// </summary>
        /// <param name="RequestCls"></param>
        /// <returns></returns>
        public WXClassModel GetWXAuthcodetoopenidQuery(RequestClass RequestCls, bool isBlock = true)
        {
            try
            {
                // Same shape as the pay-center lookup: the API result, or null on an exception.
                WXClassModel result = ApiCls.GetWXAuthcodetoopenid(RequestCls, isBlock);
                return result;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        ///  获取账户信息
        /// </summary>
        /// <returns></returns>
        public List<PelvaVia.Catering.Models.Member.UserAccountInfo> UserAccount(string cno, out string msg, out string code, out string shop_id)
        {
            try
            {
                List<PelvaVia.Catering.Models.Member.UserAccountInfo> listuser = new List<PelvaVia.Catering.Models.Member.UserAccountInfo>();
                // cno carries the OpenID the window resolved.
                PelvaVia.Catering.Models.Member.UserAccountReq req = new PelvaVia.Catering.Models.Member.UserAccountReq()
                {
                    cno = cno,
                    isOpenid = 1//为了查混合卡设置1
                };
                // The out values are reset first so each is assigned on every path, including when
                // the API returns null.
                msg = "";
                code = "";
                shop_id = "";
                PelvaVia.Catering.Models.Member.UserAccountInfoModel apimodel = new PelvaVia.Catering.Service.User.EmployeeService().GetUserAccount(req, true);
                if (apimodel != null)
                {
                    msg = apimodel.msg;
                    code = apimodel.code;
                }
                // With a null response code stays "" and the method returns null.
                if (code.Equals("0"))
                {
                    // shop_id is overwritten only when the response has one; otherwise it stays
                    // "".
                    if (apimodel.shop_id != null)
                    {
                        shop_id = apimodel.shop_id;
                    }
                    if (apimodel.list != null)
                    {
                        // list.res is returned as is, so success can yield an empty list, or null
                        // if res is null.
                        listuser = apimodel.list.res;
                    }
                    return listuser;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // On an exception the caller gets a localized not-responding message, code "44444"
                // and a null list, which fails the caller's "0" check.
                msg = Application.Current.TryFindResource("str_CRMInterfaceIsNotResponding").ToString();
                code = "44444";
                shop_id = "";
                return null;
            }
        }

        #region 获取优惠方案
        /// <summary>
        /// Builds a scheme request from the login number, table, grade id as a string and guest
        /// flag; returns the list only when the code is "0" and it has entries, otherwise null, so
        /// callers never get an empty list.
        /// </summary>
        public static List<PelvaVia.Catering.Models.Returns.ActivityInfo> GetDiscount(int guestflag, long memgradeid,string tableNo)
        {
            try
            {
                PelvaVia.Catering.Models.Requests.DiscountSchemeRequest discount = new PelvaVia.Catering.Models.Requests.DiscountSchemeRequest();
                discount.epno = PelvaVia.Catering.Commons.Public.LoginNo;
                discount.tableno = tableNo;
                discount.guestno = memgradeid.ToString();
                discount.guestflag = guestflag;
                PelvaVia.Catering.Models.Common.ApiModel<PelvaVia.Catering.Models.Returns.ActivityInfo> discountlist = new PelvaVia.Catering.Service.BasicData.BasicDataService().GetDiscountScheme(discount, true);
                if (discountlist != null && discountlist.code == "0")
                {
                    if (discountlist.list != null && discountlist.list.Count > 0)
                    {
                        return discountlist.list;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the request also yields null.
                return null;
            }
        }
        #endregion
    }
}
