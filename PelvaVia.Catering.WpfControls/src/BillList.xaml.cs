/*
 * Builds a receipt-style bill as a WPF control. Each load method first turns a bill model into an
 * ordered list of FinalStatementModel rows, kept in the shared info field. It then hands every row
 * to AddItem, which creates a StatementItem in itemPanel and, for rows flagged IsLine, draws a
 * dashed separator through drawLine. LoadBillByModel lays out a checkout receipt from a table's
 * menu model: dishes with their toppings and practices, fees, a deposit that may need a
 * BuffetService query, discounts, payments and the balance. LoadBillDetails lays out a bill report
 * with charges, discounts, payments and invoice data, and renders its rows with the alternate row
 * layout. Rows appear in the order they were added, so the sequence of info.Add calls is the
 * receipt's layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Buffet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// BillList.xaml 的交互逻辑
    /// </summary>
    public partial class BillList : UserControl
    {
        /// <summary>
        /// lstitems, lstmodels and getMemuModel are public slots that the code in this control
        /// never fills; UserControl_Unloaded only sets them back to null.
        /// </summary>
        public List<getMenuByTableMenuListItem> lstitems = null;
        public List<getMenuByTableModel> lstmodels = null;
        public getMenuByTableModel getMemuModel = null;
        /// <summary>
        /// View model that the first constructor sets as DataContext; it is dropped again on
        /// unload.
        /// </summary>
        FinalStatementViewModel view = new FinalStatementViewModel();
        /// <summary>
        /// Row list for the receipt being built. Each load method replaces it with a new list.
        /// orderToppingsInfoAdd and orderPracticesInfoAdd append to whatever list is current, so
        /// they only make sense while LoadBillByModel is filling it.
        /// </summary>
        private List<FinalStatementModel> info;

        /// <summary>
        /// Initialises the XAML and binds the view model, but builds no rows; the receipt stays
        /// empty until LoadBillByModel is called on this instance.
        /// </summary>
        public BillList(getMenuByTableModel getModel)
        {
            InitializeComponent();
            this.DataContext = view;
        }

        /// <summary>
        /// Report variant: it adjusts the header layout and then builds all the report rows at
        /// once. isOmp is passed straight to LoadBillDetails, where 1 switches the payment rows to
        /// the external-order form.
        /// </summary>
        public BillList(getBillReportDetails details, int isOmp = 0)
        {
            this.InitializeComponent();
            // A height of 0 hides the bill-number label while keeping it in the tree. The three
            // header labels are then moved into grid row 0, so the header uses a single row.
            this.lbl_billno.Height = 0;
            Grid.SetRow(this.lbl1, 0);
            Grid.SetRow(this.lbl2, 0);
            Grid.SetRow(this.lbl3, 0);
            LoadBillDetails(details, isOmp);

        }

        /// <summary>
        /// 加载菜品列表
        /// </summary>
        public void AddItem(FinalStatementModel fbinfo, int billtype)
        {
            // Turns one FinalStatementModel into a StatementItem, passing Text1, Text2 and Text3
            // to its constructor. LoadBillDetails passes billtype 1 and LoadBillByModel passes 0.
            StatementItem row = new StatementItem(fbinfo.Text1, fbinfo.Text2, fbinfo.Text3);
            // billtype 1 raises the font to 14, adds padding and moves lb3 to column 1 spanning
            // two columns. Any other value keeps the StatementItem's own layout.
            if (billtype == 1)
            {
                //在线订餐小票
                row.lb1.FontSize = 14;
                row.lb2.FontSize = 14;
                row.lb3.FontSize = 14;
                row.lb1.Padding = new Thickness(5, 5, 0, 5);
                row.lb2.Padding = new Thickness(0, 5, 0, 5);
                row.lb3.Padding = new Thickness(0, 5, 5, 5);

                Grid.SetColumn(row.lb1, 0);
                Grid.SetColumn(row.lb3, 1);
                Grid.SetColumnSpan(row.lb3, 2);
            }

            // The row must be in itemPanel before drawLine runs, because drawLine locates it with
            // TranslatePoint relative to itemPanel.
            this.itemPanel.Children.Add(row);
            // A top margin of -2 pulls each row up slightly onto the one before it, which tightens
            // the list.
            row.Margin = new Thickness(0, -2, 0, 0);
            // Only a positive ColumnSpan overrides the row's span. Zero or less leaves the span
            // that StatementItem sets.
            if (fbinfo.ColumnSpan > 0)
            {
                row.ColumnSpan = fbinfo.ColumnSpan;
            }
            // The separator is a separate Line child of itemPanel, added right after its row, so
            // it follows that row among the panel's children.
            if (fbinfo.IsLine)
            {
                this.drawLine(row);
            }
            // Bold, text-row and colour settings are copied last. Topping and practice rows pass
            // "#999999" here to show in grey.
            row.IsBold = fbinfo.IsBold;
            row.IsTxtRow = fbinfo.IsTxtRow;
            row.ForegroundString = fbinfo.ForegroundString;

        }

        #region 结账单菜品打印

        /// <summary>
        /// 加载结账小票
        /// </summary>
        /// <param name="model"></param>
        public void LoadBillByModel(getMenuByTableModel model)
        {
            try
            {
                // Cindex 0 goes to AddItem for every row of this receipt, which keeps the default
                // row layout.
                int Cindex = 0;
                // The table label appends "-name" only when a table name exists, so table "A12"
                // named "Hall" shows "A12-Hall". TryFindResource returns null for a missing key,
                // and calling ToString on that throws, which ends in the catch block below.
                lbl_billno.Content = Application.Current.TryFindResource("str_lbl_billNo").ToString() + model.billno;
                lbl1.Content = string.Format("{0}{1}", model.tableno, string.IsNullOrEmpty(model.tablename) ? "" : string.Format("-{0}", model.tablename));
                lbl2.Content = model.tables + Application.Current.TryFindResource("str_Table1").ToString();
                lbl3.Content = model.member + Application.Current.TryFindResource("str_People").ToString();
                // A fresh list means rows from an earlier call are not rebuilt. However, nothing
                // here clears itemPanel, so rows already rendered by an earlier call stay on
                // screen.
                info = new List<FinalStatementModel>();
                // First row: the attendant sits on the left with the minimum charge on the right
                // when one is set. Otherwise the attendant text spans all three columns. Both
                // forms end with a separator.
                if (model.lowest != 0)
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = Application.Current.TryFindResource("str_Tableattendant").ToString() + model.useepname,//餐台服务员：
                        Text3 = Application.Current.TryFindResource("str_Minimumconsumption").ToString() + model.lowest.ToString("F2"),//最低消费：
                        IsLine = true
                    });
                }
                else
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = Application.Current.TryFindResource("str_Tableattendant").ToString() + model.useepname,//餐台服务员：
                        ColumnSpan = 3,
                        IsLine = true
                    });
                }

                // j counts the items visited, and each branch increments it exactly once. It
                // therefore equals the item's index in model.list, and j == Count - 1 marks the
                // last dish, whose final row closes the dish block.
                if (model.list.Count > 0)
                {
                    int j = 0;
                    foreach (getMenuByTableMenuListItem item in model.list)
                    {
                        // packagezfflag 0 is a plain dish and 2 is a package sub-dish; any other
                        // non-zero value is handled as the package's main dish. All package rows
                        // are indented with "    --".
                        if (item.packagezfflag != 0)//套餐
                        {
                            if (item.packagezfflag == 2)//套餐子菜品
                            {
                                // The test works on the printed value, so only a surcharge that
                                // prints as "0" counts as none. A non-zero surcharge appears in
                                // the amount column; otherwise the row's amount is left blank.
                                if (item.rpjiajiaamount.ToString() != "0")
                                {
                                    // The order is fixed: the dish row, then its topping rows,
                                    // then one grey practice row. The practice row carries the
                                    // closing separator when this is the last dish.
                                    if (item.orderPractices.Count != 0)//套餐子菜品有做法改价
                                    {
                                        this.info.Add(new FinalStatementModel
                                        {
                                            Text1 = "    --" + setdishesname(item),
                                            Text2 = string.Format("x{0}", item.count),
                                            Text3 = item.rpjiajiaamount.ToString("0.00"),
                                            IsLine = false
                                        });
                                        orderToppingsInfoAdd(model, j, item);
                                        orderPracticesInfoAdd(model, j, item);
                                    }
                                    else//套餐子菜品无做法
                                    {
                                        // Without practices, the dish row closes the block only if
                                        // it has no toppings. With toppings its separator is left
                                        // off, and the last row gets one after the loop.
                                        this.info.Add(new FinalStatementModel
                                        {
                                            Text1 = "    --" + setdishesname(item),
                                            Text2 = string.Format("x{0}", item.count),
                                            Text3 = item.rpjiajiaamount.ToString("0.00"),
                                            IsLine = (item.toppings.Count == 0) ? ((j == (model.list.Count - 1))) : false
                                        }); orderToppingsInfoAdd(model, j, item);
                                    }


                                }
                                else
                                {
                                    // Same three-step order as the surcharged case, but no amount
                                    // is printed on the dish row.
                                    if (item.orderPractices.Count != 0)//套餐子菜品有做法改价
                                    {
                                        this.info.Add(new FinalStatementModel
                                        {
                                            Text1 = "    --" + setdishesname(item),
                                            Text2 = string.Format("x{0}", item.count),
                                            IsLine = false
                                        }); orderToppingsInfoAdd(model, j, item);
                                        orderPracticesInfoAdd(model, j, item);
                                    }
                                    else//套餐子菜品无做法
                                    {
                                        this.info.Add(new FinalStatementModel
                                        {
                                            Text1 = "    --" + setdishesname(item),
                                            Text2 = string.Format("x{0}", item.count),
                                            IsLine = (item.toppings.Count == 0) ? ((j == (model.list.Count - 1))) : false
                                        }); orderToppingsInfoAdd(model, j, item);

                                    }

                                }
                            }
                            else//套餐主菜品
                            {
                                // The main package dish row also has no amount. Its toppings and
                                // practices follow exactly as for sub-dishes.
                                if (item.orderPractices.Count != 0)//套餐主菜品有做法改价
                                {
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = "    --" + setdishesname(item),
                                        Text2 = string.Format("x{0}", item.count),
                                        IsLine = false
                                    });
                                    orderToppingsInfoAdd(model, j, item);
                                    orderPracticesInfoAdd(model, j, item);
                                }
                                else//套餐主菜品无做法
                                {
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = "    --" + setdishesname(item),
                                        Text2 = string.Format("x{0}", item.count),
                                        IsLine = (item.toppings.Count == 0) ? ((j == (model.list.Count - 1))) : false
                                    }); orderToppingsInfoAdd(model, j, item);
                                }

                            }
                            // One increment per package item, whatever its flag, so j stays
                            // aligned with the list index.
                            j++;
                        }
                        else
                        {
                            /***计时商品***/
                            if (item.isnoweighing == 1)
                            {
                                // Items with isnoweighing 1 are priced by czcount, not count. For
                                // example, pricea 30.00 with czcount 1.5 gives 45.00, while count
                                // and dnname appear in brackets after the name.
                                if (item.orderPractices.Count == 0)//非套餐商品无做法
                                {
                                    // Text1 is prefixed with the str_TimeOutPrice resource text.
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = Application.Current.TryFindResource("str_TimeOutPrice").ToString() + setdishesname(item) + "(" + item.count + item.dnname + ")",
                                        Text2 = "x" + item.czcount,
                                        Text3 = (item.pricea * item.czcount).ToString("0.00"),
                                        IsLine = (item.toppings.Count == 0) ? ((j == (model.list.Count - 1))) : false
                                    }); orderToppingsInfoAdd(model, j, item);

                                }
                                else//非套餐商品有做法
                                {
                                    // GetorderPracticesPracticeAmount supplies the joined practice
                                    // names and the surcharge total. The quantity it returns is
                                    // count or czcount, depending on the first practice's type,
                                    // and is shown on the practice row.
                                    double jiajia = 0;
                                    double count = 0;
                                    string practiceTmpname = "";
                                    count = GetorderPracticesPracticeAmount(item, ref jiajia, ref practiceTmpname);
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = setdishesname(item) + "(" + item.count + item.dnname + ")",
                                        Text2 = "x" + item.czcount,
                                        Text3 = (item.pricea * item.czcount).ToString("0.00")
                                    }); orderToppingsInfoAdd(model, j, item);
                                    // Only this grey practice row gets the last-dish separator;
                                    // the dish row just above has none. A zero surcharge leaves
                                    // the amount blank.
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = practiceTmpname,
                                        Text2 = "x" + count, //数量
                                        Text3 = jiajia != 0 ? jiajia.ToString("0.00") : "",
                                        IsLine = j == (model.list.Count - 1),
                                        ForegroundString = "#999999"

                                    });

                                }
                                j++;
                            }
                            else
                            {
                                // Plain dish priced by count: pricea 12.00 with count 3 prints
                                // "x3" and 36.00.
                                if (item.orderPractices.Count == 0)//非套餐商品无做法
                                {
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = setdishesname(item),
                                        Text2 = "x" + item.count,
                                        Text3 = (item.pricea * item.count).ToString("0.00"),
                                        IsLine = (item.toppings.Count == 0) ? ((j == (model.list.Count - 1))) : false
                                    }); orderToppingsInfoAdd(model, j, item);

                                }
                                else//非套餐商品有做法
                                {
                                    // Unlike GetorderPracticesPracticeAmount, this loop adds every
                                    // practice's surcharge without checking spellfooddetailedid,
                                    // and always multiplies by count. Practices priced 2.00 and
                                    // 1.50 with count 3 give 10.50, with names joined as "A；B；".
                                    double jiajia = 0;
                                    double count = 0;
                                    string practiceTmpname = "";
                                    count = item.count;
                                    foreach (var p in item.orderPractices)
                                    {

                                        practiceTmpname = practiceTmpname + p.practicename + "；";
                                        jiajia = jiajia + p.practiceamount * item.count;
                                    }
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = setdishesname(item) + "(" + item.count + item.dnname + ")",
                                        Text2 = "x" + item.count,
                                        Text3 = (item.pricea * item.count).ToString("0.00")
                                    }); orderToppingsInfoAdd(model, j, item);
                                    this.info.Add(new FinalStatementModel
                                    {
                                        Text1 = practiceTmpname,
                                        Text2 = "x" + count, //数量
                                        Text3 = jiajia != 0 ? jiajia.ToString("0.00") : "",
                                        IsLine = j == (model.list.Count - 1),
                                        ForegroundString = "#999999"

                                    });

                                }
                                j++;
                            }
                        }
                    }
                }

                // Makes sure the dish block ends with a separator even when the last dish's final
                // rows were toppings, whose IsLine is false. info always holds the attendant row,
                // so the index is valid even for an empty dish list.
                info[info.Count - 1].IsLine = true;

                // Each fee row below is added only when its amount is non-zero at two decimals;
                // for example, 0.004 prints "0.00" and is skipped. The timeout label is the
                // resource string formatted with tickdelay.
                if (model.ticktimeoutprice.ToString("0.00") != "0.00")
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = string.Format(Application.Current.TryFindResource("str_TimeOutPrice").ToString(), model.tickdelay),
                        Text2 = "",
                        Text3 = model.ticktimeoutprice.ToString("0.00")
                    });
                }
                // Only dningtype 3 prints the lunch-box fee, with the resource text formatted with
                // the packing amount.
                if (model.dningtype == 3)//外卖
                {
                    if (model.packing.ToString("0.00") != "0.00")//餐盒费
                    {
                        this.info.Add(new FinalStatementModel
                        {
                            Text1 = string.Format(Application.Current.TryFindResource("str_Lunchboxfee").ToString(), model.packing),
                            Text2 = "",
                            Text3 = model.packing.ToString("0.00")
                        });
                    }
                }
                // Tea and service rows use the names carried on the model rather than resource
                // text.
                if (model.teaamount.ToString("0.00") != "0.00")//茶位费
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = model.teaname,
                        Text2 = "",
                        Text3 = model.teaamount.ToString("0.00")
                    });
                }
                if (model.serviceamount.ToString("0.00") != "0.00")//服务费
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = model.servicename,
                        Text2 = "",
                        Text3 = model.serviceamount.ToString("0.00")
                    });
                }
                if (model.gratuity.ToString("0.00") != "0.00")//小费
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = Application.Current.TryFindResource("str_Tip").ToString(),
                        Text2 = "",
                        Text3 = model.gratuity.ToString("0.00")
                    });
                }
                // depositAmount is later added to the consumption total, the receivable amount and
                // the owed amount. It stays 0 unless the conditions below produce a value.
                double depositAmount = 0d;
                // A deposit is considered only when paylines is 0 and collect_deposit is 1.
                if (model.paylines == 0 && model.collect_deposit == 1)//出单后收定金
                {
                    // deposit_status 1 uses the stored deposit_amount as is, with no
                    // recalculation.
                    if (model.deposit_status == 1)//已收
                    {
                        depositAmount = model.deposit_amount;
                    }
                    else
                    {
                        // Otherwise the head count starts at model.member. It is replaced by
                        // nopaynum when TablebillQuery for this table returns code "0" with a
                        // first entry whose status is 2. The query runs inline, so building the
                        // receipt waits for its result.
                        int tableMemNo = model.member;
                        var ret = new BuffetService().TablebillQuery(new TableOperationRequestsClass
                        {
                            tableno = model.tableno
                        }, true);
                        if (ret != null && ret.code == "0" && ret.list != null && ret.list.Count > 0 && ret.list[0].status == 2)//自助餐客位变化后用实际用餐人数计算
                        {
                            tableMemNo = ret.list[0].nopaynum;
                        }
                        // deposittype 0 charges depositmoney once per table. Any other value
                        // multiplies it by the head count, e.g. 4 guests × 20.00 = 80.00.
                        if (model.deposittype == 0)//单桌
                        {
                            depositAmount = model.depositmoney;
                        }
                        else//按人
                        {
                            depositAmount = tableMemNo * model.depositmoney;
                        }
                    }
                    // When isNeedDeposit is not 1, the deposit is zeroed whichever path computed
                    // it. That also suppresses the deposit row and leaves the totals below
                    // unchanged.
                    depositAmount = model.isNeedDeposit == 1 ? depositAmount : 0d;
                    if (depositAmount.ToString("0.00") != "0.00")
                    {
                        // FindResource throws for a missing key, where TryFindResource returns
                        // null. Either way a missing key ends in the catch block.
                        info.Add(new FinalStatementModel
                        {
                            Text1 = Application.Current.FindResource("m_202201110945").ToString(),
                            Text2 = "",
                            Text3 = depositAmount.ToString("0.00"),
                            IsLine = true
                        }); //已付定金
                    }

                }
                // Total consumption is consume plus deposit: 200.00 and a deposit of 80.00 print
                // 280.00, in bold with a separator.
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Totalconsumption").ToString(),//"消费总计：",
                    Text3 = (model.consume + depositAmount).ToString("0.00"),
                    IsLine = true,
                    IsBold = true
                });//消费总计
                // anyDiscountRow records whether any discount row was added, so that only then does a line
                // close the discount block.
                Boolean anyDiscountRow = false;
                // Gift, special-price and single-dish discount rows follow, each only when
                // non-zero. Each one that is added sets anyDiscountRow.
                if (model.freeamount.ToString("0.00") != "0.00")//赠送金额
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = Application.Current.TryFindResource("str_Gift").ToString(),
                        Text2 = "",
                        Text3 = model.freeamount.ToString("0.00")
                    });
                    anyDiscountRow = true;
                }
                if (model.specialoffer.ToString("0.00") != "0.00")//特价
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = Application.Current.TryFindResource("str_Specialoffer").ToString(),
                        Text2 = "",
                        Text3 = model.specialoffer.ToString("0.00")
                    });
                    anyDiscountRow = true;
                }
                if (model.discountscheme.ToString("0.00") != "0.00")//单品折扣
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = Application.Current.TryFindResource("str_Singleproductdiscount").ToString(),
                        Text2 = "",
                        Text3 = model.discountscheme.ToString("0.00")
                    });
                    anyDiscountRow = true;
                }

                // A named discount row is printed whenever discountname is set, even if
                // discountamount is 0.00.
                if (!string.IsNullOrEmpty(model.discountname))//优惠
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = model.discountname,
                        Text2 = "",
                        Text3 = model.discountamount.ToString("0.00")
                    });
                    anyDiscountRow = true;
                }

                // Only backgroundType 1 or 2 reads discountInfos. The object is turned back into
                // text with ToString and deserialised into discountInfosClass, with null values
                // ignored. A row is added only for a non-zero discount_obj_pz amount; any other
                // backgroundType adds nothing here.
                switch (Public.backgroundType)
                {
                    case 1:
                    case 2:
                        //账单优惠
                        if (model.discountInfos != null)
                        {
                            JsonSerializerSettings settings = new JsonSerializerSettings { };
                            settings.NullValueHandling = NullValueHandling.Ignore;
                            var discountInfo = JsonConvert.DeserializeObject<discountInfosClass>(model.discountInfos.ToString(), settings);
                            if (discountInfo != null && discountInfo.discount_obj_pz != null && discountInfo.discount_obj_pz.discount_amount != 0)
                            {
                                info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Orderdiscount").ToString(), Text2 = "", Text3 = discountInfo.discount_obj_pz.discount_amount.ToString("0.00") });
                                anyDiscountRow = true;
                            }
                        }
                        break;
                }
                // Each benefit with programtype 2 gets its own row; other program types are not
                // printed. The flag is set once after those rows are added.
                if (model.benefitList != null && model.benefitList.Count > 0)//优惠
                {
                    if (model.benefitList.Where(s => s.programtype == 2).Count() > 0)
                    {
                        var benefitlst = model.benefitList.Where(s => s.programtype == 2).ToList();
                        foreach (var item in benefitlst)
                        {
                            info.Add(new FinalStatementModel
                            {
                                Text1 = item.programname,
                                Text2 = "",
                                Text3 = item.discountprice.ToString("0.00")
                            });
                        }
                        anyDiscountRow = true;
                    }

                }
                // The rounding-off row shows changeamount plus handlechangeamount, e.g. 0.30 +
                // 0.20 prints 0.50.
                if ((model.changeamount + model.handlechangeamount).ToString("0.00") != "0.00")//抹零
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = Application.Current.TryFindResource("str_Zeroing").ToString(),
                        Text2 = "",
                        Text3 = (model.changeamount + model.handlechangeamount).ToString("0.00")
                    });
                    anyDiscountRow = true;
                }
                // The discount block gets a closing separator only if one of its rows was printed,
                // because the total row above already ends with one.
                if (anyDiscountRow)
                {
                    info[info.Count - 1].IsLine = true;
                }
                // Receivable amount is totalconsume plus deposit, in bold with a separator.
                info.Add(new FinalStatementModel
                {
                    IsLine = true,
                    Text1 = Application.Current.TryFindResource("str_Receivableamount").ToString(),//"应收金额：",
                    Text2 = "",
                    Text3 = (model.totalconsume + depositAmount).ToString("0.00"),
                    IsBold = true
                });//应收金额

                // One row per payment method whose price is non-zero at two decimals; methods at
                // 0.00 are omitted.
                if (model.paymentlist != null && model.paymentlist.Count > 0)
                {
                    foreach (var item in model.paymentlist)
                    {
                        if (item.price.ToString("0.00") != "0.00")//实收
                        {
                            info.Add(new FinalStatementModel
                            {
                                Text1 = item.pmname,
                                Text2 = "",
                                Text3 = item.price.ToString("0.00"),
                                IsBold = false
                            });
                        }
                    }
                }
                // The deposit also raises the owed amount. A positive result prints as
                // outstanding. A negative result prints as overpayment with its sign flipped, so
                // -5.00 with no deposit shows 5.00. Exactly zero prints nothing.
                double owedamount = model.owedamount + depositAmount;
                if (owedamount != 0)
                {
                    if (owedamount > 0)
                    {
                        info.Add(new FinalStatementModel
                        {
                            IsLine = true,
                            Text1 = Application.Current.TryFindResource("str_Outstandingamount").ToString(),
                            Text2 = "",
                            Text3 = owedamount.ToString("0.00"),
                            IsBold = true
                        }); //未收金额
                    }
                    else
                    {
                        info.Add(new FinalStatementModel
                        {
                            IsLine = true,
                            Text1 = Application.Current.TryFindResource("str_Overpaymentofthisorder1").ToString(),//"本单多付款",
                            Text2 = "",
                            Text3 = (owedamount * -1).ToString("0.00"),
                            IsBold = true
                        });
                    }

                }
                // -1 means no discount base is known. The first of the seven prices that is not -1
                // is used, in this order, and any later ones are ignored even when set.
                double yhte = -1;
                //获取参加了优惠的消费金额
                if (model.alipayprice != -1)
                {
                    yhte = model.alipayprice;
                }
                else if (model.couponsprice != -1)
                {
                    yhte = model.couponsprice;
                }
                else if (model.membercouponsprice != -1)
                {
                    yhte = model.membercouponsprice;
                }
                else if (model.integralcashprice != -1)
                {
                    yhte = model.integralcashprice;
                }
                else if (model.papercouponsprice != -1)
                {
                    yhte = model.papercouponsprice;
                }
                else if (model.otherdiscountprice != -1)
                {
                    yhte = model.otherdiscountprice;
                }
                else if (model.tiktokcouponsprice != -1)
                {
                    yhte = model.tiktokcouponsprice;
                }
                // sts is totalconsume minus yhte, rounded to cents away from zero. If it is
                // negative, the eligible amount is capped at the total: totalconsume 100.00 with
                // yhte 120.00 gives sts -20.00, so yhte becomes 100.00 and sts becomes 0. The note
                // receives sts as {0} and yhte as {1}, and is shown as a text row.
                if (yhte != -1)
                {
                    var sts = Math.Round((model.totalconsume - yhte), 2, MidpointRounding.AwayFromZero);
                    if (sts < 0)
                    {
                        yhte = yhte + sts;
                        sts = 0;
                    }
                    string eligibleNote = string.Format(Application.Current.TryFindResource("str_NoteYoucannotparticipateinthewordofmouthdiscountcoupondiscountotherdiscountsof0yuantheamountofparticipationcanbe1yuan").ToString(), sts.ToString("0.00"), yhte.ToString("0.00"));
                    info.Add(new FinalStatementModel { Text1 = eligibleNote, IsTxtRow = true });
                }

                // Rows are only rendered here, at the end. If an exception is thrown anywhere
                // above, no rows appear; only the header labels already set remain.
                foreach (var item in info)
                {
                    AddItem(item, Cindex);
                }
            }
            catch (Exception ex)
            {
                // Logs the source, inner exception, message and stack trace, and does not rethrow,
                // so the caller sees no error.
                WebUtils.WriteLog("LoadBillByModel出错", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Requires at least one practice, because it reads orderPractices[0]; both callers check
        /// Count first. It returns count when the first practice's type is 0, and czcount
        /// otherwise. It appends each name followed by "；". Surcharges are added only when
        /// spellfooddetailedid is non-empty, each using count or czcount by its own type: 2.00 of
        /// type 0 with count 3, plus 1.00 of type 1 with czcount 1.5, gives 7.50. Results
        /// accumulate onto the caller's ref values, so callers start them at 0 and "".
        /// </summary>
        private static double GetorderPracticesPracticeAmount(getMenuByTableMenuListItem item, ref double jiajia, ref string practiceTmpname)
        {
            double count;
            if (item.orderPractices[0].practicetype == 0)
            {
                count = item.count;//数量
            }
            else
            {
                count = item.czcount;

            }
            foreach (var p in item.orderPractices)
            {

                practiceTmpname = practiceTmpname + p.practicename + "；";
                if (!string.IsNullOrEmpty(item.spellfooddetailedid))
                {
                    if (p.practicetype == 0)
                    {
                        jiajia = jiajia + p.practiceamount * item.count;
                    }
                    else
                    {
                        jiajia = jiajia + p.practiceamount * item.czcount;
                    }
                }

            }

            return count;
        }

        /// <summary>
        /// Adds a single grey practice row when the dish has practices, and nothing otherwise. The
        /// quantity returned by the helper is discarded, and the row always shows item.count.
        /// Package items are indented four spaces. The row closes the dish block when i is the last
        /// index.
        /// </summary>
        private void orderPracticesInfoAdd(getMenuByTableModel model, int i, getMenuByTableMenuListItem item)
        {
            if (item.orderPractices.Count != 0)
            {
                double jiajia = 0;
                string practiceTmpname = "";
                GetorderPracticesPracticeAmount(item, ref jiajia, ref practiceTmpname);

                this.info.Add(new FinalStatementModel
                {
                    Text1 = (item.packagezfflag != 0 ? "    " : "") + practiceTmpname,
                    Text2 = string.Format("x{0}", item.count),
                    Text3 = jiajia != 0 ? jiajia.ToString("0.00") : "",
                    IsLine = i == (model.list.Count - 1),
                    ForegroundString = "#999999"
                });
            }
        }
        /// <summary>
        /// Adds one grey row per topping, indented for package items. Topping rows never carry a
        /// separator, which is why the caller moves the separator elsewhere. The amount comes from
        /// WindowCommon.getTpreceivableamount with 1d and true, printed as two decimals, and is
        /// blank when it is zero.
        /// </summary>
        private void orderToppingsInfoAdd(getMenuByTableModel model, int i, getMenuByTableMenuListItem item)
        {
            if (item.toppings.Count != 0)
            {
                for (int ids = 0; ids < item.toppings.Count; ids++)
                {
                    this.info.Add(new FinalStatementModel
                    {
                        Text1 = (item.packagezfflag != 0 ? "    " : "") + item.toppings[ids].tpname,
                        Text2 = string.Format("x{0}", item.toppings[ids].count),
                        Text3 = WindowCommon.getTpreceivableamount(item.toppings[ids], 1d, true) != 0 ? WindowCommon.getTpreceivableamount(item.toppings[ids], 1d, true).ToString("F2") : "",
                        IsLine = false,
                        ForegroundString = "#999999"

                    });
                }
            }
        }
        /// <summary>
        /// 菜品折扣展示对象
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private string setdishesname(getMenuByTableMenuListItem item)
        {
            // A non-zero discountflag prefixes the dish name with the localised str_discount
            // marker; otherwise the name is returned unchanged.
            if (item.discountflag != 0)
            {
                return Application.Current.TryFindResource("str_discount").ToString() + item.dishesname;//[折]
            }
            else
            {
                return item.dishesname;
            }
        }

        #endregion

        public void LoadBillDetails(getBillReportDetails getDetails, int isOmp)
        {
            // Cindex 1 selects AddItem's 14-point layout, with lb3 moved to column 1, for every
            // report row.
            int Cindex = 1;
            // lbl1 shows the caption. lbl3 shows the table number with "/name" when a name exists
            // (e.g. "12/Hall") and is moved to column 1 spanning two columns.
            lbl1.Content = Application.Current.TryFindResource("str_Tablenumber").ToString();
            lbl1.FontSize = 16;
            lbl1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl1.Padding = new Thickness(5, 0, 0, 0);
            if (!string.IsNullOrEmpty(getDetails.tablename))
            {
                lbl3.Content = getDetails.tableno.ToString() + "/" + getDetails.tablename;
            }
            else
            {
                lbl3.Content = getDetails.tableno.ToString();
            }
            lbl3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1FAE92"));
            Grid.SetColumn(lbl3, 1);
            Grid.SetColumnSpan(lbl3, 2);
            info = new List<FinalStatementModel>();
            // The cashier row needs payuser and the attendant row needs useepname. The opening-
            // and checkout-time rows are always added, and the checkout row closes the header
            // block.
            if (!string.IsNullOrEmpty(getDetails.payuser))
            {
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Cashier").ToString() + getDetails.payuser.ToString(), //收银员：
                    Text3 = Application.Current.TryFindResource("str_Numberoftables").ToString() + getDetails.tables.ToString()//总桌数：
                });
            }
            if (!string.IsNullOrEmpty(getDetails.useepname))
            {
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Tableattendant").ToString() + getDetails.useepname.ToString(),//餐台服务员：
                    Text3 = Application.Current.TryFindResource("str_Numberofguests").ToString() + getDetails.member.ToString()//用餐人数：
                });
            }

            info.Add(new FinalStatementModel
            {
                Text1 = Application.Current.TryFindResource("str_Openingtime").ToString(),
                Text3 = getDetails.opentabletime
            });
            info.Add(new FinalStatementModel
            {
                Text1 = Application.Current.TryFindResource("str_CheckouttimeMaohao").ToString(),//结账时间：",
                Text3 = getDetails.paytime,
                IsLine = true
            });
            // tabItems counts the charge rows added for dish count, timeout, tea, service, tip,
            // minimum charge and lunch box. The non-operating income row is not counted. The total
            // row draws its separator when the count is above zero.
            int tabItems = 0;
            double currAmountTmp;
            currAmountTmp = getDetails.dishescount; if (currAmountTmp.ToString() != null)//菜品数量
            {
                tabItems++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Totaldish").ToString(),
                    Text3 = getDetails.dishescount.ToString("0.00")
                });
            }
            currAmountTmp = getDetails.ticktimeoutprice; if (currAmountTmp.ToString("0.00") != "0.00")//超时费
            {

                tabItems++;
                info.Add(new FinalStatementModel
                {
                    Text1 = string.Format(Application.Current.TryFindResource("str_TimeOutPrice").ToString(), getDetails.tickdelay),
                    Text2 = "",
                    Text3 = getDetails.ticktimeoutprice.ToString("0.00")
                });
            }
            currAmountTmp = getDetails.teaamount; if (currAmountTmp.ToString("0.00") != "0.00")//茶位费
            {
                tabItems++;
                info.Add(new FinalStatementModel
                {
                    Text1 = "茶位费",
                    Text3 = getDetails.teaamount.ToString("0.00")
                });
            }

            // When service is non-zero, the label shows it followed by "%", so 10 prints
            // "服务费(10%)"; otherwise the plain label is used.
            currAmountTmp = getDetails.servicecount; if (currAmountTmp.ToString("0.00") != "0.00")//服务费
            {
                tabItems++;
                if (getDetails.service.ToString("0.00") != "0.00")
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = "服务费(" + getDetails.service + "%)",
                        Text3 = getDetails.servicecount.ToString("0.00")
                    });
                }
                else
                {
                    info.Add(new FinalStatementModel
                    {
                        Text1 = "服务费",
                        Text3 = getDetails.servicecount.ToString("0.00")
                    });
                }
            }

            currAmountTmp = getDetails.gratuity; if (currAmountTmp.ToString("0.00") != "0.00")//小费
            {
                tabItems++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Tip").ToString(),
                    Text3 = getDetails.gratuity.ToString("0.00")
                });
            }

            currAmountTmp = getDetails.lowest; if (currAmountTmp.ToString("0.00") != "0.00")//最低消费
            {
                tabItems++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Minimumconsumption").ToString(),
                    Text3 = getDetails.lowest.ToString("0.00")
                });
            }

            currAmountTmp = getDetails.packing; if (currAmountTmp.ToString("0.00") != "0.00")//餐盒费
            {
                tabItems++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Lunchboxfee").ToString(),
                    Text3 = getDetails.packing.ToString("0.00")
                });
            }

            currAmountTmp = getDetails.noconsume; if (currAmountTmp.ToString("0.00") != "0.00")//营业外收入
            {
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Nonoperatingincome").ToString(),
                    Text3 = getDetails.noconsume.ToString("0.00")
                });
            }

            info.Add(new FinalStatementModel
            {
                Text1 = Application.Current.TryFindResource("str_Totalconsumption").ToString(),//"消费总计",
                Text3 = getDetails.consume.ToString("0.00"),
                IsLine = (tabItems > 0) ? true : false,
            });
            // Discountitem counts the discount rows added. If any were added, the last one gets a
            // separator after the block.
            int Discountitem = 0;
            currAmountTmp = getDetails.orderDiscount; if (currAmountTmp.ToString("0.00") != "0.00")//账单优惠
            {
                Discountitem++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Orderdiscount").ToString(),
                    Text3 = getDetails.orderDiscount.ToString("0.00")
                });
            }
            currAmountTmp = getDetails.freeamount; if (currAmountTmp.ToString("0.00") != "0.00")//赠送金额
            {
                Discountitem++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Gift").ToString(),
                    Text3 = getDetails.freeamount.ToString("0.00")
                });
            }

            currAmountTmp = getDetails.specialoffer; if (currAmountTmp.ToString("0.00") != "0.00")//特价
            {
                Discountitem++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Specialoffer").ToString(),
                    Text3 = getDetails.specialoffer.ToString("0.00")
                });
            }
            // A named discount needs both a non-empty name and a non-zero amount.
            if (getDetails.discountName != null && getDetails.discountName != "")//折扣优惠
            {
                currAmountTmp = getDetails.discountamount; if (currAmountTmp.ToString("0.00") != "0.00")
                {
                    Discountitem++;
                    info.Add(new FinalStatementModel
                    {
                        Text1 = getDetails.discountName,
                        Text3 = getDetails.discountamount.ToString("0.00")
                    });
                }
            }
            /*****************如果是OMP外部订单 则判断是否享受会员优惠 享受则显示优惠金额*****************/
            if (isOmp == 1 && !string.IsNullOrEmpty(getDetails.ompHuiYuanName))
            {
                // External orders (isOmp 1) with a member-discount name print that name and its
                // amount when the amount is non-zero.
                currAmountTmp = getDetails.ompHuiYuanPrice; if (currAmountTmp.ToString("0.00") != "0.00")
                {
                    Discountitem++;
                    info.Add(new FinalStatementModel
                    {
                        Text1 = getDetails.ompHuiYuanName,
                        Text3 = getDetails.ompHuiYuanPrice.ToString("0.00")
                    });
                }
            }
            currAmountTmp = getDetails.dandiscountamount; if (currAmountTmp.ToString("0.00") != "0.00")//单品折扣
            {
                Discountitem++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Singleproductdiscount").ToString(),
                    Text3 = getDetails.dandiscountamount.ToString("0.00")
                });
            }
            currAmountTmp = getDetails.buyagainamount; if (currAmountTmp.ToString("0.00") != "0.00")//再次购买折扣
            {
                Discountitem++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_ZaiMaiDiscount").ToString(),
                    Text3 = getDetails.buyagainamount.ToString("0.00")
                });
            }
            currAmountTmp = getDetails.appoffersprice; if (currAmountTmp.ToString("0.00") != "0.00")//平台优惠
            {
                Discountitem++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_strSpecialoffer").ToString(),
                    Text3 = getDetails.appoffersprice.ToString("0.00")
                });
            }
            currAmountTmp = getDetails.changeamount; if (currAmountTmp.ToString("0.00") != "0.00")//抹零
            {
                Discountitem++;
                info.Add(new FinalStatementModel
                {
                    Text1 = Application.Current.TryFindResource("str_Zeroing").ToString(),
                    Text3 = getDetails.changeamount.ToString("0.00")
                });
            }
            if (Discountitem > 0)
            {
                info[info.Count - 1].IsLine = true;
            }


            #region 付款信息
            // With isOmp 0, billpays are listed sorted by serialno. With isOmp 1 each payment
            // shows its name with billid in the amount column, unsorted. Any other value prints no
            // payment rows.
            if (isOmp == 0)
            {
                if (getDetails.billpays != null)
                {
                    int tabItem = 0;
                    string memberno = "";
                    foreach (var d in getDetails.billpays.OrderBy(o => o.serialno).ToList())
                    {
                        // memberno remembers the last member card printed. For pmtype 2, a new
                        // card prints its number, plus level and name when present, so consecutive
                        // payments on the same card show it once. pmtype 13 prints a card row
                        // under str_Instantchargecardnumber without updating memberno.
                        if (!string.IsNullOrEmpty(d.memberno))
                        {
                            if (memberno != d.memberno && d.pmtype == 2)
                            {
                                memberno = d.memberno;
                                info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Membercardnumber").ToString(), /*（卡号）*/Text3 = d.memberno, ColumnSpan = 3 });
                                if (!string.IsNullOrEmpty(d.membertype))
                                {
                                    info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Memberlevel").ToString(), /*会员等级：*/Text3 = d.membertype, ColumnSpan = 3 });
                                }
                                if (!string.IsNullOrEmpty(d.membername))
                                {
                                    info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Membersname").ToString(),/*姓名：*/Text3 = d.membername, ColumnSpan = 3 });
                                }
                            }
                            else if (memberno != d.memberno && d.pmtype == 13)
                            {
                                info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Instantchargecardnumber").ToString(), Text3 = d.memberno, ColumnSpan = 3 });
                            }
                        }
                        // A payment row is skipped only when its amount is zero, consume is
                        // non-zero and pmtype is 2. When consume is zero, every payment is listed.
                        if (d.amount != 0)
                        {
                            info.Add(new FinalStatementModel { Text1 = d.pmname, Text3 = d.amount.ToString("0.00") });
                        }
                        else if (getDetails.consume == 0)
                        {
                            info.Add(new FinalStatementModel { Text1 = d.pmname, Text3 = d.amount.ToString("0.00") });
                        }
                        else if (d.pmtype != 2)
                        {
                            info.Add(new FinalStatementModel { Text1 = d.pmname, Text3 = d.amount.ToString("0.00") });
                        }
                        // pmtype 6 adds company, contact and phone rows, each spanning three
                        // columns.
                        if (d.pmtype == 6)
                        {
                            info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Creditaccountcustomer").ToString(), Text3 = d.gzcompany, ColumnSpan = 3 });
                            info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Contact").ToString(), Text3 = d.gzcustom, ColumnSpan = 3 });
                            info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Phone").ToString(), Text3 = d.gzphone, ColumnSpan = 3 });
                        }
                        tabItem++;
                    }
                }
            }
            else
            {
                if (isOmp == 1)
                {
                    if (getDetails.billpays != null && getDetails.billpays.Count > 0)
                    {
                        foreach (var d in getDetails.billpays)
                        {
                            info.Add(new FinalStatementModel { Text1 = d.pmname, Text3 = d.billid });
                        }
                    }
                }
            }

            #endregion

            #region 发票
            // The invoice block needs both an invoice header and paytime. It puts a separator
            // above itself by flagging the current last row; info is never empty here because the
            // time rows are always added.
            if (!string.IsNullOrEmpty(getDetails.invoiceheader) && !string.IsNullOrEmpty(getDetails.paytime))
            {
                info[info.Count - 1].IsLine = true;
                info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Invoicetitle").ToString(), Text3 = getDetails.invoiceheader });
                if (!string.IsNullOrEmpty(getDetails.nsrsbh))
                {
                    info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_TaxpayerIdentificationNumber").ToString(), Text3 = getDetails.nsrsbh });
                }
                info.Add(new FinalStatementModel { Text1 = Application.Current.TryFindResource("str_Invoiceamount").ToString(), Text3 = getDetails.grantinvoice });
            }
            #endregion

            // -1 on either amount means no note. The note receives unfavorableamount as {0} and
            // favorableamount as {1}.
            if (getDetails.favorableamount != -1 && getDetails.unfavorableamount != -1)
            {
                string eligibleNote = string.Format(Application.Current.TryFindResource("str_NoteYoucannotparticipateinthewordofmouthdiscountcoupondiscountotherdiscountsof0yuantheamountofparticipationcanbe1yuan").ToString(), getDetails.unfavorableamount.ToString("0.00"), getDetails.favorableamount.ToString("0.00"));
                info.Add(new FinalStatementModel { Text1 = eligibleNote, IsTxtRow = true });
            }

            // The panel margin and control font size are set before the rows are rendered.
            this.itemPanel.Margin = new Thickness(0);
            this.FontSize = 16;
            foreach (var item in info)
            {
                AddItem(item, Cindex);
            }
        }


        #region 画虚线
        /// <summary>
        /// The row's top-left corner is mapped into itemPanel coordinates, so the line is placed
        /// relative to where the row sits in the panel.
        /// </summary>
        private void drawLine(StatementItem item)
        {
            //取行在面板中的位置作为画线的起点
            Point node1 = item.TranslatePoint(new Point(0, 0), this.itemPanel);
            //创建实例 
            Line line = new Line();
            //给定起始点坐标
            line.X1 = 0;
            // The line always runs from 0 to 660, independent of the panel's actual width.
            line.X2 = 660;
            // Both ends share one Y, 4 units below the row's top, so the line is horizontal.
            line.Y1 = node1.Y + 4;
            line.Y2 = line.Y1;
            //设置线颜色 
            line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#B1B1BB"));
            //设置线宽度 
            line.StrokeThickness = 1.0;

            // WPF measures dash lengths in multiples of StrokeThickness. At thickness 1.0 this
            // gives 4-unit dashes and 2-unit gaps.
            line.StrokeDashArray = new DoubleCollection() { 4, 2 };//虚线：线段4，间隔2
            this.itemPanel.Children.Add(line);
        }
        #endregion

        /// <summary>
        /// Drops the references this control holds. After it runs, itemPanel and the labels are
        /// null, so calling either load method on this instance would fail. Any exception here is
        /// swallowed.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                getMemuModel = null;
                info = null;
                itemPanel = null;
                lbl1 = null;
                lbl2 = null;
                lbl3 = null;
                lbl_billno = null;
                lstitems = null;
                lstmodels = null;
                view = null;
            }
            catch (Exception)
            {

            }

        }
    }

}
