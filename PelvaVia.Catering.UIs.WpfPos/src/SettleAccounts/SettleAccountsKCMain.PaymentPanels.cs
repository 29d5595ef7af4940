/*
 * Runs the payment-method panels of a checkout window. It checks a chosen payment method against
 * the bill's discount and opens plugin dialogs to take a Dalberex payment or refund one. Each
 * successful payment becomes a PayMethodResultPanel in the payment wrap, and voucher and default
 * panels are built the same way. The methods share window state: dShangQianJE (amount still owed),
 * dChaoE, dZhaoLing, dCash, voucherCount, Goods and the SAM_MenuModel bill. A payment runs
 * LoadAomipayFunctionPanel, the plugin dialog, then SaveDalberexPayMethod and
 * AddPayMethodResultPanelDalberexPay. A refund runs the panel's close button, a MobilPayCancel
 * confirmation, PmrpDalberexPayCloseClick, the refund plugin, then SaveDalberexPayRefundMethod.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
	/// <summary>
	/// SettleAccountsMain.xaml 的交互逻辑
	/// </summary>
	public partial class SettleAccountsKCMain : Window, IPluginHost
	{
		/// <summary>
		/// 检查是否有MutualpmidVoid
		/// </summary>
		/// <param name="pmModel"></param>
		/// <param name="MoneyTmp"></param>
		/// <returns></returns>
		private bool CheckMutualpmidVoid(payment pmModel, ref double MoneyTmp ,ref bool isOpenMutual)
		{
			try
			{
				// The dialog only appears when Api.CheckMutualpmid reports that this payment
				// method conflicts with the bill's mutualpmid setting. Without a conflict the
				// method returns true and leaves MoneyTmp and isOpenMutual as the caller passed
				// them.
				if (Api.CheckMutualpmid(pmModel, SAM_MenuModel.mutualpmid))
				{
					isOpenMutual = true;
					WriteLog("打开支付方式与营销方案互斥检查mutualpmid字段窗口");
                    // The dialog shows the discount name, the payment name, the discount amount
                    // with two decimals, and the current text of the surplus label.
                    bool? dialogResult = new CheckMutualPmidWindow(SAM_MenuModel.discountname, pmModel.pmname, SAM_MenuModel.discountamount.ToString("f2"), lbSurplus.Content.ToString(),"")
                    {
                        Owner = this,
                        ShowInTaskbar = false,
                        Background = { Opacity = 0.7 }
                    }.ShowDialog();
					if (dialogResult.Value)
					{
						// On confirmation the activity is reselected and the checkout preview is
						// recomputed before MoneyTmp is read, so MoneyTmp reflects the bill after
						// the discount change.
						setModulationInterface(false);
						NewSelectionActivityInfo();
						SAM_MenuModelEqualcheckOutPreview(0, true, 0);
						// MoneyTmp is the amount typed in the entry box when it passes
						// checkQuantitynoAmountOrderno; otherwise it is the recomputed outstanding
						// amount dShangQianJE.
						if (checkQuantitynoAmountOrderno())
						{
							MoneyTmp = getDoubleQuantitynoAmountOrderno();
						}
						else
						{
							MoneyTmp = dShangQianJE;
						}
					}
					else
					{
						// On decline the typed amount is cleared and false tells the caller not to
						// go on with this payment method.
						txtQuantitynoAmountOrdernoCler();
						return false;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// An exception also returns false, like a decline, but leaves the typed amount in
				// place.
				WriteLog("CheckMutualpmidVoid出错" + ex.Message + ex.StackTrace + ex.InnerException);
				return false;
			}
		}

		private void morePayWrapCanvasCollapsed()
		{
			// Resetting MorePaymentPmType to 0 makes the next MorePayment call open the list
			// instead of treating it as a second click on the same type.
			MorePaymentPmType = 0;
			morePayWrapCanvas.Visibility = Visibility.Collapsed;
			// This re-enables RemarkType, which morePayWrapCanvasVisible disables while the list
			// is open.
			RemarkType.IsEnabled = true;
		}

		/// <summary>
		/// 设置商品列表Model
		/// </summary>
		private void SetGoodsListModel()
		{
			if (SAM_MenuModel != null)
			{
				// Goods is rebuilt from scratch on each call. When SAM_MenuModel is null, the
				// previous list stays as it was.
				Goods = new List<GoodInfo>();
				foreach (getMenuByTableMenuListItem item in SAM_MenuModel.list)
				{
					// A dish is included only if it has alipaycouponflag 1 and no used coupon with
					// the same dishesno. For example, with flagged dishes A and B and a coupon
					// already used on A, only B is added.
					if (item.alipaycouponflag == 1 && UsedCqpList.Where((couponsusedClass o) => o.dishesno == item.dishesno).Count() == 0)
					{
						Goods.Add(new GoodInfo
						{
							goods_id = item.dishesno,
							goods_name = item.dishesname,
							quantity = item.count,
							price = item.price
						});
					}
				}
			}
		}

		/// <summary>
		/// 打开Aomipay插件功能面板
		/// </summary>
		private void OpenAomipayPluginFunctionPanelVoid(payment pmModel)
		{
			// 加载Aomipay功能面板
			LoadAomipayFunctionPanel(pmModel);
		}
		/// <summary>
		/// 加载Aomipay功能面板
		/// </summary>
		private void LoadAomipayFunctionPanel(payment pmModel)
		{
			try
			{
				try
				{
					// The plugin is looked up by type name. If none is found, nothing opens and
					// nothing is logged.
					IPlugger plugin = Public.GetPluginByType("DalberexPayWindow");
					if (plugin != null)
					{
						// The amount prefilled in the plugin is the typed amount when valid,
						// otherwise the outstanding amount. Money and AlipayPrice below always
						// carry the outstanding amount.
						double InputMoney = 0;
						if (checkQuantitynoAmountOrderno())
						{
							InputMoney = getDoubleQuantitynoAmountOrderno();
						}
						else
						{
							InputMoney = this.dShangQianJE;
						}
						// Goods is refreshed just before it is handed to the plugin, so coupon
						// usage recorded since the last call is taken into account.
						SetGoodsListModel();
						WriteLog("打开AomiPayWindow窗口");
						// The host window is registered first, then the payment source, in a
						// separate Register call.
						plugin.Register(this);
						plugin.Register(new object[] { new PayWindowSource
						{
						    // The deposit is 0 when there is no deposit control or when the
						    // deposit has already been collected.
						    depositMoney =  depositControl == null ? 0 : IsCollectDeposited() ? 0: depositControl.DepositAmount,
							PmModel = pmModel,
							Money = dShangQianJE,
							InputMoney = InputMoney,
							PmType = PaymentType.Dalberex_Pay,
							CanEditMoney = true,
							AlipayPrice = dShangQianJE,
							Billno = "000",
							Goods = Goods,
							PayTypeInfo = 1,
							goods_tag=SAM_MenuModel.orderBenefitFlag
						} });
						Window contentControl = plugin.GetContentControl() as Window;
						contentControl.Owner = this;
						contentControl.ShowInTaskbar = false;
                        contentControl.Background.Opacity = 0.7;
						// ShowDialog is modal, so this method does not return until the plugin
						// window closes.
						contentControl.ShowDialog();
					}
				}
				catch (Exception ex)
				{
					Api.WriteLog("SettleAccountsMain, LoadAomipayFunctionPanel[错误]:", (ex.Message + ex.StackTrace));
				}
			}
			catch (Exception ex)
			{
				Api.WriteLog("SettleAccountsMain, LoadAomipayFunctionPanel[错误]:", (ex.Message + ex.StackTrace));
			}
		}

		/// <summary>
		/// 增加支付方式VOID
		/// </summary>
		/// <param name="Source"></param>
		/// <param name="result"></param>
		public void SaveDalberexPayMethod(PayWindowSource Source, PaySuccessfulResultInfo result)
		{
			try
			{
				try
				{
					// A cancelled result only shows its message, if it has one. Every early exit
					// sets IsCanBack to true.
					if (result.IsCancel)
					{
						if (!string.IsNullOrEmpty(result.PayMsg))
						{
							Toast.makeText(mainGrid, result.PayMsg).show();
						}
						IsCanBack = true;
						return;
					}
					else if (!string.IsNullOrEmpty(result.PayMsg))
					{
						Toast.makeText(mainGrid, result.PayMsg).show();
						IsCanBack =true;
						return;
					}
	                else if (!ChecKYDZFPayment(result.TradeNo))
					{
	                    WriteLog(String.Format(Application.Current.TryFindResource("str_0transactionnumberalreadyexistsYoucannotaddthistransactionnumberpaymentmethod").ToString(), result.TradeNo));
						IsCanBack = true;
						return;
					}
					payment pmModel = Source.PmModel;
					if (pmModel == null)
					{
						IsCanBack = true;
						return;
					}
					// The panel is added immediately. The checkout check, toast and log are queued
					// at Background priority, so they run after higher-priority dispatcher work
					// such as layout.
					AddPayMethodResultPanelDalberexPay(result, pmModel);
					this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
					{
						CheckdShangQianJE0(string.Format(Application.Current.TryFindResource("str_0Paymentsuccesspaymentamount12sufficientcheckoutautomaticclickconfirmationcheckoutbutton").ToString(), pmModel.pmname, result.PayMoney.ToString(), result.TradeNo), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledformobilepaymentandtheoutstandingamountis").ToString(), true);
	                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Paymentsuccessful").ToString()).show();
	                    WriteLog(String.Format(Application.Current.TryFindResource("str_0Paymentsuccesspaymentamount12").ToString(), pmModel.pmname, result.PayMoney.ToString(), result.TradeNo));
					}));

				}
				catch (Exception ex)
				{
					// IsCanBack is set to true on failure as well, matching the early exits above.
					IsCanBack = true;
					WriteLog("pw_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// 增加支付方式
		/// </summary>
		/// <param name="result"></param>
		/// <param name="pmModel"></param>
		private void AddPayMethodResultPanelDalberexPay(PaySuccessfulResultInfo result, payment pmModel)
		{
			// The panel shows the paid amount with two decimals. It also keeps the trade number,
			// the stored amount and the payment sub-channel, which the refund flow reads later.
			PayMethodResultPanel pmrp = new PayMethodResultPanel(pmModel, result.PayMoney.ToString("F2"), result.PayMoney);
			pmrp.MobilePayTradeNo = result.TradeNo;
			pmrp.PayAmount=result.PayMoney;
			pmrp.StoredPay=result.StoredPay;
			pmrp.Tag = pmModel;
			pmrp.BuluFlag = result.BuluFlag;
			// passages are looked up from the payment id and the Dalberex sub-channel returned by
			// the plugin.
			pmrp.passages = BasicsStaticInformationClass.getPassages(pmModel.pmid, result.dalberex);
			pmrp.paysubchannel = result.dalberex;
			// The close button goes to the Dalberex refund flow, not to the ordinary
			// Pmrp_CloseButtonClick.
			pmrp.CloseButtonClick += new PayMethodResultPanel.CloseButtonClickHandler(PmrpDalberexPay_CloseButtonClick);
			pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
			pmrp.TouchDown += Pmrp_MouseLeftButtonUp;
			gdpayMethodWrapChildrenAddVoid(pmrp);
			// Passing true shows the surplus area and resets the change label to 0.00.
			spZHAOLINGOrspSurplus(true);
		}

		/// <summary>
		/// 扣除Aomi退款撤销
		/// </summary>
		/// <param name="ObjectPayMethodResult"></param>
		/// <param name="PaySuccessInt"></param>
		/// <param name="backPayAmount"></param>
		public void SaveDalberexPayRefundMethod(object ObjectPayMethodResult, int PaySuccessInt, double backPayAmount, long Refundreceiptamount)
		{
			try
			{
				// Only PaySuccessInt 0 changes anything; other values leave the panel untouched.
				if (PaySuccessInt == 0)
				{
					// If ObjectPayMethodResult is not a PayMethodResultPanel, the cast throws and
					// the empty catch ends the method silently.
					PayMethodResultPanel pmrp = (PayMethodResultPanel)ObjectPayMethodResult;
					// This branch is a partial refund. For example, PayAmount 50.00 with
					// backPayAmount 20.00 leaves 30.00.
					if (pmrp.PayAmount > backPayAmount)
					{
						pmrp.PayAmount = Math.Round(pmrp.PayAmount - backPayAmount, 2, MidpointRounding.AwayFromZero);
						// StoredPay is held in cents, and Refundreceiptamount is scaled by 100
						// before it is subtracted. The result is then clamped between 0 and
						// PayAmount×100. For example, 5000 minus 2000 is 3000, which is within the
						// 3000 cap for 30.00.
						pmrp.StoredPay = pmrp.StoredPay - Convert.ToInt32(Refundreceiptamount * 100);
						if (pmrp.StoredPay < 0)
							pmrp.StoredPay = 0;
						if (pmrp.StoredPay > Convert.ToInt32(pmrp.PayAmount * 100))
							pmrp.StoredPay = Convert.ToInt32(pmrp.PayAmount * 100);

						// The displayed amount is the panel's own txtCASH TextBlock, so it has to
						// be updated by hand after PayAmount changes.
						var content = pmrp.FindName("txtCASH") as TextBlock;
						if (content != null)
						{
							content.Text = pmrp.PayAmount.ToString("F2");
						}
						// The refund record carries the refunded amount, the payment id and type,
						// the bill number, the fixed value 2 and the original trade number.
						BasicsStaticInformationClass.PostinsertRefundRecord(
							new List<insertRefundRecorditem>
							{
					            new insertRefundRecorditem
					            {
									amount = backPayAmount,
									pmid = pmrp.PayMethodModel.pmid,
									pmtype = pmrp.PayMethodModel.pmtype
					            }
							},
							SAM_MenuModel.billno, 2,
							"",
							"",
							"",
							"",
							"",
							"",
                            "",
                            pmrp.MobilePayTradeNo, "");
						// The remainder can only reach exactly 0 when rounding to two decimals
						// removes it, for example 10.004 minus 10.000. In that case the panel is
						// removed like a full refund.
						if (pmrp.PayAmount == 0)
						{
                            Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Transaction0wascancelled").ToString(), Application.Current.TryFindResource("str_Aomipayment").ToString())).show();
							payMethodWrapChildrenRemoveVoid(pmrp, true);
                            WriteLog(string.Format(Application.Current.TryFindResource("str_0removed12").ToString(), Public.LoginNo, Application.Current.TryFindResource("str_Aomipayment").ToString(), pmrp.MobilePayTradeNo));
						}

					}
					else
					{
						// When the refund is at least the paid amount, the record uses the panel's
						// full PayAmount rather than backPayAmount, and the panel is removed.
						BasicsStaticInformationClass.PostinsertRefundRecord(
							new List<insertRefundRecorditem>
							{
					            new insertRefundRecorditem
					            {
									amount = pmrp.PayAmount,
									pmid = pmrp.PayMethodModel.pmid,
									pmtype = pmrp.PayMethodModel.pmtype
					            }
							},
							SAM_MenuModel.billno, 2,
							"",
							"",
							"",
							"",
							"",
							"",
                            "",
                            pmrp.MobilePayTradeNo, "");

						payMethodWrapChildrenRemoveVoid(pmrp, true);
                        WriteLog(string.Format(Application.Current.TryFindResource("str_0removedICBCEpayment1").ToString(), Public.LoginNo, pmrp.MobilePayTradeNo));
					}
					WriteLog(string.Format(Application.Current.TryFindResource("str_0removedICBCEpayment1").ToString(), Public.LoginNo, pmrp.MobilePayTradeNo));
					// Change recalculates the totals after either branch.
					Change();
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// DalberexPay关闭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PmrpDalberexPay_CloseButtonClick(object sender, EventArgs e)
		{
			try
			{
				WriteLog("打开PmrpDalberexPay_Close窗口");
				// Refunding only goes ahead when the confirmation window reports true through
				// OnSuccessed. Closing it any other way does nothing.
				MobilPayCancel cancelWindow = new MobilPayCancel()
				{
					Owner = this,
					ShowInTaskbar = false
				};
		 		cancelWindow.OnSuccessed += (IsCancel) =>
				{
					if (IsCancel)
					{
						// The panel is recovered from the event sender, because the lambda runs
						// after the dialog closes.
						PayMethodResultPanel pamp = sender as PayMethodResultPanel;
						PmrpDalberexPayCloseClick(pamp);
					}
				};
				cancelWindow.ShowDialog();
			}
			catch (Exception ex)
			{
				WriteLog("PmrpICBCPay_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}
		/// <summary>
		/// 写入或扣除撤销
		/// </summary>
		/// <param name="pamp"></param>
		private void PmrpDalberexPayCloseClick(PayMethodResultPanel pamp)
		{
			payment PayMethodModel = pamp.PayMethodModel;
			double dZhaoLingTmp = 0;
			// Chooses how much to refund. The full PayAmount is used unless the payment exceeds
			// the overpayment dChaoE, nothing is outstanding, and dChaoE is non-zero; then only
			// dChaoE is refunded. For example, PayAmount 100, dChaoE 30 and dShangQianJE 0 gives
			// 30, while dShangQianJE 5 gives 100.
			if (pamp.PayAmount <= dChaoE || dShangQianJE > 0)
			{
				dZhaoLingTmp = pamp.PayAmount;
			}
			else if (dChaoE == 0)
			{
				dZhaoLingTmp = pamp.PayAmount;
			}
			else if (pamp.PayAmount - dChaoE <= 0)
			{
				dZhaoLingTmp = pamp.PayAmount;
			}
			else
			{
				dZhaoLingTmp = dChaoE;
			}
			LoadDalberexRefundpayFunctionPanel(pamp, PayMethodModel, pamp.MobilePayTradeNo, SAM_MenuModel.billno, dZhaoLingTmp, pamp.paysubchannel);
		}
		/// <summary>
		/// 加载功能面板 退款
		/// </summary>
		private void LoadDalberexRefundpayFunctionPanel(PayMethodResultPanel PayMethodResult, payment pmModel, string MobilePayTradeNo, string Billno, double backPayAmount, string paysubchannel)
		{
			try
			{
				// The refund plugin receives, in order: the panel, the payment model, the original
				// trade number, the bill number, the refund amount, a new trade number from
				// CreateTradeNo, and the sub-channel.
				IPlugger PlugConfig = Public.GetPluginByType("DalberexPayRefundWindow");
				if (PlugConfig != null)
				{
					WriteLog("打开AomiPayRefundWindow窗口");
					PlugConfig.Register(this);
					PlugConfig.Register(new object[] { PayMethodResult, pmModel, MobilePayTradeNo, Billno, backPayAmount, PublicClass.CreateTradeNo(PaymentType.Dalberex_Pay, "000"), paysubchannel });
					Window contentControl = PlugConfig.GetContentControl() as Window;
					contentControl.Owner = this;
					contentControl.ShowInTaskbar = false;
                    contentControl.Background.Opacity = 0.3;
					contentControl.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				Api.WriteLog("SettleAccountsMain, LoadAomipayFunctionPanel[错误]:", (ex.Message + ex.StackTrace));
			}
		}


		/// <summary>
		/// 检查订单中是否存在多余使用的券
		/// </summary>
		/// <param name="checkOutPaymentList"></param>
		/// <returns></returns>
		private bool CheckPaymentQuan(List<PaymentListItem> checkOutPaymentList, int QuanCount)
		{
			// Voucher-like entries are payment types 4 and 8, plus Pmid1002 entries without a
			// member number. The check runs only when there are more of them than QuanCount and
			// the net overpayment (dChaoE minus dZhaoLing plus dNoConsume, rounded to two
			// decimals) is positive.
			if (checkOutPaymentList.Where(o => (o.pmtype == 4 || o.pmtype == 8) || (o.pmid == PublicClass.Pmid1002 && string.IsNullOrEmpty(o.memberno))).Count() > QuanCount && Math.Round(this.dChaoE - this.dZhaoLing + this.dNoConsume, 2, MidpointRounding.AwayFromZero) > 0.0)
			{
				foreach (PaymentListItem model in checkOutPaymentList.Where(o => (o.pmtype == 4 || o.pmtype == 8) || (o.pmid == PublicClass.Pmid1002 && string.IsNullOrEmpty(o.memberno))).ToList())
				{
					// Type 8 uses originalamount and other types use price. If any one voucher is
					// worth no more than the net overpayment, the bill would still be covered
					// without it. For example, a net of 15 and a voucher of 10 blocks checkout.
					if ((model.pmtype == 8 ? model.originalamount : model.price) <= Math.Round(this.dChaoE - this.dZhaoLing + this.dNoConsume, 2, MidpointRounding.AwayFromZero))
					{
						InitEnabled();
						WriteLog("打开订单中存在多余使用的券，请先撤销使用窗口");
						new FastFoodMsgWindow(Application.Current.TryFindResource("str_ThereareredundantvouchersintheorderPleasecancelthevouchersfirst").ToString(), Application.Current.TryFindResource("str_Revocationofredundantvouchersisalsosufficientforpayment").ToString())
						{
							Owner = this,
                            Background = { Opacity = 0.7 },
							ShowInTaskbar = false
						}.ShowDialog();
						return false;
					}
				}
			}
			return true;
		}


		/// <summary>
		/// 增加支付方式Default
		/// </summary>
		/// <param name="pmModel"></param>
		/// <param name="zhifujinE"></param>
		private void AddPayMethodResultPanelDefault(payment pmModel, string zhifujinE)
		{
			// zhifujinE is parsed with Double.Parse, so text that is not a number throws to the
			// caller.
			PayMethodResultPanel pmrp = new PayMethodResultPanel(pmModel, zhifujinE, Double.Parse(zhifujinE));
			pmrp.CloseButtonClick += new PayMethodResultPanel.CloseButtonClickHandler(Pmrp_CloseButtonClick);
			pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
			pmrp.TouchDown += Pmrp_MouseLeftButtonUp;
			gdpayMethodWrapChildrenAddVoid(pmrp);
			Pmrp_CashTextChanged(pmrp);
			// For a cash panel, the panel's txtCASH TextBlock becomes the window's txtCASH field,
			// so later cash edits go to the most recently added cash panel, and EXISTS_XINJIN is
			// set.
			if (pmrp.PayMethodModel != null && pmrp.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)
			{
				TextBlock content = pmrp.FindName("txtCASH") as TextBlock;
				if (content != null)
				{
					txtCASH = content;
					txtCASH.Text = zhifujinE;
				}
				EXISTS_XINJIN = true;
			}
			if (pmModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)
			{
				dCash = Double.Parse(zhifujinE);
			}

		}

		/// <summary>
		/// 增加支付方式代金券
		/// </summary>
		/// <param name="pmModel"></param>
		private void AddPayMethodResultPanelDaiJinQuan(payment pmModel)
		{
			payment pmModel2 = pmModel;
			// The total is the face value times voucherCount, while the unit value pmModel.money
			// is passed separately. For example, 20 × 3 is shown as 60.00.
			double totalMoney = pmModel.money * voucherCount;
			PayMethodResultPanel pmrp = new PayMethodResultPanel(pmModel2, totalMoney.ToString("0.00"), pmModel.money);
			pmrp.CouponAmount = pmrp.PayMethodModel.buyprice;
			// StoredPay, in cents, is a fixed value when shishoutype is 1. Otherwise it is a
			// percentage of originalamount; for example, 80 percent of 60.00 gives 4800.
			if (pmModel.isnoshishouflag == 1)
			{
				if (pmModel.shishoutype == 1)
				{
					pmrp.StoredPay = Convert.ToInt32(Math.Round(pmModel.shishoupercent, 2, MidpointRounding.AwayFromZero) * 100.0);
				}
				else
				{
					pmrp.StoredPay = Convert.ToInt32(Math.Round(pmrp.originalamount * pmModel.shishoupercent / 100.0, 4, MidpointRounding.AwayFromZero) * 100.0);
				}
			}
			pmrp.CloseButtonClick += new PayMethodResultPanel.CloseButtonClickHandler(Pmrp_CloseButtonClick);
			pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
			pmrp.TouchDown += Pmrp_MouseLeftButtonUp;
			gdpayMethodWrapChildrenAddVoid(pmrp);
			spZHAOLINGOrspSurplus(true);
			// Invoke runs synchronously at Background priority. It stores voucherCount on the
			// panel and resets the shared count to 1, so the next voucher defaults to one. It then
			// recomputes StoredPay, with the percentage rounded to four places first and the
			// product rounded to two.
			Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
			{
				pmrp.voucherCount = voucherCount;
                voucherCount = 1;
				try
				{
					WriteLog(String.Format("{0}-b是否计入实收:{1},0比例或1固定值:{2},比例:{3}", pmrp.PayMethodModel.pmname, pmrp.PayMethodModel.isnoshishouflag, pmrp.PayMethodModel.shishoutype, pmrp.PayMethodModel.shishoupercent));
				}
				catch (Exception) { }
				if (pmrp.PayMethodModel.isnoshishouflag == 1)
				{
					if (pmrp.PayMethodModel.shishoutype == 1)
					{
						pmrp.StoredPay = Convert.ToInt32(Math.Round(Math.Round(pmrp.PayMethodModel.shishoupercent, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100.0);
					}
					else
					{
						pmrp.StoredPay = Convert.ToInt32(Math.Round(pmrp.originalamount * Math.Round(pmrp.PayMethodModel.shishoupercent / 100.0, 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100.0);
					}
				}
			}));
		}

		/// <summary>
		/// 更多支付
		/// </summary>
		/// <param name="pmtype"></param>
		/// <param name="lbPmrp"></param>
		/// <returns></returns>
		private bool MorePaymentVoid(int pmtype, RadioButton lbPmrp)
		{
			// Keyboards are closed at once, while MorePayment is queued on the dispatcher. The
			// returned local is still false when the method returns, before the list opens.
			KeyBoards_Close();
			bool morepayment = false;
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
		   (Action)(() =>
		   {
			   MorePayment(pmtype, lbPmrp);
		   }));
			return morepayment;
		}

		private void MorePayment(int pmtype, RadioButton lbPmrp)
		{
			// Clicking the same type while its list is visible unchecks the button and closes the
			// list, so the button acts as a toggle.
			if (morePayWrapCanvas.Visibility == System.Windows.Visibility.Visible && MorePaymentPmType == pmtype)
			{
				lbPmrp.IsChecked = false;
				morePayWrapCanvasCollapsed();
				return;
			}
			else
			{
				MorePaymentPmType = pmtype;
				morePayWrapCanvasVisible();
				string resultMsg;
				string paymentJson;
				// The list keeps methods of the clicked type whose bcId matches the button's
				// payment Tag and whose usechannel is null or contains ",1,".
				m = new PelvaVia.Catering.FastFood.FastFoodControl.MorePayMent(Api.GetPaymentList(out resultMsg, out paymentJson, true).Where(o => o.pmtype == pmtype && o.bcId == (lbPmrp.Tag as payment).bcId && (o.usechannel == null || o.usechannel.Contains(",1,"))).ToList());
				try
				{
					m.CellClick -= PayMethod1_CellClick;
				}
				catch (Exception) { }
				m.CellClick += new MorePayMent.CellClickHandler(PayMethod1_CellClick);
				m.Name = "morePaymentUc";
				morePayWrap.Child = m;
				// The popup is placed relative to payMethod1, with its left edge 320 in from
				// payMethod1's right edge and 400 above it. For example, payMethod1 at (500,600)
				// with width 200 gives left 380 and top 200.
				Point p = payMethod1.TranslatePoint(new Point(0, 0), this);
				Canvas.SetLeft(morePayWrap, p.X + payMethod1.ActualWidth - 320);
				Canvas.SetTop(morePayWrap, p.Y - 400);
			}
		}

		private void morePayWrapCanvasVisible()
		{
			morePayWrapCanvas.Visibility = System.Windows.Visibility.Visible;
			RemarkType.IsEnabled = false;
		}

		private void PayMethodCellClickBtnOk(string msg)
		{
			WriteLog(msg);
			// This reproduces an OK click by calling the cell handler with a Button named btnOK
			// and null event arguments.
			PayMethod1_CellClick(new Button()
			{
				Name = "btnOK"
			}, null);
		}

		private void spZHAOLINGOrspSurplus(bool typeBool)
		{
			// true shows the surplus area and resets the change label to 0.00. false shows the
			// change area, hides the surplus area and gives it and ImgDown the color1FAE92
			// background.
			if (typeBool)
			{
				spZHAOLING.Visibility = System.Windows.Visibility.Collapsed;
				lbZHAOLING.Content = "0.00";
				spSurplus.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				spZHAOLING.Visibility = System.Windows.Visibility.Visible;
				spSurplus.Visibility = System.Windows.Visibility.Collapsed;
				spSurplus.Background = new SolidColorBrush(color1FAE92);
				ImgDown.Background = new SolidColorBrush(color1FAE92);
			}
		}
	}
}
