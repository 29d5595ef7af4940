/*
 * Forwards five integer settings to one SettingApi instance, passing each value and the isBlock
 * flag through unchanged. Every method returns the API's result as is, or null when anything
 * inside its try block throws, so a caller cannot tell from the result why a call failed.
 */
using Pelvavia.Catering.Api.Setting;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Service.Setting
{
    public class SettingService
    {
        /// <summary>
        /// Created once per SettingService and shared by all five methods; no range or sign check
        /// is done on the integers before they are sent.
        /// </summary>
        private SettingApi settingApi = new SettingApi();
        public ApiModel SetStaffMeal(int staffmeal, bool isBlock = true)
        {
            try
            {
                // The result is returned without reading its code, so any success check is left to
                // the caller.
                return settingApi.SetStaffMeal(staffmeal, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel SetMemberCouponReminder(int value, bool isBlock = true)
        {
            try
            {
                return settingApi.SetMemberCouponReminder(value, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel SetKcDefaultOrderNumber(int number, bool isBlock = true)
        {
            try
            {
                return settingApi.SetKcDefaultOrderNumber(number, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Same pattern as the other setters: value and isBlock go straight to the matching API
        /// method.
        /// </summary>
        public ApiModel SetChineseFoodPopupModifyDishesCount(int value, bool isBlock = true)
        {
            try
            {
                return settingApi.SetChineseFoodPopupModifyDishesCount(value, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel SetInvoiceChannel(int invoiceChannel, bool isBlock = true)
        {
            try
            {
                return settingApi.SetInvoiceChannel(invoiceChannel, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
