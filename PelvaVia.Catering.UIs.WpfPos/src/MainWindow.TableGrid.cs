/*
 * Drives the table grid of the point-of-sale main window. TableLoad picks tables from the cached
 * list in BasicsStaticInformationClass by selected areas and by business location, counts them by
 * status into shared counter fields, shows the totals, filters by the requested status and hands
 * the result to LoadGridDesk. LoadGridDesk pages the tables into a fixed grid of Desk controls,
 * five rows of six per page, and builds one DeskClass for each table. ctrDesk_MouseLeftButtonUp
 * handles a click on a Desk and stores the control and its DeskClass in the desk and deskCls
 * fields, which BuffetWaiterConfirm, OpenTableVoid and OpenBookingVoid later read. Several of
 * these flows end by calling rb_openTable_Click to reload the grid.
 */
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.WeiXin;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public partial class MainWindow : Window, IPluginHost
    {
        #region 桌台信息

        /// <summary>
        /// 加载桌台信息
        /// </summary>
        /// <param name="number">桌台每页显示数量</param>
        /// <param name="currentPage">当前正在浏览的页</param>
        /// <param name="tablestatus">桌台状态 0空闲 1占用2预结3预定4未制作-1全部</param>
        /// <param name="BusinessLoc">营业地点</param>
        public void TableLoad(int number, int currentPage, int tablestatus, int BusinessLoc)
        {
            // Any exception in the whole load, including a bad area id or an empty cache, is
            // caught at the end and only logged. In that case LoadGridDesk is not reached and the
            // grid keeps what it showed before.
            try
            {
                AutoTableStatusLoad();
                // The status counters are fields that the loop below increments with ++. Resetting
                // them here stops each call from adding onto the totals of the previous call.
                NewSumTableStatus();
                //1. 获取全部桌台基本信息 2. 获取当前餐厅设置的桌台区域 平板桌台查询
                GetTableSelectList = new List<Tables>();
                // GetSelectLocs holds area ids separated by spaces. The tables from each area are
                // added to the list one area after another.
                if (Public.GetSelectLocs != null && Public.GetSelectLocs.Trim() != "")
                {
                    // GetSelectLocs holds area ids separated by single spaces, for example "3 5",
                    // which gives the pieces "3" and "5". A double space yields an empty piece,
                    // and Int32.Parse then throws into the catch below.
                    string[] blidList = Public.GetSelectLocs.Split(' ');
                    // Tables are gathered one area after another, so all tables of the first id
                    // come before those of the next id. That grouping matters only for ties under
                    // the sort by order further down.
                    List<Tables> tablesList = new List<Tables>();
                    for (int i = 0; i < blidList.Length; i++)
                    {
                        string lociStr = blidList[i];
                        tablesList = new List<Tables>();
                        // Only the first entry of tableList is searched. The id string is parsed
                        // again inside the lambda for every table it tests.
                        tablesList = BasicsStaticInformationClass.tableList[0].list.Where(o => o.blid == Int32.Parse(lociStr)).ToList();
                        if (tablesList != null)
                        {
                            // If an id appears twice in GetSelectLocs, its tables are added twice
                            // and then counted and shown twice.
                            GetTableSelectList.AddRange(tablesList);
                        }
                        tablesList = null;
                    }
                }
                else if (BasicsStaticInformationClass.tableList.Count > 0)
                {
                    // No area selection is set, so GetTableSelectList becomes the cached list
                    // object itself, not a copy. The later ToList calls build new lists, so the
                    // cache keeps its own order.
                    GetTableSelectList = BasicsStaticInformationClass.tableList[0].list;
                }
                else
                {
                    // The cache holds no entry, so it is reloaded once. If the reload still leaves
                    // it empty, tableList[0] throws and the catch below logs it.
                    WriteLog("TableLoad:桌台空，重新拉取");
                    BasicsStaticInformationClass.TableLoad();
                    GetTableSelectList = BasicsStaticInformationClass.tableList[0].list;
                }

                //获取当前餐厅营业地点下的所有桌台
                if (BusinessLoc == 0)
                {
                    // BusinessLoc 0 means no location filter: every table picked above is kept.
                    LocTablesList = GetTableSelectList;
                }
                else
                {
                    LocTablesList = GetTableSelectList.Where(o => o.blid == BusinessLoc).ToList();
                }


                // OrderBy is a stable sort. Tables with the same order value keep the area
                // sequence built above.
                LocTablesList = LocTablesList.OrderBy(o => o.order).ToList();

                //统计当前桌台人数
                int TablePeoPle = 0;
                //最终从本地缓存中 获取了选择的区域之后所属的桌台
                for (int i = 0; i < LocTablesList.Count; i++)
                {
                    // Statuses other than 0 to 4 fall through every case and are neither counted
                    // nor added to the head count. Only occupied and pre-settled tables add their
                    // member count to TablePeoPle.
                    int tableStatus = LocTablesList[i].tablestatus;
                    switch (tableStatus)
                    {
                        case 0://空置
                            Freecount++;
                            break;
                        case 1://占用
                            // Example with choosepayment 1: an occupied table with nobillcount 0
                            // adds 1 to Unmadecount. One with nobillcount 2 and member 4 adds 1 to
                            // Occupycount and 4 people.
                            if (Public.choosepayment == 1)//滚台的时候，占用桌台的时候，有消费，已经结账，未清台，则算做未下单
                            {
                                if (LocTablesList[i].nobillcount == 0)
                                {
                                    Unmadecount++;
                                }
                                else
                                {
                                    Occupycount++;
                                    TablePeoPle = TablePeoPle + LocTablesList[i].member;
                                }
                            }
                            else
                            {
                                // With any other choosepayment value, every occupied table counts
                                // as occupied, whatever its nobillcount.
                                Occupycount++;
                                TablePeoPle = TablePeoPle + LocTablesList[i].member;
                            }
                            break;
                        case 2://预结
                            // Pre-settled tables get their own counter, but the caller adds them
                            // into the occupied figure that SumTableStatusI shows.
                            Recoverlistcount++;
                            TablePeoPle = TablePeoPle + LocTablesList[i].member;
                            break;
                        case 3:
                            // Booked and unmade tables raise their own counters but add no people
                            // to the head count.
                            Bookingcount++;
                            break;
                        case 4:
                            Unmadecount++;
                            break;
                    }


                }
                //显示桌台状态统计信息
                SumTableStatusI(Occupycount + Recoverlistcount, TablePeoPle, Freecount, Bookingcount, Unmadecount);

                //筛选桌台状态显示
                if (tablestatus != 99)
                {
                    // Any tablestatus other than 99 narrows the list, while 99 keeps every table.
                    // Filter 1 shows occupied and pre-settled tables together. Under choosepayment
                    // 1 it leaves out occupied tables with no unbilled orders, which the counting
                    // above treats as unmade.
                    if (tablestatus == 1)
                    {
                        if (Public.choosepayment == 1)//滚台的时候，占用桌台的时候，有消费，已经结账，未清台，则算做未下单
                            LocTablesList = LocTablesList.Where(o => (o.tablestatus == 1 && o.nobillcount != 0) || o.tablestatus == 2).ToList();
                        else
                            LocTablesList = LocTablesList.Where(o => o.tablestatus == 1 || o.tablestatus == 2).ToList();
                    }
                    else if (tablestatus == 4)
                    {
                        // Filter 4 shows status-4 tables plus occupied tables with nobillcount 0,
                        // whatever choosepayment is.
                        LocTablesList = LocTablesList.Where(o => (o.tablestatus == 1 && o.nobillcount == 0) || o.tablestatus == 4).ToList();
                    }
                    else
                        LocTablesList = LocTablesList.Where(o => o.tablestatus == tablestatus).ToList();
                }


                //加载桌台显示区域图片及信息
                //weixinEat为1说明该桌台有微信点餐信息，为了优先显示，把该桌台提前，其他桌台按照顺序进行依次排序
                if (tablestatus == 0)
                {
                    // Only the free-table view moves tables with a higher isweix value to the
                    // front. Because the ordering is stable, tables with equal isweix keep the
                    // sort by order.
                    var newLocTablesList = (from o in LocTablesList orderby o.isweix descending select o).ToList();
                    LoadGridDesk(newLocTablesList, number, currentPage);
                }
                else
                {
                    // Every other filter keeps the order sequence as it is.
                    LoadGridDesk(LocTablesList, number, currentPage);
                }

            }            
            catch (Exception ex)
            {
                // The log joins source, inner exception, message and stack trace into one line.
                // Nothing is shown to the user.
                WriteLog("TableLoad出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// 加载桌台显示区域图片及信息
        /// </summary>
        /// <param name="JsonModellist"></param>
        private void LoadGridDesk(List<Tables> JsonModellist, int number, int currentPage)
        {
            // Any failure while filling the grid is logged, and the grid is left partly filled.
            try
            {
                //先将所有桌台隐藏，再做显示控制
                for (int i = 0; i < grdDesk.Children.Count; i++)
                {
                    // Every visible Desk is hidden first. Slots that this page does not fill then
                    // stay hidden instead of showing tables from an earlier page or filter.
                    Desk deskItem = grdDesk.Children[i] as Desk;
                    if (deskItem != null)
                    {
                        if (deskItem.Visibility == Visibility.Visible)
                        {
                            deskItem.Visibility = Visibility.Hidden;
                        }
                    }
                }

                // An empty list also hides all desks, because the hiding loop above runs before
                // this check.
                int countlist = JsonModellist.Count;
                if (countlist > 0)
                {
                    // TablesNumber is the number of six-desk rows the whole list needs, and
                    // tablePages is the number of 30-desk pages. Example: 47 tables give 8 rows
                    // and 2 pages, and 30 tables give 5 rows and 1 page.
                    int TablesNumber = (countlist % 6 == 0 ? countlist / 6 : countlist / 6 + 1);
                    //总页数
                    tablePages = countlist % 30 == 0 ? countlist / 30 : countlist / 30 + 1;//桌台页数                                                                               
                    int currentind = 0;
                    int page = 0;
                    int siveange = 0;
                    this.lblPageI.Content = currentPage.ToString();//当前页
                    this.lblPageS.Content = tablePages.ToString();//总页数
                    // currentind is the zero-based index of the first table on this page and then
                    // runs on as a cursor over the list. With number 30 and currentPage 2 it
                    // starts at 30.
                    currentind = (currentPage - 1) * number;//桌台累计值，从1开始
                    // Every page except the last fills all 5 rows. On the last page the row count
                    // is what is left: for 47 tables on page 2 it is 8 - 5 = 3 rows.
                    if (currentPage != tablePages)
                    {
                        page = 5;
                    }
                    else
                    {
                        page = TablesNumber - (currentPage - 1) * 5;
                    }
                    for (int i = 1; i <= page; i++)
                    {
                        // Every row before the last on a page is full.
                        if (i < page)
                        {
                            siveange = 6;
                        }
                        else
                        {
                            if (currentPage != tablePages)
                            {
                                siveange = 6;
                            }
                            else
                            {
                                // The last row of the last page takes the remaining tables. For 47
                                // tables, page 2 starts at 30 and fills two full rows to reach 42,
                                // so the last row gets 47 - 42 = 5 desks.
                                siveange = (countlist - (currentind));
                            }
                        }
                        for (int j = 1; j <= siveange; j++)
                        {
                            // The cursor is incremented before use, so each table is read at
                            // currentind - 1.
                            currentind++;
                            #region 赋值
                            // A fresh DeskClass is built for each table in the shared field
                            // LoadGridDeskdeskCls. The Desk keeps its own reference through
                            // deskClass, so clearing the field afterwards leaves the desk's data
                            // in place.
                            LoadGridDeskdeskCls = new DeskClass();               //桌台对象
                            LoadGridDeskdeskCls.servicename = JsonModellist[currentind - 1].servicename;
                            LoadGridDeskdeskCls.strTableNo = JsonModellist[currentind - 1].tableno;                 //台号
                            LoadGridDeskdeskCls.strTableName = JsonModellist[currentind - 1].tablename;               //台名
                            LoadGridDeskdeskCls.iPerNo = JsonModellist[currentind - 1].member;          //人数
                            LoadGridDeskdeskCls.openMinute = JsonModellist[currentind - 1].openMinute;  //开台时间
                            LoadGridDeskdeskCls.islock = JsonModellist[currentind - 1].islock;  //锁台状态
                            LoadGridDeskdeskCls.isweix = JsonModellist[currentind - 1].isweix;  //微信状态
                            LoadGridDeskdeskCls.fBefAccount = JsonModellist[currentind - 1].consume;    //消费金额
                            LoadGridDeskdeskCls.contain = JsonModellist[currentind - 1].contain;    //桌台容量
                            LoadGridDeskdeskCls.tableid = JsonModellist[currentind - 1].tableid;
                            LoadGridDeskdeskCls.blid = JsonModellist[currentind - 1].blid;
                            LoadGridDeskdeskCls.TStatus = JsonModellist[currentind - 1].tablestatus;
                            LoadGridDeskdeskCls.shareflag = JsonModellist[currentind - 1].shareflag;        // 1：主台。2：从台。当转为0的时候，表示为单台。
                            LoadGridDeskdeskCls.nobillcount = JsonModellist[currentind - 1].nobillcount;  //有通知厨房但未生成单据的订单数量
                            LoadGridDeskdeskCls.dMinimum = JsonModellist[currentind - 1].minimum;
                            LoadGridDeskdeskCls.teaname = JsonModellist[currentind - 1].teaname;
                            LoadGridDeskdeskCls.dTea = JsonModellist[currentind - 1].tea;
                            LoadGridDeskdeskCls.dQuotaService = JsonModellist[currentind - 1].quotaservice;
                            LoadGridDeskdeskCls.value1 = JsonModellist[currentind - 1].value1;
                            LoadGridDeskdeskCls.value2 = JsonModellist[currentind - 1].value2;
                            LoadGridDeskdeskCls.value3 = JsonModellist[currentind - 1].value3;
                            LoadGridDeskdeskCls.groupno = JsonModellist[currentind - 1].groupno;        //桌台所属VIP
                            // A missing join-table list becomes an empty list, so code that reads
                            // jointables from the DeskClass can enumerate it without a null check.
                            LoadGridDeskdeskCls.jointables = JsonModellist[currentind - 1].jointables != null ? JsonModellist[currentind - 1].jointables : new List<JoinTablesInfo>();  //联台桌位
                            LoadGridDeskdeskCls.resv_order = JsonModellist[currentind - 1].resv_order;
                            LoadGridDeskdeskCls.yudingmembers = JsonModellist[currentind - 1].yudingmembers;
                            LoadGridDeskdeskCls.yudingname = JsonModellist[currentind - 1].yudingname;
                            LoadGridDeskdeskCls.yudingphone = JsonModellist[currentind - 1].yudingphone;
                            LoadGridDeskdeskCls.yudingtables = JsonModellist[currentind - 1].yudingtables;
                            LoadGridDeskdeskCls.yudingtime = JsonModellist[currentind - 1].yudingtime;
                            LoadGridDeskdeskCls.totalconsume = JsonModellist[currentind - 1].totalconsume;
                            LoadGridDeskdeskCls.owedamount = JsonModellist[currentind - 1].owedamount;
                            LoadGridDeskdeskCls.handlechangeamount = JsonModellist[currentind - 1].handlechangeamount;
                            LoadGridDeskdeskCls.yidingconfirm = JsonModellist[currentind - 1].yidingconfirm;
                            //桌台状态赋值
                            LoadGridDeskdeskCls.bMessage = false;
                            // The message flag from the table data is used only for statuses 1, 2
                            // and 3. Free and unmade tables always end with bMessage false and an
                            // empty message. bYujie is set only for status 2.
                            switch (LoadGridDeskdeskCls.TStatus)
                            {
                                case 0:
                                    LoadGridDeskdeskCls.eumState = EumState.Free;
                                    break;
                                case 1:
                                    LoadGridDeskdeskCls.eumState = EumState.Occupy;
                                    if (JsonModellist[currentind - 1].message == 1)
                                    {
                                        LoadGridDeskdeskCls.bMessage = true;
                                    }
                                    break;
                                case 2:
                                    LoadGridDeskdeskCls.eumState = EumState.Recoverlist;//预结
                                    LoadGridDeskdeskCls.bYujie = true;       //是否预结
                                    if (JsonModellist[currentind - 1].message == 1)
                                    {
                                        LoadGridDeskdeskCls.bMessage = true;
                                    }
                                    break;
                                case 3:
                                    LoadGridDeskdeskCls.eumState = EumState.Booking;//预订，开台才用
                                    if (JsonModellist[currentind - 1].message == 1)
                                    {
                                        LoadGridDeskdeskCls.bMessage = true;
                                    }
                                    break;
                                case 4:
                                    LoadGridDeskdeskCls.eumState = EumState.Unmade;
                                    break;
                            }

                            // The message text is copied only when the flag was set above.
                            // Otherwise an empty string replaces it, so stale text from the source
                            // data is never shown.
                            if (LoadGridDeskdeskCls.bMessage)
                            {
                                LoadGridDeskdeskCls.strMessage = JsonModellist[currentind - 1].billmessage;//是否有留言--
                            }
                            else
                            {
                                LoadGridDeskdeskCls.strMessage = "";//留言内容
                            }
                            //绑定桌台状态点击事件查找对应桌台用

                            //当找到该桌台是给该桌台对象赋值
                            Desk qrDesk = grdDesk.FindName("desk" + (i - 1) + (j - 1)) as Desk;

                            // Grid slots are XAML controls named "desk" followed by the zero-based
                            // row and then the zero-based column, so row 3, column 5 is "desk24".
                            // When no control has that name, the table is skipped, but the cursor
                            // has already moved past it.
                            if (qrDesk != null)
                            {
                                // deskClass is assigned before Desk_Load runs. TabIndex carries
                                // the tableid, and Tag carries the numeric status, for any code
                                // that looks these up on the control.
                                qrDesk.deskClass = null;    //qr控件赋值
                                qrDesk.Visibility = Visibility.Visible;
                                qrDesk.deskClass = LoadGridDeskdeskCls;
                                qrDesk.Desk_Load(LoadGridDeskdeskCls);
                                qrDesk.TabIndex = LoadGridDeskdeskCls.tableid;
                                qrDesk.Tag = LoadGridDeskdeskCls.TStatus;
                                // The first desk in a row has no left margin and later desks have
                                // 5. Every desk gets a bottom margin of 6.
                                if (j == 1)
                                {
                                    qrDesk.Margin = new Thickness(0, 0, 0, 6);
                                }
                                else
                                {
                                    qrDesk.Margin = new Thickness(5, 0, 0, 6);
                                }

                            }
                            #endregion
                            // Clears the builder field only. The Desk still holds the object
                            // assigned above.
                            LoadGridDeskdeskCls = null;    //qr控件赋值
                        }
                    }
                }
                else
                {
                    // An empty result can come from a filter as well as from an empty cache.
                    WriteLog("LoadGridDesk-没有任何桌台信息");
                    // The cache is reloaded, and the grid rebuilt, only when the cache itself is
                    // missing or empty. The rebuild uses the window fields tablePageSize,
                    // tableCurentPage, tablestatusId and currentBusinessLoc, not the arguments of
                    // this call. If the cache is still empty, TableLoad fails on tableList[0] and
                    // logs, so the recursion stops.
                    if (BasicsStaticInformationClass.tableList == null || BasicsStaticInformationClass.tableList.Count == 0)
                    {
                        BasicsStaticInformationClass.TableLoad();
                        TableLoad(tablePageSize, tableCurentPage, tablestatusId, currentBusinessLoc);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadGridDesk出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #region 桌台信息统计
        /// <summary>
        /// 桌台状态统计清零
        /// </summary>
        private void NewSumTableStatus()
        {
            /*空闲桌台数*/
            Freecount = 0;
            /*使用桌台数*/
            Occupycount = 0;
            /*预结桌台数*/
            Recoverlistcount = 0;
            /*已预订桌台数*/
            Bookingcount = 0;
            /*未制作桌台数*/
            Unmadecount = 0;
        }

        /// <summary>
        /// 桌台状态统计
        /// </summary>
        private void SumTableStatusI(int Occupysi, int AllPeople, int Freesi, int Bookingsi, int Unmadesi)
        {
            // FindResource throws when a key is missing. The catch then logs it, and the labels
            // already set keep their new text.
            try
            {
                // The occupied label shows tables and people, for example "( 5" + table text +
                // "/12" + people text + " )". The caller passes occupied plus pre-settled tables
                // as Occupysi.
                Occupys.Text = "( " + Occupysi + Application.Current.FindResource("str_Table1") + "/" + AllPeople + Application.Current.FindResource("str_People") + " )";
                Frees.Text = "( " + Freesi + " )";
                Bookings.Text = "( " + Bookingsi + " )";
                // The pre-settled label reads the Recoverlistcount field directly rather than a
                // parameter, so it needs TableLoad to have counted it first.
                Recoverlist.Text = "( " + Recoverlistcount + " )";
                Unmades.Text = "( " + Unmadesi + " )";
            }
            catch (Exception ex)
            {
                WriteLog("SumTableStatusI出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 桌台鼠标按下事件
        /// </summary>
        private void ctrDesk_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The handler is also called with a null event argument.
            if (e != null)
            {
                // Marking the event handled stops the click from being routed to parent elements.
                e.Handled = true;
            }

            try
            {
                WriteLog("桌台鼠标按下事件");
                // Dispatcher.Invoke runs the body synchronously on the window's UI thread. A
                // return inside the lambda only leaves the lambda, and exceptions thrown in it are
                // caught by the catch below.
                Dispatcher.Invoke(new Action(() =>
                {
                    // When CarryoversFlag returns false, the click does nothing more.
                    if (!CarryoversFlag())
                    {
                        return;
                    }
                    this.focus.Focus();
                    // desk and deskCls are window fields that later steps read.
                    // BuffetWaiterConfirm and OpenTableVoid use deskCls, and the open-table paths
                    // write the new table number into desk.deskClass.
                    desk = sender as Desk;
                    deskCls = new DeskClass();
                    // deskCls now refers to the same DeskClass object that the clicked Desk holds.
                    deskCls = desk.deskClass;
                    // Shared tables, and tables with more than one unbilled order, first go
                    // through the RangedTableOpreat dialog. Its callback records whether a choice
                    // was made and which operation it was. On a selection it replaces deskCls with
                    // the DeskClass the dialog supplies.
                    if (deskCls.shareflag > 0 || deskCls.nobillcount > 1)
                    {
                        Boolean is_ok = false;
                        int opreattype = 0;
                        RangedTableOpreat q = new RangedTableOpreat(deskCls.strTableNo);
                        q.SelectChange += new RangedTableOpreat.Selected(
                            delegate(DeskClass deskcls, Boolean is_select, int opreatType)
                            {
                                is_ok = is_select;
                                opreattype = opreatType;
                                if (is_select)
                                {
                                    this.deskCls = deskcls;
                                }
                            });
                        q.Owner = this;
                        q.Background.Opacity = 0.7;
                        q.ShowInTaskbar = false;
                        // The dialog's Loaded and Unloaded events are wired to the same pair of
                        // handlers as the message boxes in this file.
                        q.Loaded += autoTableStatusStarOrStop_Loaded;
                        q.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        q.ShowDialog();
                        // Closing the dialog without a selection ends the click.
                        if (!is_ok) return;

                        // Operation 2 clears the table, and operation 3 opens a new order on the
                        // same table number. Any other operation falls through to the status
                        // switch below, using the DeskClass the dialog returned.
                        if (opreattype == 2)
                        {
                            this.CleanTable(deskCls.strTableNo);
                            return;
                        }
                        else if (opreattype == 3)
                        {
                            string strTableNoNew = "";
                            // OpenTable returns the table number to use through strTableNoNew.
                            // Only on success is the waiter set to the logged-in user and the
                            // number written into the clicked Desk's DeskClass, which may differ
                            // from deskCls after the dialog.
                            if (OpenTable(Public.LoginNo, deskCls.strTableNo,0,1, Public.LoginNo, "", "", "", out strTableNoNew,true))
                            {
                                WaiterNos.openFlag = 1;
                                WaiterNos.WaiterNo = Public.LoginNo;
                                WaiterNos.WaiterName = Public.loginName;
                                ImgClose_MouseDown(null, null);
                                desk.deskClass.strTableNo = strTableNoNew;
                                //加菜或点菜
                                this.OpenDishiesOrder(desk.deskClass, 1);
                                // After the order window returns, the table grid is reloaded.
                                rb_openTable_Click(null, null);
                            }

                            return;
                        }
                    }

                    // The switch reads the status of deskCls, which may be the DeskClass chosen in
                    // the dialog rather than the clicked desk.
                    switch (deskCls.TStatus)
                    {
                        case 0://空台
                            // A free table with isweix 1 queries its weiXinService order instead
                            // of opening directly. When the service returns null, code stays empty
                            // and a message box is shown with an empty text.
                            if (deskCls.isweix == 1)
                            {
                                string tableno = deskCls.strTableNo;
                                TableOperationRequestsClass toReq = new TableOperationRequestsClass();
                                toReq.tableno = tableno;
                                string msg = "";
                                string code = "";
                                GetweixorderqueryClassModel gwordq = weiXinService.GetWeixorderQuery(toReq, true);
                                if (gwordq != null)
                                {
                                    msg = gwordq.msg;
                                    code = gwordq.code;
                                }
                                // On code "0", the order overlay and the mask zhezhao are shown,
                                // with setweixorder.Tag set to "0". This is the same flow as
                                // BuffetWaiterConfirm but with a different title resource.
                                if (code == "0")
                                {
                                    getweixorderqueryCls = new List<getweixorderqueryClass>();
                                    getweixorderqueryCls = gwordq.list;
                                    // The first list entry gets the table number. An empty list
                                    // throws here and ends in the catch below.
                                    getweixorderqueryCls[0].tableno = deskCls.strTableNo;
                                    this.WeiXinOrderWindows.Visibility = Visibility.Visible;
                                    this.zhezhao.Visibility = Visibility.Visible;
                                    this.setweixorder.Tag = "0";
                                    //微信点餐
                                    this.WaiterConfirmTitle.Content = Application.Current.FindResource("str_WeChatorder").ToString();
                                }
                                else
                                {
                                    // The message box is modal. Its Loaded and Unloaded events use
                                    // the same handler pair as the range dialog.
                                    MsgBox OpenOrderTableMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Information) { Owner = this, ShowInTaskbar = false }; ;
                                    OpenOrderTableMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                                    OpenOrderTableMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                                    OpenOrderTableMsgBox.ShowDialog();
                                }
                            }
                            else
                            {
                                // Free tables without a weiXinService order go through the
                                // open-table privilege check.
                                OpenTableVoid();
                            }
                            break;
                        case 1:
                            // In the physical-terminal modes, a table with isweix 1 needs a waiter
                            // confirmation before any other action. The status code is passed as
                            // text and kept in setweixorder.Tag.
                            if(this.IsRequireBuffetWaiterConfirm(deskCls ))
                            {
                                this.BuffetWaiterConfirm("1");
                                return;
                            }

                            // 1 check授权
                            if (APICommons.ValidatePrivilege("OrderOperation"))
                            {
                                // A locked table stores its DeskClass in WeiXdeskCls and shows the
                                // lock panel with status "1". WeiXdeskCls is cleared below for
                                // unlocked tables, so it only ever holds a locked table.
                                if (deskCls.islock == 1)
                                {
                                    WeiXdeskCls = new DeskClass();
                                    WeiXdeskCls = deskCls;
                                    this.gdIsLockVisibleMouseDown(Application.Current.TryFindResource("str_Customerischeckingout").ToString(), "1");// 客人正在结账,不能加菜。原：微信占用中，不能操作。
                                    return;
                                }

                                WeiXdeskCls = null;
                                // With no unbilled orders, the operation panel opens with its Tag
                                // holding the DeskClass. The detail-course button shows only when
                                // choosepayment is not 0.
                                if (deskCls.nobillcount == 0)
                                {

                                    GrdOpreat.Tag = deskCls;
                                    GrdOpreat.Background.Opacity = 0.7;
                                    GrdOpreat.Visibility = Visibility.Visible;
                                    //选择操作
                                    lbltitle.Content = Application.Current.TryFindResource("str_Selectoperation").ToString();
                                    //选餐时间
                                    if (Public.choosepayment == 0)

                                    {
                                        ImgAllDetailCourse.Visibility = Visibility.Hidden;
                                    }
                                    else
                                    {
                                        ImgAllDetailCourse.Visibility = Visibility.Visible;
                                    }
                                }
                                else
                                {


                                    //打开（加菜）订购界面
                                    this.OpenDishiesOrder(deskCls, 0);
                                    //当加菜、点菜操作返回时，如果不弹出操作框，则重新获取桌台信息
                                    rb_openTable_Click(null, null);
                                }
                            }
                            else
                            {
                                // Without the OrderOperation privilege, only a toast is shown.
                                Toast.makeText(grdDesk, Application.Current.TryFindResource("str_Youdonothavepermissiontoissueorder").ToString()).show();
                            }
                            break;
                        case 2:
                            //预结
                            if (this.IsRequireBuffetWaiterConfirm(deskCls))
                            {
                                this.BuffetWaiterConfirm("2");
                                return;
                            }

                            // 1 check授权
                            if (APICommons.ValidatePrivilege("OrderOperation"))
                            {
                                // A pre-settled table follows the same lock check as an occupied
                                // one but with status "2". When unlocked, it goes straight to the
                                // order window without the operation panel.
                                if (deskCls.islock == 1)
                                {
                                    WeiXdeskCls = new DeskClass();
                                    WeiXdeskCls = deskCls;
                                    this.gdIsLockVisibleMouseDown(Application.Current.TryFindResource("str_Customerischeckingout").ToString(), "2"); // 客人正在结账,不能加菜。原：微信占用中，不能操作
                                    return;
                                }

                                WeiXdeskCls = null;


                                //打开（加菜）订购界面
                                this.OpenDishiesOrder(deskCls, 0);
                                //当加菜、点菜操作返回时，如果不弹出操作框，则重新获取桌台信息
                                rb_openTable_Click(null, null);
                            }
                            else
                            {
                                // Without the OrderOperation privilege, only a toast is shown.
                                Toast.makeText(grdDesk, Application.Current.TryFindResource("str_Youdonothavepermissiontoissueorder").ToString()).show();
                            }
                            break;
                        case 3:
                           //预定
                            if (this.IsRequireBuffetWaiterConfirm(deskCls)){
                                this.BuffetWaiterConfirm("3");
                                return;
                            }
                            // A booked table goes through OpenBookingVoid, which decides itself
                            // whether a table is opened.
                            this.OpenBookingVoid(deskCls);
                            break;
                        case 4://未制单
                            if (this.IsRequireBuffetWaiterConfirm(deskCls))
                            {
                                this.BuffetWaiterConfirm("4");
                                return;
                            }

                            // Any choosedishesflag value other than 0, 1 or 2 leaves an
                            // unmade-table click without effect.
                            switch (Public.choosedishesflag)
                            {
                                case 0: //扫码点单
                                    // The unmade-table window and the mask are shown, with the
                                    // DeskClass kept in GrdOpreat.Tag.
                                    OpenUnmadesWindow.Visibility = Visibility.Visible;
                                    this.zhezhao.Visibility = Visibility.Visible;
                                    this.GrdOpreat.Tag = deskCls;
                                    //在扫码点单模式下,点击后不需要检查权限和桌台锁台状态.微信点餐在实体店模式(choosedishesflag为1或2)下,点击时需要执行如下操作.
                                    return;
                                //实体机点单
                                case 1:
                                case 2:
                                    List<mealmarkTablestatusClass> ctrUlist = new List<mealmarkTablestatusClass>();
                                    GrdOpreat.Tag = deskCls;
                                    mealmarktablestatusClass mmt = new mealmarktablestatusClass();
                                    mmt.tableno = deskCls.strTableNo;
                                    mmt.handletype = 1;
                                    // The mealmark status of the table is queried with handletype
                                    // 1.
                                    ApiModel<mealmarkTablestatusClass> mealmarkList = new BasicDataService().MealmarkTablestatus(mmt, true);

                                    if (mealmarkList != null && mealmarkList.code == "0")
                                    {
                                        ctrUlist = mealmarkList.list;
                                    }
                                    else
                                    {
                                        // On a failed query the message box shows the service
                                        // message, or nothing when the result is null. ctrUlist
                                        // then stays empty, so reading ctrUlist[0] below throws
                                        // into the catch, and the operation panel is not shown.
                                        MsgBox OpenOrderTableMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),mealmarkList?.msg, MsgBoxButton.OK, MsgBoxImage.Information) { Owner = this, ShowInTaskbar = false }; ;
                                        OpenOrderTableMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                                        OpenOrderTableMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                                        OpenOrderTableMsgBox.ShowDialog();
                                    }

                                    // The title shows the table name after the number when the
                                    // name is not empty.
                                    if (deskCls.strTableName.Length > 0)
                                    {
                                        lbltitle.Content =
                                            "【" + deskCls.strTableNo + "/" + deskCls.strTableName + "】" + Application.Current.TryFindResource("str_Dirtytableoperation").ToString(); //未制单
                                    }
                                    else
                                    {
                                        lbltitle.Content =
                                            "【" + deskCls.strTableNo + "】" + Application.Current.TryFindResource("str_Dirtytableoperation").ToString();
                                    }

                                    //弹出操作框
                                    if (ctrUlist[0].mealmarkflag != null)
                                    {
                                        // A mealmark flag of 1 opens the panel with the add-dishes
                                        // section visible, and any other non-null value opens it
                                        // with that section hidden. A null flag leaves the panel
                                        // closed even though the title was set.
                                        if (ctrUlist[0].mealmarkflag == 1)
                                        {
                                            GrdOpreat.Background.Opacity = 0.7;
                                            GrdOpreat.Visibility = Visibility.Visible;
                                            ImgAllDetailCourse.Visibility = Visibility.Hidden;
                                            spAdddishes.Visibility = Visibility.Visible;
                                        }
                                        else
                                        {
                                            GrdOpreat.Background.Opacity = 0.7;
                                            GrdOpreat.Visibility = Visibility.Visible;
                                            ImgAllDetailCourse.Visibility = Visibility.Hidden;
                                            spAdddishes.Visibility = Visibility.Hidden;
                                        }
                                    }
                                    // The local list is reset, and the panel keeps the DeskClass
                                    // through GrdOpreat.Tag.
                                    ctrUlist = new List<mealmarkTablestatusClass>();
                                    break;
                            }
                            break;
                    }
                }));
            }
            catch (Exception ex)
            {
                // Failures anywhere in the click flow, including those thrown inside the
                // dispatcher call, are only logged.
                WriteLog("ctrDesk_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// 是否需要自助餐-服务员确认
        /// </summary>
        /// <param name="desk"></param>
        /// <returns></returns>
        private bool IsRequireBuffetWaiterConfirm(DeskClass desk)
        {
             //实体机模式
            if (Public.choosedishesflag == 1 || Public.choosedishesflag == 2)
            {
                // Returns true only when choosedishesflag is 1 or 2 and the table has isweix 1.
                // Scan ordering mode 0 never asks for a confirmation.
                if (desk.isweix == 1)
                {
                    return true;
                }
            }
            // Every other combination needs no waiter confirmation.
            return false;
        }

        /// <summary>
        /// 自助餐-服务员确认
        /// </summary>
        /// <param name="tableStatus"></param>
        private void BuffetWaiterConfirm(string tableStatus)
        {
            // The table comes from the deskCls field, so the click handler must set that field
            // before this runs.
            try
            {
                string tableno = deskCls.strTableNo;
                TableOperationRequestsClass toReq = new TableOperationRequestsClass();
                toReq.tableno = tableno;
                string msg = "";
                string code = "";
                // When the service returns null, code stays empty, and the else branch shows a
                // message box with an empty text.
                GetweixorderqueryClassModel gwordq = weiXinService.GetWeixorderQuery(toReq, true);
                if (gwordq != null)
                {
                    msg = gwordq.msg;
                    code = gwordq.code;
                }
                // On code "0", the first list entry gets the table number and the order overlay
                // opens. An empty list throws and is logged by the catch.
                if (code == "0")
                {
                    getweixorderqueryCls = new List<getweixorderqueryClass>();
                    getweixorderqueryCls = gwordq.list;
                    getweixorderqueryCls[0].tableno = deskCls.strTableNo;
                    this.WeiXinOrderWindows.Visibility = Visibility.Visible;
                    this.zhezhao.Visibility = Visibility.Visible;
                    // Tag keeps the status that asked for confirmation, "1" to "4", so the overlay
                    // can tell which flow it came from. The free-table path in the click handler
                    // uses "0".
                    this.setweixorder.Tag = tableStatus;
                    //微信点餐
                    this.WaiterConfirmTitle.Content = Application.Current.FindResource("m_202102231043").ToString();
                }
                else
                {
                    // A failed query ends with the service message in a modal box, and nothing
                    // else changes.
                    MsgBox OpenOrderTableMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Information) { Owner = this, ShowInTaskbar = false }; ;
                    OpenOrderTableMsgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                    OpenOrderTableMsgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    OpenOrderTableMsgBox.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, and the overlay may already be partly shown.
                WriteLog("BuffetWaiterConfirm出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 开台方法
        /// </summary>
        private void OpenTableVoid()
        {
            // 1 check授权
            if (APICommons.ValidatePrivilege("Original"))
            {
                // Opens whatever table deskCls holds. When called from OpenBookingVoid, that is
                // the same object as its parameter.
                this.OpenTable(deskCls);
            }
            else
            {
                // Without the Original privilege, only a toast is shown.
                Toast.makeText(grdDesk, Application.Current.TryFindResource("str_Youdonothavepermissiontoopentable").ToString()).show();
            }
        }

        /// <summary>
        /// 开预订
        /// </summary>
        private void OpenBookingVoid(DeskClass CtrDeskCls)
        {
            // Everything here depends on OpenBooking succeeding, but the grid reload at the end of
            // this method runs in every case.
            if (this.OpenBooking(CtrDeskCls))
            {
                // Scan ordering mode 0 opens the booking directly with its guest count, table
                // count and reservation number. Modes 1 and 2 use the plain open-table flow, and
                // any other value opens nothing.
                switch (Public.choosedishesflag)
                {
                    case 0://扫码点单
                        // 1 check授权
                        if (APICommons.ValidatePrivilege("Original"))
                        {
                            string strTableNoNew = "";
                            // On success, strTableNoNew goes into the DeskClass of the last
                            // clicked Desk, and the order window opens in mode 1 with the
                            // booking's DeskClass.
                            if (OpenTable(Public.LoginNo, CtrDeskCls.strTableNo, CtrDeskCls.yudingmembers,CtrDeskCls.yudingtables, Public.LoginNo, "", "", CtrDeskCls.resv_order, out strTableNoNew, true))
                            {
                                WaiterNos.openFlag = 1;
                                WaiterNos.WaiterNo = Public.LoginNo;
                                WaiterNos.WaiterName = Public.loginName;
                                ImgClose_MouseDown(null, null);
                                desk.deskClass.strTableNo = strTableNoNew;
                                //加菜或点菜
                                this.OpenDishiesOrder(CtrDeskCls, 1);
                            }
                        }
                        else
                        {
                            // Without the Original privilege, only a toast is shown, and the grid
                            // is still reloaded below.
                            Toast.makeText(grdDesk, Application.Current.TryFindResource("str_Youdonothavepermissiontoopentable").ToString()).show();
                        }
                        break;
                    case 1://实体机
                    case 2:
                        // OpenTableVoid reads the deskCls field rather than CtrDeskCls. Coming
                        // from the click handler, both refer to the same object.
                        OpenTableVoid();
                        break;
                }
            }

            //当打开预定界面返回时，如果没有弹出支付界面或订单界面，则重新获取桌台信息
            rb_openTable_Click(null, null);
        }
        #endregion
    }
}
