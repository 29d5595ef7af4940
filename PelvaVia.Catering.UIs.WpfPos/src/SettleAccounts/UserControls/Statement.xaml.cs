/*
 * Builds the on-screen settlement statement for a table's bill. When the control loads, BindData
 * requests the table's menu with Api.GetMenuByTable. BeginBind then runs bind on a background
 * delegate, which stores the result in MenuModel and mutualpmid and raises
 * SettleAccountsMain.OnStatementLoadedCallback on the UI thread. LoadBillList, given a menu model,
 * turns its dish lines, fees, deposit, discounts and receivable into FinalStatementModel rows. On
 * the dispatcher it then refills spBillInfo through AddItem, refills spPayment through AddPmItem,
 * and shows or hides a coupon note, with dashed separators drawn by the DrawLine overloads.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public partial class Statement : UserControl
    {
        /// <summary>
        /// Field initializers run before this body, so viewModel already holds an instance when it
        /// becomes the DataContext. BindData is deferred to Loaded rather than called here because
        /// it needs Window.GetWindow(this), which only finds a window once the control is placed in
        /// one.
        /// </summary>
        public Statement()
        {
            try
            {
                // InitializeComponent creates the named elements (lb1, spBillInfo, spPayment and
                // the rest) that every later method touches.
                InitializeComponent();
                DataContext = viewModel;
                Loaded += Statement_Loaded;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// WPF can raise Loaded more than once if the control is removed and re-added, and each
        /// time the menu is fetched again through BindData.
        /// </summary>
        private void Statement_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BindData();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Copied into the request's tableno by BindData, so the host must set it before the
        /// control loads.
        /// </summary>
        public string TableNo;
        /// <summary>
        /// Assigned by both LoadBillList and bind, so it holds whichever menu model was processed
        /// last.
        /// </summary>
        public getMenuByTableModel MenuModel;
        /// <summary>
        /// In the shown code this is only cleared in UserControl_Unloaded.
        /// </summary>
        public getMenuByTableModel modelForDiscount;
        /// <summary>
        /// Created with the control and handed to DataContext in the constructor.
        /// </summary>
        FinalStatementViewModel viewModel = new FinalStatementViewModel();
        /// <summary>
        /// Overwritten from the menu's mutualpmid each time LoadBillList or bind runs.
        /// </summary>
        public string mutualpmid = "";
        /// <summary>
        /// Sent as membergrade by BindData, and an empty value is sent as null.
        /// </summary>
        public string memberTypeidTmp = "";
        /// <summary>
        /// Sent as memberno by BindData, and an empty value is sent as an empty string.
        /// </summary>
        public string memberno = "";
        /// <summary>
        /// Starts as a fresh instance, so the coupon-expansion block in BindData runs unless the
        /// host sets this to null.
        /// </summary>
        public CouponExpandInfo CouponExpandInfoTmp = new CouponExpandInfo();
        public string expandtempletidTmp = "";
        /// <summary>
        /// Holds the last GetMenuByTable result, and only its first element is passed on to
        /// BeginBind.
        /// </summary>
        private List<getMenuByTableModel> _list;

        /// <summary>
        /// 增加支付项目
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tag">1 支付方式</param>
        public void AddPmItem(FinalStatementModel model, object tag)
        {
            // Appends one payment row to spPayment. The negative top margin of 2 pulls each row up
            // against the previous one. The tag is stored on the item so that DrawLine can copy it
            // onto any separator it draws for this row. When both IsLine and IsDrawTopLine are
            // true, two separate lines are added after the item.
            try
            {
                StatementItem item = new StatementItem(model.Text1, model.Text2, model.Text3);
                item.Margin = new Thickness(0, -2, 0, 0);
                item.IsDrawTopLine = model.IsDrawTopLine;
                item.Tag = tag;
                // A ColumnSpan of zero or less leaves the StatementItem's own default span in
                // place.
                if (model.ColumnSpan > 0)
                {
                    item.ColumnSpan = model.ColumnSpan;
                }
                spPayment.Children.Add(item);
                if (model.IsLine)
                {
                    string lineName = string.Empty;
                    if (!string.IsNullOrEmpty(model.ControlName))
                    {
                        lineName = string.Format("{0}_BottomLine", model.ControlName);
                    }
                    DrawLine(item, lineName, spPayment);
                }
                if (model.IsDrawTopLine)
                {
                    string lineName = string.Empty;
                    if (!string.IsNullOrEmpty(model.ControlName))
                    {
                        lineName = string.Format("{0}_BottomLine", model.ControlName);
                    }
                    DrawLine(item, lineName, spPayment);
                }
                // Bold and foreground are applied after any separators have been added, so they
                // affect only the item and not the lines.
                item.IsBold = model.IsBold;
                item.ForegroundString = model.ForegroundString;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same row building as AddPmItem, but it targets spBillInfo and also registers the row
        /// under ControlName. Code holding the name scope can later find rows such as "zhekou" or
        /// "moling" through FindName.
        /// </summary>
        public void AddItem(FinalStatementModel model)
        {
            try
            {
                StatementItem item = new StatementItem(model.Text1, model.Text2, model.Text3);
                item.Margin = new Thickness(0, -2, 0, 0);
                item.IsDrawTopLine = model.IsDrawTopLine;
                if (model.ColumnSpan > 0)
                {
                    item.ColumnSpan = model.ColumnSpan;
                }
                spBillInfo.Children.Add(item);
                if (!string.IsNullOrEmpty(model.ControlName))
                {
                    // RegisterName throws when the name already exists in the scope. Unregistering
                    // first lets LoadBillList rebuild the bill repeatedly, and when several rows
                    // share a name, the name ends up on the last one added.
                    if (spBillInfo.FindName(model.ControlName) is StatementItem)
                    {
                        spBillInfo.UnregisterName(model.ControlName);
                    }
                    spBillInfo.RegisterName(model.ControlName, item);
                }
                if (model.IsLine)
                {
                    string lineName = string.Empty;
                    if (!string.IsNullOrEmpty(model.ControlName))
                    {
                        lineName = string.Format("{0}_BottomLine", model.ControlName);
                    }
                    DrawLine(item, lineName, spBillInfo);
                }
                if (model.IsDrawTopLine)
                {
                    string lineName = string.Empty;
                    if (!string.IsNullOrEmpty(model.ControlName))
                    {
                        lineName = string.Format("{0}_BottomLine", model.ControlName);
                    }
                    DrawLine(item, lineName, spBillInfo);
                }
                item.IsBold = model.IsBold;
                item.ForegroundString = model.ForegroundString;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 加载餐台账单
        /// </summary>
        /// <param name="mtmList"></param>
        public void LoadBillList(getMenuByTableModel mtmList, int screenType, int datasource, int isCollectDeposit = 1)
        {
            // Rows are collected in statementRows and rendered in one dispatcher pass at the end.
            // screenType 0 shows the table header, and other values show the attendant header.
            // datasource 4 hides the header and the attendant row, datasource 1 skips the discount
            // rows, and datasource 3 or 4 fills the payment list. isCollectDeposit 1 adds the
            // deposit to both the totals and the receivable.
            try
            {
                getMenuByTableModel menu = mtmList;
                mutualpmid = menu.mutualpmid;
                MenuModel = menu;
                // Dispatcher.Invoke runs synchronously on the UI thread, so the header labels are
                // set before any rows are built, whichever thread calls this method.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (screenType == 0)//覆盖堂食显示账单
                    {
                        try
                        {
                            setlblbillno(menu);
                            // 餐台号 Table No
                            lb1.Content = string.Format("{0}{1}", menu.tableno, string.IsNullOrEmpty(menu.tablename) ? "" : string.Format("-{0}", menu.tablename));
                            // 餐台数 Table Count
                            lb2.Content = string.Format(Application.Current.TryFindResource("str_0table").ToString(), menu.tables);
                            // The table-count label is made visible here because the other branch
                            // hides it. A control reused between screen types would otherwise keep
                            // the previous state.
                            lb2.Visibility = Visibility.Visible;
                            // 顾客数 Guest Count
                            lb3.Content = string.Format(Application.Current.TryFindResource("str_0people").ToString(), menu.member);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    else
                    {
                        try
                        {
                            // This return leaves only the lambda, not LoadBillList, so the rows
                            // are still built for datasource 4 with the header labels collapsed.
                            if (datasource == 4)
                            {
                                lbl_billno.Visibility = lb1.Visibility = lb2.Visibility = lb3.Visibility = Visibility.Collapsed;
                                return;
                            }
                            // 账单号 Tab no
                            setlblbillno(menu);
                            // The attendant name is formatted through the str_Attendant0 resource,
                            // which is expected to contain a {0} placeholder. The label is also
                            // recoloured to the same #444444 used for separators.
                            lb1.Content = string.Format(Application.Current.TryFindResource("str_Attendant0").ToString(), menu.useepname);
                            lb1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#444444"));
                            // 餐台数 Table Count
                            lb2.Visibility = Visibility.Hidden;
                            // 顾客数 Guest Count
                            lb3.Content = string.Format(Application.Current.TryFindResource("str_0people").ToString(), menu.member);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }));
                // Each FinalStatementModel carries three column texts plus flags for bold,
                // separator and colour. An optional ControlName lets AddItem register the row.
                List<FinalStatementModel> statementRows = new List<FinalStatementModel>();
                // The attendant row spans all three columns and always has a separator below it.
                if (datasource != 4)
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = Application.Current.TryFindResource("str_Tableattendant").ToString() + menu.useepname,
                        Text2 = "",
                        Text3 = "",
                        IsLine = true,
                        ColumnSpan = 3
                    });
                }
                if (menu.list.Count > 0)
                {
                    // i_item tracks the position in menu.list, so only rows belonging to the last
                    // dish can carry IsLine from their own flags.
                    int i_item = 0;
                    foreach (var item in menu.list)
                    {
                        ///拼好的菜
                        if (item.packagezfflag != 0)
                        {
                            // Items with a nonzero packagezfflag are package components, shown
                            // indented with "    --". Only value 2 shows an amount
                            // (rpjiajiaamount), and only when that amount's default string is not
                            // "0". For example, 3.5 shows "3.50", while 0 shows no amount column.
                            if (item.packagezfflag == 2)
                            {
                                if (item.rpjiajiaamount.ToString() != "0")
                                {
                                    if (item.orderPractices.Count != 0)
                                    {
                                        statementRows.Add(new FinalStatementModel()
                                        {
                                            Text1 = string.Format("    --{0}", setdishesname(item)),
                                            Text2 = string.Format("x{0}", item.count),
                                            Text3 = item.rpjiajiaamount.ToString("0.00"),
                                            IsLine = false
                                        });
                                        // Toppings rows come before the practice row, so each dish
                                        // reads name, then toppings, then practices.
                                        orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                        orderPracticesInfoAdd(menu, statementRows, i_item, item);
                                    }
                                    else
                                    {
                                        statementRows.Add(new FinalStatementModel()
                                        {
                                            Text1 = string.Format("    --{0}", setdishesname(item)),
                                            Text2 = string.Format("x{0}", item.count),
                                            Text3 = item.rpjiajiaamount.ToString("0.00"),
                                            IsLine = item.toppings.Count == 0 && i_item == menu.list.Count - 1
                                        });
                                        // Without practices, IsLine is set only when this is the
                                        // last dish and it has no toppings. Otherwise the
                                        // separator would sit above the topping rows.
                                        orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                    }
                                }
                                else if (item.orderPractices.Count != 0)
                                {
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = string.Format("    --{0}", setdishesname(item)),
                                        Text2 = string.Format("x{0}", item.count),
                                        IsLine = false
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                    orderPracticesInfoAdd(menu, statementRows, i_item, item);
                                }
                                else
                                {
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = string.Format("    --{0}", setdishesname(item)),
                                        Text2 = string.Format("x{0}", item.count),
                                        IsLine = item.toppings.Count == 0 && i_item == menu.list.Count - 1
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                }
                            }
                            else// 属于特殊拼菜
                            {
                                if (item.orderPractices.Count != 0)
                                {
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = string.Format("    --{0}", setdishesname(item)),
                                        Text2 = string.Format("x{0}", item.count),
                                        IsLine = false
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                    orderPracticesInfoAdd(menu, statementRows, i_item, item);
                                }
                                else
                                {
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = string.Format("    --{0}", setdishesname(item)),
                                        Text2 = string.Format("x{0}", item.count),
                                        IsLine = item.toppings.Count == 0 && i_item == menu.list.Count - 1
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                }
                            }
                        }
                        else
                        {
                            // Weighed items show the count and unit in the name. Their quantity
                            // column uses czcount and their amount is pricea times czcount; for
                            // example, pricea 12.5 and czcount 2 give "25.00".
                            if (item.isnoweighing == 1)//称重商品
                            {
                                if (item.orderPractices.Count == 0)
                                {

                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = string.Format("{0}({1}{2})", setdishesname(item), item.count, item.dnname),
                                        Text2 = string.Format("x{0}", item.czcount),
                                        Text3 = (item.pricea * item.czcount).ToString("0.00"),
                                        IsLine = item.toppings.Count == 0 && i_item == menu.list.Count - 1
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                }
                                else
                                {
                                    double jiajia = 0;
                                    double practiceAmount = 0;
                                    string practiceTmpName = "";
                                    // The helper adds to jiajia only when the item has a
                                    // spellfooddetailedid. With no such id, the practice row below
                                    // shows names and quantity but an empty amount.
                                    practiceAmount = GetorderPracticesPracticeAmount(item, ref jiajia, ref practiceTmpName);

                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = string.Format("{0}({1})", setdishesname(item), item.count + item.dnname),
                                        Text2 = string.Format("x{0}", item.czcount),
                                        Text3 = (item.pricea * item.czcount).ToString("0.00")
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                    // A single grey row lists every practice name, each followed
                                    // by "；". Its quantity comes from the first practice's type.
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = practiceTmpName,
                                        Text2 = string.Format("x{0}", practiceAmount),
                                        Text3 = jiajia != 0 ? jiajia.ToString("0.00") : "",
                                        IsLine = i_item == menu.list.Count - 1,
                                        ForegroundString = "#999999"
                                    });
                                }
                            }
                            else
                            {
                                if (item.orderPractices.Count == 0)
                                {
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = setdishesname(item),
                                        Text2 = string.Format("x{0}", item.count),
                                        Text3 = (item.pricea * item.count).ToString("0.00"),
                                        IsLine = item.toppings.Count == 0 && i_item == menu.list.Count - 1
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                }
                                else
                                {
                                    double jiajia = 0;
                                    double practiceAmount = 0;
                                    string practiceTmpName = "";
                                    // The first practice's type decides whether the row's quantity
                                    // is count or czcount, while each practice adds its own amount
                                    // by its own type. Unlike GetorderPracticesPracticeAmount,
                                    // this loop adds every amount without checking
                                    // spellfooddetailedid. For example, practices of type 0
                                    // (amount 2) and type 1 (amount 3) with count 2 and czcount
                                    // 1.5 give jiajia 2*2 + 3*1.5 = 8.50.
                                    if (item.orderPractices[0].practicetype == 0)
                                    {
                                        practiceAmount = item.count;
                                    }
                                    else
                                    {
                                        practiceAmount = item.czcount;
                                    }
                                    foreach (var orderPracticeitem in item.orderPractices)
                                    {
                                        practiceTmpName += orderPracticeitem.practicename + "；";
                                        if (orderPracticeitem.practicetype == 0)
                                        {
                                            jiajia += orderPracticeitem.practiceamount * item.count;
                                        }
                                        else
                                        {
                                            jiajia += orderPracticeitem.practiceamount * item.czcount;
                                        }
                                    }
                                    // For non-weighed dishes, the name still appends count and
                                    // dnname, while the amount is pricea times count.
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = string.Format("{0}({1})", setdishesname(item), item.count + item.dnname),
                                        Text2 = string.Format("x{0}", item.count),
                                        Text3 = (item.pricea * item.count).ToString("0.00")
                                    });
                                    orderToppingsInfoAdd(menu, statementRows, i_item, item);
                                    statementRows.Add(new FinalStatementModel()
                                    {
                                        Text1 = practiceTmpName,
                                        Text2 = string.Format("x{0}", practiceAmount),
                                        Text3 = jiajia != 0 ? jiajia.ToString("0.00") : "",
                                        IsLine = i_item == menu.list.Count - 1,
                                        ForegroundString = "#999999"
                                    });
                                }
                            }
                        }
                        i_item++;
                    }
                }
                if (statementRows.Count() > 0)
                {
                    // Whatever the per-dish flags decided, the last row before the fee section
                    // always gets a separator. This includes the attendant row when the menu list
                    // is empty.
                    statementRows[statementRows.Count - 1].IsLine = true;
                }
                // Each fee row appears only when the amount, formatted to two decimals, is not
                // "0.00". For example, 0.004 formats as "0.00" and produces no row.
                if (menu.ticktimeoutprice.ToString("0.00") != "0.00")
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = string.Format(Application.Current.TryFindResource("str_TimeOutPrice").ToString(), menu.tickdelay),
                        Text2 = "",
                        Text3 = menu.ticktimeoutprice.ToString("0.00")
                    });
                }
                // The lunch-box (packing) fee is listed only when dningtype is 3.
                if (menu.dningtype == 3)
                {
                    if (menu.packing.ToString("0.00") != "0.00")
                    {
                        statementRows.Add(new FinalStatementModel()
                        {
                            Text1 = Application.Current.TryFindResource("str_Lunchboxfee").ToString(),
                            Text2 = "",
                            Text3 = menu.packing.ToString("0.00")
                        });
                    }
                }
                if (menu.teaamount.ToString("0.00") != "0.00")
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = menu.teaname,
                        Text2 = "",
                        Text3 = menu.teaamount.ToString("0.00")
                    });
                }
                if (menu.serviceamount.ToString("0.00") != "0.00")
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = menu.servicename,
                        Text2 = "",
                        Text3 = menu.serviceamount.ToString("0.00")
                    });
                }
                //餐位费
                double deposit_amount = 0;
                // The deposit is considered only when collection is requested and paylines is 0.
                // With deposit_status 1, the stored deposit_amount is used. Otherwise the buffet
                // bill query may replace the guest count with nopaynum when the first bill's
                // status equals enumBillUser.mold. deposittype 0 charges depositmoney once, and
                // any other type charges it per person; for example, 4 guests times 5 gives
                // "20.00".
                if (isCollectDeposit == 1 && menu.paylines == 0)
                {
                    if (menu.deposit_status == 1)
                    {
                        deposit_amount = menu.deposit_amount;
                    }
                    else
                    {
                        int member = menu.member;
                        // This service call runs inline while the rows are built, so the deposit
                        // row waits on its response. A null result, a nonzero code or an empty
                        // list keeps menu.member as the count.
                        ApiModel<buffettablebillqueryClass> result = new BuffetService().TablebillQuery(new TableOperationRequestsClass() { tableno = menu.tableno }, true);
                        if (result != null && result.code == "0")
                        {
                            if (result.list != null && result.list.Count > 0)
                            {
                                if (result.list[0].status == (int)enumBillUser.mold)
                                {
                                    member = result.list[0].nopaynum;
                                }
                            }
                        }
                        if (menu.deposittype == 0)
                        {
                            deposit_amount = menu.depositmoney;
                        }
                        else
                        {
                            deposit_amount = member * menu.depositmoney;
                        }
                    }
                    if (deposit_amount.ToString("0.00") != "0.00")
                    {
                        statementRows.Add(new FinalStatementModel()
                        {
                            Text1 = Application.Current.FindResource("m_202201110945").ToString(),
                            Text2 = "",
                            Text3 = deposit_amount.ToString("0.00"),
                            IsLine = true
                        });
                    }
                }
                if (menu.gratuity.ToString("0.00") != "0.00")
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = Application.Current.TryFindResource("str_Tip").ToString(),
                        Text2 = "",
                        Text3 = menu.gratuity.ToString("0.00")
                    });
                }
                // The total adds the deposit to consume. For example, consume 100 plus a deposit
                // of 20 shows "120.00", and with no deposit it is just consume.
                if ((menu.consume + deposit_amount).ToString("0.00") != "0.00")
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = Application.Current.TryFindResource("str_Totalconsumption").ToString(),
                        Text2 = "",
                        Text3 = (menu.consume + deposit_amount).ToString("0.00"),
                        IsBold = true
                    });
                }
                // With datasource 1, the gift, discount, rebate and zeroing rows are all left out,
                // but the receivable row below is still added.
                if (datasource != 1)
                {
                    if (menu.freeamount.ToString("0.00") != "0.00")
                    {
                        statementRows.Add(new FinalStatementModel()
                        {
                            Text1 = Application.Current.TryFindResource("str_Gift").ToString(),
                            Text2 = "",
                            Text3 = menu.freeamount.ToString("0.00")
                        });
                    }
                    // The named rows here (tejiayouhui, danpinzhekou, zhekou, danpinzhekou1,
                    // ZaiMaiDiscount, moling) are registered by AddItem so they can be found by
                    // name in spBillInfo.
                    if (menu.specialoffer.ToString("0.00") != "0.00")
                    {
                        statementRows.Add(new FinalStatementModel()
                        {
                            Text1 = Application.Current.TryFindResource("str_Specialoffer").ToString(),
                            Text2 = "",
                            Text3 = menu.specialoffer.ToString("0.00"),
                            ControlName = "tejiayouhui"
                        });
                    }
                    if (menu.discountscheme.ToString("0.00") != "0.00")
                    {
                        statementRows.Add(new FinalStatementModel()
                        {
                            Text1 = Application.Current.TryFindResource("str_Singleproductdiscount").ToString(),
                            Text2 = "",
                            Text3 = menu.discountscheme.ToString("0.00"),
                            ControlName = "danpinzhekou"
                        });
                    }
                    // This row appears only when a discount name is present and the amount is
                    // nonzero, and the name is used as its label.
                    if (!string.IsNullOrEmpty(menu.discountname) && menu.discountamount != 0)
                    {
                        statementRows.Add(new FinalStatementModel()
                        {
                            Text1 = string.IsNullOrEmpty(menu.discountname) ? Application.Current.TryFindResource("str_Discount").ToString() : menu.discountname,
                            Text2 = "",
                            Text3 = menu.discountamount.ToString("0.00"),
                            ControlName = "zhekou"
                        });
                    }
                    // Only for these two POS types, discountInfos is turned into a string and
                    // parsed as JSON into discountInfosClass, ignoring nulls. A nonzero
                    // discount_obj_pz.discount_amount then adds an order-discount row.
                    if (Public.backgroundType == (int)PosType.Megagroup || Public.backgroundType == (int)PosType.City)
                    {
                        if (menu.discountInfos != null)
                        {
                            JsonSerializerSettings setting = new JsonSerializerSettings();
                            setting.NullValueHandling = NullValueHandling.Ignore;
                            discountInfosClass discountInfos = Newtonsoft.Json.JsonConvert.DeserializeObject<discountInfosClass>(menu.discountInfos.ToString(), setting);
                            if (discountInfos != null && discountInfos.discount_obj_pz != null && discountInfos.discount_obj_pz.discount_amount != 0)
                            {
                                statementRows.Add(new FinalStatementModel()
                                {
                                    Text1 = Application.Current.TryFindResource("str_Orderdiscount").ToString(),
                                    Text2 = "",
                                    Text3 = discountInfos.discount_obj_pz.discount_amount.ToString("0.00"),
                                    ControlName = "danpinzhekou1"
                                });
                            }
                        }
                    }
                    if (menu.benefitList != null && menu.benefitList.Count > 0)
                    {
                        //返利计算
                        if (menu.benefitList.Where(s => s.programtype == 2).Count() > 0)
                        {
                            // Each benefit with programtype 2 gets its own row, all registered as
                            // "ZaiMaiDiscount". Because AddItem re-registers the name, a lookup
                            // finds only the last of them.
                            foreach (var item in menu.benefitList.Where(s => s.programtype == 2).ToList())
                            {
                                statementRows.Add(new FinalStatementModel()
                                {
                                    Text1 = item.programname,
                                    Text2 = "",
                                    Text3 = item.discountprice.ToString("0.00"),
                                    ControlName = "ZaiMaiDiscount"
                                });
                            }
                        }
                    }
                    // The zeroing row shows the sum of changeamount and handlechangeamount. For
                    // example, -0.3 and -0.2 show "-0.50".
                    if ((menu.changeamount + menu.handlechangeamount).ToString("0.00") != "0.00")
                    {
                        statementRows.Add(new FinalStatementModel()
                        {
                            Text1 = Application.Current.TryFindResource("str_Zeroing").ToString(),
                            Text2 = "",
                            Text3 = (menu.changeamount + menu.handlechangeamount).ToString("0.00"),
                            ControlName = "moling"
                        });
                    }
                }
                // The receivable is totalconsume plus the deposit when collected. For example, 95
                // plus 20 gives "115.00", and it is a bold row with a separator.
                double realMoney = menu.totalconsume + (isCollectDeposit == 1 ? deposit_amount : 0);
                if (realMoney.ToString("0.00") != "0.00")
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = Application.Current.TryFindResource("str_Receivableamount").ToString(),
                        Text2 = "",
                        Text3 = realMoney.ToString("0.00"),
                        IsBold = true,
                        IsLine = true
                    });
                }
                // Clearing here empties the payment panel even when no payment list is supplied or
                // the datasource is not 3 or 4.
                spPayment.Children.Clear();
                // Payments come from the shared static setRequestsClass.FuPinggetMenuByTableModel
                // rather than from the menu argument. Zero amounts are skipped, and each kept
                // payment is added with tag 1.
                if (setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem != null)
                {
                    List<FinalStatementModel> listPay = new List<FinalStatementModel>();
                    if (setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem.Count > 0)
                    {
                        if (datasource == 3 || datasource == 4)
                        {
                            listPay = new List<FinalStatementModel>();
                            foreach (var item in setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem)
                            {
                                if (item.paymentAmount.ToString("0.00") != "0.00")
                                {
                                    listPay.Add(new FinalStatementModel()
                                    {
                                        Text1 = item.paymentName,
                                        Text2 = "",
                                        Text3 = item.paymentAmount.ToString("0.00")
                                    });
                                }
                            }
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    spPayment.Children.Clear();
                                    foreach (var item in listPay)
                                    {
                                        AddPmItem(item, 1);
                                    }
                                }
                                catch (Exception ex)
                                {

                                }
                            }));
                        }
                    }
                }
                // The bill rows are drawn in the same synchronous UI pass that also decides the
                // coupon note, so the note sees the payment panel as already filled.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        spBillInfo.Children.Clear();
                        foreach (var item in statementRows)
                        {
                            AddItem(item);
                        }
                        // -1 means no value. The first of these prices that is not -1, in the
                        // order listed, becomes txt, and any others are ignored.
                        double txt = -1;
                        if (menu.alipayprice != -1)
                        {
                            txt = menu.alipayprice;
                        }
                        else if (menu.couponsprice != -1)
                        {
                            txt = menu.couponsprice;
                        }
                        else if (menu.membercouponsprice != -1)
                        {
                            txt = menu.membercouponsprice;
                        }
                        else if (menu.integralcashprice != -1)
                        {
                            txt = menu.integralcashprice;
                        }
                        else if (menu.papercouponsprice != -1)
                        {
                            txt = menu.papercouponsprice;
                        }
                        else if (menu.otherdiscountprice != -1)
                        {
                            txt = menu.otherdiscountprice;
                        }
                        else if (menu.tiktokcouponsprice != -1)
                        {
                            txt = menu.tiktokcouponsprice;
                        }
                        // The note is not shown when FuPingDataSource is 1. data is totalconsume
                        // minus txt, rounded to cents. If txt exceeds the total, txt is cut down
                        // to it and data becomes 0; for example, total 80 and txt 100 give data 0
                        // and txt 80.
                        if (txt != -1 && menu.FuPingDataSource != 1)
                        {
                            var data = Math.Round(menu.totalconsume - txt, 2, MidpointRounding.AwayFromZero);
                            if (data < 0)
                            {
                                txt = txt + data;
                                data = 0;
                            }
                            string couponNote = string.Format(Application.Current.TryFindResource("str_NoteYoucannotparticipateinthewordofmouthdiscountcoupondiscountotherdiscountsof0yuantheamountofparticipationcanbe1yuan").ToString(), data.ToString("0.00"), txt.ToString("0.00"));
                            txbEnableCouponInfo.Visibility = Visibility.Visible;
                            txbEnableCouponInfo.Text = couponNote;
                            // A dashed line goes above the note only when payment rows exist.
                            // Checking Children[0] first prevents a second line being stacked on
                            // repeated loads, and it assumes spEnableCouponInfo always has at
                            // least one child.
                            if (spPayment.Children != null && spPayment.Children.Count > 0)
                            {
                                if (!(spEnableCouponInfo.Children[0] is Line))
                                {
                                    DrawLine(txbEnableCouponInfo, spEnableCouponInfo);
                                }
                            }
                            else
                            {
                                if (spEnableCouponInfo.Children[0] is Line)
                                {
                                    spEnableCouponInfo.Children.RemoveAt(0);
                                }
                            }
                        }
                        else
                        {
                            // Without a qualifying price, the top line is removed and the text
                            // emptied. The visibility set in the other branch is left as it was.
                            if (spEnableCouponInfo.Children[0] is Line)
                            {
                                spEnableCouponInfo.Children.RemoveAt(0);
                            }
                            txbEnableCouponInfo.Text = "";
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns count or czcount according to the first practice's type, and appends every
        /// practice name plus "；" to practiceTmpName. Amounts are added to jiajia only when
        /// spellfooddetailedid is non-empty. Every caller reaches this only when orderPractices is
        /// non-empty, which the [0] index requires.
        /// </summary>
        private static double GetorderPracticesPracticeAmount(getMenuByTableMenuListItem item, ref double jiajia, ref string practiceTmpName)
        {
            double practiceAmount;
            if (item.orderPractices[0].practicetype == 0)
            {
                practiceAmount = item.count;
            }
            else
            {
                practiceAmount = item.czcount;
            }
            foreach (var orderPracticeitem in item.orderPractices)
            {
                practiceTmpName += orderPracticeitem.practicename + "；";
                if (!string.IsNullOrEmpty(item.spellfooddetailedid))
                {
                    if (orderPracticeitem.practicetype == 0)
                    {
                        jiajia += orderPracticeitem.practiceamount * item.count;
                    }
                    else
                    {
                        jiajia += orderPracticeitem.practiceamount * item.czcount;
                    }
                }
            }

            return practiceAmount;
        }

        /// <summary>
        /// Adds one grey practice row that shows only the first practice's name, with item.count as
        /// the quantity and the summed jiajia (empty when zero). Package items are indented by four
        /// spaces so they line up under their "--" row.
        /// </summary>
        private static void orderPracticesInfoAdd(getMenuByTableModel menu, List<FinalStatementModel> statementRows, int i_item, getMenuByTableMenuListItem item)
        {
            double jiajia = 0;
            string practiceTmpName = "";
            GetorderPracticesPracticeAmount(item, ref jiajia, ref practiceTmpName);
            statementRows.Add(new FinalStatementModel()
            {
                Text1 = (item.packagezfflag != 0 ? "    " : "") + item.orderPractices[0].practicename,
                Text2 = string.Format("x{0}", item.count),
                Text3 = jiajia != 0 ? jiajia.ToString("0.00") : "",
                IsLine = i_item == menu.list.Count - 1,
                ForegroundString = "#999999"
            });
        }

        /// <summary>
        /// Dishes with a nonzero discountflag get the str_discount resource text placed before
        /// their name.
        /// </summary>
        private string setdishesname(getMenuByTableMenuListItem item)
        {
            if (item.discountflag != 0)
            {
                return Application.Current.TryFindResource("str_discount").ToString() + item.dishesname;
            }
            else
            {
                return item.dishesname;
            }
        }

        /// <summary>
        /// Shows the str_lbl_billNo resource text followed by the menu's bill number.
        /// </summary>
        private void setlblbillno(getMenuByTableModel menu)
        {
            lbl_billno.Content = Application.Current.TryFindResource("str_lbl_billNo").ToString() + menu.billno;
        }

        /// <summary>
        /// Lets bind run through the delegate's BeginInvoke on a thread-pool thread, off the UI
        /// thread.
        /// </summary>
        private delegate void BindDataAsync(getMenuByTableModel model);

        /// <summary>
        /// BeginInvoke starts bind and passes the delegate itself as state, so that EndBind can
        /// call EndInvoke on it.
        /// </summary>
        private void BeginBind(getMenuByTableModel model)
        {
            try
            {
                BindDataAsync ba = new BindDataAsync(bind);
                ba.BeginInvoke(model, new AsyncCallback(EndBind), ba);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// EndInvoke finishes the asynchronous call, and any exception thrown by bind is rethrown
        /// here and caught.
        /// </summary>
        private void EndBind(IAsyncResult ar)
        {
            try
            {
                BindDataAsync ba = (BindDataAsync)ar.AsyncState;
                ba.EndInvoke(ar);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Builds the GetMenuByTable request from TableNo, the login number, member fields and
        /// coupon-expansion data, and sets couponusedflag so the server splits coupon amounts. On
        /// success, the first returned model goes to BeginBind.
        /// </summary>
        private void BindData()
        {
            try
            {
                string returnCode;
                string tableNo;
                AlreadyOrderRequestClass req = new AlreadyOrderRequestClass();
                req.tableno = TableNo;
                req.epno = Public.LoginNo;
                req.dsid = 0;
                req.dstype = 0;
                req.dsName = "";
                req.type = 1;
                #region 券扩展优惠项   CouponExpandInfo     CouponExpandInfoTmp
                if (CouponExpandInfoTmp != null)
                {
                    // With no coupon ids, the literal "history" is sent as expandid. A blank
                    // TemplateId is sent as null, and missing ExpandDishes become an empty list.
                    req.expandid = CouponExpandInfoTmp.CouponIds.Count != 0 ? CouponExpandInfoTmp.CouponIds[0] : "history";
                    req.expandtempletid = !string.IsNullOrEmpty(CouponExpandInfoTmp.TemplateId) ? CouponExpandInfoTmp.TemplateId : null;
                    req.expanddishs = CouponExpandInfoTmp.ExpandDishes != null ? CouponExpandInfoTmp.ExpandDishes : new List<string>();
                    req.expanddiscount = CouponExpandInfoTmp.ExpandDiscount != 0 ? CouponExpandInfoTmp.ExpandDiscount : 0;
                    req.expandscope = CouponExpandInfoTmp.expandscope;
                }
                #endregion

                req.membergrade = !string.IsNullOrEmpty(memberTypeidTmp) ? memberTypeidTmp : null;
                req.memberno = !string.IsNullOrEmpty(memberno) ? memberno : "";
                #region 系统功能配置
                req.computerIp = Public.LocalIpV4HostIP;
                #endregion
                #region 券优惠项分摊
                req.couponusedflag = "1";//通知服务器分摊
                #endregion
                _list = Api.GetMenuByTable(req, out tableNo, out returnCode, false);
                // Success needs code "0" and at least one model in the list.
                if (returnCode == "0" && _list != null && _list.Count > 0)
                {
                    BeginBind(_list[0]);
                }
                else if (Window.GetWindow(this).GetType() == typeof(SettleAccountsMain))
                {
                    // For City and Megagroup POS types, and only when hosted in
                    // SettleAccountsMain, code 4022 shows OmpOrderReminder as a topmost dialog.
                    // Confirming calls BindData again; any other result passes _list[0] to
                    // BeginBind.
                    if (Public.backgroundType == (int)PosType.City || Public.backgroundType == (int)PosType.Megagroup)
                    {
                        if (returnCode == "4022")
                        {
                            PelvaVia.Catering.UIs.WpfPos.MessageReminder.Order.OmpOrderReminder omp = new PelvaVia.Catering.UIs.WpfPos.MessageReminder.Order.OmpOrderReminder();
                            omp.Topmost = true;
                            bool? result = omp.ShowDialog();
                            if (result != null && result.Value == true)
                            {
                                BindData();
                            }
                            else
                            {
                                BeginBind(_list[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs on the thread-pool thread started by BeginBind. It stores the model in mutualpmid
        /// and MenuModel, then raises the static SettleAccountsMain.OnStatementLoadedCallback on
        /// the UI thread when one is set.
        /// </summary>
        private void bind(getMenuByTableModel model)
        {
            getMenuByTableModel menu = model;
            mutualpmid = menu.mutualpmid;
            MenuModel = menu;
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (SettleAccountsMain.OnStatementLoadedCallback != null)
                    {
                        SettleAccountsMain.OnStatementLoadedCallback();
                    }
                }
                catch (Exception ex)
                {

                }
            }));
        }

        /// <summary>
        /// Adds one grey row per topping, indented for package items. The amount comes from
        /// WindowCommon.getTpreceivableamount(topping, 1, true) and is left empty when that value
        /// is 0. These rows never set IsLine, so any separator after them comes from the caller or
        /// the final-row rule.
        /// </summary>
        private static void orderToppingsInfoAdd(getMenuByTableModel menu, List<FinalStatementModel> statementRows, int i_item, getMenuByTableMenuListItem item)
        {
            if (item.toppings.Count != 0)
            {
                for (int i = 0; i < item.toppings.Count; i++)
                {
                    statementRows.Add(new FinalStatementModel()
                    {
                        Text1 = (item.packagezfflag != 0 ? "    " : "") + item.toppings[i].tpname,
                        Text2 = string.Format("x{0}", item.toppings[i].count),
                        Text3 = WindowCommon.getTpreceivableamount(item.toppings[i], 1, true) != 0 ? WindowCommon.getTpreceivableamount(item.toppings[i], 1, true).ToString("0.00") : "",
                        IsLine = false,
                        ForegroundString = "#999999"
                    });
                }
            }
        }

        /// <summary>
        /// Appends a dashed #444444 line spanning X 0 to 650 to the panel. Its Y is taken from the
        /// item's offset within the panel: 24 above for a top line, 4 below otherwise. The item's
        /// tag is copied so payment lines can be told apart from bill lines.
        /// </summary>
        private void DrawLine(StatementItem item, string lineName, UIElement ui)
        {
            try
            {
                Point relative = item.TranslatePoint(new Point(0, 0), ui);
                Line line = new Line();
                line.Tag = item.Tag;
                line.X1 = 0;
                line.X2 = 650;
                if (item.IsDrawTopLine)
                {
                    line.Y1 = relative.Y - 24;
                }
                else
                {
                    line.Y1 = relative.Y + 4;
                }
                line.Y2 = line.Y1;
                line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#444444"));
                line.StrokeThickness = 1;
                line.StrokeDashArray = new DoubleCollection() { 4, 2 };
                (ui as StackPanel).Children.Add(line);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Inserts a dashed line at the first position of the panel at the element's vertical
        /// offset. It is used only for the separator above the coupon note, which the code
        /// elsewhere detects by checking whether Children[0] is a Line.
        /// </summary>
        private void DrawLine(UIElement item, UIElement ui)
        {
            try
            {
                Point relative = item.TranslatePoint(new Point(0, 0), ui);
                Line line = new Line();
                line.X1 = 0;
                line.X2 = 650;
                line.Y1 = relative.Y;
                line.Y2 = line.Y1;
                line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#444444"));
                line.StrokeThickness = 1;
                line.StrokeDashArray = new DoubleCollection() { 4, 2 };
                (ui as StackPanel).Children.Insert(0, line);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sets the named elements, models and viewModel fields to null when the control unloads.
        /// DataContext still refers to the same view-model object, because only the field is
        /// cleared.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                itemWrap = null;
                jzdBorder = null;
                lb1 = null;
                lb2 = null;
                lb3 = null;
                lbl_billno = null;
                MenuModel = null;
                modelForDiscount = null;
                viewModel = null;
                spBillInfo = null;
                spPayment = null;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
