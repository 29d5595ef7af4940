/*
 * Static helpers for the cashier windows: memory trimming, zero-or-empty id tests, Unix time
 * conversion, order id creation, member payment lookup and topping price calculation.
 * CreateParamsMap builds the request parameters for the server. It stamps the time through
 * DateTimeToUnixTimestamp, then signs the fields gathered so far through CreateSign, which hashes
 * with MD5Util. DisableWPFTabletSupport uses reflection to remove tablet devices from WPF's input
 * manager. The class has no fields of its own, and GetMemberphoneAndamount is the only method that
 * reads shared state (Public.yzorwsh).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using PelvaVia.Catering.Models;
using System.Collections;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.SettleAccounts;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 窗体要使用的方法集合
    /// </summary>
    public static class WindowCommon
    {
        /// <summary>
        /// FlushMemory passes -1 for both sizes, which Windows takes as a request to trim the
        /// process working set as far as it can.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);

        /// <summary>
        /// 释放内存
        /// </summary>
        public static void FlushMemory()
        {
            GC.Collect();
            // Collect queues finalizable objects for finalization. Waiting lets their finalizers
            // finish before the working set is trimmed.
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }

        /// <summary>
        /// With the flag true, this returns true for null, empty or exactly "0"; with the flag
        /// false, it returns the opposite. Strings such as "00" or " 0" count as non-zero.
        /// </summary>
        public static bool CheckEqualSignZeroStringValue(string StrValue, bool BeOrNoEqualSignBool)
        {
            try
            {
                if (BeOrNoEqualSignBool)
                {
                    if (string.IsNullOrEmpty(StrValue) || StrValue == "0")
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (string.IsNullOrEmpty(StrValue) || StrValue == "0")
                    {
                        return false;
                    }
                    return true;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True only when packageitemid is set to something other than "0" and spellfooddetailedid
        /// is null or empty.
        /// </summary>
        public static bool GetCheckEqualSignZeroStringValue(string packageitemid, string spellfooddetailedid)
        {
            return WindowCommon.CheckEqualSignZeroStringValue(packageitemid, false) && string.IsNullOrEmpty(spellfooddetailedid);
        }

        /// <summary>
        /// This is the exact negation of GetCheckEqualSignZeroStringValue, so for any pair of
        /// inputs exactly one of the two returns true.
        /// </summary>
        public static bool GetCheckEqualSignZeroStringValueVoid(string packageitemid, string spellfooddetailedid)
        {
            return WindowCommon.CheckEqualSignZeroStringValue(packageitemid, true) || !string.IsNullOrEmpty(spellfooddetailedid);
        }

        /// <summary>
        /// 创建系统参数，timestamp，method，sign等
        /// </summary>
        public static IDictionary<string, string> CreateParamsMap(string languageid, string language, string contury, string omsid, string computerip, string method, string posNo, string posPwd, string bizContentJson)
        {
            // Order of the adds matters. The sign covers only method, posNo, timeStamp, version
            // and bizContent, because the fields added after it are not in the map when CreateSign
            // runs.
            IDictionary<string, string> paramsMap = new Dictionary<string, string>();
            paramsMap.Add("method", method);
            paramsMap.Add("posNo", posNo);
            paramsMap.Add("timeStamp", DateTimeToUnixTimestamp(DateTime.Now).ToString());
            paramsMap.Add("version", "1.0");
            paramsMap.Add("bizContent", bizContentJson);
            paramsMap.Add("sign", CreateSign(paramsMap, posPwd));
            paramsMap.Add("language_id", languageid);
            paramsMap.Add("language", language);
            paramsMap.Add("contury", contury);

            paramsMap.Add("omsid", omsid);
            paramsMap.Add("localIP", computerip);
            // GetEntryAssembly can be null, for example when called from unmanaged code. In that
            // case this library's own version is reported.
            paramsMap.Add("appVersion", (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            return paramsMap;
        }

        /// <summary>
        ///  时间转换为unixTimestamp
        /// </summary>
        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // The epoch takes the input's Kind and no time zone conversion is done. A local
            // DateTime.Now therefore counts seconds from the local-time epoch.
            var start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            // Convert.ToInt64 rounds to the nearest whole second, with halves going to even: 2.5 s
            // gives 2 and 3.5 s gives 4.
            return Convert.ToInt64((dateTime - start).TotalSeconds);
        }

        /// <summary>
        /// UnixTimestamp转换为时间 扩展方法
        /// </summary>
        public static DateTime UnixTimestampToDateTime(this DateTime target, long timestamp)
        {
            // The target's value is ignored; it only supplies the Kind. For example,
            // default(DateTime).UnixTimestampToDateTime(60) is one minute past the epoch, with
            // Unspecified kind.
            var start = new DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
            return start.AddSeconds(timestamp);
        }

        /// <summary>
        /// 创建验签
        /// </summary>
        public static string CreateSign(IDictionary<string, string> paramsMap, string posPwd)
        {
            // Keys are ordered with the default string comparer. The "sn" entry is added after
            // sorting, and Add throws ArgumentException if paramsMap already holds "sn".
            IDictionary<string, string> sortParams =
                new Dictionary<string, string>(paramsMap.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value));
            sortParams.Add("sn", MD5Util.GetMD5_32(posPwd));
            StringBuilder query = new StringBuilder();
            // For example, {method=a, posNo=1} with password p builds "method=a&posNo=1&sn="
            // followed by MD5(p), and that whole string is hashed again.
            foreach (var item in sortParams)
            {
                query.Append(item.Key);
                query.Append("=");
                query.Append(item.Value);
                query.Append("&");
            }
            var content = query.ToString().TrimEnd('&');
            return MD5Util.GetMD5_32(content);
        }

        /// <summary>
        /// 禁用WPFTablet技术支持，防止触摸消息的adorner异常（泛指）
        /// </summary>
        public static void DisableWPFTabletSupport()
        {
            // Retrieve the Tablet Device collection
            System.Windows.Input.TabletDeviceCollection devices = System.Windows.Input.Tablet.TabletDevices;

            // Nothing is done when no tablet device is present.
            if (devices.Count > 0)
            {
                // Get the internal members
                object inputManager = typeof(InputManager).InvokeMember(
                    "StylusLogic",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                    null,
                    InputManager.Current,
                    null);

                if (null != inputManager)
                {
                    // Retrieve the StylusLogic type
                    Type stylusLogic = inputManager.GetType();

                    // Each pass removes the device at index 0. The loop ends only once these calls
                    // have emptied the collection.
                    while (devices.Count > 0)
                    {
                        stylusLogic.InvokeMember(
                            "OnTabletRemoved",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                            null,
                            inputManager,
                            new object[] { (uint)0 });
                    }
                }
            }
        }

        public static string GetBizid(string billno)
        {
            // 收银机不能重复点击保存点菜，否则会报错。
            // 时间暂时到秒级别，如果远程确认的时候，菜品本来就有问题，保存的时候没有问题，那么远程确认会重新发起单号，这样可以多一次下单操作 
            return String.Format("{0}{1}{2}", billno, DateTime.Now.ToString("HHmmssffff"), new Random().Next(1000, 9999));
        }




        public static void GetMemberphoneAndamount(List<PaymentListItem> PaymentList, string serialno, out string Memberphone, out int Pmid1003_amount)
        {
            Memberphone = "";
            Pmid1003_amount = 0;
            int yzorwsh = Public.yzorwsh;
            // Lookup happens only when Public.yzorwsh is 7.
            if (yzorwsh == 7)
            {
                // Takes the first payment with pmid 1003 and the given serialno. A null
                // PaymentList makes Where throw ArgumentNullException.
                var first = PaymentList.Where<PaymentListItem>(o => o.serialno == serialno && o.pmid == 1003).FirstOrDefault<PaymentListItem>();
                if (first != null)
                {
                    Memberphone = first.memberphone;
                    // The price is converted to hundredths with rounding to nearest: 12.34 becomes
                    // 1234, even though the double product is slightly below it.
                    Pmid1003_amount = Convert.ToInt32(first.price * 100);
                }
            }
            else
            {
                // Callers see null here, but "" when the mode is 7 and no payment matches.
                Memberphone = null;
                Pmid1003_amount = 0;
            }

        }


        public static double getTpreceivableamount(Toppings ToppingsTmp, double countTmp = 1, bool maxaddpriceBool = true)
        {
            try
            {
                if (maxaddpriceBool)
                {
                    // A maxaddprice of -1 recomputes the amount. For example, pricea 3, count 2
                    // and countTmp 1 give 6.00, rounded to two places with halves away from zero.
                    if (ToppingsTmp.maxaddprice == -1)
                    {
                        //限价功能的菜品
                        return Math.Round(ToppingsTmp.pricea * (ToppingsTmp.count / countTmp), 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // The stored amount is returned as is, and countTmp is ignored.
                        return ToppingsTmp.tpreceivableamount;
                    }
                }
                else
                {
                    return Math.Round(ToppingsTmp.pricea * (ToppingsTmp.count / countTmp), 2, MidpointRounding.AwayFromZero);
                }
            }
            catch (Exception)
            {
                // A null ToppingsTmp lands here and yields 0. A countTmp of 0 does not throw,
                // because the division is floating-point and gives Infinity or NaN.
                return 0;
            }
        }

        /// <summary>
        /// 赠送标识（freeflag）：1赠送
        /// </summary>
        public enum FreeFlagSwitch
        {
            /// <summary>
            /// Only 1 is named; any other freeflag value has no member here.
            /// </summary>
            Yes = 1
        }

        /// <summary>
        /// 套餐标识（packageFlag）：1套餐
        /// </summary>
        public enum PackageFlagSwitch
        {
            Yes = 1
        }

        /// <summary>
        /// 未下单提醒（NoOrderReminder.OnSuccessed）的选择：1已下单重新开单；2商品作废；3暂存
        /// </summary>
        public enum NoOrder
        {
            PlaceOrder = 1,
            Clear = 2,
            Save = 3
        }
    }



}
