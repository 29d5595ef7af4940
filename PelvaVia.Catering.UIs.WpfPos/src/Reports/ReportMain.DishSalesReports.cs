/*
 * Builds the report window's dish-sales, withdrawn-dish and gifted-dish views from fetched rows,
 * and also runs the withdrawn/gift detail query and the bill detail query. Summary rows are walked
 * in order: a subtotal row is inserted each time the parent category name changes, and grand
 * totals are kept separately. The results go into window fields shared with the rest of the
 * partial class, such as list_cpxs, list_tztj, list_tzmx and the per-report page counters. Each
 * loader shows its panel, writes a filter description, rebuilds the four total labels in sp_hj,
 * sets queryflag, derives a page size from the panel height and binds the first page.
 * GetBackAndGiveDetails fetches rows on a worker task behind a wait prompt and passes a non-empty
 * result to LoadBackGiveDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Threading.Tasks;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        #region 查看销售报表
        //销售数量统计及明细
        private void LoadSaleReport(List<getReports> listrepots, reportsRequests req)
        {
            // Hides the description grid, shows the data grid and sizes the sales border to the
            // screen height less 130. lbl_tjmx gets zero width and margin here because the sales
            // report has no summary/details switch; the withdrawn and gift views below make it
            // visible with 100 width.
            gd_desc.Visibility = Visibility.Hidden;
            gd_reportData.Visibility = Visibility.Visible;
            bd_cpxs.Height = ScreenH - 130;
            bd_cpxs.Visibility = Visibility.Visible;
            lbl_tjmx.Visibility = Visibility.Hidden;
            lbl_tjmx.Width = 0;
            lbl_tjmx.Margin = new Thickness(0, 0, 0, 0);
            img_print.Visibility = Visibility.Visible;
            // The filter name fields build up as comma-joined text with a trailing comma, so each
            // is trimmed ("Hall,Bar," becomes "Hall,Bar") or, when empty, replaced by the
            // localized "All" text. The fields are rewritten in place, so a later call sees the
            // already trimmed or "All" value.
            if (cpxs_deptnames != "")
            {
                if (cpxs_deptnames.EndsWith(","))
                {
                    cpxs_deptnames = cpxs_deptnames.Remove(cpxs_deptnames.Length - 1);
                }
            }
            else
            {
                cpxs_deptnames = Application.Current.TryFindResource("str_All").ToString();
            }
            if (cpxs_dtypenames == "")
            {
                cpxs_dtypenames = Application.Current.TryFindResource("str_All").ToString();
            }
            else if (cpxs_dtypenames.EndsWith(","))
            {
                cpxs_dtypenames = cpxs_dtypenames.Remove(cpxs_dtypenames.Length - 1);
            }
            if (cpxs_blnames == "")
            {
                cpxs_blnames = Application.Current.TryFindResource("str_All").ToString();

            }
            else if (cpxs_blnames.EndsWith(","))
            {
                cpxs_blnames = cpxs_blnames.Remove(cpxs_blnames.Length - 1);
            }
            if (cpxs_ptnames == "")
            {
                cpxs_ptnames = Application.Current.TryFindResource("str_All").ToString();
            }
            else if (cpxs_ptnames.EndsWith(","))
            {
                cpxs_ptnames = cpxs_ptnames.Remove(cpxs_ptnames.Length - 1);
            }
            if (cpxs_ctnames == "")
            {
                cpxs_ctnames = Application.Current.TryFindResource("str_All").ToString();
            }
            else if (cpxs_ctnames.EndsWith(","))
            {
                cpxs_ctnames = cpxs_ctnames.Remove(cpxs_ctnames.Length - 1);
            }
            if (cpxs_shopshownames == "")
            {
                cpxs_shopshownames = Application.Current.TryFindResource("str_All").ToString();
            }
            else if (cpxs_shopshownames.EndsWith(","))
            {
                cpxs_shopshownames = cpxs_shopshownames.Remove(cpxs_shopshownames.Length - 1);
            }

            if (cpxs_practicenames == "")
            {
                cpxs_practicenames = Application.Current.TryFindResource("str_All").ToString();
            }
            else if (cpxs_practicenames.EndsWith(","))
            {
                cpxs_practicenames = cpxs_practicenames.Remove(cpxs_practicenames.Length - 1);
            }

            // billtype 0 uses a description with no time range. billtype 1 puts req.starttime and
            // req.endtime first. When Public.shiftflag is at least 1, the _ClassType format
            // strings add cpxs_ctnames after the meal names. Any other billtype leaves cpxs_desc
            // as it was from the previous call.
            if (req.billtype == 0)
            {
                if (Public.shiftflag >= 1)
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource("str_UnpaidOperationArea0ProductionDepartment1Meal2Secondarydishes34_ClassType").ToString(), cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_ctnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);
                }
                else
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource("str_UnpaidOperationArea0ProductionDepartment1Meal2Secondarydishes34").ToString(), cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);
                }
            }
            else if (req.billtype == 1)
            {
                if (Public.shiftflag >= 1)
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource("str_0to1OperationDistrict2ProductionDepartment3Meal4Secondarydishes56_ClassType").ToString(), req.starttime, req.endtime, cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_ctnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);

                }
                else
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource("str_0to1OperationDistrict2ProductionDepartment3Meal4Secondarydishes56").ToString(), req.starttime, req.endtime, cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);

                }
            }
            lbl_desc.Text = cpxs_desc;
            // fathername holds the previous row's parent category, with "" meaning no row has been
            // seen yet. count and price are the running sums for the current group. The grand
            // totals and the output list are reset on every call.
            string fathername = "";
            double count = 0, price = 0;
            price_cpxszj = 0;
            count_cpxszj = 0;
            listCpxsNew = new List<getReports>();
            for (int i = 0; i < listrepots.Count; i++)
            {
                // The effective quantity goes into counta. Rows with isnoweighing 0 use count.
                // Other rows use czcount unless it is 0, then count. The same rule is repeated for
                // the group sums and grand totals below. The input rows are changed in place.
                if (listrepots[i].isnoweighing == 0)
                {
                    listrepots[i].counta = listrepots[i].count;
                }
                else
                {
                    if (listrepots[i].czcount == 0)
                    {
                        listrepots[i].counta = listrepots[i].count;
                    }
                    else
                    {
                        listrepots[i].counta = listrepots[i].czcount;
                    }
                }

                // Rows must arrive sorted by parent category, because a subtotal is emitted only
                // when the name differs from the previous row. For A, A, B the output is A, A, "A
                // subtotal", B, and the closing B subtotal is added after the loop.
                if (listrepots[i].fatherrcname != fathername && fathername != "")
                {
                    re = new getReports();
                    // The subtotal row is labelled and numbered from the previous row (i - 1), the
                    // last member of the group that just ended.
                    re.fatherrcname = listrepots[i - 1].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
                    re.fatherrcno = listrepots[i - 1].fatherrcno;
                    re.counta = count;
                    re.price = price;
                    re.checkXiaoJi = 1;
                    // The average price is set only when both sums are positive, so a group worth
                    // 30 over 4 units shows 7.5, and a zero-quantity group leaves avgprice at its
                    // default.
                    if (count > 0 && price > 0)
                    {
                        re.avgprice = price / count;
                    }
                    listCpxsNew.Add(re);
                    price = 0;
                    count = 0;
                    // The current row opens the new group, so its price and effective quantity
                    // seed the freshly zeroed sums.
                    listCpxsNew.Add(listrepots[i]);
                    price += listrepots[i].price;
                    if (listrepots[i].isnoweighing == 0)
                    {
                        count += listrepots[i].count;
                    }
                    else
                    {
                        if (listrepots[i].czcount == 0)
                        {
                            count += listrepots[i].count;
                        }
                        else
                        {
                            count += listrepots[i].czcount;
                        }
                    }
                }
                else
                {
                    listCpxsNew.Add(listrepots[i]);
                    price += listrepots[i].price;
                    if (listrepots[i].isnoweighing == 0)
                    {
                        count += listrepots[i].count;
                    }
                    else
                    {
                        if (listrepots[i].czcount == 0)
                        {
                            count += listrepots[i].count;
                        }
                        else
                        {
                            count += listrepots[i].czcount;
                        }
                    }
                }

                // This is updated after the break test, so the next row is compared against this
                // one.
                fathername = listrepots[i].fatherrcname;

                // The grand totals take every row, whatever its group, using the same
                // effective-quantity rule. They feed the total labels and reZj.
                if (listrepots[i].isnoweighing == 0)
                {
                    count_cpxszj += listrepots[i].count;
                }
                else
                {
                    if (listrepots[i].czcount == 0)
                    {
                        count_cpxszj += listrepots[i].count;
                    }
                    else
                    {
                        count_cpxszj += listrepots[i].czcount;
                    }
                }
                price_cpxszj += listrepots[i].price;
            }
            // The final group never meets a name change inside the loop, so its subtotal is added
            // here from the last row. This relies on the list holding at least one row. Unlike the
            // in-loop subtotals, avgprice is computed without the positive check.
            int len = listrepots.Count - 1;
            reLast = new getReports();
            reLast.counta = count;
            reLast.price = price;
            reLast.avgprice = price / count;
            reLast.fatherrcname = listrepots[len].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
            reLast.fatherrcno = listrepots[len].fatherrcno;
            reLast.checkXiaoJi = 1;
            listCpxsNew.Add(reLast);

            // The grand total row is kept in reZj and is not appended to listCpxsNew, so it is not
            // one of the paged rows.
            reZj = new getReports();
            reZj.fatherrcname = Application.Current.TryFindResource("str_Total").ToString();
            reZj.price = price_cpxszj;
            reZj.counta = count_cpxszj;

            // list_cpxs ends up referring to the same list object as listCpxsNew, subtotals
            // included.
            list_cpxs = new List<getReports>();
            list_cpxs = listCpxsNew;

            // The summary strip is rebuilt from scratch: caption and value pairs for total
            // quantity and total amount. The amount uses two decimals ("F2"), and the quantity
            // uses default double formatting.
            l1 = new Label();
            l1.Content = Application.Current.TryFindResource("str_Numberofdishessold").ToString();
            l1.FontSize = 18;
            l1.Foreground = brush333333;
            l2 = new Label();
            l2.Content = count_cpxszj.ToString();//总数量
            l2.FontSize = 22;
            l2.Foreground = brush333333;
            l3 = new Label();
            l3.Content = Application.Current.TryFindResource("str_Totaldishessalesamount").ToString();
            l3.FontSize = 18;
            l3.Foreground = brush333333;
            l4 = new Label();
            l4.Content = price_cpxszj.ToString("F2");//总金额
            l4.FontSize = 22;
            l4.Foreground = brush333333;
            sp_hj.Children.Clear();
            sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);
            sp_hj.Children.Add(l3);
            sp_hj.Children.Add(l4);
            #region 菜品销售分页
            // Each row is taken as 60 units high. With a 950-high border, page size is
            // floor(950/60) = 15. For 40 rows, 40 % 15 = 10, so the page count is 40/15 + 1 = 3
            // and the label reads "1/3". An empty list shows "0/0".
            pageindex_cpxs = 0;
            count_cpxs = listCpxsNew.Count;
            double pagesizeDou_cpxs = bd_cpxs.Height / 60; //每页的数量
            dg_cpxs.Height = bd_cpxs.Height;
            pagesize_cpxs = Convert.ToInt32(Math.Floor(pagesizeDou_cpxs));
            int pageindex_tszj_cpxs = (count_cpxs == 0 ? 0 : pageindex_cpxs + 1);
            pagecount_cpxs = count_cpxs % pagesize_cpxs == 0 ? count_cpxs / pagesize_cpxs : count_cpxs / pagesize_cpxs + 1;
            lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_tszj_cpxs, pagecount_cpxs);
            // Only the first page is bound. Take yields the first pagesize_cpxs rows lazily from
            // listCpxsNew.
            dg_cpxs.DataContext = listCpxsNew.Take(pagesize_cpxs);
            #endregion
        }

        /// <summary>
        /// Subtotal rows are the ones built with checkXiaoJi = 1. Any other item, or an item that
        /// is not a getReports, keeps the default font weight.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            getReports re = e.Row.Item as getReports;
            if (re != null)
            {
                if (re.checkXiaoJi == 1)
                {
                    e.Row.FontWeight = FontWeights.Bold;
                }
            }
        }

        //退菜赠菜统计
        private void LoadBackAndGive(List<getReports> listreports, int tzflg)
        {
            // Withdrawn (tzflg 2) and gift (tzflg 3) summaries share this grouping pass. Quantity
            // is always taken from count, with no weighing rule. Subtotal rows get no checkXiaoJi
            // flag or average price. Any other tzflg builds list_tztj but changes nothing on
            // screen.
            Grid.SetColumn(img_print, 2);
            string fathername = "";
            double count = 0, price = 0;//父类的总数量）
            double countall = 0, priceall = 0; //总数量
            listTcNew = new List<getReports>();
            for (int i = 0; i < listreports.Count; i++)
            {
                listreports[i].counta = listreports[i].count;
                // This uses the same parent-category break as the sales report and depends on rows
                // sorted by fatherrcname. The subtotal is named after the previous row's category.
                if (listreports[i].fatherrcname != fathername && fathername != "")
                {
                    tcRe = new getReports();
                    tcRe.fatherrcname = listreports[i - 1].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
                    tcRe.price = price;
                    tcRe.counta = count;
                    listTcNew.Add(tcRe);
                    price = 0;
                    count = 0;

                    listTcNew.Add(listreports[i]);
                    count += listreports[i].counta;
                    price += listreports[i].price;
                }
                else
                {
                    listTcNew.Add(listreports[i]);
                    count += listreports[i].counta;
                    price += listreports[i].price;
                }
                fathername = listreports[i].fatherrcname;

                // countall and priceall cover every row and feed the total labels. No grand total
                // row is created.
                countall += listreports[i].counta;
                priceall += listreports[i].price;
            }
            // This adds the subtotal for the last group, which the loop never closes. It reads the
            // last element, so at least one row is expected.
            int len = listreports.Count - 1;

            re = new getReports();
            re.fatherrcname = listreports[len].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
            re.price = price;
            re.counta = count;
            listTcNew.Add(re);
            list_tztj = new List<getReports>();
            list_tztj = listTcNew;
            // Withdrawn summary: the withdrawn detail border is hidden in favour of the summary
            // border. lbl_tjmx becomes a "View details" link whose Tag 0 marks the summary state;
            // LoadBackGiveDetails sets it to 1 when the details are shown.
            if (tzflg == 2)
            {
                gd_desc.Visibility = Visibility.Hidden;
                gd_reportData.Visibility = Visibility.Visible;
                bd_tcmx.Visibility = Visibility.Hidden;
                bd_tctj.Height = ScreenH - 130;
                bd_tctj.Visibility = Visibility.Visible;
                lbl_tjmx.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewdetails").ToString();
                lbl_tjmx.Tag = 0;
                lbl_tjmx.Width = 100;
                lbl_tjmx.Margin = new Thickness(20, 0, 0, 0);
                img_print.Visibility = Visibility.Visible;

                // queryflag 6 marks the withdrawn summary as the current view. The detail views
                // set 4 (withdrawn) and 5 (gift), and the gift summary sets 7.
                queryflag = 6;
                sp_hj.Children.Clear();
                l1 = new Label();
                l1.Content = Application.Current.TryFindResource("str_Numberofwithdrawdishes").ToString();
                l1.FontSize = 18;
                l1.Foreground = brush333333;
                l2 = new Label();
                l2.Content = countall.ToString();//总数量
                l2.FontSize = 22;
                l2.Foreground = brush333333;
                l3 = new Label();
                l3.Content = Application.Current.TryFindResource("str_Totalamountofwithdrawal").ToString();
                l3.FontSize = 18;
                l3.Foreground = brush333333;
                l4 = new Label();
                l4.Content = priceall.ToString("F2");//总金额
                l4.FontSize = 22;
                l4.Foreground = brush333333;
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);

                #region 退菜统计分页
                // Page size and count follow the same 60-unit row rule as the sales report,
                // applied to the withdrawn summary border and list.
                pageindex_tctj = 0;
                count_tctj = listTcNew.Count;
                double pagesizeDou_tctj = bd_tctj.Height / 60; //每页的数量
                dg_tctj.Height = bd_tctj.Height;
                pagesize_tctj = Convert.ToInt32(Math.Floor(pagesizeDou_tctj));
                int pageindex_tszj_tcmx = (count_tctj == 0 ? 0 : pageindex_tctj + 1);
                pagecount_tctj = count_tctj % pagesize_tctj == 0 ? count_tctj / pagesize_tctj : count_tctj / pagesize_tctj + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_tszj_tcmx, pagecount_tctj);
                dg_tctj.DataContext = listTcNew.Take(pagesize_tctj);
                #endregion
            }
            else if (tzflg == 3)
            {
                // Gift summary mirrors the withdrawn branch but uses the zc borders and grid, the
                // gift captions and queryflag 7.
                gd_desc.Visibility = Visibility.Hidden;
                gd_reportData.Visibility = Visibility.Visible;
                bd_zcmx.Visibility = Visibility.Hidden;
                bd_zctj.Height = ScreenH - 130;
                bd_zctj.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewdetails").ToString();
                lbl_tjmx.Tag = 0;
                lbl_tjmx.Visibility = Visibility.Visible;
                lbl_tjmx.Margin = new Thickness(20, 0, 0, 0);
                lbl_tjmx.Width = 100;
                img_print.Visibility = Visibility.Visible;

                queryflag = 7;
                l1 = new Label();
                l1.Content = Application.Current.TryFindResource("str_Numberofgifts").ToString();
                l1.FontSize = 18;
                l1.Foreground = brush333333;
                l2 = new Label();
                l2.Content = countall.ToString();//总数量
                l2.FontSize = 22;
                l2.Foreground = brush333333;
                l3 = new Label();
                l3.Content = Application.Current.TryFindResource("str_Totalamountofgiftsdishes").ToString();
                l3.FontSize = 18;
                l3.Foreground = brush333333;
                l4 = new Label();
                l4.Content = priceall.ToString("F2");//总金额
                l4.FontSize = 22;
                l4.Foreground = brush333333;
                sp_hj.Children.Clear();
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);
                #region 赠菜统计分页
                // This is the same paging calculation, using the gift summary counters and grid.
                pageindex_zctj = 0;
                count_zctj = listTcNew.Count;
                double pagesizeDou_zctj = bd_zctj.Height / 60; //每页的数量
                dg_zctj.Height = bd_zctj.Height;
                pagesize_zctj = Convert.ToInt32(Math.Floor(pagesizeDou_zctj));
                int pageindex_tszj_zcmx = (count_zctj == 0 ? 0 : pageindex_zctj + 1);
                pagecount_zctj = count_zctj % pagesize_zctj == 0 ? count_zctj / pagesize_zctj : count_zctj / pagesize_zctj + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_tszj_zcmx, pagecount_zctj);
                dg_zctj.DataContext = listTcNew.Take(pagesize_zctj);
                #endregion
            }
        }

        //退菜赠菜明细
        private List<getReportsDetails> GetBackAndGiveDetails(reportsDetailsRequests reportsDetailsRequests, int tzflag)
        {
            // Reset first, so a failed or cancelled query leaves list_tzmx as an empty list rather
            // than the previous result.
            list_tzmx = new List<getReportsDetails>();

            string errmsg = "";
            string code = "";
            getReportsDetailsModel model = null;

            // Closing the wait prompt from its own close event clears isContinue and installs a
            // code "-1" model with the empty-result text. The query's later result can still
            // overwrite model, but it then skips closing the prompt again.
            IPageWaiting pageWait = new PageWaitingService(PageWaitingType.WAIT).CreateReportPageWaiting();
            bool isContinue = true;
            pageWait.CloseEvent += (s, e) =>
            {
                isContinue = false;
                model = new getReportsDetailsModel()
                {
                    code = "-1",
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
                };
            };
            // The service call runs off the calling thread. When it finishes, the prompt is closed
            // through the dispatcher unless the user already closed it.
            Task.Factory.StartNew(() =>
            {
                model = reportService.GetBackInfoReport(reportsDetailsRequests, false);
                Dispatcher.Invoke(new Action(() =>
                {
                    if (isContinue && pageWait != null)
                    {
                        pageWait._Close();
                    }
                }));
            });
            pageWait._Show();
            // model is read once _Show returns. If it is still null, code stays "" and the error
            // dialog below is shown with an empty message.
            if (model != null)
            {
                errmsg = model.msg;
                code = model.code;

            }
            // Only code "0" counts as success. A null list keeps the empty list from the start,
            // which leads to the empty-result toast instead of the detail view.
            if (code == "0")
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (model.list != null)
                    {
                        list_tzmx = model.list;
                    }
                    if (list_tzmx.Count > 0)
                    {
                        LoadBackGiveDetails(list_tzmx, reportsDetailsRequests, tzflag);
                    }
                    else
                    {
                        Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                    }
                }));

                // On success the method returns list_tzmx whether or not it had rows. On failure
                // it shows errmsg in a dialog owned by this window and returns null.
                return list_tzmx;
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), errmsg, MsgBoxButton.OK, MsgBoxImage.None)
                {
                    Owner = this,
                    ShowInTaskbar = false
                }.ShowDialog();
            }));

            return null;
        }

        //退菜赠菜统计明细
        private void LoadBackGiveDetails(List<getReportsDetails> listReportsDetails, reportsDetailsRequests req, int tzflag)
        {
            // count and price total every detail row for the summary labels. Each row's unit price
            // is rewritten as totalprice / count rounded to two places, so 25 over 3 units becomes
            // 8.33. Rows with count 0 keep their price.
            double count = 0, price = 0;//总数量
            foreach (var item in listReportsDetails)
            {
                if (item.count > 0)
                {
                    item.price = Math.Round((double)(item.totalprice / item.count), 2);
                }
                // Each time text longer than 10 characters loses its first 10 characters, so a
                // "yyyy-MM-dd HH:mm:ss" value keeps only " HH:mm:ss". Values of 10 characters or
                // fewer are left unchanged. ordertime is checked only for null, the others for
                // null or empty.
                if (string.IsNullOrEmpty(item.backtime) == false)
                {
                    if (item.backtime.ToString().Length > 10)
                    {
                        item.backtime = item.backtime.Remove(0, 10);
                    }
                }
                if (item.ordertime != null)
                {
                    if (item.ordertime.ToString().Length > 10)
                    {
                        item.ordertime = item.ordertime.Remove(0, 10);
                    }
                }
                if (string.IsNullOrEmpty(item.detailstatustime) == false)
                {
                    if (item.detailstatustime.ToString().Length > 10)
                    {
                        item.detailstatustime = item.detailstatustime.Remove(0, 10);
                    }
                }
                if (string.IsNullOrEmpty(item.pretime) == false)
                {
                    if (item.pretime.ToString().Length > 10)
                    {
                        item.pretime = item.pretime.Remove(0, 10);
                    }
                }
                count += item.count;
                price += item.totalprice;
            }
            // Withdrawn details: the detail border replaces the summary border, lbl_tjmx turns
            // into "View summary" with Tag 1, and queryflag becomes 4.
            if (tzflag == 2)
            {
                gd_desc.Visibility = Visibility.Hidden;
                gd_reportData.Visibility = Visibility.Visible;
                bd_tcmx.Height = ScreenH - 130;
                bd_tcmx.Visibility = Visibility.Visible;
                bd_tctj.Visibility = Visibility.Hidden;
                lbl_tjmx.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewsummary").ToString();
                lbl_tjmx.Tag = 1;
                lbl_tjmx.Width = 100;
                img_print.Visibility = Visibility.Visible;

                queryflag = 4;
                // Operator and reason filters are trimmed of their trailing comma or replaced by
                // "All", the same way as the sales filters. The dish filter is read straight from
                // its text box, with an empty box shown as "All".
                if (tcmx_epnames == "")
                {
                    tcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
                }
                else if (tcmx_epnames.EndsWith(","))
                {
                    tcmx_epnames = tcmx_epnames.Remove(tcmx_epnames.Length - 1);
                }
                if (tcmx_reasons == "")
                {
                    tcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
                }
                else if (tcmx_reasons.EndsWith(","))
                {
                    tcmx_reasons = tcmx_reasons.Remove(tcmx_reasons.Length - 1);
                }
                string dishname = txt_tcmxDishes.Text.ToString();
                if (dishname == "")
                {
                    dishname = Application.Current.TryFindResource("str_All").ToString();
                }

                // req.type 0 selects the description with no time range. Any other value prefixes
                // req.starttime and req.endtime.
                if (req.type == 0)
                {
                    tcmx_desc = string.Format(Application.Current.TryFindResource("str_UnpaidWithdrwalDetailsOperator0Reasonforwithdrawal1Dishes2").ToString(), tcmx_epnames, tcmx_reasons, dishname);
                }
                else
                {
                    tcmx_desc = string.Format(Application.Current.TryFindResource("str_0to1WithdrwaldetailsOperator2Reasonforwithdrawal3Dishes4").ToString(), req.starttime, req.endtime, tcmx_epnames, tcmx_reasons, dishname);
                }

                lbl_desc.Text = tcmx_desc;
                sp_hj.Children.Clear();
                l1 = new Label();
                l1.Content = Application.Current.TryFindResource("str_Numberofwithdrawdishes").ToString();
                l1.FontSize = 18;
                l1.Foreground = brush333333;
                l2 = new Label();
                l2.Content = count.ToString();//总数量
                l2.FontSize = 22;
                l2.Foreground = brush333333;
                l3 = new Label();
                l3.Content = Application.Current.TryFindResource("str_Totalamountofwithdrawal").ToString();
                l3.FontSize = 18;
                l3.Foreground = brush333333;
                l4 = new Label();
                l4.Content = price.ToString("F2");//总金额
                l4.FontSize = 22;
                l4.Foreground = brush333333;
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);
                #region 退菜明细分页
                // The row count comes from the shared list_tzmx while the rows bound come from
                // listReportsDetails. When called from GetBackAndGiveDetails these are the same
                // list. Paging follows the 60-units-per-row rule.
                pageindex_tcmx = 0;
                count_tcmx = list_tzmx.Count;
                double pagesizeDou_tcmx = bd_tcmx.Height / 60; //每页的数量
                pagesize_tcmx = Convert.ToInt32(Math.Floor(pagesizeDou_tcmx));
                int pageindex_tszj_tcmx = (count_tcmx == 0 ? 0 : pageindex_tcmx + 1);
                pagecount_tcmx = count_tcmx % pagesize_tcmx == 0 ? count_tcmx / pagesize_tcmx : count_tcmx / pagesize_tcmx + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_tszj_tcmx, pagecount_tcmx);
                dg_tcmx.DataContext = listReportsDetails.Take(pagesize_tcmx);
                #endregion

            }
            else if (tzflag == 3)
            {
                // Gift details mirror the withdrawn branch with the zcmx fields, the gift captions
                // and queryflag 5.
                gd_desc.Visibility = Visibility.Hidden;
                gd_reportData.Visibility = Visibility.Visible;
                bd_zcmx.Height = ScreenH - 130;
                bd_zcmx.Visibility = Visibility.Visible;
                bd_zctj.Visibility = Visibility.Hidden;
                lbl_tjmx.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewsummary").ToString();
                lbl_tjmx.Tag = 1;
                lbl_tjmx.Width = 100;
                img_print.Visibility = Visibility.Visible;

                queryflag = 5;
                if (zcmx_epnames == "")
                {
                    zcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
                }
                else if (zcmx_epnames.EndsWith(","))
                {
                    zcmx_epnames = zcmx_epnames.Remove(zcmx_epnames.Length - 1);
                }

                if (zcmx_reasons == "")
                {
                    zcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
                }
                else if (zcmx_reasons.EndsWith(","))
                {
                    zcmx_reasons = zcmx_reasons.Remove(zcmx_reasons.Length - 1);
                }
                // The dish filter for gifts comes from txt_zcmxDishes; empty text shows as "All".
                string dishname = txt_zcmxDishes.Text.ToString();
                if (dishname == "")
                {
                    dishname = Application.Current.TryFindResource("str_All").ToString();
                }

                if (req.type == 0)
                {
                    zcmx_desc = string.Format(Application.Current.TryFindResource("str_UnpaidOperator0Reasonforgift1Dishes2").ToString(), zcmx_epnames, zcmx_reasons, dishname);
                }
                else
                {
                    zcmx_desc = string.Format(Application.Current.TryFindResource("str_0to1Operator2Reasonforgift3Dishes4").ToString(), req.starttime, req.endtime, zcmx_epnames, zcmx_reasons, dishname);
                }
                lbl_desc.Text = zcmx_desc;
                sp_hj.Children.Clear();
                l1 = new Label();
                l1.Content = Application.Current.TryFindResource("str_Numberofgifts").ToString();
                l1.FontSize = 18;
                l1.Foreground = brush333333;
                l2 = new Label();
                l2.Content = count.ToString();//总数量
                l2.FontSize = 22;
                l2.Foreground = brush333333;
                l3 = new Label();
                l3.Content = Application.Current.TryFindResource("str_Totalamountofgiftsdishes").ToString();
                l3.FontSize = 18;
                l3.Foreground = brush333333;
                l4 = new Label();
                l4.Content = price.ToString("F2");//总金额
                l4.FontSize = 22;
                l4.Foreground = brush333333;
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);
                #region 赠菜明细分页
                // This is the same paging as the withdrawn details, using the gift detail counters
                // and grid.
                pageindex_zcmx = 0;
                count_zcmx = list_tzmx.Count;
                double pagesizeDou_zcmx = bd_zcmx.Height / 60; //每页的数量
                pagesize_zcmx = Convert.ToInt32(Math.Floor(pagesizeDou_zcmx));
                int pageindex_tszj_zcmx = (count_zcmx == 0 ? 0 : pageindex_zcmx + 1);
                pagecount_zcmx = count_zcmx % pagesize_zcmx == 0 ? count_zcmx / pagesize_zcmx : count_zcmx / pagesize_zcmx + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_tszj_zcmx, pagecount_zcmx);
                dg_zcmx.DataContext = listReportsDetails.Take(pagesize_zcmx);
                #endregion
            }

        }

        //账单详情
        private void GetBillInfoReport(string billno)
        {
            // The service is called synchronously with only the bill number set. Each returned
            // entry is passed in turn to LoadBillInfoReport with the same billno.
            billReportsDetailsRequests request = new billReportsDetailsRequests();
            request.billno = billno;
            ApiModel<getBillReportDetails> model = reportService.GetBillInfoReport(request, true);
            string msg = model?.msg;
            string code = model?.code;
            // Success needs both a non-null model and code "0". Otherwise the message, which is
            // null when there is no model, is shown in a dialog owned by this window.
            if (model != null && code == "0")
            {
                listBillDetails = model.list;
                foreach (var item in listBillDetails)
                {
                    details = new getBillReportDetails();
                    details = item;
                    LoadBillInfoReport(details, billno);
                }
            }
            else
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.None)
                {
                    Owner = this,
                    ShowInTaskbar = false
                }.ShowDialog();
            }
        }
        #endregion
    }
}
