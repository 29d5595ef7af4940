/*
 * Implements the topping discount and free-topping flow, keyboard shortcuts, member recharge,
 * group headers in the order grid, held-order lookup, staff-meal price zeroing, whole-order
 * deletion, a plugin promotion callback and deposit removal for the settlement window. The topping
 * and remark selections (toppingsList, beizhuList) are filled elsewhere, consumed by
 * DiscountToppings and cleared after a confirmed operation, a group switch or a whole-order
 * delete. Grouping works by placing GroupControl headers among OrderControl rows in gdOrder. Each
 * row's packid points to its header's Tag, and groupList holds one GroupModel per header for its
 * price. selectGroupIndex records the chosen group, and GetAddDishesIndex uses it to decide where
 * a new dish row is inserted.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq.Expressions;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Plugger;
using System.ComponentModel.Composition;
using System.Resources;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using Newtonsoft.Json;
using PelvaVia.Catering.FastFood.FastFoodControl;
using System.ComponentModel.Design;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.UIs.WpfPos.member;
using System.IO.Ports;
using static PelvaVia.Catering.Models.KCModelsClass;
using System.Text.RegularExpressions;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsKCMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {

        #region 操作配料

        /// <summary>
        /// 折扣/送配料
        /// </summary>
        /// <param name="flag">0、折扣 1、送配料</param>
        private void DiscountToppings(int flag)
        {
            // Any exception, including a failed cast in the parent chain or a non-numeric rate, is
            // only logged, so the operation stops partway with whatever was already changed.
            try
            {
                KeyBoards_Close();
                morePayWrapCanvasVoid();
                CollapsedRemarkList();
                // If the member-payment check fails, the method returns before anything is read or
                // changed.
                if (!CheckMemberpayMethodBoolVoid()) return;
                // Holds one category per selected topping: 1 if it is already free, 2 if it
                // already carries a single discount, 0 otherwise.
                List<int> Flag = new List<int>();
                foreach (KCToppingDetailControl ToppingTmp in toppingsList)
                {
                    // A topping control is expected to sit in a StackPanel inside a Grid inside
                    // its OrderControl; a different layout makes a cast return null and the outer
                    // catch ends the method.
                    OrderControl orCtl = (((ToppingTmp.Parent as StackPanel).Parent as Grid).Parent as OrderControl);
                    // Every check in this loop runs before any change, so one rejected topping
                    // cancels the whole batch without any message from this method.
                    if (!Checkbackbilldetailedid(orCtl.MenuCls)) return;
                    if (orCtl.MenuCls.buyagainflag == 2 && ToppingTmp.ToppingModel.isbuyagainflag == 1) return;
                    if (orCtl.MenuCls.byDishesId != 0 && ToppingTmp.ToppingModel.isfree != 0 && ToppingTmp.ToppingModel.isbuyfreeflag != 0) return;
                    // Free is tested before discounted, so a topping with both isfree 1 and
                    // dandiscountflag 1 counts as free.
                    if (ToppingTmp.ToppingModel.isfree == 1)
                        Flag.Add(1);
                    else if (ToppingTmp.ToppingModel.dandiscountflag == 1)
                        Flag.Add(2);
                    else
                        Flag.Add(0);
                }
                // The selection must be uniform; for example one free topping (1) and one plain
                // topping (0) give two distinct values, so the reminder is shown and nothing
                // changes.
                if (Flag.Distinct().Count() > 1)
                {
                    new SimpleReminder(Application.Current.FindResource("discount_3").ToString(), 2).ShowDialog();
                    return;
                }
                // With an empty selection Flag has no element, Flag[0] throws, and the catch logs
                // it.
                if (Flag[0] == 1)
                {
                    // Toppings that are already free are passed to GiveToppings, and the flag
                    // argument plays no part in that branch.
                    GiveToppings();
                }
                else
                {
                    // The dish of the first selected topping decides, for the whole batch, whether
                    // the change goes to the server or stays local.
                    OrderControl orderCtl = (((toppingsList[0].Parent as StackPanel).Parent as Grid).Parent as OrderControl);
                    // Toppings that already have a discount are reset to full price here instead
                    // of being discounted again.
                    if (Flag[0] == 2)
                    {
                        string ToppingNames = "";
                        foreach (KCToppingDetailControl ToppingTmp in toppingsList)
                        {
                            ToppingNames += ToppingTmp.ToppingModel.tpname + ",";
                        }
                        // The names are joined with a trailing comma, for example "A,B,", and
                        // nothing changes unless the dialog is confirmed.
                        if (OpenUnfreeOrDiscountWin(2, 1, false, ToppingNames))
                        {
                            // An alreadyorderdishes value of 1 sends the change as a server
                            // request, and any other value edits the local models.
                            if (orderCtl.MenuCls.alreadyorderdishes == 1)
                            {
                                FreeOrBackOrOrderClass discountDishes = new FreeOrBackOrOrderClass();
                                discountDishes.discountDishesReq = new List<discountDishesClass>();
                                foreach (KCToppingDetailControl ToppingTmp in toppingsList)
                                {
                                    discountDishesClass discountDish = new discountDishesClass();
                                    discountDish.billdetailedId = ToppingTmp.ToppingModel.btid;
                                    discountDish.dicounttype = 1;//0:单品2:整单3:区域 1:退菜
                                    // A rate of 100 cancels the earlier discount; on this scale 50
                                    // stands for the default maximum of half price.
                                    discountDish.discount = 100;
                                    discountDish.discountreason = "";//折扣原因
                                    discountDish.discountUser = Commons.Public.LoginNo;//折扣操作人
                                    discountDish.grantUser = Commons.Public.LoginNo;//折扣授权人
                                    discountDishes.discountDishesReq.Add(discountDish);
                                }
                                // All selected toppings are sent together in one request.
                                PostsetfastFoodFreeOrBackOrOrderClassVoid(discountDishes);
                            }
                            else
                            {
                                foreach (KCToppingDetailControl ToppingTmp in toppingsList)
                                {
                                    setToppingCancelDiscountRefreshorderEditVoid(orderCtl, ToppingTmp.ToppingModel);
                                    // For a package dish, every row sharing its packagedetailedid
                                    // also has its dish discount reset to 100 and the same topping
                                    // cancellation applied.
                                    if (orderCtl.MenuCls.packageFlag == 1)
                                    {
                                        // The walk goes from the last child to the first and skips
                                        // group headers, so only dish rows are touched.
                                        for (int i = gdOrder.Children.Count; i > 0; i--)
                                        {
                                            if (gdOrder.Children[i - 1].GetType() != typeof(GroupControl))
                                            {
                                                OrderControl orderControlTmp = gdOrder.Children[i - 1] as OrderControl;
                                                if (orderControlTmp != null && orderControlTmp.MenuCls.packagedetailedid == orderCtl.MenuCls.packagedetailedid)
                                                {
                                                    setOrderCtldiscountVoid(orderControlTmp, 0, 100, "", "");
                                                    setToppingCancelDiscountRefreshorderEditVoid(orderControlTmp, ToppingTmp.ToppingModel);
                                                }
                                            }
                                        }
                                    }
                                }
                                // The amounts are recomputed once, after all local edits are done.
                                SAM_MenuModelEqualcheckOutPreview(2, true);//计算金额
                            }
                            // The selections are cleared only after a confirmed dialog, so
                            // cancelling keeps the toppings selected.
                            toppingsList.Clear();
                            beizhuList.Clear();
                        }
                    }
                    else
                    {
                        // discountPeople stays empty when the operator holds the privilege, and
                        // later the grant user then falls back to the logged-in operator.
                        string discountPeople = "";
                        if (!APICommons.ValidatePrivilege("SingleDishesDiscount"))
                        {
                            if (Authorizations(FastFoodClass.KCtableNo, "", "SingleDishesDiscount"))
                            {
                                // The cap is 50 for a discount (flag 0) and 100 for a free topping
                                // (flag 1). For example, flag 0 with AuthorizationMaxdiscount 60
                                // gives 60 > 50, so the reminder shows 60 and the method returns.
                                int MaxDiscount = 50;//默认最大打5折
                                if (flag == 1)
                                {
                                    MaxDiscount = 100;
                                }
                                if (Commons.Public.AuthorizationMaxdiscount > MaxDiscount)
                                {
                                    new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost").ToString(), Commons.Public.AuthorizationMaxdiscount), 2).ShowDialog();
                                    return;
                                }
                                //types：0身份证授权，1授权码，2账号授权，3指纹授权
                                if (AuthorizationReturnsCls.type == 0)
                                {
                                    discountPeople = AuthorizationReturnsCls.accreditNo;
                                }
                                else
                                {
                                    discountPeople = AuthorizationReturnsCls.accreditNo;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        string discountreason = Commons.Public.DefaultReason;
                        // A discount that needs no reason skips the dialog and uses the fixed rate
                        // "50". Operateremark and accreditNos are window fields that the code
                        // below reads.
                        if (!Commons.Public.IsRequiredReason && flag == 0)
                        {
                            OperateType = 2;//1送配料 2折扣
                            Operateremark = "50";//送菜或者折扣比例
                            accreditNos = discountPeople;
                            ToppingDiscountBools = false;
                        }
                        else
                        {
                            string ToppingNames = "";
                            foreach (KCToppingDetailControl ToppingTmp in toppingsList)
                            {
                                ToppingNames += ToppingTmp.ToppingModel.tpname + ",";
                            }
                            string val;
                            string accreditNo;
                            string Discountreason;
                            bool bl;
                            // The current accreditNos value is passed into the dialog. Cancelling
                            // returns before any model or request is changed.
                            if (DiscountWindowOpenVoid(flag, Commons.Public.IsRequiredReason, ToppingNames, accreditNos, out val, out accreditNo, out Discountreason, out bl, false))
                            {
                                // flag 0 maps to 2 (discount) and flag 1 maps to 3.
                                OperateType = flag + 2;//操作(1送配料 2折扣 3送菜 4折价菜)
                                Operateremark = val.Trim();//送菜或者折扣比例
                                accreditNos = accreditNo;
                                ToppingDiscountBools = false;
                                // An empty reason from the dialog falls back to the configured
                                // default reason.
                                discountreason = string.IsNullOrEmpty(Discountreason) ? Commons.Public.DefaultReason : Discountreason;
                            }
                            else
                            {
                                return;
                            }
                        }
                        // The same split as above applies: a dish already sent becomes a batch
                        // request, and an unsent dish is edited in place.
                        if (orderCtl.MenuCls.alreadyorderdishes == 1)
                        {
                            FreeOrBackOrOrderClass discountDishes = new FreeOrBackOrOrderClass();
                            discountDishes.discountDishesReq = new List<discountDishesClass>();
                            foreach (KCToppingDetailControl ToppingTmp in toppingsList)
                            {
                                discountDishesClass discountDish = new discountDishesClass();
                                discountDish.billdetailedId = ToppingTmp.ToppingModel.btid;
                                // Operateremark is parsed as a number, so a non-numeric dialog
                                // value throws FormatException and the catch ends the method.
                                discountDish.discount = double.Parse(Operateremark);
                                discountDish.discountreason = discountreason;//折扣原因
                                discountDish.discountUser = Commons.Public.LoginNo;//折扣操作人
                                // With no authorizer recorded, the operator is also recorded as
                                // the grant user.
                                if (string.IsNullOrEmpty(accreditNos))
                                {
                                    discountDish.grantUser = Commons.Public.LoginNo;//折扣授权人
                                }
                                else
                                {
                                    discountDish.grantUser = accreditNos;//折扣授权人
                                }
                                discountDish.dicounttype = 1;//0:单品2:整单3:区域 1:退菜
                                discountDishes.discountDishesReq.Add(discountDish);
                            }
                            PostsetfastFoodFreeOrBackOrOrderClassVoid(discountDishes);
                        }
                        else
                        {
                            // Locally, each topping is marked as discounted and not free, with its
                            // rate, users and reason, before the row is redrawn.
                            foreach (KCToppingDetailControl ToppingTmp in toppingsList)
                            {
                                ToppingTmp.ToppingModel.dandiscountflag = 1;
                                ToppingTmp.ToppingModel.discount = double.Parse(Operateremark);//配料折扣比例
                                ToppingTmp.ToppingModel.waiterUser = Commons.Public.LoginNo;//折扣操作人
                                if (string.IsNullOrEmpty(accreditNos))
                                {
                                    ToppingTmp.ToppingModel.grantUser = Commons.Public.LoginNo;//折扣授权人
                                }
                                else
                                {
                                    ToppingTmp.ToppingModel.grantUser = accreditNos;//折扣授权人
                                }
                                ToppingTmp.ToppingModel.isfree = 0;//配料免送状态0否1是
                                ToppingTmp.ToppingModel.reason = discountreason;//配料折扣或者免送原因
                            }
                            // The row is redrawn with its current count, and only then are the
                            // totals recomputed.
                            RefreshorderEdit(orderCtl, orderCtl.MenuCls.count);
                            SAM_MenuModelEqualcheckOutPreview(2, true);
                        }
                        // After either path the selections are emptied, so the next operation
                        // starts from a new selection.
                        toppingsList.Clear();
                        beizhuList.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("中快折扣配料[DiscountToppings]报错：", ex.Message + "," + ex.StackTrace);
            }
        }

        #endregion

        #region 操作快捷键

        /// <summary>
        /// 操作快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettleAccountsKC_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any exception, such as a quick-key pvno that is not a number, is swallowed, and that
            // key press does nothing.
            try
            {
                // Shortcuts work only in full-keyboard mode.
                if (Public.isFullKeyboard)
                {
                    Api.WriteLog("SettleAccountsKC_PreviewKeyDown键盘按下：",e.Key.ToString());
                    // Escape acts only while the extra-payment canvas is visible, where it
                    // triggers function "203". Escape never reaches the quick-key lookup.
                    if (e.Key == Key.Escape)
                    {
                        if (morePayWrapCanvas.Visibility == Visibility.Visible)
                        {
                            FunctionCtl_CellClick(new Label() { Tag = new FunctionControlConfigDataViewModel() { data = "203" } }, null);
                        }
                        return;
                    }
                    GetUserQuickKeysReturn UserQuickKey = null;
                    // With Ctrl held, only quick keys whose modifier is "ctrl" are matched. Other
                    // modifiers are not checked, so Shift+F1 matches a plain F1 entry.
                    if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        // Pressing Ctrl alone returns here, before any lookup is done.
                        if (e.Key.ToString() == "LeftCtrl" || e.Key.ToString() == "RightCtrl")//需去除ctrl键，不然后面提示快捷键出错的
                            return;
                        // Only entries whose pvno parses below 1000 are eligible. For Alt
                        // combinations WPF reports Key.System, so SystemKey is compared instead.
                        // The first match wins.
                        UserQuickKey = APICommons.UserQuickkeys.Where(o => long.Parse(o.pvno) < 1000 && o.keymodifiers != null && o.keymodifiers.ToLower() == "ctrl" && APICommons.GetKeys(o.quickkeys) == (e.Key == Key.System ? e.SystemKey : e.Key)).FirstOrDefault();
                    }
                    else
                    {
                        // Without Ctrl, only entries with a null or empty modifier are eligible.
                        UserQuickKey = APICommons.UserQuickkeys.Where(o => long.Parse(o.pvno) < 1000 && (o.keymodifiers == null || o.keymodifiers.ToLower() == "") && APICommons.GetKeys(o.quickkeys) == (e.Key == Key.System ? e.SystemKey : e.Key)).FirstOrDefault();
                    }
                    if (UserQuickKey != null)
                    {
                        // The match is sent through the same handler as a function-cell click,
                        // with a Label whose Tag carries the pvno.
                        FunctionCtl_CellClick(new Label() { Tag = new FunctionControlConfigDataViewModel() { data = UserQuickKey.pvno } }, null);
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 整单备注 PreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemarkType_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in full-keyboard mode acts like selecting the remark type.
                if (Public.isFullKeyboard && e.Key == Key.Return)
                {
                    RemarkType_Checked(sender, null);
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 整单备注下一页 PreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblRemarkListNext_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in full-keyboard mode acts like pressing next page.
                if (Public.isFullKeyboard && e.Key == Key.Return)
                {
                    LblRemarkListNext_Checked(sender, null);
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        //快捷支付通过clsoe触发支付动作
        public void OpenIDBusinessApproachMethod(string payCode, string cno, payment PaymentTmp)
        {
            try
            {
                // The card number is set only for the first payment click and is cleared right
                // after, so later clicks do not see it.
                PreBillCardNumber = cno;
                // First, member payment is selected with that card.
                PayMethod1_CellClick(new RadioButton() { Tag = new payment() { pmtype = PelvaVia.Catering.UIs.PublicForms.PublicClass.MEMBEREKC_TYPE_ID } }, null);
                PreBillCardNumber = "";
                // The second payment runs only if dShangQianJE is still positive after the member
                // payment, using payCode and PaymentTmp.
                if (dShangQianJE > 0)
                {
                    OpenIDCheckInt = 1;
                    OpenID_PayCode = payCode;
                    PayMethod1_CellClick(new RadioButton() { Tag = PaymentTmp }, null);
                    // setOpenIDPayCodeInit runs after the second payment click, and any exception
                    // in this method is ignored.
                    setOpenIDPayCodeInit();
                }
            }
            catch (Exception)
            { }
        }
        #endregion
        /// <summary>
        /// 输入框获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtQuantitynoAmountOrderno_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        private void MemberRecharge()
        {
            // The user needs the privilege or a successful authorization; otherwise nothing opens.
            if (!APICommons.ValidatePrivilege("MemberRecharge") && !Authorizations(FastFoodClass.KCtableNo, "", "MemberRecharge"))
            {
                return;
            }
            List<MemberCardPayResultPanel> memberCardPayResultArr = new List<MemberCardPayResultPanel>();
            // Only children whose exact type is MemberCardPayResultPanel are collected.
            foreach (object o in payMethodWrap.Children)
            {
                if (o.GetType() == typeof(MemberCardPayResultPanel))
                {
                    memberCardPayResultArr.Add((MemberCardPayResultPanel)o);
                }
            }
            // With exactly one member card panel, its card is loaded into the recharge window.
            // With zero or several panels, the card number is typed by hand.
            if (memberCardPayResultArr.Count == 1)
            {
                string cardNumber = memberCardPayResultArr[0].PaySuccessfulResultInfo.CardNumber;
                WriteLog("打开自动加载该会员的信息进行充值窗口");
                new MemberOperWindow(cardNumber) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                foreach (MemberCardPayResultPanel item in memberCardPayResultArr)
                {
                    // ShowDialog blocks, so the panels are closed only after the recharge window
                    // closes.
                    PmrpCRM_CloseButtonClick(item, null);
                }
                // The same card is then applied again through MemberButtonClick, which only
                // happens in the single-panel case.
                MemberButtonClick(cardNumber);
            }
            else
            {
                WriteLog("打开用户手动输入会员卡号进行充值窗口");
                new MemberOperWindow("") { Owner = this, ShowInTaskbar = false }.ShowDialog();
                foreach (MemberCardPayResultPanel item in memberCardPayResultArr)
                {
                    PmrpCRM_CloseButtonClick(item, null);
                }
            }
        }

        /// <summary>
        /// 支付方式对应面板移除
        /// </summary>
        /// <param name="pamp"></param>
        /// <param name="pmtype3Bool"></param>
        private void payMethodWrapChildrenRemoveVoid(PayMethodResultPanel pamp, bool pmtype3Bool = true)
        {
            // Only the panel is removed from payMethodWrap.
            payMethodWrap.Children.Remove(pamp);
        }
        /// <summary>
        /// 分组
        /// </summary>
        private void Group()
        {
            try
            {
                // With no children in the grid, no group is created.
                if (gdOrder.Children.Count == 0) return;
                // If the first child is not a header, the rows are not grouped yet: every row gets
                // packid "1" and moves down one grid row, and header "1" goes in at row 0.
                if (gdOrder.Children[0].GetType() != typeof(GroupControl))
                {
                    gdOrder.RowDefinitions.Add(new RowDefinition());
                    for (int i = 0; i < gdOrder.Children.Count; i++)
                    {
                        (gdOrder.Children[i] as OrderControl).MenuCls.packid = "1";
                        Grid.SetRow(gdOrder.Children[i], i + 1);
                    }
                    GroupControl Gctl = GetGroupControl(groupName, "1");
                    Grid.SetRow(Gctl, 0);
                    gdOrder.Children.Insert(0, Gctl);
                }
                // A new header is added only when the last child is a dish row. Its index is the
                // last header's Tag plus one, for example headers "1" and "2" give "3".
                if (gdOrder.Children[gdOrder.Children.Count - 1].GetType() != typeof(GroupControl))
                {
                    gdOrder.RowDefinitions.Add(new RowDefinition());
                    GroupControl Gctl = GetGroupControl(groupName, (int.Parse(GetLastGroupIndex()) + 1).ToString());
                    gdOrder.Children.Add(Gctl);
                    Grid.SetRow(Gctl, gdOrder.Children.Count - 1);
                }
                // The last header is then selected, so new dishes go into the newest group.
                SelectLastGroupControl(1);
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("中快", "Group 分组报错：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Scans from the end and returns the Tag of the last header, or "0" when there is none;
        /// Group parses this value with int.Parse.
        /// </summary>
        private string GetLastGroupIndex()
        {
            for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
            {
                UIElement ctl = gdOrder.Children[i];
                if (ctl.GetType() == typeof(GroupControl))
                {
                    return (ctl as GroupControl).Tag.ToString();
                }
            }
            return "0";
        }
        private GroupControl GetGroupControl(string groupName, string groupIndex)
        {
            try
            {
                // The header shows the name with the index, for example "Group" and "2" give
                // "Group2". The header and its radio button carry the same index and both send
                // clicks and touches to GroupClick.
                GroupControl Gctl = new GroupControl() { Content = groupName + groupIndex, Name = groupName, Tag = groupIndex };
                Gctl.MouseLeftButtonDown += new MouseButtonEventHandler(GroupClick);
                Gctl.TouchDown += new EventHandler<TouchEventArgs>(GroupClick);
                Gctl.rb.Tag = groupIndex;
                Gctl.rb.Click += new RoutedEventHandler(GroupClick);
                Gctl.rb.TouchDown += new EventHandler<TouchEventArgs>(GroupClick);
                double price = 0;
                // Index "1" takes the price of the entry with packid "0", so the ungrouped price
                // moves to the first group. Other indexes reuse the price of an entry with the
                // same packid.
                GroupModel GrouMod = groupList.Where(s => s.packid == (groupIndex == "1" ? "0" : groupIndex)).FirstOrDefault();
                if (GrouMod != null)
                {
                    price = GrouMod.Price;
                }
                GroupModel gm = new GroupModel() { packid = groupIndex, packname = groupName + groupIndex, Price = price };
                // A new GroupModel is always appended, so an earlier entry with the same packid
                // stays in groupList.
                groupList.Add(gm);
                Gctl.SetBindPrice(gm);
                return Gctl;
            }
            catch
            {
                // On any exception null is returned instead of a header.
                return null;
            }
        }

        /// <summary>
        /// 分单点击事件 
        /// 传过来的可能是单选按钮，也可能是分单控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupClick(object sender, RoutedEventArgs e)
        {
            // Code calls this with e set to null, so Handled is set only for real input events.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Only the exact types RadioButton and GroupControl give an index; any other
                // sender selects "0".
                string Gindex = "0";
                if (sender.GetType() == typeof(RadioButton))
                {
                    Gindex = ((RadioButton)sender).Tag.ToString();
                }
                else if (sender.GetType() == typeof(GroupControl))
                {
                    Gindex = ((GroupControl)sender).Tag.ToString();
                }
                // selectGroupIndex decides where GetAddDishesIndex inserts new dishes.
                selectGroupIndex = Gindex;
                // Only the header whose Tag matches is checked; every other header is unchecked.
                foreach (var item in gdOrder.Children)
                {
                    if (item.GetType() == typeof(GroupControl))
                    {
                        if (((GroupControl)item).Tag.ToString() != Gindex)
                        {
                            (item as GroupControl).SetRadioButtonChecked(false);
                        }
                        else
                        {
                            (item as GroupControl).SetRadioButtonChecked(true);
                        }
                    }
                }
                // Switching groups drops the topping and remark selections and resets the editing
                // state.
                KeyBoards_Close();
                morePayWrapCanvasVoid();
                CollapsedRemarkList();
                toppingsList.Clear();
                beizhuList.Clear();
                gdOrderForeachPackageflagTrueEdit();
                LoadGrdRemarkInit();
                setOrderEditNull();
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("中快点菜", "GroupClick分组点击出错:" + ex.Message + ex.Source + ex.StackTrace);
            }
        }

        /// <summary>
        /// 根据菜品删除分单分隔条
        /// </summary>
        /// <param name="c"></param>
        private void DeleteGroup(OrderControl c)
        {
            // f stays true only if no dish row still has this packid. If c's own row is still in
            // gdOrder, the header is kept, so this must run after the row is removed.
            bool f = true;
            GroupControl gctl = null;
            string groupIndex = c.MenuCls.packid;
            foreach (var item in gdOrder.Children)
            {
                if (item.GetType() == typeof(GroupControl))
                {
                    if (((GroupControl)item).Tag.ToString() == groupIndex)
                    {
                        gctl = item as GroupControl;
                    }
                }
                else
                {
                    // Every child that is not a GroupControl is treated as an OrderControl.
                    if ((item as OrderControl).MenuCls.packid == groupIndex)
                    {
                        f = false;
                        break;
                    }
                }
            }
            if (f && gctl != null)
            {
                // The header and every GroupModel with that packid are removed; the row
                // definitions stay.
                gdOrder.Children.Remove(gctl);
                groupList.RemoveAll(s => s.packid == groupIndex);
                // If the removed header was selected, selectGroupIndex still names it, so the
                // search with value 0 finds nothing and the last header is chosen.
                if (gctl.GetRadioButtonChecked())
                {
                    SelectLastGroupControl(0);
                }
            }
            // An empty grid goes back to ungrouped mode, where new dishes are appended at the end.
            if (gdOrder.Children.Count == 0)
            {
                selectGroupIndex = "0";
            }
        }
        /// <summary>
        /// 选择最近使用的分单 
        /// </summary>
        /// <param name="value">0优先使用之前使用的分单，1优先使用最后一个分单</param>
        private void SelectLastGroupControl(int value = 0)
        {
            // f records whether the first search has already selected a header.
            bool f = false;
            // With value 0, the header matching selectGroupIndex is chosen first.
            if (value == 0)
            {
                //优先选择使用过的分单
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    if (gdOrder.Children[i].GetType() == typeof(GroupControl) && selectGroupIndex == ((gdOrder.Children[i] as GroupControl)).Tag.ToString())
                    {
                        GroupClick(gdOrder.Children[i] as GroupControl, null);
                        f = true;
                        break;
                    }
                }
            }
            // Otherwise, or with value 1, the last header is chosen. With no headers nothing is
            // selected and selectGroupIndex stays as it was.
            if (!f && gdOrder.Children.Count > 0)
            {
                //优选使用最后创建的分单
                for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                {
                    if (gdOrder.Children[i].GetType() == typeof(GroupControl))
                    {
                        GroupClick(gdOrder.Children[i] as GroupControl, null);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the child index at which a new row is inserted.
        /// </summary>
        private int GetAddDishesIndex()
        {
            // In ungrouped mode ("0") the new row goes at the end.
            if (selectGroupIndex == "0")
            {
                return gdOrder.Children.Count;
            }
            // Starting from the selected header, intTmp moves to each following row until the next
            // header. For [H1,R,R,H2,R] with group "1" it returns 3, just before H2; with group
            // "2" it returns 5. If no header matches, it returns 1.
            int intTmp = 0;
            bool inSelectedGroup = false;
            for (int i = 0; i < gdOrder.Children.Count; i++)
            {
                if (gdOrder.Children[i].GetType() == typeof(OrderControl) & inSelectedGroup)
                {
                    intTmp = i;
                }
                else if (gdOrder.Children[i].GetType() == typeof(GroupControl))
                {
                    if (inSelectedGroup)
                    {
                        break;
                    }
                    else if (((gdOrder.Children[i] as GroupControl).Tag.ToString() == selectGroupIndex))
                    {
                        inSelectedGroup = true;
                        intTmp = i;
                    }
                }
            }
            return intTmp + 1;
        }
        private List<KC_GuaDan> getGuaDanList()
        {
            List<KC_GuaDan> KC_GuaDanList = new List<KC_GuaDan>();
            try
            {
                // Only held orders of the current function type are returned. An exception, for
                // example when the shared list is null, returns the empty list made above.
                KC_GuaDanList = KCFunctionClass.KC_GuaDanList.Where(o=>o.GuaDanInt == MainFunctionTypeInt).ToList();
                if (KC_GuaDanList == null)
                {
                    KC_GuaDanList = new List<KC_GuaDan>();
                }
                return KC_GuaDanList;
            }
            catch (Exception)
            {
                return KC_GuaDanList;
            }
        }
        private void RemoveGuaDan(KC_GuaDan KC_GuaDanTmp)
        {
            try
            {
                // The entry is removed from the shared list that every caller of getGuaDanList
                // reads, and errors are ignored.
                KCFunctionClass.KC_GuaDanList.Remove(KC_GuaDanTmp);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 点击员工餐下单时，将各种费用归0
        /// </summary>
        private void SetStaffMealPrice()
        {
            try
            {
                WriteLog("点击员工餐下单时，将各种费用归0");
                // Only dish rows are taken; group headers in gdOrder are skipped.
                foreach (OrderControl orctl in gdOrder.Children.OfType<OrderControl>())
                {
                    // setToppingordersVoid runs for each row before any price is set to zero.
                    setToppingordersVoid(orctl.MenuCls);
                    if (orctl != null && orctl.MenuCls != null)
                    {
                        // Every price source on the row is set to zero: base prices, per-size
                        // prices, practice prices, rpjiajiaAmount and topping add-on prices.
                        orctl.MenuCls.price = 0;
                        orctl.MenuCls.pricea = 0;
                        if (orctl.MenuCls.dishesPrices != null && orctl.MenuCls.dishesPrices.Count > 0)
                        {
                            foreach (var moidiscesprice in orctl.MenuCls.dishesPrices)
                            {
                                moidiscesprice.price = 0;
                                moidiscesprice.pricea = 0;
                            }
                        }
                        if (orctl.MenuCls.orderPractices != null && orctl.MenuCls.orderPractices.Count > 0)
                        {
                            foreach (var dishesprice in orctl.MenuCls.orderPractices)
                            {
                                if (dishesprice != null)
                                {
                                    dishesprice.practiceamount = 0;
                                    dishesprice.price = 0;
                                }
                            }
                        }
                        orctl.MenuCls.rpjiajiaAmount = 0;
                        if (orctl.MenuCls.toppingsList != null && orctl.MenuCls.toppingsList.Count > 0)
                        {
                            foreach (var item in orctl.MenuCls.toppingsList)
                            {
                                if (item != null)
                                    item.addprice = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception dd)
            {
                WriteLog("SetStaffMealPrice出错:" + dd.Source + dd.InnerException + dd.Message + dd.StackTrace);
            }
        }
        private void DeleteAllDishes()
        {
            try
            {
                deleteDishesList deletedish = new deleteDishesList();
                deletedish.deleteDishesListReq = new List<KCdeletedishesClass>();
                // Only rows with packageZfFlag 0 are collected, and rows whose id is -10086 are
                // left out of the request.
                foreach (var dgoModel in returngdOrderList(0).Where(o=>o.packageZfFlag==0).ToList())
                {
                    if (dgoModel.id != -10086)
                    {
                        deletedish.deleteDishesListReq.Add(setKCdeletedishesClsVoid(dgoModel));
                    }
                }
                string code = "";
                string msg = "";
                // All rows go to the server in one request.
                ApiModel deleteResult = fastFoodService.GetDeletedishes(deletedish, true);
                // A null result leaves code empty, which is handled as a failure with an empty
                // toast message.
                if (deleteResult != null)
                {
                    code = deleteResult.code;
                    msg = deleteResult.msg;
                }
                // Only code "0" counts as success. The local state and selections are then cleared
                // and the window reports success with 0.
                if (code == "0")
                {
                    DeleteDishesStatus();
                    toppingsList.Clear();
                    beizhuList.Clear();
                    OnSettleAccountsSuccessed(0);
                }
                else
                {
                    Toast.makeText(grdDishes, msg).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("[错误]整单删除：" + ex.Message + ex.StackTrace);
            }
        }
       
        #region IPluginHost 成员

        /// <summary>
        /// 手动选择优惠议案
        /// </summary>
        /// <param name="selectPromotionListTmp"></param>
        public void ManualPromotionApproachMethod(List<string> selectPromotionListTmp)
        {
            try
            {
                // The plugin callback is run synchronously on the UI thread. It stores the chosen
                // promotions and then recomputes the preview, and any exception is ignored.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    selectPromotionList = selectPromotionListTmp;
                    SAM_MenuModelEqualcheckOutPreview(0, true);
                }));
            }
            catch (Exception)
            { }
        }

        #endregion

        /// <summary>
        /// 删除押金
        /// </summary>
        /// <param name="o">参数</param>
        /// <param name="e">参数</param>
        private void DepositControlDelete(Object o, EventArgs e)
        {
            try
            {
                // The field is set to null after the control is removed, so other code sees no
                // deposit, and RefreshLeft then redraws the left panel.
                gdsp.Children.Remove(depositControl);
                depositControl = null;
                WriteLog("中快 - DepositControlDelete(删除押金)成功.");
                RefreshLeft();
            }
            catch (Exception ex)
            {
                WriteLog("DepositControlDelete(删除押金)错误：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
