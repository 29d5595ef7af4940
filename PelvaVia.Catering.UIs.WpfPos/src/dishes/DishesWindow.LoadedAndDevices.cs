/*
 * Runs the dish-ordering window's start-up and its device input. On load it builds a 7×4 grid of
 * dish tiles, places the category plugin panels and an optional scan-payment panel, and starts a
 * 200 ms timer when the desk's canpanFlag is 1. It also hooks udpmsg to the service window and,
 * when enabled, hooks the intelligence-device event. That event reads a dish number and a count
 * from fixed positions in each incoming string and does one of two things. Either it feeds each
 * dish through the normal tile-click path, or it places every new dish in one order. The checkData
 * list makes sure each string is handled only once. The rest covers the search keypad,
 * promotion-exclusion reminders and reading back the dishes already ordered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Media;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using Newtonsoft.Json;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Payment;
using PelvaVia.Catering.UIs.PublicForms;
using System.Windows.Automation;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.DishesWindow;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        #region 初始化
        /// <summary>
        /// 菜摆点菜记录关闭
        /// </summary>
        private void CanPanOrderDishesStop()
        {
            // Invoke runs synchronously on the UI thread, which owns the timer. Removing the Tick
            // handler means a later StartCanPanTimer, which adds one again, leaves a single
            // handler. Resetting IsCanpanRun to false lets udpmsg restart the timer.
            this.Dispatcher.Invoke(new Action(() =>
            {
                CanPanTimerTime.Stop();
                CanPanTimerTime.Tick -= CanPanTimerTime_Tick;
                CanPanOrderDishes = null;
                IsCanpanRun = false;
            }));
        }
       
        /// <summary>
        /// The steps run in a set order: function panel, then grid rows and columns, then queued
        /// tile creation, then categories, timer and event hooks. The tiles must have their rows
        /// and columns before they can be placed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadFunctionPanel();
            //动态生成的菜品控件Grid行数，其中7代表7行
            int rowDishesCtlCount = 7;
            //动态生成的菜品控件Grid列数，其中4代表4列
            int ColDishesCtlCount = 4;
            //添加行列
            for (int m = 0; m < rowDishesCtlCount; m++)
            {
                // 7 rows × 4 columns gives 28 tile slots.
                this.grdDishes.RowDefinitions.Add(new RowDefinition());
            }
            for (int n = 0; n < ColDishesCtlCount; n++)
            {
                this.grdDishes.ColumnDefinitions.Add(new ColumnDefinition());
            }
            #region  菜品
            for (int prowi = 0; prowi < rowDishesCtlCount; prowi++)
            {
                for (int colnumberi = 0; colnumberi < ColDishesCtlCount; colnumberi++)
                {
                    // BeginInvoke queues each tile, so tiles are built after this handler returns.
                    // The loop values are passed as arguments when queued, so each call gets its
                    // own row and column. Each tile starts with an empty DishesClass placeholder.
                    this.grdDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoid(grdDishesAddVoid), new DishesClass(), prowi, colnumberi);
                }
            }
            #endregion
            BeginInitDishesCategory();
            // The timer starts here only for a desk with canpanFlag 1. Otherwise udpmsg can start
            // it later when a matching message arrives.
            if (deskClass != null && deskClass.canpanFlag == 1)
            {
                StartCanPanTimer();
            }
            // From here on, every DoWorkEvent raised by Global.ServiceWindow is routed to udpmsg.
            Global.ServiceWindow.DoWorkEvent += new ServiceWindow._DoWorkEvent(udpmsg);
            // The device event is only hooked when Public.IntelligencetypeIsOpenBool is set;
            // reduceDoGetIntelligenceWorkEvent undoes it under the same flag.
            addDoGetIntelligenceWorkEvent();
            getfromWindowFlagClass.autoTableStatusStarOrStop = false;
        }
        #endregion
        #region 方法

        /// <summary>
        /// The device event may arrive off the UI thread, so all work is posted with BeginInvoke.
        /// Status 0 carries data strings, and any other status shows data[0] as a toast.
        /// </summary>
        private void IntelligenceTypeInfrastru_DoGetIntelligenceWorkEvent(int status, string[] data)
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (status == 0)
                {
                    // Input is dropped unless this window is the current one, so dishes are never
                    // added to a window behind another.
                    if (Global.GetCurrentWindow(true).GetType() != typeof(DishesWindow))
                    {
                        return;
                    }
                    if (deskClass != null)
                    {
                        deskClass.data = data;
                    }
                    // When Public.ganyingordertype is 1, each new dish is added as if its tile
                    // were clicked, one at a time. Otherwise all new dishes are collected and
                    // ordered together below.
                    if (Public.ganyingordertype == 1)
                    {
                        // This if has no braces and guards the foreach. With no dish list loaded,
                        // nothing is processed, and the strings are not recorded in checkData
                        // either.
                        if (setRequestsClass.dihsesListKd != null)
                        foreach (var item in data)
                        {
                            // A string already in checkData is skipped, so repeated readings of
                            // the same item add nothing.
                            if (!checkData.Contains(item))
                            {
                                checkData.Add(item);
                                var dishClass = getDihsesListKdDishes(item);
                                if (dishClass != null)
                                {
                                    // A throwaway DishesControl carries the converted dish, so the
                                    // normal click handler can add it with the count parsed from
                                    // the string.
                                    DishesControl dc = new DishesControl();
                                    dc.dishesclass = DishesMethodClass.DishesToDishesClass(dishClass, new BeneFitClass(), 0, 0);
                                    DishesOrMnemonicDishesMouseDown(dc, getItemCount(item), 0, true);
                                    dc = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only dishes found in dihsesListKd are collected. Strings that match no
                        // dish are still recorded in checkData, so they are not retried.
                        List<MenuClass> orderDishes = new List<MenuClass>();
                        if (setRequestsClass.dihsesListKd != null)
                        {
                            foreach (var item in data)
                            {
                                if (!checkData.Contains(item))
                                {
                                    checkData.Add(item);
                                    var dishClass = getDihsesListKdDishes(item);
                                    if (dishClass != null)
                                    {
                                        var menuclass = DishesMethodClass.DishesToMenuClass(dishClass);
                                        menuclass.count = getItemCount(item);
                                        menuclass.epNo = Public.LoginNo;
                                        // The waiter chosen in WaiterName.Tag becomes useEpNo.
                                        // When the Tag is empty, the logged-in employee is used.
                                        // epNo is always the logged-in employee.
                                        if (string.IsNullOrEmpty(WaiterName.Tag.ToString()))
                                        {
                                            menuclass.useEpNo = Public.LoginNo;
                                        }
                                        else
                                        {
                                            menuclass.useEpNo = WaiterName.Tag.ToString();
                                        }
                                        orderDishes.Add(menuclass);
                                    }
                                }
                            }
                        }
                        if (orderDishes != null && orderDishes.Count > 0)
                        {
                            string result;
                            // Result "0" refreshes the window. Result "0010" clears the order
                            // panel and runs the return-button handler. Any other result leaves
                            // the window as it is.
                            placeOrders(orderDishes, new List<Spellfood>(), out result);
                            if (result == "0")
                            {
                                refreshDishesWindow(0);
                            }
                            else if (result == "0010")
                            {
                                gdOrder.Children.Clear();
                                returnBtn_Click(null, null);
                            }
                        }
                    }
                }
                else
                {
                    // With a non-zero status, data[0] holds the text shown to the user.
                    Toast.makeText(this.grdDishes, data[0]).show();
                }
            }));
        }
        /// <summary>
        /// Finds the dish for a data string in two tries. First it takes bSubstring(16, 6), trimmed
        /// and lowercased, as the dish number. If no dish has exactly that number, it retries with
        /// bSubstring(1, 5) of it. The comparison is case-sensitive, so only lowercase dishesno
        /// values can match. It returns null when neither try matches.
        /// </summary>
        private Dishes getDihsesListKdDishes(string item)
        {
            var dishesNoTmp = item.bSubstring(16, 6).Trim().ToLower();
            Dishes dishClass = null;
            if (setRequestsClass.dihsesListKd.Where(o => o.dishesno == dishesNoTmp).Count() > 0)
            {
                dishClass = setRequestsClass.dihsesListKd.Where(o => o.dishesno == dishesNoTmp).FirstOrDefault();
            }
            else
            {
                dishesNoTmp = dishesNoTmp.bSubstring(1, 5);
                if (setRequestsClass.dihsesListKd.Where(o => o.dishesno == dishesNoTmp).Count() > 0)
                {
                    dishClass = setRequestsClass.dihsesListKd.Where(o => o.dishesno == dishesNoTmp).FirstOrDefault();
                }
            }
            return dishClass;
        }
        /// <summary>
        /// 获取明档菜品数量
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private double getItemCount(string item)
        {
            // The count defaults to 1. It stays 1 when the trimmed string is 22 characters or
            // fewer, when the two-character field at 22 is empty or not numeric, or when anything
            // throws. For example, a field of " 3" trims to "3" and gives 3.
            double count = 1;
            try
            {
                if (!string.IsNullOrEmpty(item) && item.Trim().Length > 22)
                {
                    string countField = item.bSubstring(22, 2).Trim();
                    if (!string.IsNullOrEmpty(countField) && countField.IsNumber())
                    {
                        count = double.Parse(countField);
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }
        /// <summary>
        /// 初始化菜摆播报
        /// </summary>
        private void StartCanPanTimer()
        {
            // Each call adds one Tick handler, so every start needs a matching
            // CanPanOrderDishesStop. Setting IsCanpanRun to true keeps udpmsg from starting it a
            // second time.
            CanPanTimerTime.Tick += new EventHandler(CanPanTimerTime_Tick);
            CanPanTimerTime.Interval = new TimeSpan(0, 0, 0, 0, 200);
            CanPanTimerTime.Start();
            IsCanpanRun = true;
        }
        /// <summary>
        /// 点菜之前的处理
        /// </summary>
        private void DeleteByOrderNo()
        {
            // The first table's bill number is stored in orderNo before its saved dishes are
            // dropped. With no table info, orderNo keeps its old value and nothing is removed.
            if (setRequestsClass.tableInfoList.Count > 0)
            {
                orderNo = setRequestsClass.tableInfoList[0].billno;
                if (getFormReturnsCls.saveDish.Count > 0 && getFormReturnsCls.saveDish.ContainsKey(orderNo))
                {
                    getFormReturnsCls.saveDish.Remove(orderNo);
                }
            }
        }
        /// <summary>
        /// 获取套餐主菜菜品id
        /// </summary>
        /// <param name="packdetailsId"></param>
        /// <returns></returns>
        private int getPackDishesId(string packdetailsId)
        {
            // Scans the order panel in display order. It returns the dishesId of the first package
            // main dish (packageFlag 1) whose packagedetailedid matches, or -1 when none does.
            for (int m = 0; m < gdOrder.Children.Count; m++)
            {
                OrderEdit selected = gdOrder.Children[m] as OrderEdit;
                if (selected != null && selected.menuclass.packageFlag == 1 && selected.menuclass.packagedetailedid == packdetailsId)
                {
                    return selected.menuclass.dishesId;
                }
            }
            return -1;
        }
        /// <summary>
        /// 初始化菜品分类
        /// </summary>
        private void InitDishesCategory()
        {
            // Invoke blocks the caller until the panels are built on the UI thread.
            this.Dispatcher.Invoke(new System.Action(() =>
                {
                    bool hasOneLevelPanel = false;
                    bool hasTwoLevelPanel = false;
                    // The one-level category panel only appears in all-category view. The
                    // two-level panel is added whenever its plugin exists.
                    if (Public.IsViewAllDishesCategory)
                    {
                        IPlugger OneLevelCatagoryPlugin = Public.GetPluginByName("OneLevelDishesCategoryControl");
                        if (OneLevelCatagoryPlugin != null)
                        {
                            // Each plugin is registered twice: first with this window as host,
                            // then with a two-item array of its category list and count list.
                            OneLevelCatagoryPlugin.Register(this);
                            OneLevelCatagoryPlugin.Register(new object[2]
					{
						kdDishesOneLevelCategory,
						dishesOneLevelCategoryCountList
					});
                            oneLevelDishesCategory.Children.Add(OneLevelCatagoryPlugin.GetContentControl());
                            hasOneLevelPanel = true;
                        }
                    }

                    IPlugger plugin = Public.GetPluginByName("TwoLevelDishesCategoryControl");
                    if (plugin != null)
                    {
                        twoLevelCatagoryPlugin = plugin;
                        plugin.Register(this);
                        if (Public.IsViewAllDishesCategory)
                        {
                            plugin.Register(new object[2]
						{
							kdDishesTwoLevelCategory,
							dishesTwoLevelCategoryCountList
						});
                        }
                        else
                        {
                            // Outside all-category view, the two-level panel is filled with
                            // setRequestsClass.reportcategoryValidErJiLists instead of the full
                            // second-level list.
                            plugin.Register(new object[2]
						{
							setRequestsClass.reportcategoryValidErJiLists,
							dishesTwoLevelCategoryCountList
						});
                        }
                        twoLevelDishesCategory.Children.Add(plugin.GetContentControl());
                        hasTwoLevelPanel = true;
                    }
                    // The grid margins depend on which panels exist. A one-level panel adds a top
                    // margin of 10, and a two-level panel adds a right margin of 5. With both, the
                    // one-level panel also gets a right margin of 5, so the grid ends up with
                    // margins (0, 10, 5, 17).
                    if (!hasTwoLevelPanel && !hasOneLevelPanel)
                    {
                        grdDishes.Margin = new Thickness(0.0, 0.0, 0.0, 17.0);
                    }
                    else if (hasOneLevelPanel && !hasTwoLevelPanel)
                    {
                        grdDishes.Margin = new Thickness(0.0, 10.0, 0.0, 17.0);
                    }
                    else if (!hasOneLevelPanel && hasTwoLevelPanel)
                    {
                        grdDishes.Margin = new Thickness(0.0, 0.0, 5.0, 17.0);
                    }
                    else if (hasOneLevelPanel && hasTwoLevelPanel)
                    {
                        oneLevelDishesCategory.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                        grdDishes.Margin = new Thickness(0.0, 10.0, 5.0, 17.0);
                    }
                }));
        }
        #endregion 
        private void DishesNoToSearch_TouchDown(object sender, TouchEventArgs e)
        {
            // Touch does not focus the box on its own here, so focus is set explicitly. The
            // handler expects a TextBox as sender.
            TextBox txt = sender as TextBox;
            txt.Focus();
        }
        #region 后台加载全部菜品线程
        /// <summary>
        /// 创建菜品的委托
        /// </summary>
        private void grdDishesAddVoid(DishesClass dishesClaTmp, int prowi, int colnumberi)
        {
            try
            {
                DishesControl ctrDishes = new DishesControl();
                if (ctrDishes != null)
                {
                    // The name is "dishesControl" plus the row plus the 1-based column, so row 2,
                    // column 0 becomes "dishesControl21". With 7 rows and 4 columns every name is
                    // unique, and the tile can be found by name within the grid's name scope.
                    this.grdDishes.RegisterName("dishesControl" + (prowi).ToString() + (colnumberi + 1).ToString(), ctrDishes);
                    ctrDishes.dishesclass = dishesClaTmp;
                    ctrDishes.Dishes_Load(dishesClaTmp, Public.OrderNoOnOffBool);
                    // TabIndex holds the dish id, so for the empty placeholder it is the default
                    // id.
                    ctrDishes.TabIndex = dishesClaTmp.dishesId;
                    //MouseDown和TouchDown需要分开
                    ctrDishes.MouseLeftButtonDown += new MouseButtonEventHandler(ctrDishes_MouseDown);
                    ctrDishes.TouchDown += new EventHandler<TouchEventArgs>(ctrDishes_MouseDown);
                    ctrDishes.MouseEnter += new MouseEventHandler(ctrDishes_MouseEnter);
                    ctrDishes.MouseLeave += new MouseEventHandler(ctrDishes_MouseLeave);
                    ctrDishes.BorderBrush = new SolidColorBrush(colorLightGray);
                    // Only the first row gets a top border and only the first column gets a left
                    // border. Every tile has right and bottom borders, so neighbouring tiles share
                    // a single 1-pixel line.
                    if (prowi == 0)
                    {
                        if (colnumberi == 0)
                        {
                            ctrDishes.BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0);
                        }
                        else
                        {
                            ctrDishes.BorderThickness = new Thickness(0.0, 1.0, 1.0, 1.0);
                        }
                    }
                    else
                    {
                        if (colnumberi == 0)
                        {
                            ctrDishes.BorderThickness = new Thickness(1.0, 0.0, 1.0, 1.0);
                        }
                        else
                        {
                            ctrDishes.BorderThickness = new Thickness(0.0, 0.0, 1.0, 1.0);
                        }
                    }
                    this.grdDishes.Children.Add(ctrDishes);
                    Grid.SetColumn(ctrDishes, colnumberi);
                    Grid.SetRow(ctrDishes, prowi);
                }
            }
            catch (Exception ex)
            {
                // A failed tile is logged and left out, and the other tiles are still created.
                WriteLog("grdDishesAddVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 加载函数界面
        /// </summary>
        private void LoadFunctionPanel()
        {
            try
            {
                // The flag is reset at once, so the scan-payment panel appears only for this one
                // opening of the window. That panel replaces the waiter, customer and new-table
                // controls.
                if (Public.ConfirmScanPaymentBool == true)
                {
                    Public.ConfirmScanPaymentBool = false;
                    btnChangeWaiter.Visibility = Visibility.Collapsed;
                    btnCustomer.Visibility = Visibility.Collapsed;
                    this.NewOpenTable.Visibility = Visibility.Collapsed;
                    WaiterName.Visibility = Visibility.Hidden;
                    var btnPlugger = Public.GetPluginByName("ConfirmScanPaymentControl");
                    if (btnPlugger != null)
                    {
                        this.gdRightSideFunction.Children.Add(btnPlugger.GetContentControl());
                        // The panel sits in column 4 of gdRightSideFunction and spans two columns.
                        Grid.SetColumn(btnPlugger.GetContentControl(), 4);
                        Grid.SetColumnSpan(btnPlugger.GetContentControl(), 2);
                        btnPlugger.Register(this);
                        // The plugin receives the table number from lblFtNo.Tag and the first
                        // table's bill number.
                        btnPlugger.Register(new object[2] { lblFtNo.Tag.ToString(), setRequestsClass.tableInfoList[0].billno });
                    }
                }
            }
            catch (Exception ExceptionTmp)
            {
                Api.WriteLog("DishesWindow, LoadFunctionPanel[错误]:", ExceptionTmp.Message + ExceptionTmp.StackTrace);
            }
        }
        public void BtnConfirmScanPaymentClick(string MsgTmp)
        {
            try
            {
                // The message text is ignored, and any error from the return handler is swallowed.
                returnBtn_Click(null, null);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        
        /// <summary>
        /// 监听线程
        /// </summary>
        private void udpmsg(string[] receiveStrings)
        {
            try
            {
                if (receiveStrings != null && receiveStrings.Count() > 0)
                {
                    // The command in the first element is matched case-insensitively. Commands
                    // other than the two below are ignored.
                    switch (receiveStrings[0].ToLower())
                    {
                        case "canpanorderdish":
                            foreach (var lip in Public.LocalIpV4HostIPList)
                            {
                                // The timer starts only when three things hold: element 2 is one
                                // of this machine's IPv4 addresses, element 1 is this desk's table
                                // number, and the timer is not already running. Because
                                // StartCanPanTimer sets IsCanpanRun, a repeated address in the
                                // list cannot start it twice.
                                if (lip == receiveStrings[2].ToLower() && receiveStrings[1] == deskClass.strTableNo && IsCanpanRun == false)
                                {
                                    deskClass.CanPanIp = receiveStrings[2].ToLower();
                                    StartCanPanTimer();
                                }
                            }
                            break;
                        case "canpanorderdishes":
                            refreshDishesWindow(0);
                            break;
                    }
                }
            }
            catch (Exception ed)
            {
                // Missing elements or a null deskClass throw and end up here, so a malformed
                // message is only logged.
                WriteLog("DishesWindow-udpmsg出错:" + ed.Message);
            }
        }

        #region 键盘事件

        /// <summary>
        /// 键盘功能（searchTextBox）
        /// </summary>
        private void cal_tableOpr_NumClick(object sender, CalculatorArgs e)
        {
            // Key presses are ignored until the target text box exists.
            if (this.txt_Input == null)
                return;
            int pos = 0;

            string result = e.Num;
            if (string.IsNullOrEmpty(result)) return;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Point:
                case CalculatorKeyType.Num:
                    pos = this.txt_Input.SelectionStart;
                    // The key text replaces the current selection at the caret. The caret then
                    // moves one place, or two for "00".
                    this.txt_Input.Text = this.txt_Input.Text.Substring(0, pos) + result + this.txt_Input.Text.Substring(pos + this.txt_Input.SelectedText.Length);
                    if (result == "00")
                    {
                        pos = pos + 2;
                    }
                    else
                    {
                        pos = pos + 1;
                    }
                    this.txt_Input.Focus();
                    this.txt_Input.Select(pos, 0);
                    // For "0.", the caret is placed at the end of the text.
                    if (this.txt_Input.Text == "0.")
                    {
                        this.txt_Input.Focus();
                        this.txt_Input.Select(this.txt_Input.Text.Length, 0);
                    }
                    // The text is cut to 4 characters. For example, "123" with the caret at the
                    // end and key "00" becomes "12300", then "1230", with the caret at the end.
                    if (this.txt_Input.Text.Trim().Length > 4)
                    {
                        this.txt_Input.Text = this.txt_Input.Text.Substring(0, 4);
                        this.txt_Input.Focus();
                        this.txt_Input.Select(this.txt_Input.Text.Length, 0);
                    }
                    break;
                case CalculatorKeyType.Delete:
                    pos = this.txt_Input.SelectionStart;
                    // With a selection, only the selection is removed. Without one, the character
                    // before the caret is removed, so "123" with the caret at 2 becomes "13" with
                    // the caret at 1. At position 0 with no selection, nothing happens.
                    int pos1 = (this.txt_Input.SelectedText.Length > 0) ? pos : (pos - 1);
                    if (pos == 0 && this.txt_Input.SelectedText.Length <= 0)
                        break;
                    this.txt_Input.Text = this.txt_Input.Text.Substring(0, pos1) + this.txt_Input.Text.Substring(pos + this.txt_Input.SelectedText.Length);
                    this.txt_Input.Focus();
                    this.txt_Input.Select(pos1, 0);
                    break;
            }
        }

        #region 确定、关闭按钮单击

        private void cal_tableOpr_SubmitClick(object sender, EventArgs e)
        {
            // Submit and close both hide the keypad and return focus to the dish-number search
            // box.
            DishesNoToSearch.Focus();
            cal_tableOpr.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 取消单击
        /// </summary>
        private void cal_tableOpr_CloseClick(object sender, EventArgs e)
        {
            cal_tableOpr.Visibility = Visibility.Collapsed;
            DishesNoToSearch.Focus();
        }
        #endregion
        #endregion
        private void reduceDoGetIntelligenceWorkEvent()
        {
            // This checks the same flag as addDoGetIntelligenceWorkEvent, so a handler added there
            // is removed here.
            if (Public.IntelligencetypeIsOpenBool)
            {
                PublicClass.intelligenceTypeInfrastru.DoGetIntelligenceWorkEvent -= IntelligenceTypeInfrastru_DoGetIntelligenceWorkEvent;
            }
        }
        private void addDoGetIntelligenceWorkEvent()
        {
            if (Public.IntelligencetypeIsOpenBool)
            {
                PublicClass.intelligenceTypeInfrastru.DoGetIntelligenceWorkEvent += IntelligenceTypeInfrastru_DoGetIntelligenceWorkEvent;
            }
        }
        /// <summary>
        /// 互斥提醒
        /// </summary>
        /// <returns></returns>
        private int MutexReminder(int dishesId, string dishesName, int dishesDnId, int programType)
        {
            try
            {
                // Returns 1 after showing the exclusion dialog and 0 when no exclusion applies or
                // an error occurs.
                List<Unbenefit> unbenefitlistTmp = new List<Unbenefit>();
                if (programType == 1)
                {
                    // programType 1 matches promotion exclusions by dish and dish size with program type
                    // 1; programType 3 matches by dish only with program type 3; any other value finds
                    // none.
                    unbenefitlistTmp = setRequestsClass.unbenefitlist.Where(s => s.dishesid == dishesId && s.dnid == dishesDnId && s.programtype == 1).ToList();
                }
                else if (programType == 3)
                {
                    unbenefitlistTmp = setRequestsClass.unbenefitlist.Where(s => s.dishesid == dishesId && s.programtype == 3).ToList();
                }
                // Only the first matching exclusion is reported, even when several match. Its
                // promotion and program names fill the four placeholders of resource
                // m_202202221426.
                if (unbenefitlistTmp.Count() > 0)
                {
                    //【{0}】与【{1}】互斥,【{2}】无法享受【{3}】优惠活动
                    MutexReminder(string.Format(Application.Current.FindResource("m_202202221426").ToString(), new object[] { "【"+unbenefitlistTmp[0].pmname+"】" , "【"+ unbenefitlistTmp[0].programname + "】", "【"+ dishesName + "】", "【"+ unbenefitlistTmp[0].programname + "】" }));
                    return 1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                // An error is logged and reported as no exclusion, so the caller carries on.
                this.WriteLog("点菜页面-互斥提醒错误："+ex.Message+ex.StackTrace);
                return 0;
            }
        }
        /// <summary>
        /// 互斥提醒内容
        /// </summary>
        /// <param name="msg"></param>
        private void MutexReminder(string msg)
        {
            // The on-screen keyboards are closed first. ShowDialog is modal and owned by this
            // window, so the caller waits until the reminder is dismissed.
            CloseKeyboards();
            var mut = new PelvaVia.Catering.UIs.WpfPos.MessageReminder.DishesWindow.MutexReminder(msg);
            mut.Owner = this;
            mut.ShowDialog();      
        }
        private List<MenuClass> getGdOrderChildren()
        {
            // Collects the MenuClass of each OrderEdit in the order panel, in display order, and
            // skips other children. If an error occurs, it returns the items collected so far.
            List<MenuClass> menulist = new List<MenuClass>();
            try
            {
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    var item = gdOrder.Children[i] as OrderEdit;
                    if (item != null)
                    {
                        menulist.Add(item.menuclass);
                    }
                }
            }
            catch (Exception)
            {
            }
            return menulist;
        }
    }
}
