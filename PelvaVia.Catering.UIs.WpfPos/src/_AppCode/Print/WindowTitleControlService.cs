/*
 * Pushes printer status and operator text into the title bar control named windowTitleControl1 on
 * every open window that has one. Both public setters first ask
 * GetAllOpenWindowContainWindowTitleControl for the matching windows, then look up child elements
 * by name. The title control must therefore keep the element names imgdayin, Count, exCount and
 * Operation. Errors are logged, not thrown, so a failed update can leave some windows updated and
 * others not.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.UIs.WpfPos;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos._AppCode.Print
{
    public class WindowTitleControlService
    {

        /// <summary>设置虚拟打印图片</summary>
        public void SetPrinterImage(BitmapImage image, string uid, int count)
        {
            try
            {
                // The uid is stored in getfromWindowFlagClass before any window is touched, so it
                // is kept even when no window has a title control or an update fails.
                getfromWindowFlagClass.imgdayin = uid;
                var openWindows = GetAllOpenWindowContainWindowTitleControl();//获取所有的显示的窗体
                if (openWindows != null)
                {
                    // One try block covers the whole loop, so an exception on one window skips
                    // every window after it.
                    foreach (var w in openWindows)
                    {
                        var con = (w.FindName("windowTitleControl1") as PelvaVia.Catering.UIs.WpfPos.WindowTitleControl);
                        (con.FindName("imgdayin") as Image).Source = image;
                        (con.FindName("imgdayin") as Image).Uid = uid;
                        (con.FindName("Count") as TextBlock).Text = count.ToString();
                        // Only a uid of "1" shows the exCount badge. Any other value hides it with
                        // Hidden rather than Collapsed, so the badge keeps its layout space.
                        if (uid == "1")
                        {
                            (con.FindName("exCount") as Border).Visibility = Visibility.Visible;
                        }
                        else
                        {
                            (con.FindName("exCount") as Border).Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("PrinterWindowService,", ("SetPrinterImage出错:" + ((ex.Source + ex.InnerException) + ex.Message) + ex.StackTrace));
            }
        }

        /// <summary>
        /// Writes the same text into the Operation block of every matching window. Unlike
        /// SetPrinterImage, it keeps no copy of the value.
        /// </summary>
        public void SetUserLoginNameAndWorkType(string value)
        {
            try
            {
                var openWindows = GetAllOpenWindowContainWindowTitleControl();//获取所有的显示的窗体
                if (openWindows != null)
                {
                    foreach (var w in openWindows)
                    {
                        var con = (w.FindName("windowTitleControl1") as PelvaVia.Catering.UIs.WpfPos.WindowTitleControl);
                        (con.FindName("Operation") as TextBlock).Text = value;
                    }
                }
            }
            catch (Exception ex)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("WindowTitleControlService,", ("SetUserText出错:" + ((ex.Source + ex.InnerException) + ex.Message) + ex.StackTrace));
            }
        }

        /// <summary>获取所有包含WindowTitleControl控件的Window</summary>
        private List<Window> GetAllOpenWindowContainWindowTitleControl()
        {
            try
            {
                // Returns null when no window is open or on an exception, and an empty list when
                // windows are open but none has the title control. Callers check only for null; an
                // empty list just gives zero loop iterations.
                List<Window> retWindowList = new List<Window>();
                List<Window> rw = Global.GetAllOpenWindow();
                if (rw != null && rw.Count > 0)
                {
                    foreach (var w in rw)
                    {
                        // A window counts as matching only if this exact name resolves. A title
                        // control registered under any other name is ignored by both setters.
                        if (w.FindName("windowTitleControl1") != null)
                        {
                            retWindowList.Add(w);
                        }
                    }
                    return retWindowList;
                }
            }
            catch (Exception ex)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("WindowTitleControlService,", ("GetAllOpenWindowContainWindowTitleControl出错:" + ((ex.Source + ex.InnerException) + ex.Message) + ex.StackTrace));
            }
            return null;
        }
    }
}
