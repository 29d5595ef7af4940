/*
 * Manages the payment entries of the settlement window: each payment becomes a result panel inside
 * payMethodWrap, and these methods set up, edit, trim or remove those panels. Typing an amount or
 * closing an entry goes through Pmrp_CashTextChanged or Pmrp_CloseButtonClick, then Change(false)
 * to recompute totals, then SavePayment to send the whole current payment list for
 * SAM_MenuModel.billid to OperateService. The methods share window state: IsSettled,
 * EXISTS_XINJIN, the overpaid, owed and paid totals dChaoE, dShangQianJE and dFuKuanJE, and the
 * highlight borders that mark the focused cell in the payment grids. Many handlers catch every
 * exception and only write it to the log, so a failure leaves the screen partly updated rather
 * than crashing.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsMain : Window, IPluginHost, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Builds the member-card payment details for the bill's current member from the first
        /// MemberCardPayResultPanel whose card number equals SAM_MenuModel.memberno. It returns
        /// null when no panel matches. If an exception occurs after the object is created, it is
        /// logged and the partly filled object is returned.
        /// </summary>
        private MemberCardPaySettleAccountsBizContent GetMemberCardPaySettleAccountsBizContent()
        {
            MemberCardPaySettleAccountsBizContent memberCardPaySettleAccountsBizContent = null;
            try
            {
                foreach (UIElement child in payMethodWrap.Children)
                {
                    if (!(child is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel))
                    {
                        continue;
                    }
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel memberCardPayResultPanel = child as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel;
                    // A member-card panel for a different card is skipped, so a payment made with
                    // another member's card never supplies these details.
                    if (memberCardPayResultPanel != null && memberCardPayResultPanel.PaySuccessfulResultInfo.CardNumber == SAM_MenuModel.memberno)
                    {
                        memberCardPaySettleAccountsBizContent = new PelvaVia.Catering.WpfControls.MemberCardPaySettleAccountsBizContent();
                        memberCardPaySettleAccountsBizContent.MEMBER_membergrade = memberCardPayResultPanel.PaySuccessfulResultInfo.MemberGradeName;
                        // The grade id comes from the bill's member type, not from the payment
                        // result, while the grade name comes from the payment result.
                        memberCardPaySettleAccountsBizContent.MEMBER_membergradeId = (int)SAM_MenuModel.membertypeid;
                        memberCardPaySettleAccountsBizContent.MEMBER_membername = memberCardPayResultPanel.PaySuccessfulResultInfo.MemberName;
                        memberCardPaySettleAccountsBizContent.MEMBER_memberno = memberCardPayResultPanel.PaySuccessfulResultInfo.CardNumber;
                        memberCardPaySettleAccountsBizContent.MEMBER_memberphone = memberCardPayResultPanel.PaySuccessfulResultInfo.MemberPhone;
                        memberCardPaySettleAccountsBizContent.MEMBER_serialno = memberCardPayResultPanel.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                        // When the deal preview has no credit amount, the consume amount is
                        // reported instead. For example, credit 0 and consume 58.5 gives 58.5,
                        // while credit 20 gives 20.
                        if (memberCardPayResultPanel.PaySuccessfulResultInfo.DealPreviewBizContent.credit_amount == 0.0)
                        {
                            memberCardPaySettleAccountsBizContent.MEMBER_credit_amount = memberCardPayResultPanel.PaySuccessfulResultInfo.DealPreviewBizContent.consume_amount;
                        }
                        else
                        {
                            memberCardPaySettleAccountsBizContent.MEMBER_credit_amount = memberCardPayResultPanel.PaySuccessfulResultInfo.DealPreviewBizContent.credit_amount;
                        }
                        // Only the first matching panel is used.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                string arg = $"GetMemberCardPaySettleAccountsBizContent出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
            return memberCardPaySettleAccountsBizContent;
        }

        /// <summary>
        /// Returns true for any member-card panel, whatever its card number, unlike the card-number
        /// match in GetMemberCardPaySettleAccountsBizContent.
        /// </summary>
        private bool HasMemberCardPayMethod()
        {
            bool result = false;
            foreach (UIElement child in payMethodWrap.Children)
            {
                if (child is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 移除会员相关数据
        /// </summary>
        private void RemoveMemberInfo()
        {
            try
            {
                // Puts the discount back into the total and clears it, but not for dstype 5 and
                // not while a member-card payment is still listed. For example, totalconsume 90
                // with discountamount 10 becomes 100, with discountid -1 and no discount name. A
                // second call adds 0 because the amount has already been reset.
                if (SAM_MenuModel != null && SAM_MenuModel.dstype != 5 && !HasMemberCardPayMethod())
                {
                    SAM_MenuModel.totalconsume += SAM_MenuModel.discountamount;
                    SAM_MenuModel.discountid = -1;
                    SAM_MenuModel.discountname = string.Empty;
                    SAM_MenuModel.discountamount = 0.0;
                }
            }
            catch (Exception ex)
            {
                string arg = $"RemoveMemberInfo出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        /// <summary>
        /// 检查移动支付是否已经添加
        /// </summary>
        private bool ChecKYDZFPayment(string TradeNos)
        {
            // Returns false only when the bill is not settled and a listed payment panel already
            // carries the same trade number, compared after trimming. For example, " ABC " matches
            // "ABC". In every other case, including an exception, it returns true, so the caller
            // treats the trade as not yet added.
            bool result = true;
            try
            {
                if (!IsSettled && payMethodWrap != null && payMethodWrap.Children.Count > 0)
                {
                    foreach (UIElement child in payMethodWrap.Children)
                    {
                        if (!(child is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel))
                        {
                            continue;
                        }
                        PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel payMethodResultPanel = child as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
                        // Panels without a payment model or without a mobile trade number are
                        // skipped rather than counted as a match.
                        if (payMethodResultPanel == null || payMethodResultPanel.PayMethodModel == null || string.IsNullOrEmpty(payMethodResultPanel.MobilePayTradeNo) || !(payMethodResultPanel.MobilePayTradeNo.Trim() == TradeNos.Trim()))
                        {
                            continue;
                        }
                        return false;
                    }
                    return result;
                }
                return result;
            }
            catch (Exception ex)
            {
                string arg = $"ChecKYDZFPayment出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
                return true;
            }
        }

        /// <summary>
        /// 修改为实收
        /// </summary>
        public void SavePayment()
        {
            try
            {
                if (!IsSettled && payMethodWrap != null)
                {
                    // Always sends the full current list, after UpdateDeposit adjusts it, rather
                    // than only the changed entry. Nothing is sent once the bill is settled.
                    List<PaymentListItem> paymentListItems = GetCheckOutPaymentList(false, true).ToList();
                    UpdateDeposit(paymentListItems);
                    ApiModel apiModel = new OperateService().UpdatePaymentList(SAM_MenuModel.billid, Public.LoginId, paymentListItems, true);
                    // A null reply also shows a toast, with null text.
                    if (apiModel == null || !(apiModel.code == "0"))
                    {
                        Toast.makeText(mainGrid, apiModel?.msg).show();
                    }
                }
            }
            catch (Exception ex)
            {
                string arg = $"SavePayment出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        /// <summary>
        /// Sets up a newly added payment panel by its pmtype. It chooses which close handler the
        /// panel gets and whether its amount box can be edited. Only the final fallback branch
        /// leaves the box editable, gives it an underline and subscribes to amount changes. Every
        /// other branch makes the amount fixed. Some types also set window state: GZXF sets
        /// IsUsedCredit, MIANDAN copies the free-order remark into MDLY, and cash sets
        /// EXISTS_XINJIN.
        /// </summary>
        private void PmrpCloseClickVoid(payment PayMentTmp, PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp)
        {
            // The panel must contain a TextBox named txtCASH. This method has no catch, so a
            // missing box throws to the caller.
            TextBox textBox = pmrp.FindName("txtCASH") as TextBox;
            // The border is removed by default. The fallback branch gives editable boxes a bottom
            // line instead.
            textBox.BorderThickness = new Thickness(0.0);
            if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MEMBERE_TYPE_ID)
            {
                textBox.IsReadOnly = true;
                textBox.Focusable = false;
                pmrp.CloseButtonClick += WeiShengHuoCoupon_CloseButtonClick;
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.QITAQUAN_TYPE_ID)
            {
                textBox.IsReadOnly = true;
                textBox.Focusable = false;
                // A QITAQUAN entry whose pmid is not 7, 21 or 26 gets no close handler at all.
                if (PayMentTmp.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid7)
                {
                    pmrp.CloseButtonClick += PmrmXmd_CloseButtonClick;
                }
                else if (PayMentTmp.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid21)
                {
                    pmrp.CloseButtonClick += MeiTuanShanHui_CloseButtonClick;
                }
                else if (PayMentTmp.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid26)
                {
                    pmrp.CloseButtonClick += PmrmTiktok_CloseButtonClick;
                }
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.GZXF_TYPE_ID)
            {
                IsUsedCredit = true;
                textBox.IsReadOnly = true;
                textBox.Focusable = false;
                pmrp.CloseButtonClick += PmrpGz_CloseButtonClick;
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MOBILE_TYPE_ID)
            {
                textBox.IsReadOnly = true;
                textBox.Focusable = false;
                pmrp.CloseButtonClick += PmrpMobilPay_CloseButtonClick;
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.DAIJINQUAN_TYPE_ID)
            {
                textBox.Focusable = false;
                textBox.IsReadOnly = true;
                pmrp.CloseButtonClick += Pmrp_CloseButtonClick;
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MIANDAN_TYPE_ID)
            {
                MDLY = statement1.MenuModel.freeremark;
                textBox.Focusable = false;
                textBox.IsReadOnly = true;
                pmrp.CloseButtonClick += Pmrp_CloseButtonClick;
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.BANK_TYPE_ID && PayMentTmp.pmid == 11)
            {
                textBox.Focusable = false;
                textBox.IsReadOnly = true;
                pmrp.CloseButtonClick += PmrpICBCPay_CloseButtonClick;
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.BANK_TYPE_ID && PayMentTmp.pmid == 22)
            {
                textBox.Focusable = false;
                textBox.IsReadOnly = true;
                pmrp.CloseButtonClick += PmrpDalberexPay_CloseButtonClick;
            }
            else if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.KUAICHONG_TYPE_ID)
            {
                textBox.Focusable = false;
                textBox.IsReadOnly = true;
                pmrp.CloseButtonClick += PmrpQuickCharge_CloseButtonClick;
            }
            else
            {
                if (PayMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.CASH_PAYMENT_TYPE_ID)
                {
                    EXISTS_XINJIN = true;
                }
                textBox.BorderThickness = new Thickness(0.0, 0.0, 0.0, 1.0);
                pmrp.CashTextChanged += Pmrp_CashTextChanged;
                pmrp.CloseButtonClick += Pmrp_CloseButtonClick;
            }
        }

        /// <summary>
        /// Pressing Delete or Backspace in an amount box that is already empty acts like clicking
        /// the entry's close button.
        /// </summary>
        private void Pmrp_DeleteKeyEvent(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete || e.Key == Key.Back)
                {
                    TextBox textBox = sender as TextBox;
                    if (textBox.Text.Length == 0)
                    {
                        // The close border is looked up in the box's parent grid and passed as the
                        // sender, because Pmrp_CloseButtonClick finds the panel through
                        // Border.Parent and then Grid.Parent.
                        Border closeImage = ((FrameworkElement)textBox.Parent as Grid).FindName("imgCloseButton") as Border;
                        Pmrp_CloseButtonClick(closeImage, null);
                    }
                }
            }
            catch (Exception ex)
            {
                string arg = $"pmrp_DeleteKeyEvent出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        private void M_CellMouseOver(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Border border = sender as Border;
                int row = Grid.GetRow(border);
                int column = Grid.GetColumn(border);
                // Moves the highlight border onto the hovered cell of the more-payments grid.
                Grid.SetRow(focusedMorePayBorder, row);
                Grid.SetColumn(focusedMorePayBorder, column);
                // This simplifies to row * 3 + column for a three-column grid. For example, row 1
                // and column 2 give (2*3) - (3-3) - 1 = 5.
                focusMorePayIndex = (row + 1) * 3 - (3 - (column + 1)) - 1;
            }
            catch (Exception ex)
            {
                string arg = $"m_CellMouseOver出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        private void PaymentControlInit()
        {
            try
            {
                // Resets the cell index and places the highlight border on cell (0,0) of the
                // PaymentControl grid. Each call adds another border to the grid and points
                // paymentControlBorder at the newest one.
                paymentCellIndex = 0;
                UserControls.PaymentControl paymentControl = paymentWrapCanvasBorder.Child as UserControls.PaymentControl;
                paymentControlGrid = paymentControl.FindName("grid1") as Grid;
                paymentControlBorder = new Border();
                paymentControlBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff6600"));
                paymentControlBorder.BorderThickness = new Thickness(1.0);
                paymentControlGrid.Children.Add(paymentControlBorder);
                Grid.SetColumn(paymentControlBorder, 0);
                Grid.SetRow(paymentControlBorder, 0);
            }
            catch (Exception ex)
            {
                string arg = $"PaymentControlInit出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        private void DinnerPaymentControlBorderInit()
        {
            try
            {
                // Creates the highlight border for the dinner payment grid and marks that grid as
                // focused. With no row or column set, the border sits in cell (0,0).
                isPayFocused = true;
                focusedPayBorder = new Border();
                focusedPayBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff6600"));
                focusedPayBorder.BorderThickness = new Thickness(1.0);
                // The high z-index draws the border above the payment cells so it stays visible.
                Panel.SetZIndex(focusedPayBorder, 100);
                paymethodRootGrid = payMethod1.FindName("grid1") as Grid;
                paymethodRootGrid.Children.Add(focusedPayBorder);
                focusedPayBorder.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                string arg = $"DinnerPaymentControlBorderInit出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        /// <summary>
        /// When the more-payments view loads, the focus moves to it: it gets its own highlight
        /// border at index 0, and the main payment highlight is hidden.
        /// </summary>
        private void M_MorePayMethodLoaded(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                isMorePayFocused = true;
                // The sender must be a MorePayMethod that contains morePaymentGrid.
                morePaymethodGrid = (sender as MorePayMethod).FindName("morePaymentGrid") as Grid;
                focusedMorePayBorder = new Border();
                focusedMorePayBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff6600"));
                focusedMorePayBorder.BorderThickness = new Thickness(1.0);
                morePaymethodGrid.Children.Add(focusedMorePayBorder);
                Grid.SetColumn(focusedMorePayBorder, 0);
                Grid.SetRow(focusedMorePayBorder, 0);
                focusMorePayIndex = 0;
                // This relies on DinnerPaymentControlBorderInit having run first. Without it, this
                // line throws after the new border has been added, and isPayFocused stays true.
                focusedPayBorder.Visibility = Visibility.Collapsed;
                isPayFocused = false;
            }
            catch (Exception ex)
            {
                string arg = $"m_MorePayMethodLoaded出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        /// <summary>
        /// Keeps the panel's amounts in step with its text box. Text that IsMoney2 rejects loses
        /// its last character. The remaining text is parsed into PayAmount and originalamount, with
        /// 0 when parsing fails. Stored-value pay and totals are then recomputed, and for most
        /// types a save is queued.
        /// </summary>
        private void Pmrp_CashTextChanged(object sender, TextChangedEventArgs e, PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (!ValidateUtil.IsMoney2(textBox.Text))
                {
                    if (textBox.Text.Length > 0)
                    {
                        // For example, if "12a" is rejected, it becomes "12", the caret moves to
                        // the end, and the amount becomes 12.
                        textBox.Text = textBox.Text.Remove(textBox.Text.Length - 1);
                        textBox.Select(textBox.Text.Length, 0);
                    }
                    double amount = 0.0;
                    double.TryParse(textBox.Text.Trim(), out amount);
                    pmrp.PayAmount = amount;
                    pmrp.originalamount = amount;
                }
                else
                {
                    double receiptsAmount = 0.0;
                    if (txtReceipts.Text.Trim().Length > 0)
                    {
                        double.TryParse(txtReceipts.Text.Trim(), out receiptsAmount);
                    }
                    double amount = 0.0;
                    double.TryParse(textBox.Text.Trim(), out amount);
                    pmrp.PayAmount = amount;
                    pmrp.originalamount = amount;
                }
                // StoredPay is recomputed from the new amount before Change(false), so the totals
                // use the updated value.
                pmrp.StoredPay = GetStoredPayTmp(pmrp.PayMethodModel, pmrp.PayAmount, 0.0);
                Change(false);
                // Entries with pmtype 10 update the totals but are not saved from here.
                if (pmrp.PayMethodModel.pmtype != 10)
                {
                    // BeginInvoke runs the save after the current input event finishes. Because
                    // this runs on every accepted change, every edit is sent to the service.
                    base.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate
                    {
                        SavePayment();
                        string TradeNo2 = "";
                        string Cmd2 = "";
                        // Re-checks the owed amount using the method's automaticpayment setting,
                        // with an empty trade number and command.
                        CheckdShangQianJEBtnOkPayMethodClick(pmrp.PayMethodModel.automaticpayment, TradeNo2, Cmd2);
                    });
                }
            }
            catch (Exception ex)
            {
                string arg = $"pmrp_CashTextChanged出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        private void M_NextPageCellClick(object sender, EventArgs e)
        {
        }

        private void M_PreviousPageCellClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Decides whether closing an entry removes it or only trims its amount, then saves the
        /// list. The sender must be a Border whose parent Grid sits directly in a
        /// PayMethodResultPanel. The pmid is captured before any removal so the cancellation call
        /// can still use it afterwards.
        /// </summary>
        private void Pmrp_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                bool isCloseClick = false;
                Grid grid = (Grid)((Border)sender).Parent;
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp = grid.Parent as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
                List<int> pmids = new List<int> {
                pmrp.PayMethodModel.pmid
            };
                if (pmrp.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.DAIJINQUAN_TYPE_ID)
                {
                    // Voucher entries are never trimmed, only removed. When nothing is overpaid
                    // and the owed amount is not negative, the entry is removed at once.
                    if (dChaoE == 0.0 && dShangQianJE >= 0.0)
                    {
                        PmrpCloseButtonClick(pmrp);
                        isCloseClick = true;
                    }
                    else if (!(pmrp.PayAmount <= dChaoE) && !(dShangQianJE > 0.0))
                    {
                        // This branch handles an entry larger than the overpaid amount while
                        // nothing is owed. If removing it would leave the paid total below the
                        // overpaid amount, for example paid 100, entry 50 and overpaid 60 (50 <
                        // 60), a refund confirmation is shown. Declining it returns before
                        // anything is saved.
                        if (dFuKuanJE - pmrp.PayAmount < dChaoE)
                        {
                            if (FastFoodTuiKuanMsgWindowOpenVoid(pmrp.PayMethodModel, pmrp.PayAmount))
                            {
                                PmrpCloseButtonClick(pmrp);
                                isCloseClick = true;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            PmrpCloseButtonClick(pmrp);
                            isCloseClick = true;
                        }
                    }
                    else
                    {
                        PmrpCloseButtonClick(pmrp);
                        isCloseClick = true;
                    }
                }
                else if (pmrp.PayMethodModel.pmtype == 1 || pmrp.PayMethodModel.pmtype == 8 || pmrp.PayMethodModel.pmtype == 9 || pmrp.PayMethodModel.pmtype == 12)
                {
                    // For pmid 25, the deposit is cancelled on the server only after the user
                    // confirms. On success the bill's deposit is set to 0 and the panel is
                    // removed. isCloseClick stays false here, so CannelPayment is not called for
                    // it.
                    if (pmrp.PayMethodModel.pmid == 25)
                    {
                        // ShowDialog returns a nullable bool, and .Value reads it.
                        if (new CancelDepositReminder
                        {
                            Owner = this
                        }.ShowDialog().Value)
                        {
                            ApiModel apiModel = new PelvaVia.Catering.Service.Table.TableService().CancelYidingdeposit(SAM_MenuModel.billid, true);
                            if (apiModel != null && apiModel.code == "0")
                            {
                                SAM_MenuModel.deposit = 0.0;
                                PmrpCloseButtonClick(pmrp);
                            }
                            else
                            {
                                // On failure the panel stays, but the list is still saved below.
                                new SimpleReminder(apiModel?.msg, 2).ShowDialog();
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        PmrpCloseButtonClick(pmrp);
                        isCloseClick = true;
                    }
                }
                else
                {
                    // For any other type, an entry larger than the overpaid amount is cut down to
                    // the excess instead of being removed. For example, 100 paid with 30 overpaid
                    // leaves 70, rounded to 2 decimals with midpoint away from zero.
                    // When nothing is overpaid and nothing is owed, the entry is removed.
                    if (dChaoE == 0.0 && dShangQianJE >= 0.0)
                    {
                        PmrpCloseButtonClick(pmrp);
                        isCloseClick = true;
                    }
                    else if (pmrp.PayAmount - dChaoE <= 0.0)
                    {
                        PmrpCloseButtonClick(pmrp);
                        isCloseClick = true;
                    }
                    else
                    {
                        pmrp.txtCASH.Text = Math.Round(pmrp.PayAmount - dChaoE, 2, MidpointRounding.AwayFromZero).ToString();
                        // Called directly with the trimmed text so PayAmount, StoredPay and the
                        // totals are recomputed, and a save is queued.
                        Pmrp_CashTextChanged(pmrp.txtCASH, null, pmrp);
                    }
                }
                // Invoke runs this synchronously: first the current list is saved, and then, only
                // if the entry was actually removed, its pmid is cancelled. A trimmed entry is
                // saved but not cancelled.
                base.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                {
                    SavePayment();
                    if (isCloseClick)
                    {
                        CannelPayment(pmids);
                    }
                    // For entries flagged with fanjieflag 1, the owed amount is checked again with
                    // automatic payment off when FanjieRefundlastOneBool is set.
                    if (pmrp.PayMethodModel.fanjieflag == 1 && FanjieRefundlastOneBool)
                    {
                        string TradeNo = "";
                        string Cmd = "";
                        CheckdShangQianJEBtnOkPayMethodClick(0, TradeNo, Cmd);
                    }
                });
            }
            catch (Exception ex)
            {
                string arg = $"payMethodResultPanel1_CloseButtonClick出错{ex.Message}{ex.StackTrace}{ex.InnerException}";
                WriteLog(arg);
            }
        }

        /// <summary>
        /// Removes a payment panel and moves keyboard focus. It first updates the cash flag and the
        /// receipts box from the panel's type, then removes the panel, recomputes the totals and
        /// focuses the neighbouring entry or the receipts box. It has no catch, so errors reach the
        /// caller's handler.
        /// </summary>
        private void PmrpCloseButtonClick(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp)
        {
            Label label = pmrp.FindName("lbPayMethodName") as Label;
            // Type-specific updates happen only when the name label has a Tag.
            if (label != null && label.Tag != null)
            {
                payment payMentTmp = pmrp.PayMethodModel;
                if (payMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.CASH_PAYMENT_TYPE_ID)
                {
                    // EXISTS_XINJIN reflects whether the checkout list still has any item with
                    // pmtype 1.
                    if (GetCheckOutPaymentList(false, false).Where((PaymentListItem o) => o.pmtype == 1).Count() == 0)
                    {
                        EXISTS_XINJIN = false;
                    }
                    else
                    {
                        EXISTS_XINJIN = true;
                    }
                }
                if (payMentTmp.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MIANDAN_TYPE_ID)
                {
                    // Removing a free-order entry makes the receipts box editable again.
                    txtReceipts.IsReadOnly = false;
                    txtReceipts.Focusable = true;
                }
            }
            // focusIndex becomes the panel's position among the children. If the panel is not
            // found, it equals the child count.
            int focusIndex = 0;
            foreach (UIElement child in payMethodWrap.Children)
            {
                if (child == pmrp)
                {
                    break;
                }
                focusIndex++;
            }
            payMethodWrapChildrenRemoveVoid(pmrp);
            Change(false);
            // After removal, an index equal to the child count minus 4 steps back one. For
            // example, with 6 children left and the removed entry at index 2, focus goes to index
            // 1.
            if (payMethodWrap.Children.Count - 4 == focusIndex)
            {
                focusIndex--;
            }
            if (focusIndex < 0)
            {
                focusIndex = 0;
            }
            // This indexes Children directly, so an index past the end throws to the caller's
            // catch.
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel nxtPmrp = payMethodWrap.Children[focusIndex] as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
            if (nxtPmrp != null)
            {
                if (nxtPmrp.PayMethodModel != null && nxtPmrp.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.CASH_PAYMENT_TYPE_ID)
                {
                    EXISTS_XINJIN = true;
                    // Focus is applied at Background priority so it takes effect after the removal
                    // and re-layout have been processed.
                    base.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                    {
                        System.Windows.Input.Keyboard.Focus(nxtPmrp.txtCASH);
                    });
                }
                else
                {
                    SetPayMethodlbZHAOLINGVoid(nxtPmrp);
                    TextBox txtNewInput = nxtPmrp.FindName("txtCASH") as TextBox;
                    base.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                    {
                        System.Windows.Input.Keyboard.Focus(txtNewInput);
                    });
                }
            }
            else
            {
                // When the child at the focus index is not a payment panel, a member-card panel
                // keeps focus unchanged. Anything else sends focus to the receipts box with the
                // caret at the end and shows payAlert.
                bool isMemberCardPanel = false;
                if (payMethodWrap.Children[focusIndex] is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
                {
                    isMemberCardPanel = true;
                }
                if (!isMemberCardPanel)
                {
                    base.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                    {
                        System.Windows.Input.Keyboard.Focus(txtReceipts);
                        txtReceipts.Select(txtReceipts.Text.Length, 0);
                    });
                    payAlert.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 后台保存付款方式
        /// </summary>
        private void PostUpdatePaymentList()
        {
            string msg = "";
            string code = "";
            // Does the same save as SavePayment, with three differences: it does not check
            // IsSettled, has no catch, and shows the toast for any non-"0" code. A null reply
            // shows an empty message.
            List<PaymentListItem> paymentListItems = GetCheckOutPaymentList(false, true).ToList();
            UpdateDeposit(paymentListItems);
            ApiModel apiModel = new OperateService().UpdatePaymentList(SAM_MenuModel.billid, Public.LoginId, paymentListItems, true);
            if (apiModel != null)
            {
                msg = apiModel.msg;
                code = apiModel.code;
            }
            if (code != "0")
            {
                Toast.makeText(mainGrid, msg).show();
            }
        }

        private static void SetPayMethodlbZHAOLINGVoid(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel nxtPmrp)
        {
        }
    }
}
