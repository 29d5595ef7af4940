/*
 * Runs the mobile-payment, refund and coupon steps of the settlement window, using the payment
 * panels held in payMethodWrap as the record of what has been paid. Payment and refund plugins are
 * looked up by type name, given this window and a positional argument list, and shown as modal
 * dialogs. The public Save methods take those results and add, shrink or remove
 * PayMethodResultPanel children, then call Change(false) and SavePayment so totals and stored
 * payments follow. OpenRefundWindow matches the items a RefundWindow returns against the panels
 * and sends each match to the close handler for its payment type. Smaller helpers cancel a pending
 * QR pay order, work out the stored amount in cents and block settlement while a spare voucher
 * would cover the overpayment.
 */
using System;
using System.Linq;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
	public partial class SettleAccountsMain : System.Windows.Window, PelvaVia.Catering.Plugger.IPluginHost, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// LoadPlugins runs first because the lookup in LoadAomipayFunctionPanel only finds plugins
		/// that are already loaded; if none matches, no dialog opens.
		/// </summary>
		private void OpenAomipayPluginFunctionPanelVoid(PelvaVia.Catering.Models.payment pmModel)
		{
			this.LoadPlugins();
			this.LoadAomipayFunctionPanel(pmModel);
		}

		/// <summary>
		/// Looks up the payment plugin by type name, registers this window and one PayWindowSource,
		/// then shows the plugin's window modally. A missing plugin does nothing, and any exception
		/// is logged and not rethrown.
		/// </summary>
		private void LoadAomipayFunctionPanel(PelvaVia.Catering.Models.payment pmModel)
		{
			try
			{
				PelvaVia.Catering.Plugger.IPlugger plugin = PelvaVia.Catering.Commons.Public.GetPluginByType("DalberexPayWindow");
				if (plugin != null)
				{
					plugin.Register(this);
					// The plugin gets two Register calls: first this window as host, then an array
					// whose single element is the source describing the bill.
					plugin.Register(
					new object[]
					{
						new PelvaVia.Catering.Models.PayWindowSource
						{
							// A deposit is passed only while the syj box is visible and checked
							// and IsCollectDeposited is false. In every other case it is 0.0.
							// Because && short-circuits, IsChecked.Value is not read when the box
							// is hidden.
							depositMoney = ((this.syj.Visibility == System.Windows.Visibility.Visible && this.syj.IsChecked.Value && !this.IsCollectDeposited()) ? this.deposit_amount : 0.0),
							PmModel = pmModel,
							Money = this.dShangQianJE,
							PmType = PelvaVia.Catering.Models.PaymentType.Wechat,
							CanEditMoney = true,
							AlipayPrice = this.dShangQianJE,
							BillTime = this.BillTime,
							Billno = this.SAM_MenuModel.billno,
							Goods = this.Goods,
							PayTypeInfo = 1
						}
					});
					// If the content control is not a Window, the cast gives null and the next
					// line throws into the catch below, so no dialog appears.
					System.Windows.Window window = plugin.GetContentControl() as System.Windows.Window;
					window.Owner = this;
					window.ShowInTaskbar = false;
					window.Background.Opacity = 0.7;
					// ShowDialog blocks until the plugin window closes.
					window.ShowDialog();
				}
			}
			catch (System.Exception ex)
			{
				Api.WriteLog("SettleAccountsMain, LoadAomipayFunctionPanel[错误]:", ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Opens the refund plugin with seven positional arguments in a fixed order. They are the
		/// panel being refunded, its payment model, the original trade number, the bill number, the
		/// refund amount, a freshly created trade number for the refund, and the sub channel.
		/// </summary>
		private void LoadDalberexRefundpayFunctionPanel(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel PayMethodResult, PelvaVia.Catering.Models.payment pmModel, string MobilePayTradeNo, string Billno, double backPayAmount, string paysubchannel)
		{
			try
			{
				PelvaVia.Catering.Plugger.IPlugger plugin = PelvaVia.Catering.Commons.Public.GetPluginByType("DalberexPayRefundWindow");
				if (plugin != null)
				{
					plugin.Register(this);
					plugin.Register(
					new object[]
					{
						PayMethodResult,
						pmModel,
						MobilePayTradeNo,
						Billno,
						backPayAmount,
						PelvaVia.Catering.UIs.PublicForms.PublicClass.CreateTradeNo(PelvaVia.Catering.Models.PaymentType.Wechat, "000"),
						paysubchannel
					});
					System.Windows.Window window = plugin.GetContentControl() as System.Windows.Window;
					window.Owner = this;
					window.ShowInTaskbar = false;
					window.Background.Opacity = 0.3;
					window.ShowDialog();
				}
			}
			catch (System.Exception ex)
			{
				Api.WriteLog("SettleAccountsMain, LoadAomipayFunctionPanel[错误]:", ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Handles a payment plugin's result in one of four ways. A cancel, a non-empty message and
		/// a duplicate trade number each only set IsCanBack. A success adds a read-only result
		/// panel and saves. Errors are logged and also set IsCanBack, and the outer catch swallows
		/// anything that escapes the logging.
		/// </summary>
		public void SaveDalberexPayMethod(PelvaVia.Catering.Models.PayWindowSource Source, PelvaVia.Catering.WpfControls.PaySuccessfulResultInfo result)
		{
			try
			{
				try
				{
					// On a cancel the message is optional; it is shown only when present.
					if (result.IsCancel)
					{
						if (!string.IsNullOrEmpty(result.PayMsg))
						{
							PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, result.PayMsg).show();
						}
						this.IsCanBack = true;
					}
					else if (!string.IsNullOrEmpty(result.PayMsg))
					{
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, result.PayMsg).show();
						this.IsCanBack = true;
					}
					else if (!this.ChecKYDZFPayment(result.TradeNo))
					{
						this.WriteLog(string.Format(System.Windows.Application.Current.TryFindResource("str_0transactionnumberalreadyexistsYoucannotaddthistransactionnumberpaymentmethod").ToString(), result.TradeNo));
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, string.Format(System.Windows.Application.Current.TryFindResource("str_0transactionnumberalreadyexistsYoucannotaddthistransactionnumberpaymentmethod").ToString(), result.TradeNo)).show();
						this.IsCanBack = true;
					}
					else
					{
						PelvaVia.Catering.Models.payment pmModel = Source.PmModel;
						// Without a payment model there is nothing to build a panel from, so the
						// window only becomes able to go back.
						if (pmModel != null)
						{
							// PayAmount and originalamount both start at the paid amount, and the
							// sub channel is used both for passages and as paysubchannel.
							PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrpDalberexPay = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel
							{
								MobilePayTradeNo = result.TradeNo,
								PayAmount = result.PayMoney,
								originalamount = result.PayMoney,
								StoredPay = result.StoredPay,
								PayMethodResultText = pmModel.pmname,
								IsNeedSaveLocal = true,
								PayMethodModel = pmModel,
								Tag = pmModel,
								BuluFlag = result.BuluFlag,
								passages = BasicsStaticInformationClass.getPassages(pmModel.pmid, result.dalberex),
								paysubchannel = result.dalberex
							};
							// The same close handler is used when OpenRefundWindow reverses a bank
							// payment with pmid 22.
							pmrpDalberexPay.CloseButtonClick += this.PmrpDalberexPay_CloseButtonClick;
							// payMethodChildrenInsertVoid stamps the remark and time and places
							// the panel before the last three children of payMethodWrap.
							this.payMethodChildrenInsertVoid(pmrpDalberexPay);
							this.payOk = true;
							(pmrpDalberexPay.FindName("lbPayMethodName") as System.Windows.Controls.Label).Content = pmModel.pmname;
							SetPayMethodlbZHAOLINGVoid(pmrpDalberexPay);
							System.Windows.Controls.TextBox txtNewInput = pmrpDalberexPay.FindName("txtCASH") as System.Windows.Controls.TextBox;
							txtNewInput.BorderThickness = new System.Windows.Thickness(0.0);
							// A tip is applied only when it is positive. Dispatcher.Invoke runs it
							// and waits before the panel update below is queued.
							if (result.gratuity > 0.0)
							{
								this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(delegate
								{
									this.setGratuitysaveAndRefreshSAM_MenuModel(true, this.SAM_MenuModel.billid, result.gratuity);
								}));
							}
							// Queued at Background priority rather than run inline. The text box
							// is locked and filled, totals are recalculated, the payment is saved,
							// and the user and log are told.
							this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(delegate
							{
								txtNewInput.Focusable = false;
								txtNewInput.IsReadOnly = true;
								txtNewInput.Text = result.PayMoney.ToString();
								this.Change(false);
								this.SavePayment();
								PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, System.Windows.Application.Current.TryFindResource("str_Paymentsuccessful").ToString()).show();
								this.WriteLog(string.Format(System.Windows.Application.Current.TryFindResource("str_0Paymentsuccesspaymentamount12").ToString(), pmModel.pmname, result.PayMoney.ToString(), result.TradeNo));
							}));
							// Clears the focus state and hides payAlert once a payment has been
							// accepted.
							this.isMorePayFocused = false;
							this.focusMorePayIndex = 0;
							this.isPayFocused = false;
							this.payAlert.Visibility = System.Windows.Visibility.Collapsed;
							// Recalculates and then hands the method's automaticpayment flag and
							// two localized messages to CheckdShangQianJEBtnOkPayMethodClick.
							this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(delegate
							{
								this.Change(false);
								this.CheckdShangQianJEBtnOkPayMethodClick(pmModel.automaticpayment, System.Windows.Application.Current.TryFindResource("str_Paymentsuccessful").ToString(), System.Windows.Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledformobilepaymentandtheoutstandingamountis").ToString());
							}));
						}
						else
						{
							this.IsCanBack = true;
						}
					}
				}
				catch (System.Exception ex)
				{
					this.IsCanBack = true;
					this.WriteLog("pw_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Applies a refund result. It acts only when PaySuccessInt is 0, and any exception is
		/// swallowed. A refund smaller than the panel's amount shrinks the panel, and one equal or
		/// larger removes it. Either way the result is logged, totals are recalculated and the
		/// payment is saved.
		/// </summary>
		public void SaveDalberexPayRefundMethod(object ObjectPayMethodResult, int PaySuccessInt, double backPayAmount, long Refundreceiptamount)
		{
			try
			{
				if (PaySuccessInt == 0)
				{
					bool panelRemoved = false;
					PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel payMethodResultPanel = (PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)ObjectPayMethodResult;
					// The pmid is taken before any removal so CannelPayment can still be given it
					// afterwards.
					System.Collections.Generic.List<int> pmidList = new System.Collections.Generic.List<int>
					{
						payMethodResultPanel.PayMethodModel.pmid
					};
					// The test is strict, so refunding exactly the paid amount goes to the else
					// branch and removes the panel.
					if (payMethodResultPanel.PayAmount > backPayAmount)
					{
						// Example: PayAmount 50.00 and backPayAmount 20.00 leave 30.00. With
						// StoredPay 5000 and Refundreceiptamount 20, StoredPay becomes 5000 − 2000
						// = 3000.
						payMethodResultPanel.PayAmount = Math.Round(payMethodResultPanel.PayAmount - backPayAmount, 2, System.MidpointRounding.AwayFromZero);
						payMethodResultPanel.StoredPay -= System.Convert.ToInt32(Refundreceiptamount * 100L);
						// Keeps StoredPay within 0 and PayAmount×100. A refund larger than the
						// stored part gives 0, and a stored part above the new amount is capped,
						// e.g. 3500 against 30.00 becomes 3000.
						if (payMethodResultPanel.StoredPay < 0)
						{
							payMethodResultPanel.StoredPay = 0;
						}
						if (payMethodResultPanel.StoredPay > System.Convert.ToInt32(payMethodResultPanel.PayAmount * 100.0))
						{
							payMethodResultPanel.StoredPay = System.Convert.ToInt32(payMethodResultPanel.PayAmount * 100.0);
						}
						System.Windows.Controls.TextBox textBox = payMethodResultPanel.FindName("txtCASH") as System.Windows.Controls.TextBox;
						if (textBox != null)
						{
							textBox.Text = payMethodResultPanel.PayAmount.ToString("F2");
						}
						// Rounding can still reach zero; for example, 10.004 − 10.000 rounds to
						// 0.00, so the panel is removed as a full refund.
						if (payMethodResultPanel.PayAmount == 0.0)
						{
							this.payMethodWrapChildrenRemoveVoid(payMethodResultPanel);
							panelRemoved = true;
						}
						else
						{
							// For a partial refund the panel stays, so the refund is recorded
							// against it and the payment list is refreshed.
							this.PostinsertRefundRecordVoid(payMethodResultPanel, true, backPayAmount);
							this.PostUpdatePaymentList();
						}
					}
					else
					{
						this.payMethodWrapChildrenRemoveVoid(payMethodResultPanel);
						panelRemoved = true;
					}
					this.WriteLog(string.Format(System.Windows.Application.Current.TryFindResource("str_0removedICBCEpayment1").ToString(), PelvaVia.Catering.Commons.Public.LoginNo, payMethodResultPanel.MobilePayTradeNo));
					this.Change(false);
					this.SavePayment();
					// CannelPayment is called only when the panel has been removed.
					if (panelRemoved)
					{
						this.CannelPayment(pmidList);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
		/// <summary>
		/// Shows the RefundWindow with the current payments and the rounded overpayment (dChaoE +
		/// dNoConsume). OnSuccessed stores an operation type and a list in locals that are read
		/// after the modal dialog closes. Type 2 reverses the listed payments and type 3 presses
		/// OK. Any other value, including 0 when the event never fires, does nothing.
		/// </summary>
		private void OpenRefundWindow()
		{
			try
			{
				int OperationType = 0;
				System.Collections.Generic.List<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem> OnPaymentListItemList = new System.Collections.Generic.List<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem>();
				PelvaVia.Catering.UIs.WpfPos.SettleAccounts.RefundWindow.RefundWindow refundWindow = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.RefundWindow.RefundWindow(this.GetCheckOutPaymentList(false, false), Math.Round(this.dChaoE + this.dNoConsume, 2, System.MidpointRounding.AwayFromZero))
				{
					Owner = this,
					Background = 
				{
					Opacity = 0.7
				},
					ShowInTaskbar = false
				};
				refundWindow.OnSuccessed += delegate(int payTypeTmp, System.Collections.Generic.List<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem> close)
				{
					OperationType = payTypeTmp;
					OnPaymentListItemList = close;
				};
				refundWindow.ShowDialog();
				if (OperationType == 2)
				{
					if (OnPaymentListItemList != null && OnPaymentListItemList.Count > 0)
					{
						// Items are handled from last to first. FanjieRefundlastOneBool is true
						// only for index 0, which is the final item handled.
						for (int i = OnPaymentListItemList.Count<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem>() - 1; i >= 0; i--)
						{
							if (i != 0)
							{
								this.FanjieRefundlastOneBool = false;
							}
							else
							{
								this.FanjieRefundlastOneBool = true;
							}
							// Every branch that calls a close handler also leaves this foreach, so
							// each list item closes at most one panel.
							foreach (object obj in this.payMethodWrap.Children)
							{
								System.Windows.DependencyObject dependencyObject = (System.Windows.DependencyObject)obj;
								if (dependencyObject is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel payMethodResultPanel = (PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)((dependencyObject is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel) ? dependencyObject : null);
									if (payMethodResultPanel != null)
									{
										// Null and empty dporderid are both made "" so they
										// compare as equal.
										string panelDporderid = string.IsNullOrEmpty(payMethodResultPanel.dporderid) ? "" : payMethodResultPanel.dporderid;
										string listDporderid = string.IsNullOrEmpty(OnPaymentListItemList[i].dporderid) ? "" : OnPaymentListItemList[i].dporderid;
										// A panel matches only if all seven fields agree.
										// PayAmount and price are doubles compared with ==, so
										// they must be exactly equal.
										if (payMethodResultPanel.PayMethodModel.pmid == OnPaymentListItemList[i].pmid && payMethodResultPanel.PayMethodModel.pmtype == OnPaymentListItemList[i].pmtype && payMethodResultPanel.MobilePayTradeNo == OnPaymentListItemList[i].serialno && payMethodResultPanel.PayAmount == OnPaymentListItemList[i].price && payMethodResultPanel.CouponId == OnPaymentListItemList[i].couponId && payMethodResultPanel.payremark == OnPaymentListItemList[i].payremark && panelDporderid == listDporderid)
										{
											if (payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MEMBERE_TYPE_ID)
											{
												this.WeiShengHuoCoupon_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
												break;
											}
											// For this type only pmids 7, 21 and 26 have their own
											// handlers; any other pmid leaves the loop without
											// closing anything.
											if (payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.QITAQUAN_TYPE_ID)
											{
												if (payMethodResultPanel.PayMethodModel.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid7)
												{
													this.PmrmXmd_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												if (payMethodResultPanel.PayMethodModel.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid21)
												{
													this.MeiTuanShanHui_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												if (payMethodResultPanel.PayMethodModel.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid26)
												{
													this.PmrmTiktok_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												break;
											}
											else
											{
												if (payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.GZXF_TYPE_ID)
												{
													this.PmrpGz_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												if (payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MOBILE_TYPE_ID)
												{
													this.PmrpMobilPay_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												if (payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.DAIJINQUAN_TYPE_ID)
												{
													this.Pmrp_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												if (payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.MIANDAN_TYPE_ID)
												{
													this.Pmrp_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												if (payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.KUAICHONG_TYPE_ID)
												{
													this.PmrpQuickCharge_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												// Any type not handled above other than bank goes to
												// the generic close handler. Among bank payments
												// only pmid 22 is closed; other bank pmids are left
												// in place.
												if (payMethodResultPanel.PayMethodModel.pmtype != PelvaVia.Catering.UIs.PublicForms.PublicClass.BANK_TYPE_ID)
												{
													this.Pmrp_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												if (payMethodResultPanel.PayMethodModel.pmid == 22)
												{
													this.PmrpDalberexPay_CloseButtonClick(payMethodResultPanel.imgCloseButton, null);
													break;
												}
												break;
											}
										}
										// Reached when the exact match above fails, for example a
										// voucher panel covering several vouchers whose PayAmount
										// differs from the single item price. One voucher is taken
										// off instead of closing the panel. Unlike above,
										// dporderid is compared raw here, and the loop keeps
										// scanning because there is no break.
										if (payMethodResultPanel.PayMethodModel.pmid == OnPaymentListItemList[i].pmid && payMethodResultPanel.PayMethodModel.pmtype == OnPaymentListItemList[i].pmtype && payMethodResultPanel.PayMethodModel.pmtype == PelvaVia.Catering.UIs.PublicForms.PublicClass.DAIJINQUAN_TYPE_ID && payMethodResultPanel.MobilePayTradeNo == OnPaymentListItemList[i].serialno && payMethodResultPanel.voucherCount > 1 && payMethodResultPanel.PayMethodModel.fanjieflag == 0 && payMethodResultPanel.CouponId == OnPaymentListItemList[i].couponId && payMethodResultPanel.payremark == OnPaymentListItemList[i].payremark && payMethodResultPanel.dporderid == OnPaymentListItemList[i].dporderid)
										{
											payMethodResultPanel.voucherCount--;
											// Example: money 20 and voucherCount 3 become a count
											// of 2, PayAmount 40.00 and the text "40.00".
											payMethodResultPanel.PayAmount = Math.Round(payMethodResultPanel.PayMethodModel.money * payMethodResultPanel.voucherCount, 2, System.MidpointRounding.AwayFromZero);
											payMethodResultPanel.txtCASH.Text = Math.Round(payMethodResultPanel.PayMethodModel.money * payMethodResultPanel.voucherCount, 2, System.MidpointRounding.AwayFromZero).ToString("f2");
											this.Change(false);
										}
									}
								}
								else if (dependencyObject is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel memberCardPayResultPanel = (PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)((dependencyObject is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel) ? dependencyObject : null);
									if (memberCardPayResultPanel != null && memberCardPayResultPanel.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id == OnPaymentListItemList[i].serialno)
									{
										this.PmrpCRM_CloseButtonClick(memberCardPayResultPanel.imgCloseButton, null);
										break;
									}
								}
							}
						}
					}
				}
				else if (OperationType == 3)
				{
					// Type 3 behaves like pressing the OK button.
					this.BtnOkPayMethodCellClick("btnOK");
				}
			}
			catch (System.Exception ex)
			{
				this.WriteLog("OpenRefundWindow出错" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}
		/// <summary>
		/// Asks the service to cancel the pending QR pay order for this bill, but only while
		/// meituanAllinPayId is positive. The id is cleared only when the inner bizCode is 0 or 10.
		/// Every other reply shows the most specific message available, and a null reply shows
		/// nothing.
		/// </summary>
		private void QrpayorderCancelVoid()
		{
			if (this.SAM_MenuModel.meituanAllinPayId > 0L)
			{
				PelvaVia.Catering.Models.Returns.qrpayordercancelReturnsClass getQrpayorderCancel = this.meiTuanZhiHeService.GetQrpayorderCancel(new PelvaVia.Catering.Models.Requests.QrPayOrderCancelRequest
				{
					billNo = this.SAM_MenuModel.billno
				}, true);
				// Both levels must succeed: the outer code must be "0" and the inner list code
				// "200".
				if (getQrpayorderCancel != null && getQrpayorderCancel.code == "0")
				{
					if (getQrpayorderCancel.list != null)
					{
						if (getQrpayorderCancel.list.code == "200")
						{
							if (getQrpayorderCancel.list.content != null)
							{
								if (getQrpayorderCancel.list.content.bizCode != 0 && getQrpayorderCancel.list.content.bizCode != 10)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, getQrpayorderCancel.list.content.bizMsg, 2000).show();
								}
								else
								{
									this.SAM_MenuModel.meituanAllinPayId = 0L;
								}
							}
							else
							{
								PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, getQrpayorderCancel.list.msg, 2000).show();
							}
						}
						else
						{
							PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, getQrpayorderCancel.list.msg, 2000).show();
						}
					}
					else
					{
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, getQrpayorderCancel.msg, 2000).show();
					}
				}
				else
				{
					if (getQrpayorderCancel != null)
					{
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, getQrpayorderCancel.msg, 2000).show();
					}
				}
			}
		}
		/// <summary>
		/// Returns how much of a payment counts as received, in cents; it is 0 unless
		/// isnoshishouflag is 1. Only the pmtype 1 path subtracts the change amount.
		/// </summary>
		private int GetStoredPayTmp(PelvaVia.Catering.Models.payment PayMethodModel, double PayAmountTmp, double changeamountTmp = 0.0)
		{
			int result = 0;
			try
			{
				// Logging is wrapped in its own try so a failure there cannot stop the
				// calculation.
				this.WriteLog(string.Format("{0}-是否计入实收:{1},0比例或1固定值:{2},比例:{3}", new object[]
				{
					PayMethodModel.pmname,
					PayMethodModel.isnoshishouflag,
					PayMethodModel.shishoutype,
					PayMethodModel.shishoupercent
				}));
			}
			catch (System.Exception)
			{
			}
			int? num = PayMethodModel.isnoshishouflag;
			int num2 = 1;
			// This is a nullable equality check; a null flag counts as not equal to 1.
			if ((num.GetValueOrDefault() == num2) & (num != null))
			{
				if (PayMethodModel.pmtype == 1)
				{
					// Example: 100.00 paid with 0 change at 85 percent gives 0.85, then 85.00,
					// then 8500.
					result = System.Convert.ToInt32(Math.Round((PayAmountTmp - changeamountTmp) * Math.Round(PayMethodModel.shishoupercent / 100.0, 2, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.AwayFromZero) * 100.0);
				}
				else
				{
					num = PayMethodModel.shishoutype;
					num2 = 1;
					if ((num.GetValueOrDefault() == num2) & (num != null))
					{
						// With shishoutype 1, shishoupercent is a fixed amount rather than a rate,
						// e.g. 12.5 gives 1250 whatever was paid.
						result = System.Convert.ToInt32(Math.Round(Math.Round(PayMethodModel.shishoupercent, 2, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.AwayFromZero) * 100.0);
					}
					else
					{
						// Here the rate keeps four decimals. Example: 58.80 × 0.335 = 19.698,
						// which rounds to 19.70 and returns 1970.
						result = System.Convert.ToInt32(Math.Round(PayAmountTmp * Math.Round(PayMethodModel.shishoupercent / 100.0, 4, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.AwayFromZero) * 100.0);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Replaces the current activity with a new ActivityInfo whose activityId is -1.
		/// </summary>
		private void SetNewactivity()
		{
			this.activity = new PelvaVia.Catering.Models.Returns.ActivityInfo
			{
				activityId = -1
			};
		}
		/// <summary>
		/// Refuses settlement while a redundant voucher could be dropped. Vouchers are items of
		/// pmtype 4 or 8, or pmid 1002 without a member number. If there are more than QuanCount of
		/// them and the overpayment (dChaoE − dZhaoLing + dNoConsume) is positive, any voucher
		/// worth no more than that overpayment shows a message and returns false.
		/// </summary>
		private bool CheckPaymentQuan(System.Collections.Generic.List<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem> checkOutPaymentList, int QuanCount)
		{
			if (checkOutPaymentList.Where((PelvaVia.Catering.Models.SettleAccounts.PaymentListItem o) => o.pmtype == 4 || o.pmtype == 8 || (o.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid1002 && string.IsNullOrEmpty(o.memberno))).Count<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem>() > QuanCount && this.dChaoE - this.dZhaoLing + this.dNoConsume > 0.0)
			{
				foreach (PelvaVia.Catering.Models.SettleAccounts.PaymentListItem paymentListItem in (from o in checkOutPaymentList
				where o.pmtype == 4 || o.pmtype == 8 || (o.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid1002 && string.IsNullOrEmpty(o.memberno))
				select o).ToList<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem>())
				{
					// pmtype 8 is valued by originalamount and others by price. Example: an
					// overpayment of 15 and a voucher price of 10 give 10 ≤ 15, so false is
					// returned.
					if (((paymentListItem.pmtype == 8) ? paymentListItem.originalamount : paymentListItem.price) <= this.dChaoE - this.dZhaoLing + this.dNoConsume)
					{
						new PelvaVia.Catering.FastFood.FastFoodMsgWindow(System.Windows.Application.Current.TryFindResource("str_ThereareredundantvouchersintheorderPleasecancelthevouchersfirst").ToString(), System.Windows.Application.Current.TryFindResource("str_Revocationofredundantvouchersisalsosufficientforpayment").ToString())
						{
							Owner = this,
							Background = 
							{
								Opacity = 0.7
							},
							ShowInTaskbar = false
						}.ShowDialog();
						return false;
					}
				}
				return true;
			}
			return true;
		}
		private void payMethodChildrenInsertVoid(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp)
		{
			PayMethodResultPanelSetRemarkAndTime(this.msgStrsTmp, pmrp);
			// Inserting at Count − 3 keeps the last three children at the end, and it needs at
			// least three children to be present.
			this.payMethodWrap.Children.Insert(this.payMethodWrap.Children.Count - 3, pmrp);
			this.payMethodWrapScrollViewer.ScrollToBottom();
		}

		private static void PayMethodResultPanelSetRemarkAndTime(string msgStrsTmp, PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp)
		{
			// The time is local, in a 24-hour format.
			pmrp.paymenttime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			pmrp.payremark = msgStrsTmp;
		}
		private static void MemberCardPayResultPanelSetRemarkAndTime(string msgStrsTmp, PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel pmrp)
		{
			pmrp.paymenttime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			pmrp.payremark = msgStrsTmp;
		}
		/// <summary>
		/// Handles a coupon payment result. Any PayMsg is shown even when the result is not
		/// cancelled. On success the pending QR order is cancelled first, then a read-only panel is
		/// added and saved, the menu model is refreshed and totals are recalculated. sender must be
		/// a PayWindowSource; otherwise the cast gives null and the catch logs the error.
		/// </summary>
		private void WeiShengHuoCoupon_PayWindowSuccessful(object sender, PelvaVia.Catering.WpfControls.PaySuccessfulEventArgs e)
		{
			try
			{
				this.PaySuccessfulResultIsCancel = e.PaySuccessfulResult.IsCancel;
				if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
				{
					PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, e.PaySuccessfulResult.PayMsg).show();
				}
				if (e.PaySuccessfulResult.IsCancel)
				{
					this.IsCanBack = true;
				}
				else
				{
					this.QrpayorderCancelVoid();
					PelvaVia.Catering.Models.payment pmModel = (sender as PelvaVia.Catering.Models.PayWindowSource).PmModel;
					PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel payMethodResultPanel = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel();
					payMethodResultPanel.PayMethodResultText = pmModel.pmname;
					payMethodResultPanel.IsNeedSaveLocal = true;
					payMethodResultPanel.PayMethodModel = pmModel;
					payMethodResultPanel.MobilePayTradeNo = e.PaySuccessfulResult.TradeNo;
					payMethodResultPanel.PayAmount = e.PaySuccessfulResult.PayMoney;
					payMethodResultPanel.StoredPay = e.PaySuccessfulResult.StoredPay;
					// The member phone is stored as dporderid, and OpenRefundWindow matches panels
					// on that field.
					payMethodResultPanel.dporderid = e.PaySuccessfulResult.MemberPhone;
					payMethodResultPanel.Serialid = e.PaySuccessfulResult.Serialid;
					// Only the first coupon of each list is kept, and it is added to UsedCqpList.
					// Empty objects stand in when no coupon is present.
					if (e.PaySuccessfulResult.cpqList == null || e.PaySuccessfulResult.cpqList.Count == 0)
					{
						payMethodResultPanel.couponsused = new PelvaVia.Catering.Models.Requests.couponsusedClass();
					}
					else
					{
						payMethodResultPanel.couponsused = e.PaySuccessfulResult.cpqList[0];
						this.UsedCqpList.Add(payMethodResultPanel.couponsused);
					}
					if (e.PaySuccessfulResult.UseCouponList == null || e.PaySuccessfulResult.UseCouponList.Count == 0)
					{
						payMethodResultPanel.UseCoupon = new PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel();
					}
					else
					{
						payMethodResultPanel.UseCoupon = e.PaySuccessfulResult.UseCouponList[0];
					}
					payMethodResultPanel.CloseButtonClick += this.WeiShengHuoCoupon_CloseButtonClick;
					PayMethodResultPanelSetRemarkAndTime(this.msgStrsTmp, payMethodResultPanel);
					// Inserts the panel at the same position as payMethodChildrenInsertVoid, which
					// keeps the last three children at the end.
					this.payMethodWrap.Children.Insert(this.payMethodWrap.Children.Count - 3, payMethodResultPanel);
					this.payMethodWrapScrollViewer.ScrollToBottom();
					this.SavePayment();
					(payMethodResultPanel.FindName("lbPayMethodName") as System.Windows.Controls.Label).Content = pmModel.pmname;
					System.Windows.Controls.Label label = payMethodResultPanel.FindName("lbZHAOLING") as System.Windows.Controls.Label;
					if (label != null)
					{
						// The change label is hidden for coupon panels.
						label.Visibility = System.Windows.Visibility.Hidden;
					}
					System.Windows.Controls.TextBox txtNewInput = payMethodResultPanel.FindName("txtCASH") as System.Windows.Controls.TextBox;
					txtNewInput.BorderThickness = new System.Windows.Thickness(0.0);
					this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(delegate
					{
						txtNewInput.Focusable = false;
						txtNewInput.IsReadOnly = true;
						txtNewInput.Text = e.PaySuccessfulResult.PayMoney.ToString("f2");
					}));
					this.isDanDuHeXiaoQuan = 1;
					this.isDanDuHeXiaoQuanZiDongJianZhang = pmModel.automaticpayment;
					// Coupon checking is off only for this refresh. If RefreshSAM_MenuModel
					// throws, the catch does not turn it back on.
					this._isCheckCoupon = false;
					this.RefreshSAM_MenuModel(this.activity);
					this._isCheckCoupon = true;
					this.Change(false);
				}
			}
			catch (System.Exception ex)
			{
				this.IsCanBack = true;
				this.WriteLog("WeiShengHuoCoupon_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}
		/// <summary>
		/// A Border with a Tag closes the coupon panel at once. Without a Tag the MobilPayCancel
		/// dialog is shown first, and the panel closes only if that dialog reports a cancel. A
		/// sender that is not a Border throws and is logged.
		/// </summary>
		private void WeiShengHuoCoupon_CloseButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				if (((System.Windows.Controls.Border)sender).Tag != null)
				{
					this.WeiShengHuoCouponCloseButtonClick(sender);
				}
				else
				{
					MobilPayCancel mobilPayCancel = new MobilPayCancel
					{
						Owner = this,
						ShowInTaskbar = false
					};
					mobilPayCancel.OnSuccessed += delegate(bool IsCancel)
					{
						if (IsCancel)
						{
							this.WeiShengHuoCouponCloseButtonClick(sender);
						}
					};
					mobilPayCancel.ShowDialog();
				}
			}
			catch (System.Exception ex)
			{
				this.WriteLog("WeiShengHuoCoupon_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}
	}
}
