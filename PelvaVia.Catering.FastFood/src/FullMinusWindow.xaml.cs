/*
 * Lets the user pick one activity of type 1 or type 2 from a paged grid of radio buttons.
 * RadDiscount and RadFullMinus choose the type; RadBtn_Checked builds ActivityInfoSelectList, and
 * WpFullMinusAdd draws one page of it. Clicking an entry runs Rads_Click, which may require
 * authorization and a reason for type 1 entries. It then raises OnSuccessed and closes with
 * DialogResult true. Pages and page carry the paging state between WpFullMinusAdd, Binding and the
 * arrow handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// FullMinusWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullMinusWindow : Window
    {
        /// <summary>
        /// Reason options handed to PreDiscountReason when a type 1 entry has dnFlag 1.
        /// </summary>
        List<dictionary> DiscountRemarkList = new List<dictionary>();
        /// <summary>
        /// 优惠方案
        /// </summary>
        List<ActivityInfo> ActivityInfoList = new List<ActivityInfo>();
        /// <summary>
        /// Clone() results of the entries of the currently selected type, preceded by a sentinel
        /// entry whose activityId is -1.
        /// </summary>
        List<ActivityInfo> ActivityInfoSelectList = new List<ActivityInfo>();

        /// <summary>
        /// The caller's current activity. It decides which type button starts checked and which
        /// entry WpFullMinusAdd preselects.
        /// </summary>
        ActivityInfo OldActivity = new ActivityInfo();

        /// <summary>
        /// Set by Authorize from the authorization window after each authorization prompt.
        /// </summary>
        private PelvaVia.Catering.Models.Requests.AuthorizationRequestsClass AuthorizationReturnsCls;

        /// <summary>
        /// 优惠方案设置后 点击确认的事件
        /// </summary>
        /// <param name="ActivityNew">优惠方案</param>
        /// <param name="Remarks">折扣原因</param>
        public delegate void OnSuccessHandler(ActivityInfo ActivityNew, string Remarks);
        
        /// <summary>
        /// Raised only from Rads_Click, just before the window closes with true. The reason is
        /// empty unless a type 1 entry with dnFlag 1 was chosen.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        public FullMinusWindow(List<ActivityInfo> ActivityInfoList, ActivityInfo OldActivity, List<dictionary> DiscountRemarkListTmp)
        {
            InitializeComponent();

            this.ActivityInfoList = ActivityInfoList;
            this.OldActivity = OldActivity;
            DiscountRemarkList = DiscountRemarkListTmp;
            Pages = 1;

            // A type 1 activity, or an id of -1 or 0 (no activity), starts on RadDiscount; type 2
            // starts on RadFullMinus. Any other combination leaves both buttons as the XAML sets
            // them.
            if (OldActivity.activityType == 1 || OldActivity.activityId == -1 || OldActivity.activityId == 0)//折扣
            {
                RadFullMinus.IsChecked = false;
                RadDiscount.IsChecked = true;
            }
            else if (OldActivity.activityType == 2)//特价菜
            {
                RadFullMinus.IsChecked = true;
                RadDiscount.IsChecked = false;
            }
        }
        private void getActivityInfoSelectList(int activityTypeTmp)
        {
            // The result holds only entries whose activityType equals the argument, each replaced
            // by its Clone() result.
            ActivityInfoSelectList = ActivityInfoList
                .Where(o => o.activityType == activityTypeTmp).ToList().Select(item => (ActivityInfo)item.Clone()).ToList();
            if (activityTypeTmp == 1)
            {
                // The sentinel always sits at index 0, so on page 1 it is the first grid child.
                // gdFullMinusChildren0IsCheckedTrue relies on this. Types other than 1 and 2 get
                // no sentinel.
                ActivityInfoSelectList.Insert(0, new ActivityInfo { activityId = -1, dnFlag = 0, activityName = Application.Current.TryFindResource("str_Nodiscount").ToString(), mutualpmid = "" });
            }
            else if (activityTypeTmp == 2)
            {
                ActivityInfoSelectList.Insert(0, new ActivityInfo { activityId = -1, dnFlag = 0, activityName = Application.Current.TryFindResource("str_Nospecialoffer").ToString(), mutualpmid = "" });
            }
        }
        //活动优惠选择
        private void WpFullMinusAdd(List<ActivityInfo> JsonModellist, int currentPage)
        {
            #region  活动优惠选择
            // Slots per page equal the grid's cells, e.g. 3 columns by 4 rows give 12 buttons per
            // page.
            int Columns = gdFullMinus.ColumnDefinitions.Count;
            int Rows = gdFullMinus.RowDefinitions.Count;
            int btnNum = Columns * Rows;

            if (JsonModellist == null)
            {
                JsonModellist = new List<ActivityInfo>();
            }
            int ndishcount = JsonModellist.Count;

            gdFullMinus.Children.Clear();
            gdFullMinus.Visibility = Visibility.Visible;
            if (ndishcount > 0)
            {
                int n = 0; //查询字典的开始调下

                int ntag = btnNum;
                if (ndishcount > ntag)
                {
                    // Ceiling division: 25 entries with 12 slots give 25 / 12 = 2, plus 1 for the
                    // remainder of 1, so 3 pages.
                    Pages = ndishcount % ntag == 0 ? ndishcount / ntag : ndishcount / ntag + 1;
                }
                else
                {
                    Pages = 1;
                }
                lblPageI.Content = currentPage.ToString();
                lblPageS.Content = Pages.ToString();

                // Every branch yields (currentPage - 1) * ntag, e.g. page 3 with 12 slots starts
                // at index 24.
                if (currentPage != Pages)
                {
                    n = (currentPage - 1) * ntag;
                }
                else
                {
                    if (currentPage == 1)
                    {
                        n = 0;
                    }
                    else
                    {
                        n = (currentPage - 1) * ntag;
                    }
                }

                for (int r = 0; r < Rows; r++)
                {
                    for (int c = 0; c < Columns; c++)
                    {
                        // Placement is row-major, and n advances even past the end, so cells after
                        // the last entry stay empty; page 3 of 25 entries shows only index 24, at
                        // row 0, column 0.
                        if (n < ndishcount)
                        {
                            // Each button carries its ActivityInfo in Tag for Rads_Click.
                            // GroupName "dis" keeps only one button checked at a time, and the
                            // rads field is overwritten with every new button.
                            rads = new RadioButton() { Content = JsonModellist[n].activityName, Tag = JsonModellist[n], Style = (System.Windows.Style)FindResource("rad_dicInfoKC"), GroupName = "dis" };
                            rads.Click += Rads_Click;
                            rads.TouchDown += Rads_Click;
                            // In full-keyboard mode, focusing a button checks it, so moving focus
                            // changes the selection.
                            if (Public.isFullKeyboard)
                            {
                                rads.GotFocus += Rads_GotFocus;
                            }
                            gdFullMinus.Children.Add(rads);
                            Grid.SetRow(rads, r);
                            Grid.SetColumn(rads, c);
                        }
                        ++n;
                    }
                }
                #region 设置默认选项
                // Preselection runs only when OldActivity's id and type exist in the list or its
                // id is at most 0. Only buttons on the current page are searched, and the first
                // match ends the method.
                if (JsonModellist.Exists(a => a.activityId == OldActivity.activityId && a.activityType == OldActivity.activityType) || OldActivity.activityId <= 0)
                {
                    foreach (RadioButton item in gdFullMinus.Children)
                    {
                        ActivityInfo info = item.Tag as ActivityInfo;
                        if (info.activityId == OldActivity.activityId && info.activityType == OldActivity.activityType)
                        {
                            // Setting IsChecked or focus in code does not raise Click, so
                            // preselection never triggers Rads_Click or closes the window.
                            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
                            {
                                Rads_GotFocus(item, null);
                                item.Focus(); 
                            }

                            else
                                item.IsChecked = true;
                            return;
                        }
                    }
                }
                #endregion
            }
            #endregion
        }
        private void Rads_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            RadioButton rads = sender as RadioButton;
            ActivityInfo activityInfoTmp = rads.Tag as ActivityInfo;
            string Reason = "";

            // Type 2 entries, and entries of any type other than 1, skip both checks and go
            // straight to OnSuccessed.
            if (activityInfoTmp.activityType == 1)//折扣
            {
                //检查折扣方案授权
                if (activityInfoTmp.activityGrade > Public.UserGrade)
                {
                    // A refused authorization unchecks the entry, falls back to the sentinel and
                    // keeps the window open.
                    if (!Authorize(activityInfoTmp.activityId))
                    {
                        rads.IsChecked = false;

                        gdFullMinusChildren0IsCheckedTrue();
                        return;
                    }
                }
                if (activityInfoTmp.dnFlag == 1)
                {
                    // The lambda copies the reason from PreDiscountReason into the local Reason,
                    // which the checks below read after the dialog returns.
                    var DiscountReasonWindows = new PreDiscountReason(DiscountRemarkList, "")
                    {
                        Background = { Opacity = 0.7 },
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    DiscountReasonWindows.OnSuccessed += (reasons) =>
                    {
                        Reason = reasons;
                    };
                    // A confirmed dialog with an empty reason and a cancelled dialog both revert
                    // the selection to the sentinel and keep this window open.
                    if ((bool)DiscountReasonWindows.ShowDialog())
                    {
                        if (string.IsNullOrEmpty(Reason))
                        {
                            rads.IsChecked = false;
                            gdFullMinusChildren0IsCheckedTrue();
                            return;
                        }
                    }
                    else
                    {
                        Reason = "";
                        rads.IsChecked = false;
                        gdFullMinusChildren0IsCheckedTrue();
                        return;
                    }
                }
            }

            OnSuccessed(activityInfoTmp, Reason);
            DialogResult = true;
            Close();
        }
        //将“无优惠”选项的IsChecked设为true
        private void gdFullMinusChildren0IsCheckedTrue()
        {
            // Only on page 1 is the first child the sentinel; on other pages this check fails and
            // nothing gets checked after a revert.
            if (((gdFullMinus.Children[0] as RadioButton).Tag as ActivityInfo).activityId == -1)
            {
                (gdFullMinus.Children[0] as RadioButton).IsChecked = true;
            }
        }
        private void Rads_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as RadioButton).IsChecked = true;
        }
        private void RadBtn_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // Switching type always restarts paging at page 1 and rebuilds the list. A button
                // with another name keeps the old list but still redraws page 1.
                Pages = 1;
                RadioButton rad = sender as RadioButton;
                rad.IsChecked = true;

                switch (rad.Name)
                {
                    case "RadDiscount":
                        getActivityInfoSelectList(1);
                        break;
                    case "RadFullMinus":
                        getActivityInfoSelectList(2);
                        break;
                    default:
                        break;
                }
                page = 1;
                WpFullMinusAdd(ActivityInfoSelectList, 1);
            }
            catch (Exception)
            { }
        }
        private void RadBtn_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as RadioButton).IsChecked = true;
        }
        //取消
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            DialogResult = false;
            Close();
        }
        private RadioButton rads;
        private void imgUp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // Binding clamps values below 1 to page 1, so on page 1 this redraws the same page.
            Binding(page - 1);
        }
        private void imgDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            Binding(page + 1);
        }
         /// <summary>
         /// Pages is the page count from the last draw. page is the page shown and stays 0 until
         /// RadBtn_Checked sets it to 1.
         /// </summary>
         int Pages = 0, page;
        public void Binding(int currentPage)
        {
            try
            {
                if (currentPage <= 0) { currentPage = 1; }

                // Requests past the last page are ignored, e.g. on page 3 of 3, imgDown's
                // Binding(4) returns here and nothing changes.
                if (Pages < currentPage)
                { return; }

                page = currentPage;

                WpFullMinusAdd(ActivityInfoSelectList, page);
            }
            catch
            { }
        }

        //授权 优惠方案2
        private bool Authorize(int dsid)
        {
            // The prompt gets the current table number and the activity id, and its ShowDialog
            // result decides whether Rads_Click continues.
            var Authorize = new AuthorizationWindow(1, FastFoodClass.KCtableNo, "" , "PreDiscountScheme", 1, dsid,Application.Current.TryFindResource("str_Authoritycheck").ToString())
            {
                Owner = this,
                ShowInTaskbar = false,
                Background = { Opacity = 0.7 }
            };

            bool b = Authorize.ShowDialog().Value;
            AuthorizationReturnsCls = Authorize.AuthorizationRequestsCls;
            return b;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Dropping these references on unload releases the activity data and the last
                // created button.
                ActivityInfoList = null;
                OldActivity = null;
                rads = null;
            }
            catch (Exception)
            {}
        }
    }
}
