/*
 * Runs the settle-accounts window for one table, covering its setup and several of its action
 * handlers. The constructor places the window at the top-left at full screen width and records the
 * table, member and coupon inputs. It wires mouse and touch handlers, builds a keyboard-focus
 * border once the payment methods load, starts a two-second timer, and after the first render
 * closes the deposit query window. The handlers apply a manual wipe-zero amount and refresh the
 * bill, print a pre-settlement bill, recharge a member card and re-read the member, or reopen dish
 * ordering for the same table. The ordering flow closes this window.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Operate;
using PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.Setting;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.member;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Deposit;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.PreCheckOut;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
	public partial class SettleAccountsMain : Window, PelvaVia.Catering.Plugger.IPluginHost
	{
		private bool NOT_VALID_SSJE0;
		private bool IS_SETTLE_ING;
		private bool IsSettled;
		private bool IsMemberPayDealCommitSuccess;
		private PaySuccessfulResultInfo IsWithMemberNotPayPaySuccessfulResultInfo;
		private string MDLY;
		private double alipayprice;
		private double couponsprice;
		private double membercouponsprice;
		private double memberintegralprice;
		private double papercouponsprice;
		public getMenuByTableModel SAM_MenuModel;
		private double PayAmount;
		private List<CheckOutMemberListItem> checkOutBizContentMemberList;
		/// <summary>
		/// Comes from the constructor's memberno argument, so it is null when the four-argument
		/// constructor is used.
		/// </summary>
		private string PreBillCardNumber;
		/// <summary>
		/// Stays null unless the coupon info passed to the constructor carries at least one coupon
		/// id.
		/// </summary>
		private CouponExpandInfo FirstCardCouponExp;
		private bool IsUsedCredit;
		private MemberCardPaySettleAccountsBizContent MemberCardPaySettleAccountsBizContent;
		private string BizID;
		private AuthorizationRequestsClass AuthorizationRequestsCls;
		private AuthorizationRequestsClass AuthorizationReturnsCls;
		public delegate void StatementLoadedCallback();
		/// <summary>
		/// Static, so every instance shares it; each constructor points it at its own handler, and
		/// the most recently constructed window receives the callback.
		/// </summary>
		public static StatementLoadedCallback OnStatementLoadedCallback;
		private int OpenIDCheckInt;
		private bool checkResult;
		private const int PMID_ALIPAY = 1;
		private const int PMID_WEIXIN = 2;
		private bool EXISTS_XINJIN;
		public string TableNo;
		public string TableName;
		public int MemberNum;
		private int retryCount;
		private Window ParentWindow;
		private MenuItem menuItemVip;
		private MenuItem menuItemHelp;
		private readonly DispatcherTimer timerForCarryovers;
		private bool PaySuccessfulResultIsCancel;
		private int focusPayIndex;
		private bool isPayFocused;
		private Border focusedPayBorder;
		private Grid paymethodRootGrid;
		private bool isMorePayFocused;
		private Grid morePaymethodGrid;
		private Border focusedMorePayBorder;
		private int focusMorePayIndex;
		private int morePayListCount;
		private int payListCount;
		private int isOpentDeposit;
		private int depositType;
		private double depositMoney;
		private double deposit_amount;
		/// <summary>
		/// Set in the constructor to 1 when CheckOutUsing(3, ...) succeeds and 0 otherwise.
		/// </summary>
		public int isUseTable;
		private int nextToPayGridFlag;
		private ActivityInfo oldActivityInfo;
		private bool isCollectDeposited;
		private bool isEditMemberInfo;
		private int isStoreCard;
		private PaymentControl paymentControl;
		private int clickPaymentTypeId;
		private int clickPaymentParentTypeId;
		private bool isJieZhangClick;
		private int isDanDuHeXiaoQuan;
		private int isDanDuHeXiaoQuanZiDongJianZhang;
		private payment currentPayment;
		private bool payOk;
		private string BillTime;
		private int paymentCellIndex;
		private Grid paymentControlGrid;
		private Border paymentControlBorder;
		private TextBox currentTxt;
		private double dFuKuanJE;
		private double dCouponJe;
		private double UsedAlipayprice;
		private double UsedMembercouponsprice;
		private double UsedMemberintegralprice;
		private double UsedMembercouponsOriginalprice;
		private double UsedPapercouponsprice;
		private double UsedCouponsprice;
		private double UsedTiktokcouponsprice;
		private double dCash;
		private double dShiShouJE;
		private double dShangQianJE;
		private double dZhaoLing;
		private double dMONEY;
		private double dChaoE;
		private double dNoConsume;
		private List<GoodInfo> Goods;
		private int IsWeiXinGain;
		private int isNeedDeposit;

		private List<couponsusedClass> UsedCqpList = new List<couponsusedClass>();
		private string Remarks = "";
		private ActivityInfo activity = new ActivityInfo();
		private ActivityInfo OldActivity = new ActivityInfo();
		private bool IsAutoShowMemberPayWindow = true;
		public string OPEN_TABLE_CNO = "";
		/// <summary>
		/// Holds a card number only while MemberButton_Click re-reads a member after a recharge,
		/// and is reset to an empty string afterwards.
		/// </summary>
		private string PrechargeCard_No = "";
		private string OpenID_PayCode = "";
		private bool IsCanBack = true;
		private List<payment> paylist = new List<payment>();
		public string memberTypeidTmp = "";
		private readonly TradeService tradeService = new TradeService();
		private readonly MeiTuanZhiHeService meiTuanZhiHeService = new MeiTuanZhiHeService();
		private List<payment> listPay = new List<payment>();
		private bool _isCheckCoupon = true;
		private bool isOpenDelCouponReminder = true;
		/// <summary>
		/// Passed as the reason argument to HandleChangeAmount when a wipe-zero amount is saved.
		/// </summary>
		private string smallchangereason = "";
		private int mobilePayBackState = -9527;
		private int MemberPayValidResult = -2;

		/// <summary>
		/// Delegates to the full constructor with a null member number.
		/// </summary>
		public SettleAccountsMain(string tableno, string membertypeidTmp, PelvaVia.Catering.Models.Member.CouponExpandInfo CouponExpandInfoTmp, Window from)
			: this(tableno, membertypeidTmp, CouponExpandInfoTmp, from, null)
		{
		}

		public SettleAccountsMain(string tableno, string membertypeidTmp, CouponExpandInfo CouponExpandInfoTmp, Window from, string memberno)
		{
			InitializeComponent();
			ResizeMode = ResizeMode.NoResize;

			// Pins the window to the top-left corner and stretches it across the primary screen's
			// width. Height is left to the XAML.
			Top = 0;
			Left = 0;
			Width = SystemParameters.PrimaryScreenWidth;

			TableNo = tableno;
			isUseTable = 0;

			string errorMsg = "";
			// The error text from CheckOutUsing is discarded; only the success flag decides
			// isUseTable.
			if (this.CheckOutUsing(3, out errorMsg) == false)
			{
				isUseTable = 0;
			}
			else
			{
				isUseTable = 1;
			}

			//根据配置决定是否隐藏拼音横条
			if (!Public.isFullKeyboard)
			{
				txtPaymethodPinyin.Visibility = Visibility.Hidden;
			}

			txtReceipts.IsEnabled = false;

			//添加会员分店使用
			memberTypeidTmp = membertypeidTmp;

			// CouponExpandInfoTmp and its CouponIds are dereferenced directly, so callers must
			// pass a non-null object with a non-null list.
			if (CouponExpandInfoTmp.CouponIds.Count > 0)
			{
				FirstCardCouponExp = CouponExpandInfoTmp;
			}

			PreBillCardNumber = memberno;

			payMethod1.PaymentClick += new UserControls.DinnerPayMethod.CellClickHandler(PayMethod1_CellClick);
			payMethod1.PaymentTypeClick += new UserControls.DinnerPayMethod.CellClickHandler(PayMethod1_PaymentTypeClick);

			Loaded += SettleAccountsMain_Loaded;
			SizeChanged += SettleAccountsMain_SizeChanged;
			MemberButton.Click += MemberButton_Click;
			// Each action control routes both its mouse and touch events to one handler taking
			// RoutedEventArgs, so both inputs follow the same path.
			MemberButton.TouchDown += MemberButton_Click;
			lblRemark.MouseLeftButtonDown += LblRemark_MouseDown;
			lblRemark.TouchDown += LblRemark_MouseDown;
			lblAddDishes.MouseLeftButtonDown += LblAddDishes_MouseDown;
			lblAddDishes.TouchDown += LblAddDishes_MouseDown;
			lblPresettlement.MouseLeftButtonDown += LblPresettlement_MouseDown;
			lblPresettlement.TouchDown += LblPresettlement_MouseDown;
			lblTip.MouseLeftButtonDown += lblTip_MouseDown;
			lblTip.TouchDown += lblTip_MouseDown;
			lblCharge.MouseLeftButtonDown += LblCharge_MouseUp;
			lblCharge.TouchDown += LblCharge_MouseUp;
			lblYjd.MouseLeftButtonDown += LblYjd_MouseLeftButtonDown;
			lblYjd.TouchDown += LblYjd_MouseLeftButtonDown;

			sdml.MouseLeftButtonDown += sdml_MouseLeftButtonDown;
			sdml.TouchDown += sdml_MouseLeftButtonDown;
			Closed += SettleAccountsMain_Closed;

			// Runs once the payment control has loaded its methods. The orange one-pixel border is
			// created on the window's dispatcher, placed above siblings with z-index 100 inside
			// the control's "grid1", and hidden until keyboard navigation shows it.
			payMethod1.onLoadedPayment = delegate ()
			{
				Dispatcher.Invoke(() =>
				{
					focusedPayBorder = new Border();
					focusedPayBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff6600"));
					focusedPayBorder.BorderThickness = new Thickness(1);
					Panel.SetZIndex(focusedPayBorder, 100);
					paymethodRootGrid = payMethod1.FindName("grid1") as Grid;

					paymethodRootGrid.Children.Add(focusedPayBorder);
					focusedPayBorder.Visibility = Visibility.Hidden;
				});

				paylist = payMethod1.paylist;
				// Worked example: with 10 pay methods, morePayListCount is 10 - 7 = 3 and
				// payListCount starts at 8. With 5 methods, both are 5. The paymentList count is
				// then added, capped at 8.
				morePayListCount = paylist.Count() > 8 ? paylist.Count() - 7 : paylist.Count();
                var payment_count = payMethod1.paymentList.Count;
                payListCount = paylist.Count() > 8 ? 8 : paylist.Count();
                payListCount = payListCount + (payment_count > 8 ? 8 : payment_count);
            };
			ParentWindow = from;
			// Registers this instance as the shared statement-loaded callback.
			OnStatementLoadedCallback = new StatementLoadedCallback(SettleAccountsMain_OnStatementLoadedCallback);


			txtReceipts.TextChanged += new TextChangedEventHandler(txtReceipts_TextChanged);
			txtPaymethodPinyin.GotFocus += new RoutedEventHandler(TxtReceipts_GotFocus);
			txtPaymethodPinyin.LostFocus += new RoutedEventHandler(TxtReceipts_LostFocus);
			txtPaymethodPinyin.PreviewMouseDown += new MouseButtonEventHandler(TxtReceipts_PreviewMouseDown);
			txtPaymethodPinyin.TextChanged += TxtPaymethodPinyin_TextChanged;
			this.PreviewKeyDown += SettleAccountsMain_PreviewKeyDown;
			windowTitleControl1.logo1.Visibility = Visibility.Visible;

			timerForCarryovers = new DispatcherTimer();
			// The timer ticks every two seconds for the window's lifetime, starting immediately.
			timerForCarryovers.Interval = new TimeSpan(0, 0, 2);
			timerForCarryovers.Tick += TimerForCarryovers_Tick;
			timerForCarryovers.Start();
			this.Activated += SettleAccountsMain_Activated;

			// After the first render, the deposit query window is shut. Exceptional printer
			// handling runs on a background task so the UI thread is not held.
			ContentRendered += (s, e) =>
			{
				Global.ShutdownWindow(typeof(PelvaVia.Catering.UIs.WpfPos.Deposit.DepositQueryWindow));
				Task.Factory.StartNew(() =>
				{
					Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
				});
			};

			lb_ml.Content = Application.Current.FindResource("m_202201171607").ToString() + ": ";
		}




		/// <summary>
		/// The event args can be null when this is called from code, so Handled is only set when
		/// they exist.
		/// </summary>
		private void sdml_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			try
			{
				if (e != null)
				{
					e.Handled = true;
				}

				MoneyWindow f = new MoneyWindow(-1, Application.Current.FindResource("m_202201171607").ToString(), Application.Current.FindResource("m_202201171607").ToString() + "：", 0, 0, 0, 0, 0);
				f.Owner = this;
				if (f.ShowDialog().Value)
				{
					// The amount must be positive and no more than the receivable label's value.
					// For example, with a receivable of 88.50, 0.50 is accepted, while 0 or 90
					// shows the error reminder.
					if (f.Money <= 0 || f.Money > double.Parse(lbReceivable.Content.ToString()))
					{
						new SimpleReminder(Application.Current.FindResource("m_202201200915").ToString(), 2).ShowDialog();
					}
					else
					{
						// On success, the label shows the refreshed model's handlechangeamount to
						// two decimals, and the manual wipe-zero button is hidden.
						if (SaveMoLing(f.Money) > 0)
						{
							lb_ml.Content = Application.Current.FindResource("m_202201171607") + ": " + SAM_MenuModel.handlechangeamount.ToString("f2");
							sp_ml.Visibility = Visibility.Visible;
							sdml.Visibility = Visibility.Hidden;
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.WriteLog(string.Format("手动抹零错误:{0}{1}", ex.Message, ex.StackTrace));
			}


		}


		/// <summary>
		/// Returns 1 when the server accepts the change amount and the bill is refreshed, otherwise
		/// 0. A zero amount skips both checks. Any other amount must pass ValidWipeZero and then
		/// WipeZeroReason, in that order, because of short-circuit evaluation.
		/// </summary>
		private int SaveMoLing(double money)
		{
			if (money == 0 || (this.ValidWipeZero(money) && this.WipeZeroReason()))
			{
				OperateService OperateService = new OperateService();
				ApiModel result = OperateService.HandleChangeAmount(SAM_MenuModel.billid, money, smallchangereason, true);

				if (result != null && result.code == "0")
				{
					// Reloads SAM_MenuModel with the current activity so that handlechangeamount
					// and the totals reflect the server's result.
					this.RefreshSAM_MenuModel(activity);

					return 1;
				}
				else
				{
					// When the call returned nothing, the reminder is built with a null message.
					new SimpleReminder(result?.msg, 2).ShowDialog();
					return 0;
				}
			}

			return 0;
		}

		private void LblYjd_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			try
			{
				if (e != null)
				{
					e.Handled = true;
				}

				// Its result is ignored; any success or failure message comes from PreCheckOut.
				this.QuickPrint(SAM_MenuModel);
			}
			catch (Exception ex)
			{
				this.WriteLog("打印预结单错误：" + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// <para>预结:</para>
		/// <para>1. 连接预结云盒: 由本地服务器先处理,此处判断[服务打印机配置](打印预结单节点) 和 [本地打印配置](打印预结单)如何设置.如果均未设置,则由本地打印</para>
		/// <para>2. 本地打印: 由本地打印预结单</para>
		/// </summary>
		private bool PreCheckOut(PelvaVia.Catering.Models.Requests.billRequestClass requestModel)
		{
			// Sends the pre-settlement request. Code "0" shows a print-success reminder and
			// returns true. Code "4021" shows a timeout dialog. Confirming resends the same
			// request, while declining sets printmeituanallinpaycode to 1 and resends. Any other
			// reply, or none, returns false.
			TableService tableService = new TableService();
			PelvaVia.Catering.Models.Common.ApiModel apiModel = tableService.PrePayment(requestModel, true);

			if (apiModel != null && apiModel.code == "0")
			{
				new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Printsuccessfully").ToString(), 2).ShowDialog();
				return true;
			}
			else if (apiModel != null && apiModel.code == "4021")
			{
				MeiTuanZhiHeYiTiChaoShi dialog = new MeiTuanZhiHeYiTiChaoShi
				{
					Owner = this
				};
				if (dialog.ShowDialog().Value == true)
				{
					// The recursion has no limit; it repeats for as long as the server keeps
					// answering 4021.
					return PreCheckOut(requestModel);
				}
				else
				{
					requestModel.printmeituanallinpaycode = 1;
					return PreCheckOut(requestModel);
				}
			}
			else
			{
				return false;
			}
		}

		bool FanjieRefundlastOneBool = true;
		string msgStrsTmp = "";
		int voucherCount = 1;

		private double tiktokcouponsprice = -1;
		private double enableCouponPrice = -1;
		public double youhuiMoney = -1;

		private double couponspriceYouhuiMoney = -1;
		private double membercouponspriceYouhuiMoney = -1;
		private double memberintegralpriceYouhuiMoney = -1;
		private double tiktokcouponspriceYouhuiMoney = -1;

		/// <summary>
		/// Builds a billRequestClass from the given menu model and the coupons used, then hands it
		/// to PreCheckOut. It returns false when the language prompt is cancelled or anything
		/// throws.
		/// </summary>
		private bool QuickPrint(getMenuByTableModel TableAlreadyOrderReturnCls)
		{
			try
			{
				billRequestClass requestModel = new billRequestClass();

				requestModel.couponsused = UsedCqpList;
				requestModel.computerip = Public.LocalIpV4HostIP;
				requestModel.epno = Public.LoginNo;
				requestModel.tableno = TableAlreadyOrderReturnCls.tableno;
				// A null or empty discount reason is sent as an empty string.
				if (!String.IsNullOrEmpty(TableAlreadyOrderReturnCls.discountreason))
				{
					requestModel.discountreason = TableAlreadyOrderReturnCls.discountreason;
				}
				else
				{
					requestModel.discountreason = "";
				}

				requestModel.dsid = TableAlreadyOrderReturnCls.discountid;
				requestModel.dstype = TableAlreadyOrderReturnCls.dstype;

				requestModel.expandid = "history";
				// Member fields are copied only when the bill has a member number. Otherwise they
				// are blanked and membertypeid is set to 0.
				if (TableAlreadyOrderReturnCls.memberno != null && TableAlreadyOrderReturnCls.memberno != "")
				{
					requestModel.membergrade = TableAlreadyOrderReturnCls.membertype;
					requestModel.membername = TableAlreadyOrderReturnCls.membername;
					requestModel.memberno = TableAlreadyOrderReturnCls.memberno;
					requestModel.memberphone = TableAlreadyOrderReturnCls.memberphone;
					requestModel.membertypeid = TableAlreadyOrderReturnCls.membertypeid;
				}
				else
				{
					requestModel.membergrade = "";
					requestModel.membername = "";
					requestModel.memberno = "";
					requestModel.membertypeid = 0;
				}

				// Print type 2 asks for a language first. Cancelling the dialog aborts printing.
				if (Public.preprinttype == 2)
				{
					int languageID = 0;
					LanguageChoice languageChoice = new LanguageChoice(Public.preprintlanguage)
					{
						Owner = this,
						Background = { Opacity = 0.7 },
						ShowInTaskbar = false
					};

					// The dialog reports the chosen id through this callback before ShowDialog
					// returns, so languageID is set by the time the result is checked.
					languageChoice.OnSuccessed += (languageid) =>
					{
						languageID = languageid;
					};
					if (languageChoice.ShowDialog().Value)
					{
						requestModel.printlanguageid = languageID;
					}
					else
					{
						return false;
					}
				}

				#region 优惠信息
				requestModel.discountInfos = TableAlreadyOrderReturnCls.discountInfos;
				#endregion
				// The head count defaults to the bill's member count. It is replaced by the buffet
				// bill's nopaynum when the first buffet bill for the table has status 2.
				int member = TableAlreadyOrderReturnCls.member;
				TableOperationRequestsClass tableOperation = new PelvaVia.Catering.Models.Requests.TableOperationRequestsClass()
				{
					tableno = TableAlreadyOrderReturnCls.tableno
				};
				ApiModel<buffettablebillqueryClass> buffettablebillList = new BuffetService().TablebillQuery(tableOperation, true);
				if (buffettablebillList != null
					&& buffettablebillList.code == "0"
					&& buffettablebillList.list != null
					&& buffettablebillList.list.Count > 0
					&& buffettablebillList.list[0].status == 2)
				{
					member = buffettablebillList.list[0].nopaynum;
				}

				requestModel.collect_deposit = TableAlreadyOrderReturnCls.collect_deposit;
				requestModel.deposittype = TableAlreadyOrderReturnCls.deposittype;
				requestModel.depositmoney = TableAlreadyOrderReturnCls.depositmoney;
				// When paylines is positive, no deposit is added. Deposit type 0 charges
				// depositmoney once. Any other type charges per person, so 4 people at 20 gives
				// 80.
				if (TableAlreadyOrderReturnCls.paylines > 0)
				{
					requestModel.deposit_amount = 0;
				}
				else
				{
					if (TableAlreadyOrderReturnCls.deposittype == 0)
					{
						requestModel.deposit_amount = TableAlreadyOrderReturnCls.depositmoney;
					}
					else
					{
						requestModel.deposit_amount = (member) * TableAlreadyOrderReturnCls.depositmoney;
					}
				}

				return PreCheckOut(requestModel);
			}
			catch (Exception ex)
			{
				this.WriteLog("rbquickPrint出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);

				return false;
			}
		}

		#region 充值
		private List<string> listMemCard = new List<string>();

		/// <summary>
		/// Requires the MemberRecharge privilege, or an authorization granted for this table, plus
		/// a successful HandleMember check before any recharge window opens.
		/// </summary>
		private void LblCharge_MouseUp(object sender, RoutedEventArgs e)
		{
			try
			{
				if (e != null)
				{
					e.Handled = true;
				}


				if (APICommons.ValidatePrivilege("MemberRecharge") == false && !this.Authorizations(TableNo, "", "MemberRecharge"))
				{
					return;
				}

				//获取是否会员
				if (!HandleMember())
				{
					return;
				}

				List<string> memberCardNos = new List<string>();
				// Collects the card numbers of member-card payments already shown among the
				// payment panels.
				foreach (var child in this.payMethodWrap.Children)
				{
					if (child is MemberCardPayResultPanel)
					{
						var memberCardPayResultPanel = child as MemberCardPayResultPanel;
						memberCardNos.Add(memberCardPayResultPanel.PaySuccessfulResultInfo.CardNumber);
					}
				}
				// With exactly one card paid, the recharge window opens on that card. With none or
				// several, it opens blank.
				if (memberCardNos.Count == 1)
				{
					PrechargeCard_No = memberCardNos[0];
					MemberOperWindow memberOperWindow = new MemberOperWindow(memberCardNos[0]);
					memberOperWindow.Owner = this;
					memberOperWindow.ShowInTaskbar = false;
					if (memberOperWindow.ShowDialog().Value == true)
					{
						Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Memberbalanceinformationhaschangedpleasereswipe").ToString()).show();
						// After a recharge, the card's payment panel is removed and the member is
						// read again. PrechargeCard_No is still set to that card at this point, so
						// the refreshed balance is used.
						RemoveMember(memberOperWindow.cardNumber);
						MemberButton_Click(null, null);
						PrechargeCard_No = "";
						if (HasMemberCardPayMethod())
						{
							lblChargeVisible();
						}
						else
						{
							lblChargeCollapsed();
						}
					}
				}
				else
				{
					PrechargeCard_No = "";
					MemberOperWindow memberOperWindow = new MemberOperWindow("");
					memberOperWindow.Owner = this;
					memberOperWindow.ShowInTaskbar = false;
					if (memberOperWindow.ShowDialog().Value == true)
					{
						Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Memberbalanceinformationhaschangedpleasereswipe").ToString()).show();
						// The member is re-read with the recharged card only when a matching
						// payment panel was actually removed.
						if (RemoveMember(memberOperWindow.cardNumber))
						{
							PrechargeCard_No = memberOperWindow.cardNumber;
							MemberButton_Click(null, null);
							PrechargeCard_No = "";

						}
						// The recharge label stays visible only while a member-card payment method
						// remains.
						if (HasMemberCardPayMethod())
						{
							lblChargeVisible();
						}
						else
						{
							lblChargeCollapsed();
						}
					}
				}

			}
			catch (Exception ex)
			{
				this.WriteLog("会员充值错误：" + ex.Message + ex.StackTrace + ex.Source);
			}
		}

		#endregion 充值

		#region 加菜

		private void LblAddDishes_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}

			try
			{
				// Member handling must succeed before the dish window can open.
				if (!HandleMember())
				{

					return;
				}
				Tables tableModel = new Tables();
				Dishess dishModel = new Dishess();
				List<Dishess> listModel = new List<Dishess>();
				string tableno;
				string error;
				// An error value of "0" means the table's dish list was fetched.
				GetTableInfo(TableNo, out listModel, out tableno, out error);
				if (error == "0")
				{
					// Any suffix after a dash is cut off to find the base table in the static
					// table list, so "A12-1" looks up "A12". The dish lookup still uses the full
					// table number.
					var index = TableNo.IndexOf('-');
					string tableNos = "";
					if (index >= 0)
					{
						tableNos = TableNo.Remove(index);
					}
					else
					{
						tableNos = TableNo;
					}
					// First throws when no match is found; the outer catch logs it and nothing
					// opens.
					tableModel = BasicsStaticInformationClass.tableList[0].list.First(t => t.tableno == tableNos);
					dishModel = listModel.First(t => t.tableno == TableNo);

					if (dishModel != null)
					{
						// Combines static table settings with the live order data into the desk
						// object that DishesWindow expects.
						DeskClass tableInfoCls = new DeskClass()
						{
							servicename = dishModel.servicename,
							strTableNo = dishModel.tableno,
							strTableName = dishModel.tablename,
							iPerNo = dishModel.member,
							openMinute = tableModel.openMinute,
							islock = tableModel.islock,
							isweix = tableModel.isweix,
							fBefAccount = tableModel.price,
							contain = tableModel.contain,
							tableid = dishModel.tableid,
							blid = dishModel.blid,
							value1 = tableModel.value1,
							value2 = tableModel.value2,
							value3 = tableModel.value3,
							TStatus = dishModel.tablestatus,
							shareflag = tableModel.shareflag,
							nobillcount = dishModel.nobillcount,
							dMinimum = tableModel.minimum,
							teaname = dishModel.teaname,
							dTea = tableModel.tea,
							dQuotaService = tableModel.quotaservice,
							groupno = tableModel.groupno,
							jointables = tableModel.jointables != null ? tableModel.jointables : new List<JoinTablesInfo>()
						};

						// Only the first open MainWindow is used. CheckOutUsing(1, ...) must
						// succeed; then the dish window opens owned by the main window, and this
						// window closes.
						foreach (Window item in Application.Current.Windows)
						{
							if (item is MainWindow)
							{
								if (this.CheckOutUsing(1, out error))
								{
									try
									{
										int dishId;
										DishesWindow dishWindow = new DishesWindow(tableInfoCls, out dishId, 0)
										{
											Owner = item,
											ShowInTaskbar = false
										};
										dishWindow.Show();
										this.Close();
										break;
									}
									catch (Exception ex)
									{
										this.WriteLog("LblAddDishes_MouseDown_This_加菜出错：" + ex.Message + ex.StackTrace + ex.InnerException);
										break;
									}
								}
								else
								{
									// When the check-out-use check fails, its error text is shown
									// as a toast and the window stays open.
									Toast.makeText(mainGrid, error).show();
									break;
								}

							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.WriteLog("LblAddDishes_MouseDown出错：" + ex.Message + ex.StackTrace + ex.InnerException);
			}
		}
		#endregion
	}
}
