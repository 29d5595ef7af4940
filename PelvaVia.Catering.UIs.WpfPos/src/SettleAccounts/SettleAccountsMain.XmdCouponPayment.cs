/*
 * Handles the results that payment sub-windows send back to the settlement window for coupon,
 * credit and mobile payments, and handles the removal of coupon panels. Each success handler takes
 * the same path. A cancelled result, or one that carries a message, only shows a toast and sets
 * IsCanBack. Otherwise the handler validates the result, builds a PayMethodResultPanel, inserts it
 * with payMethodChildrenInsertVoid, sets payOk, and queues a dispatcher delegate that locks the
 * amount box and recalculates. Closing a coupon panel may first confirm a non-partial refund and
 * then a MobilPayCancel dialog before CancelCoupon runs. CancelCoupon and CancelAllXmdCoupon send
 * each cancel either to AppletService.OmpRefund or to tradeService.GetCancel.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Tiktok;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
	// 结账主界面
	public partial class SettleAccountsMain : Window
	{
		/// <summary>
		/// Turns every coupon in the result into its own panel, all using the sender's PmModel. The
		/// trade-number check runs over all coupons before any panel is built, so one rejected code
		/// adds nothing for the whole batch.
		/// </summary>
		private void Xmd_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
		{
			try
			{
				// A cancelled result only re-enables going back, and its message is shown only
				// when it is non-empty.
				if (e.PaySuccessfulResult.IsCancel)
				{
					if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
					{
						Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
					}
					IsCanBack = true;
				}
				else if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
				{
					Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
					IsCanBack = true;
				}
				else
				{
					foreach (var coupon in e.PaySuccessfulResult.XmdCoupons)
					{
						// A false result from ChecKYDZFPayment for any coupon code logs the
						// result's TradeNo with the resource text and returns before PmModel is
						// even read.
						if (!ChecKYDZFPayment(coupon.couponCode))
						{
							WriteLog(string.Format(Application.Current.TryFindResource("m_202104251104").ToString(), e.PaySuccessfulResult.TradeNo));
							Toast.makeText(mainGrid, Application.Current.TryFindResource("m_202104251104").ToString()).show();
							IsCanBack = true;
							return;
						}
					}
					var pm = (sender as PayWindowSource).PmModel;
					if (pm == null)
					{
						IsCanBack = true;
						return;
					}
					if (e.PaySuccessfulResult.XmdCoupons != null && e.PaySuccessfulResult.XmdCoupons.Count > 0)
					{
						// For TiktokPay with a gzBillId, a FailCodeReminder dialog is shown
						// modally before any panel is built, and gzBillId is cleared after it
						// closes.
						if (e.PaySuccessfulResult.PaymentType == PaymentType.TiktokPay && !string.IsNullOrEmpty(e.PaySuccessfulResult.gzBillId))
						{
							new FailCodeReminder(e.PaySuccessfulResult.gzBillId)
							{
								Owner = this
							}.ShowDialog();
							e.PaySuccessfulResult.gzBillId = "";
						}
						foreach (CouponInfo item in e.PaySuccessfulResult.XmdCoupons)
						{
							PayMethodResultPanel pmrp = new PayMethodResultPanel();
							// Copied into a loop-local variable, so each queued delegate writes
							// the deal value of its own coupon.
							double mtjine = item.dealValue;
							pmrp.PayMethodResultText = pm.pmname;
							// Coupon panels are not marked for local saving, unlike the credit and
							// mobile panels below.
							pmrp.IsNeedSaveLocal = false;
							pmrp.PayMethodModel = pm;
							pmrp.BuluFlag = item.buluFlag;
							pmrp.MobilePayTradeNo = item.couponCode;
							pmrp.PayAmount = item.dealValue;
							pmrp.originalamount = item.dealValue;
							// due is scaled to hundredths and the ticket amount is added. For
							// example, due 12.34 and ticket_amount 50 give 1234 + 50 = 1284.
							pmrp.StoredPay = Convert.ToInt32(item.due * 100M) + item.ticket_amount;
							pmrp.CouponAmount = item.couponAmount;
							pmrp.CouponId = item.couponId;
							pmrp.CouponName = item.couponName;
							pmrp.CheckTime = item.checktime;
							pmrp.platformDiscount = item.ticket_amount;
							// The close handler depends on the sender's PmType. WxcxPay panels use
							// PmrmXmd_CloseButtonClick. TiktokPay panels also store verify_id and
							// encrypted_code and use the Tiktok handler. Any other type gets no
							// close handler.
							if ((sender as PayWindowSource).PmType == PaymentType.WxcxPay)
							{
								pmrp.CloseButtonClick += PmrmXmd_CloseButtonClick;
							}
							else if ((sender as PayWindowSource).PmType == PaymentType.TiktokPay)
							{
								pmrp.Serialid = item.verify_id;
								pmrp.dporderid = item.encrypted_code;
								pmrp.CloseButtonClick += PmrmTiktok_CloseButtonClick;
							}
							payMethodChildrenInsertVoid(pmrp);
							payOk = true;
							var lbPayMethodName = pmrp.FindName("lbPayMethodName") as Label;
							lbPayMethodName.Content = pm.pmname;
							SetPayMethodlbZHAOLINGVoid(pmrp);
							TextBox txtNewInput = pmrp.FindName("txtCASH") as TextBox;
							txtNewInput.BorderThickness = new Thickness(0);
							// Queued at Normal priority, so the read-only text and Change(false)
							// run after this handler returns. With N coupons, N Change calls are
							// queued.
							Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
							{
								txtNewInput.Focusable = false;
								txtNewInput.IsReadOnly = true;
								txtNewInput.Text = mtjine.ToString();
								Change(false);
							}));
						}
						// Called once, after the loop has inserted every panel, and not from
						// inside the queued delegates.
						PostUpdatePaymentList();
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception re-enables going back and is logged. Panels that were already
				// inserted stay in the list.
				IsCanBack = true;
				WriteLog("Xmd_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}

		/// <summary>
		/// Adds one credit panel and copies the Gz customer fields from the result. Unlike the
		/// coupon path, it saves the payment and then runs the settle check.
		/// </summary>
		private void GZXF_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
		{
			try
			{
				if (e.PaySuccessfulResult.IsCancel)
				{
					if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
					{
						Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
					}
					IsCanBack = true;
				}
				else if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
				{
					Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
					IsCanBack = true;
				}
				else
				{
					var pm = (sender as PayWindowSource).PmModel;
					if (pm == null)
					{
						IsCanBack = true;
						return;
					}
					PayMethodResultPanel pmrp = new PayMethodResultPanel();
					pmrp.PayMethodResultText = pm.pmname;
					pmrp.IsNeedSaveLocal = true;
					pmrp.PayMethodModel = pm;
					pmrp.GzCompany = e.PaySuccessfulResult.GzCompany;
					pmrp.GzCustomId = e.PaySuccessfulResult.GzCustomId;
					pmrp.GzCustom = e.PaySuccessfulResult.GzCustom;
					pmrp.GzPhone = e.PaySuccessfulResult.GzPhone;
					// StoredPay is first computed from the panel's current PayAmount. It is
					// computed again in the queued delegate once PayAmount has been set to
					// PayMoney.
					pmrp.StoredPay = GetStoredPayTmp(pm, pmrp.PayAmount, 0);
					pmrp.CloseButtonClick += PmrpGz_CloseButtonClick;
					payMethodChildrenInsertVoid(pmrp);
					payOk = true;
					var lbPayMethodName = pmrp.FindName("lbPayMethodName") as Label;
					lbPayMethodName.Content = pm.pmname;
					SetPayMethodlbZHAOLINGVoid(pmrp);
					TextBox txtNewInput = pmrp.FindName("txtCASH") as TextBox;
					txtNewInput.BorderThickness = new Thickness(0);
					// Order matters inside this delegate. The amounts are set first, so Change
					// recalculates and SavePayment persists the real value before the
					// automaticpayment check decides whether to confirm on its own.
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
					{
						txtNewInput.Focusable = false;
						txtNewInput.IsReadOnly = true;
						txtNewInput.Text = e.PaySuccessfulResult.PayMoney.ToString();
						pmrp.PayAmount = e.PaySuccessfulResult.PayMoney;
						pmrp.originalamount = e.PaySuccessfulResult.PayMoney;
						pmrp.StoredPay = GetStoredPayTmp(pmrp.PayMethodModel, pmrp.PayAmount, 0);
						Change(false);
						SavePayment();
						CheckdShangQianJEBtnOkPayMethodClick(pm.automaticpayment, Application.Current.TryFindResource("str_Thepaymentissuccessfullycreditedandtheoutstandingamountis0Clicktheconfirmationbuttonautomatically").ToString(), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledandtheamountowedis").ToString());
					}));
					// Set right away, before the queued delegate runs.
					IsUsedCredit = true;
				}
			}
			catch (Exception ex)
			{
				IsCanBack = true;
				WriteLog("GZXF_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}

		private void MobilePay_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
		{
			try
			{
				// Cleared on entry and set to the resolved payment only at the end of the success
				// path. Any cancel, message, rejected trade number or exception therefore leaves
				// it null.
				currentPayment = null;
				if (e.PaySuccessfulResult.IsCancel)
				{
					if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
					{
						Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
					}
					IsCanBack = true;
				}
				else if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
				{
					Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
					IsCanBack = true;
				}
				else
				{
					// The same formatted text, with the trade number filled in, is both logged and
					// toasted.
					if (!ChecKYDZFPayment(e.PaySuccessfulResult.TradeNo))
					{
						WriteLog(string.Format(Application.Current.TryFindResource("str_0transactionnumberalreadyexistsYoucannotaddthistransactionnumberpaymentmethod").ToString(), e.PaySuccessfulResult.TradeNo));
						Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_0transactionnumberalreadyexistsYoucannotaddthistransactionnumberpaymentmethod").ToString(), e.PaySuccessfulResult.TradeNo)).show();
						IsCanBack = true;
						return;
					}
					if ((sender as PayWindowSource).PmModel == null)
					{
						IsCanBack = true;
						return;
					}
					// Starts as a new empty instance. Only the PaymentType cases listed below
					// replace it with an entry from PaymentListsForSettleAccounts whose pmtype is
					// 3.
					var payment = new payment();
					PayMethodResultPanel pmrp = new PayMethodResultPanel();
					pmrp.MobilePayTradeNo = e.PaySuccessfulResult.TradeNo;
					pmrp.PayAmount = e.PaySuccessfulResult.PayMoney;
					pmrp.originalamount = e.PaySuccessfulResult.PayMoney;
					switch (e.PaySuccessfulResult.PaymentType)
					{
						case PaymentType.AliPay:
							// AliPay maps to pmid 1 and WxPay to pmid 2. The five grouped types
							// below use the enum's integer value as the pmid.
							payment = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmtype == 3 && p.pmid == 1);
							pmrp.StoredPay = e.PaySuccessfulResult.StoredPay;
							pmrp.PayMethodResultText = Application.Current.TryFindResource("str_PaywithAliPay").ToString();
							pmrp.IsNeedSaveLocal = true;
							break;
						case PaymentType.WxPay:
							payment = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmtype == 3 && p.pmid == 2);
							pmrp.StoredPay = e.PaySuccessfulResult.StoredPay;
							pmrp.PayMethodResultText = Application.Current.TryFindResource("str_WeChatpayment").ToString();
							pmrp.IsNeedSaveLocal = true;
							break;
						case PaymentType.FastPay:
						case PaymentType.WingPay:
						case PaymentType.HeBaopay:
						case PaymentType.ScancodePay:
						case PaymentType.LeshuaPay:
							payment = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmtype == 3 && p.pmid == (int)e.PaySuccessfulResult.PaymentType);
							pmrp.StoredPay = e.PaySuccessfulResult.StoredPay;
							switch (e.PaySuccessfulResult.PaymentType)
							{
								case PaymentType.FastPay:
									pmrp.PayMethodResultText = Application.Current.TryFindResource("str_Cloudflashpayment").ToString();
									break;
								case PaymentType.WingPay:
									pmrp.PayMethodResultText = Application.Current.TryFindResource("str_Wingpay").ToString();
									break;
								case PaymentType.HeBaopay:
									pmrp.PayMethodResultText = Application.Current.TryFindResource("str_HeBaopayment").ToString();
									break;
								case PaymentType.ScancodePay:
									pmrp.PayMethodResultText = Application.Current.TryFindResource("m_202208091512").ToString();
									break;
								case PaymentType.LeshuaPay:
									pmrp.PayMethodResultText = Application.Current.TryFindResource("m_202208091513").ToString();
									break;
							}
							// All five grouped types take StoredPay straight from the result and
							// get local saving, just as AliPay and WxPay do.
							pmrp.IsNeedSaveLocal = true;
							break;
					}
					pmrp.PayMethodModel = payment;
					pmrp.Tag = payment;
					pmrp.BuluFlag = e.PaySuccessfulResult.BuluFlag;
					// Also stored in Tag. passages comes from getPassages with the pmid and an
					// empty second argument.
					pmrp.passages = BasicsStaticInformationClass.getPassages(payment.pmid, "");
					pmrp.CloseButtonClick += PmrpMobilPay_CloseButtonClick;
					payMethodChildrenInsertVoid(pmrp);
					payOk = true;
					var lbPayMethodName = pmrp.FindName("lbPayMethodName") as Label;
					lbPayMethodName.Content = payment.pmname;
					SetPayMethodlbZHAOLINGVoid(pmrp);
					TextBox txtNewInput = pmrp.FindName("txtCASH") as TextBox;
					txtNewInput.BorderThickness = new Thickness(0);
					if (e.PaySuccessfulResult.gratuity > 0)
					{
						// Done synchronously with Invoke, so the gratuity is saved before the
						// queued Change and SavePayment run.
						Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
						{
							setGratuitysaveAndRefreshSAM_MenuModel(true, SAM_MenuModel.billid, e.PaySuccessfulResult.gratuity);
						}));
					}
					// Fills the locked amount box, recalculates, saves, then toasts and logs the
					// name, amount and trade number.
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
					{
						txtNewInput.Focusable = false;
						txtNewInput.IsReadOnly = true;
						txtNewInput.Text = e.PaySuccessfulResult.PayMoney.ToString();
						Change(false);
						SavePayment();
						Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Paymentsuccessful").ToString()).show();
						WriteLog(string.Format(Application.Current.TryFindResource("str_0Paymentsuccesspaymentamount12").ToString(), payment.pmname, e.PaySuccessfulResult.PayMoney.ToString(), e.PaySuccessfulResult.TradeNo));
					}));
					// These focus resets and the hiding of payAlert happen at once, before the
					// queued delegate.
					isMorePayFocused = false;
					focusMorePayIndex = 0;
					isPayFocused = false;
					payAlert.Visibility = Visibility.Collapsed;
					currentPayment = payment;
				}
			}
			catch (Exception ex)
			{
				IsCanBack = true;
				WriteLog("pw_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}

		/// <summary>
		/// The sender is the panel's close Border, so the panel is found as the Border's parent
		/// Grid's parent. Extra steps are needed only when this amount exceeds the overpayment
		/// dChaoE while dShangQianJE is below zero.
		/// </summary>
		private void PmrmXmd_CloseButtonClick(object sender, EventArgs e)
		{
			try
			{
				var grid = (Grid)((Border)sender).Parent;
				var pamp = new PayMethodResultPanel();
				pamp = grid.Parent as PayMethodResultPanel;
				if (pamp.PayAmount > dChaoE && dShangQianJE < 0)
				{
					// If the remaining paid total still covers the overpayment, only the cancel
					// dialog is shown. For example, with dFuKuanJE 120, dChaoE 20 and PayAmount
					// 30, 90 >= 20. With dFuKuanJE 40, 10 < 20, so the refund notice comes first,
					// and declining it skips the cancel dialog because of the short-circuit.
					if (dFuKuanJE - pamp.PayAmount >= dChaoE)
					{
						if (PmrmXmdCloseClickVoid(pamp) == false)
						{
							return;
						}
					}
					else if (FastFoodTuiKuanMsgWindowOpenVoid(pamp.PayMethodModel, pamp.PayAmount) == false || PmrmXmdCloseClickVoid(pamp) == false)
					{
						return;
					}
				}
				else if (PmrmXmdCloseClickVoid(pamp) == false)
				{
					return;
				}
				// Reached whenever the cancel dialog was confirmed, even if CancelCoupon failed,
				// since PmrmXmdCloseClickVoid returns false only on decline or exception.
				if (pamp.PayMethodModel.fanjieflag == 1 && FanjieRefundlastOneBool)
				{ 
					CheckdShangQianJEBtnOkPayMethodClick(0,"","");
				}
			}
			catch (Exception exp)
			{
				WriteLog("pmrp_CloseButtonClick出错" + exp.Message + exp.StackTrace + exp.InnerException);
			}
		}

		/// <summary>
		/// Shows the refund amount, the order's overpayment dChaoE and the no-partial-refund
		/// notice. It returns true only when the dialog result is true, and an exception returns
		/// false.
		/// </summary>
		private bool FastFoodTuiKuanMsgWindowOpenVoid(payment paymentTmp, double PayAmount)
		{
			try
			{
				//不可退超付支付方式
				PelvaVia.Catering.FastFood.FastFoodTuiKuanMsgWindow tuikuanConfirmWin = new PelvaVia.Catering.FastFood.FastFoodTuiKuanMsgWindow(
						string.Format(Application.Current.TryFindResource("str_refundAmount").ToString(), paymentTmp.pmname, PayAmount),
						string.Format(Application.Current.TryFindResource("str_Overpaymentofthisorder").ToString(), dChaoE),
						string.Format(Application.Current.TryFindResource("str_Partialrefundisnotsupported").ToString(), paymentTmp.pmname))
				{
					Owner = this,
					Background = { Opacity = 0.7 },
					ShowInTaskbar = false
				};

				if ((bool)tuikuanConfirmWin.ShowDialog())
				{
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				WriteLog("FastFoodTuiKuanMsgWindowOpenVoid出错" + ex.Message + ex.StackTrace + ex.InnerException);
				return false;
			}
		}

		private bool PmrmXmdCloseClickVoid(PayMethodResultPanel pamp)
		{
			try
			{
				// Stays true unless OnSuccessed reports not cancelled. The return value reflects
				// the callback only if the callback fires before ShowDialog returns.
				bool MobilPayCancelbool = true;
				MobilPayCancel cancelPay = new MobilPayCancel()
				{
					Owner = this,
					ShowInTaskbar = false
				};
				cancelPay.OnSuccessed += delegate (bool IsCancel)
				{
					if (IsCancel)
					{
						// The panel is removed, the total recalculated and CannelPayment called
						// with the panel's pmid only after the remote cancel succeeds. A failed
						// cancel keeps the panel but still returns true.
						if (CancelCoupon(pamp))
						{
							payMethodWrapChildrenRemoveVoid(pamp);
							WriteLog(string.Format(Application.Current.TryFindResource("str_0RemovedtheNewMEITUANpayment1").ToString(), Public.LoginNo, pamp.MobilePayTradeNo));
							Change(false);
							CannelPayment(
								new List<int>()
							   {
									pamp.PayMethodModel.pmid
							   }
								);
						}
					}
					else
					{
						MobilPayCancelbool = false;
					}
				};
				cancelPay.ShowDialog();
				return MobilPayCancelbool;
			}
			catch (Exception ex)
			{
				WriteLog("PmrmXmdCloseClickVoid出错" + ex.Message + ex.StackTrace + ex.InnerException);
				return false;
			}
		}

		/// <summary>
		/// Cancels remotely every panel that has a non-empty trade number, a pmtype of
		/// QITAQUAN_TYPE_ID and a pmid other than Pmid21. With no such panel it returns true.
		/// </summary>
		private bool CancelAllXmdCoupon()
		{
			// lastCancelled is overwritten for each panel, so it reflects the last coupon processed.
			// allCancelled records a failure on any coupon, so the result is false if any failed.
			bool lastCancelled = true;
			bool allCancelled = true;
			try
			{
				// One request object is reused for every panel, and each of its fields is
				// overwritten before each GetCancel call.
				CouponCancelRequest information = new CouponCancelRequest();
				foreach (object child in payMethodWrap.Children)
				{
					if (child is PayMethodResultPanel)
					{
						PayMethodResultPanel payMethodResultPanel = child as PayMethodResultPanel;
						if (payMethodResultPanel != null && (payMethodResultPanel.MobilePayTradeNo != null && payMethodResultPanel.MobilePayTradeNo.Length > 0 && payMethodResultPanel.PayMethodModel.pmtype == PublicClass.QITAQUAN_TYPE_ID && payMethodResultPanel.PayMethodModel.pmid != PublicClass.Pmid21))
						{
							// OmpRefund is used only for passages 3 with backgroundType 0 or 2,
							// and continue skips GetCancel. Passages 3 under any other
							// backgroundType falls through to GetCancel.
							if (payMethodResultPanel.passages == 3)
							{
								if (Public.backgroundType == 0 || Public.backgroundType == 2)
								{
									ApiModel refundResult = new AppletService().OmpRefund(new
									{
										loginId = Public.LoginId,
										isPreview = 0,
										billId = SAM_MenuModel.billid,
										type = "mtCoupon",
										outTradeNo = payMethodResultPanel.MobilePayTradeNo
									}, false);
									if (refundResult != null && refundResult.code == "0")
									{
										lastCancelled = true;
									}
									else
									{
										// refundResult may be null here, and then the toast gets a
										// null message.
										Toast.makeText(mainGrid, refundResult?.msg).show();
										lastCancelled = false;
										allCancelled = false;
									}
									continue;
								}
							}
							information.couponcode = payMethodResultPanel.MobilePayTradeNo;
							information.out_bill_no = SAM_MenuModel.billno;
							information.deal_price = payMethodResultPanel.PayAmount;
							information.type = 1;
							information.ename = Public.OgnNo;
							string code = "";
							string message = "";
							CancelResultModel cancelResult = tradeService.GetCancel(information, true);
							if (cancelResult != null)
							{
								code = cancelResult.code;
								message = cancelResult.msg;
							}
							// Code 44444, or no response at all, makes a cancel count as failed. A
							// code of 0 with a nonzero result, and any other code, are toasted but
							// still count as success.
							if (code == "0")
							{
								CancelResult cr = cancelResult.info;
								if (cr != null)
								{
									if (cr.result == 0)
									{
										lastCancelled = true;
									}
									else
									{
										Toast.makeText(mainGrid, message).show();
										lastCancelled = true;
									}
								}
								else
								{
									Toast.makeText(mainGrid, message).show();
									lastCancelled = true;
								}
							}
							else if (code == "44444" || cancelResult == null)
							{
								Toast.makeText(mainGrid, message).show();
								lastCancelled = false;
								allCancelled = false;
							}
							else
							{
								Toast.makeText(mainGrid, message).show();
								lastCancelled = true;
							}
						}
					}
				}
				// Every branch that clears lastCancelled also clears allCancelled, so this equals
				// allCancelled.
				return lastCancelled && allCancelled;
			}
			catch (Exception ex)
			{
				// Cancels already sent for earlier panels are not undone, and the method returns
				// false.
				WriteLog("cancelAllMeiTuanCoupon出错" + ex.Message + ex.StackTrace + ex.InnerException);
				return false;
			}
		}

		/// <summary>
		/// Uses the same route choice as the bulk cancel but applies stricter success rules. Code 0
		/// without info, or with a nonzero info.result, returns false, and the failure code checked
		/// is 1006 rather than 44444.
		/// </summary>
		private bool CancelCoupon(PayMethodResultPanel pamp)
		{
			try
			{
				if (pamp.passages == 3)
				{
					if (Public.backgroundType == 0 || Public.backgroundType == 2)
					{
						ApiModel refundResult2 = new AppletService().OmpRefund(new
						{
							loginId = Public.LoginId,
							isPreview = 0,
							billId = SAM_MenuModel.billid,
							type = "mtCoupon",
							outTradeNo = pamp.MobilePayTradeNo
						}, false);
						if (refundResult2 != null && refundResult2.code == "0")
						{
							return true;
						}
						Toast.makeText(mainGrid, refundResult2?.msg).show();
						return false;
					}
				}
				CouponCancelRequest information = new CouponCancelRequest();
				information.couponcode = pamp.MobilePayTradeNo;
				information.out_bill_no = SAM_MenuModel.billno;
				information.deal_price = pamp.PayAmount;
				information.type = 1;
				information.ename = Public.OgnNo;
				string code = "";
				string message = "";
				var rsp = tradeService.GetCancel(information, true);
				if (rsp != null)
				{
					code = rsp.code;
					message = rsp.msg;
				}
				if (code == "0")
				{
					// Unlike the bulk path, a nonzero info.result shows and logs info.message
					// rather than the response msg.
					if (rsp.info != null)
					{
						if (rsp.info.result != 0)
						{
							Toast.makeText(mainGrid, rsp.info.message).show();
							WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailed").ToString() + pamp.MobilePayTradeNo + rsp.info.message);
							return false;
						}
						return true;
					}
					Toast.makeText(mainGrid, message).show();
					WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailed").ToString() + pamp.MobilePayTradeNo + message);
					return false;
				}
				else
				{
					// Code 1006, or no response at all, is treated as failure. Any other code
					// is logged as already revoked and returns true.
					if (code == "1006" || rsp == null)
					{
						Toast.makeText(mainGrid, message).show();
						WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailed").ToString() + pamp.MobilePayTradeNo + message);
						return false;
					}
					else
					{
						// Any other code is logged with the revoked text and the trade number, and
						// counts as success.
						WriteLog(Application.Current.TryFindResource("str_Cardrevoked").ToString() + pamp.MobilePayTradeNo + message);
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				// Every exception, network or otherwise, shows the not-responding text and returns
				// false, so the panel is kept.
				Toast.makeText(mainGrid, Application.Current.TryFindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString()).show();
				WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailedex").ToString() + ex.Message + ex.StackTrace);
				return false;
			}
		}

	}
}
