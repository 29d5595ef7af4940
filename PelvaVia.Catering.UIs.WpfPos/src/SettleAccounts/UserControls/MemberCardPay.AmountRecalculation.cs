/*
 * Recomputes the unpaid remainder of a member-card settlement and loads the member's activity
 * offers for the same control. InitUse resets its shared totals and walks the result panels in
 * paymethodWrapChildren. For each panel it records payment ids in SelectedPayment, adds to the
 * paid totals dFuKuanJE and OldFuKuan, and caps coupon-style amounts against per-category limits,
 * where a limit of -1 skips that category. It then folds in the standalone coupon amounts, derives
 * the surplus dNoConsume, and subtracts the typed credit and balance to set NotPayment and
 * OutstandingAmount. BeginLoad and BeginLoadActivity show a loading overlay, disable the control
 * and run LoadData or LoadActivity as asynchronous delegate calls, while
 * Member_ActivitySelcteChanged keeps ActivitySelectedIds in step with the activity check boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Documents;

using Newtonsoft.Json;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.WeiLiveSearch;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
	/// <summary>
	/// MemberCardPay.xaml 的交互逻辑
	/// </summary>
	public partial class MemberCardPay : UserControl, INotifyPropertyChanged, IPluginHost
	{
		#region 初始化
		/// <summary>
		/// Rebuilds every payment total from scratch out of the panels currently shown, so it can
		/// be called again after any panel is added, removed or edited.
		/// </summary>
		private void InitUse()
		{
			// Any exception is discarded by the empty catch at the end, and the fields keep
			// whatever values they had reached when the exception was thrown.
			try
			{
				//实际的消费金额
				var dTotalMoney = Math.Round(TotalConsume - ChangeAmount + (Source.IsCollectDeposit == 0 ? Source.depositMoney : 0), 2, MidpointRounding.AwayFromZero);

				// dTotalMoney is TotalConsume minus ChangeAmount, plus depositMoney only when
				// IsCollectDeposit is 0, rounded away from zero to cents: 100 - 5 + 10 gives 105.
				double panelAmount;
				// The six Used* values are running amounts already counted against a limit. Their
				// rounded sum, j, is compared with a category's limit, so all categories share one
				// pool: room used by earlier panels is no longer available to later ones.
				double UsedAlipayprice = 0;
				double UsedCouponsprice = 0;
				//会员券
				double UsedMembercouponsprice = 0;
				//会员积分
				double UsedMemberintegralprice = 0;
				//纸质现金券
				var UsedPapercouponsprice = 0d;
				// UsedPapercouponsprice also receives amounts from the Pmid1002 branches, the
				// member-card CashForCoupons branches and CouponsCashMoney, not only from pmtype 8
				// panels.
				double UsedTiktokcouponsprice = 0;
				// dCouponJe sums coupon amounts in full, without the cap applied. It feeds the
				// surplus formula when enableCouponPrice is not -1.
				var dCouponJe = 0d;
				//支付方式使用金额：尝试转换为double数字，成功则添加该金额
				dFuKuanJE = 0;
				OldFuKuan = 0;
				dNoConsume = 0;
				enableCouponPriceAlready = 0;
				// A fresh list each call, so SelectedPayment only reflects the panels and flags
				// seen in this pass.
				SelectedPayment = new List<string>();
				// Four panel types are handled, the regular and the fast-food variants of the
				// generic result panel and of the member-card panel. Any other child is ignored.
				foreach (var obj in paymethodWrapChildren)
				{
					//支付方式：用Type类型来返回结果
					if (obj is PayMethodResultPanel)
					{
						var pr = obj as PayMethodResultPanel;
						SelectedPaymentAddVoid(pr.PayMethodModel.pmid.ToString());
						if (Double.TryParse(pr.txtCASH.Text.Trim(), out panelAmount))
						{
							// If the text does not parse, panelAmount is 0 and this panel adds nothing.
							// The type checks below still see that 0.
							dFuKuanJE += panelAmount;
						}
						// In this branch nothing is added to OldFuKuan. Only a Pmid1002 panel with
						// membercouponsprice not -1 is counted, and its whole amount goes into
						// dCouponJe.
						if (pr.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID)
						{
							if (membercouponsprice != -1
								 && pr.PayMethodModel.pmid == PublicClass.Pmid1002)
							{
								dCouponJe += panelAmount;
								var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
								if (j < membercouponsprice)
								{
									// The room left is taken from enableCouponPrice, while the
									// gate above uses membercouponsprice. With j 0,
									// membercouponsprice 20, enableCouponPrice 15 and 30 entered,
									// 15 is added.
									if (panelAmount > enableCouponPrice - j)
									{
										UsedPapercouponsprice += enableCouponPrice - j;
									}
									else
									{
										UsedPapercouponsprice += panelAmount;
									}
								}
							}
						}
						else if (pr.PayMethodModel.pmtype == 8)
						{
							// When papercouponsprice is -1 the amount counts as ordinary payment
							// only and never reaches dCouponJe.
							if (papercouponsprice != -1)
							{
								var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
								if (j < papercouponsprice)
								{
									// This compares PayAmount, but panelAmount (the parsed text) is what
									// gets added to dCouponJe. The two can differ when the text
									// box and PayAmount disagree.
									if (pr.PayAmount > papercouponsprice - j)
									{
										UsedPapercouponsprice += papercouponsprice - j;
										OldFuKuan += papercouponsprice - j;
									}
									else
									{
										UsedPapercouponsprice += pr.PayAmount;
										OldFuKuan += pr.PayAmount;
									}
								}
								else
								{
									// Once the shared pool has reached the limit, the whole parsed
									// amount is added to OldFuKuan.
									OldFuKuan += panelAmount;
								}
								dCouponJe += panelAmount;
							}
							else
							{
								OldFuKuan += panelAmount;
							}
						}
						else if (pr.PayMethodModel.pmtype == 4)
						{
							// UsedCouponsprice, UsedTiktokcouponsprice and dCouponJe are passed by
							// ref because getInitUse4 may raise them. The other Used* values are
							// only read to compute j. Here the parsed text and PayAmount are
							// passed as two separate arguments.
							getInitUse4(panelAmount, UsedAlipayprice, ref UsedCouponsprice, UsedMembercouponsprice, UsedMemberintegralprice, UsedPapercouponsprice, ref UsedTiktokcouponsprice, ref dCouponJe, pr.PayMethodModel.pmid, pr.PayAmount);
						}
						else if (pr.PayMethodModel.pmtype == 3)
						{

							// Example: alipayprice 50, j 30 from earlier panels, PayAmount 40.
							// Because 40 exceeds 50 - 30, UsedAlipayprice and OldFuKuan each grow
							// by 20, and the remaining 20 is added to neither.
							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < alipayprice)
							{
								if (pr.PayAmount > alipayprice - j)
								{
									UsedAlipayprice += alipayprice - j;
									OldFuKuan += alipayprice - j;
								}
								else
								{
									UsedAlipayprice += pr.PayAmount;
									OldFuKuan += pr.PayAmount;
								}
							}
							else
							{
								OldFuKuan += panelAmount;
							}
						}
						else
						{
							// Payment types with no limit add their full parsed amount to
							// OldFuKuan.
							OldFuKuan += panelAmount;
						}
					}

					//快餐：用Type类型来返回结果
					else if (obj is PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel)
					{
						// The fast-food panels are read through PayAmount instead of parsing their
						// text box. Apart from that, the branches below mirror the regular panel.
						var pr = obj as PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
						SelectedPaymentAddVoid(pr.PayMethodModel.pmid.ToString());
						dFuKuanJE += pr.PayAmount;
						//会员卡支付方法
						if (pr.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID)
						{
							//如果会员卡券=1002
							if (membercouponsprice != -1
								 && pr.PayMethodModel.pmid == PublicClass.Pmid1002)
							{
								dCouponJe += pr.PayAmount;
								var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
								if (j < membercouponsprice)
								{
									if (pr.PayAmount > enableCouponPrice - j)
									{
										UsedPapercouponsprice += enableCouponPrice - j;
									}
									else
									{
										UsedPapercouponsprice += pr.PayAmount;
									}
								}
							}
						}
						else if (pr.PayMethodModel.pmtype == 8)
						{
							if (papercouponsprice != -1)
							{
								var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
								if (j < papercouponsprice)
								{
									if (pr.PayAmount > papercouponsprice - j)
									{
										UsedPapercouponsprice += papercouponsprice - j;
										OldFuKuan += papercouponsprice - j;
									}
									else
									{
										UsedPapercouponsprice += pr.PayAmount;
										OldFuKuan += pr.PayAmount;
									}
								}
								else
								{
									OldFuKuan += pr.PayAmount;
								}
								dCouponJe += pr.PayAmount;
							}
							else
							{
								OldFuKuan += pr.PayAmount;
							}
						}
						else if (pr.PayMethodModel.pmtype == 4)
						{
							getInitUse4(pr.PayAmount, UsedAlipayprice, ref UsedCouponsprice, UsedMembercouponsprice, UsedMemberintegralprice, UsedPapercouponsprice, ref UsedTiktokcouponsprice, ref dCouponJe, pr.PayMethodModel.pmid, pr.PayAmount);
						}
						else if (pr.PayMethodModel.pmtype == 3)
						{

							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < alipayprice)
							{
								if (pr.PayAmount > alipayprice - j)
								{
									UsedAlipayprice += alipayprice - j;
									OldFuKuan += alipayprice - j;
								}
								else
								{
									UsedAlipayprice += pr.PayAmount;
									OldFuKuan += pr.PayAmount;
								}
							}
							else
							{
								OldFuKuan += pr.PayAmount;
							}
						}
						else
						{
							OldFuKuan += pr.PayAmount;
						}
					}

					//会员卡
					else if (obj is MemberCardPayResultPanel)
					{
						// A member-card payment can combine several sources. Each source with a
						// positive amount registers its own id, and IsStoreCard decides between
						// Pmid1003 and Pmid27 for the balance part.
						var pr = obj as MemberCardPayResultPanel;
						if (pr.PaySuccessfulResultInfo.CashForBalance > 0)
						{
							if (pr.PaySuccessfulResultInfo.IsStoreCard == 0)
							{
								SelectedPaymentAddVoid(PublicClass.Pmid1003.ToString());
							}
							else
							{
								SelectedPaymentAddVoid(PublicClass.Pmid27.ToString());
							}
						}
						if (pr.PaySuccessfulResultInfo.CashForCredit > 0)
						{

							SelectedPaymentAddVoid(PublicClass.Pmid1001.ToString());
						}
						if (pr.PaySuccessfulResultInfo.CashForCoupons > 0)
						{
							SelectedPaymentAddVoid(PublicClass.Pmid1002.ToString());
						}
						if (pr.PaySuccessfulResultInfo.CashForDishesCoupons > 0)
						{
							SelectedPaymentAddVoid(PublicClass.Pmid802.ToString());
						}
						// PayMoney is the card payment's total and is counted as paid in full. The
						// three limit checks below only move parts of it into the Used* pool.
						dFuKuanJE += pr.PaySuccessfulResultInfo.PayMoney;
						OldFuKuan += pr.PaySuccessfulResultInfo.PayMoney;
						// The three checks run in this order: coupons, then credit, then dish
						// coupons. Each one recomputes j, so a later check sees the room already
						// taken by an earlier one.
						if (membercouponsprice != -1)
						{
							dCouponJe += pr.PaySuccessfulResultInfo.CashForCoupons;
							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < membercouponsprice)
							{
								if (pr.PaySuccessfulResultInfo.CashForCoupons > membercouponsprice - j)
								{
									UsedPapercouponsprice += membercouponsprice - j;
								}
								else
								{
									UsedPapercouponsprice += pr.PaySuccessfulResultInfo.CashForCoupons;
								}
							}
						}
						//会员积分券后付款
						if (memberintegralprice != -1)
						{
							dCouponJe += pr.PaySuccessfulResultInfo.CashForCredit;
							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < memberintegralprice)
							{
								if (pr.PaySuccessfulResultInfo.CashForCredit > memberintegralprice - j)
								{
									UsedMemberintegralprice += memberintegralprice - j;
								}
								else
								{
									UsedMemberintegralprice += pr.PaySuccessfulResultInfo.CashForCredit;
								}
							}
						}
						// The dish-coupon part is counted in UsedMembercouponsprice. That value is
						// left out of enableCouponPriceAlready below.
						if (enableCouponPrice != -1)
						{
							dCouponJe += pr.PaySuccessfulResultInfo.CashForDishesCouponsEnable;
							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < enableCouponPrice)
							{
								if (pr.PaySuccessfulResultInfo.CashForDishesCouponsEnable > enableCouponPrice - j)
								{
									UsedMembercouponsprice += enableCouponPrice - j;
								}
								else
								{
									UsedMembercouponsprice += pr.PaySuccessfulResultInfo.CashForDishesCouponsEnable;
								}
							}
						}
					}
					//会员卡_快餐模式
					else if (obj is PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel)
					{
						var pr = obj as PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
						if (pr.PaySuccessfulResultInfo.CashForBalance > 0)
						{
							if (pr.PaySuccessfulResultInfo.IsStoreCard == 0)
							{
								SelectedPaymentAddVoid(PublicClass.Pmid1003.ToString());
							}
							else
							{
								SelectedPaymentAddVoid(PublicClass.Pmid27.ToString());
							}
						}
						if (pr.PaySuccessfulResultInfo.CashForCredit > 0)
						{

							SelectedPaymentAddVoid(PublicClass.Pmid1001.ToString());
						}
						if (pr.PaySuccessfulResultInfo.CashForCoupons > 0)
						{
							SelectedPaymentAddVoid(PublicClass.Pmid1002.ToString());
						}
						if (pr.PaySuccessfulResultInfo.CashForDishesCoupons > 0)
						{
							SelectedPaymentAddVoid(PublicClass.Pmid802.ToString());
						}
						dFuKuanJE += pr.PaySuccessfulResultInfo.PayMoney;
						OldFuKuan += pr.PaySuccessfulResultInfo.PayMoney;
						if (membercouponsprice != -1)
						{
							dCouponJe += pr.PaySuccessfulResultInfo.CashForCoupons;
							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < membercouponsprice)
							{
								if (pr.PaySuccessfulResultInfo.CashForCoupons > membercouponsprice - j)
								{
									UsedPapercouponsprice += membercouponsprice - j;
								}
								else
								{
									UsedPapercouponsprice += pr.PaySuccessfulResultInfo.CashForCoupons;
								}
							}
						}
						//会员积分券后付款
						if (memberintegralprice != -1)
						{
							dCouponJe += pr.PaySuccessfulResultInfo.CashForCredit;
							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < memberintegralprice)
							{
								if (pr.PaySuccessfulResultInfo.CashForCredit > memberintegralprice - j)
								{
									UsedMemberintegralprice += memberintegralprice - j;
								}
								else
								{
									UsedMemberintegralprice += pr.PaySuccessfulResultInfo.CashForCredit;
								}
							}
						}
						if (enableCouponPrice != -1)
						{
							dCouponJe += pr.PaySuccessfulResultInfo.CashForDishesCouponsEnable;
							var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
							if (j < enableCouponPrice)
							{
								// This cap check compares CashForDishesCouponsEnable, the same
								// amount the else branch adds.
								if (pr.PaySuccessfulResultInfo.CashForDishesCouponsEnable > enableCouponPrice - j)
								{
									UsedMembercouponsprice += enableCouponPrice - j;
								}
								else
								{
									UsedMembercouponsprice += pr.PaySuccessfulResultInfo.CashForDishesCouponsEnable;
								}
							}
						}
					}
				}
				// This is the sum of five of the six Used* values, without UsedMembercouponsprice.
				// It is taken before CouponsCashMoney and CouponsDisheeEnableMoney are applied.
				enableCouponPriceAlready = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
				//现金券抵扣的金额不为0
				if (CouponsCashMoney > 0)
				{
					// The Pmid1002 id is registered whenever CouponsCashMoney is positive, even
					// when membercouponsprice is -1 and the amount is left out of dCouponJe.
					SelectedPaymentAddVoid(PublicClass.Pmid1002.ToString());
				}

				if (CouponsCashMoney > 0)
				{
					dFuKuanJE += CouponsCashMoney;
					if (membercouponsprice != -1)
					{
						var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
						if (j < membercouponsprice)
						{
							if (CouponsCashMoney > membercouponsprice - j)
							{
								UsedPapercouponsprice += membercouponsprice - j;
							}
							else
							{
								UsedPapercouponsprice += CouponsCashMoney;
							}
						}
						dCouponJe += CouponsCashMoney;
					}
				}

				//快餐菜品券
				if (CouponsDisheeEnableMoney > 0 && enableCouponPrice != -1)
				{
					// The dish-coupon-enable amount is capped and added to dCouponJe, but unlike
					// CouponsCashMoney it is not added to dFuKuanJE.
					var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
					if (j < enableCouponPrice)
					{
						if (CouponsDisheeEnableMoney > enableCouponPrice - j)
						{
							UsedMembercouponsprice += enableCouponPrice - j;
						}
						else
						{
							UsedMembercouponsprice += CouponsDisheeEnableMoney;
						}
					}
					dCouponJe += CouponsDisheeEnableMoney;
				}

				//菜品券
				if (CouponsDishesMoney > 0)
				{
					SelectedPaymentAddVoid(PublicClass.Pmid802.ToString());
				}
				// This runs outside the check above, so any CouponsDishesMoney, including 0, is
				// added to the paid total.
				dFuKuanJE += CouponsDishesMoney;

				double tmp;
				//会员积分用掉金额
				if (memberintegralprice != -1)
				{
					// tmp is the credit amount typed in txtUseCredit. An unparsable value gives 0,
					// and tmp stays 0 when the member-credit limit is -1.
					Double.TryParse(txtUseCredit.Text.Trim(), out tmp);
				}
				else
				{
					tmp = 0;
				}
				// Without a dish-coupon limit, the surplus is the overpayment dFuKuanJE -
				// dTotalMoney. Otherwise it is the coupon excess, tmp + dCouponJe -
				// enableCouponPrice. For example, 0 + 60 - 50 gives 10.
				if (enableCouponPrice == -1)
				{

					dNoConsume = dFuKuanJE - dTotalMoney;
				}
				else
				{
					dNoConsume = tmp + dCouponJe - enableCouponPrice;
				}

				// A positive surplus is added back to what remains. With dTotalMoney 105,
				// dFuKuanJE 80 and dNoConsume 10, the remainder is 35. Without a surplus it is 25,
				// and dNoConsume is reset to 0.
				if (dNoConsume > 0)
				{
					dTotalMoney = Math.Round(dTotalMoney - dFuKuanJE + dNoConsume, 2, MidpointRounding.AwayFromZero);
				}
				else
				{
					dTotalMoney = Math.Round(dTotalMoney - dFuKuanJE, 2, MidpointRounding.AwayFromZero);
					dNoConsume = 0;
				}
				// The remainder is kept at 0 or above, so overpayment never shows as a negative
				// amount due.
				if (dTotalMoney < 0)
				{
					dTotalMoney = 0;
				}

				var dCash = 0d;

				//会员储值支付的金额
				var dCredit = 0d;
				//余额
				var dBalance = 0d;

				//  实际消费：消费金额 - 抵扣项：支付方式显示
				double.TryParse(txtUseCredit.Text.Trim(), out dCredit);
				// Both text boxes are parsed on every call, whatever memberintegralprice is, and
				// an unparsable value counts as 0.
				double.TryParse(txtUseBalance.Text.Trim(), out dBalance);
				// The cash still to pay is the remainder less the typed credit and balance. For
				// example, 25 - 5 - 10 gives 10.
				dCash = Math.Round(dTotalMoney - dCredit - dBalance, 2, MidpointRounding.AwayFromZero);
				// The credit and balance ids are added because the check boxes are ticked,
				// whatever amounts were typed.
				if (cb_isUse.IsChecked.Value)
				{
					SelectedPaymentAddVoid(PublicClass.Pmid1001.ToString());
				}
				if (cb_isUseBalance.IsChecked.Value)
				{
					SelectedPaymentAddVoid(PublicClass.Pmid1003.ToString());
				}

				// The cash amount is kept at 0 or above, so credit or balance larger than the
				// remainder never produces a negative amount.
				if (dCash < 0)
				{
					dCash = 0;
				}

				//设置未支付金额
				this.NotPayment = dCash > 0 ? dCash : 0;

				// OutstandingAmount is set from NotPayment, after NotPayment's setter has run.
				this.OutstandingAmount = NotPayment;
				// The discount radio buttons get their focus and style back only when loadflag is
				// not 1.
				if (loadflag != 1)
					GetFo();
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Applies the limit for pmtype 4 panels. Pmid7 uses couponsprice and Pmid26 uses
		/// tiktokcouponsprice. Pmid21, other ids, and a limit of -1 add dtmp straight to OldFuKuan.
		/// dtmp is the amount added in full, while pmrpPayAmount is the amount compared with the
		/// remaining room.
		/// </summary>
		private void getInitUse4(double dtmp, double UsedAlipayprice, ref double UsedCouponsprice, double UsedMembercouponsprice, double UsedMemberintegralprice, double UsedPapercouponsprice, ref double UsedTiktokcouponsprice, ref double dCouponJe, int pmrpPayMethodModelPmid, double pmrpPayAmount)
		{

			double dkyjeTmp = -1;
			if (pmrpPayMethodModelPmid == PublicClass.Pmid7 && couponsprice != -1)
			{
				dkyjeTmp = couponsprice;
			}
			else if (pmrpPayMethodModelPmid == PublicClass.Pmid26 && tiktokcouponsprice != -1)
			{
				dkyjeTmp = tiktokcouponsprice;
			}
			// Pmid21 returns before dCouponJe is touched, so its amount counts as payment but
			// never as a coupon.
			if (pmrpPayMethodModelPmid == PublicClass.Pmid21)
			{
				OldFuKuan = Math.Round(OldFuKuan + dtmp, 2, MidpointRounding.AwayFromZero);
				return;
			}
			if (dkyjeTmp != -1)
			{
				// Example: couponsprice 30, j 10, pmrpPayAmount 25. Because 25 exceeds 20,
				// UsedCouponsprice and OldFuKuan each grow by 20, and dCouponJe still grows by the
				// full dtmp of 25.
				var j = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
				if (j < dkyjeTmp)
				{
					if (pmrpPayAmount > dkyjeTmp - j)
					{

						if (pmrpPayMethodModelPmid == PublicClass.Pmid7)
						{
							UsedCouponsprice = Math.Round(UsedCouponsprice + (couponsprice - j), 2, MidpointRounding.AwayFromZero);
						}
						else if (pmrpPayMethodModelPmid == PublicClass.Pmid26)
						{
							UsedTiktokcouponsprice = Math.Round(UsedTiktokcouponsprice + (tiktokcouponsprice - j), 2, MidpointRounding.AwayFromZero);
						}
						else
						{
							UsedCouponsprice = Math.Round(UsedCouponsprice + (couponsprice - j), 2, MidpointRounding.AwayFromZero);
						}
						OldFuKuan = Math.Round(OldFuKuan + (dkyjeTmp - j), 2, MidpointRounding.AwayFromZero);
					}
					else
					{
						if (pmrpPayMethodModelPmid == PublicClass.Pmid7)
						{
							UsedCouponsprice = Math.Round(UsedCouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
						}
						else if (pmrpPayMethodModelPmid == PublicClass.Pmid26)
						{
							UsedTiktokcouponsprice = Math.Round(UsedTiktokcouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
						}
						else
						{
							UsedCouponsprice = Math.Round(UsedCouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
						}
						OldFuKuan = Math.Round(OldFuKuan + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
					}
				}
				else
				{
					OldFuKuan = Math.Round(OldFuKuan + dtmp, 2, MidpointRounding.AwayFromZero);
				}
				// Each sum here is rounded to cents as it is made, so rounding differences cannot
				// build up over many panels.
				dCouponJe = Math.Round(dCouponJe + dtmp, 2, MidpointRounding.AwayFromZero);
			}
			else
			{
				OldFuKuan = Math.Round(OldFuKuan + dtmp, 2, MidpointRounding.AwayFromZero);
			}
		}

		private void SelectedPaymentAddVoid(string PmidTmp)
		{
			// Removes every entry equal to the id. The entry is then re-added
			// at the end, so the list holds the id once and in the order it was last used.
			SelectedPayment.RemoveAll(j => j == PmidTmp);
			SelectedPayment.Add(PmidTmp);
		}

		/// <summary>
		/// Gives keyboard focus and RectRadioStyle to the checked radio buttons in wp_discount.
		/// Unchecked ones keep their style, and if several are checked the last one keeps the
		/// focus. FindResource throws when the style cannot be found.
		/// </summary>
		private void GetFo()
		{
			if (wp_discount.Children.Count > 0)
			{
				foreach (var objTmp in wp_discount.Children)
				{
					if (objTmp is RadioButton)
					{
						var jj = objTmp as RadioButton;
						if (jj.IsChecked.Value)
						{
							jj.Focus();
							jj.Style = (Style)FindResource("RectRadioStyle");
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Shows a loading overlay over mainWrap and disables the control. LoadData then runs on a
		/// thread-pool thread through the delegate's BeginInvoke.
		/// </summary>
		private void BeginLoad()
		{
			loading = Loading.makeLoading(mainWrap);
			loading.show();
			this.IsEnabled = false;
			// The delegate is passed as the async state so that EndLoad can call EndInvoke on the
			// same instance, which ends the call and rethrows any exception from LoadData.
			LoadDataHandler handler = LoadData;
			handler.BeginInvoke(new AsyncCallback(EndLoad), handler);
		}

		private void EndLoad(IAsyncResult ar)
		{
			LoadDataHandler handler = (LoadDataHandler)ar.AsyncState;
			handler.EndInvoke(ar);
		}
		
		/// <summary>
		/// Works like BeginLoad, but also passes loadType and price through to LoadActivity.
		/// </summary>
		private void BeginLoadActivity(int loadType, double price)
		{
			loading = Loading.makeLoading(mainWrap);
			loading.show();
			this.IsEnabled = false;
			LoadAcivityHandler handler = LoadActivity;
			handler.BeginInvoke(loadType, price, new AsyncCallback(EndLoadActivity), handler);
		}

		private void EndLoadActivity(IAsyncResult ar)
		{
			LoadAcivityHandler handler = (LoadAcivityHandler)ar.AsyncState;
			handler.EndInvoke(ar);
		}
		/// <summary>
		/// Only starts on the worker thread. Dispatcher.Invoke runs the whole body, including the
		/// GetActivityList service call, synchronously on the UI thread.
		/// </summary>
		private void LoadActivity(int loadType, double price)
		{
			try
			{
				this.Dispatcher.Invoke(new Action(() =>
				{
					try
					{
						// The panels and the selection are cleared before anything is rebuilt, so
						// a failure part way leaves an empty or partial list.
						sp_activity.Children.Clear();
						ActivitySelectedIds = new List<string>();
						// Only loadType 1 fetches a new list. Any other value rebuilds the panels
						// from the ActivityList and ActivityListDefault kept from the last fetch.
						if (loadType == 1)
						{
							dp_activity.Visibility = System.Windows.Visibility.Collapsed;
							string strCode = "";
							string acno = "";
							// The account type decides whether cno or acno identifies the member
							// in the request.
							if (UserAccount.type.Equals("wx") || UserAccount.type.Equals("dp") || UserAccount.type.Equals("kb"))
							{
								acno = UserAccount.cno;
							}
							else
							{
								acno = UserAccount.acno;
							}
							// long.Parse throws on a non-numeric WshShopId. The exception is
							// caught by the inner catch, and nothing is loaded.
							var request = new ActivityListRequest()
							{
								cno = acno,
								shop_id = long.Parse(WshShopId),
							};
							var result = new WeiLiveSearchService().GetActivityList(request, false);
							ActivityList = new List<ActivityListReturn>();
							ActivityListDefault = new List<ActivityListReturn>();
							// When result is null, strCode stays empty and the test below stops
							// before result.list is read.
							if (result != null)
							{
								strCode = result.code;
							}
							if (strCode == "0" && result.list.errcode == 0 && result.list.res != null && result.list.res.Count() > 0)
							{
								// Types 2 and 4 are not shown as panels. Their ids are added to
								// ActivitySelectedIds automatically at the end.
								ActivityList = result.list.res.Where(o => o.type != 2 && o.type != 4).ToList();
								ActivityListDefault = result.list.res.Where(o => o.type == 2 || o.type == 4).ToList();
							}
						}
						foreach (var p in ActivityList)
						{
							bool isLive = true;
							var livetimes = p.live_time;
							// Each live_time entry is a start-end time pair applied to today's
							// date. If any pair contains the current time, the activity is live.
							// An empty or missing array means it is always live, and entries that
							// do not parse are skipped.
							if (livetimes != null && livetimes.Length > 0)
							{
								isLive = false;
								foreach (var livetime in livetimes)
								{
									if (!string.IsNullOrEmpty(livetime) && livetime.Contains("-"))
									{
										if (DateTime.TryParse(string.Format("{0} {1}", DateTime.Now.ToString("yyyy-MM-dd"), livetime.Split('-')[0]), out DateTime dateStart))
										{
											if (DateTime.TryParse(string.Format("{0} {1}", DateTime.Now.ToString("yyyy-MM-dd"), livetime.Split('-')[1]), out DateTime dateEnd))
											{
												if (DateTime.Now >= dateStart && DateTime.Now <= dateEnd)
												{
													isLive = true;
													break;
												}
											}
										}
									}
								}
							}
							// amount is divided by 100 before the comparison. For example, amount
							// 5000 and price 80 compare 50 with 80, so the panel is shown if the
							// activity is live.
							if (price >= (p.amount / 100.0) & isLive)
							{
								var model = new ActivityPanel(p);
								model.ActivitySelcteChanged += Member_ActivitySelcteChanged;
								model.chk_isSelect.IsChecked = true;
								sp_activity.Children.Add(model);
							}
						}
						// The activity area is shown only when at least one panel was added.
						if (sp_activity.Children.Count > 0)
						{
							dp_activity.Visibility = System.Windows.Visibility.Visible;
						}
						else
						{
							dp_activity.Visibility = System.Windows.Visibility.Collapsed;
						}
						// Default activities are selected without being shown, and they are
						// appended after any ids the loop above may have added.
						ActivitySelectedIds.AddRange(ActivityListDefault.AsEnumerable().Select(a => a.id.ToString()).ToList());
					}
					catch (Exception)
					{
					}
				}));
			}
			catch (Exception)
			{
			}
		}
		#endregion 初始化
		#region 会员卡活动选择
		/// <summary>
		/// sender must be a CheckBox whose Tag holds an ActivityListReturn, or a null dereference
		/// follows. Ticking a type 1 activity with set_charge sets the flag, and unticking a type 1
		/// activity without set_charge clears it.
		/// </summary>
		private void Member_ActivitySelcteChanged(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			var chk = sender as CheckBox;
			var model = chk.Tag as ActivityListReturn;
			if (chk.IsChecked.Value)
			{
				if (model.type == 1
					&& model.set_charge)
				{
					set_chargeCtlBool = true;
				}
				// Add does not check for duplicates, and Remove below removes only the first
				// matching id.
				ActivitySelectedIds.Add(model.id.ToString());
				WriteLog(string.Format(Application.Current.TryFindResource("str_Selectevent01").ToString(), model.name, model.id));
			}
			else
			{
				if (model.type == 1
					&& !model.set_charge)
				{
					set_chargeCtlBool = false;
				}

				ActivitySelectedIds.Remove(model.id.ToString());
				WriteLog(string.Format(Application.Current.TryFindResource("str_Cancelactivity01").ToString(), model.name, model.id));
			}
		}
		#endregion 会员卡活动选择
	}
}
