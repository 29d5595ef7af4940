/*
 * Handles the user-interface events of the dish-ordering window. These are the quick dish-number
 * search, the modal authorization dialog, preview-list and order-list printing, keeping the window
 * maximized, refreshing the quick-key button captions, widening the ordered-items panel, paging
 * its scroll viewers, and the popup virtual keyboard. Most handlers mark the routed event handled,
 * run inside a try, and send errors to WriteLog instead of throwing. Several members share window
 * state: placeOrderDishes is filled and cleared during a preview print, AuthorizationReturnsCls is
 * set by Authorizations, the scroll viewers' Tag holds the paging direction, and
 * popupKeyboards/focusedTextBox belong to the keyboard helpers. CreateKeyboards has to run before
 * TextBox_PreviewMouseUp, which reads popupKeyboards without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using System.Windows.Controls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Windows.Input;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using PelvaVia.Catering.Commons;
using System.Windows.Controls.Primitives;


namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, PelvaVia.Catering.Plugger.IPluginHost
    {
        #region 搜索点菜 --在菜品控件中实现细节

        /// <summary>
        /// 输入菜号快速搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesNoSearchButton_MouseDown(object sender, RoutedEventArgs e)
        {
            // e is null when a handler is called straight from code rather than raised by WPF, so
            // it is guarded before use. Marking the event handled stops it bubbling to parent
            // elements.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Writes a trace line each time the search button is pressed, before any checks.
                WriteLog("DishesNoSearchButton");

                // Blank or whitespace-only input shows a toast and returns, so SearchDishesList is
                // never reached with nothing to search for.
                if (DishesNoToSearch.Text.ToString().Trim().Length == 0)
                {
                    // 请输入快速查询菜品前缀拼音代码！
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Pleaseenterthedishcodeprefixspell").ToString()).show();
                    return;
                }
                // The lookup itself is left to SearchDishesList, which this button path calls with
                // null.
                SearchDishesList(null);
            }
            catch (Exception ex)
            {
                // The exception's source, inner exception, message and stack trace are joined into
                // one log line. The exception is swallowed, so a failed search never reaches the
                // dispatcher.
                WriteLog("DishesNoSearchButton_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 核对权限
        /// <summary>
        /// 核对权限 -- 处理授权
        /// </summary>
        /// <param name="iAccreditType">授权类型</param>
        /// <param name="tablenos">台号|操作人账号ID</param>
        /// <param name="ibillbackdetailed">可退菜设置信息（格式:单据号-流水号）</param>
        /// <param name="privilegeno">权限编码</param>
        /// <param name="iAccreditbillType">授权员对应单据类型（1:桌子,2:单据）</param>
        /// <returns></returns>
        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Returns true only when the authorization dialog closes with DialogResult true. Any
            // exception is treated as a refusal.
            try
            {
                // Every caller-supplied value goes to the dialog unchanged, together with a
                // localized title from the str_Authorizedoperation resource. A missing resource
                // makes ToString throw, which ends in the catch and returns false.
                PublicForms.AuthorizationWindow AuthorizationWindow = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString());
                // With this window as owner, the modal dialog stays above the ordering window and
                // gets no taskbar entry of its own.
                AuthorizationWindow.Owner = this;
                AuthorizationWindow.ShowInTaskbar = false;
                // Changes the opacity of the dialog's own Background brush to 0.7, so the window
                // behind shows through.
                AuthorizationWindow.Background.Opacity = 0.7;
                // ShowDialog blocks until the dialog closes and returns a non-null bool then, so
                // .Value is read directly. False covers both a cancel and a failed authorization.
                bool Flag = AuthorizationWindow.ShowDialog().Value;
                // The dialog's result object is copied whatever the outcome. Callers read
                // AuthorizationReturnsCls after this method returns, and each call overwrites it.
                this.AuthorizationReturnsCls = AuthorizationWindow.AuthorizationRequestsCls;

                // The caller decides whether to go on from this flag. AuthorizationReturnsCls
                // carries the details.
                return Flag;
            }

            catch (Exception ex)
            {
                WriteLog("Authorizations出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                // A dialog that cannot be shown counts as not authorized.
                return false;

            }



        }

        #endregion
        #region 订菜

        /// <summary>
        /// 订菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Guards e so the button can also be pressed from code with a null argument.
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // The button's Tag picks its mode. "1" prints the order list of items already
                // placed at the table, and any other value prints a preview of the items still
                // pending. A null Tag throws here and is only logged.
                if (btnCustomer.Tag.ToString() == "1")
                {
                    // Items already placed are shown in gdAlreadyOrder. An empty panel means the
                    // table has no order to print.
                    if (gdAlreadyOrder.Children.Count > 0)
                    {
                        // The print uses the current desk's table number. Its success or failure
                        // toast is shown inside CustomerPrint_Load.
                        this.CustomerPrint_Load(deskClass.strTableNo);
                    }
                    else
                    {
                        // 无订单，请下单后再操作！
                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Noorderpleaseproceedafterordered").ToString()).show();
                    }
                }

                else if (gdOrder.Children.Count > 0)
                {
                    // Preview mode: a preview-list print request is built from the items pending
                    // in gdOrder, which have not yet been placed.
                    previewlistPrintClass Pl = new previewlistPrintClass();
                    // placeOrderDishes is a window field. It is replaced with a fresh list here so
                    // no earlier contents reach this request, and it is set back to null once the
                    // service call returns.
                    placeOrderDishes = new List<placeOrderClassList>();
                    List<MenuClass> dishesLists = new List<MenuClass>();
                    // Only OrderEdit children add their menuclass. Any other kind of child in
                    // gdOrder is skipped quietly.
                    for (int i = 0; i < gdOrder.Children.Count; i++)
                    {
                        OrderEdit orderEdits = gdOrder.Children[i] as OrderEdit;
                        if (orderEdits != null) dishesLists.Add(orderEdits.menuclass);
                    }

                    // The true flag and the empty group list are passed as this call expects for a
                    // preview. placeOrderDishesList fills placeOrderDishes in place, which is then attached to
                    // the request.
                    placeOrderDishesList(dishesLists, placeOrderDishes, new List<mkGroupsClass>(), true);
                    // The request identifies the workstation by its local IPv4 address. The device
                    // number is left empty.
                    Pl.computerip = Public.LocalIpV4HostIP;
                    Pl.deviceno = "";
                    Pl.dishesList = placeOrderDishes;
                    // A waiter chosen on the WaiterName element (its Tag) takes priority over the
                    // logged-in employee as the request's epno.
                    if (WaiterName.Tag == null)
                    {
                        Pl.epno = Public.LoginNo;
                    }
                    else
                    {
                        Pl.epno = WaiterName.Tag.ToString();
                    }

                    // Fixed values for a counter-side request: infokey "pos", with zero or empty
                    // menu, order, ptid and rpdid fields.
                    Pl.infokey = "pos";
                    Pl.member = deskClass.iPerNo;
                    Pl.menuid = 0;
                    Pl.orderid = "";
                    Pl.ptid = "0";
                    Pl.rpdid = 0;
                    Pl.tableNo = deskClass.strTableNo;
                    // lblCpCou shows two values separated by '/', and the part after the first
                    // slash is read as the total price. For example, "3 / 128.50" splits into "3 "
                    // and " 128.50", which is trimmed and parsed to 128.5. Text without a slash
                    // gives a total of 0. Text after the slash that does not parse throws, so
                    // nothing is printed.
                    string[] lblCpCou_arr = lblCpCou.Content.ToString().Split('/');
                    if (lblCpCou_arr.Count() >= 2)
                    {
                        Pl.dishestotalprice = double.Parse(lblCpCou_arr[1].Trim());
                    }
                    else
                    {
                        Pl.dishestotalprice = 0.00;
                    }

                    // The service call is synchronous, so the UI waits for it. The request object
                    // already holds the filled dish list at this point.
                    PelvaVia.Catering.Models.Common.ApiModel ret = operateService.GetPreviewlistPrintService(Pl, true);

                    // Both the request and the shared dish list are released, so placeOrderDishes
                    // is null again after every preview.
                    Pl = null;
                    placeOrderDishes = null;

                    // A null response shows no toast at all.
                    if (ret != null)
                    {
                        string msg = ret.msg;

                        // Only code "0" counts as success. Any other code shows the service's own
                        // message text.
                        if (ret.code != "0")
                        {
                            Toast.makeText(grdDishes, msg).show();

                        }
                        else
                        {

                            // 单据(预览清单)打印成功！
                            Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Previewlistprintsuccessfully").ToString()).show();
                        }
                    }
                }
                else
                {
                    // 请先点菜再打印预览清单！
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Pleaseorderfirstandthenprintthepreviewlist").ToString()).show();
                }

            }
            catch (Exception ex)
            {
                WriteLog("btnCustomer_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 打印客户订单
        /// </summary>
        /// <param name="tableno">台号</param>
        /// <returns>是否成功</returns>
        public bool CustomerPrint_Load(string tableno)
        {
            // Prints the list of orders already placed at the given table. Returns true on success
            // and false otherwise, after showing a toast either way.
            try
            {
                // Unlike the preview, this request always sends the logged-in employee and never
                // the chosen waiter.
                CustomerPrintClass CP = new CustomerPrintClass();
                CP.tableno = tableno;
                CP.epno = Public.LoginNo;
                CP.computerIp = Public.LocalIpV4HostIP;
                // msg and code start empty, so a null response falls into the failure branch
                // below.
                string msg = "";
                string code = "";
                // A new PrintService is made for each call, and the call blocks until it returns.
                PelvaVia.Catering.Models.Common.ApiModel ret = new PelvaVia.Catering.Service.Print.PrintService().GetCustomerPrint(CP, true);
                if (ret != null)
                {
                    msg = ret.msg;
                    code = ret.code;
                }
                // Any code other than "0" fails, including the empty code left by a null response,
                // which then shows a toast with an empty message.
                if (code != "0")
                {
                    Toast.makeText(grdDishes, msg).show();
                    return false;
                }
                else
                {
                    // 订单列表打印成功！
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Theorderlistisprintedsuccessfully").ToString()).show();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as failure. No toast is shown in this case.
                WriteLog("CustomerPrint_Load出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region 改变窗口状态
        /// <summary>
        /// Closes the virtual keyboard and pins the window to maximized on every size change.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The popup's vertical offset was fixed from grdDishes.ActualHeight when it was
                // created. Closing it on resize keeps it from staying at a position worked out for
                // the old size.
                CloseKeyboards();
                // Minimizing is still allowed. Any other state, such as Normal, is switched back
                // to Maximized straight away.
                if (WindowState != WindowState.Minimized)
                {
                    WindowState = WindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                WriteLog("Window_SizeChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 活动事件

        /// <summary>
        /// Each time the window is activated, the quick-key captions are refreshed and the window
        /// is forced back to maximized.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            try
            {
                // BeginInvoke queues the work to run after the activation event has been
                // processed. Exceptions thrown inside the queued delegate are not caught by this
                // try, which only covers the queuing.
                this.Dispatcher.BeginInvoke((Action)delegate ()
                {
                    // With the full keyboard setting on, the quick keys are rebuilt first and the
                    // captions then include their shortcut keys. Otherwise only the plain function
                    // names are shown.
                    if (Public.isFullKeyboard == true)
                    {
                        InitQuickKeys();
                        RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, true);
                    }
                    else
                    {
                        RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, false);

                    }

                    if (WindowState != WindowState.Maximized)
                    {
                        WindowState = WindowState.Maximized;
                    }

                });

            }
            catch (Exception ex)
            {
                WriteLog("Window_Activated出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Sets the caption of a fixed set of command buttons from the quick-key list. The match is
        /// made on pvno, and entries with any other pvno are ignored. The second parameter receives
        /// Public.isFullKeyboard. When it is true and an entry has a non-blank quickkeys value, the
        /// caption becomes functionName followed by the key in parentheses, so "Checkout" with key
        /// "F9" becomes "Checkout(F9)". Otherwise the caption is the plain functionName. Text is
        /// assigned only when it differs, so unchanged captions are not rewritten.
        /// </summary>
        private void RadioButtonContext(List<InitQuickKeyStatics> InitQuickKeyStaticList, bool isNoFullKeyboard)
        {
            foreach (InitQuickKeyStatics x in InitQuickKeyStaticList)
            {
                switch (x.pvno)
                {
                    // Pre-settlement button. The caption lives in a TextBlock named btnName inside
                    // the button's control template. If the template has not been applied yet,
                    // FindName returns null and the button is left alone.
                    case "3005":
                        //pvno：3005 预结单
                        if (isNoFullKeyboard == true)
                        {
                            TextBlock tbn = PreBillbtn.Template.FindName("btnName", PreBillbtn) as TextBlock;
                            if (tbn != null)
                            {
                                // Blank quickkeys (after Trim) fall back to the bare function name
                                // even when the full keyboard setting is on.
                                if (x.quickkeys.Trim() != "")
                                {
                                    if (tbn.Text != x.functionName + "(" + x.quickkeys + ")") tbn.Text = x.functionName + "(" + x.quickkeys + ")";
                                }
                                else
                                {
                                    if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                                }
                            }
                        }
                        else
                        {
                            TextBlock tbn = PreBillbtn.Template.FindName("btnName", PreBillbtn) as TextBlock;
                            if (tbn != null)
                            {
                                if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                            }
                        }
                        break;
                    // Checkout button, with the same caption rule as the pre-settlement button.
                    case "3006":
                        //pvno：3006 结账
                        if (isNoFullKeyboard == true)
                        {
                            TextBlock tbn = SettleAccounts.Template.FindName("btnName", SettleAccounts) as TextBlock;
                            if (tbn != null)
                            {
                                if (x.quickkeys.Trim() != "")
                                {
                                    if (tbn.Text != x.functionName + "(" + x.quickkeys + ")") tbn.Text = x.functionName + "(" + x.quickkeys + ")";
                                }
                                else
                                {
                                    if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                                }
                            }
                        }
                        else
                        {
                            TextBlock tbn = SettleAccounts.Template.FindName("btnName", SettleAccounts) as TextBlock;
                            if (tbn != null)
                            {
                                if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                            }
                        }
                        break;
                    // Preview/order-list button. Unlike the other cases, it first rewrites the
                    // entry's functionName itself, so the new name stays in the shared quick-key
                    // list.
                    case "3007":
                        //pvno：3007 预览单
                        switch (Public.choosedishesflag)
                        {
                            // Flag 0 follows the btnCustomer Tag ("1" means order list, anything
                            // else means preview), which is the same test btnCustomer_Click uses
                            // to pick its action. Flags 1 and 2 always show the order list. Any
                            // other flag keeps the entry's existing name.
                            case 0:
                                if (btnCustomer.Tag.ToString() == "1")
                                {
                                    // 订单列表
                                    x.functionName = Application.Current.TryFindResource("str_Orderlist").ToString();
                                }
                                else
                                {
                                    // 预览单
                                    x.functionName = Application.Current.TryFindResource("str_Previewsheet").ToString();
                                }
                                break;
                            case 1:
                            case 2:
                                // 订单列表
                                x.functionName = Application.Current.TryFindResource("str_Orderlist").ToString();
                                break;
                        }
                        if (isNoFullKeyboard == true)
                        {
                            TextBlock tbn = btnCustomer.Template.FindName("btnName", btnCustomer) as TextBlock;
                            if (tbn != null)
                            {
                                if (x.quickkeys.Trim() != "")
                                {
                                    if (tbn.Text != x.functionName + "(" + x.quickkeys + ")") tbn.Text = x.functionName + "(" + x.quickkeys + ")";
                                }
                                else
                                {
                                    if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                                }
                            }
                        }
                        else
                        {
                            TextBlock tbn = btnCustomer.Template.FindName("btnName", btnCustomer) as TextBlock;
                            if (tbn != null)
                            {
                                if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                            }
                        }
                        break;
                    // Place-order button, with the same caption rule.
                    case "2003":
                        //pvno：2003 下单 快捷键
                        if (isNoFullKeyboard == true)
                        {
                            TextBlock tbn = placeOrder.Template.FindName("btnName", placeOrder) as TextBlock;
                            if (tbn != null)
                            {
                                if (x.quickkeys.Trim() != "")
                                {
                                    if (tbn.Text != x.functionName + "(" + x.quickkeys + ")") tbn.Text = x.functionName + "(" + x.quickkeys + ")";
                                }
                                else
                                {
                                    if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                                }
                            }
                        }
                        else
                        {
                            TextBlock tbn = placeOrder.Template.FindName("btnName", placeOrder) as TextBlock;
                            if (tbn != null)
                            {
                                if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                            }
                        }
                        break;
                    // Change-waiter button, with the same caption rule.
                    case "2004":
                        //pvno：2004 服务员 btnChangeWaiter
                        if (isNoFullKeyboard == true)
                        {
                            TextBlock tbn = btnChangeWaiter.Template.FindName("btnName", btnChangeWaiter) as TextBlock;
                            if (tbn != null)
                            {
                                if (x.quickkeys.Trim() != "")
                                {
                                    if (tbn.Text != x.functionName + "(" + x.quickkeys + ")") tbn.Text = x.functionName + "(" + x.quickkeys + ")";
                                }
                                else
                                {
                                    if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                                }
                            }
                        }
                        else
                        {
                            TextBlock tbn = btnChangeWaiter.Template.FindName("btnName", btnChangeWaiter) as TextBlock;
                            if (tbn != null)
                            {
                                if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                            }
                        }
                        break;
                    // Open-table button, with the same caption rule.
                    case "2006":
                        //pvno：2006 开台
                        if (isNoFullKeyboard == true)
                        {
                            TextBlock tbn = NewOpenTable.Template.FindName("btnName", NewOpenTable) as TextBlock;
                            if (tbn != null)
                            {
                                if (x.quickkeys.Trim() != "")
                                {
                                    if (tbn.Text != x.functionName + "(" + x.quickkeys + ")") tbn.Text = x.functionName + "(" + x.quickkeys + ")";
                                }
                                else
                                {
                                    if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                                }
                            }
                        }
                        else
                        {
                            TextBlock tbn = NewOpenTable.Template.FindName("btnName", NewOpenTable) as TextBlock;
                            if (tbn != null)
                            {
                                if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                            }
                        }
                        break;
                    // pvno 2002 sets the caption of the batchRemark button in the same way.
                    case "2002":

                        if (isNoFullKeyboard == true)
                        {
                            TextBlock tbn = batchRemark.Template.FindName("btnName", batchRemark) as TextBlock;
                            if (tbn != null)
                            {
                                if (x.quickkeys.Trim() != "")
                                {
                                    if (tbn.Text != x.functionName + "(" + x.quickkeys + ")") tbn.Text = x.functionName + "(" + x.quickkeys + ")";
                                }
                                else
                                {
                                    if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                                }
                            }
                        }
                        else
                        {
                            TextBlock tbn = batchRemark.Template.FindName("btnName", batchRemark) as TextBlock;
                            if (tbn != null)
                            {
                                if (tbn.Text != x.functionName) tbn.Text = x.functionName;
                            }
                        }
                        break;
                }

            }
        }
        /// <summary>
        /// Log entries are written under the localized str_Orderinterface category. Every failure
        /// is swallowed here, including a missing resource, so logging from inside a catch block
        /// can never throw again.
        /// </summary>
        private void WriteLog(string content)
        {
            try
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Orderinterface").ToString(), content);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Return or Down in the search box acts on the first dish shown in the result area, and
        /// only when the box is not empty. Other keys pass through untouched.
        /// </summary>
        private void DishesNoToSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // In full keyboard mode the results are MnemonicDishesControl items in gdDishes.
                // Otherwise they are DishesControl items in grdDishes, and the two branches handle
                // them differently.
                if (Public.isFullKeyboard == true)
                {
                    if ((e.Key == Key.Return || e.Key == Key.Down))
                    {
                        if ((gdDishes.Children.Count > 0) && (DishesNoToSearch.Text != ""))
                        {
                            // Only the first child, the top result, is considered.
                            MnemonicDishesControl ctrDishes = gdDishes.Children[0] as MnemonicDishesControl;
                            if (ctrDishes != null)
                            {
                                // The key is forwarded only if the result control really took
                                // focus. It is highlighted with the colorf2f2f2 brush, and the
                                // same key event is passed to its own key handler, so Return or
                                // Down carries on inside the result list.
                                ctrDishes.Focus();

                                if (ctrDishes.IsFocused is true)
                                {
                                    (ctrDishes.FindName("MnemonicDishesGrid") as Grid).Background = new SolidColorBrush(colorf2f2f2);
                                    MnemonicDishesCtl_PreviewKeyDown(ctrDishes, e);
                                }
                                else
                                {
                                    // If focus cannot move to the result, the search box is
                                    // cleared and a not-found toast is shown.
                                    DishesNoToSearchCler();
                                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // On-screen keyboard mode: the top result is ordered directly if it truly
                    // matches what was typed.
                    if (e.Key == Key.Return || e.Key == Key.Down)
                    {
                        if ((grdDishes.Children.Count > 0) && (DishesNoToSearch.Text != ""))
                        {
                            DishesControl ctrDishes = grdDishes.Children[0] as DishesControl;
                            if (ctrDishes != null)
                            {
                                // Either match is enough. In the first, the dish number and the
                                // typed text are both left-padded with '0' to the width
                                // dishesNoStrLength gives for that dish number, and the typed side
                                // also goes through getDishesNoToSearchStr; if that width were 4,
                                // both "12" and dish "12" would become "0012". In the second, any
                                // barcode of the dish equals the typed text, compared in upper
                                // case.
                                if (ctrDishes.dishesclass.dishesNo.PadLeft(PublicClass.dishesNoStrLength(ctrDishes.dishesclass.dishesNo), '0')
                               == getDishesNoToSearchStr(DishesNoToSearch.Text.Trim().PadLeft(PublicClass.dishesNoStrLength(ctrDishes.dishesclass.dishesNo), '0'))
                               || ctrDishes.dishesclass.dishesdns.Where(t => t.barcode.ToUpper() == getDishesNoToSearchStr(DishesNoToSearch.Text.Trim().ToUpper())).Count() > 0)
                                {
                                    // A result that matches but is hidden is treated as not found.
                                    // ctrDishes_MouseDown is called with a null event, as if the
                                    // dish had been clicked.
                                    if (ctrDishes.Visibility == Visibility.Visible)
                                    {
                                        ctrDishes_MouseDown(ctrDishes, null);
                                    }
                                    else
                                    {
                                        DishesNoToSearchCler();
                                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                                    }
                                }
                                else
                                {
                                    DishesNoToSearchCler();
                                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                                }
                            }
                            else
                            {
                                DishesNoToSearchCler();
                                Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                            }
                            // Focus goes back to the search box in every case, so the next number
                            // can be typed at once.
                            DishesNoToSearch.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("DishesNoToSearch_PreviewKeyDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 订单明细切换
        /// <summary>
        ///订单明细放大
        /// </summary>

        private void DetailOpen_MouseDown(object sender, RoutedEventArgs e)
        {
            // Widens the ordered-items panel across two columns and adds the extra detail columns
            // to each ordered row.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Invoke runs the delegate synchronously on the UI thread, which is already the
                // calling thread when WPF raises this event.
                this.Dispatcher.Invoke((Action)delegate ()
                {
                    // Goes on only if DishesWindowShow can resolve an element named gdYxd.
                    Grid g1 = DishesWindowShow.FindName("gdYxd") as Grid;
                    if (g1 != null)
                    {
                        // The right margin shrinks to 1 and the panel spans two columns. The title
                        // row is shown, and the open button is swapped for the collapse button.
                        gdYxd.Margin = new Thickness(21, -18, 1, 11);
                        Grid.SetColumnSpan(gdYxd, 2);
                        gdYxdTitle.Visibility = Visibility.Visible;
                        DetailOpen.Visibility = Visibility.Hidden;
                        DetailTakeBack.Visibility = Visibility.Visible;
                        // Every child of gdAlreadyOrder is cast to AlreadyOrderControl. The detail
                        // columns are added only once per row.
                        foreach (AlreadyOrderControl AlreadyOrderItem in gdAlreadyOrder.Children)
                        {
                            if (AlreadyOrderItem != null)
                            {
                                Grid g2 = AlreadyOrderItem.FindName("gdMain") as Grid;
                                if (g2 != null)
                                {
                                    // A row with three or more columns is taken as already
                                    // expanded, and the whole loop stops there rather than moving
                                    // on to the next row. Rows are therefore expected to be
                                    // expanded together, and columns added here are not removed by
                                    // DetailTakeBack.
                                    if (g2.ColumnDefinitions.Count >= 3)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // Adds eight columns, indexes 2 to 9, each with one
                                        // 14-point centred label placed in the column of the same
                                        // index.
                                        for (int i = 2; i < 10; i++)
                                        {
                                            Label la = new Label();
                                            la.FontSize = 14;
                                            // Rows with a negative count draw their labels in
                                            // colorFFF96062. All other rows use color333333.
                                            if (AlreadyOrderItem.menuclass.count < 0)
                                            {
                                                la.Foreground = new SolidColorBrush(colorFFF96062);
                                            }
                                            else
                                            {
                                                la.Foreground = new SolidColorBrush(color333333);
                                            }
                                            la.HorizontalAlignment = HorizontalAlignment.Center;
                                            la.Margin = new Thickness(0, 7, 0, 0);
                                            switch (i)
                                            {
                                                // Column 2, minimum width 72 and right-aligned: the
                                                // send time as HH:mm.
                                                case 2:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 72 });
                                                    la.HorizontalAlignment = HorizontalAlignment.Right;
                                                    la.Content = AlreadyOrderItem.menuclass.sendtime.ToString("HH:mm");
                                                    break;
                                                // Columns 3 and 4, minimum widths 50 and 65: the
                                                // waiterepname and useepname values.
                                                case 3:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 50 });
                                                    la.Content = AlreadyOrderItem.menuclass.waiterepname;
                                                    break;
                                                case 4:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 65 });
                                                    la.Content = AlreadyOrderItem.menuclass.useepname;
                                                    break;
                                                // Column 5, minimum width 110: the device number, or
                                                // "-" when it is null or empty.
                                                case 5:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 110 });
                                                    if (string.IsNullOrEmpty(AlreadyOrderItem.menuclass.deviceno))
                                                    {
                                                        la.Content = "-";
                                                    }
                                                    else
                                                    {
                                                        la.Content = AlreadyOrderItem.menuclass.deviceno;
                                                    }
                                                    break;
                                                // Column 6: the callend time as HH:mm, or "-" when
                                                // it has no value.
                                                case 6:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition());
                                                    if (!AlreadyOrderItem.menuclass.callend.HasValue)
                                                    {
                                                        la.Content = "-";
                                                    }
                                                    else
                                                    {
                                                        la.Content = AlreadyOrderItem.menuclass.callend.Value.ToString("HH:mm");
                                                    }
                                                    break;
                                                // Column 7: when hurrytime equals sendtime the item
                                                // counts as never hurried and "-" is shown.
                                                // Otherwise the hurry time is shown as HH:mm.
                                                case 7:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition());
                                                    if (AlreadyOrderItem.menuclass.sendtime == AlreadyOrderItem.menuclass.hurrytime)
                                                    {
                                                        la.Content = "-";
                                                    }
                                                    else
                                                    {
                                                        la.Content = AlreadyOrderItem.menuclass.hurrytime.ToString("HH:mm");
                                                    }
                                                    break;
                                                // Column 8 uses the same equal-times test, showing
                                                // "-" or the urgedishcount value.
                                                case 8:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition());
                                                    if (AlreadyOrderItem.menuclass.sendtime == AlreadyOrderItem.menuclass.hurrytime)
                                                    {
                                                        la.Content = "-";
                                                    }
                                                    else
                                                    {
                                                        la.Content = AlreadyOrderItem.menuclass.urgedishcount;
                                                    }
                                                    break;
                                                // Column 9 shows detailstatustime only when
                                                // detailStatus is 2, and "-" for every other status.
                                                case 9:
                                                    g2.ColumnDefinitions.Add(new ColumnDefinition());
                                                    if (AlreadyOrderItem.menuclass.detailStatus == 2)
                                                    {
                                                        la.Content = AlreadyOrderItem.menuclass.detailstatustime.ToString("HH:mm");
                                                    }
                                                    else
                                                    {
                                                        la.Content = "-";
                                                    }
                                                    break;
                                            }
                                            Grid.SetColumn(la, i);
                                            g2.Children.Add(la);
                                        }
                                    }
                                }
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                WriteLog("DetailOpen_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Puts the ordered-items panel back to its single-column layout: right margin 11 and
        /// column span 1, title hidden, buttons swapped back. The detail columns added to the rows
        /// stay in place.
        /// </summary>
        private void DetailTakeBack_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.Dispatcher.Invoke((Action)delegate ()
                {
                    Grid g1 = DishesWindowShow.FindName("gdYxd") as Grid;
                    if (g1 != null)
                    {
                        gdYxd.Margin = new Thickness(21, -18, 11, 11);
                        Grid.SetColumnSpan(gdYxd, 1);
                        gdYxdTitle.Visibility = Visibility.Hidden;
                        DetailOpen.Visibility = Visibility.Visible;
                        DetailTakeBack.Visibility = Visibility.Hidden;
                    }
                });
            }
            catch (Exception ex)
            {
                WriteLog("DetailTakeBack_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Moving the mouse over the title control sends keyboard focus to txt_focus each time the
        /// event fires.
        /// </summary>
        private void windowTitleControl1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                txt_focus.Focus();
            }
            catch (Exception ex)
            {
                WriteLog("windowTitleControl1_MouseMove出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 滚动条上下翻页
        /// <summary>
        /// Pressing the down arrow swaps both arrow images to their pressed state and pages the
        /// list in view. The already-ordered list is paged when gdYxd is visible, and the pending
        /// list otherwise.
        /// </summary>
        private void Image_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ImgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/down-on.png", UriKind.Relative));
                Imgdown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/down-on.png", UriKind.Relative));
                if (gdYxd.Visibility == Visibility.Visible)
                {
                    //已点菜明细向下滚动
                    double scrollableHeight = gdAlreadyOrderSV.ScrollableHeight;
                    // The viewer's Tag holds the paging direction. At the top it becomes "down".
                    // At the bottom it becomes "up" and the view jumps back to the top without
                    // paging on that click. For example, with a scrollable height of 600 and a
                    // page of 300, clicks move the offset 0 to 300, then 300 to 600, then 600 back
                    // to 0 (Tag "up"), then 0 to 300 again.
                    double offset = gdAlreadyOrderSV.VerticalOffset;
                    if (offset == 0)
                    {
                        gdAlreadyOrderSV.Tag = "down";
                    }
                    else if (offset == scrollableHeight)
                    {
                        gdAlreadyOrderSV.Tag = "up";
                        gdAlreadyOrderSV.ScrollToHome();
                    }

                    // A list that cannot scroll stays at offset 0 with Tag "down", so PageDown is
                    // called but has nothing to move.
                    if (gdAlreadyOrderSV.Tag.ToString() == "down")
                    {
                        gdAlreadyOrderSV.PageDown();
                    }
                }
                else
                {
                    //点菜明细向下滚动
                    double scrollableHeight = gdOrderSV.ScrollableHeight;
                    // The same direction rule applied to the pending-order viewer.
                    double offset = gdOrderSV.VerticalOffset;
                    if (offset == 0)
                    {
                        gdOrderSV.Tag = "down";
                    }
                    else if (offset == scrollableHeight)
                    {
                        gdOrderSV.Tag = "up";
                        gdOrderSV.ScrollToHome();
                    }

                    if (gdOrderSV.Tag.ToString() == "down")
                    {
                        gdOrderSV.PageDown();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("Image_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Releasing the arrow puts both images back to their normal state.
        /// </summary>
        private void Image_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ImgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/down.png", UriKind.Relative));
                Imgdown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/down.png", UriKind.Relative));
            }
            catch (Exception ex)
            {
                WriteLog("Image_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion


        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // The two teardown steps run in order inside one try. If the first throws, the timer
            // stop is skipped and the exception is ignored.
            try
            {
                /*智能推菜：释放*/
                reduceDoGetIntelligenceWorkEvent();
                Auto60sTimerStop();//画面销毁，释放60s定时器
            }
            catch (Exception)
            {
            }
        }

        #region 快捷键管理

        /// <summary>
        /// 打开虚拟键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {
            // With the full keyboard setting on, the on-screen keyboard is never shown.
            if (Public.isFullKeyboard)
            {
                return;
            }


            // Turning IsOpen off and then on reopens the popup even if it was already open.
            // focusedTextBox records which box is being edited, for code that reads it later.
            popupKeyboards.IsOpen = false;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // StaysOpen is true only when the box already has keyboard focus. Otherwise the popup
            // closes on the next click outside it, as WPF does when StaysOpen is false.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// 关闭虚拟键盘
        /// </summary>
        private void CloseKeyboards()
        {
            // The null check lets this run before CreateKeyboards has built the popup, for example
            // from Window_SizeChanged.
            if (!Public.isFullKeyboard && popupKeyboards != null)
            { 

                popupKeyboards.IsOpen = false;
            }
        }

        /// <summary>
        /// Builds the popup keyboard bound to the given text box. With RelativePoint placement and
        /// a vertical offset equal to grdDishes' height at that moment, the popup sits at the
        /// bottom edge of grdDishes. Each call makes a new popup and adds it to grdDishes, and the
        /// field then refers to the newest one.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.RelativePoint;
            popupKeyboards.PlacementTarget = this.grdDishes;
            popupKeyboards.VerticalOffset = this.grdDishes.ActualHeight;
            popupKeyboards.PopupAnimation = PopupAnimation.None;
            popupKeyboards.IsOpen = false;

            // The keyboard's Close event is routed through KeyBoards_Close to CloseKeyboards,
            // which hides the popup without removing it.
            KeyBoards kb = new KeyBoards(textBox);
            kb.Close += KeyBoards_Close;
            popupKeyboards.Child = kb;
            this.grdDishes.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// 点击TextBox打开虚拟键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();

            // The box is focused first, so OpenKeyboards sees IsKeyboardFocused as true and keeps
            // the popup open. The popup is only reopened when it is closed, and popupKeyboards
            // must already exist.
            if (!Public.isFullKeyboard && popupKeyboards.IsOpen == false)
            {
                OpenKeyboards(sender as TextBox);
            }
        }

        /// <summary>
        /// Losing focus closes the on-screen keyboard. CloseKeyboards does nothing in full keyboard
        /// mode.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        #endregion
    }
}
