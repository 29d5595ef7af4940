/*
 * Shows one shared popup reminder about a table's timeout and speaks it as a chain of wav files
 * built from the table number's digits and the timeout's digits. It sends a stop request when the
 * confirm button is pressed. Show creates the instance on first use. It then closes the popup,
 * reattaches its Closed handler and reopens it at a stored vertical offset. Closing always goes
 * through PopupIsOpenFalse, which saves the offset back to BasicsStaticInformationClass and resets
 * it to 0. The Closed handler then clears the instance, so the next Show builds a fresh control.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Offspring;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.TimeoutReminderPopup;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PelvaVia.Catering.UIs.WpfPos.TimeoutReminderPopup
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public class TimeoutReminderPopupClass
    {
        /// <summary>
        /// Model from the latest Show; GetSend sends it with the stop request.
        /// </summary>
        public static TimeoutReminderClass timeoutReminderClass;
        /// <summary>
        /// Single shared instance; it is null before the first Show and again after Closed runs.
        /// </summary>
        private static TimeoutReminderPopupClass TimeoutReminderPopupCls;
        private Popup popupModel;
        private TimeoutReminder TimeoutReminderCtl;
        public static void Show(TimeoutReminderClass model)
        {
            if (TimeoutReminderPopupCls == null)
            {
                TimeoutReminderPopupCls = new TimeoutReminderPopupClass();
                // The control's text is set only here, so it shows the model of the Show call that
                // created the instance.
                TimeoutReminderPopupCls.createTimeoutReminderPopupClass(model.tableNo, model.timeout);
            }
            // Closed is detached before the popup is closed below; otherwise closing an open popup
            // would run popupModel_Closed and set the instance to null just before it is reopened.
            TimeoutReminderPopupCls.popupModel.Closed -= popupModel_Closed;
            PopupIsOpenFalse();
            List<string> url = GetSound(model.tableNo, model.timeout);
            PublicClass.SoundPlayer(4, url);
            // With StaysOpen false, a click outside closes the popup and raises Closed.
            TimeoutReminderPopupCls.popupModel.StaysOpen = false;
            TimeoutReminderPopupCls.popupModel.VerticalOffset = BasicsStaticInformationClass.GetTopFrom(1);
            // Closed is removed before the reopen and added again here, so only one handler is
            // attached.
            TimeoutReminderPopupCls.popupModel.Closed += popupModel_Closed;
            TimeoutReminderPopupCls.popupModel.IsOpen = true;
            TimeoutReminderPopupCls.popupModel.Tag = "popupTimeoutReminderModel";
            timeoutReminderClass = model;
            // These flags mark the reminder as showing and not yet confirmed; GetSend and
            // popupModel_Closed change them later.
            getfromWindowFlagClass.TimeoutReminderBool = true;
            getfromWindowFlagClass.TimeoutReminderSureBool = false;
        }

        /// <summary>
        /// Builds the speech in order: table digits, a linking phrase, timeout digits, then a
        /// closing phrase. For table "12" and timeout 5 this gives "1.wav", "2.wav", the "also"
        /// phrase, "5.wav", then the "minutes" phrase. A timeout of 0 takes the else phrases here,
        /// while the control shows 0 with its non-negative messages.
        /// </summary>
        private static List<string> GetSound(string tableNo, int timeout)
        {
            List<string> tableNail = new List<string>();
            List<string> tableNohq = new List<string>();
            List<string> soundList = new List<string>();
            // Both branches yield one entry per character. An empty table number adds "", which
            // GetFigureSound drops.
            if (tableNo.Length > 1)
            {
                for (int i = 0; i < tableNo.Length; i++)
                {
                    string ss = tableNo.Substring(i, 1);
                    tableNail.Add(ss);
                }
            }
            else
            {
                tableNail.Add(tableNo);
            }
            // Math.Abs throws OverflowException for int.MinValue.
            var timeoutText = Math.Abs(timeout).ToString();
            if (timeoutText.Length > 1)
            {
                for (int i = 0; i < timeoutText.Length; i++)
                {
                    string ss = timeoutText.Substring(i, 1);
                    tableNohq.Add(ss);
                }
            }
            else
            {
                tableNohq.Add(timeoutText);
            }
            var Filesss = GetFigureSound(tableNail);
            for (int i = 0; i < Filesss.Count; i++)
            {
                soundList.Add(Filesss[i]);
            }
            if (timeout > 0)
            {
                soundList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/Therearealsotablesandtables.wav");
            }
            else
            {
                soundList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/Thedeskisoutoftime.wav");
            }
            var timeoutSounds = GetFigureSound(tableNohq);
            for (int i = 0; i < timeoutSounds.Count; i++)
            {
                soundList.Add(timeoutSounds[i]);
            }
            if (timeout > 0)
            {
                soundList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/ItsaboutminutesPleasepayattention.wav");
            }
            else
            {
                soundList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/pleasepayattention.wav");
            }
            return soundList;
        }
        /// <summary>
        /// Maps each character "0" to "9" to "&lt;digit&gt;.wav", keeping the order, and drops any
        /// other text. "A3" gives only "3.wav". Unlike the phrase files, these names carry no base
        /// directory.
        /// </summary>
        private static List<string> GetFigureSound(List<string> strList)
        {
            List<string> urlList = new List<string>();

            for (int i = 0; i < strList.Count; i++)
            {
                switch (strList[i])
                {
                    case "0":
                        urlList.Add("0.wav");
                        break;
                    case "1":
                        urlList.Add("1.wav");
                        break;
                    case "2":
                        urlList.Add("2.wav");
                        break;
                    case "3":
                        urlList.Add("3.wav");
                        break;
                    case "4":
                        urlList.Add("4.wav");
                        break;
                    case "5":
                        urlList.Add("5.wav");
                        break;
                    case "6":
                        urlList.Add("6.wav");
                        break;
                    case "7":
                        urlList.Add("7.wav");
                        break;
                    case "8":
                        urlList.Add("8.wav");
                        break;
                    case "9":
                        urlList.Add("9.wav");
                        break;
                    default:
                        break;
                }
            }
            return urlList;
        }
        /// <summary>
        /// Runs whenever the popup closes: it saves and resets the offset, clears the showing flag,
        /// and drops the instance so the next Show rebuilds the control.
        /// </summary>
        private static void popupModel_Closed(object sender, EventArgs e)
        {
            PopupIsOpenFalse();
            getfromWindowFlagClass.TimeoutReminderBool = false;
            TimeoutReminderPopupCls = null;
        }
        private TimeoutReminderPopupClass()
        {
        }

        /// <summary>
        /// 创建超时提醒弹窗
        /// </summary>
        private void createTimeoutReminderPopupClass(string tableNo, int timeout)
        {
            // The lookups rely on the reminder's XAML having a Grid named gdClse and a Button
            // named queding; a missing name gives null and a NullReferenceException on the next
            // line.
            TimeoutReminderCtl = new TimeoutReminder(tableNo, timeout);
            Grid DragPopupWindow = TimeoutReminderCtl.FindName("gdClse") as Grid;
            DragPopupWindow.MouseLeftButtonDown += gdClse_MouseDown;
            DragPopupWindow.TouchDown += gdClse_MouseDown;
            Button btnClose = TimeoutReminderCtl.FindName("queding") as Button;
            btnClose.Click += quedingbtn_Click;
            btnClose.TouchDown += quedingbtn_Click;
            // The horizontal offset puts the popup 350 pixels left of the primary screen's right
            // edge.
            popupModel = new Popup
            {
                AllowsTransparency = true,
                Child = TimeoutReminderCtl,
                HorizontalOffset = SystemParameters.PrimaryScreenWidth - 350
            };
        }

        private void myPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            PopupIsOpenFalse();
        }

        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // Clicking or touching gdClse only closes the popup; the attached Closed handler then
            // clears the instance.
            PopupIsOpenFalse();
        }

        /// <summary>
        /// Needs a non-null instance. The current offset is handed to setTopFrom before it is
        /// zeroed, and that order keeps the saved position.
        /// </summary>
        private static void PopupIsOpenFalse()
        {
            BasicsStaticInformationClass.setTopFrom(TimeoutReminderPopupCls.popupModel.VerticalOffset);
            TimeoutReminderPopupCls.popupModel.VerticalOffset = 0;
            TimeoutReminderPopupCls.popupModel.IsOpen = false;
        }

        private void quedingbtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // Errors from the stop request are logged and swallowed, so the popup stays as it was.
            try
            {
                GetSend();
            }
            catch (Exception ex)
            {
                WriteLog("quedingbtn_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private static void GetSend()
        {
            string msg = "";
            string code = "";
            // A null reply leaves code empty, so it is treated as a failure.
            ApiModel ret = new OffspringService().GetTickMsgstop(timeoutReminderClass, true);
            if (ret != null)
            {
                msg = ret.msg;
                code = ret.code;
            }
            // Only code "0" closes the popup and clears the showing flag; any other code only logs
            // the message.
            if (code == "0")
            {
                getfromWindowFlagClass.TimeoutReminderBool = false;
                PopupIsOpenFalse();
            }
            else
            {
                WriteLog("tick.msgstop出错:" + msg);
            }

            // The confirmed flag is set whether the stop request worked or not.
            getfromWindowFlagClass.TimeoutReminderSureBool = true;
        }
        #region 日志
        /// <summary>
        /// Logging errors are ignored so that logging never throws into its callers.
        /// </summary>
        private static void WriteLog(string content)
        {
            try
            {
                Api.WriteLog("", content);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
