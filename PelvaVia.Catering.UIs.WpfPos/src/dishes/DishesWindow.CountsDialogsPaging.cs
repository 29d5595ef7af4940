/*
 * Keeps the pending order of the dish window in step when toppings are scaled, a dish's count is
 * raised or a special-offer line is added again. It also opens the modal dialogs for editing,
 * practices, renaming and package details, and pages the dish grid. Dialog results come back
 * through the shared fields DPracticeTmpList and toppingsChoiceList, which the OnSuccessed
 * handlers set before ShowDialog returns. Count and gift logic reads setRequestsClass (the rules,
 * the first table's ordered dishes and the dish list) and the pending lines in gdOrder. Paging
 * keeps the current page in dishesCurentPage, clamps it in Binding, and reloads the grid with the
 * current category filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow{

        #region 加载小料列表信息
        /// <summary>
        /// 加载列表
        /// </summary>
        private static void SetspToppings(MenuClass mc,System.Windows.Controls.TextBox tb,StackPanel spToppings,double plusCount = 1)
        {
            // The panel is rebuilt from scratch on every call, so calling it again shows the list
            // once rather than adding a second copy.
            spToppings.Children.Clear();
            //小料列表显示
            int checkFlag = 0, checkFlag1 = 0;
            foreach (Toppings ToppingsTmp in mc.toppingsList)
            {
                if (ToppingsTmp.tpid != checkFlag)
                {
                    // Counts every entry with this tpid in the whole list, not just the current
                    // run.
                    double matching = mc.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                    //当份数大于1的时候，小料数量需要调整为数量的倍率
                    matching = Math.Round(matching + matching / double.Parse(tb.Text) * plusCount, 2);
                    // One control per group carries the scaled quantity for display; the list
                    // entries themselves are changed in the loops below.
                    ToppingDetailControl itemClass = new ToppingDetailControl(0, ToppingsTmp, mc, matching);
                    spToppings.Children.Add(itemClass);
                    checkFlag = ToppingsTmp.tpid;
                }
            }
            //小料列表数据添加
            List<Toppings> tlistTmp = new List<Toppings>();
            // A snapshot of the list, so that the second loop reads only the original entries
            // while copies are appended to mc.toppingsList.
            for (int i = 0; i < mc.toppingsList.Count; i++)
            {
                tlistTmp.Add(mc.toppingsList[i]);
            }

            for (int i = 0; i < tlistTmp.Count; i++)
            {
                if (tlistTmp[i].tpid != checkFlag1)
                {
                    // Per-portion count times plusCount, rounded to 2 places. For example, 3
                    // entries with the box showing 2 and plusCount 1 give 1.5.
                    double CorslistTmpcount = Math.Round(tlistTmp.Where(t => t.tpid == tlistTmp[i].tpid).ToList().Count / double.Parse(tb.Text) * plusCount, 2);
                    if (CorslistTmpcount > 1)
                    {
                        // The loop runs while j is below a fractional value, so it appends the
                        // rounded-up count. With 1.5 it runs for j = 0 and 1, giving 2 copies.
                        for (int j = 0; j < CorslistTmpcount; j++)
                        {
                            mc.toppingsList.Add(tlistTmp[i]);
                        }
                    }
                    else
                    {
                        // A ratio of 1 or less, such as 0.5, still appends exactly one copy.
                        mc.toppingsList.Add(tlistTmp[i]);
                    }
                    checkFlag1 = tlistTmp[i].tpid;
                }
            }
            // The appended copies sit at the end, so the list is sorted again by order and then
            // tpno to keep each topping's entries together.
            mc.toppingsList = mc.toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
        }
        #endregion

        #region 增加厨显数量
        /// <summary>
        /// 增加厨显数量
        /// </summary>
        private void orderEditCountTxtbJia(ref double AlreadyOrdersTmpCount,ref double OrderEditTmpCount, OrderEdit o, MenuClass mc, TextBox tb, double countTmp = 1)
        {
            // The text box holds the shown count and is the source for mc.count. double.Parse
            // throws if the text is not a number.
            tb.Text = (double.Parse(tb.Text) + countTmp).ToString();
            mc.count = double.Parse(tb.Text);
            double Countli = 0;
            // Only the first gift rule for this dish is used. Without one, the method only raises
            // the count and leaves both ref values as they were.
            BeneFitClass benefitListTmp = setRequestsClass.benefitList.Where(oo => oo.dishesId == mc.dishesId).FirstOrDefault();
            if (benefitListTmp != null)
            {
                // The ref values are reset here and handed back to the caller as the paid counts
                // already ordered and pending.
                AlreadyOrdersTmpCount = 0;
                double AlreadyOrdersTmpCount1 = 0;
                OrderEditTmpCount = 0;
                // Paid, undiscounted, non-special, non-meal-mark lines of this dish already
                // ordered at the current table.
                List<getMenuByTableMenuListItem> or = setRequestsClass.tableInfoList[0].orderDishesList.Where(ooo => ooo.dishesid == mc.dishesId && ooo.freeflag == 0 && ooo.discountflag == 0 && ooo.discount == 100.0 && ooo.specialOffer == 0 && ooo.ismealmark == 0 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(ooo.packageitemid, ooo.spellfooddetailedid) && ooo.sourcetableno == deskClass.strTableNo).ToList();
                // Free gift lines already granted at this table for this dish, whose count is used
                // to take back the paid units they cover.
                List<getMenuByTableMenuListItem> or1 = setRequestsClass.tableInfoList[0].orderDishesList.Where(oooo => oooo.dishesid == benefitListTmp.benefitdishesid && oooo.byDishesId == mc.dishesId && oooo.freeflag == 1 && oooo.discountflag == 0 && oooo.discount == 100.0 && oooo.specialOffer == 0 && oooo.ismealmark == 0 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(oooo.packageitemid, oooo.spellfooddetailedid) && oooo.sourcetableno == deskClass.strTableNo).ToList();
                if (or != null)
                {
                    foreach (getMenuByTableMenuListItem oor in or)
                    {
                        AlreadyOrdersTmpCount = AlreadyOrdersTmpCount + oor.count;
                    }
                }
                if (or1 != null)
                {
                    foreach (getMenuByTableMenuListItem oor1 in or1)
                    {
                        AlreadyOrdersTmpCount1 = AlreadyOrdersTmpCount1 + oor1.count;
                    }
                }
                // Adds up the pending paid lines of this dish in gdOrder, including the count just
                // raised.
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    OrderEdit oe=gdOrder.Children[i] as OrderEdit;
                    if (oe.menuclass.dishesId == mc.dishesId && oe.menuclass.freeflag == 0 && oe.menuclass.specialOffer == 0 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(oe.menuclass.packageitemid, oe.menuclass.spellfooddetailedid) && oe.menuclass.packageZfFlag == 0 && oe.menuclass.mealmarkflag == 0)
                    {
                        OrderEditTmpCount = OrderEditTmpCount + oe.menuclass.count;
                    }
                }
                // For example, with a rule count of 3, 4 ordered, 2 pending and 1 gift granted,
                // the result is 4 + 2 - 1*3 = 3, which earns one more gift.
                Countli = AlreadyOrdersTmpCount + OrderEditTmpCount - AlreadyOrdersTmpCount1 * benefitListTmp.count;//计算优惠菜品
                if (Countli >= benefitListTmp.count)
                {
                    // The number of gifts earned: floor(3/3) = 1 in the example above; 5 would
                    // also give 1.
                    double dishesCountli = Math.Floor(Countli / benefitListTmp.count);
                    bool trueorfalse = true;
                    if (dishesCountli >= 1)
                    {
                        // Looks in the grid holding o for a pending free line tied to this dish,
                        // to update that line rather than add another one.
                        Grid grdTmp = o.Parent as Grid;
                        for (int i = 0; i < grdTmp.Children.Count; i++)
                        {
                            OrderEdit oe = grdTmp.Children[i] as OrderEdit;
                            // A pending gift line that already has the right count means nothing
                            // needs to be added.
                            if (oe.menuclass.freeflag == 1 && oe.menuclass.byDishesId == mc.dishesId && oe.menuclass.count == dishesCountli)
                            {
                                trueorfalse = false;
                                break;
                            }
                            if (oe.menuclass.freeflag == 1 && oe.menuclass.byDishesId == mc.dishesId && oe.menuclass.count != dishesCountli)
                            {
                                // A gift line with a remark or toppings is left unchanged. Its
                                // count is taken off the number still to be granted, and the scan
                                // goes on.
                                if (oe.menuclass.remark != "" || oe.menuclass.remarkTemp != "" || oe.menuclass.toppingsList.Count > 0)//存在备注的菜品
                                {
                                    dishesCountli = dishesCountli - oe.menuclass.count;//新的菜品数量，要减去菜品备注的菜品数量
                                }
                                else
                                {
                                    ((oe.FindName("txtbEcou")as TextBox)).Text = dishesCountli.ToString();
                                    // A plain gift line is resized in place, both in its text box
                                    // and in its model, so no new line is added.
                                    oe.menuclass.count = dishesCountli;
                                    trueorfalse = false;
                                }
                            }
                        }
                    }
                    // Only when no existing line took the gift count is a new gift line added.
                    if (trueorfalse)
                    {
                        bool fls = false;
                        Dishes dsTmp = setRequestsClass.dihsesListKd.Where(oo => oo.dishesid == benefitListTmp.benefitdishesid).FirstOrDefault();
                        // The gift dish must be in the dish list, and MutexReminder must return 0
                        // for this dish, before dishesTurnDishesClassGrdOrderAdd adds the line
                        // with the rule's benefitvalue.
                        if (dsTmp != null && MutexReminder(mc.dishesId, mc.dishesname, mc.dnId, 3) == 0)
                        {
                            dishesTurnDishesClassGrdOrderAdd(fls, benefitListTmp, dsTmp, benefitListTmp.benefitvalue, 1, "");
                        }
                    }
                }
            }
        }
        #endregion

        #region 特价菜订单显示方法
        /// <summary>
        /// 特价菜
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="DishesCounti"></param>
        private void specialofferAdd(MenuClass mc, double DishesCounti)
        {
            // The shared fields menuc, DishesCon and dishesClass are replaced with fresh objects,
            // so no state from an earlier dish carries over.
            check = true;
            bool packFlag = false;
            menuc = new MenuClass();
            DishesCon = new DishesControl();
            dishesClass = new DishesClass();
            Dishes d = setRequestsClass.dihsesListKd.Where(oo => oo.dishesid == mc.dishesId).FirstOrDefault();
            if (d != null)
            {
                // The line is rebuilt from the catalogue dish. Its prices are narrowed to the
                // entries of mc's unit, and its package, remark, send time and gift fields are
                // cleared so it is added as a plain item.
                dishesClass = dishesApiClass.MenuClassToDishesClass(mc);
                dishesClass.dishesdns = d.dishesPrices.Where(po => po.dnid == mc.dnId).ToList();
                // Any nonzero dishesPackFlag counts as packed.
                if (dishesClass.dishesPackFlag == 0)
                {
                    packFlag = false;
                }else{
                    packFlag = true;
                }
                dishesClass.packagedetailedid = "";
                dishesClass.packageCount = 1;
                dishesClass.sendtime = "";
                dishesClass.remark = "";
                dishesClass.remarkTemp = "";
                dishesClass.TaoCanRemark = "";
                dishesClass.TaoCanRemarkTemp = "";
                dishesClass.detailStatus = 0;
                dishesClass.freeflag = 0;
                dishesClass.byDishesId = 0;
                dishesClass.byDishesNo = "";
                DishesCon.dishesclass = dishesClass;
            }
            d = null;
            // Adds DishesCounti of the dish, with mc's toppings passed through
            // ToppingBLL.setListToppings together with mc.count. If the dish was not in the list,
            // the fresh DishesControl's dishesclass is passed instead.
            grdOrderAdd(DishesCon.dishesclass, DishesCounti, 0.0, menuc, packFlag, true, ToppingBLL.setListToppings(mc.toppingsList, mc.count, 1.0), 0);//原菜
        }
        #endregion

        #region 编辑菜品
        /// <summary>
        /// 弹出修改菜品信息
        /// </summary>
        /// <param name="mc"></param>
        /// <returns></returns>
        private bool gdorderEdit(MenuClass mc, List<MenuClass> gdOrderlist, string editMode = "0", int taoCanLinShiCai = 0, MenuClass mmc = null)
        {
            try
            {
                CloseKeyboards();//关闭键盘
                // lblFtNo.Tag must be set; if it is null, ToString throws and the method logs the
                // error and returns false.
                DishesEditor editor = new DishesEditor(lblFtNo.Tag.ToString(), mc, gdOrderlist, dishesClass, editMode, taoCanLinShiCai);//editMode代表点的增加按钮，taoCanLinShiCai=1代表套餐里面的临时菜
                editor.Owner = this;
                editor.ShowInTaskbar = false;
                editor.Background.Opacity = 0.7;
                // Runs before ShowDialog returns, so callers can read DPracticeTmpList and
                // toppingsChoiceList as soon as the method reports true.
                editor.OnSuccessed += (List<disheprice> PracticeTmpList, List<Toppings> toppingsList) =>// 订阅操作成功的消息
                {
                    DPracticeTmpList = new List<disheprice>();//口味
                    DPracticeTmpList = PracticeTmpList;
                    toppingsChoiceList = new List<Toppings>();//小料
                    if (mmc == null)
                    {
                        // A dish outside a package keeps its chosen toppings without scaling.
                        toppingsChoiceList = DishesMethodClass.setToppingListTmp(toppingsList);
                    }
                    else
                    {
                        //正餐菜品所属明细数量 = 正餐菜品数量 * 套餐份数 * 临时菜数量
                        toppingsChoiceList = ToppingBLL.setListToppings(DishesMethodClass.setToppingListTmp(toppingsList), 1, mc.count * mmc.count);
                    }
                };
                bool? result = editor.ShowDialog();
                // Casting a null dialog result throws, which is caught below, so any failure comes
                // back as false.
                return (bool)result;
            }
            catch (Exception ex)
            {
                // Source, inner exception, message and stack trace go into one log line.
                string logMessage = "gdorderEdit出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
                return false;
            }
        }
        #endregion

        #region 菜品做法
        /// <summary>
        /// 弹出菜品做法
        /// </summary>
        /// <param name="dishescontrolCls"></param>
        /// <returns></returns>
        private bool OpenDishesUnitPractices(DishesClass dishescontrolCls)
        {
            try
            {
                //根据口味获取接口
                CloseKeyboards();//关闭键盘
                // The practice dialog only hands back a practice list; toppings are not touched
                // here.
                DishesUnitPracticeWindow duw = new DishesUnitPracticeWindow(dishescontrolCls, 0, null);
                duw.Owner = this;
                duw.ShowInTaskbar = false;
                duw.Background.Opacity = 0.7;
                duw.OnSuccessed += (List<disheprice> PracticeTmpList) => { //订阅操作成功的消息
                    DPracticeTmpList = new List<disheprice>();//口味
                    DPracticeTmpList = PracticeTmpList;
                };
                bool? result = duw.ShowDialog();
                return (bool)result;
            }
            catch (Exception ex)
            {
                string logMessage = "OpenDishesUnitPractices出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
                return false;
            }
        }
        #endregion

        #region 弹出菜品更名窗口
        /// <summary>
        /// 弹出菜品更名窗口
        /// </summary>
        /// <param name="dishescontrolCls"></param>
        /// <returns></returns>
        private bool DishesChangName(DishesClass dishescontrolCls, double DishesCounti = 1, int showRemark = 0)
        {
            try
            {
                CloseKeyboards();//关闭键盘
                // No result handler is attached, so the caller learns only whether the dialog was
                // confirmed.
                DishesChangNameEditor duw = new DishesChangNameEditor(dishescontrolCls, DishesCounti, showRemark, 0);
                duw.Owner = this;
                duw.ShowInTaskbar = false;
                duw.Background.Opacity = 0.7;
                bool? result = duw.ShowDialog();
                return (bool)result;
            }
            catch (Exception ex)
            {
                string logMessage = "DishesChangName出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
                return false;
            }
        }
        #endregion

        #region 弹出套餐选择窗体
        /// <summary>
        /// 弹出选择套餐
        /// </summary>
        /// <param name="dishescontrolCls"></param>
        /// <returns></returns>
        private bool OpenDishesPackageDetail(DishesClass dishescontrolCls, int BzFlag, int isAdd, double packageCounts, int sellflag, int editName = 0)
        {
            try
            {
                CloseKeyboards();//关闭键盘
                // Returns false before anything is built when no dish is given.
                if (dishescontrolCls == null)
                {
                    return false;
                }
                int canShow = 0;
                DishesPackDetailsWindow duw = new DishesPackDetailsWindow(dishescontrolCls, deskClass.strTableNo, BzFlag, gdAlreadyOrder, gdOrder, 0, out canShow, packageCounts, isAdd, sellflag, true, 1, editName);
                // The window reports through canShow whether it can be shown. The dialog opens
                // only when the value is 1.
                if (canShow == 1)
                {
                    duw.Owner = this;
                    duw.ShowInTaskbar = false;
                    return (bool)duw.ShowDialog();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                string logMessage = "OpenDishesPackageDetail出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
                return false;
            }
        }
        #endregion

        #region 按界面编码绑定菜品列表(原本的设计是二级区代码绑定一级区代码)
        /// <summary>
        /// 按页码绑定菜品列表
        /// </summary>
        /// <param name="currentPage">页码</param>
        public void Binding(int currentPage)
        {
            try
            {
                //判空
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                // The upper clamp runs last, so if dishesPages is 0 the page ends up as 0 even
                // after being raised to 1. With 5 pages, a request for 6 becomes 5 and a request
                // for 0 becomes 1.
                if (currentPage >= dishesPages)
                {
                    currentPage = dishesPages;
                }
                dishesCurentPage = currentPage;
                // The grid is reloaded with the current two-level category, class type and
                // one-level category, so paging keeps the active filter.
                LoadGridDishes(setRequestsClass.dihsesListKd, setRequestsClass.colnumber, setRequestsClass.dishesPageSize, dishesCurentPage, currentTwoLevelCategory, currentClassType, currentOnoLevelCategory);
            }
            catch (Exception ex)
            {
                string logMessage = "Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
            }
        }
        #endregion

        #region 界面向左滚动
        private void left_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            //禁止冒泡，代表点击的是Image，而不是父容器grdOrder
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Shows the pressed image until left_MouseUp puts the normal one back.
                left.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderup-on.png", UriKind.Relative));
                this.WriteLog("left按下事件");
                if (setRequestsClass.dihsesListKd.Count > 0)
                {
                    // Binding clamps the page, so pressing on page 1 just reloads page 1.
                    Binding(dishesCurentPage - 1);
                }
            }
            catch (Exception ex)
            {
                string logMessage = "left_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
            }
        }

        private void left_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            //禁止冒泡，代表点击的是Image，而不是父容器grdOrder
            if (e != null)
            {
                e.Handled = true;
            }
            left.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderup.png", UriKind.Relative));
        }
        #endregion

        #region 界面向右滚动
        private void right_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            //禁止冒泡，代表点击的是Image，而不是父容器grdOrder
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                right.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderdown-on.png", UriKind.Relative));
                this.WriteLog("right按下事件");
                if (setRequestsClass.dihsesListKd.Count > 0)
                {
                    // On the last page Binding clamps the request back, so the same page is
                    // reloaded.
                    Binding(dishesCurentPage + 1);
                }
            }
            catch (Exception ex)
            {
                string logMessage = "right_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
            }
        }
        private void right_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            //禁止冒泡，代表点击的是Image，而不是父容器grdOrder
            if (e != null)
            {
                e.Handled = true;
            }
            right.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderdown.png", UriKind.Relative));
        }
        #endregion

        #region 退出界面
        private void returnBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //禁止冒泡，代表点击的是Image，而不是父容器grdOrder
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.WriteLog("returnBtn按下事件");
                // The null check on e lets Auto60sReturnBtn call this handler with null arguments.
                QuickBack();
            }
            catch (Exception ex)
            {
                string logMessage = "returnBtn_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace;
                this.WriteLog(logMessage);
            }
        }

        /// <summary>
        /// 60秒自动返回
        /// </summary>
        public void Auto60sReturnBtn()
        {
            try
            {
                // Pending lines and the count/total label are cleared before leaving, so nothing
                // unsent carries over.
                gdOrder.Children.Clear();
                lblCpCou.Content = "0 / 0.00";
                returnBtn_Click(null, null);//退出来停止计时
            }
            catch (Exception ex)
            {
                this.WriteLog("Auto60sReturnBtn出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        private void Auto60sTimerStop()
        {
            try
            {
                // Exceptions are swallowed without being logged, unlike the other handlers in this
                // class.
                CanPanOrderDishesStop();
            }
            catch (Exception)
            {

            }
        }
    }
}
