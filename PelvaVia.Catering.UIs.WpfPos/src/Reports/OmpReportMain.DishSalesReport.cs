/*
 * Fetches the dish sales report and the returned-dish and gifted-dish reports for the report
 * window, and turns their rows into paged grids with per-group subtotal rows. GetSaleReport and
 * GetBackAndGiveDetails, for billtype 1, first check the date span. They then run the service call
 * on a background task while a wait form is shown, and read the shared model variable once _Show
 * returns. A successful summary result is registered for printing under a numeric key and passed
 * to LoadSaleReport or LoadBackAndGive. These rebuild the rows with subtotals into window fields
 * (list_cpxs, list_tztj), fill the totals strip sp_hj and bind the first page. DataGrid_LoadingRow
 * bolds the subtotal rows that LoadSaleReport flags.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        #region 查询菜品销售报表
        /// <summary>
        /// 查询菜品销售报表
        /// </summary>
        private void GetSaleReport(reportsRequests req)
        {
            // Only billtype 1 requests are limited by span; the limit comes from the
            // ompReport_SearchTimeInterval setting, with 7 as the default.
            if (req.billtype == 1)
            {
                int ompReport_SearchTimeInterval = int.Parse(Global.GetConfigValue("ompReport_SearchTimeInterval", "7"));
                // TotalDays keeps fractions and the test is >=, so with the default 7 a span of
                // exactly 7.0 days is rejected while 6.5 days passes; int.Parse and DateTime.Parse
                // throw on text they cannot read.
                var date = (DateTime.Parse(req.endtime) - DateTime.Parse(req.starttime)).TotalDays;
                if (date >= ompReport_SearchTimeInterval)
                {
                    Toast.makeText(gd_desc, string.Format("查询间隔日期不能大于{0}天", ompReport_SearchTimeInterval)).show();
                    return;
                }
            }

            // model is written either by the background task or by the CloseEvent handler, and it
            // is read after _Show returns.
            ApiModel<PelvaVia.Catering.Models.Returns.getReports> model = null;
            Pelvavia.Catering.Infrastructure.PromptForms.PageWait.IPageWaiting pageWait =
                new Pelvavia.Catering.Infrastructure.PromptForms.PageWait.PageWaitingService(
                    default(Pelvavia.Catering.Infrastructure.PromptForms.PageWait.PageWaitingType)).
                CreateReportPageWaiting();
            // isContinue turns false once the wait form raises CloseEvent, so the task's later
            // dispatch does not close the form again.
            bool isContinue = true;
            pageWait.CloseEvent += (s, e) =>
            {
                isContinue = false;
                // A close of the wait form puts in a code -1 result carrying the empty-result
                // text, which then lands in the generic message box below.
                model = new ApiModel<getReports>()
                {
                    code = "-1",
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
                };
            };
            // The service call runs off the UI thread; only closing the wait form is marshalled
            // back through Dispatcher.Invoke.
            Task.Factory.StartNew(() =>
            {
                #region 菜品销售 或 未结账单菜品销售
                // billtype 1 with committype 1, 2 or 3 goes to the matching ompReportService call;
                // every other combination, billtype 0 included, goes to
                // reportService.GetSaleReport.
                if (req.committype == 1 && req.billtype == 1)
                {
                    model = ompReportService.GetCpxsReport(req);
                }
                else if (req.committype == 2 && req.billtype == 1)
                {
                    model = ompReportService.GetTchzReport(req);
                }
                else if (req.committype == 3 && req.billtype == 1)
                {
                    model = ompReportService.GetZchzReport(req);
                }
                else
                {
                    model = reportService.GetSaleReport(req);
                }
                #endregion
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (isContinue && pageWait != null)
                        pageWait._Close();
                }));
            });
            // _Show is called after the task has started; the code below reads model once _Show
            // returns, so it sees either the service result or the -1 result set by CloseEvent.
            pageWait._Show();

            // A null model leaves code null, which is neither "0" nor "-100", so it reaches the
            // generic message box with the fallback text.
            string msg = model?.msg;
            string code = model?.code;
            if (model != null && code == "0")
            {
                // If model.list is not a List<getReports>, the cast gives null and reportRows.Count throws.
                List<getReports> reportRows = model.list as List<getReports>;
                if (reportRows.Count > 0)
                {
                    // committype 1 is the dish sales view; any other committype is handed to
                    // LoadBackAndGive, which uses it as its display mode.
                    if (req.committype == 1)
                    {
                        // Print data is registered only for billtype 1: key 6 here, key 8 for
                        // committype 2 and key 10 for committype 3, each before the grid is
                        // loaded.
                        if (req.billtype == 1)
                            addPrintData(6, model.jsonData);
                        LoadSaleReport(reportRows, req);
                    }
                    else
                    {
                        if (req.billtype == 1 && req.committype == 2)
                            addPrintData(8, model.jsonData);
                        if (req.billtype == 1 && req.committype == 3)
                            addPrintData(10, model.jsonData);
                        LoadBackAndGive(reportRows, req.committype);
                    }
                }
                else
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                }
            }
            else
            {
                // Code -100 offers a choice between retry and give up instead of the plain
                // message. Retry calls GetSaleReport again with the same request, so the span
                // check, the wait form and the service call all repeat. Giving up leaves the
                // window unchanged.
                if (code == "-100")
                {
                    MsgBox mgb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.FindResource("m_202105061806").ToString(), 1, MsgBoxButton.OkAndCancel);
                    mgb.Owner = this;
                    mgb.ShowInTaskbar = false;
                    mgb.SetCancelContent(Application.Current.FindResource("str_Giveup").ToString());
                    mgb.SetOkContent(Application.Current.FindResource("str_btn_retry").ToString());
                    var retry = mgb.ShowDialog();
                    if (retry == true)
                    {
                        GetSaleReport(req);
                        return;
                    }
                    return;
                }
                // An empty server message is replaced by the empty-result text, so the box is
                // never blank.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString();
                }
                MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                mb.Owner = this;
                mb.ShowInTaskbar = false;
                mb.ShowDialog();
            }
        }

        /// <summary>
        /// 重新构建菜品销售数据（每个分类合计，总合计）
        /// </summary>
        private void LoadSaleReport(List<getReports> listrepots, reportsRequests req)
        {
            // Switches the window to the dish sales panel. It hides the description area and sizes
            // the grid border to the screen height minus 130. It collapses the details label to
            // zero width and shows the print icon.
            gd_desc.Visibility = Visibility.Collapsed;
            gd_reportData.Visibility = Visibility.Visible;
            bd_cpxs.Height = ScreenH - 130; bd_cpxs.Visibility = Visibility.Visible;
            lbl_tjmx.Visibility = Visibility.Collapsed; lbl_tjmx.Width = 0; lbl_tjmx.Margin = new Thickness(0, 0, 0, 0);
            img_print.Visibility = Visibility.Visible;

            #region 在Label中显示查询条件信息
            // Each cpxs_*names field holds comma-joined filter names. A single trailing comma is
            // trimmed, so "A,B," becomes "A,B", and an empty field becomes the All resource text.
            // The fields are overwritten in place, so they keep the trimmed or All text after this
            // call.
            if (cpxs_deptnames != "")
            {
                if (cpxs_deptnames.EndsWith(","))
                    cpxs_deptnames = cpxs_deptnames.Remove(cpxs_deptnames.Length - 1);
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

            // The format depends on billtype and Public.shiftflag. billtype 1 adds the start and
            // end times as the first two arguments. shiftflag >= 1 picks the _ClassType format,
            // which takes cpxs_ctnames as an extra argument. Any other billtype leaves cpxs_desc
            // as it was.
            if (req.billtype == 0)
            {
                if (Public.shiftflag >= 1)
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource(
                        "str_UnpaidOperationArea0ProductionDepartment1Meal2Secondarydishes34_ClassType").ToString(),
                        cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_ctnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);
                }
                else
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource(
                       "str_UnpaidOperationArea0ProductionDepartment1Meal2Secondarydishes34").ToString(),
                       cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);
                }
            }
            else if (req.billtype == 1)
            {
                if (Public.shiftflag >= 1)
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource(
                        "str_0to1OperationDistrict2ProductionDepartment3Meal4Secondarydishes56_ClassType").ToString(),
                        req.starttime, req.endtime, cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_ctnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);
                }
                else
                {
                    cpxs_desc = string.Format(Application.Current.TryFindResource(
                       "str_0to1OperationDistrict2ProductionDepartment3Meal4Secondarydishes56").ToString(),
                       req.starttime, req.endtime, cpxs_blnames, cpxs_deptnames, cpxs_ptnames, cpxs_dtypenames, cpxs_ispractice, cpxs_practicenames, cpxs_shopshownames);
                }
            }

            lbl_desc.Text = cpxs_desc;

            #endregion

            //此标记为存储上次大类别名称
            string fatherrcnameFlag = "";
            //小计中数量和金额
            double shul = 0; double je = 0;
            //菜品销售数量和金额
            price_cpxszj = 0; count_cpxszj = 0;
            // Rows are copied in order into listCpxsNew. A subtotal row is inserted each time
            // fatherrcname differs from the previous row's, so each category is expected to arrive
            // as one run; a category split into separate runs gets one subtotal per run.
            listCpxsNew = new List<getReports>();
            for (int i = 0; i < listrepots.Count; i++)
            {
                // counta, the displayed quantity, is count for non-weighed items. For weighed
                // items it is czcount, unless that is 0, in which case count is used. The same
                // rule feeds the subtotal and grand-total quantities below.
                if (listrepots[i].isnoweighing == 0)
                    listrepots[i].counta = listrepots[i].count;
                else
                {
                    if (listrepots[i].czcount == 0)//称重菜品，按称重数量统计（如果称重数量等于0，按重量计量）
                        listrepots[i].counta = listrepots[i].count;
                    else
                        listrepots[i].counta = listrepots[i].czcount;
                }
                // The empty initial flag stops a subtotal from being inserted before the first
                // row.
                if ((listrepots[i].fatherrcname != fatherrcnameFlag) && fatherrcnameFlag != "")
                {
                    // 遍历到大类名称变化时，而且大类不为首行，则插入上次大类的小计
                    re = new getReports();
                    // The subtotal takes its name and number from the previous row, the category
                    // just finished, and checkXiaoJi = 1 marks it for bold display.
                    re.fatherrcname = listrepots[i - 1].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
                    re.fatherrcno = listrepots[i - 1].fatherrcno;
                    re.counta = shul;
                    re.price = je;
                    re.checkXiaoJi = 1;
                    // avgprice is set only when both quantity and amount are positive; for
                    // example, rows of 10.00 for 2 and 6.00 for 1 give counta 3, price 16.00 and
                    // avgprice about 5.33.
                    if (shul > 0 && je > 0)
                    {
                        re.avgprice = je / shul;
                    }
                    listCpxsNew.Add(re);
                    // The accumulators restart, and the current row then opens the new category's
                    // running subtotal.
                    je = 0; shul = 0;
                    //插入后清零小计变量
                    listCpxsNew.Add(listrepots[i]);
                    je = je + listrepots[i].price;
                    if (listrepots[i].isnoweighing == 0)
                        shul = shul + listrepots[i].count;
                    else
                    {
                        if (listrepots[i].czcount == 0)//称重菜品，按称重数量统计（如果称重数量等于0，按重量计量）
                            shul = shul + listrepots[i].count;
                        else
                            shul = shul + listrepots[i].czcount;
                    }
                }
                else
                {
                    listCpxsNew.Add(listrepots[i]);
                    je = je + listrepots[i].price;
                    if (listrepots[i].isnoweighing == 0)
                        shul = shul + listrepots[i].count;
                    else
                    {
                        if (listrepots[i].czcount == 0)
                            shul = shul + listrepots[i].count;
                        else
                            shul = shul + listrepots[i].czcount;
                    }
                }
                fatherrcnameFlag = listrepots[i].fatherrcname;

                // Grand totals run over the source rows only, so the inserted subtotal rows are
                // never counted twice.
                if (listrepots[i].isnoweighing == 0)
                    count_cpxszj = count_cpxszj + listrepots[i].count;
                else
                {
                    if (listrepots[i].czcount == 0)//称重菜品，按称重数量统计（如果称重数量等于0，按重量计量）
                        count_cpxszj = count_cpxszj + listrepots[i].count;
                    else
                        count_cpxszj = count_cpxszj + listrepots[i].czcount;
                }
                price_cpxszj = price_cpxszj + listrepots[i].price;

            }
            //处理最后一个大类的小计
            int lastIndex = listrepots.Count - 1; reLast = new getReports();
            // After the loop the accumulators still hold the last category, which the loop never
            // closed, so its subtotal is appended here. listrepots is non-empty because
            // GetSaleReport calls this only when Count > 0.
            reLast.counta = shul;
            reLast.price = je;
            reLast.avgprice = je / shul;
            reLast.fatherrcname = listrepots[lastIndex].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
            reLast.fatherrcno = listrepots[lastIndex].fatherrcno;
            reLast.checkXiaoJi = 1;
            listCpxsNew.Add(reLast);

            //组合该条合计条目
            reZj = new getReports();
            // reZj keeps the grand total in a field; it is not appended to listCpxsNew.
            reZj.fatherrcname = Application.Current.TryFindResource("str_Total").ToString();
            reZj.price = price_cpxszj;
            reZj.counta = count_cpxszj;

            list_cpxs = new List<getReports>();
            // list_cpxs now refers to the same list instance as listCpxsNew, so the list created
            // on the line above is discarded.
            list_cpxs = listCpxsNew;

            #region 构建合计Stackpanel 
            // The totals strip shows the grand quantity as is and the grand amount with two
            // decimals.
            l1 = new Label(); l1.Content = Application.Current.TryFindResource("str_Numberofdishessold").ToString(); l1.FontSize = 18; l1.Foreground = brush333333;
            l2 = new Label(); l2.Content = count_cpxszj.ToString(); l2.FontSize = 22; l2.Foreground = brush333333;
            l3 = new Label(); l3.Content = Application.Current.TryFindResource("str_Totaldishessalesamount").ToString(); l3.FontSize = 18; l3.Foreground = brush333333;
            l4 = new Label(); l4.Content = price_cpxszj.ToString("F2"); l4.FontSize = 22; l4.Foreground = brush333333;
            sp_hj.Children.Clear();
            sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);
            sp_hj.Children.Add(l3);
            sp_hj.Children.Add(l4);
            #endregion

            #region 加载表格并显示第一页
            // Page size is the grid height divided by 60, floored. For example, ScreenH 1080 gives
            // 950 / 60 = 15.83, so 15 rows per page, and 32 rows make 3 pages with the label 1/3.
            // Only the first page is bound here; the index, size and count stay in the _cpxs
            // fields for later paging.
            pageindex_cpxs = 0;
            count_cpxs = listCpxsNew.Count;
            double rowsPerPage = bd_cpxs.Height / 60;
            dg_cpxs.Height = bd_cpxs.Height;
            pagesize_cpxs = Convert.ToInt32(Math.Floor(rowsPerPage));
            int jsc = count_cpxs == 0 ? 0 : pageindex_cpxs + 1;
            pagecount_cpxs = count_cpxs % pagesize_cpxs == 0 ? count_cpxs / pagesize_cpxs : count_cpxs / pagesize_cpxs + 1;
            lbl_pageShow.Content = string.Format("{0}/{1}", jsc, pagecount_cpxs);
            dg_cpxs.DataContext = listCpxsNew.Take(pagesize_cpxs);
            #endregion
        }

        /// <summary>
        /// Bolds rows whose checkXiaoJi is 1, which marks the subtotal rows built by
        /// LoadSaleReport; items that are not getReports are left unchanged.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item is getReports row)
            {
                if (row.checkXiaoJi == 1)
                {
                    e.Row.FontWeight = FontWeights.Bold;
                }
            }
        }

        /// <summary>
        /// 重新构建退赠销售数据（每个厨房合计，总合计）
        /// </summary>
        private void LoadBackAndGive(List<getReports> listreports, int tzflg)
        {
            // The print icon moves to column 2 for every mode, before the rows are rebuilt.
            Grid.SetColumn(img_print, 2);

            //此标记为存储上次厨房名称
            string fatherrcnameFlag = "";
            //厨房小计中数量和金额
            double shul = 0; double je = 0;
            //退赠菜品数量和金额
            double shultz = 0; double jetz = 0;
            listTcNew = new List<getReports>();
            // Same grouping as LoadSaleReport, keyed on fatherrcname. The subtotal rows carry no
            // checkXiaoJi flag and no avgprice. shultz and jetz sum every source row for the
            // totals strip.
            for (int i = 0; i < listreports.Count; i++)
            {
                // Returned and gifted rows always show count as counta; the weighing rule is not
                // applied here.
                listreports[i].counta = listreports[i].count;
                if (listreports[i].fatherrcname != fatherrcnameFlag && fatherrcnameFlag != "")
                {
                    // 遍历到厨房名称变化时，而且厨房不为首行，则插入上次厨房的小计
                    tcRe = new getReports();
                    tcRe.fatherrcname = listreports[i - 1].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
                    tcRe.price = je;
                    tcRe.counta = shul;
                    listTcNew.Add(tcRe);
                    je = 0; shul = 0;
                    //插入后清零小计变量
                    listTcNew.Add(listreports[i]);
                    shul = shul + listreports[i].counta;
                    je = je + listreports[i].price;
                }
                else
                {
                    listTcNew.Add(listreports[i]);
                    shul = shul + listreports[i].counta;
                    je = je + listreports[i].price;
                }
                fatherrcnameFlag = listreports[i].fatherrcname;
                //统计数量和金额
                shultz = shultz + listreports[i].counta;
                jetz = jetz + listreports[i].price;
            }
            //处理最后一个厨房的小计
            int lastIndex = listreports.Count - 1; re = new getReports();
            // The last group is closed after the loop; listreports is non-empty because
            // GetSaleReport passes it only when Count > 0.
            re.fatherrcname = listreports[lastIndex].fatherrcname + Application.Current.TryFindResource("str_Subtotal").ToString();
            re.price = je;
            re.counta = shul;
            listTcNew.Add(re);

            list_tztj = new List<getReports>();
            // list_tztj refers to the same instance as listTcNew, and it is filled for every tzflg
            // value.
            list_tztj = listTcNew;

            // tzflg 2 shows the returned-dish statistics panel and sets queryflag 6, and tzflg 3
            // shows the gifted-dish panel and sets queryflag 7. Any other value builds list_tztj
            // without changing the display.
            if (tzflg == 2)
            {
                gd_desc.Visibility = Visibility.Collapsed;
                gd_reportData.Visibility = Visibility.Visible;
                bd_tcmx.Visibility = Visibility.Collapsed;
                bd_tctj.Height = ScreenH - 130; bd_tctj.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewdetails").ToString();
                // lbl_tjmx becomes a 100-wide View details label with Tag 0, and the detail border
                // bd_tcmx stays hidden.
                lbl_tjmx.Tag = 0; lbl_tjmx.Visibility = Visibility.Visible; lbl_tjmx.Width = 100; lbl_tjmx.Margin = new Thickness(20, 0, 0, 0);
                img_print.Visibility = Visibility.Visible;
                queryflag = 6;

                #region 构建合计Stackpanel 
                sp_hj.Children.Clear();
                l1 = new Label(); l1.Content = Application.Current.TryFindResource("str_Numberofwithdrawdishes").ToString(); l1.FontSize = 18; l1.Foreground = brush333333;
                l2 = new Label(); l2.Content = shultz.ToString(); l2.FontSize = 22; l2.Foreground = brush333333;
                l3 = new Label(); l3.Content = Application.Current.TryFindResource("str_Totalamountofwithdrawal").ToString(); l3.FontSize = 18; l3.Foreground = brush333333;
                l4 = new Label(); l4.Content = jetz.ToString("F2"); l4.FontSize = 22; l4.Foreground = brush333333;
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);
                #endregion

                #region 加载表格并显示第一页
                // Same paging rule as LoadSaleReport, kept in the _tctj fields: floor(height / 60)
                // rows per page, with the page count rounded up.
                pageindex_tctj = 0;
                count_tctj = listTcNew.Count;
                double rowsPerPage = bd_tctj.Height / 60;
                dg_tctj.Height = bd_tctj.Height;
                pagesize_tctj = Convert.ToInt32(Math.Floor(rowsPerPage));
                int jsc1 = count_tctj == 0 ? 0 : pageindex_tctj + 1;
                pagecount_tctj = count_tctj % pagesize_tctj == 0 ? count_tctj / pagesize_tctj : count_tctj / pagesize_tctj + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", jsc1, pagecount_tctj);
                dg_tctj.DataContext = listTcNew.Take(pagesize_tctj);
                #endregion
            }
            else if (tzflg == 3)
            {
                gd_desc.Visibility = Visibility.Collapsed;
                gd_reportData.Visibility = Visibility.Visible;
                // The gifted mode mirrors mode 2, but with the _zctj border, grid and paging
                // fields and the gift resource texts.
                bd_zcmx.Visibility = Visibility.Collapsed;
                bd_zctj.Height = ScreenH - 130; bd_zctj.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewdetails").ToString();
                lbl_tjmx.Tag = 0; lbl_tjmx.Visibility = Visibility.Visible; lbl_tjmx.Margin = new Thickness(20, 0, 0, 0); lbl_tjmx.Width = 100;
                img_print.Visibility = Visibility.Visible;
                queryflag = 7;

                #region 构建合计Stackpanel 
                l1 = new Label(); l1.Content = Application.Current.TryFindResource("str_Numberofgifts").ToString(); l1.FontSize = 18; l1.Foreground = brush333333;
                l2 = new Label(); l2.Content = shultz.ToString(); l2.FontSize = 22; l2.Foreground = brush333333;
                l3 = new Label(); l3.Content = Application.Current.TryFindResource("str_Totalamountofgiftsdishes").ToString(); l3.FontSize = 18; l3.Foreground = brush333333;
                l4 = new Label(); l4.Content = jetz.ToString("F2"); l4.FontSize = 22; l4.Foreground = brush333333;
                sp_hj.Children.Clear();
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);
                #endregion

                #region 加载表格并显示第一页
                // Paging state for this mode lives in the _zctj fields, separate from the _tctj
                // ones, so each panel keeps its own position.
                pageindex_zctj = 0;
                count_zctj = listTcNew.Count;
                double rowsPerPage = bd_zctj.Height / 60;
                dg_zctj.Height = bd_zctj.Height;
                pagesize_zctj = Convert.ToInt32(Math.Floor(rowsPerPage));
                int jsc2 = count_zctj == 0 ? 0 : pageindex_zctj + 1;
                pagecount_zctj = count_zctj % pagesize_zctj == 0 ? count_zctj / pagesize_zctj : count_zctj / pagesize_zctj + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", jsc2, pagecount_zctj);
                dg_zctj.DataContext = listTcNew.Take(pagesize_zctj);
                #endregion
            }

        }

        /// <summary>
        /// Fetches returned or gifted item details for the given filters, shows them through
        /// LoadBackGiveDetails and returns the list. null means the span was rejected or the
        /// service reported a non-zero code. An empty list means the query succeeded without rows.
        /// </summary>
        private List<getReportsDetails> GetBackAndGiveDetails(reportsDetailsRequests reportsDetailsRequests, int tzflag)
        {
            // Same span rule as GetSaleReport, except that a rejection returns null.
            if (reportsDetailsRequests.billtype == 1)
            {
                int ompReport_SearchTimeInterval = int.Parse(Global.GetConfigValue("ompReport_SearchTimeInterval", "7"));
                var date = (DateTime.Parse(reportsDetailsRequests.endtime) - DateTime.Parse(reportsDetailsRequests.starttime)).TotalDays;
                if (date >= ompReport_SearchTimeInterval)
                {
                    Toast.makeText(gd_desc, string.Format("查询间隔日期不能大于{0}天", ompReport_SearchTimeInterval)).show();
                    return null;
                }
            }

            // list_tzmx is reset first, so a successful result whose list is null leaves it empty
            // rather than holding the previous query's rows.
            list_tzmx = new List<getReportsDetails>(); string msg = ""; string code = "";
            PelvaVia.Catering.Models.Returns.getReportsDetailsModel model = null;

            Pelvavia.Catering.Infrastructure.PromptForms.PageWait.IPageWaiting pageWait =
                new Pelvavia.Catering.Infrastructure.PromptForms.PageWait.PageWaitingService(
                    default(Pelvavia.Catering.Infrastructure.PromptForms.PageWait.PageWaitingType)).
                CreateReportPageWaiting();
            // The wait form and CloseEvent handling follow GetSaleReport; a close during the call
            // yields a code -1 result.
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
            Task.Factory.StartNew(() =>
            {
                #region 退菜统计 与 退菜明细 
                // Here committype 2 selects GetZcmxReport and committype 1 selects GetTcmxReport,
                // both only with billtype 1; every other request goes to
                // reportService.GetBackInfoReport.
                if (reportsDetailsRequests.committype == 2 && reportsDetailsRequests.billtype == 1)
                {
                    model = ompReportService.GetZcmxReport(reportsDetailsRequests);
                }
                else if (reportsDetailsRequests.committype == 1 && reportsDetailsRequests.billtype == 1)
                {
                    model = ompReportService.GetTcmxReport(reportsDetailsRequests);
                }
                else
                {
                    model = reportService.GetBackInfoReport(reportsDetailsRequests);
                }
                #endregion
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (isContinue && pageWait != null)
                        pageWait._Close();
                }));
            });
            pageWait._Show();

            // A null model leaves code as "", so it takes the message-box branch with the fallback
            // text.
            if (model != null)
            {
                msg = model.msg;
                code = model.code;
            }
            // This method has no -100 retry branch; any code other than "0" ends in the message
            // box and returns null.
            if (code == "0")
            {
                if (model.list != null)
                {
                    list_tzmx = model.list as List<getReportsDetails>;
                }
                if (list_tzmx.Count > 0)
                {
                    // Print keys are 11 for committype 2 and 9 for committype 1, both registered
                    // only for billtype 1 and before the details are loaded.
                    if (reportsDetailsRequests.committype == 2 && reportsDetailsRequests.billtype == 1)
                        addPrintData(11, model.jsonData);
                    if (reportsDetailsRequests.committype == 1 && reportsDetailsRequests.billtype == 1)
                        addPrintData(9, model.jsonData);
                    LoadBackGiveDetails(list_tzmx, reportsDetailsRequests, tzflag);
                }
                else
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                }
                // The list is returned even when it is empty, after the empty-result toast.
                return list_tzmx;
            }
            else
            {
                // An empty server message falls back to the empty-result text before the box is
                // shown.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString();
                }
                MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                mb.Owner = this;
                mb.ShowInTaskbar = false;
                mb.ShowDialog();
                return null;
            }
        }
        #endregion

    }
}
