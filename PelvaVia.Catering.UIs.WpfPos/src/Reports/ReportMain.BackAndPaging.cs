/*
 * Handles the report window's back button and its up/down paging buttons, plus helpers for logging
 * and privilege prompts. Every handler branches on the shared queryflag field, which records which
 * report panel is in front. Values 1 to 10 and 12 select a report list, while 11, 31, 41 and 51
 * mark a drill-down into the bd_zdmx detail or a view reached from another report. Back moves
 * queryflag to the parent state and swaps panel visibility, sometimes re-running the parent query.
 * Paging keeps a zero-based index, a page count and a page size per report, shows index+1/count in
 * lbl_pageShow and rebinds the grid to one Skip/Take window of that report's list. The MouseDown
 * handlers swap in pressed images that the matching MouseUp handlers restore.
 */
using System;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        #region 关闭窗口
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void Img_back_MouseDown(object sender, RoutedEventArgs e)
        {
            // The null check lets this handler be called directly with null arguments, as this
            // class does with Lbl_Query_MouseDown. Marking a real event handled stops it bubbling
            // on to parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            #region 从账单流水返回账单查询页面

            // State 11 hides the bd_zdmx detail, brings bd_zdcx back, restores the description
            // label's normal style and ends in state 1.
            if (queryflag == 11)
            {
                bd_zdmx.Visibility = Visibility.Hidden;

                bd_zdcx.Visibility = Visibility.Visible;

                sp_by.Visibility = Visibility.Collapsed;

                lbl_desc.Text = zdcx_desc;

                lbl_desc.FontSize = 18;

                lbl_desc.Foreground = brush999999;

                lbl_desc.Margin = new Thickness(0, 0, 0, 0);

                sp_hj.Visibility = Visibility.Visible;

                // A committype of 2 on the saved bill query request hides the print button; any
                // other value shows it.
                if (zdcxreq.committype == 2)
                {
                    img_print.Visibility = Visibility.Collapsed;
                }
                else
                {
                    img_print.Visibility = Visibility.Visible;
                }
                // Re-runs the bill query with the saved request before the page label is written,
                // so the label reads pageindex_zdcx and pagecount_zdcx as they stand after that
                // call.
                GetBillReport(zdcxreq);

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);

                // Switching to 1 routes later paging clicks to the bill list branch.
                queryflag = 1;
            }

            #endregion
            else if (queryflag == 41)
            {
                // State 41 returns from the detail to bd_tcmx and shows lbl_tjmx again alongside
                // the print button.
                bd_zdmx.Visibility = Visibility.Hidden;

                bd_tcmx.Visibility = Visibility.Visible;

                sp_by.Visibility = Visibility.Collapsed;

                img_print.Visibility = Visibility.Visible;

                lbl_tjmx.Visibility = Visibility.Visible;

                lbl_desc.Text = tcmx_desc;

                lbl_desc.FontSize = 18;

                lbl_desc.Foreground = brush999999;

                lbl_desc.Margin = new Thickness(0, 0, 0, 0);

                sp_hj.Visibility = Visibility.Visible;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tcmx + 1, this.pagecount_tcmx);

                // The flag is set to 4 before Lbl_Query_MouseDown runs, so that handler is invoked
                // with state 4 already in place. It receives a null sender and null args.
                queryflag = 4;

                Lbl_Query_MouseDown(null, null);
            }
            else if (queryflag == 51)
            {
                // State 51 mirrors state 41 for bd_zcmx, ending in state 5 and the same re-query.
                bd_zdmx.Visibility = Visibility.Hidden;

                bd_zcmx.Visibility = Visibility.Visible;

                sp_by.Visibility = Visibility.Collapsed;

                img_print.Visibility = Visibility.Visible;

                lbl_tjmx.Visibility = Visibility.Visible;

                lbl_desc.Text = zcmx_desc;

                lbl_desc.FontSize = 18;

                lbl_desc.Foreground = brush999999;

                lbl_desc.Margin = new Thickness(0, 0, 0, 0);

                sp_hj.Visibility = Visibility.Visible;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zcmx + 1, this.pagecount_zcmx);

                queryflag = 5;

                Lbl_Query_MouseDown(null, null);
            }
            else if (queryflag == 31)
            {
                #region 历史营业额页面返回时的界面处理
                // State 31 has two levels. With the detail open it steps back to the bill list and
                // keeps 31. With the bill list open it steps back to bd_cpxs and state 3. If
                // neither panel is visible, the flag stays 31 and only the common steps below run.
                if (bd_zdmx.Visibility == Visibility.Visible)
                {
                    bd_zdcx.Visibility = Visibility.Visible;
                    lbl_desc.Text = zdcx_desc;
                    lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_zdcx + 1, pagecount_zdcx);
                    if (zdcxreq.committype == 2)
                    {
                        img_print.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        img_print.Visibility = Visibility.Visible;
                    }
                    queryflag = 31;
                }
                else if (bd_zdcx.Visibility == Visibility.Visible)
                {
                    // sp_hj is emptied and refilled with l1 to l4, so the totals bar shows the
                    // dish sales count and amount again. For example, a price_cpxszj of 1234.5
                    // shows as 1234.50 through the F2 format. Each resource key must exist,
                    // because TryFindResource returns null for a missing key and ToString would
                    // then throw.
                    sp_hj.Children.Clear();
                    l1.Content = System.Windows.Application.Current.TryFindResource("str_Numberofdishessold").ToString();
                    l2.Content = count_cpxszj.ToString();
                    l3.Content = System.Windows.Application.Current.TryFindResource("str_Totaldishessalesamount").ToString();
                    l4.Content = price_cpxszj.ToString("F2");

                    sp_hj.Children.Add(l1);
                    sp_hj.Children.Add(l2);
                    sp_hj.Children.Add(l3);
                    sp_hj.Children.Add(l4);
                    this.bd_cpxs.Visibility = System.Windows.Visibility.Visible;
                    this.bd_zdcx.Visibility = System.Windows.Visibility.Hidden;
                    img_print.Visibility = Visibility.Visible;
                    lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_cpxs + 1, pagecount_cpxs);
                    queryflag = 3;
                }
                #endregion
                // These steps run after either level, so within state 31 the detail always ends
                // hidden and lbl_desc ends with cpxs_desc in size 18 with the brush999999
                // foreground.
                bd_zdmx.Visibility = Visibility.Hidden;

                sp_by.Visibility = Visibility.Collapsed;

                lbl_desc.FontSize = 18;

                lbl_desc.Foreground = brush999999;

                lbl_desc.Margin = new Thickness(0, 0, 0, 0);

                lbl_desc.Text = cpxs_desc;

                sp_hj.Visibility = Visibility.Visible;
            }
            #region 查询非零售的折扣统计和套餐统计

            else
            {
                // Every other state maps 6 to 4 and 7 to 5 first. It then hides gd_reportData and
                // each listed report panel, and shows gd_desc.
                if (queryflag == 6)
                {
                    queryflag = 4;
                }

                if (queryflag == 7)
                {
                    queryflag = 5;
                }
                sp_hj.Visibility = Visibility.Visible;

                gd_reportData.Visibility = Visibility.Hidden;

                gd_desc.Visibility = Visibility.Visible;

                bd_zdcx.Visibility = Visibility.Hidden;

                bd_yyrb.Visibility = Visibility.Hidden;

                bd_cpxs.Visibility = Visibility.Hidden;

                bd_tcmx.Visibility = Visibility.Hidden;

                bd_tctj.Visibility = Visibility.Hidden;

                bd_zcmx.Visibility = Visibility.Hidden;

                bd_zctj.Visibility = Visibility.Hidden;

                bd_zdcx.Visibility = Visibility.Hidden;

                bd_hycz.Visibility = Visibility.Hidden;

                bd_djbg.Visibility = Visibility.Hidden;

                bd_dyrz.Visibility = Visibility.Hidden;
                bd_cpsdxs.Visibility = Visibility.Hidden;
            }
            #endregion
            // Every path clears tcdish, zcdish and their ids, so the next view does not start with
            // values left over from the previous one.
            tcdish = "";

            zcdish = "";

            tcdishid = 0;

            zcdishid = 0;
        }
        #endregion

        #region 关闭图片

        /// <summary>
        /// 关闭鼠标离开图片的动作
        /// </summary>
        private void Img_back_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the image restores back.png. Each swap builds a new BitmapImage from a pack
            // URI into the PelvaVia.Catering.Images assembly.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/back.png");

            img_back.Source = new BitmapImage(uri);
        }
        /// <summary>
        /// 关闭鼠标进入图片的动作
        /// </summary>
        private void Img_back_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering shows back-on.png until MouseLeave puts back.png back.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/back-on.png");

            img_back.Source = new BitmapImage(uri);
        }

        #endregion

        #region 写日志

        /// <summary>
        /// 写日志
        /// </summary>
        private void WriteLog(string content)
        {
            // Logs under the localized str_ReportQuery caption through the SettleAccounts Api
            // alias. That resource must be defined, since a null from TryFindResource would make
            // ToString throw.
            Api.WriteLog(Application.Current.TryFindResource("str_ReportQuery").ToString(), content);
        }

        #endregion

        #region 报表查询--没权限不能操作

        /// <summary>
        /// 没权限不能操作
        /// </summary>
        private bool Authorize(string privilegeno)
        {
            // Shows AuthorizationWindow modally over this window with the given privilege number
            // and the localized str_Authorizedoperation caption, and returns true only when the
            // dialog result is true. The nested initializer Background = { Opacity = 0.7 } changes
            // the opacity of the window's existing background brush rather than assigning a new
            // brush. Value reads the nullable dialog result directly.
            return new PublicForms.AuthorizationWindow(1, "", "", privilegeno, 0, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null) { Owner = this, ShowInTaskbar = false, Background = { Opacity = 0.7 } }.ShowDialog().Value;
        }

        #endregion

        #region 翻页键
        /// <summary>
        /// 向上翻页
        /// </summary>
        private void Img_up_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marks the event handled, and lets the handler be called with null args.
            if (e != null)
            {
                e.Handled = true;
            }
            // The pressed image is set before any bounds check, so the button looks pressed even
            // on the first page. Img_up_MouseUp restores up.png.
            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up-on.png"));
            #region 报表查询--根据当前不同的页面设置对应的翻页操作

            #region 账单查询每一页的翻页功能

            // Each branch keeps a zero-based index. At 0 it returns unchanged; otherwise it
            // decrements the index, shows index+1/count and rebinds the grid to that page's slice.
            if (queryflag == 1)
            {
                if (pageindex_zdcx == 0)
                {
                    return;
                }

                pageindex_zdcx--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);


                #region 解决上翻数据不同步

                // Example: with pagesize_zdcx at 20 and the index dropping from 2 to 1,
                // Skip(20).Take(20) binds rows 21 to 40 and the label reads 2/count. Skip and Take
                // are deferred, so the slice is enumerated when the grid reads its DataContext.
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);//减少数据库访问，减少处理时间，加快页面加载速度

                #endregion
            }

            #endregion

            #region 营业日报每一页的翻页功能

            else if (queryflag == 2)
            {
                if (pageindex_yyrb == 0)
                {
                    return;
                }
                pageindex_yyrb--;
                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_yyrb + 1, this.pagecount_yyrb);
                #region 解决上翻数据不同步
                // pageindex_yyrb is also moved by state 12, so paging either view shifts the page
                // the other resumes from.
                dg_yyrb.DataContext = list_yyrb.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 菜品销售每一页的翻页功能

            else if (queryflag == 3)
            {
                if (pageindex_cpxs == 0)
                {
                    return;
                }

                pageindex_cpxs--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_cpxs + 1, this.pagecount_cpxs);
                #region 解决上翻数据不同步
                dg_cpxs.DataContext = list_cpxs.Skip(pageindex_cpxs * pagesize_cpxs).Take(pagesize_cpxs);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 套餐明细每一页的翻页功能

            else if (queryflag == 4)
            {
                if (pageindex_tcmx == 0)
                {
                    return;
                }

                pageindex_tcmx--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tcmx + 1, this.pagecount_tcmx);

                #region 解决上翻数据不同步
                // list_tzmx backs both this grid and dg_zcmx in state 5, and each view slices it
                // with its own index and page size.
                dg_tcmx.DataContext = list_tzmx.Skip(pageindex_tcmx * pagesize_tcmx).Take(pagesize_tcmx);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 折扣明细每一页的翻页功能

            else if (queryflag == 5)
            {
                if (pageindex_zcmx == 0)
                {
                    return;
                }

                pageindex_zcmx--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zcmx + 1, this.pagecount_zcmx);

                #region 解决上翻数据不同步
                dg_zcmx.DataContext = list_tzmx.Skip(pageindex_zcmx * pagesize_zcmx).Take(pagesize_zcmx);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 套餐统计每一页的翻页功能

            else if (queryflag == 6)
            {
                if (pageindex_tctj == 0)
                {
                    return;
                }

                pageindex_tctj--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tctj + 1, this.pagecount_tctj);

                #region 解决上翻数据不同步

                // list_tztj is likewise shared by dg_tctj here and dg_zctj in state 7.
                dg_tctj.DataContext = list_tztj.Skip(pageindex_tctj * pagesize_tctj).Take(pagesize_tctj);//减少数据库访问，减少处理时间，加快页面加载速度

                #endregion
            }

            #endregion

            #region 折扣统计每一页的翻页功能

            else if (queryflag == 7)
            {
                if (pageindex_zctj == 0)
                {
                    return;
                }

                pageindex_zctj--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zctj + 1, this.pagecount_zctj);

                #region 解决上翻数据不同步

                dg_zctj.DataContext = list_tztj.Skip(pageindex_zctj * pagesize_zctj).Take(pagesize_zctj);//减少数据库访问，减少处理时间，加快页面加载速度

                #endregion
            }

            #endregion

            #region 会员充值每一页的翻页功能

            else if (queryflag == 8)
            {
                if (pageindex_hycz == 0)
                {
                    return;
                }

                pageindex_hycz--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_hycz + 1, this.pagecount_hycz);

                #region 解决上翻数据不同步

                // Member recharge rows are paged from list_hycz with the hycz index and size.
                dg_hycz.DataContext = list_hycz.Skip(pageindex_hycz * pagesize_hycz).Take(pagesize_hycz);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 等级变更每一页的翻页功能

            else if (queryflag == 9)
            {
                if (pageindex_djbg == 0)
                {
                    return;
                }

                pageindex_djbg--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_djbg + 1, this.pagecount_djbg);

                #region 解决上翻数据不同步

                dg_djbg.DataContext = list_djbg.Skip(pageindex_djbg * pagesize_djbg).Take(pagesize_djbg);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 账单查询查询从历史营业额进入的查询操作

            else if (bd_zdcx.Visibility == Visibility.Visible && queryflag == 31)
            {
                // This branch is tested before the bd_zdmx one. So with queryflag 31 and bd_zdcx
                // visible, the bill list pages even if the detail panel is also visible.
                if (pageindex_zdcx == 0)
                {
                    return;
                }

                pageindex_zdcx--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);

                #region 解决上翻数据不同步
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 账单流水--历史账单明细

            else if (bd_zdmx.Visibility == Visibility.Visible && (queryflag == 11 || queryflag == 31 || queryflag == 41 || queryflag == 51)) // 套餐统计、折扣统计从账单查询进入查看详情时
            {
                // The detail is scrolled a page through dg_zdmx.ScZcmx instead of being sliced, so
                // no page index or lbl_pageShow change happens here. A state that matches no
                // branch leaves paging untouched apart from the pressed image.
                this.dg_zdmx.ScZcmx.PageUp();
            }

            #endregion

            #region 打印日志每一页的翻页功能

            else if (queryflag == 10)
            {
                if (pageindex_dyrz == 0)
                {
                    return;
                }

                pageindex_dyrz--;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_dyrz + 1, this.pagecount_dyrz);
                // Print log rows come from list_rplr and are paged with the dyrz index and size.
                dg_dyrz.DataContext = list_rplr.Skip(pageindex_dyrz * pagesize_dyrz).Take(pagesize_dyrz);//减少数据库访问，减少处理时间，加快页面加载速度
            }

            #endregion
            #region 菜品销售详情
            else if (queryflag == 12)
            {
                if (pageindex_yyrb == 0)
                {
                    return;
                }
                pageindex_yyrb--;
                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_yyrb + 1, this.pagecount_yyrb);
                // State 12 slices cpsdxs_data with the yyrb index, size and count, sharing them
                // with state 2.
                dg_cpsdxs.DataContext = this.cpsdxs_data.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);

            }

            #endregion
            #endregion
        }
        /// <summary>
        /// 向下翻页
        /// </summary>
        private void Img_down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The pressed image is set first, as in Img_up_MouseDown, and Img_down_MouseUp
            // restores down.png.
            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down-on.png"));
            #region 报表查询--根据当前不同的页面设置对应的翻页操作

            #region 账单查询每一页的翻页功能

            if (queryflag == 1)
            {
                // The last page is index pagecount-1, so index+1 >= count stops there. For
                // example, with pagecount_zdcx at 3, index 2 returns at once. A count of 0 also
                // returns from index 0, leaving an empty report as it is.
                if (pageindex_zdcx + 1 >= pagecount_zdcx)
                {
                    return;
                }

                pageindex_zdcx++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);
                #region 解决上翻数据不同步
                // Moving from index 1 to 2 with a page size of 20, Skip(40).Take(20) binds rows 41
                // to 60, or fewer when the list ends sooner.
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 营业日报每一页的翻页功能

            else if (queryflag == 2)
            {
                if (pageindex_yyrb + 1 >= pagecount_yyrb)
                {
                    return;
                }
                pageindex_yyrb++;
                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_yyrb + 1, this.pagecount_yyrb);
                #region 解决上翻数据不同步
                dg_yyrb.DataContext = list_yyrb.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 菜品销售每一页的翻页功能

            else if (queryflag == 3)
            {
                if (pageindex_cpxs + 1 >= pagecount_cpxs)
                {
                    return;
                }

                pageindex_cpxs++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_cpxs + 1, this.pagecount_cpxs);
                #region 解决上翻数据不同步
                dg_cpxs.DataContext = list_cpxs.Skip(pageindex_cpxs * pagesize_cpxs).Take(pagesize_cpxs);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 套餐明细每一页的翻页功能

            else if (queryflag == 4)
            {
                if (pageindex_tcmx + 1 >= pagecount_tcmx)
                {
                    return;
                }

                pageindex_tcmx++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tcmx + 1, this.pagecount_tcmx);

                #region 解决上翻数据不同步
                // This is the same list_tzmx that state 5 slices with its own index.
                dg_tcmx.DataContext = list_tzmx.Skip(pageindex_tcmx * pagesize_tcmx).Take(pagesize_tcmx);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 折扣明细每一页的翻页功能

            else if (queryflag == 5)
            {
                if (pageindex_zcmx + 1 >= pagecount_zcmx)
                {
                    return;
                }

                pageindex_zcmx++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zcmx + 1, this.pagecount_zcmx);

                #region 解决上翻数据不同步
                dg_zcmx.DataContext = list_tzmx.Skip(pageindex_zcmx * pagesize_zcmx).Take(pagesize_zcmx);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 套餐统计每一页的翻页功能

            else if (queryflag == 6)
            {
                if (pageindex_tctj + 1 >= pagecount_tctj)
                {
                    return;
                }

                pageindex_tctj++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tctj + 1, this.pagecount_tctj);

                #region 解决上翻数据不同步

                // This is the same list_tztj used by state 7.
                dg_tctj.DataContext = list_tztj.Skip(pageindex_tctj * pagesize_tctj).Take(pagesize_tctj);//减少数据库访问，减少处理时间，加快页面加载速度

                #endregion
            }

            #endregion

            #region 折扣统计每一页的翻页功能

            else if (queryflag == 7)
            {
                if (pageindex_zctj + 1 >= pagecount_zctj)
                {
                    return;
                }

                pageindex_zctj++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zctj + 1, this.pagecount_zctj);

                #region 解决上翻数据不同步

                dg_zctj.DataContext = list_tztj.Skip(pageindex_zctj * pagesize_zctj).Take(pagesize_zctj);//减少数据库访问，减少处理时间，加快页面加载速度

                #endregion
            }

            #endregion

            #region 会员充值每一页的翻页功能

            else if (queryflag == 8)
            {
                if (pageindex_hycz + 1 >= pagecount_hycz)
                {
                    return;
                }

                pageindex_hycz++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_hycz + 1, this.pagecount_hycz);
                #region 解决上翻数据不同步

                dg_hycz.DataContext = list_hycz.Skip(pageindex_hycz * pagesize_hycz).Take(pagesize_hycz);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 等级变更每一页的翻页功能

            else if (queryflag == 9)
            {
                if (pageindex_djbg + 1 >= pagecount_djbg)
                {
                    return;
                }

                pageindex_djbg++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_djbg + 1, this.pagecount_djbg);

                #region 解决上翻数据不同步

                dg_djbg.DataContext = list_djbg.Skip(pageindex_djbg * pagesize_djbg).Take(pagesize_djbg);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 账单查询查询从历史营业额进入的查询操作

            else if (bd_zdcx.Visibility == Visibility.Visible && queryflag == 31)
            {
                // As with paging up, this branch takes precedence over the bd_zdmx scroll branch
                // while queryflag is 31.
                if (pageindex_zdcx + 1 >= pagecount_zdcx)
                {
                    return;
                }

                pageindex_zdcx++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);
                #region 解决上翻数据不同步
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);//减少数据库访问，减少处理时间，加快页面加载速度
                #endregion
            }

            #endregion

            #region 账单流水--历史账单明细

            else if (bd_zdmx.Visibility == Visibility.Visible && (queryflag == 11 || queryflag == 31 || queryflag == 41 || queryflag == 51)) // 套餐统计、折扣统计从账单查询进入查看详情时
            {
                // Scrolls the detail down a page; the page index and label are left alone.
                this.dg_zdmx.ScZcmx.PageDown();
            }

            #endregion

            #region 打印日志每一页的翻页功能

            else if (queryflag == 10)
            {
                // Bounded by pagecount_dyrz in the same way as the other branches.
                if (pageindex_dyrz + 1 >= this.pagecount_dyrz)
                {
                    return;
                }

                pageindex_dyrz++;

                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_dyrz + 1, this.pagecount_dyrz);
                dg_dyrz.DataContext = list_rplr.Skip(pageindex_dyrz * pagesize_dyrz).Take(pagesize_dyrz);//减少数据库访问，减少处理时间，加快页面加载速度
            }

            #endregion
            #region 菜品销售详情
            else if (queryflag == 12)
            {
                if (pageindex_yyrb + 1 >= pagecount_yyrb)
                {
                    return;
                }
                pageindex_yyrb++;
                lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_yyrb + 1, this.pagecount_yyrb);
                // Advances the pageindex_yyrb that state 2 also uses.
                dg_cpsdxs.DataContext = this.cpsdxs_data.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);

            }

            #endregion
            #endregion
        }
        /// <summary>
        /// 向上翻页图片还原
        /// </summary>
        private void Img_up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the idle up image after the pressed one set in Img_up_MouseDown.
            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up.png"));
        }
        /// <summary>
        /// 向下翻页图片还原
        /// </summary>
        private void Img_down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the idle down image after the pressed one set in Img_down_MouseDown.
            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down.png"));
        }

        #endregion
    }
}
