/*
 * Sends store switch settings to the server. Each public method wraps one value in an anonymous
 * object, and the property name of that object selects which switch is set. The object goes
 * through the inherited Get helper to the setSwitchControl action, with "post" as the method
 * string, at the address built from ApiURL and Public.ServerIP. Any exception from that call is
 * caught and the method returns null, so callers must treat null as a failed call rather than as a
 * reply from the server.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System;

namespace Pelvavia.Catering.Api.Setting
{
    public class SettingApi : BaseApi
    {
        /// <summary>
        /// 员工餐开关
        /// </summary>
        /// <param name="staffmeal"></param>
        /// <returns></returns>
        public ApiModel SetStaffMeal(int staffmeal, bool isBlock)
        {
            try
            {
                // The object has only the staffmeal property, so this request carries no value for
                // any other switch.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setSwitchControl", new { staffmeal = staffmeal }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public ApiModel SetMemberCouponReminder(int value, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setSwitchControl", new { kyshowcoupon = value }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Unlike the other setters, isBlock defaults to true here. The @ only escapes the C#
        /// keyword, so the anonymous property is named default; calling with number 4 builds an
        /// object whose single property default holds 4.
        /// </summary>
        public ApiModel SetKcDefaultOrderNumber(int number, bool isBlock = true)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setSwitchControl", new { @default = number }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public ApiModel SetChineseFoodPopupModifyDishesCount(int value, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setSwitchControl", new { chinesePopSet = value }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public ApiModel SetInvoiceChannel(int invoiceChannel, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "setSwitchControl", new { majorChannelswitch = invoiceChannel }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
