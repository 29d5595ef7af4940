/*
 * Redeems one coupon through WeiShengHuoCouponService while a countdown runs, and reports the
 * outcome to the caller through the OnSuccessed and OnDiscountChanged delegates. Window_Loaded
 * starts DoWriteOffCommit on a pool thread. That method marshals WriteOffCommit back onto the UI
 * thread. WriteOffCommit first queries the coupon and runs local checks against the bill and the
 * payment panels already in the pay-method wrap panel. If the checks pass, it sends a second
 * request with is_verification set, and a successful answer goes to GetSUCCESS. GetSUCCESS builds
 * the payment result, refreshes the menu, closes the window and raises both notifications. At the
 * same time a one-second DispatcherTimer counts down and polls the coupon status through
 * GetWriteOffInfo, which also ends in GetSUCCESS. The model field holds the latest service
 * response, and every service call replaces it.
 */
using CSWPFAnimatedGIF;
using PelvaVia.Catering.BusinessMethodService;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    using FastFood = PelvaVia.Catering.FastFood;
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
	/// <summary>
	/// 核销优惠券窗口
	/// </summary>
	public partial class CouponWriteOffWindow : Window
	{
		/// <summary>
		/// 微生活优惠券服务
		/// </summary>
		WeiShengHuoCouponService weiShengHuoCouponService = new WeiShengHuoCouponService();
		/// <summary>
		/// 核销结束后执行方法
		/// </summary>
		public delegate void OnSuccessHandler(string ChargeMsg, PaySuccessfulResultInfo paySuccessfulResultInfo);
		/// <summary>
		/// 核销结束后执行方法
		/// </summary>
		public event OnSuccessHandler OnSuccessed;
		/// <summary>
		/// 倒计时时间
		/// </summary>
		private int countSecond;
		//优惠活动信息
		PelvaVia.Catering.Models.Returns.ActivityInfo activitys = new ActivityInfo();
		/// <summary>
		/// Supplies the member-card parameters in Params, the benefit list used by the
		/// mutual-discount check and the voucher payable amount. GetSUCCESS writes the chosen
		/// payment method into Source.PmModel.
		/// </summary>
		PayWindowSource Source;
		/// <summary>
		/// Holds the payment result panels already added for this bill. The mix-use checks and the
		/// per-template usage count scan these panels. Four panel types are recognised:
		/// table-service and fast-food, each in a plain and a member-card form.
		/// </summary>
		System.Windows.Controls.UIElementCollection paymethodWrapChildren;
		double TotalConsume = 0;
		/// <summary>
		/// Holds the bill's expandsale, loaded by Window_Loaded. It is added to totalconsume when
		/// the coupon's threshold base is computed.
		/// </summary>
		double BillInfoexpandsale = 0;
		/// <summary>
		/// Holds the bill's changeamount, clamped at zero when it is loaded. It is also added into
		/// the threshold base.
		/// </summary>
		double BillInfochangeamount = 0;
		MemberCardPaySourceParms mcsp;
		private DispatcherTimer disTimer = new DispatcherTimer();
		/// <summary>
		/// Holds the last response from UseCouponCode. WriteOffCommit and GetWriteOffInfo both
		/// overwrite it, and the helper checks and GetSUCCESS read model.list.res from whichever
		/// response came last.
		/// </summary>
		GatewayModel<UseCouponModel> model;
		/// <summary>
		/// Holds the request sent to the coupon service. WriteOffCommit sets is_verification to
		/// true before the redeeming call, and GetWriteOffInfo resets it to false for status
		/// queries.
		/// </summary>
		UseCouponCodeClass useCouponCodeClass = null;
		/// <summary>
		/// Filled only by WriteOffCommit, and only for dish coupons. GetSUCCESS uses its first
		/// entry for the price and the dish record.
		/// </summary>
		List<DishesInfo> dishesinfo;
		/// <summary>
		/// Supplies the expand-coupon fields of the table-service menu request in RefreshMenu. A
		/// null value sends zeros and nulls instead.
		/// </summary>
		CouponExpandInfo FirstCardCouponExp;
		EventHandler<DiscountChangedEventArgs> OnDiscountChanged;
		/// <summary>
		/// Passed unchanged inside DiscountChangedEventArgs when the redemption succeeds.
		/// </summary>
		bool IsNeedUseDiscount;
		/// <summary>
		/// Receives the refreshed order list from RefreshMenu, and is forwarded in
		/// DiscountChangedEventArgs.
		/// </summary>
		List<getMenuByTableModel> _olist;

		/// <summary>
		/// Stores the caller's source, request, activity and discount callback. The
		/// onPaySuccessfulForWshCoupon argument is accepted but not stored; results are reported
		/// through OnSuccessed instead.
		/// </summary>
		public CouponWriteOffWindow(PayWindowSource source,
			UseCouponCodeClass uccc,ActivityInfo activityTmp,
			EventHandler<PaySuccessfulEventArgs> onPaySuccessfulForWshCoupon
			,EventHandler <DiscountChangedEventArgs> onDiscountChanged
		)
		{
			InitializeComponent();

			Source = source;
			// Params must be a MemberCardPaySourceParms. The as-cast yields null for any other
			// type, and the next line then throws a NullReferenceException.
			mcsp = Source.Params as MemberCardPaySourceParms;
			paymethodWrapChildren = mcsp.PaymethodWrapChildren;
			OnDiscountChanged = onDiscountChanged;
			activitys = activityTmp;
			// A discount is flagged as needed only when the bill has no pre-bill card number and
			// the activity id is non-zero. An id of -1 counts as non-zero.
			if (string.IsNullOrEmpty(mcsp.PreBillCardNumber)
				&& activitys.activityId != 0)
			{
				IsNeedUseDiscount = true;
			}
			else
			{
				IsNeedUseDiscount = false;
			}
			// An exception while reading FirstCardCouponExp is swallowed. The field then stays
			// null, and RefreshMenu sends default expand values.
			try
			{
				FirstCardCouponExp = mcsp.FirstCardCouponExp;
			}
			catch (Exception e)
			{
			}
			useCouponCodeClass = uccc;
		}
		#region 异步调用网络核销方法
		/// <summary>
		/// 异步提交
		/// </summary>
		private delegate void WriteOffCommitHandler();

		/// <summary>
		/// Completes the asynchronous DoWriteOffCommit call. EndInvoke rethrows on this pool thread
		/// any exception that escaped the delegate.
		/// </summary>
		private void EndWriteOffCommit(IAsyncResult ar)
		{
			// The delegate instance itself was passed as the async state in Window_Loaded, so it
			// can be recovered here to call EndInvoke.
			WriteOffCommitHandler doWriteOffCommit = (WriteOffCommitHandler)ar.AsyncState;
			doWriteOffCommit.EndInvoke(ar);
		}

		/// <summary>
		/// 提交核销
		/// </summary>
		private void DoWriteOffCommit()
		{
			bool Success = false;
            string strMsg = "";
            this.Dispatcher.Invoke(new Action(() =>    //匿名委托对象
			{
                WriteOffCommit(out strMsg, out Success);
				// A failed check with a message closes the window and reports the message through
				// OnSuccessed with an empty result. On success, GetSUCCESS has already closed the
				// window and raised OnSuccessed. If the failure message is null, the window stays
				// open and the timer keeps polling the coupon status. An empty message is treated
				// the same way.
				if (!Success && !string.IsNullOrEmpty(strMsg))
				{
					GifctlAndDisTimerStop();
					try
					{
						// Setting DialogResult throws InvalidOperationException when the window
						// was not opened with ShowDialog. The empty catch lets Close and the
						// OnSuccessed call still run.
						DialogResult = false;
					}
					catch (Exception)
					{
						
					}
					this.Close();
					// OnSuccessed is invoked without a null check, so a handler must be attached
					// before the window loads.
					OnSuccessed(strMsg, new PaySuccessfulResultInfo());
				}
            }));
		}

		/// <summary>
		/// Returns true when the static settlement payment list contains a payment with this pmid.
		/// Any exception, such as a null list, yields false, which the caller treats as a disabled
		/// payment method.
		/// </summary>
		private bool GetPaymentListsForSettleAccountsBool(int PmidTmp)
		{
			try
			{
				payment pmsd = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmid == PmidTmp);
				if (pmsd == null)
				{
					return false;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// 核销
		/// </summary>
        private void WriteOffCommit(out string strMsg, out bool success)
		{
            success = false;
            strMsg = "";
			
			// Queries the coupon with the request as the caller built it. The redeeming request is
			// sent only at the end, after is_verification has been set.
			model = weiShengHuoCouponService.UseCouponCode(useCouponCodeClass, false);
            if (model != null)
            {
                // A code of "0" enters the checks. Any other code returns the service message
                // unchanged through the else branch at the end.
                if (model.code == "0")
                {
                    if (model.list != null && model.list.res != null)
                    {
						// pmidTmp stays 0 for coupon types other than voucher and dish, so the
						// mutual-discount check then looks up pmid 0.
						int pmidTmp = 0;
						//优惠券类型：1=代金券
						if (model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.voucher)
						{
							// Voucher coupons map to Pmid1002 and dish coupons to Pmid802. The
							// coupon is refused when its payment method is missing from the
							// settlement payment list.
							if (GetPaymentListsForSettleAccountsBool(PublicClass.Pmid1002))
							{
								pmidTmp = PublicClass.Pmid1002;
								// A voucher is refused when the source's payable amount left for
								// member coupons is exactly zero.
								if (Source.membercouponspriceYouhuiMoney == 0)
								{
									strMsg = Application.Current.TryFindResource("str_Thevoucherhasnopayableamountandisnotallowedtobeused").ToString() + "";
									return;
								}
							}
							else
							{
								strMsg = Application.Current.TryFindResource("str_Thepaymentmethodmembervoucherhasbeendisabledandcannotbewrittenoff").ToString();
								return;
							}
						}
						//2=菜品券
						else if (model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.dishs)
						{
							if (GetPaymentListsForSettleAccountsBool(PublicClass.Pmid802))
							{
								pmidTmp = PublicClass.Pmid802;
							}
							else
							{
								strMsg = Application.Current.TryFindResource("str_Thepaymentmethodmemberdishcouponhasbeendisabledandcannotbewrittenoff").ToString() + "";
								return;
							}
						}
						// A false result means the user cancelled the mutual-discount prompt or
						// the bill update failed. No message is set, so the window stays open.
						if (!MemberCardPayCheckMutualpmidWindowOpenVoid(pmidTmp))
						{
							return;
						}
						List<string> st = model.list.res.shop_list?.ToList();
						// A shop_list whose first entry is "ALL" (in any case) allows every store;
						// otherwise the current shop_id must be listed. An empty, non-null list
						// lists no shop, so the store is refused.
						if (st != null && (st.Count == 0 || st[0].ToUpper() != "ALL") && !st.Contains(model.shop_id))
						{
							strMsg = Application.Current.TryFindResource("str_Thisstoreisnotavailable").ToString() + "";
							return;
						}
						else if (model.list.res.coupon_status == 1)
						{
							// Status 1 means the coupon is already redeemed, the same code
							// GetWriteOffInfo treats as success. Here it is refused because it was
							// redeemed before this attempt.
							strMsg = Application.Current.TryFindResource("str_Thisvoucherhasbeenwrittenoffandisnotavailable").ToString();
							return;
						}

						// Both bounds are inclusive: the check compares today's date against the
						// parsed start and end dates. A coupon whose end date is today still
						// passes. An unparseable date makes Convert.ToDateTime throw, and the
						// exception leaves WriteOffCommit.
						UseCouponModel_ValidDate valid_dateTmp = model.list.res.valid_date;
						if (valid_dateTmp != null)
						{
							if (!string.IsNullOrEmpty(valid_dateTmp.start_date) && DateTime.Now.Date < Convert.ToDateTime(valid_dateTmp.start_date))
							{
								strMsg = Application.Current.TryFindResource("str_Thisvolumeisnotuptotheusedate").ToString();
								return;
							}
							if (!string.IsNullOrEmpty(valid_dateTmp.end_date) && DateTime.Now.Date > Convert.ToDateTime(valid_dateTmp.end_date))
							{
								strMsg = Application.Current.TryFindResource("str_Thiscouponhasexpired").ToString();
								return;
							}
						}

                        // Weekdays are compared as strings against GetWeek().ToString(). A null
                        // list allows any day, but an empty non-null list matches no day and
                        // refuses the coupon.
                        List<string> strUsewk = model.list.res.use_week_day?.ToList();//使用周
                        if (strUsewk != null)
                        {
                            int Wk = BasicsStaticInformationClass.GetWeek();
                            if (strUsewk.Contains(Wk.ToString()) == false)
                            {
                                strMsg = Application.Current.TryFindResource("str_Thiscouponisnotavailabletoday").ToString();
                                return;
                            }
                        }
						// A null or empty range list allows any time. Otherwise GetTime must
						// accept the current time.
						var times = model.list.res.use_time_ranges;//后台配置使用时段
						if (times != null && times.Length != 0 && !BasicsStaticInformationClass.GetTime(times))
						{
							strMsg = Application.Current.TryFindResource("str_Segmentnotavailableatthistime").ToString();
							return;
						}
						// enable_amount is compared with bill amounts multiplied by 100, so it is
						// in hundredths of the bill's unit. Zero skips the threshold and multiple
						// checks.
						if (model.list.res.enable_amount != 0)
						{
							// The threshold base starts as totalconsume plus expandsale plus
							// changeamount, minus the change already taken, rounded to two places.
							// For example, 120.00 + 0 + 0 − 5.00 gives 115.00.
							double TotalConsumeTmp = Math.Round(mcsp.BillInfo.totalconsume + BillInfoexpandsale
							             + BillInfochangeamount - mcsp.ChangeAmount, 2, MidpointRounding.AwayFromZero);
							double membercouponsprice = TotalConsumeTmp;
							// For members the base is membercouponsprice, with −1 read as 0, and
							// it is reduced by any overshoot. With totalconsume 100,
							// membercouponsprice 90 and ChangeAmount 20, dfsl is −10, so the base
							// becomes 80.
							if (mcsp.BillInfo.membershipflag == 1)
							{
								membercouponsprice = mcsp.BillInfo.membercouponsprice != -1 ? mcsp.BillInfo.membercouponsprice : 0;
								double dfsl = Math.Round(mcsp.BillInfo.totalconsume - membercouponsprice - mcsp.ChangeAmount, 2, MidpointRounding.AwayFromZero);
								//大于零，证明应付金额没有垫抵扣完，无需处理
								if (dfsl < 0)
								{
									membercouponsprice = Math.Round(membercouponsprice + dfsl, 2, MidpointRounding.AwayFromZero);
								}
							}
							else
							{
								membercouponsprice = TotalConsumeTmp;
							}
							// Dish coupons measure their threshold against TotalConsumeTmp, and
							// vouchers against the member-adjusted amount. With enable_amount
							// 10000 and a base of 80, 10000 > 8000, so the coupon is refused.
							if (model.list.res.limit_type == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponLimit_type.Full)
							{
								if (model.list.res.enable_amount > (model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.dishs ? TotalConsumeTmp : membercouponsprice) * 100)
								{
									strMsg = Application.Current.TryFindResource("str_Theenabledamountisnotmet").ToString();
									return;
								}
							}
							else if (model.list.res.limit_type == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponLimit_type.Multiple)
							{
								int mubntmp = 0;
                                // The Multiple rule counts how many whole thresholds fit into the
                                // base. A base of 250 with enable_amount 10000 gives floor(25000 /
                                // 10000) = 2. A result of 0 refuses the coupon.
                                mubntmp = Convert.ToInt32(Math.Floor((model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.dishs ? TotalConsumeTmp : membercouponsprice) * 100 / model.list.res.enable_amount));
								if (mubntmp > 0)
								{
									// This overwrites max_use in the response itself. The cap
									// therefore drives the usage check below and travels into
									// UseCouponList in GetSUCCESS. A max_use of 0 takes the
									// multiple as is; otherwise the smaller value wins, so 2 and 3
									// give 2.
									if (model.list.res.max_use == 0)
									{
										model.list.res.max_use = new int[1] { mubntmp}.Min();
									}
									else
									{
										model.list.res.max_use = new int[2] { mubntmp ,model.list.res.max_use }.Min();
									}
								}
								else
								{
									strMsg = Application.Current.TryFindResource("str_Theenabledamountisnotmet").ToString();
									return;
								}
							}
						}
						// Counts the coupons of this template already applied and adds this one.
						// With max_use 2 and two already applied, 3 > 2, so the coupon is refused.
						// A max_use of 0 means no cap.
						if (model.list.res.max_use != 0)
						{
							if (GetCouponTemplateidCount(model.list.res.template_id) + 1 > model.list.res.max_use)
							{
								strMsg = string.Format(Application.Current.TryFindResource("str_Thecouponcanbeusedupto0atatime").ToString(), model.list.res.max_use);
								return;
							}
						}

						//能否混合使用 1=此券优惠活动优先 2=此券与下列代金券不可混用 3=只可与下列优惠券混用
						if(model.list.res.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.One)
						{
							//已使用了模板不一致的优惠券
							bool HenheYongyi = false;
							// Mix rule One refuses this coupon when any applied voucher or dish
							// coupon belongs to a different template. Plain panels are compared
							// through Serialid, which GetSUCCESS fills with template_id.
							// Member-card panels are compared through each coupon in
							// UseCouponList.
							foreach(var paymethodWrapR1 in paymethodWrapChildren)
							{
								if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
									if (pmrp.PayMethodModel.pmid != PublicClass.Pmid1002
									    && pmrp.PayMethodModel.pmid != PublicClass.Pmid802 )
									{
										continue;
									}
									if(model.list.res.template_id != Convert.ToInt32(pmrp.Serialid))
									{
										HenheYongyi = true;
										break;
									}
									else
									{
										continue;
									}
								}
								else if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel mcprp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel;
									if(mcprp.PaySuccessfulResultInfo.UseCouponList == null)
									{
										continue;
									}
									// Once the shared flag is true, CheckMemberCardMixUse never
									// clears it, so the loop can stop at the first conflict.
									HenheYongyi = CheckMemberCardMixUse(HenheYongyi,mcprp.PaySuccessfulResultInfo.UseCouponList);
									if (HenheYongyi == false)
									{
										continue;
									}
									else
									{
										break;
									}
								}
								//快餐
								else if(paymethodWrapR1 is FastFood.FastFoodControl.PayMethodResultPanel)
								{	
									FastFood.FastFoodControl.PayMethodResultPanel pmrp = paymethodWrapR1 as FastFood.FastFoodControl.PayMethodResultPanel;
									if (pmrp.PayMethodModel.pmid != PublicClass.Pmid1002
									   && pmrp.PayMethodModel.pmid != PublicClass.Pmid802 )
									{
										continue;
									}
									if(model.list.res.template_id != Convert.ToInt32(pmrp.Serialid))
									{
										HenheYongyi = true;
										break;
									}
									else
									{
										continue;
									}
								}
								else if(paymethodWrapR1 is FastFood.FastFoodControl.MemberCardPayResultPanel)
								{
									FastFood.FastFoodControl.MemberCardPayResultPanel mcprp = paymethodWrapR1 as FastFood.FastFoodControl.MemberCardPayResultPanel;
									if(mcprp.PaySuccessfulResultInfo.UseCouponList != null)
									{
										HenheYongyi = CheckMemberCardMixUse(HenheYongyi,mcprp.PaySuccessfulResultInfo.UseCouponList);
										if(HenheYongyi)
										{
											break;
										}
									}
								}
							}
							if (HenheYongyi)
							{
								strMsg = Application.Current.TryFindResource("str_Thisvolumecannotbemixed").ToString();
								return;
							}
						}
						else if(model.list.res.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.Two)
						{
							bool HenheYongyi = false;
							string Yongyiname = "";
							// Mix rule Two refuses this coupon when an applied coupon's template
							// appears in this coupon's limit_mix_coupon list. The name reported is
							// the panel text, the payment name or the coupon name, depending on
							// the panel type. A null limit list finds no conflict.
							foreach(var paymethodWrapR1 in paymethodWrapChildren)
							{
								if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
									if (pmrp.PayMethodModel.pmid == PublicClass.Pmid1002
									    || pmrp.PayMethodModel.pmid == PublicClass.Pmid802)
									{
										if(model.list.res.limit_mix_coupon != null)
										{
											// The inner loop ends with true as soon as any limit
											// entry matches the panel's template; otherwise it
											// leaves false.
											for (int lmctmp = 0; lmctmp < model.list.res.limit_mix_coupon.Count; lmctmp++) {
												int tmpInt = pmrp.UseCoupon.template_id;
												if (tmpInt.ToString() == model.list.res.limit_mix_coupon[lmctmp].couponId)
												{
													HenheYongyi = true;
													break;	
												}
												else
												{
													HenheYongyi = false;
													continue;
												}
											}
										}
										if(HenheYongyi)
										{
											Yongyiname = pmrp.PayMethodResultText;
											break;	
										}
										else
										{
											continue;
										}
									}
									continue;
								}
								else if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel mcprp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel;
									if(mcprp.PaySuccessfulResultInfo.UseCouponList == null)
									{
										continue;
									}
									if(model.list.res.limit_mix_coupon != null)
									{
										// For member-card panels, each limit entry is tried
										// against every used coupon. The first match records that
										// coupon's name and ends both loops.
										for (int lmctmp = 0; lmctmp < model.list.res.limit_mix_coupon.Count; lmctmp++)
										{
											foreach(var UseCouponTmp in mcprp.PaySuccessfulResultInfo.UseCouponList)
											{
												string l1 = model.list.res.limit_mix_coupon[lmctmp].couponId;
												int l2 = UseCouponTmp.template_id;
												if (l1 == l2.ToString())
												{
													HenheYongyi = true;
													Yongyiname = UseCouponTmp.coupon_name;
													break;
												}
												else
												{
													HenheYongyi = false;
												}
											}
											if (HenheYongyi)
											{
												break;													
											}
											else
											{												
												continue;
											}
										}
									}
									if(HenheYongyi)
									{
										break;
									}
									else
									{
										continue;
									}
								}
									//快餐
								else if(paymethodWrapR1 is FastFood.FastFoodControl.PayMethodResultPanel)
								{
									FastFood.FastFoodControl.PayMethodResultPanel pmrp = paymethodWrapR1 as FastFood.FastFoodControl.PayMethodResultPanel;
									if (pmrp.PayMethodModel.pmid == PublicClass.Pmid1002 || pmrp.PayMethodModel.pmid == PublicClass.Pmid802)
									{
										if(model.list.res.limit_mix_coupon != null)
										{
											for (int lmctmp = 0; lmctmp < model.list.res.limit_mix_coupon.Count; lmctmp++)
											{
												int tmpInt = pmrp.UseCoupon.template_id;
												if (tmpInt.ToString() == model.list.res.limit_mix_coupon[lmctmp].couponId)
												{
													HenheYongyi = true;
													break;	
												}
												else
												{
													HenheYongyi = false;
													continue;
												}
											}
										}
										if(HenheYongyi)
										{
											Yongyiname = pmrp.PayMethodModel.pmname;
											break;
										}
										else
										{
											continue;
										}
									}
									continue;
								}
								else if(paymethodWrapR1 is FastFood.FastFoodControl.MemberCardPayResultPanel)
								{
									FastFood.FastFoodControl.MemberCardPayResultPanel mcprp = paymethodWrapR1 as FastFood.FastFoodControl.MemberCardPayResultPanel;
									if(mcprp.PaySuccessfulResultInfo.UseCouponList == null)
									{
										continue;
									}
									if(model.list.res.limit_mix_coupon != null)
									{
										for (int lmctmp = 0; lmctmp < model.list.res.limit_mix_coupon.Count; lmctmp++)
										{
											foreach(var UseCouponTmp in mcprp.PaySuccessfulResultInfo.UseCouponList)
											{
												string l1 = model.list.res.limit_mix_coupon[lmctmp].couponId;
												int l2 = UseCouponTmp.template_id;
												if (l1 == l2.ToString())
												{
													HenheYongyi = true;
													Yongyiname = UseCouponTmp.coupon_name;
													break;
												}
												else
												{
													HenheYongyi = false;
												}
											}
											if (HenheYongyi)
											{
												break;													
											}
											else
											{												
												continue;
											}
										}
									}
									if(HenheYongyi)
									{
										break;
									}
								}
							}
							// A match with an empty display name produces no message, and the
							// check passes.
							if(HenheYongyi && string.IsNullOrEmpty(Yongyiname)==false)
							{
								strMsg = string.Format(Application.Current.TryFindResource("str_Thisvolumecannotbemixedwith").ToString(), Yongyiname);
								return;
							}
						}
						else if(model.list.res.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.Three)
						{
							// Mix rule Three starts permissive. It refuses the coupon when an
							// applied coupon's template is missing from this coupon's limit list,
							// and reports that coupon. A null limit list keeps the flag true for
							// that panel.
							bool HenheYongyiTure = true;
							string Yongyiname = "";
							foreach(var paymethodWrapR1 in paymethodWrapChildren)
							{
								if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
									if (pmrp.PayMethodModel.pmid == PublicClass.Pmid1002
									    || pmrp.PayMethodModel.pmid == PublicClass.Pmid802)
									{
										if(model.list.res.limit_mix_coupon != null)
										{
											// For plain panels a single lookup decides. Zero
											// matching limit entries marks the conflict.
											if(model.list.res.limit_mix_coupon.Where(o => o.couponId == pmrp.UseCoupon.template_id.ToString()).Count()==0)
											{
												HenheYongyiTure = false;
											}
											else
											{
												HenheYongyiTure = true;
											}
										}
										if(HenheYongyiTure)
										{
											continue;
										}
										else
										{
											Yongyiname = pmrp.PayMethodResultText;
											break;	
										}
									}
									continue;
								}
								else if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
								{
									PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel mcprp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel;
									if(mcprp.PaySuccessfulResultInfo.UseCouponList == null)
									{
										continue;
									}
									if(model.list.res.limit_mix_coupon != null)
									{
										// The outer loop over limit entries repeats the same Any
										// test, so the first pass already decides the outcome.
										for (int lmctmp = 0; lmctmp < model.list.res.limit_mix_coupon.Count; lmctmp++)
										{
											foreach(var UseCouponTmp in mcprp.PaySuccessfulResultInfo.UseCouponList)
											{
												int l2 = UseCouponTmp.template_id;
												// For member-card lists, the inner loop stops at the
												// first used coupon whose template is not in the
												// limit list. That coupon's name is reported.
												if (model.list.res.limit_mix_coupon.Any(o => o.couponId == l2.ToString()))
												{
													HenheYongyiTure = true;
												}
												else
												{
													HenheYongyiTure = false;
													Yongyiname = UseCouponTmp.coupon_name;
													break;
												}
											}
											if (HenheYongyiTure == false)
											{
												break;													
											}
											else
											{												
												continue;
											}
										}
									}
									if(HenheYongyiTure)
									{
										continue;
									}
									else
									{
										break;
									}
								}
									//快餐
								else if(paymethodWrapR1 is FastFood.FastFoodControl.PayMethodResultPanel)
								{
									FastFood.FastFoodControl.PayMethodResultPanel pmrp = paymethodWrapR1 as FastFood.FastFoodControl.PayMethodResultPanel;
									if (pmrp.PayMethodModel.pmid == PublicClass.Pmid1002 || pmrp.PayMethodModel.pmid == PublicClass.Pmid802)
									{
										if(model.list.res.limit_mix_coupon != null)
										{
											// The loop repeats one Any lookup on the panel's
											// template once per limit entry, so the first
											// iteration settles the flag.
											for (int lmctmp = 0; lmctmp < model.list.res.limit_mix_coupon.Count; lmctmp++)
											{
												int tmpInt = pmrp.UseCoupon.template_id;
												if (model.list.res.limit_mix_coupon.Any(o => o.couponId == tmpInt.ToString()))
												{
													HenheYongyiTure = true;
												}
												else
												{
													HenheYongyiTure = false;
													Yongyiname = pmrp.PayMethodModel.pmname;
													break;
												}
											}
										}
										if(HenheYongyiTure)
										{
											continue;
										}
										else
										{
											break;
										}
									}
									continue;
								}
								else if(paymethodWrapR1 is FastFood.FastFoodControl.MemberCardPayResultPanel)
								{
									FastFood.FastFoodControl.MemberCardPayResultPanel mcprp = paymethodWrapR1 as FastFood.FastFoodControl.MemberCardPayResultPanel;
									if(mcprp.PaySuccessfulResultInfo.UseCouponList == null)
									{
										continue;
									}
									if(model.list.res.limit_mix_coupon != null)
									{
										for (int lmctmp = 0; lmctmp < model.list.res.limit_mix_coupon.Count; lmctmp++)
										{
											foreach(var UseCouponTmp in mcprp.PaySuccessfulResultInfo.UseCouponList)
											{
												int l2 = UseCouponTmp.template_id;
												if (model.list.res.limit_mix_coupon.Any(o => o.couponId == l2.ToString()))
												{
													HenheYongyiTure = true;
												}
												else
												{
													HenheYongyiTure = false;
													Yongyiname = UseCouponTmp.coupon_name;
													break;
												}
											}
											if (HenheYongyiTure == false)
											{
												break;													
											}
											else
											{												
												continue;
											}
										}
									}
									if(HenheYongyiTure == false)
									{
										break;
									}
								}
							}
							// As with rule Two, a conflict is reported only when a name was
							// captured for it.
							if(HenheYongyiTure == false && string.IsNullOrEmpty(Yongyiname)==false)
							{
								strMsg = string.Format(Application.Current.TryFindResource("str_Thisvolumecannotbemixedwith").ToString(), Yongyiname);
								return;
							}
						}
						// This is the reverse check: it asks whether any coupon already applied
						// has its own mix rule that forbids this coupon's template.
						if (CheckPayMethodResultUseCoupon())
						{
							strMsg = Application.Current.TryFindResource("str_Acouponthatcannotbemixedwiththiscouponhasbeenused").ToString();
							return;
						}
						//菜品优惠券
						if (model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.dishs)
						{
							//1.可抵扣菜品配置为空
							if (model.list.res.products == null)
							{
								// A null or empty product list means the coupon covers no dish of
								// any order.
								strMsg = string.Format(Application.Current.TryFindResource("str_Thisvoucherisnotavailableforverificationofdishesinthisorderandcannotbeused").ToString(), "");
								return;
							}
							else if (model.list.res.products.Count() == 0)
							{
								strMsg = string.Format(Application.Current.TryFindResource("str_Thisvoucherisnotavailableforverificationofdishesinthisorderandcannotbeused").ToString(), "");
                                return;
							}

							//检查菜谱中，是否存在可用于抵扣菜品券的菜品，并按单品折扣标志排序
							List<getMenuByTableMenuListItem> isCouponDishlist = mcsp.BillInfo.list.FindAll(d =>
							   model.list.res.products.Contains(d.dishesno) &&
							   d.cpqflag == 1 && //1:可以使用菜品券
							   d.packagezfflag == 0 && //0:非套餐菜品
							   d.freeflag == 0 && //0:普通菜品，1:赠送菜品
							   d.buyagainflag != (int)PelvaVia.Catering.Models.Returns.getMenuByTableExtBuyAgainStatus.TasteUp && //不可以是加价菜品
							   CouponRelatedClass.getSpecialOffer(d)  //促销菜品则过滤掉
						   ).OrderBy(d => d.dandiscountflag).ToList();

							// The candidate dishes are sorted by dandiscountflag in ascending
							// order before GetDishesinfo receives them. GetSUCCESS later prices
							// the coupon from the first entry that GetDishesinfo returns.
							if (isCouponDishlist.Count > 0)
							{
                                //有可用于抵扣的菜品券菜品的菜品
                                dishesinfo = PelvaVia.Catering.BusinessMethodService.CouponRelatedClass.GetDishesinfo(mcsp.BillInfo.tableno, isCouponDishlist, mcsp.BillInfo.list);
                                if (dishesinfo.Count <= 0)
                                {
                                    strMsg = string.Format(Application.Current.TryFindResource("str_Thisvoucherisnotavailableforverificationofdishesinthisorderandcannotbeused").ToString(), "");
                                    return;
                                }
								if (dishesinfo != null)
								{
									//检查该菜品有没有参与打折或优惠活动
									if (!MemberCardPayCheckCouponsAndDiscountsWindowOpenVoid(dishesinfo[0]))
									{
										return;
									}
								}
                            }
                            else
                            {
                                //不存在有可用于抵扣的菜品券菜品的菜品
                                strMsg = string.Format(Application.Current.TryFindResource("str_Thisvoucherisnotavailableforverificationofdishesinthisorderandcannotbeused").ToString(), "");
                                return;
                            }
						}
					
						//核销优惠券主动的发起
						useCouponCodeClass.is_verification = true;
						// This second call carries is_verification and performs the redemption.
						// Its response replaces model, so GetSUCCESS reads the redeemed coupon's
						// data.
						model = weiShengHuoCouponService.UseCouponCode(useCouponCodeClass, false);
						if (model != null && model.list != null && model.list.res != null)
						{
							// The result is compared case-insensitively with "SUCCESS". Any other
							// value returns the service message.
							if (model.list.res.verification_result.ToUpper() == "SUCCESS")
							{
								// GetSUCCESS closes the window and raises OnSuccessed before
								// success is set. DoWriteOffCommit therefore skips its own failure
								// handling.
								GetSUCCESS();
								success = true;
								return;
							}
							else
							{
								strMsg = model.msg;
								return;
							}
						}
					}
				}
				else
				{
					// Reports the service message for a non-zero code. A null message leaves the
					// window open, as an empty one does.
					strMsg = model.msg;
					return;
				}
			} 
        }
		/// <summary>
		/// Counts the applied coupons whose template matches. Each plain panel counts once when its
		/// pmid is a coupon pmid and its UseCoupon matches. Each member-card panel counts every
		/// matching entry in its UseCouponList. An exception is logged, and the count reached so
		/// far is returned.
		/// </summary>
		private int GetCouponTemplateidCount(int templateidTmp)
		{
			int infoCount = 0;
			try
			{
				foreach(var paymethodWrapR1 in paymethodWrapChildren)
				{
					if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)
					{
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
						if (pmrp.PayMethodModel.pmid != PublicClass.Pmid1002 && pmrp.PayMethodModel.pmid != PublicClass.Pmid802)
						{
							continue;
						}
						if(pmrp.UseCoupon != null && pmrp.UseCoupon.template_id == templateidTmp)
						{
							infoCount++;
						}
					}
					else if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
					{
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel mcprp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel;
						if(mcprp.PaySuccessfulResultInfo.UseCouponList != null)
						{
							foreach(var UseCouponTmp in mcprp.PaySuccessfulResultInfo.UseCouponList)
							{
								if(UseCouponTmp.template_id == templateidTmp)
								{
									infoCount++;
								}
							}
						}
					}
					//快餐
					else if(paymethodWrapR1 is PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel)
					{
						FastFood.FastFoodControl.PayMethodResultPanel pmrp = paymethodWrapR1 as FastFood.FastFoodControl.PayMethodResultPanel;
						if (pmrp.PayMethodModel.pmid != PublicClass.Pmid1002 && pmrp.PayMethodModel.pmid != PublicClass.Pmid802)
						{
							continue;
						}
						if(pmrp.UseCoupon != null && pmrp.UseCoupon.template_id == templateidTmp)
						{
							infoCount++;
						}
					}
					else if(paymethodWrapR1 is FastFood.FastFoodControl.MemberCardPayResultPanel)
					{
						FastFood.FastFoodControl.MemberCardPayResultPanel mcprp = paymethodWrapR1 as FastFood.FastFoodControl.MemberCardPayResultPanel;
						if(mcprp.PaySuccessfulResultInfo.UseCouponList != null)
						{
							foreach(var UseCouponTmp in mcprp.PaySuccessfulResultInfo.UseCouponList)
							{
								if(UseCouponTmp.template_id == templateidTmp)
								{
									infoCount++;
								}
							}
						}
					}
				}
				return infoCount;
			}
			catch (Exception e)
			{
                WriteLog("GetCouponTemplateidCount出错" + e.Message + e.StackTrace +  e.InnerException);
				return infoCount;
			}
		}
		
		/// <summary>
		/// Returns true when any listed coupon has a template other than the current response's. An
		/// input of true is never cleared, and an empty list returns the input unchanged.
		/// </summary>
		private bool CheckMemberCardMixUse(bool onUse, System.Collections.Generic.List<UseCouponModel> UseCouponList)
		{
			foreach(var UseCouponTmp in UseCouponList)
			{
				if(model.list.res.template_id != UseCouponTmp.template_id)
				{
					onUse = true;
					break;
				}
			}
			return onUse;
		}
		
		/// <summary>
		/// Stops at the first applied coupon whose own rule forbids this one. A null UseCoupon on a
		/// plain coupon panel throws inside CheckOnUseUseCouponListVoid, and this method's catch
		/// logs the error and returns false.
		/// </summary>
		private bool CheckPayMethodResultUseCoupon()
		{
			bool onUse =false;
			try
			{				
				foreach(var paymethodWrapR1 in paymethodWrapChildren)
				{

					if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel)
					{
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel;
						if (pmrp.PayMethodModel.pmid != PublicClass.Pmid1002 && pmrp.PayMethodModel.pmid != PublicClass.Pmid802)
						{
							continue;
						}
						UseCouponModel UseCouponTmp = pmrp.UseCoupon;
						// The flag is threaded through the helper. The helper only ever sets it to
						// true, so a conflict found earlier survives.
						onUse = CheckOnUseUseCouponListVoid(onUse,UseCouponTmp);
						if(onUse == false)
						{
							continue;
						}
						else
						{
							break;
						}
					}
					else if(paymethodWrapR1 is PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel)
					{
						PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel mcprp = paymethodWrapR1 as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel;
						
						if(mcprp.PaySuccessfulResultInfo.UseCouponList == null)
						{
							continue;
						}
						System.Collections.Generic.List<UseCouponModel> UseCouponModelList = mcprp.PaySuccessfulResultInfo.UseCouponList;						
						onUse = CheckOnUseMemberCardPayUseCouponListVoid(onUse,UseCouponModelList);
						if(onUse == false)
						{
							continue;
						}
						else
						{
							break;
						}
					}//快餐
					else if(paymethodWrapR1 is FastFood.FastFoodControl.PayMethodResultPanel)
					{
						FastFood.FastFoodControl.PayMethodResultPanel pmrp = paymethodWrapR1 as FastFood.FastFoodControl.PayMethodResultPanel;
						if (pmrp.PayMethodModel.pmid != PublicClass.Pmid1002 && pmrp.PayMethodModel.pmid != PublicClass.Pmid802)
						{
							continue;
						}
						UseCouponModel UseCouponTmp = pmrp.UseCoupon;
						onUse = CheckOnUseUseCouponListVoid(onUse,UseCouponTmp);
						if(onUse == false)
						{
							continue;
						}
						else
						{
							break;
						}
					}
					else if(paymethodWrapR1 is PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel)
					{
						PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel mcprp = paymethodWrapR1 as PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
						if(mcprp.PaySuccessfulResultInfo.UseCouponList == null)
						{
							continue;
						}
						System.Collections.Generic.List<UseCouponModel> UseCouponModelList = mcprp.PaySuccessfulResultInfo.UseCouponList;
						onUse = CheckOnUseMemberCardPayUseCouponListVoid(onUse,UseCouponModelList);
						if(onUse)
						{
							break;
						}
					}
				}
				return onUse;
			}
			catch (Exception e)
			{
                WriteLog("CheckPayMethodResultUseCoupon出错" + e.Message + e.StackTrace +  e.InnerException);
				return false;
			}
		}
		/// <summary>
		/// 检查是否已经使用过微生活的优惠券了
		/// </summary>
		/// <param name="CheckonUse"></param>
		/// <param name="UseCouponTmp"></param>
		/// <returns></returns>
		private bool CheckOnUseUseCouponListVoid(bool CheckonUse, PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel UseCouponTmp)
		{
			// Applies an already-used coupon's rule to the current template. Rule One forbids any
			// other template, rule Two forbids templates in its limit list, and rule Three forbids
			// templates missing from it. A null limit list never forbids. A non-numeric couponId
			// makes Convert.ToInt32 throw.
			if(UseCouponTmp.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.One)
			{
				if(model.list.res.template_id != UseCouponTmp.template_id)
				{
					CheckonUse = true;
				}
			}
			else if(UseCouponTmp.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.Two)
			{
				if(UseCouponTmp.limit_mix_coupon != null)
				{
					for (int lmctmp = 0; lmctmp < UseCouponTmp.limit_mix_coupon.Count; lmctmp++) {
						if(model.list.res.template_id == Convert.ToInt32(UseCouponTmp.limit_mix_coupon[lmctmp].couponId))
						{
							CheckonUse = true;
							break;							
						}
					}
				}
			}
			else if(UseCouponTmp.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.Three)
			{
				if(UseCouponTmp.limit_mix_coupon != null)
				{
					// Under rule Three, an empty but non-null limit list forbids every template.
					if(UseCouponTmp.limit_mix_coupon.Where(o => Convert.ToInt32(o.couponId) == model.list.res.template_id).Count() == 0)
					{
						CheckonUse = true;
					}
				}
			}
			return CheckonUse;
		}
		
		/// <summary>
		/// Applies the same three rules to each coupon in a member-card list, and stops at the
		/// first coupon that forbids the current template. An empty list returns the input flag.
		/// </summary>
		private bool CheckOnUseMemberCardPayUseCouponListVoid(bool CheckonUse, System.Collections.Generic.List<UseCouponModel> UseCouponModelList)
		{
			foreach(var UseCouponTmp in UseCouponModelList)
			{
				if(UseCouponTmp.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.One)
				{
					
					if(model.list.res.template_id != Convert.ToInt32(UseCouponTmp.template_id))
					{
						CheckonUse = true;
						break;
					}
					else
					{
						continue;
					}
				}
				else if(UseCouponTmp.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.Two)
				{
					if(UseCouponTmp.limit_mix_coupon == null)
					{
						continue;
					}
					else
					{
						for (int lmctmp = 0; lmctmp < UseCouponTmp.limit_mix_coupon.Count; lmctmp++) {
							if(model.list.res.template_id == Convert.ToInt32(UseCouponTmp.limit_mix_coupon[lmctmp].couponId))
							{
								CheckonUse = true;
								break;							
							}
						}
						if(CheckonUse==false)
						{
							continue;
						}
						else
						{
							break;
						}
					}
				}
				else if(UseCouponTmp.mix_use == (int)PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_CouponMix_use.Three)
				{
					if(UseCouponTmp.limit_mix_coupon != null)
					{
						if(UseCouponTmp.limit_mix_coupon.Where(o => Convert.ToInt32(o.couponId) == model.list.res.template_id).Count() == 0)
						{
							CheckonUse = true;
						}
						if(CheckonUse)
						{
							break;
						}
					}
				}
			}
			return CheckonUse;
		}
		
		/// <summary>
		/// Copies the bill's expandsale and changeamount into fields for the threshold calculation.
		/// A negative changeamount such as −3 is stored as 0, and an exception such as a null bill
		/// zeroes both fields.
		/// </summary>
		private void BillInfoSetexpandsaleAndchangeamount(getMenuByTableModel model)
		{
			try
			{
				BillInfoexpandsale = model.expandsale;
				BillInfochangeamount = model.changeamount < 0 ? 0 : model.changeamount;
			}
			catch (Exception)
			{
				BillInfoexpandsale = 0;
				BillInfochangeamount = 0;
			}
		}

		/// <summary>
		/// 核销成功
		/// </summary>
		private void GetSUCCESS()
		{
			//使用微生活优惠券，返回方法
			PaySuccessfulResultInfo PaySuccessfulResultInfoTmp = new PaySuccessfulResultInfo();
			//菜品优惠券
			if (model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.dishs)
			{
				//请求是否是定额
				if(model.list.res.is_diy_deno == true)
				{
					// For a DIY-denomination dish coupon, the amount is the dish price times the
					// share left after the discount rate. A price of 30 with a rate of 80 gives 30
					// × 0.2 = 6. Otherwise the coupon is capped at the dish price.
					model.list.res.coupon_amount = dishesinfo[0].Pricea * (1 - (model.list.res.discountRate * 0.01));
				}
				else
				{
					//判断能抵扣究竟是菜品的价格，还是优惠券面额的大小（取小的那一个）
					if (dishesinfo[0].Pricea > model.list.res.coupon_amount)
					{
						//菜品金额大于优惠券金额，按优惠券面额抵扣
					}
					else
					{
						//反之，菜品<优惠券金额
						model.list.res.coupon_amount = dishesinfo[0].Pricea;
					}
				}
				//视为使用菜品核销的优惠券
				PaySuccessfulResultInfoTmp.cpqList = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();
				//菜品券
				PaySuccessfulResultInfoTmp.cpqList.Add(new couponsusedClass() {
					dishesno = dishesinfo[0].DisheNo,
					price = dishesinfo[0].PriceOriginal,
					practice = dishesinfo[0].practiceid == "0"
					|| string.IsNullOrEmpty(dishesinfo[0].practiceid)
					? "0": dishesinfo[0].practiceid,
					topping = (dishesinfo[0].istopcpq == 1 ? dishesinfo[0].tpids : ""),
					billdetailedid = PelvaVia.Catering.BusinessMethodService.CouponRelatedClass.getCouponsused_billdetailedid(dishesinfo[0].getMenuByTableMenuItemOriginal)
				});
			}
			else
			{
			
				//代金券，菜品券清空
				PaySuccessfulResultInfoTmp.cpqList = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();
			}
			// UseCouponList carries the response object, including any max_use lowered by the
			// Multiple rule. Later mix and count checks read it from member-card panels.
			PaySuccessfulResultInfoTmp.UseCouponList = new List<UseCouponModel>();
			PaySuccessfulResultInfoTmp.UseCouponList.Add(model.list.res);
			PaySuccessfulResultInfoTmp.TradeNo = model.list.res.coupon_code;
			// For a fixed dish coupon, PayMoney is the smaller of face value and dish price. A 20
			// coupon on an 18 dish pays 18.
			PaySuccessfulResultInfoTmp.PayMoney = model.list.res.coupon_amount;
			// A sale_money of −1 is reported as 0.
			PaySuccessfulResultInfoTmp.StoredPay = (model.list.res.sale_money == -1 ? 0 : model.list.res.sale_money);
			PaySuccessfulResultInfoTmp.MemberPhone = model.list.res.deal_id;
            //模板id
			PaySuccessfulResultInfoTmp.Serialid = model.list.res.template_id.ToString();
			//记录
			System.Collections.Generic.List<PelvaVia.Catering.Models.Requests.couponsusedClass> cpqnotmp = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();
			// The list for the menu refresh puts the new dish-coupon entry first and appends the
			// dish coupons already on the bill. The recalculated menu therefore reflects all of
			// them, while vouchers add nothing.
			if(PaySuccessfulResultInfoTmp.cpqList != null)
			{
				if (PaySuccessfulResultInfoTmp.cpqList.Count > 0)
				{
					//菜品券
					cpqnotmp.AddRange(PaySuccessfulResultInfoTmp.cpqList);
				}
			}
			if (mcsp.BillInfo.couponsused != null)
			{
				//以前的
				if (mcsp.BillInfo.couponsused.Count > 0)
				{
					cpqnotmp.AddRange(mcsp.BillInfo.couponsused);
				}
			}
			// RefreshMenu re-assigns activitys with the value passed in. If the mutual-discount
			// prompt replaced the activity, the refresh and the event both carry activity id −1.
			RefreshMenu(mcsp.TableNo, activitys, cpqnotmp, mcsp.FirstCardMemberpricetype, out _olist);
			List<ActivityInfo> activityTmp = new List<ActivityInfo>();
			activityTmp.Add(activitys);
			// The discount event is raised with a null sender, and only when a handler was
			// supplied.
			if (OnDiscountChanged != null)
			{
			
				OnDiscountChanged(null, new DiscountChangedEventArgs(_olist, activityTmp, IsNeedUseDiscount));
			}
			
			// PmModel falls back to a new payment only when it is null. It then takes the enabled
			// payment for the coupon type. If that payment is missing, PmModel keeps its previous
			// value or the new empty one.
			if (Source.PmModel == null)
			{
				Source.PmModel = new payment();
			}
			//微生活优惠券，则判断使用菜品券或者代金券方式
			if(model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.voucher)
			{
				//有没开启代金券抵扣
				payment pmsp = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmid == PublicClass.Pmid1002);
				if (pmsp != null)
				{
					Source.PmModel = pmsp;
				}
			}
			else if(model.list.res.coupon_type == (int)PelvaVia.Catering.WpfControls.VerificationCouponsClass.CouponsCategoryClass.dishs)
			{
				//有没开启菜品券抵扣
				payment pmsp = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmid == PublicClass.Pmid802);
				if (pmsp != null)
				{
					Source.PmModel = pmsp;
				}
			}
			
			
			// The order matters here. The timer stops first, so no further poll can call
			// GetSUCCESS again. Then the window closes as a dialog, and the caller is notified
			// last with an empty message and the result.
			GifctlAndDisTimerStop();
			DialogResult = true;
			this.Close();
			OnSuccessed("", PaySuccessfulResultInfoTmp);

		}

		/// <summary>
		/// 查询微生活优惠券是否已核销
		/// </summary>
		private void GetWriteOffInfo()
		{

			// Resets the request to a status query. The reply replaces model, and status 1,
			// meaning redeemed, completes through GetSUCCESS. For dish coupons that path relies on
			// the dishesinfo list that WriteOffCommit filled.
			useCouponCodeClass.is_verification = false;
			model = weiShengHuoCouponService.UseCouponCode(useCouponCodeClass, false);
			if (model != null && model.list != null && model.list.res != null && model.list.res.coupon_status == 1)// 优惠券是否可用 1=已核销 2=未领取 3=未使用
			{
				GetSUCCESS();
			}

        }
		
		#endregion
		/// <summary>
		/// 计时
		/// </summary>
		public void Fun(int second)
		{
			// Fun replaces the timer field; Window_Loaded starts the new instance afterwards, and
			// GifctlAndDisTimerStop stops that instance.
			disTimer = new DispatcherTimer();
			// The timer ticks once per second and runs each tick on the UI thread, because it is a
			// DispatcherTimer.
			disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += new EventHandler(DisTimer_Tick);
            countSecond = second;
        }

        /// <summary>
        /// Starting from Fun(20), the first tick shows 20 and leaves 19. Polling happens whenever
        /// the remaining count is a multiple of 3: at 18, 15, and so on down to 0. The tick that
        /// finds 0 stops the timer and shows the failure panel, then still polls once more.
        /// </summary>
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            if (countSecond == 0)
            {
                this.Dispatcher.Invoke(new Action(() =>    //匿名委托对象
                {
                    GifctlAndDisTimerStop();
                    LblJsq.Content = "";
                    SpWait.Visibility = Visibility.Hidden;
                    SpFaile.Visibility = Visibility.Visible;
                }));
            }
            else if (LblJsq.Dispatcher.CheckAccess())
            {
                // The UI-thread branch shows the current value and then decrements it, so the
                // label lags the stored count by one.
                LblJsq.Content = countSecond;
                countSecond--;
            }
            else
            {
                LblJsq.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LblJsq.Content = countSecond;
                    countSecond--;
                }));
            }
			// Polling stops once the last response already shows status 1.
			if (model == null || model.list == null || model.list.res == null || model.list.res.coupon_status != 1)
			{
				if (countSecond%3==0)
				{
					GetWriteOffInfo();
				}
			}
		}
		
		/// <summary>
		/// Stops the timer instance currently held in disTimer, which Fun may have replaced.
		/// </summary>
		private void GifctlAndDisTimerStop()
		{
			gifctl.StopAnimate();
			disTimer.Stop();
		}
		/// <summary>
		/// Cancels the redemption. It reports an empty message and an empty result, and ignores any
		/// exception. A null event argument is tolerated.
		/// </summary>
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			if(e != null)
			{
				e.Handled = true;
			}
			try
			{
				GifctlAndDisTimerStop();
				DialogResult = false;
				this.Close();
				OnSuccessed("", new PaySuccessfulResultInfo());
			}
			catch (Exception)
			{
				
			}
			
		}
		
		/// <summary>
		/// 按使用的菜品券重新获取订单菜单信息
		/// </summary>
		private void RefreshMenu(string TableNoTmp, ActivityInfo activity,List<PelvaVia.Catering.Models.Requests.couponsusedClass> cpqno,int memberpricetype,out List<getMenuByTableModel> olist)
		{
			olist = null;
			activitys = activity;

			string ErrMsg;
			string returnStr="";
			List<getMenuByTableModel> orders = new List<getMenuByTableModel>();
			//非快餐不是快速点单状态
			if (TableNoTmp != FastFoodClass.KCtableNo)
			{
				// The request includes the member's balance, price type and grade, plus the first
				// card's expand-coupon data. expandid takes the first of the card's coupon ids.
				orders = Api.GetMenuByTable( new AlreadyOrderRequestClass() {
					reservebalance = mcsp.FirstCardUserBalance,
					//餐桌号
					tableno = TableNoTmp,
					//活动ID
					dsid = activitys.activityId,
					dsName = activity.activityName,
					dstype = activitys.activityType,
					type = 1,
					epno = Public.LoginNo ,
					couponsused = cpqno,	//菜品券集合	
					memberpricetype = memberpricetype,
					membergrade = (mcsp.BillInfo.membertypeid).ToString(),
					//参加活动优惠劵
					expanddiscount = FirstCardCouponExp != null? FirstCardCouponExp.ExpandDiscount : 0,
					expanddishs = FirstCardCouponExp != null? FirstCardCouponExp.ExpandDishes : null,
					expandid = FirstCardCouponExp != null ? FirstCardCouponExp.CouponIds[0] : null,
					expandtempletid = FirstCardCouponExp != null ? FirstCardCouponExp.TemplateId : null,
					expandscope  = FirstCardCouponExp != null ? FirstCardCouponExp.expandscope : 0,
				}
				, out ErrMsg, out returnStr,true);
			}
			else
			{
				//检查快速点单的检查出纳预览信息
				checkOutPreviewClass StaticcheckOutPreviewClsTmp = dishesApiClass.StaticcheckOutPreviewCls;
				// This branch mutates the shared static preview object in dishesApiClass, so the
				// coupons, activity and member data written here stay on it after the call.
				StaticcheckOutPreviewClsTmp.couponsused = cpqno;
				StaticcheckOutPreviewClsTmp.memberpricetype = memberpricetype;
				StaticcheckOutPreviewClsTmp.reservebalance = mcsp.FirstCardUserBalance;
				StaticcheckOutPreviewClsTmp.checkoutreq.couponsused = cpqno;
				StaticcheckOutPreviewClsTmp.checkoutreq.dsid = activity.activityId;
				StaticcheckOutPreviewClsTmp.checkoutreq.dstype = activity.activityType;
				StaticcheckOutPreviewClsTmp.checkoutreq.reservebalance = StaticcheckOutPreviewClsTmp.reservebalance;
				StaticcheckOutPreviewClsTmp.dstype = StaticcheckOutPreviewClsTmp.checkoutreq.dstype;
				StaticcheckOutPreviewClsTmp.dsid = StaticcheckOutPreviewClsTmp.checkoutreq.dsid;
				
				try
				{
					// If membertypeid does not parse as an int, both membertypeid and membergrade
					// keep their earlier values. The checkout request then copies that earlier
					// grade.
					StaticcheckOutPreviewClsTmp.membertypeid = int.Parse((mcsp.BillInfo.membertypeid).ToString());
					StaticcheckOutPreviewClsTmp.membergrade = (mcsp.BillInfo.membertypeid).ToString();
				}
				catch (Exception)
				{
					
				}
				
				StaticcheckOutPreviewClsTmp.checkoutreq.membergrade = StaticcheckOutPreviewClsTmp.membergrade;
				//支持点单修改“自动赠送”菜品“允许折扣”  自动优惠于赠送
				StaticcheckOutPreviewClsTmp.checkoutreq.automatchdiscount = 0;
				List<getGqlist> getGqlistOutPreviewApi;
				List<getMenuByTableModel> getMenuByTableModelOutPreview;
				// The preview result is used only when the call succeeds, returns "0" and gives a
				// non-null list; otherwise orders stays empty.
				if(KCFunctionApiClass.ApicheckOutPreview(StaticcheckOutPreviewClsTmp,
				                                          out ErrMsg, out returnStr,out getMenuByTableModelOutPreview,out getGqlistOutPreviewApi,true)
				   && returnStr == "0"
				   && getMenuByTableModelOutPreview != null)
				{
					orders = getMenuByTableModelOutPreview;
				}
			}
			
			if(returnStr == "0" && orders != null && orders.Count > 0)
			{
				olist = orders;
			}
			else
			{
				olist = new List<getMenuByTableModel>();
			}
		}

		/// <summary>
		/// Stops the timer and the animation, and clears the visual tree on unload. Failures are
		/// ignored.
		/// </summary>
		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			try
			{
				GifctlAndDisTimerStop();
				rootGrid.Children.Clear();
			}
			catch (Exception)
			{
				//退出时清除内存，无需提示
			}
		}

		/// <summary>
		/// The bill amounts are loaded first because WriteOffCommit reads them. The commit is
		/// queued on a pool thread, and this handler, already on the UI thread, then sets up the
		/// wait panel and starts the timer. The queued WriteOffCommit reaches the UI thread only
		/// after this handler returns.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				//每次代金券核销当前订单优惠券是以前的信息
				BillInfoSetexpandsaleAndchangeamount(mcsp.BillInfo);
				//防止界面卡顿
				WriteOffCommitHandler doWriteOffCommit = new WriteOffCommitHandler(DoWriteOffCommit);
				// The delegate is passed as its own async state so that EndWriteOffCommit can call
				// EndInvoke on it.
				doWriteOffCommit.BeginInvoke(new AsyncCallback(EndWriteOffCommit), doWriteOffCommit);
				//刷新界面
				this.Dispatcher.Invoke(new Action(() =>    //匿名委托对象
				{
					SpWait.Visibility = Visibility.Visible;
					spgifMsg.Visibility = Visibility.Visible;
					gifctl.AnimatedGIFControlLoaded((int)AnimationWay.Godown);
					gifctl.StartAnimate();
					//开始计时
					Fun(20);
					//开启计时器
					disTimer.Start();
				}));
			}
			catch (Exception)
			{
				
			}
		}
		/// <summary>
		/// 检查互斥优惠打开窗口
		/// </summary>
		/// <returns></returns>
		private bool MemberCardPayCheckMutualpmidWindowOpenVoid(int pmidTmp)
		{
			List<payment> pmsp = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == pmidTmp).ToList();
			if (pmsp.Count > 0)
			{
				
				string msgTmp;
				bool isMutualpmid;
				double dishPrice = 0; string programid = ""; string ysfjePlusMarketingAmount;string returnMsg;
				msgTmp = Api.CheckDishesMutual(pmsp[0], Source.benefitLists,
				                               out dishPrice, out programid,
				                               out ysfjePlusMarketingAmount, out returnMsg);
				isMutualpmid = Api.CheckMutualpmid(pmsp[0], activitys.mutualpmid);
				// On the fast-food table the dish conflict result is dropped, so only the activity
				// conflict can trigger the prompt.
				if (mcsp.TableNo == FastFoodClass.KCtableNo)
				{
					msgTmp = null;
					dishPrice = 0;
					programid = "";
				}
				//菜品有优惠、支付方式有优惠
				if (!string.IsNullOrEmpty(msgTmp) | isMutualpmid)
				{
					// The prompt amount adds the conflicting dish price and, when the payment
					// method conflicts, the bill's discount amount. A dish price of 12 with a
					// discount of 8 shows 20.
					double payMoney = 0;
					if (!string.IsNullOrEmpty(msgTmp))
					{
						//菜品互斥金额
						payMoney = dishPrice;
					}
					if (isMutualpmid)
					{
						//折扣金额
						payMoney += mcsp.BillInfo.discountamount;
					}
					//打开窗口提示是否继续活动操作
					if(OpenMemberCardPayCheckMutualpmidWindow(isMutualpmid ? mcsp.BillInfo.discountname : "" ,pmsp[0].pmname, payMoney, mcsp.BillInfo.totalconsume.ToString("f2")
					                                          , dishesPlan: msgTmp))
                    {
						// The four bill fields are saved so they can be restored if billPreVoid
						// fails. A restore returns false and leaves the window open.
						var oldDiscountid = mcsp.BillInfo.discountid;
						var oldDstype = mcsp.BillInfo.dstype;
						var oldDiscountreason = mcsp.BillInfo.discountreason;
						var oldProgramid = mcsp.BillInfo.programid;
						if (isMutualpmid)
						{
							//取消互斥的折扣
							mcsp.BillInfo.discountid = -1;
							mcsp.BillInfo.dstype = 0;
							mcsp.BillInfo.discountreason = "";
						}
						// programid is overwritten on every confirmation, not only on payment
						// conflicts. On the fast-food table it becomes empty.
						mcsp.BillInfo.programid = programid;
						//上传BILL单使用过的活动信息
						if(mcsp.TableNo != FastFoodClass.KCtableNo )
						{
							if(Api.billPreVoid(mcsp.BillInfo))
							{
								if (isMutualpmid)
								{
									NewActivitys();
								}
							}
							else
							{
								mcsp.BillInfo.discountid = oldDiscountid;
								mcsp.BillInfo.dstype = oldDstype;
								mcsp.BillInfo.discountreason = oldDiscountreason;
								mcsp.BillInfo.programid = oldProgramid;
								return false;
							}
						}
						else
						{
							// On the fast-food table, confirming always replaces the activity,
							// even when only a dish conflict triggered the prompt.
							NewActivitys();
						}
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			
			return true;
			
		}
		/// <summary>
		/// 创建一个新的活动
		/// </summary>
		private void NewActivitys()
		{
			activitys = new ActivityInfo();
			activitys.activityId = -1;
			activitys.mutualpmid = "";
		}
		/// <summary>
		/// 写日志
		/// </summary>
		/// <param name="content"></param>
		private static void WriteLog(string content)
		{
			// Every entry goes to the log under this window's name.
			Api.WriteLog("CouponWriteOffWindow", content);
		}
		
		/// <summary>
		/// 检查菜品券菜品是否参与了折扣或其他优惠，参与则弹窗确认是否继续
		/// </summary>
		/// <param name="DishesInfoTmp">检查的菜品</param>
		/// <returns></returns>
		private bool MemberCardPayCheckCouponsAndDiscountsWindowOpenVoid(DishesInfo DishesInfoTmp)
		{
			try
			{
				string msgTmp="";
				if (DishesInfoTmp != null)
				{
					if (DishesInfoTmp.getMenuByTableMenuItemOriginal != null)
					{
						if (DishesInfoTmp.getMenuByTableMenuItemOriginal.dandiscountflag != 0
						    || DishesInfoTmp.getMenuByTableMenuItemOriginal.discount != 100
						    || DishesInfoTmp.getMenuByTableMenuItemOriginal.buyagainflag != 0						    
						    //参与其他优惠
						    ||DishesInfoTmp.getMenuByTableMenuItemOriginal.specialOffer != 0
						    ||(DishesInfoTmp.getMenuByTableMenuItemOriginal.price == DishesInfoTmp.getMenuByTableMenuItemOriginal.memberprice 
						       && DishesInfoTmp.getMenuByTableMenuItemOriginal.pricea != DishesInfoTmp.getMenuByTableMenuItemOriginal.memberprice)
						    || DishesInfoTmp.getMenuByTableMenuItemOriginal.fullcutflag != 0)
						{
							msgTmp = Application.Current.TryFindResource("str_PreferentialActivities").ToString();
						}
						
						//菜品参与了其他优惠，弹窗确认是否继续
						if (!string.IsNullOrEmpty(msgTmp)
						    && !OpenMemberCardPayCheckMutualpmidWindow(msgTmp,"",0,"0",(int)PelvaVia.Catering.Models.Returns.getMenuByTable_ExceptionFlag.CheckPreferentialType))
						{
							return false;
						}
					}
				}
				//允许继续操作
				return true;
			}
			catch (Exception e)
			{
                WriteLog("MemberCardPayCheckMutualpmidWindowOpenVoid出错" + e.Message +""+ e.Source + e.StackTrace);
				//允许继续操作
				return true;
			}
		}
		/// <summary>
		/// Shows the confirmation window modally, owned by this window. Only a true dialog result
		/// returns true. A null result makes Value throw, and the catch logs it and returns false.
		/// </summary>
		private bool OpenMemberCardPayCheckMutualpmidWindow(string MarketingName, string payMentName, double MarketingAmount, string owePrice
		                                                   , int ContentType = 0,string dishesPlan="")
		{
			try
			{
				MemberCardPayCheckMutualpmidWindow cm = new MemberCardPayCheckMutualpmidWindow( MarketingName, payMentName,  MarketingAmount,  owePrice
		                                                   , ContentType, dishesPlan);
				//显示互斥优惠提示窗口，确定则继续；取消返回
				cm.Owner = this;
				cm.ShowInTaskbar = false;
				bool? bl = cm.ShowDialog();
				if (bl.Value)
				{
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				WriteLog("OpenMemberCardPayCheckMutualpmidWindow出错"+ e.Message + "" + e.Source + e.StackTrace);
				return false;
			}
		}

	}
}
