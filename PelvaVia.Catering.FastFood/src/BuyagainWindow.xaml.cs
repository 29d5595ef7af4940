/*
 * Shows a dialog where the cashier picks dishes for a buy-again offer, up to
 * BuyAgainShowCls.maxCount portions in total. The constructor fills WPDiscountList with one
 * buyPreferencesControl per candidate dish. Each control's border, minus and plus elements are
 * wired to handlers that change dishe.count directly on the shared BuyAgainShow objects. When a
 * dish goes from zero to one portion, a topping picker may open, and setToppingVoid copies the
 * picker's choices onto the dish. After each change the minus and plus colours are recomputed from
 * the total, and OK or Cancel hands the same objects back through OnSuccessed.
 */
#region 命名空间
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BuyAgainModel;
using PelvaVia.Catering.UIs.PublicForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ToastControlsClass = PelvaVia.Catering.WpfControls.ToastControlsClass;
using Returns = PelvaVia.Catering.Models.Returns;
#endregion
namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// BuyagainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BuyagainWindow : Window
    {
        #region ============成员============

        /// <summary>
        /// 外层传递进来的显示的数据
        /// </summary>
        private BuyAgainBean isBuyBuyAgainBeanCls;
        /// <summary>
        /// 外层传递进来的显示的数据
        /// </summary>
        private BuyAgainShow BuyAgainShowCls;
        /// <summary>
        ///  二级菜单
        /// </summary>
        private List<reportcategory> dishSecendList = new List<reportcategory>();
        /// <summary>
        /// 整单等叫(整单多少份)
        /// </summary>
        private int DengJiaoFlag = 0;
        #region  确定回传时的外部传输用的

        /// <summary>
        /// 成功加入点击事件
        /// </summary>
        /// <param name="isBuyBuyAgainBean">是否是整单买赠模式</param>
        /// <param name="BuyAgainShow">买赠菜品</param>
        public delegate void OnSuccessHandler(BuyAgainBean isBuyBuyAgainBean, BuyAgainShow BuyAgainShow);
        /// <summary>
        /// 成功加入点击事件
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        #endregion
        #region 颜色对应关系
        /// <summary>
        /// Grey background marks a minus or plus button whose action is not available under the
        /// current total; see BuyagainTxtbBackgroundVoid.
        /// </summary>
        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        /// <summary>
        /// Green background marks a minus or plus button that can be used under the current total.
        /// </summary>
        private Brush brush20ae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#20ae92"));
        #endregion

        #region 菜品 备注  做法 规格 数据源
        /// <summary>
        /// 二级分类
        /// </summary>
        private List<reportcategory> reportCategoryLists_V2 = new List<reportcategory>();
        /// <summary>
        /// 备注集合
        /// </summary>
        private List<dictionary> RemarkList = new List<dictionary>();
        /// <summary>
        /// 备注分类
        /// </summary>
        private List<dictionaryTypeClass> remarkTypeList = new List<dictionaryTypeClass>();
        /// <summary>
        /// 制作方法
        /// </summary>
        private List<practiceCategoryClass> getPracticeCategory = new List<practiceCategoryClass>();
        #endregion

        #region 菜品子商品组出来做的数据源

        /// <summary>
        /// 菜品选择自身的components
        /// </summary>
        private List<MenuDishesPrice> unitChoiceList = new List<MenuDishesPrice>();
        /// <summary>
        /// 备注的components
        /// </summary>
        private List<Remarks> remaksChoiceList = new List<Remarks>();
        /// <summary>
        /// The chosen remarks' names joined by '；', written to the selected dish's remark.
        /// </summary>
        private string remarkChoice = "";
        /// <summary>
        /// 加料的components
        /// </summary>
        private List<Toppings> toppingsChoiceList = new List<Toppings>();
        #endregion

        #endregion
        #region ============方法============
        /// <summary>
        /// 构造函数
        /// </summary>
        public BuyagainWindow(BuyAgainBean isBuyBuyAgainBean, BuyAgainShow getBuyAgainShow, List<reportcategory> reportcategoryLists_V2, List<dictionary> RemarkListTmp, List<dictionaryTypeClass> remarkTypeListTmp, List<practiceCategoryClass> getPracticeCategoryTmp)
        {
            InitializeComponent();
            // The lists and dictionaries are kept by reference and passed to the topping picker
            // each time it opens; the BuyAgainShow is edited in place and returned through
            // OnSuccessed.
            this.isBuyBuyAgainBeanCls = isBuyBuyAgainBean;
            this.BuyAgainShowCls = getBuyAgainShow;
            this.reportCategoryLists_V2 = reportcategoryLists_V2;
            this.getPracticeCategory = getPracticeCategoryTmp;
            this.RemarkList = RemarkListTmp;
            this.remarkTypeList = remarkTypeListTmp;
            // The title is three runs bound through titleName's DataContext: a localized lead-in,
            // the maximum number of discounted portions, and a localized tail.
            MsgRunNodeModel _titleMsgCls = new MsgRunNodeModel();
            _titleMsgCls.Str1 = Application.Current.TryFindResource("str_Youhave").ToString();
            _titleMsgCls.Str2 = BuyAgainShowCls.maxCount.ToString();
            _titleMsgCls.Str3 = Application.Current.TryFindResource("str_Sharediscountopportunity").ToString();
            this.titleName.DataContext = _titleMsgCls;
            // The list is built once here; later actions only change counts and colours of these
            // existing controls.
            DiscountListAdd(BuyAgainShowCls);
        }
        /// <summary>
        /// 左侧列表，加载
        /// </summary>
        /// <param name="inBuyAgainShow"></param>
        private void DiscountListAdd(BuyAgainShow inBuyAgainShow)
        {
            foreach (var item in inBuyAgainShow.selectDishes)
            {
                // Each control gets the dish and maxCount; the named elements below are looked up
                // in the control's own name scope, and an element that is not found is left
                // without a handler.
                FastFoodControl.buyPreferencesControl _temp = new FastFoodControl.buyPreferencesControl(item, inBuyAgainShow.maxCount);
                var _border = _temp.FindName("border") as Border;
                if (_border != null)
                {
                    // Mouse and touch input go to the same handler, which takes RoutedEventArgs so
                    // both event types can be attached.
                    _border.MouseLeftButtonDown += OrderBoder_MouseLeftButtonUp;
                    _border.TouchDown += OrderBoder_MouseLeftButtonUp;
                }
                var _txtbJian = _temp.FindName("txtbJian") as TextBlock;
                if (_txtbJian != null)
                {
                    _txtbJian.MouseLeftButtonDown += OrderEditTxtbJian_MouseLeftButtonUp;
                    _txtbJian.TouchDown += OrderEditTxtbJian_MouseLeftButtonUp;
                }
                var _txtbJia = _temp.FindName("txtbJia") as TextBlock;
                if (_txtbJia != null)
                {
                    _txtbJia.MouseLeftButtonDown += OrderEditTxtbJia_MouseLeftButtonUp;
                    _txtbJia.TouchDown += OrderEditTxtbJia_MouseLeftButtonUp;
                }
                _temp.Margin = new Thickness(5);
                this.WPDiscountList.Children.Add(_temp);
            }
        }

        /// <summary>
        /// Toggles a dish between not chosen and one portion when its border is pressed: any
        /// positive count, even several portions, drops straight to zero, while zero becomes one
        /// only if the total has room.
        /// </summary>
        private void OrderBoder_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                // Picker outputs are cleared first because the picker callback appends remark
                // names to remarkChoice, which would otherwise carry over the previous dish's
                // remarks.
                ToppingRelevantClear();
                // Relies on the border sitting in a StackPanel that is the control's direct
                // content; BuyAgainDishesCls is the shared object, so changing its count changes
                // BuyAgainShowCls.
                FastFoodControl.buyPreferencesControl _temp = (((sender as Border).Parent as StackPanel).Parent as FastFoodControl.buyPreferencesControl);
                if (_temp.BuyAgainDishesCls.dishe.guqingflag == -2)   //如果是估清菜品，那么就返回
                {
                    return;
                }
                if (_temp.BuyAgainDishesCls.dishe.count > 0)
                {
                    _temp.BuyAgainDishesCls.dishe.count = 0;
                }
                else  //数量为0的时候
                {
                    // The sum helper returns the total plus one, so this passes only while the
                    // total is below maxCount: with maxCount 3 and two portions chosen it returns
                    // 3 and a portion is added; with three chosen it returns 4 and nothing
                    // changes.
                    if (foreachWPDiscountListSumCount() <= BuyAgainShowCls.maxCount)
                    {
                        _temp.BuyAgainDishesCls.dishe.count = 1;
                        setToppingVoid(_temp);
                    }
                }
                // The control's displayed count is refreshed before the colours are recalculated
                // from the new total.
                _temp.settxtbEcou();
                BuyagainTxtbBackgroundVoid();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the topping picker for a dish that was just selected. If the picker is confirmed,
        /// or the dish has no topping group, the toppings collected in toppingsChoiceList and the
        /// remarks joined in remarkChoice are copied onto the dish.
        /// </summary>
        private void setToppingVoid(FastFoodControl.buyPreferencesControl o)
        {
            // If the picker is cancelled, the count set by the caller stays at one and the dish
            // keeps the toppings and remark it already had.
            bool dishesPackageDetailToppingbool = false;
            if (OpenTopPingGroupsWindow(o.BuyAgainDishesCls.dishe.count, o.BuyAgainDishesCls.dishe, out dishesPackageDetailToppingbool))
            {
                o.BuyAgainDishesCls.dishe.dishesPackageDetailToppingbool = dishesPackageDetailToppingbool;
                o.BuyAgainDishesCls.dishe.toppingsList = DishesMethodClass.setToppingListTmp(toppingsChoiceList);
                o.BuyAgainDishesCls.dishe.remark = remarkChoice;
                // When the offer also covers added ingredients, every topping gets the dish's
                // buyAgainValue as its discount and is marked as a buy-again item instead of a
                // single-item discount.
                if (o.BuyAgainDishesCls.isingredientsgive == 1)
                {
                    foreach (var item in o.BuyAgainDishesCls.dishe.toppingsList)
                    {
                        item.discount = o.BuyAgainDishesCls.buyAgainValue;
                        item.dandiscountflag = 0; //单打折标志
                        item.isbuyagainflag = 1;  //是否是买赠菜标志
                    }
                }
            }
        }

        /// <summary>
        /// Adds one portion only while the total is below maxCount, using the same plus-one sum as
        /// the border handler.
        /// </summary>
        private void OrderEditTxtbJia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            if (foreachWPDiscountListSumCount() <= BuyAgainShowCls.maxCount)
            {

                OrderEditTxtJiaOrJianVoid(sender, true);
            }

        }
        /// <summary>
        /// Recolours the buttons of every dish not flagged -2 from the real total, which is the
        /// helper result minus one. At maxCount every plus is grey; between zero and maxCount every
        /// plus is green; at zero every plus is green and every minus grey. In the first two cases
        /// minus is green only for dishes with a positive count.
        /// </summary>
        private void BuyagainTxtbBackgroundVoid()
        {
            // Example: with maxCount 3 and counts 2 and 1 the helper returns 4, so the total 3
            // equals maxCount and no plus button stays green.
            if (foreachWPDiscountListSumCount() - 1 == BuyAgainShowCls.maxCount)  //总和还等于个数的时候，那么就全部设置为不能增加的颜色
            {
                foreach (FastFoodControl.buyPreferencesControl item in WPDiscountList.Children)
                {
                    if (item != null)
                    {
                        if (item.BuyAgainDishesCls.dishe.guqingflag != -2)   //如果不是估清菜品，那么就执行
                        {
                            if (item.BuyAgainDishesCls.dishe.count > 0)
                            {
                                var txtbJian = item.FindName("txtbJian") as TextBlock;
                                if (txtbJian != null)
                                {
                                    txtbJian.Background = brush20ae92;
                                }
                            }
                            else
                            {
                                var txtbJian = item.FindName("txtbJian") as TextBlock;
                                if (txtbJian != null)
                                {
                                    txtbJian.Background = brush999999;
                                }
                            }
                            var txtbJia = item.FindName("txtbJia") as TextBlock;
                            if (txtbJia != null)
                            {
                                txtbJia.Background = brush999999;
                            }
                        }
                    }
                }
            }
            else if (foreachWPDiscountListSumCount() - 1 > 0 && foreachWPDiscountListSumCount() - 1 < BuyAgainShowCls.maxCount)  //中间长度的时候，就全部都是可以增加
            {
                foreach (FastFoodControl.buyPreferencesControl item in WPDiscountList.Children)
                {
                    if (item != null)
                    {
                        if (item.BuyAgainDishesCls.dishe.guqingflag != -2)   //如果不是估清菜品，那么就执行
                        {
                            if (item.BuyAgainDishesCls.dishe.count > 0)
                            {
                                var txtbJian = item.FindName("txtbJian") as TextBlock;
                                if (txtbJian != null)
                                {
                                    txtbJian.Background = brush20ae92;
                                }
                            }
                            else
                            {
                                var txtbJian = item.FindName("txtbJian") as TextBlock;
                                if (txtbJian != null)
                                {
                                    txtbJian.Background = brush999999;
                                }
                            }
                            var txtbJia = item.FindName("txtbJia") as TextBlock;
                            if (txtbJia != null)
                            {
                                txtbJia.Background = brush20ae92;
                            }
                        }
                    }
                }
            }
            else if (foreachWPDiscountListSumCount() - 1 == 0)  //没有一个数的时候，那么就全是不可以
            {
                foreach (FastFoodControl.buyPreferencesControl item in WPDiscountList.Children)
                {
                    if (item != null)
                    {
                        if (item.BuyAgainDishesCls.dishe.guqingflag != -2)   //如果不是估清菜品，那么就执行
                        {
                            var txtbJian = item.FindName("txtbJian") as TextBlock;
                            if (txtbJian != null)
                            {
                                txtbJian.Background = brush999999;
                            }
                            var txtbJia = item.FindName("txtbJia") as TextBlock;
                            if (txtbJia != null)
                            {
                                txtbJia.Background = brush20ae92;
                            }
                        }
                    }
                }
            }
        }


        private void OrderEditTxtbJian_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            OrderEditTxtJiaOrJianVoid(sender, false);
        }
        /// <summary>
        /// Shared by plus and minus. The plus path was already checked against maxCount by its
        /// caller, and the minus path never takes a count below zero.
        /// </summary>
        private void OrderEditTxtJiaOrJianVoid(object sender, bool JiaTrueOrJianFalse)
        {
            ToppingRelevantClear();
            // The minus and plus text blocks sit two StackPanels deep inside the control, one
            // level further down than the border.
            FastFoodControl.buyPreferencesControl _temp = (((((sender as TextBlock).Parent as StackPanel).Parent as StackPanel).Parent as FastFoodControl.buyPreferencesControl) as FastFoodControl.buyPreferencesControl);
            if (_temp.BuyAgainDishesCls.dishe.guqingflag == -2)   //如果是估清菜品，那么就返回
            {
                return;
            }
            if (JiaTrueOrJianFalse == true)
            {
                _temp.BuyAgainDishesCls.dishe.count += 1;
                // Only the step from zero to one opens the topping picker; later additions keep
                // the toppings already on the dish.
                if (_temp.BuyAgainDishesCls.dishe.count == 1)   //为1的时候，代表着刚刚从0变为1，那么所有的变量就都从新赋值
                {
                    setToppingVoid(_temp);
                }
            }
            else
            {
                // Decrementing to zero keeps the dish's toppings; they are reset only when minus
                // is pressed again while the count is already zero.
                if (_temp.BuyAgainDishesCls.dishe.count != 0)
                {
                    _temp.BuyAgainDishesCls.dishe.count -= 1;
                }
                else
                {
                    _temp.BuyAgainDishesCls.dishe.dishesPackageDetailToppingbool = false;
                    _temp.BuyAgainDishesCls.dishe.toppingsList = new List<Toppings>();
                }
            }
            _temp.settxtbEcou();
            BuyagainTxtbBackgroundVoid();
        }
        /// <summary>
        /// 计算右侧list里面所有的内容的和是多少
        /// </summary>
        private double foreachWPDiscountListSumCount()
        {
            double _temp = 1;
            foreach (FastFoodControl.buyPreferencesControl item in WPDiscountList.Children)
            {
                if (item != null)
                {
                    _temp += item.BuyAgainDishesCls.dishe.count;
                }
            }
            return _temp;
        }
        /// <summary>
        /// Scrolls the dish list up by one visible page; the down handler below scrolls down by one
        /// page.
        /// </summary>
        private void imgUp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.SVDiscount.PageUp();
        }

        private void imgDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.SVDiscount.PageDown();
        }


        /// <summary>
        /// 清空，与加料相关的输入与输出
        /// </summary>
        private void ToppingRelevantClear()
        {
            // New lists are created rather than cleared, so lists already assigned to a dish are
            // left untouched.
            unitChoiceList = new List<MenuDishesPrice>();
            remaksChoiceList = new List<Remarks>();
            remarkChoice = "";
            toppingsChoiceList = new List<Toppings>();
            DengJiaoFlag = 0;
        }




        /// <summary>
        /// 弹出加料窗口
        /// </summary>
        /// <param name="DishesCounti">菜品数量</param>
        /// <param name="DishesSenderCls">菜品信息</param>
        /// <param name="dishesPackageDetailToppingbool">带出的值，如果弹出了加料组，那么这个是true，反之，则是false</param>
        /// <returns></returns>
        private bool OpenTopPingGroupsWindow(double DishesCounti, MenuClass DishesSenderCls, out bool dishesPackageDetailToppingbool)
        {
            // The out flag becomes true only when the dish has a topping group and the picker is
            // shown, whether or not it is then confirmed; setToppingVoid reads it only on a true
            // return.
            dishesPackageDetailToppingbool = false;
            List<MenuDishesPrice> unitList = new List<MenuDishesPrice>();
            // The picker gets a one-entry unit list built from the dish's own price and commission
            // fields, with guqingflag set to -1.
            unitList.Add(new MenuDishesPrice
            {
                dnid = DishesSenderCls.dnId,
                dnname = DishesSenderCls.dnname,
                pricea = DishesSenderCls.pricea,
                dishesid = DishesSenderCls.dishesId,
                guqingflag = -1,
                price = DishesSenderCls.pricea,
                cookcommission = DishesSenderCls.chefPrice,
                deliverycommission = DishesSenderCls.deliveryPrice,
                limitnum = DishesSenderCls.limitnum,
                memberprice = DishesSenderCls.memberprice,
                ordercommission = DishesSenderCls.orderPrice,
                packing = DishesSenderCls.packing,
                radecost = DishesSenderCls.ratedcost,
                specialOffer = DishesSenderCls.specialOffer,
                takeawaycommission = DishesSenderCls.takeawayPrice,
                menuid = DishesSenderCls.menuid
            });


            // Second-level categories for the picker come from the full category list, the dish's
            // category id and its topping group ids.
            dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(reportCategoryLists_V2, DishesSenderCls.rcId, DishesSenderCls.tpids).ToList();

            #region 菜品里面有没有加料组，如果没有，那么久不弹出加料组

            // The picker opens only when the dish's topping ids name a topping group and the
            // count's text passes Patterns.IsInt; otherwise the code falls through to an empty
            // topping list.
            if (DishesMethodClass.getToppingBool(DishesSenderCls.tpids) && Patterns.IsInt(DishesCounti.ToString()))
            {
                dishesPackageDetailToppingbool = true; //加料组

                TopPingGroupsWindow dgTopPingGroupsWindow = new TopPingGroupsWindow(new List<Toppings>(), DishesMethodClass.getToppingList(DishesSenderCls.tpids), this.RemarkList, this.remarkTypeList, this.getPracticeCategory, 1, 0, dishSecendList, unitList, DishesSenderCls.orderPractices, DishesSenderCls.rcId, DishesSenderCls.dishesname, new MenuClass(), false);
                dgTopPingGroupsWindow.Owner = this;
                dgTopPingGroupsWindow.ShowInTaskbar = false;
                dgTopPingGroupsWindow.Background.Opacity = 0;
                //加料组
                dgTopPingGroupsWindow.OnSuccessed += DgTopPingGroupsWindow_OnSuccessed;
                // ShowDialog blocks until the picker closes, and its result decides whether
                // setToppingVoid copies the collected toppings and remark onto the dish.
                if ((bool)dgTopPingGroupsWindow.ShowDialog())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            #endregion

            #region 没有加料组，那么就赋值为空集合
            // Without a picker, true is still returned, so setToppingVoid writes an empty topping
            // list and the remark that was cleared beforehand.
            toppingsChoiceList = new List<Toppings>();
            return true;
            #endregion
        }

        /// <summary>
        /// 加料窗口确定后的回传
        /// </summary>
        private void DgTopPingGroupsWindow_OnSuccessed(List<MenuDishesPrice> unitList, List<disheprice> practiceList, List<Toppings> toppingsList, List<Remarks> remaksList, string remarkStrTmp, int dengJiaoTmpFlag)
        {
            // Stores the picker's toppings, remarks and flag in the shared fields. Remark names
            // are joined with a full-width '；', so remarks A and B give 'A；B'.
            toppingsChoiceList = DishesMethodClass.setToppingListTmp(toppingsList);
            remaksChoiceList = remaksList;
            DengJiaoFlag = dengJiaoTmpFlag;
            if (remaksChoiceList.Count > 0)
            {
                for (int i = 0; i < remaksChoiceList.Count; i++)
                {
                    if (remarkChoice == "")
                    {
                        remarkChoice += remaksChoiceList[i].dnname;
                    }
                    else
                    {
                        remarkChoice = remarkChoice + "；" + remaksChoiceList[i].dnname;
                    }
                }
            }
        }

        #endregion
        #region ============事件============
        #region 确定，取消
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Cancel zeroes every chosen count and still raises OnSuccessed, so the listener
            // receives the same objects with no portions selected.
            foreach (var item in BuyAgainShowCls.selectDishes)
            {
                if (item.dishe.count > 0)
                {
                    item.dishe.count = 0;
                }
            }
            OnSuccessed(isBuyBuyAgainBeanCls, BuyAgainShowCls);
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // OK needs at least one portion across all dishes; otherwise a toast appears and the
            // window stays open.
            bool anyDishCounted = false;
            foreach (var item in BuyAgainShowCls.selectDishes)
            {
                if (item.dishe.count > 0)
                {
                    anyDishCounted = true;
                    break;
                }
            }
            if (!anyDishCounted)
            {
                ToastControlsClass.makeText(SVDiscount, Application.Current.TryFindResource("str_Pleasechooseadish1").ToString()).show();
                return;
            }
            // The listener gets the edited objects before DialogResult true closes the dialog.
            OnSuccessed(isBuyBuyAgainBeanCls, BuyAgainShowCls);
            this.DialogResult = true;
            this.Close();

        }
        #endregion
        #endregion
    }
}
