/*
 * Wires the ordering window's keyboard shortcuts and runs its exit path. InitQuickKeys rebuilds
 * the command bindings: each action gets a menu item, a command keyed from the user's quick-key
 * settings, and a binding whose Executed handler calls a Quick method. That method then calls the
 * matching click handler with null arguments. The checkout binding can be removed and re-added on
 * its own. Back leads through QuickBack and BackChoice to place, clear or save unsent lines, then
 * EndOperate and WindowCloseFlushMemory close the window; each step logs its own exceptions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Diagnostics;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Plugger;
using System.ComponentModel.Composition;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// dishes.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        /// Builds every shortcut binding from scratch, so it can be called again to pick up changed
        /// key settings. Any exception stops the remaining bindings from being added and is only
        /// logged.
        /// </summary>
        private void InitQuickKeys()
        {
            try
            {
                // Shared out parameter reused by each GetUserQuickKeyByPvno call below; it is
                // overwritten every time, so each command's modifier depends only on its own
                // lookup.
                string quickKeys;
                // Clearing first keeps repeated calls from stacking duplicate bindings; this also
                // drops cbStart and cbPoint, which are added back at the end.
                this.CommandBindings.Clear();
                //帮助
                menuItemHelp = new MenuItem();
                menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                // Help is fixed to F1 with no modifier and does not consult the user's quick-key
                // settings, unlike most actions below.
                PelvaViaAppCommands cHelp = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = cHelp.MyCommand;
                CommandBinding cbHelp = new CommandBinding();
                cbHelp.Command = cHelp.MyCommand;
                cbHelp.Executed += CbHelp_Executed;
                this.CommandBindings.Add(cbHelp);

                //返回
                menuItemBack = new MenuItem();
                menuItemBack.Header = Application.Current.TryFindResource("str_Return").ToString();
                menuItemBack.Name = "Return";
                // Back is likewise fixed to Escape with no modifier.
                PelvaViaAppCommands cBack = new PelvaViaAppCommands(Key.Escape, ModifierKeys.None, menuItemBack.Header.ToString());
                menuItemBack.Command = cBack.MyCommand;
                CommandBinding cbBack = new CommandBinding();
                cbBack.Command = cBack.MyCommand;
                cbBack.Executed += cbBack_Executed;
                this.CommandBindings.Add(cbBack);

                //餐前备注f11
                menuItemF11 = new MenuItem();
                menuItemF11.Header = Application.Current.TryFindResource("str_Annotation").ToString();
                menuItemF11.Name = "Annotation";
                // The key comes from the user's settings for this action's code, with the header
                // passed along. When the returned quickKeys text is null or empty the command has
                // no modifier, otherwise it needs Ctrl. The same pattern repeats for every
                // configurable action below.
                PelvaViaAppCommands cF11 = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("2002", menuItemF11.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemF11.Header.ToString());
                menuItemF11.Command = cF11.MyCommand;
                CommandBinding cbCanPreF11 = new CommandBinding();
                cbCanPreF11.Command = cF11.MyCommand;
                cbCanPreF11.Executed += CbF11_Executed;
                this.CommandBindings.Add(cbCanPreF11);

                //服务员换人dless
                menuItemF3 = new MenuItem();
                menuItemF3.Header = Application.Current.TryFindResource("str_Attendant").ToString();
                menuItemF3.Name = "Attendant";
                PelvaViaAppCommands cF3 = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("2004", menuItemF3.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemF3.Header.ToString());
                menuItemF3.Command = cF3.MyCommand;
                CommandBinding cbChangeWaiterF3 = new CommandBinding();
                cbChangeWaiterF3.Command = cF3.MyCommand;
                cbChangeWaiterF3.Executed += CbF3_Executed;
                this.CommandBindings.Add(cbChangeWaiterF3);

                //下单plus
                menuItemPlus = new MenuItem();
                menuItemPlus.Header = Application.Current.TryFindResource("str_Order").ToString();
                menuItemPlus.Name = "Order";
                PelvaViaAppCommands cPlus = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("2003", menuItemPlus.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemPlus.Header.ToString());
                menuItemPlus.Command = cPlus.MyCommand;
                CommandBinding cbPlus = new CommandBinding();
                cbPlus.Command = cPlus.MyCommand;
                cbPlus.Executed += CbPlus_Executed;
                this.CommandBindings.Add(cbPlus);

                //新单sprit
                menuItemSprit = new MenuItem();
                menuItemSprit.Header = Application.Current.TryFindResource("str_Neworder").ToString();
                menuItemSprit.Name = "Neworder";
                PelvaViaAppCommands cSprit = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("2006", menuItemSprit.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemSprit.Header.ToString());
                menuItemSprit.Command = cSprit.MyCommand;
                CommandBinding cbSprit = new CommandBinding();
                cbSprit.Command = cSprit.MyCommand;
                cbSprit.Executed += CbSprit_Executed;
                this.CommandBindings.Add(cbSprit);

                //点菜f2
                menuItemF2 = new MenuItem();
                menuItemF2.Header = Application.Current.TryFindResource("str_Orderlist").ToString();
                menuItemF2.Name = "Orderlist";
                PelvaViaAppCommands cF2 = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3007", menuItemF2.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemF2.Header.ToString());
                menuItemF2.Command = cF2.MyCommand;
                CommandBinding cbCustomerF2 = new CommandBinding();
                cbCustomerF2.Command = cF2.MyCommand;
                cbCustomerF2.Executed += CbF2_Executed;
                this.CommandBindings.Add(cbCustomerF2);

                //催菜f6
                menuItemF6 = new MenuItem();
                menuItemF6.Header = Application.Current.TryFindResource("str_Urge").ToString();
                menuItemF6.Name = "Urge";
                PelvaViaAppCommands cF6 = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3001", menuItemF6.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemF6.Header.ToString());
                menuItemF6.Command = cF6.MyCommand;
                CommandBinding cbgrdDishestypeF6 = new CommandBinding();
                cbgrdDishestypeF6.Command = cF6.MyCommand;
                cbgrdDishestypeF6.Executed += CbF6_Executed;
                this.CommandBindings.Add(cbgrdDishestypeF6);

                //转菜f7
                menuItemF7 = new MenuItem();
                menuItemF7.Header = Application.Current.TryFindResource("str_Transfer").ToString();
                menuItemF7.Name = "Transfer";
                PelvaViaAppCommands cF7 = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3003", menuItemF7.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemF7.Header.ToString());
                menuItemF7.Command = cF7.MyCommand;
                CommandBinding cbturndishesF7 = new CommandBinding();
                cbturndishesF7.Command = cF7.MyCommand;
                cbturndishesF7.Executed += CbF7_Executed;
                this.CommandBindings.Add(cbturndishesF7);

                //汇总f8
                menuItemF8 = new MenuItem();
                menuItemF8.Header = Application.Current.TryFindResource("str_Summary").ToString();
                menuItemF8.Name = "Summary";
                PelvaViaAppCommands cF8 = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3004", menuItemF8.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemF8.Header.ToString());
                menuItemF8.Command = cF8.MyCommand;
                CommandBinding cbgdAlreadySumF8 = new CommandBinding();
                cbgdAlreadySumF8.Command = cF8.MyCommand;
                cbgdAlreadySumF8.Executed += CbF8_Executed;
                this.CommandBindings.Add(cbgdAlreadySumF8);

                //退菜minus
                menuItemMinus = new MenuItem();
                menuItemMinus.Header = Application.Current.TryFindResource("str_Dishwithdraw").ToString();
                menuItemMinus.Name = "Dishwithdraw";
                PelvaViaAppCommands cMinus = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3002", menuItemMinus.Header.ToString(), out quickKeys), string.IsNullOrEmpty(quickKeys) ? ModifierKeys.None : ModifierKeys.Control, menuItemMinus.Header.ToString());
                menuItemMinus.Command = cMinus.MyCommand;
                CommandBinding cbMinus = new CommandBinding();
                cbMinus.Command = cMinus.MyCommand;
                cbMinus.Executed += CbMinus_Executed;
                this.CommandBindings.Add(cbMinus);

                //预结算start
                menuItemStart.Header = Application.Current.TryFindResource("str_Presettlement").ToString();
                menuItemStart.Name = "Presettlement";
                // A separate out variable keeps the presettlement lookup apart from the shared
                // quickKeys string.
                string quickKeys1;
                Key quickKey1 = APICommons.GetUserQuickKeyByPvno("3005", menuItemStart.Header.ToString(), out quickKeys1);
                // The command object is kept in a field so it outlives this method, unlike the
                // local commands above.
                pelvaViaAppCommandsStart = new PelvaViaAppCommands(quickKey1, String.IsNullOrEmpty(quickKeys1) ? ModifierKeys.None : ModifierKeys.Control, menuItemStart.Header.ToString());
                menuItemStart.Command = pelvaViaAppCommandsStart.MyCommand;
                cbStart.Command = pelvaViaAppCommandsStart.MyCommand;
                // Detaching before attaching keeps exactly one CbStart_Executed subscription on
                // the reused binding, however many times InitQuickKeys runs.
                try { cbStart.Executed -= CbStart_Executed; } catch (Exception) { }
                cbStart.Executed += CbStart_Executed;
                this.CommandBindings.Add(cbStart);
                // Checkout is bound last through its own method so the same code can re-add it
                // later without rebuilding every other binding.
                CommandBindingsAddcbPoint();
            }
            catch (Exception exs)
            {
                WriteLog("InitQuickKeys出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }

        }

        /// <summary>
        /// Builds or refreshes the checkout shortcut on the reused menuItemPoint and cbPoint
        /// fields. It re-reads the user's key for that action each time and keeps the command in
        /// pelvaViaAppCommandsPoint. It has no try/catch of its own, so callers catch its
        /// exceptions.
        /// </summary>
        private void CommandBindingsAddcbPoint()
        {
            //结账
            menuItemPoint.Header = Application.Current.TryFindResource("str_checkOut").ToString();
            menuItemPoint.Name = "checkOut";
            string quickKeys2;
            Key quickKey2 = APICommons.GetUserQuickKeyByPvno("3006", menuItemPoint.Header.ToString(), out quickKeys2);
            pelvaViaAppCommandsPoint = new PelvaViaAppCommands(quickKey2, String.IsNullOrEmpty(quickKeys2) ? ModifierKeys.None : ModifierKeys.Control, menuItemPoint.Header.ToString());
            menuItemPoint.Command = pelvaViaAppCommandsPoint.MyCommand;
            cbPoint.Command = pelvaViaAppCommandsPoint.MyCommand;
            // Same detach-then-attach step as cbStart, so repeated calls leave a single Executed
            // handler.
            try { cbPoint.Executed -= CbPoint_Executed; } catch (Exception) { }
            cbPoint.Executed += CbPoint_Executed;
            this.CommandBindings.Add(cbPoint);
        }


        /// <summary>
        /// Restores the checkout shortcut after KeyCbStartOrCbPointRemove; despite the name it
        /// touches only cbPoint, not cbStart.
        /// </summary>
        private void KeyCbStartOrCbPointAdd()
        {
            try
            {

                CommandBindingsAddcbPoint();
            }
            catch (Exception exs)
            {
                WriteLog("KeyCbStartOrCbPointAdd出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);

            }
        }
        /// <summary>
        /// Disables the checkout shortcut by detaching its handler and taking cbPoint out of
        /// CommandBindings. The binding object itself is kept, so KeyCbStartOrCbPointAdd can reuse
        /// it.
        /// </summary>
        private void KeyCbStartOrCbPointRemove()
        {
            try
            {
                try { cbPoint.Executed -= CbPoint_Executed; } catch (Exception) { }
                this.CommandBindings.Remove(cbPoint);
            }
            catch (Exception exs)
            {
                WriteLog("KeyCbStartOrCbPointRemove出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键加号下单
        private void CbPlus_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The shortcut handlers follow one shape: the Executed handler calls a Quick
                // method, which calls the on-screen button's handler with null sender and args.
                // Each layer logs and swallows its own exceptions.
                QuickAdd();

            }
            catch (Exception exs)
            {
                WriteLog("CbPlus_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);

            }
        }
        private void QuickAdd()
        {
            try
            {
                // Same path as pressing the place-order button; the null arguments mean
                // placeOrder_Click must not rely on its sender or event args.
                placeOrder_Click(null, null);

            }
            catch (Exception exs)
            {
                WriteLog("QuickAdd出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }


        //快捷键新单Sprit
        private void CbSprit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickSprit();
            }
            catch (Exception exs)
            {
                WriteLog("CbSprit_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickSprit()
        {
            try
            {
                // Opens a new order through the same handler as the new-order button.
                NewOpenTable_Click(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickSprit出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键F2开单已点菜
        private void CbF2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickF2();
            }
            catch (Exception exs)
            {
                WriteLog("CbF2_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickF2()
        {
            try
            {
                // Runs the btnCustomer handler, the same button whose Tag and caption
                // lblWxd_MouseDown resets.
                btnCustomer_Click(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickF2出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }


        //快捷键F6催菜
        private void CbF6_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickF6();
            }
            catch (Exception exs)
            {
                WriteLog("CbF6_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickF6()
        {
            try
            {
                // Runs the dish-type grid's mouse-down handler with null sender and args.
                grdDishestype_MouseDown(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickF6出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键F7转菜
        private void CbF7_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickF7();
            }
            catch (Exception exs)
            {
                WriteLog("CbF7_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickF7()
        {
            try
            {
                // Runs the turndishes mouse-down handler with null arguments.
                turndishes_MouseDown(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickF7出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键F8汇总
        private void CbF8_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickF8();
            }
            catch (Exception exs)
            {
                WriteLog("CbF8_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickF8()
        {
            try
            {
                // Unlike the other shortcuts, this one passes a real sender: the element named
                // gdAlreadySum looked up by name. FindName returns null when no such element
                // exists, and the as cast gives null when it is not a StackPanel, so the handler
                // may still receive null.
                StackPanel sp = this.FindName("gdAlreadySum") as StackPanel;
                gdAlreadySum_MouseDown(sp, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickF8出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键减号退菜
        private void CbMinus_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickMinus();
            }
            catch (Exception exs)
            {
                WriteLog("CbMinus_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickMinus()
        {
            try
            {
                // Runs the backdishes mouse-down handler with null arguments.
                backdishes_MouseDown(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickMinus出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键预结算
        private void CbStart_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickStart();

            }
            catch (Exception exs)
            {
                WriteLog("CbStart_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickStart()
        {
            try
            {
                // Any line still in gdOrder means dishes have not been sent yet, so the
                // presettlement shortcut does nothing until the list is empty. For example, one
                // pending line makes the key press a no-op.
                if (gdOrder.Children.Count > 0)
                {
                    return;
                }
                // Opens presettlement through the same handler as its on-screen button.
                PreBillbtn_Click(null, null);

            }
            catch (Exception exs)
            {
                WriteLog("QuickStart出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键结账
        private void CbPoint_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickPoint();

            }
            catch (Exception exs)
            {
                WriteLog("CbPoint_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        private void QuickPoint()
        {
            try
            {
                // Same guard as QuickStart: checkout by shortcut is ignored while gdOrder holds
                // unsent lines.
                if (gdOrder.Children.Count > 0)
                {
                    return;
                }
                SettleAccounts_Click(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickPoint出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键服务员
        private void CbF3_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickF3();

            }
            catch (Exception exs)
            {
                WriteLog("CbF3_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickF3()
        {
            try
            {
                // Changes the waiter through the same handler as its on-screen button.
                btnChangeWaiter_Click(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickF3出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键菜前备注F11
        private void CbF11_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickF11();

            }
            catch (Exception exs)
            {
                WriteLog("CbF11_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickF11()
        {
            try
            {
                // Opens the batch remark through the same handler as its on-screen button.
                batchRemark_Click(null, null);
            }
            catch (Exception exs)
            {
                WriteLog("QuickF11出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }

        //快捷键Back返回
        private void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The bool returned by QuickBack is dropped here; only callers that use QuickBack
                // directly see it.
                QuickBack();

            }
            catch (Exception exs)
            {
                WriteLog("cbBack_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }

        }

        /// <summary>
        /// Creates the OrderEdit editor for one dish, stores it in the orderEdit field and adds a
        /// new row to gdOrder. Mouse and touch events on the editor, and on its minus and plus text
        /// blocks, are routed to the same handlers. The editor is not added to gdOrder's children
        /// by this method.
        /// </summary>
        private void LoadNoOrder(MenuClass model)
        {
            gdOrder.RowDefinitions.Add(new RowDefinition());
            #region 显示点菜菜肴
            orderEdit = new OrderEdit(model);
            orderEdit.MouseLeftButtonDown += orderEdit_MouseDown;
            orderEdit.TouchDown += orderEdit_MouseDown;
            // The minus and plus controls are looked up by name inside the editor template; if
            // either is missing, its handlers and styling are skipped rather than failing.
            TextBlock txtbJian = orderEdit.FindName("txtbJian") as TextBlock;
            if (txtbJian != null)
            {
                txtbJian.MouseLeftButtonDown += orderEditTxtbJian_MouseDown;
                txtbJian.TouchDown += orderEditTxtbJian_MouseDown;
                // A free dish gets a grey minus button as a visual cue; the click handlers are
                // still attached.
                if (orderEdit.menuclass.freeflag == (int)WindowCommon.FreeFlagSwitch.Yes)
                {
                    System.Windows.Media.BrushConverter brushC3 = new System.Windows.Media.BrushConverter();
                    txtbJian.Background = (SolidColorBrush)brushC3.ConvertFromString("#999999");
                }
            }
            TextBlock txtbJia = orderEdit.FindName("txtbJia") as TextBlock;
            if (txtbJia != null)
            {
                txtbJia.MouseLeftButtonDown += orderEditTxtbJia_MouseDown;
                txtbJia.TouchDown += orderEditTxtbJia_MouseDown;
                // Plus is greyed when the dish is a package flagged as main dish only, or when the
                // dish is free; either condition alone is enough.
                if ((orderEdit.menuclass.packageFlag == (int)WindowCommon.PackageFlagSwitch.Yes && orderEdit.menuclass.dishesPackageOnlyZhuCaiBool) || orderEdit.menuclass.freeflag == (int)WindowCommon.FreeFlagSwitch.Yes)
                {
                    System.Windows.Media.BrushConverter brushCa = new System.Windows.Media.BrushConverter();
                    txtbJia.Background = (SolidColorBrush)brushCa.ConvertFromString("#999999");
                }
            }
            #endregion
        }

        /// <summary>
        /// Shows the reminder dialog modally and acts on the choice it reports through OnSuccessed.
        /// Returns true after place order, clear or save, and false after the remaining case, where
        /// the pending order is deleted and nothing else runs.
        /// </summary>
        public bool BackChoice()
        {
            nor = new NoOrderReminder();
            nor.Owner = this;
            nor.ShowInTaskbar = false;
            nor.Background.Opacity = 0.7;
            // The callback only records the choice; the action runs after ShowDialog returns, so
            // the dialog is closed before any follow-up window opens.
            nor.OnSuccessed += (type) =>
            {
                choiceType = type;
            };
            nor.ShowDialog();
            // choiceType is a field that is not reset here, so if the dialog closes without
            // raising OnSuccessed, the value left from an earlier call decides the branch.
            if (choiceType == (int)WindowCommon.NoOrder.PlaceOrder)
            {
                btnPlaceOrder();
            }
            else if (choiceType == (int)WindowCommon.NoOrder.Clear)
            {
                btnClear();
            }
            else if (choiceType == (int)WindowCommon.NoOrder.Save)
            {
                btnSave();
            }
            else 
            {
                // Any other value, including a choice outside the three listed, deletes the
                // pending order and leaves the window open, because EndOperate is not called.
                DeleteByOrderNo();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shuts down the ordering session in a fixed order: stop the 60-second timer, clear the
        /// editor remark and the auxiliary screen's bill detail, and report the table with use flag
        /// 0. It then re-enables automatic table status and finally closes the window.
        /// WindowCloseFlushMemory must stay last because it calls Close.
        /// </summary>
        private void EndOperate()
        {
            Auto60sTimerStop();
            dishesApiClass.ClsdishesEditorremark();
            AuxiliaryScreenClass.clearFuPingBillDetail();
            // Reads the table number from lblFtNo.Tag; a null Tag throws here, and the caller's
            // catch logs it, skipping the remaining shutdown steps. The bool result of
            // BillTableUsing is ignored, so a failed table update still closes the window after
            // its message box.
            BillTableUsing(lblFtNo.Tag.ToString(), "", Public.LoginNo, "", 0);
            getfromWindowFlagClass.autoTableStatusStarOrStop = true;
            WindowCloseFlushMemory();
        }

        /// <summary>
        /// 立即上单
        /// </summary>
        public void btnPlaceOrder()
        {
            try
            {
                // checkButton is read after the order is placed; when it is false, as QuickBack
                // sets it, the window closes afterwards. When it is true the window stays open.
                placeOrder_Click(null, null);
                if (!checkButton)
                {
                    EndOperate();
                }
            }
            catch (Exception exs)
            {
                WriteLog("btnPlaceOrder出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        /// <summary>
        /// 撤销
        /// </summary>
        public void btnClear()
        {
            try
            {
                // Clears batch remarks and both clicked flags before removing all order lines,
                // then resets the count and total label to zero.
                ClsBatchremarkZheng();
                gdOrder.Children.Clear();
                lblCpCou.Content = "0 / 0.00";
                // The pending order record is deleted after the on-screen lines are gone.
                DeleteByOrderNo();
                if (!checkButton)
                {
                    EndOperate();
                }
            }
            catch (Exception exs)
            {
                WriteLog("btnClear出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        /// <summary>
        /// 暂存菜单
        /// </summary>
        public void btnSave()
        {
            try
            {
                // The stored pending order is deleted first; the unsent lines are then kept in
                // memory under orderNo instead.
                DeleteByOrderNo();
                List<MenuClass> saveList = new List<MenuClass>();
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    // Only children that are OrderEdit controls are saved; any other element in
                    // gdOrder is skipped.
                    OrderEdit oeTemporary = gdOrder.Children[i] as OrderEdit;
                    if (oeTemporary != null)
                    {
                        //如果是单点菜 需要加加料
                        if (oeTemporary.menuclass.toppingsList != null && oeTemporary.menuclass.toppingsList.Count > 0 && oeTemporary.menuclass.packageZfFlag == 0)
                        {
                            oeTemporary.menuclass.toppingsList = ToppingBLL.setListToppings(oeTemporary.menuclass.toppingsList, oeTemporary.menuclass.count, 1);
                        }
                        saveList.Add(oeTemporary.menuclass);
                    }

                }
                // Nothing is stored when no lines qualified, so an empty save adds no entry for
                // this order.
                if (saveList.Count > 0)
                {
                    getFormReturnsCls.saveDish.Add(orderNo, saveList);
                }
                if (!checkButton)
                {
                    EndOperate();
                }
            }
            catch (Exception exs)
            {
                WriteLog("btnSave出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
 
            }
        }
        /// <summary>
        /// 返回
        /// </summary>
        public bool QuickBack()
        {
            try
            {
                checkButton = false;
                if (gdOrder.Children.Count > 0)
                {
                    // The result reflects the dialog: false only when the user chose none of place
                    // order, clear or save.
                    return BackChoice();
                }
                DeleteByOrderNo();
                EndOperate();
                return true;
            }
            catch (Exception exs)
            {
                WriteLog("QuickBack出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
                // An exception is logged and still reported as true, so callers treat the back
                // action as done.
                return true;
            }

        }

        /// <summary>
        /// 窗体关闭释放内存
        /// </summary>
        private void WindowCloseFlushMemory()
        {
            // Clears all four dish panels, drops the window's cached lists and controls, and
            // resets each colour field to the default Color with all channels zero. It then closes
            // the window and asks WindowCommon to flush memory. Any later use of these fields in
            // this window instance sees null or the zero colour.
            grdDishes.Children.Clear();
            gdOrder.Children.Clear();
            gdDishes.Children.Clear();
            gdAlreadyOrder.Children.Clear();

            orderEdit = null;
            alreadyOrderCrl = null;
            deskClass = null;
            searchDishesInfoList = null;
            AuthorizationReturnsCls = null;
            btnReportCategory = null;
            ReportCategoryDishesList = null;
            AllDishesList = null;
            dishesClass = null;
            menuc = null;
            packageDetailDishesEditListCls = null;
            DishesCon = null;
            packageDetailDishesCls = null;
            placeOrderCls = null;
            placeOrderDishes = null;
            dishescClassI = null;
            popupKeyboards = null;
            focusedTextBox = null;
            nor = null;


            colorWhite = new System.Windows.Media.Color();
            colorf2f2f2 = new System.Windows.Media.Color();
            color666666 = new System.Windows.Media.Color();
            colorFFFC6878 = new System.Windows.Media.Color();
            colorFF666666 = new System.Windows.Media.Color();
            colorblack = new System.Windows.Media.Color();
            color0f8a72 = new System.Windows.Media.Color();
            colorLightGray = new System.Windows.Media.Color();
            colord9edf7 = new System.Windows.Media.Color();
            colora9cddf = new System.Windows.Media.Color();
            colorb1c4c9 = new System.Windows.Media.Color();
            // Close runs after the references are cleared, so close handlers see the emptied
            // state.
            Close();
            WindowCommon.FlushMemory();
        }

        private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickOpenHelp();
            }
            catch (Exception exs)
            {
                WriteLog("CbHelp_Executed出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }
        private void QuickOpenHelp()
        {
            try
            {
                // F1 opens the help through PublicTool.OpenDirection; failures are logged only.
                PublicTool.OpenDirection();
            }
            catch (Exception exs)
            {
                WriteLog("QuickOpenHelp出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }
        }


        /// <summary>
        /// Clears the batch remark through dishesApiClass, then resets both clicked flags. btnClear
        /// depends on this running before the lines are removed.
        /// </summary>
        public void ClsBatchremarkZheng()
        {
            try
            {
                dishesApiClass.ClsBatchremarkZheng();
                setBillintclickedVoid();
            }
            catch (Exception exs)
            {
                WriteLog("ClsBatchremarkZheng出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }

        }

        /// <summary>
        /// Resets both setBillintclicked flags to 0; they are static, so the reset is visible
        /// outside this window instance.
        /// </summary>
        private static void setBillintclickedVoid()
        {
            setBillintclicked.is_clickedJZ = 0;
            setBillintclicked.is_clickedYJ = 0;
        }

        /// <summary>
        /// 把餐桌占用,false没有成功占用
        /// </summary>
        private bool BillTableUsing(string tableno, string group, string useepno, string computername, int useflag)
        {
            try
            {
                BillTableUsingRequestsClass model = new BillTableUsingRequestsClass();
                model.tableno = tableno;
                model.group = group;
                model.useepno = useepno;
                model.computername = computername;
                model.useflag = useflag;
                model.computerip = Public.LocalIpV4HostIP;
                TableService _tableService = new TableService();
                ApiModel result = _tableService.SetUseTable(model, true);
                if (result == null || result.code != "0")
                {
                    // When result is null, result?.msg passes null, so the box shows only the
                    // title.
                    MsgBox msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK, MsgBoxImage.Exclamation);
                    msg.Topmost = true;
                    msg.ShowInTaskbar = false;
                    msg.ShowDialog();
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception exs)
            {
                WriteLog("BillTableUsing出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Switches the panel to the not-yet-ordered tab. It accepts a null event so it can be
        /// called directly; when an event is present, marking it handled keeps the click from
        /// bubbling to parent elements.
        /// </summary>
        private void lblWxd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // The already-ordered label is greyed with no border, while this label takes the
                // accent colour and a one-pixel bottom underline to mark it active.
                lblYxd.Foreground = new SolidColorBrush(colorFF666666);
                lblYxd.BorderThickness = new Thickness(0, 0, 0, 0);
                lblYxd.BorderBrush = new SolidColorBrush(colorWhite);
                lblWxd.Foreground = new SolidColorBrush(colorFFFC6878);
                lblWxd.BorderThickness = new Thickness(0, 0, 0, 1);
                lblWxd.BorderBrush = new SolidColorBrush(colorFFFC6878);

                gdYxd.Visibility = Visibility.Collapsed;
                DetailOpen.Visibility = Visibility.Collapsed;
                DetailTakeBack.Visibility = Visibility.Collapsed;
                gdOrderSV.Visibility = Visibility.Visible;
                grdDishesbtn.Visibility = Visibility.Visible;
                // The presettlement button is Hidden rather than Collapsed, so it keeps its layout
                // space while the other panels collapse.
                grdPreBillbtn.Visibility = Visibility.Hidden;
                gdYxdTitle.Visibility = Visibility.Collapsed;

                // For choosedishesflag 1 or 2 the customer preview sheet is collapsed. For 0 the
                // customer button is reset to Tag 0 with the preview-sheet caption. Any other
                // value leaves both as they are.
                switch (Public.choosedishesflag)
                {
                    case 1:
                    case 2:
                        CustomerPreviewsheetCollapsed();
                        break;
                    case 0:
                        btnCustomer.Tag = 0;
                        btnCustomer.Content = Application.Current.TryFindResource("str_Previewsheet").ToString();
                        break;
                }
                // Re-runs the window activation handler with null arguments, then refreshes the
                // order count for the tab just shown.
                Window_Activated(null, null);
                gdOrderCount();
            }
            catch (Exception exs)
            {
                WriteLog("lblWxd_MouseDown出错:" + exs.Source + exs.InnerException + exs.Message + exs.StackTrace);
            }

        }
    }
}
