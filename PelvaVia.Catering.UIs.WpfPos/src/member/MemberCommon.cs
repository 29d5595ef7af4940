/*
 * Wraps the member-account, grade-rule and employee-list service calls in static methods that pass
 * the service's msg and code back through out parameters. A code of "0" counts as success and
 * returns the data. Any other code, including the empty code left when the service returns
 * nothing, returns null. An exception becomes code "44444" with a localized "CRM interface not
 * responding" message, and the account lookups also write it to the log. The account lookups use
 * the shared employeeService field, while GradeRule and EmployeeList create their own service
 * objects.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Service.Member;
using System;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    ///MemberCommon 的摘要说明
    /// </summary>
    public class MemberCommon
    {
        /// <summary>
        /// One service instance is shared by every static lookup in this class.
        /// </summary>
        private static EmployeeService employeeService = new EmployeeService();
        #region 获取会员信息
        /// <summary>
        /// 获取会员信息
        /// <summary>
        /// <param name="cno">卡号<param>
        /// <param name="msg">返回消息<param>
        /// <param name="code">返回码<param>
        /// <returns> <returns>
        public static List<UserAccountInfo> UserAccount(string cno, out string msg, out string code, bool isBlock = true, int isstorecard = 0)
        {
            try
            {
                // Starts as an empty list, so a success response whose list is null returns this
                // empty list rather than null.
                List<UserAccountInfo> userInfos = new List<UserAccountInfo>();
                UserAccountReq userReq = new UserAccountReq();
                userReq.cno = cno;
                userReq.isstorecard = isstorecard;
                msg = ""; code = "";
                UserAccountInfoModel result = employeeService.GetUserAccount(userReq, isBlock);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                // If result is null, code stays "" and null is returned, so msg and code are
                // always assigned.
                if (code.Equals("0"))//发送成功
                {
                    // result is non-null here, because code can only be "0" when it was copied
                    // from result.
                    if (result.list != null)
                    {
                        userInfos = result.list.res;
                    }
                    // On success the caller gets either the empty list made above or
                    // result.list.res as the service gave it, and the service may have left that
                    // null.
                    return userInfos;
                }
                else
                {
                    // msg and code keep the service's values on this path, so the caller can still
                    // show why the lookup failed.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // msg and code are overwritten below, so any values copied from the service before
                // the exception are lost.
                Api.WriteLog("userAccount出错", ex.Source + ex.InnerException
                            + ex.Message + ex.StackTrace);
                msg = Application.Current.TryFindResource("str_CRMInterfaceIsNotResponding").ToString();
                // This value is set only in the catch blocks of this class, on top of the
                // localized message.
                code = "44444";
                return null;
            }
        }

        /// <summary>
        /// 获取会员信息
        /// <summary>
        /// <param name="cno">卡号<param>
        /// <param name="msg">返回消息<param>
        /// <param name="code">返回码<param>
        /// <returns> <returns>
        public static List<UserAccountInfo> UserAccount(string cno, out string msg, out string code, out string shop_id, bool isBlock = true, int isstroecard = 0)
        {
            try
            {
                List<UserAccountInfo> userInfos = new List<UserAccountInfo>();
                UserAccountReq userReq = new UserAccountReq();
                userReq.cno = cno;
                userReq.isstorecard = isstroecard;
                msg = ""; code = "";
                // shop_id is set before the service call so that it has a value on every return.
                // It is filled only when the lookup succeeds and the service supplied a shop_id.
                shop_id = "";
                UserAccountInfoModel result = employeeService.GetUserAccount(userReq, isBlock);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                if (code.Equals("0"))//发送成功
                {
                    if (result.shop_id != null)
                    {
                        shop_id = result.shop_id;
                    }
                    if (result.list != null)
                    {
                        userInfos = result.list.res;
                    }
                    return userInfos;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("userAccount出错", ex.Source + ex.InnerException
                            + ex.Message + ex.StackTrace);
                msg = Application.Current.TryFindResource("str_CRMInterfaceIsNotResponding").ToString();
                code = "44444";
                // Out parameters must be assigned on every path, and the compiler cannot assume
                // the try block got past its own assignment.
                shop_id = "";
                return null;
            }
        }

        /// <summary>
        /// 获取会员信息
        /// <summary>
        /// <param name="cno">卡号<param>
        /// <param name="msg">返回消息<param>
        /// <param name="code">返回码<param>
        /// <returns> <returns>
        public static UserAccountInfoForCard UserGetc2uinfo(string cno, out string msg, out string code, bool isBlock = true, int isstroecard = 0)
        {
            try
            {
                // A fresh empty object, so a success whose list is null returns this object rather
                // than null.
                UserAccountInfoForCard userInfo = new UserAccountInfoForCard();
                UserAccountReq userReq = new UserAccountReq();
                // Unlike UserAccount, the number is sent as c2u_id instead of cno, and the service
                // returns a single account object rather than a list.
                userReq.c2u_id = cno;
                userReq.isstorecard = isstroecard;
                msg = ""; code = "";
                UserAccountInfoForCardModel result = employeeService.GetUserGetc2uinfo(userReq, isBlock);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                if (code.Equals("0"))//发送成功
                {
                    if (result.list != null)
                    {
                        userInfo = result.list.res;
                    }
                    return userInfo;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("UserGetc2uinfo出错", ex.Source + ex.InnerException
                            + ex.Message + ex.StackTrace);
                msg = Application.Current.TryFindResource("str_CRMInterfaceIsNotResponding").ToString();
                code = "44444";
                return null;
            }
        }
        /// <summary>
        /// 获取现金券、可用积分、储值余额
        /// <summary>
        /// <param name="cno">卡号卡号或c2uID<param>
        /// <param name="msg">返回消息<param>
        /// <param name="code">返回码<param>
        /// <returns> <returns>
        public static UserStore UserStore(string cno, out string msg, out string code, int isstorecard = 0)
        {
            try
            {
                List<UserAccountInfo> userInfos = new List<UserAccountInfo>();
                UserStore store = new UserStore();
                UserAccountReq userReq = new UserAccountReq();
                userReq.cno = cno;
                userReq.isstorecard = isstorecard;
                msg = ""; code = "";
                // This call always blocks, whatever the caller's setting.
                UserAccountInfoModel result = employeeService.GetUserAccount(userReq,true);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                if (code.Equals("0"))//发送成功
                {
                    if (result.list != null)
                    {
                        userInfos = result.list.res;
                    }
                    // Only the first account is used. A success with no accounts returns null,
                    // just like a failed call.
                    if (userInfos != null && userInfos.Count > 0)
                    {
                        if (userInfos[0].coupons != null && userInfos[0].coupons.Count > 0)
                        {
                            // For example, a coupon titled "A" with 3 coupon_ids appends "A 3张;".
                            foreach (Coupon item in userInfos[0].coupons)
                            {
                                // Entries are appended with ";" as the separator, so the text ends
                                // in one. It stays null when there are no coupons.
                                store.cashop = store.cashop + item.title + " " + item.coupon_ids.Count() + "张;";
                            }
                        }
                        // credit is copied as it arrives, with no unit conversion.
                        store.coinop = userInfos[0].credit;
                        // The balance is in cents and is made a double before dividing, so the
                        // fraction is kept: 12345 gives 123.45. Dividing by 100 leaves at most two
                        // decimals, so the rounding only trims floating-point error.
                        store.storeop = Math.Round(((Convert.ToDouble(userInfos[0].balance)) / 100), 2);
                        return store;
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
                Api.WriteLog("userAccount出错", ex.Source + ex.InnerException
                            + ex.Message + ex.StackTrace);
                msg = Application.Current.TryFindResource("str_CRMInterfaceIsNotResponding").ToString();
                code = "44444";
                return null;
            }
        }
        #endregion
        /// <summary>
        /// 获取会员等级规则信息
        /// <summary>
        /// <param name="msg">返回消息<param>
        /// <param name="code">返回码<param>
        /// <returns> <returns>
        public static List<MemberGradeInfo> GradeRule(out string msg, out string code, out bool is_success, bool isBlock = true,int isstorecard=0)
        {
            try
            {
                List<MemberGradeInfo> gradeInfos = new List<MemberGradeInfo>();
                // A new MemberService is created on each call instead of using the shared
                // employeeService field.
                GatewayModel<PelvaVia.Catering.Models.Member.MemberGradeRuleModel> result = 
                    new MemberService().GetGradeRule(isBlock, isstorecard);
                // msg and code are null when the service returns nothing.
                msg = result?.msg;
                code = result?.code;
                if (result != null)
                {
                    if (result.code == "0")
                    {
                        // result.list and its res are read without null checks. A null there
                        // throws and is reported through the catch as code "44444".
                        gradeInfos = result.list.res.grades;
                        is_success = true;
                    }
                    else
                    {
                        is_success = false;
                    }
                }
                else
                {
                    is_success = false;
                }
                // A success with a null grades list, and any failure, both return an empty list.
                // Only the catch block returns null, so callers must handle both.
                return gradeInfos != null ? gradeInfos : new List<MemberGradeInfo>(); 
            }
            catch (Exception)
            {
                // Unlike the account lookups, this catch does not log the exception.
                msg = Application.Current.TryFindResource("str_CRMInterfaceIsNotResponding").ToString();
                code = "44444";
                is_success = false;
                return null;
            }
        }

        /// <summary>
        /// 获取员工列表信息
        /// <summary>
        /// <param name="msg">返回消息<param>
        /// <param name="code">返回码<param>
        /// <returns> <returns>
        public static void EmployeeList(out List<EmployeeListReturns> employees, out string code, out string msg,int isstorecard=0)
        {
            try
            {
                // The first argument is fixed to false here, whatever the caller needs, and a new
                // EmployeeService is made on each call.
                GatewayModel<List<EmployeeListReturns>> listModel = new EmployeeService().GetEmployeeList(false, isstorecard);
                // When the service returns nothing, msg and code are null and employees is set to
                // null below.
                msg = listModel?.msg;//消息
                code = listModel?.code;//返回码
                if (listModel != null)
                {
                    if (listModel.code == "0")
                    {
                        // list.res is read without a null check. A null list throws and ends in
                        // the catch with code "44444".
                        employees = listModel.list.res;
                    }
                    else
                    {
                        employees = null;
                    }
                }
                else
                {
                    employees = null;
                }
            }
            catch (Exception)
            {
                // employees has to be assigned here because it is an out parameter that the try
                // block may not have reached.
                msg = Application.Current.TryFindResource("str_CRMInterfaceIsNotResponding").ToString();
                code = "44444";
                employees = null;
            }
        }
    }
    /// <summary>
    /// Holds the values UserStore builds for display: cashop is the coupon text, coinop is the
    /// credit as sent, and storeop is the balance already converted from cents.
    /// </summary>
    public class UserStore
    {
        public string cashop { get; set; }//现金券
        public double coinop { get; set; }//可用积分
        public double storeop { get; set; }//储值余额
    }
}
