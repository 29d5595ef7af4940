/*
 * Lets the cashier review and adjust an incoming WeiXin order before confirming it. The first
 * order in the passed list becomes one WeiXinOrderEditControl per dish inside WpBillInfo, each
 * showing its quantity, per-dish remarks and order-level remarks. Remark text is split into
 * entries listed in dishesApiClass.RemarkList() and free-typed ones. It travels between this
 * window and the PackRemark and BatchRemark dialogs through the static dishesEditorFromcls and
 * BatchRemarkFromcls holders, which batchremarkclerVoid empties on the OK and cancel paths. On OK,
 * WeiXOkClick copies counts, statuses and flattened remarks back into the original order_info
 * objects and sends them with GetWeixorderOk, and the window closes only when the reply code is
 * "0".
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.WeiXin;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Commons;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// WeiXinEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WeiXinEditWindow : Window
    {
        /// <summary>
        /// Holds the caller's list itself, not a copy. Only element 0 is read, and WeiXOkClick
        /// writes the edited counts and remarks back into that element's order_info items.
        /// </summary>
        private List<getweixorderqueryClass> getweixorderqueryListCls;
        string allRemark = "";
        WeiXinService weiXinService = new WeiXinService();
        /// <summary>
        /// menuc and WeiXinOrderEditCtl point only at the most recently built dish while
        /// WpBillInfoLoad runs; the handlers find their own dish control from the sender instead.
        /// </summary>
        private MenuClass menuc;
        private WeiXinOrderEditControl WeiXinOrderEditCtl;
        private BrushConverter brush01;

        /// <summary>
        /// Signature used to queue WpBillInfoLoad on the dispatcher from the constructor.
        /// </summary>
        private delegate void delegateWpBillInfoLoad();

        /// <summary>
        /// Requires a non-empty list, because element 0 is read at once; an empty list throws
        /// before the window is shown. Any non-zero isBuffet switches the title resource and hides
        /// the diner-count button.
        /// </summary>
        public WeiXinEditWindow(List<getweixorderqueryClass> getweixorderqueryClass, int isBuffet = 0)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;//窗口大小不能改变
            Width = SystemParameters.PrimaryScreenWidth;
            getweixorderqueryListCls = new List<getweixorderqueryClass>();
            getweixorderqueryListCls = getweixorderqueryClass;
            // The diner count is kept as text in lblMemberNo, and WeiXOkClick parses it back with
            // int.Parse.
            lblMemberNo.Content = getweixorderqueryListCls[0].people.ToString();
            allRemark = getweixorderqueryListCls[0].ordermemo;
            // BeginInvoke at Background priority runs WpBillInfoLoad after the constructor returns
            // and after higher-priority dispatcher work such as layout and rendering, so the
            // window can appear before the dish controls are built.
            WpBillInfo.Dispatcher.BeginInvoke(DispatcherPriority.Background, new delegateWpBillInfoLoad(WpBillInfoLoad));
            if (isBuffet != 0)
            {
                lbltital.Content = Application.Current.FindResource("m_202102231043").ToString();
                btnMember.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Builds one WeiXinOrderEditControl per orderinfo of the first order, in order_info order,
        /// and seeds the static BatchRemarkFromcls with the order-level remark. Any exception is
        /// only logged, leaving on screen the dishes added so far. For example, a null ordermemo or
        /// item remark makes Split throw.
        /// </summary>
        private void WpBillInfoLoad()
        {
            try
            {
                // 整单备注
                string batchremarkZheng = ""; //正备注
                string batchremarkZhengTemp = "";   //正临时备注   
                // Splits on both ASCII ';' and fullwidth '；'. Each piece that equals a dnname in
                // dishesApiClass.RemarkList() goes to batchremarkZheng and every other piece to
                // batchremarkZhengTemp, each group rejoined with '；'. Example: "A;x；B" with only A
                // and B listed gives "A；B" and "x".
                string[] batchremarks = getweixorderqueryListCls[0].ordermemo.Split(new char[2] { ';', '；' });
                for (int i = 0; i < batchremarks.Length; i++)
                {
                    string strtemp = batchremarks[i];
                    if (dishesApiClass.RemarkList().Where(o => o.dnname == strtemp).Count() > 0)
                    {
                        if (batchremarkZheng.Length == 0)
                        {
                            batchremarkZheng += strtemp;
                        }
                        else
                        {
                            batchremarkZheng = batchremarkZheng + "；" + strtemp;
                        }
                    }
                    else
                    {
                        if (batchremarkZhengTemp.Length == 0)
                        {
                            batchremarkZhengTemp += strtemp;
                        }
                        else
                        {
                            batchremarkZhengTemp = batchremarkZhengTemp + "；" + strtemp;
                        }
                    }
                }
                // Stored statically so that the remark dialogs and WeiXinOrderBatchRemark see the
                // current order-level remark. The values stay set until batchremarkclerVoid runs.
                BatchRemarkFromcls.batchremarkZheng = batchremarkZheng;
                BatchRemarkFromcls.batchremarkZhengTemp = batchremarkZhengTemp;
                foreach (orderinfo item in getweixorderqueryListCls[0].order_info)
                {
                    // price and pricea both start at the order price, and gdOrderCount sums
                    // pricea. An item counts as a set meal (taocan) whenever weixOrderToPosList is
                    // non-null, even when that list is empty.
                    menuc = new MenuClass()
                    {
                        id = item.id,
                        uuid = item.uuid,
                        cdId = -1,
                        chefEpId = -1,
                        dishesNo = item.dishesno,
                        price = item.price,
                        pricea = item.price,
                        dishesname = item.dishesname,
                        epNo = Commons.Public.LoginNo,
                        useEpNo = Public.LoginNo,
                        editflag = item.editflag,
                        packageFlag = item.weixOrderToPosList != null ? (int)DishesPackFlag.taocan : (int)DishesPackFlag.Normal,
                        packagedetailedid = "",
                        packageitemid = "",
                        count = item.count
                    };

                    
                    string remark = ""; //备注
                    string remarkTemp = "";   //临时备注
                    // Same split as the order memo: listed remarks go to remark and the others to
                    // remarkTemp.
                    string[] remarks = item.remark.Split(new char[2] { ';', '；' });//备注分割
                    //点餐备注
                    for (int i = 0; i < remarks.Length; i++)
                    {
                        string strtemp = remarks[i];
                        if (dishesApiClass.RemarkList().Where(o => o.dnname == strtemp).Count() > 0)
                        {
                            if (remark.Length == 0)
                            {
                                remark += strtemp;
                            }
                            else
                            {
                                remark = remark + "；" + strtemp;
                            }
                        }
                        else
                        {
                            if (remarkTemp.Length == 0)
                            {
                                remarkTemp += strtemp;
                            }
                            else
                            {
                                remarkTemp = remarkTemp + "；" + strtemp;
                            }
                        }
                    }
                    // Set meals keep their item remarks in the TaoCan fields instead, which
                    // DanRemark and spBeiZhuVisibilityVoid handle separately.
                    if (menuc.packageFlag == (int)DishesPackFlag.Normal)//正常
                    {
                        menuc.remark = remark;
                        menuc.remarkTemp = remarkTemp;
                    }
                    else//套餐
                    {
                        menuc.TaoCanRemark = remark;
                        menuc.TaoCanRemarkTemp = remarkTemp;
                    }
                    // Every dish carries the full order-level remark for display. WeiXOkClick
                    // leaves these two fields out of each item's remark and sends them once as
                    // ordermemo.
                    menuc.remarkZheng = batchremarkZheng;
                    menuc.remarkZhengTemp = batchremarkZhengTemp;
                    menuc.orderPractices = new List<disheprice>();

                    WeiXinOrderEditCtl = new WeiXinOrderEditControl(menuc);
                    Label lblJg = WeiXinOrderEditCtl.FindName("lblJg") as Label;
                    if (lblJg != null)
                    {
                        lblJg.Visibility = Visibility.Hidden;
                    }
                    TextBlock txtbJian = WeiXinOrderEditCtl.FindName("txtbJian") as TextBlock;
                    if (txtbJian != null)
                    {
                        // Mouse and touch both call the same handler, which marks the event
                        // handled.
                        txtbJian.MouseLeftButtonDown += orderEditTxtbJian_MouseDown;
                        txtbJian.TouchDown += orderEditTxtbJian_MouseDown;
                        // The grey background only signals the state; the handlers themselves
                        // refuse to change set meals or items whose editflag is false.
                        if (WeiXinOrderEditCtl.menuclass.packageFlag == (int)DishesPackFlag.taocan || WeiXinOrderEditCtl.menuclass.editflag == false)
                        {
                            brush01 = new BrushConverter();
                            txtbJian.Background = (Brush)brush01.ConvertFromString("#999999");
                        }
                    }
                    TextBlock txtbJia = WeiXinOrderEditCtl.FindName("txtbJia") as TextBlock;
                    if (txtbJia != null)
                    {
                        txtbJia.MouseLeftButtonDown += orderEditTxtbJia_MouseDown;
                        txtbJia.TouchDown += orderEditTxtbJia_MouseDown;
                        if (WeiXinOrderEditCtl.menuclass.packageFlag == (int)DishesPackFlag.taocan || WeiXinOrderEditCtl.menuclass.editflag == false)
                        {
                            brush01 = new BrushConverter();
                            txtbJia.Background = (Brush)brush01.ConvertFromString("#999999");
                        }
                    }
                    
                    // The remark icon opens the remark editor on button-down or touch-down,
                    // although the handler's name says Up.
                    Image imge = WeiXinOrderEditCtl.FindName("imgRemarkEdit") as Image;
                    if (imge != null)
                    {
                        imge.MouseLeftButtonDown += imgRemarkEdit_MouseLeftButtonUp;
                        imge.TouchDown += imgRemarkEdit_MouseLeftButtonUp;
                    }

                    WpBillInfo.Children.Add(WeiXinOrderEditCtl);
                }

                // Returns the list to the top once every dish has been added; the item count label
                // is then refreshed.
                SVBillInfo.ScrollToHome();

                //菜谱个数
                gdOrderCount();

            }
            catch (Exception ex)
            {
                WriteLog("grdOrderAdd出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 点餐界面的菜品备注编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void imgRemarkEdit_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Walks up Image → StackPanel → Grid → WeiXinOrderEditControl, which ties this
                // handler to the control's layout. If any step has a different type, the click
                // does nothing.
                Image img = sender as Image;
                if (img != null)
                {
                    StackPanel spDishesPracite = img.Parent as StackPanel;
                    if (spDishesPracite != null)
                    {
                        Grid spContent = spDishesPracite.Parent as Grid;
                        if (spContent != null)
                        {
                            WeiXinOrderEditControl xtrol = spContent.Parent as WeiXinOrderEditControl;
                            if (xtrol != null)
                            {
                                // The dialog gets the dish's remark fields copied into a new
                                // DishesClass. After the dialog returns true, DanRemark reads the
                                // edited values from the static dishesEditorFromcls and
                                // BatchRemarkFromcls.
                                PackRemark packRemarkForm = new PackRemark(new DishesClass() { packageitemid = xtrol.menuclass.packageitemid, remark = xtrol.menuclass.remark, remarkTemp = xtrol.menuclass.remarkTemp, TaoCanRemark = xtrol.menuclass.TaoCanRemark, TaoCanRemarkTemp = xtrol.menuclass.TaoCanRemarkTemp, dishesPackFlag = xtrol.menuclass.packageFlag, dishesName = xtrol.menuclass.dishesname, dishesNo = xtrol.menuclass.dishesNo, detailStatus = xtrol.menuclass.detailStatus }, true);

                                packRemarkForm.Owner = this;
                                packRemarkForm.ShowInTaskbar = false;
                                packRemarkForm.Background.Opacity = 0.1;
                                // Cancelling the dialog leaves the dish unchanged.
                                if (packRemarkForm.ShowDialog().Value)
                                {
                                    DanRemark(xtrol);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("imgRemarkEdit_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// Applies the result of PackRemark to one dish. Set meals take TaoCanRemark and
        /// TaoCanRemarkTemp from BatchRemarkFromcls; other dishes take remark and remarkTemp from
        /// dishesEditorFromcls. Each label and its MenuClass field get the same text, with a '；'
        /// placed before or after so the pieces read as one list. WeiXOkClick later turns these
        /// into ';' and collapses repeats.
        /// </summary>
        private void DanRemark(WeiXinOrderEditControl orderEdit)
        {
            try
            {
                // Null fields are turned into "" first, because the checks below compare against
                // "" and would treat null as non-empty.
                dishesEditorFromNullVoid();
                if (orderEdit.menuclass.packageFlag == (int)DishesPackFlag.taocan)
                {
                    Label lblTaoCanBzTemp = orderEdit.FindName("lblTaoCanBzs") as Label;
                    if (lblTaoCanBzTemp != null)
                    {
                        // A leading '；' is used when the dish's own remark is non-empty, and a
                        // trailing '；' when only the order-level remark is. This separates the
                        // set-meal remark from whichever text sits beside it. An empty
                        // TaoCanRemark is copied plain.
                        if ((dishesEditorFromcls.remark != "" || dishesEditorFromcls.remarkTemp != "") && BatchRemarkFromcls.TaoCanRemark != "")
                        {
                            lblTaoCanBzTemp.Content = "；" + BatchRemarkFromcls.TaoCanRemark;
                            orderEdit.menuclass.TaoCanRemark = "；" + BatchRemarkFromcls.TaoCanRemark;
                        }
                        else if ((BatchRemarkFromcls.batchremarkZheng != "" || BatchRemarkFromcls.batchremarkZhengTemp != "") && BatchRemarkFromcls.TaoCanRemark != "")
                        {
                            lblTaoCanBzTemp.Content = BatchRemarkFromcls.TaoCanRemark + "；";
                            orderEdit.menuclass.TaoCanRemark = BatchRemarkFromcls.TaoCanRemark + "；";
                        }
                        else
                        {
                            lblTaoCanBzTemp.Content = BatchRemarkFromcls.TaoCanRemark;
                            orderEdit.menuclass.TaoCanRemark = BatchRemarkFromcls.TaoCanRemark;
                        }
                    }
                    Label lblTaoCanBzTemps = orderEdit.FindName("lblTaoCanBzTemps") as Label;
                    if (lblTaoCanBzTemps != null)
                    {
                        // The temporary set-meal remark gets a leading '；' whenever any other
                        // remark piece is non-empty and it has text itself.
                        if ((dishesEditorFromcls.remark != "" || dishesEditorFromcls.remarkTemp != "" || BatchRemarkFromcls.batchremarkZheng != "" || BatchRemarkFromcls.batchremarkZhengTemp != "" || BatchRemarkFromcls.TaoCanRemark != "") && BatchRemarkFromcls.TaoCanRemarkTemp != "")
                        {
                            lblTaoCanBzTemps.Content = "；" + BatchRemarkFromcls.TaoCanRemarkTemp;
                            orderEdit.menuclass.TaoCanRemarkTemp = "；" + BatchRemarkFromcls.TaoCanRemarkTemp;
                        }
                        else
                        {
                            lblTaoCanBzTemps.Content = BatchRemarkFromcls.TaoCanRemarkTemp;
                            orderEdit.menuclass.TaoCanRemarkTemp = BatchRemarkFromcls.TaoCanRemarkTemp;
                        }
                    }

                }
                else
                {
                    Label lblBzTemp = orderEdit.FindName("lblBzs") as Label;
                    if (lblBzTemp != null)
                    {
                        // The listed remark is copied as is; separators are handled on the
                        // temporary remark.
                        lblBzTemp.Content = dishesEditorFromcls.remark;
                        orderEdit.menuclass.remark = dishesEditorFromcls.remark;
                    }
                    Label lblBzTemps = orderEdit.FindName("lblBzTemps") as Label;
                    if (lblBzTemps != null)
                    {
                        // With an order-level remark present, the temporary remark gets a
                        // separator on the side that has text. It becomes "；x" when remark is also
                        // set and "x；" otherwise. Example: remark "", remarkTemp "x" and order
                        // remark "A" give "x；".
                        if (BatchRemarkFromcls.batchremarkZheng != "" || BatchRemarkFromcls.batchremarkZhengTemp != "")
                        {
                            if (dishesEditorFromcls.remark != "" && dishesEditorFromcls.remarkTemp != "")
                            {
                                lblBzTemps.Content = "；" + dishesEditorFromcls.remarkTemp;
                                orderEdit.menuclass.remarkTemp = "；" + dishesEditorFromcls.remarkTemp;
                            }
                            else if (dishesEditorFromcls.remark == "" && dishesEditorFromcls.remarkTemp != "")
                            {
                                lblBzTemps.Content = dishesEditorFromcls.remarkTemp + "；";
                                orderEdit.menuclass.remarkTemp = dishesEditorFromcls.remarkTemp + "；";
                            }
                            else
                            {
                                lblBzTemps.Content = dishesEditorFromcls.remarkTemp + "；";
                                orderEdit.menuclass.remarkTemp = dishesEditorFromcls.remarkTemp + "；";
                            }
                        }
                        else
                        {
                            // Without an order-level remark, only a leading '；' is needed, and
                            // only when remark and remarkTemp are both non-empty.
                            if (dishesEditorFromcls.remark != "" && dishesEditorFromcls.remarkTemp != "")
                            {
                                lblBzTemps.Content = "；" + dishesEditorFromcls.remarkTemp;
                                orderEdit.menuclass.remarkTemp = "；" + dishesEditorFromcls.remarkTemp;
                            }
                            else if (dishesEditorFromcls.remark == "" && dishesEditorFromcls.remarkTemp != "")
                            {
                                lblBzTemps.Content = dishesEditorFromcls.remarkTemp;
                                orderEdit.menuclass.remarkTemp = dishesEditorFromcls.remarkTemp;

                            }
                            else
                            {
                                lblBzTemps.Content = dishesEditorFromcls.remarkTemp;
                                orderEdit.menuclass.remarkTemp = dishesEditorFromcls.remarkTemp;
                            }
                        }
                    }
                }
                // detailStatus comes from the editor's dishesstatus; Menu_Load then redraws the
                // control from the updated MenuClass.
                orderEdit.menuclass.detailStatus = dishesEditorFromcls.dishesstatus;
                orderEdit.Menu_Load(orderEdit.menuclass);
                //改变状态后加载菜谱结束，需请空状态数据，以免影响下个菜谱状态加载
                dishesEditorFromcls.dishesstatus = 0;
                spBeiZhuVisibilityVoid(orderEdit, orderEdit.menuclass);
            }
            catch (Exception ex)
            {
                WriteLog("DanZhengClRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces null with "" in each of the six static remark fields, so that DanRemark's
        /// comparisons against "" hold.
        /// </summary>
        private static void dishesEditorFromNullVoid()
        {
            if (dishesEditorFromcls.remark == null)
            {
                dishesEditorFromcls.remark = "";
            }
            if (dishesEditorFromcls.remarkTemp == null)
            {
                dishesEditorFromcls.remarkTemp = "";
            }
            if (BatchRemarkFromcls.batchremarkZheng == null)
            {
                BatchRemarkFromcls.batchremarkZheng = "";
            }
            if (BatchRemarkFromcls.batchremarkZhengTemp == null)
            {
                BatchRemarkFromcls.batchremarkZhengTemp = "";
            }
            if (BatchRemarkFromcls.TaoCanRemark == null)
            {
                BatchRemarkFromcls.TaoCanRemark = "";
            }
            if (BatchRemarkFromcls.TaoCanRemarkTemp == null)
            {
                BatchRemarkFromcls.TaoCanRemarkTemp = "";
            }
        }

        /// <summary>
        /// Uses the same parent chain as the remark icon to reach the dish's MenuClass; a different
        /// layout throws and is logged. Set meals and non-editable items return early, so the count
        /// label is not refreshed for them.
        /// </summary>
        private void orderEditTxtbJian_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                TextBlock txtbJian = sender as TextBlock;
                StackPanel spCount = txtbJian.Parent as StackPanel;
                Grid gd = spCount.Parent as Grid;
                WeiXinOrderEditControl Weixedit = gd.Parent as WeiXinOrderEditControl;
                MenuClass menuClass = Weixedit.menuclass;
                // FindName resolves txtbEcou in the control's own name scope, so each handler
                // changes the count of its own dish.
                TextBlock txtbEcou = txtbJian.FindName("txtbEcou") as TextBlock;
                if (txtbEcou != null)
                {
                    if (menuClass.packageFlag == (int)DishesPackFlag.taocan || menuClass.editflag == false)
                        return;
                    // The shown count never goes below 0. Example: "1" becomes "0", but at "0" the
                    // check 0 - 1 < 0 returns without change.
                    if (Double.Parse(txtbEcou.Text) - 1 < 0)
                    {
                        return;
                    }
                    // The displayed text and menuClass.count each move by one; WeiXOkClick sends
                    // menuClass.count.
                    txtbEcou.Text = (Double.Parse(txtbEcou.Text) - 1).ToString();
                    menuClass.count = menuClass.count - 1;
                }
                gdOrderCount();
            }
            catch (Exception ex)
            {
                WriteLog("orderEditTxtbJian_MouseDown出错WX:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same lookup and guards as the minus handler, with no upper limit on the count.
        /// </summary>
        private void orderEditTxtbJia_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                TextBlock txtbJia = sender as TextBlock;
                StackPanel spCount = txtbJia.Parent as StackPanel;
                Grid gd = spCount.Parent as Grid;
                WeiXinOrderEditControl Weixedit = gd.Parent as WeiXinOrderEditControl;
                MenuClass menuClass = Weixedit.menuclass;
                TextBlock txtbEcou = txtbJia.FindName("txtbEcou") as TextBlock;

                if (txtbEcou != null)
                {
                    if (menuClass.packageFlag == (int)DishesPackFlag.taocan || menuClass.editflag == false)
                        return;
                    else
                    {
                        txtbEcou.Text = (Double.Parse(txtbEcou.Text) + 1).ToString();
                        menuClass.count = menuClass.count + 1;
                        gdOrderCount();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("orderEditTxtbJia_MouseDown出错WX:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Recounts every dish control in WpBillInfo and shows the number of counted items through
        /// the str_Ordered0 format. Items with packageZfFlag 0 add one to the count and their price
        /// to aCount. packageZfFlag 2 adds only rpjiajiaAmount × count, and other flags are
        /// skipped. A child that is not a WeiXinOrderEditControl throws, which is logged.
        /// </summary>
        private void gdOrderCount()
        {
            try
            {
                int oCount = 0;
                Double aCount = 0;
                // 点餐统计
                for (int i = 0; i < WpBillInfo.Children.Count; i++)
                {
                    MenuClass mc = (WpBillInfo.Children[i] as WeiXinOrderEditControl).menuclass;
                    if (mc.packageZfFlag == 0)
                    {
                        // A normal dish that is not weighed adds pricea × count plus each practice
                        // amount × count. Example: pricea 12, count 2 and one practice of 3 give
                        // 12×2 + 2×3 = 30.
                        if (mc.isNoWeighing == (int)DishesIsNoWeighing.NoWeigh && mc.packageFlag == (int)DishesPackFlag.Normal)
                        {
                            oCount = oCount + 1;
                            aCount = aCount + (mc.pricea * mc.count);
                            if (mc.orderPractices != null)
                            {
                                foreach (disheprice disheprice in mc.orderPractices)
                                {
                                    aCount = aCount + mc.count * disheprice.practiceamount;
                                }
                            }
                        }
                        else if (mc.isNoWeighing == (int)DishesIsNoWeighing.Weigh && mc.packageFlag == (int)DishesPackFlag.Normal)
                        {
                            // A weighed dish prices by czCount. Practices of type Number scale
                            // with count and all others with czCount.
                            aCount = aCount + (mc.pricea * mc.czCount);
                            if (mc.orderPractices != null)
                            {
                                foreach (disheprice disheprice in mc.orderPractices)
                                {
                                    if (disheprice.practicetype == (int)DisheType.Number)
                                    {
                                        aCount = aCount + mc.count * disheprice.practiceamount;
                                    }
                                    else
                                    {
                                        aCount = aCount + mc.czCount * disheprice.practiceamount;
                                    }
                                }
                            }
                            oCount = oCount + 1;
                        }
                        else
                        {
                            // Everything else, set meals included, adds pricea × count.
                            oCount = oCount + 1;
                            aCount = aCount + (mc.pricea * mc.count);
                        }
                    }
                    else if (mc.packageZfFlag == 2)
                    {
                        aCount = aCount + (mc.rpjiajiaAmount * mc.count);
                    }
                }
                lblBillAmount.Content = string.Format(Application.Current.TryFindResource("str_Ordered0").ToString(), oCount);
            }
            catch (Exception ex)
            {
                WriteLog("WpBillInfo出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The OK button serves two panels. While gdMemberEdit is shown it only accepts the
            // diner count: a non-blank value that ValidateUtil.IsNumber accepts goes into
            // lblMemberNo and the main panel returns. Otherwise a toast asks for the number, and
            // the window stays open in both cases.
            if (gdMemberEdit.Visibility == Visibility.Visible)
            {
                if (!string.IsNullOrWhiteSpace(txtMember.Text.Trim()) && ValidateUtil.IsNumber(txtMember.Text.Trim()))
                {
                    lblMemberNo.Content = txtMember.Text.ToString().Trim();
                    gdOneVisibleVoid();
                }
                else
                {
                    Toast.makeText(gdCancelTable, Application.Current.TryFindResource("str_Pleaseenterthenumberofpeople").ToString()).show();
                }
                return;
            }

            if (gdOne.Visibility == Visibility.Visible)
            {
                // The dialog stays open when WeiXOkClick reports a failure; the error box has
                // already been shown by then.
                if (!WeiXOkClick())
                {
                    return;
                }
                // The static remark holders are cleared before closing. They outlive this window,
                // and WpBillInfoLoad resets only the two order-level fields for the next order.
                batchremarkclerVoid();
                DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Resets every static remark field and batchdishesstatusZheng, so the next window or
        /// dialog starts with no remarks. It runs on both the OK and cancel paths.
        /// </summary>
        private static void batchremarkclerVoid()
        {
            dishesEditorFromcls.remark = "";
            dishesEditorFromcls.remarkTemp = "";
            BatchRemarkFromcls.batchremarkZheng = "";
            BatchRemarkFromcls.batchremarkZhengTemp = "";
            BatchRemarkFromcls.TaoCanRemark = "";
            BatchRemarkFromcls.TaoCanRemarkTemp = "";
            BatchRemarkFromcls.batchdishesstatusZheng = 0;
        }


        /// <summary>
        /// Shows the main dish panel and hides the diner-count panel.
        /// </summary>
        private void gdOneVisibleVoid()
        {
            gdMemberEdit.Visibility = Visibility.Hidden;
            gdOne.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Button btn = sender as Button;
            // Cancel in the diner-count panel only returns to the main panel and discards the
            // typed value; lblMemberNo keeps its old text and the window stays open.
            if (gdMemberEdit.Visibility == Visibility.Visible)
            {
                gdOneVisibleVoid();
                btn.IsCancel = false;
                return;
            }

            // Cancel on the main panel clears the static remark state and closes with DialogResult
            // false, sending nothing to the server.
            if (gdOne.Visibility == Visibility.Visible)
            {
                batchremarkclerVoid();
                DialogResult = false;
                this.Close();
            }
        }

        /// <summary>
        /// Writes the edited dishes back into the first order's order_info objects and submits
        /// them, returning true only when the reply code is "0". A null reply or any other code
        /// shows an error box with the reply's msg and returns false. The msg is empty when the
        /// reply is null.
        /// </summary>
        private bool WeiXOkClick()
        {
            setweixorderprintClass oUp = new setweixorderprintClass();
            oUp.id = getweixorderqueryListCls[0].id;
            oUp.tableno = getweixorderqueryListCls[0].tableno;
            //“order_info”点餐项
            foreach (WeiXinOrderEditControl item in WpBillInfo.Children)
            {
                if (item != null)
                {
                    // Each control is matched to the orderinfo with the same id, uuid and dishes
                    // number. The first match is updated and the search stops, and a control with
                    // no match changes nothing.
                    foreach (orderinfo on in getweixorderqueryListCls[0].order_info)
                    {
                        if (item.menuclass.id == on.id && item.menuclass.uuid == on.uuid && item.menuclass.dishesNo == on.dishesno)
                        {
                            on.detailStatus = item.menuclass.detailStatus;
                            on.count = item.menuclass.count;
                            // The four dish-level remark fields are joined, fullwidth '；' becomes
                            // ';', and runs of separators left by the display formatting are
                            // collapsed. Example: remark "A", remarkTemp "；x" and empty TaoCan
                            // fields give "A；x", then "A;x". The remarkZheng fields are not part
                            // of this.
                            on.remark = (item.menuclass.remark + item.menuclass.remarkTemp + item.menuclass.TaoCanRemark + item.menuclass.TaoCanRemarkTemp).Replace("；", ";").Replace(";;;", ";").Replace(";;", ";");
                            break;
                        }
                    }
                }
            }
            oUp.weixitem = getweixorderqueryListCls[0].order_info;
            oUp.editflag = 1;
            // lblMemberNo holds either the order's people value or a count accepted in the
            // diner-count panel.
            oUp.people = int.Parse(lblMemberNo.Content.ToString());
            // The order-level remark is sent once: the listed part followed by the temporary part,
            // each trimmed, with '；' turned into ';'.
            oUp.ordermemo = (BatchRemarkFromcls.batchremarkZheng.Trim() + BatchRemarkFromcls.batchremarkZhengTemp.Trim()).Replace("；", ";");
            string msg = "";
            string code = "";
            ApiModel apiModel = weiXinService.GetWeixorderOk(oUp, true);
            if (apiModel != null)
            {
                msg = apiModel.msg;
                code = apiModel.code;
            }
            if (code == "0")
            {
                return true;
            }
            else
            {
                MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Error);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.ShowDialog();

                return false;
            }
        }
        private void up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Shows the pressed arrow image and pages the list up; up_MouseUp restores the
                // normal image. Any exception here is ignored.
                up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", UriKind.Relative));
                SVBillInfo.PageUp();
            }
            catch (Exception)
            {
            }
        }

        private void down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", UriKind.Relative));
                // SVBillInfo.Tag is set to "down" once the list is seen at its top or bottom, and
                // paging down happens only while Tag is "down". At the bottom, ScrollToEnd runs
                // before PageDown.
                Double t0 = SVBillInfo.ScrollableHeight;
                Double t1 = SVBillInfo.VerticalOffset;
                if (t1 == 0)
                {
                    SVBillInfo.Tag = "down";
                }
                else if (t1 == t0)
                {
                    SVBillInfo.Tag = "down";
                    SVBillInfo.ScrollToEnd();
                }
                if (SVBillInfo.Tag.ToString() == "down")
                {
                    SVBillInfo.PageDown();
                }
            }
            catch (Exception)
            {

            }
        }
        private void up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the normal arrow image when the button is released.
            up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/uptoushang.png", UriKind.Relative));
        }

        private void down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downtouxia.png", UriKind.Relative));
        }

        /// <summary>
        /// Logs under the category text from resource str_Orderinterface. Any failure, such as a
        /// missing resource making ToString throw on null, is swallowed, so catch blocks that call
        /// WriteLog never throw from it.
        /// </summary>
        private void WriteLog(string content)
        {
            try
            {
                Api.WriteLog(Application.Current.TryFindResource("str_Orderinterface").ToString(), content);
            }
            catch (Exception)
            {

            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the dish controls and drops this window's references to the order list,
                // the last-built dish and several named elements; errors are ignored.
                WpBillInfo.Children.Clear();
                getweixorderqueryListCls = null;
                menuc = null;
                WeiXinOrderEditCtl = null;
                lbltital = null;
                lblBillAmount = null;
                up = null;
                down = null;
                btn_cancel = null;
                btn_ok = null;
                bdcancel = null;
                bdok = null;
            }
            catch (Exception)
            {

            }
        }

        private void btnAllRemark_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Opens BatchRemark with the arguments (null, true, true). When it returns true,
                // the order-level remark now in BatchRemarkFromcls is applied to every dish;
                // exceptions are ignored.
                BatchRemark BatchRemarkForm = new BatchRemark(null, true, true);
                BatchRemarkForm.Owner = this;
                BatchRemarkForm.ShowInTaskbar = false;
                BatchRemarkForm.Background.Opacity = 0.1;
                if (BatchRemarkForm.ShowDialog().Value)
                {
                    WeiXinOrderBatchRemark();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 批量点餐备注
        /// </summary>
        void WeiXinOrderBatchRemark()
        {
            try
            {
                // remarkZheng gets a leading '；' when the dish already has its own remark, none
                // when it has not, and "" when the batch remark is empty. remarkZhengTemp follows
                // the same rule, also counting remarkZheng as earlier text. Example: remark "A",
                // batch "B" and batch temp "" give "；B" and "". Any exception ends the loop
                // silently, leaving later dishes unchanged.
                for (int i = 0; i < WpBillInfo.Children.Count; i++)
                {
                    WeiXinOrderEditControl Weixedit = WpBillInfo.Children[i] as WeiXinOrderEditControl;
                    MenuClass mc = Weixedit.menuclass;
                    Label lblBzZheng = Weixedit.FindName("lblBzZhengs") as Label;
                    if (lblBzZheng != null)
                    {
                        if ((mc.remark != "" || mc.remarkTemp != "") && BatchRemarkFromcls.batchremarkZheng != "")
                        {
                            lblBzZheng.Content = "；" + BatchRemarkFromcls.batchremarkZheng;
                            mc.remarkZheng = "；" + BatchRemarkFromcls.batchremarkZheng;
                        }
                        else if (mc.remark == "" && mc.remarkTemp == "" && BatchRemarkFromcls.batchremarkZheng != "")
                        {
                            lblBzZheng.Content = BatchRemarkFromcls.batchremarkZheng;
                            mc.remarkZheng = BatchRemarkFromcls.batchremarkZheng;
                        }
                        else
                        {
                            lblBzZheng.Content = "";
                            mc.remarkZheng = "";
                        }
                    }
                    Label lblBzZhengTemp = Weixedit.FindName("lblBzZhengTemps") as Label;
                    if (lblBzZhengTemp != null)
                    {
                        if ((mc.remark != "" || mc.remarkTemp != "" || mc.remarkZheng != "") && BatchRemarkFromcls.batchremarkZhengTemp != "")
                        {
                            lblBzZhengTemp.Content = "；" + BatchRemarkFromcls.batchremarkZhengTemp;
                            mc.remarkZhengTemp = "；" + BatchRemarkFromcls.batchremarkZhengTemp;
                        }
                        else if (mc.remark == "" && mc.remarkTemp == "" && mc.remarkZheng == "" && BatchRemarkFromcls.batchremarkZhengTemp != "")
                        {
                            lblBzZhengTemp.Content = BatchRemarkFromcls.batchremarkZhengTemp;
                            mc.remarkZhengTemp = BatchRemarkFromcls.batchremarkZhengTemp;
                        }
                        else
                        {
                            lblBzZhengTemp.Content = "";
                            mc.remarkZhengTemp = "";
                        }
                    }
                    // Overwrites every dish's detailStatus with 1 when batchdishesstatusZheng is 1
                    // and with 0 otherwise, replacing any status set on a single dish through
                    // DanRemark.
                    if (BatchRemarkFromcls.batchdishesstatusZheng == 1)
                    {
                        Weixedit.menuclass.detailStatus = 1;
                    }
                    else
                    {
                        Weixedit.menuclass.detailStatus = 0;//1是叫起，0是不叫起
                    }
                    Weixedit.Menu_Load(Weixedit.menuclass);//批量点餐备注加载
                    spBeiZhuVisibilityVoid(Weixedit, mc);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows spBeiZhu when at least one of the six remark fields (remark, remarkTemp,
        /// remarkZheng, remarkZhengTemp, TaoCanRemark, TaoCanRemarkTemp) is non-null and non-empty.
        /// Otherwise it collapses the panel, so an empty remark row takes no space.
        /// </summary>
        private static void spBeiZhuVisibilityVoid(WeiXinOrderEditControl orderedit, MenuClass mc)
        {
            StackPanel spBeiZhu = orderedit.FindName("spBeiZhu") as StackPanel;
            if (mc.remark == "" || mc.remark == null)
            {
                if (mc.remarkTemp == "" || mc.remarkTemp == null)
                {
                    if (mc.remarkZheng == "" || mc.remarkZheng == null)
                    {
                        if (mc.remarkZhengTemp == "" || mc.remarkZhengTemp == null)
                        {
                            if (mc.TaoCanRemark == "" || mc.TaoCanRemark == null)
                            {
                                if (mc.TaoCanRemarkTemp == "" || mc.TaoCanRemarkTemp == null)
                                {
                                    if (spBeiZhu != null)
                                    {
                                        spBeiZhu.Visibility = Visibility.Collapsed;
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            if (spBeiZhu != null)
            {
                spBeiZhu.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 人数按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMember_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Switches to the diner-count panel with the current count filled in. OK and
                // cancel act on this panel until gdOneVisibleVoid switches back.
                gdMemberEdit.Visibility = Visibility.Visible;
                gdOne.Visibility = Visibility.Hidden;
                txtMember.Text = lblMemberNo.Content.ToString().Trim();
                txtMember.Focus();
            }
            catch (Exception)
            {
            }
        }

        
        /// <summary>
        /// While the box lacks focus, a click is marked handled and only focuses the box. The click
        /// therefore does not move the caret, the SelectAll from GotFocus survives, and typing
        /// replaces the whole value.
        /// </summary>
        private void txtMember_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            TextBox t = sender as TextBox;
            t.Focus();
        }


        private void txtMember_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            t.SelectAll();
            // Unhooked while the box has focus so later clicks place the caret normally; LostFocus
            // hooks it back.
            t.PreviewMouseDown -= txtMember_PreviewMouseDown;
        }

        private void txtMember_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            t.PreviewMouseDown += txtMember_PreviewMouseDown;
        }

        /// <summary>
        /// Edits txtMember from the on-screen keypad. An event with an empty Num is ignored for
        /// every key type, Delete and DeleteAll included.
        /// </summary>
        private void Calculator1_NumClick(object sender, CalculatorArgs e)
        {
            string num = e.Num;
            if (string.IsNullOrEmpty(num))
            {
                return;
            }
            int currentIndex;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    currentIndex = txtMember.SelectionStart;
                    // Number and point keys replace the selection, or insert at the caret, with
                    // Num and move the caret past it: two places for "00", one otherwise. Example:
                    // text "12", caret 1 and Num "5" give "152" with the caret at 2.
                    txtMember.Text = txtMember.Text.Substring(0, currentIndex) + num + txtMember.Text.Substring(currentIndex + txtMember.SelectedText.Length);
                    if (num == "00")
                    {
                        currentIndex = currentIndex + 2;
                    }
                    else
                    {
                        currentIndex = currentIndex + 1;
                    }
                    txtMember.Focus();
                    txtMember.Select(currentIndex, 0);
                    break;
                case CalculatorKeyType.Delete:
                    currentIndex = txtMember.SelectionStart;
                    // Delete removes the selection if there is one, otherwise the single character
                    // before the caret. At position 0 with nothing selected it does nothing.
                    // Example: "152", caret 2 and no selection give delIndex 1, text "12" and
                    // caret 1.
                    int delIndex = txtMember.SelectedText.Length > 0 ? currentIndex : currentIndex - 1;
                    if (currentIndex != 0 || txtMember.SelectedText.Length > 0)
                    {
                        txtMember.Text = txtMember.Text.Substring(0, delIndex) + txtMember.Text.Substring(currentIndex + txtMember.SelectedText.Length);
                        txtMember.Focus();
                        txtMember.Select(delIndex, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    txtMember.Clear();
                    break;
                default:
                    break;
            }
        }

        private void TxtMember_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox t = sender as TextBox;
            // Touch focuses the box, and GotFocus then selects all of its text.
            t.Focus();
        }

        
    }
}
