/*
 * Drives the quick-search (mnemonic) dish list shown in gdDishes and loads a table's
 * already-ordered dishes. Mouse handlers and keyboard handlers share one highlight scheme: a row's
 * MnemonicDishesGrid background is set to colorf2f2f2 to mark it and back to colorWhite to clear
 * it. Up/Down moves that highlight and focus between rows, and Enter hands focus to the row's
 * quantity textbox through the shared field se. AlreadyOrder_Load queries the dish service for a
 * table and copies the first result into setRequestsClass.tableInfoList[0] and
 * TableAlreadyOrderReturnCls before redrawing the ordered-dish grid. The methods catch exceptions
 * and write them to WriteLog instead of letting them escape.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    #region 菜品事件

    public partial class DishesWindow
    {
        #region 助记菜品操作
        /// <summary>
        /// 助记码点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                WriteLog("过滤的菜品鼠标按下事件");
                // Passes the double-clicked control to the shared dish handler with fixed
                // arguments. Thread.Sleep then blocks the calling UI thread for 200 ms before this
                // handler returns.
                DishesOrMnemonicDishesMouseDown(sender, 1,0,true);
                Thread.Sleep(200);
            }
            catch (Exception ex)
            {
                WriteLog($"MnemonicDishesCtl_MouseDoubleClick出错:{ex.Source}{ex.InnerException}{ex.Message}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// 上下键滚轴事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                MnemonicDishesControl MicDishesCtl = sender as MnemonicDishesControl;
                // Navigation uses the control's grid row as its index into gdDishes.Children, so
                // each child must sit in the row equal to its position. For example, the control
                // in row 2 is Children[2], and Down moves to Children[3].
                var row = Grid.GetRow(MicDishesCtl);
                if (e.Key == Key.Down)
                {
                    // On the last row Down does nothing; with 5 children, row 4 gives 4 + 1 < 5,
                    // which is false.
                    if (row + 1 < gdDishes.Children.Count)
                    {
                        MnemonicDishesControl PerMicDishesCtl = gdDishes.Children[row] as MnemonicDishesControl;
                        // The leave and enter handlers are called directly with null args to move
                        // the highlight. Focus then makes the next key press reach the new
                        // control's PreviewKeyDown.
                        MnemonicDishesCtl_MouseLeave(PerMicDishesCtl, null);
                        MnemonicDishesControl lastMicDishesCtl = gdDishes.Children[row + 1] as MnemonicDishesControl;
                        MnemonicDishesCtl_MouseEnter(lastMicDishesCtl, null);
                        lastMicDishesCtl.Focus();
                    }
                }
                else if (e.Key == Key.Up)
                {
                    // Up is ignored on row 0.
                    if (row - 1 >= 0)
                    {
                        MnemonicDishesControl PerMicDishesCtl = gdDishes.Children[row] as MnemonicDishesControl;
                        MnemonicDishesCtl_MouseLeave(PerMicDishesCtl, null);
                        MnemonicDishesControl lastMicDishesCtl = gdDishes.Children[row - 1] as MnemonicDishesControl;
                        MnemonicDishesCtl_MouseEnter(lastMicDishesCtl, null);
                        lastMicDishesCtl.Focus();
                    }
                }
                else if (e.Key == Key.Return)
                {
                    KeyCbStartOrCbPointRemove();
                    // Queues keyboard focus and select-all on this row's quantity box; the queued
                    // work runs after this handler returns.
                    MicDishesCtlGetLinetext(MicDishesCtl);

                    var txtquantity = MicDishesCtl.FindName("txtbEcou") as TextBox;
                    // Pack dishes and dishes with dishesChangnameFlag set replay this same Enter
                    // event into the quantity box's own PreviewKeyDown and LostFocus handlers.
                    // Those handlers therefore run at once, as if Enter had been pressed in the
                    // box.
                    if (MicDishesCtl.dishesclass.dishesPackFlag == 1)
                    {
                        txtquantity.Visibility = Visibility.Visible;
                        txtMnemonicDishesCtl_PreviewKeyDown(txtquantity, e);
                        txtMnemonicDishesCtl_LostFocus(txtquantity, e);
                    }
                    else if (MicDishesCtl.dishesclass.dishesChangnameFlag == 1)
                    {
                        txtquantity.Visibility = Visibility.Visible;
                        txtMnemonicDishesCtl_PreviewKeyDown(txtquantity, e);
                        txtMnemonicDishesCtl_LostFocus(txtquantity, e);
                    }
                    else
                    {
                        // Other dishes only reveal the CountName label, when the template has one,
                        // together with the quantity box.
                        var countNameCtl = MicDishesCtl.FindName("CountName") as TextBlock;
                        if (countNameCtl != null)
                        {
                            countNameCtl.Visibility = Visibility.Visible;
                        }
                        txtquantity.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog($"MnemonicDishesCtl_PreviewKeyDown出错:{ex.Source}{ex.InnerException}{ex.Message}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// 助记码菜品去控件中找文本框
        /// </summary>
        /// <param name="MicDishesCtl"></param>
        private void MicDishesCtlGetLinetext(MnemonicDishesControl MicDishesCtl)
        {
            try
            {
                var txtquantity = MicDishesCtl.FindName("txtbEcou") as TextBox;
                // The box is kept in field se, and the queued lambda reads se only when it runs.
                // If another call replaces se before that, the newer box gets the focus.
                se = txtquantity;

                //延迟焦点选中,主要解决快捷键加菜之后,进入textbox的全选中效果
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    Keyboard.Focus(se);
                    se.SelectAll();
                }));
                txtquantity = null;
                MicDishesCtl = null;
                return;
            }
            catch (Exception ex)
            {
                WriteLog($"MicDishesCtlGetLinetext出错:{ex.Source}{ex.InnerException}{ex.Message}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// 助记码菜鼠标离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                var mnemonicDish = sender as MnemonicDishesControl;
                // There is no null check here. A sender that is not a MnemonicDishesControl, or a
                // template without MnemonicDishesGrid, throws, and the exception is only logged.
                var mnemonicGrid = mnemonicDish.FindName("MnemonicDishesGrid") as Grid;
                // A new brush is created on each call, so MouseDown recognises highlighted rows by
                // their colour string, not by brush reference.
                mnemonicGrid.Background = new SolidColorBrush(colorWhite);

            }
            catch (Exception ex)
            {
                WriteLog($"MnemonicDishesCtl_MouseLeave出错:{ex.Source}{ex.InnerException}{ex.Message}{ex.StackTrace}");
            }
        }
        /// <summary>
        /// 助记码菜鼠标移动上去事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                MnemonicDishesControl mnemonicDish = sender as MnemonicDishesControl;
                if (mnemonicDish != null)
                {
                    var mnemonicGrid = mnemonicDish.FindName("MnemonicDishesGrid") as Grid;
                    // This colour marks the current row for both keyboard navigation and
                    // MouseDown.
                    mnemonicGrid.Background = new SolidColorBrush(colorf2f2f2); ;
                }
            }
            catch (Exception ex)
            {
                WriteLog($"MnemonicDishesCtl_MouseEnter出错:{ex.Source}{ex.InnerException}{ex.Message}{ex.StackTrace}");
            }
        }
        /// <summary>
        /// 助记菜品按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnemonicDishesCtl_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the routed event handled stops it from reaching parent elements. e is
                // null when code calls this handler directly.
                e.Handled = true;
            }
        
            try
            {
                MnemonicDishesControl mnemonicDish = sender as MnemonicDishesControl;
                if (mnemonicDish != null)
                {
                    //首先恢复所有控件的原始背景色
                    for (int i = 0; i < gdDishes.Children.Count; i++)
                    {
                        MnemonicDishesControl temp = gdDishes.Children[i] as MnemonicDishesControl;
                        var btit = temp.FindName("MnemonicDishesGrid") as Grid;
                        // SolidColorBrush.ToString yields #AARRGGBB, lowered here, so only rows
                        // whose brush has exactly that colour are reset before the clicked row is
                        // highlighted. A child that is not a MnemonicDishesControl makes temp null
                        // and throws; the exception is logged, and the click highlight is skipped.
                        if (btit.Background.ToString().ToLower() == "#fff2f2f2")
                        {
                            MnemonicDishesCtl_MouseLeave(temp, null);
                        }
                    }
                    //选中的菜改变为浅灰色
                    MnemonicDishesCtl_MouseEnter(mnemonicDish, null);
                    // Focus lets Up, Down and Enter continue from the clicked row.
                    mnemonicDish.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog($"MnemonicDishesCtl_MouseDown出错:{ex.Source}{ex.InnerException}{ex.Message}{ex.StackTrace}");
            }

        }
        #endregion
       /// <summary>
       /// 已下单菜品
       /// </summary>
       /// <param name="tableno">点餐台台号</param>
       /// <param name="sumflag">类二联，1时是合并结果集，去掉鼠标按下事件，才能正常显示字体，0显示明细，字体能正常显示</param>
       /// <param name="hzmxFlag">1：不需要合并明细</param>
       /// <returns>是否执行成功</returns>
        public bool AlreadyOrder_Load(string tableno, int sumflag, int hzmxFlag)
        {
            try
            {
                AlreadyOrderRequestClass alreadyOrderInfo = new AlreadyOrderRequestClass();
                alreadyOrderInfo.tableno = tableno;
                alreadyOrderInfo.epno = Public.LoginNo;
                alreadyOrderInfo.type = 0;
                alreadyOrderInfo.computerIp = Public.LocalIpV4HostIP;
                // A sumflag of 0 sends flag 1; any other value, including 1, sends flag 0.
                if (sumflag == 0)
                {
                    alreadyOrderInfo.flag = 1;
                }
                else
                {
                    alreadyOrderInfo.flag = 0;
                }
                var api = new DishesQueryService().GetAlreadyDishes(alreadyOrderInfo,true);
                //验证是否出错了
                if (api == null)
                {
                    // A null reply returns false with no message or log.
                    return false;
                }
                string msg = api.msg;
                if (api.code != "0")
                {
                    // A non-zero code shows the server's msg in a modal box owned by this window,
                    // with its caption taken from resource str_Systemnote, then returns false.
                    string msgcaption = Application.Current.TryFindResource("str_Systemnote").ToString();
                    MsgBox msgbox = new MsgBox(msgcaption, msg, MsgBoxButton.OK, MsgBoxImage.Error);
                    msgbox.Owner = this;
                    msgbox.ShowInTaskbar = false;
                    msgbox.ShowDialog();                
                    return false;
                }

                //已点菜品List
                TableAlreadyOrderReturnCls = api.list.FirstOrDefault();
                if (getfromWindowFlagClass.FuPingOpenFlag)
                {
                    // When FuPingOpenFlag is set, the whole first result is also stored on
                    // setRequestsClass for that display.
                    setRequestsClass.FuPinggetMenuByTableModel = TableAlreadyOrderReturnCls;
                }
                
                // If api.list was empty, FirstOrDefault left TableAlreadyOrderReturnCls null and
                // this line throws. The outer catch then logs the error and the method returns
                // false.
                setRequestsClass.tableInfoList[0].orderDishesList = TableAlreadyOrderReturnCls.list;
                setRequestsClass.tableInfoList[0].consume = TableAlreadyOrderReturnCls.consume;
                
                    // Only a sumflag of 0 or 1 redraws the grid; other values store the data but
                    // skip loading.
                    if (sumflag == 0 || sumflag == 1)
                    {
                        LoadgdAlreadyOrders(setRequestsClass.tableInfoList[0].orderDishesList,sumflag);
                        // Errors while copying the FuPing fields are swallowed without logging, so
                        // the method still returns true once the grid has loaded.
                        try
                        {
                            if (getfromWindowFlagClass.FuPingOpenFlag)
                            {
                                setRequestsClass.tableInfoList[0].billno = TableAlreadyOrderReturnCls.billno;
                                setRequestsClass.tableInfoList[0].consume = TableAlreadyOrderReturnCls.consume;
                                // totalconsume receives the same consume value as consume.
                                setRequestsClass.tableInfoList[0].totalconsume = TableAlreadyOrderReturnCls.consume;
                                setRequestsClass.tableInfoList[0].member = TableAlreadyOrderReturnCls.member;
                                setRequestsClass.tableInfoList[0].printlines = TableAlreadyOrderReturnCls.printlines;
                                setRequestsClass.tableInfoList[0].tablename = TableAlreadyOrderReturnCls.tablename;
                                setRequestsClass.tableInfoList[0].tableno = TableAlreadyOrderReturnCls.tableno;
                                setRequestsClass.tableInfoList[0].useepname = TableAlreadyOrderReturnCls.useepname;
                                setRequestsClass.tableInfoList[0].teaname = TableAlreadyOrderReturnCls.teaname;
                                setRequestsClass.tableInfoList[0].servicename = TableAlreadyOrderReturnCls.servicename;
                                // Runs only after tableInfoList[0] holds all the copied header
                                // fields.
                                AssembleFuPingInformation();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                // True means the reply was accepted and its first entry was stored, even if a
                // later FuPing step failed silently.
                return true;
            }
            catch (Exception ex)
            {
                WriteLog($"AlreadyOrder_Load出错:{ex.Source}{ex.InnerException}{ex.Message}{ex.StackTrace}");
                return false;
            }
        }
    }
    #endregion

}
