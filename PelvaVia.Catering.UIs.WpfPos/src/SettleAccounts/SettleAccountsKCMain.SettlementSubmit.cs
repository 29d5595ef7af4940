/*
 * Handles the checkout half of the point-of-sale window: it submits a settlement, resets the
 * window for the next bill, runs the authorization and carry-over prompts, and fills the category
 * and dish grids. DoSettleAccounts sets IS_SETTLE_ING, checks member deductions and sends the
 * request through KCFunctionApiClass.ApicheckOutPreview. It then branches on the returned code;
 * the accepted paths run OnSettleAccountsSuccessed, which clears the per-bill fields before
 * reloading the screen. The category handlers share currentReportCategory, classType and
 * clickTwoLevelDishesCategoryId, which LoadGridDishesVoid reads when its queued work runs.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BuyAgainModel;
using PelvaVia.Catering.Models.Member;
using static PelvaVia.Catering.Models.reportcategory;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZkCheckOut;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls.DishesCategory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using intelligenceTypeLibrary;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using System.Windows.Media.Animation;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
	public partial class SettleAccountsKCMain : Window, IPluginHost
	{
		/// <summary>
		/// Shows the modal authorization window with the value 1 in both type positions and logs
		/// before and after. It stores the window's AuthorizationRequestsCls in the shared
		/// AuthorizationReturnsCls field, where it stays until OnSettleAccountsSuccessed replaces
		/// it with a new instance, and returns the dialog result.
		/// </summary>
		private bool Authorizations(string tablenos, string ibillbackdetailed, string privilegeno)
		{
			Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(), string.Format("Authorizations-开始 iAccreditbillType:{0},tablenos:{1},ibillbackdetailed:{2},privilegeno:{3},iAccreditbillType:{4}", new object[]
			{
				1,
				tablenos,
				ibillbackdetailed,
				privilegeno,
				1
			}));
			PelvaVia.Catering.UIs.PublicForms.AuthorizationWindow authorizationWindow = new PelvaVia.Catering.UIs.PublicForms.AuthorizationWindow(1, tablenos, ibillbackdetailed, privilegeno, 1, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
			authorizationWindow.Owner = this;
			authorizationWindow.ShowInTaskbar = false;
			authorizationWindow.Background.Opacity = 0.7;
			bool authorized = authorizationWindow.ShowDialog().Value;
			AuthorizationReturnsCls = authorizationWindow.AuthorizationRequestsCls;
			// Accreditation details are logged only when the dialog produced a returns object;
			// otherwise only the dialog result is logged.
			if (AuthorizationReturnsCls != null)
			{
				Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(), $"Authorizations-结束 iAccreditbillType:{1},tablenos:{tablenos},ibillbackdetailed:{ibillbackdetailed},privilegeno:{privilegeno},iAccreditbillType:{1};" + $"accreditNo:{AuthorizationReturnsCls.accreditNo},accreditType:{AuthorizationReturnsCls.accreditType},pvno:{AuthorizationReturnsCls.pvno}," + $"tableno:{AuthorizationReturnsCls.tableno},type:{AuthorizationReturnsCls.type},re:{authorized}");
			}
			else
			{
				Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(), $"Authorizations-结束{authorized}");
			}
			return authorized;
		}

		/// <summary>
		/// Returns true when the server accepted the checkout or answered "0010"; returns false on
		/// the other codes, on the member-deduction stop and on most exceptions. On code "44444",
		/// if the user confirms, it calls itself again with the same model and returns that result.
		/// </summary>
		private bool DoSettleAccounts(checkOutPreviewClass model)
		{
			bool result = false;
			try
			{
				// On the failure branches below, this flag is cleared on the spot; on the accepted
				// branches, OnSettleAccountsSuccessed clears it.
				IS_SETTLE_INGTrue();
				// The member check applies when the member list has entries, or when a member-type
				// payment has a positive price, fanjieflag 0 and a non-empty member number.
				if (model.checkoutreq.memberlist != null && Enumerable.Count<CheckOutMemberListItem>(model.checkoutreq.memberlist) > 0 || Enumerable.Count<PaymentListItem>(Enumerable.Where<PaymentListItem>(model.checkoutreq.paymentlist, (PaymentListItem m) => m.pmtype == PublicClass.MEMBERE_TYPE_ID && m.price > 0.0 && m.fanjieflag == 0 && !string.IsNullOrEmpty(m.memberno))) > 0)
				{
					// Adds the four consume fields of every member entry and the price of every
					// member-type payment, whatever its fanjieflag. Example: cashConsume 20 and
					// couponconsume 5 plus a member payment of 30 gives 55.
					double memberAmountUsed = 0.0;
					if (model.checkoutreq.memberlist != null && Enumerable.Count<CheckOutMemberListItem>(model.checkoutreq.memberlist) > 0)
					{
						foreach (CheckOutMemberListItem current in model.checkoutreq.memberlist)
						{
							memberAmountUsed += current.cashConsume + current.coinConsume + current.storeConsume + current.couponconsume;
						}
					}
					if (model.checkoutreq.paymentlist != null && Enumerable.Count<PaymentListItem>(model.checkoutreq.paymentlist) > 0)
					{
						foreach (PaymentListItem paymentListItem in model.checkoutreq.paymentlist)
						{
							if (paymentListItem.pmtype == PublicClass.MEMBERE_TYPE_ID)
							{
								memberAmountUsed += paymentListItem.price;
							}
						}
					}
					// Any member amount without a committed CRM deduction stops here, before any
					// request reaches the server.
					if (memberAmountUsed > 0.0 && !this.IsMemberPayDealCommitSuccess)
					{
						Toast.makeText(mainGrid, Application.Current.TryFindResource("str_ThememberamountwasusedbutwasnotdeductedfromtheCRMinterfaceandthecheckoutwasterminated").ToString()).show();
						SettleAccountsKCMain.WriteLog(Application.Current.TryFindResource("str_ThememberamountwasusedbutwasnotdeductedfromtheCRMinterfaceandthecheckoutwasterminated").ToString());
						IS_SETTLE_INGfalse();
						return false;
					}
				}
				if (this.isFanJie)
				{
					// In isFanJie mode, the stored member is copied onto both the open-table
					// request and the order request.
					model.opentablereq.member = this.member;
					model.orderdishesreq.member = this.member;
				}
				// When paylines is 0, a lowercase GUID is generated once and kept in gzBillId.
				// Later submissions reuse that same billid until OnSettleAccountsSuccessed sets it
				// back to "".
				if (this.SAM_MenuModel.paylines == 0)
				{
					if (string.IsNullOrEmpty(this.gzBillId))
					{
						this.gzBillId = Guid.NewGuid().ToString().ToLower();
					}
					model.billid = this.gzBillId;
				}
				string msg;
				string code;
				List<getMenuByTableModel> previewMenus;
				List<getGqlist> gqList;
				if (KCFunctionApiClass.ApicheckOutPreview(model, out msg, out code, out previewMenus, out gqList, true))
				{
					result = true;
					this.OnSettleAccountsSuccessed(1);
				}
				else if (code == "0010")
				{
					// Code "0010" is treated like success: a message is shown, and then the same
					// reset runs as for an accepted checkout.
					result = true;
					this.ShowMessageWindow(Application.Current.TryFindResource("str_Checkedoutonotherdevices").ToString(), true);
					SettleAccountsKCMain.WriteLog(Application.Current.TryFindResource("str_Checkedoutatotherequipment").ToString());
					this.OnSettleAccountsSuccessed(1);
				}
				else if (code == "2000")
				{
					// Code "2000" opens the retry dialog with the current retryCount. Confirming
					// clears the flag, increments retryCount and runs payment confirmation again;
					// declining only clears the flag. This call's result stays false in both
					// cases.
					SettleAccountsKCMain.WriteLog("打开ReCheckoutMsg窗口");
					ReCheckoutMsg reCheckoutMsg = new ReCheckoutMsg(this.retryCount);
					reCheckoutMsg.Owner = this;
					reCheckoutMsg.ShowInTaskbar = false;
					if (reCheckoutMsg.ShowDialog().Value)
					{
						SettleAccountsKCMain.WriteLog(Application.Current.TryFindResource("str_Checkoutfailed").ToString() + msg);
						IS_SETTLE_INGfalse();
						this.retryCount++;
						this.PayMethodCellClickBtnOk("");
					}
					else
					{
						SettleAccountsKCMain.WriteLog(Application.Current.TryFindResource("str_Checkoutfailedturnofftheretryinterface").ToString() + msg);
						IS_SETTLE_INGfalse();
					}
				}
				else if (code == "4013")
				{
					SettleAccountsKCMain.WriteLog("打开CheckOutError窗口");
					// Code "4013" shows an error window; both of its outcomes only clear the flag.
					CheckOutError checkOutError = new CheckOutError();
					checkOutError.Owner = this;
					checkOutError.ShowInTaskbar = false;
					if (checkOutError.ShowDialog().Value)
					{
						IS_SETTLE_INGfalse();
					}
					else
					{
						IS_SETTLE_INGfalse();
					}
				}
				else if (code == "44444")
				{
					// Code "44444" asks for confirmation. Confirming resubmits with the same model
					// and billid, with the flag still set; declining clears it.
					CheckOutReminder checkOutReminder = new CheckOutReminder();
					checkOutReminder.Owner = this;
					if (checkOutReminder.ShowDialog().Value)
					{
						return this.DoSettleAccounts(model);
					}
					IS_SETTLE_INGfalse();
				}
				else
				{
					// Any other code shows the server message text and ends the attempt.
					this.ShowMessageWindow(msg);
					SettleAccountsKCMain.WriteLog(Application.Current.TryFindResource("str_Checkoutfailed").ToString() + msg);
					IS_SETTLE_INGfalse();
				}
			}
			catch (Exception ex)
			{
				// The exception is logged and the flag is cleared. The method then returns
				// whatever result held when the throw happened.
				IS_SETTLE_INGfalse();
				SettleAccountsKCMain.WriteLog(string.Concat(new object[]
				{
					"doSettleAccounts出错",
					ex.Message,
					ex.StackTrace,
					ex.InnerException
				}));
			}
			return result;
		}

		/// <summary>
		/// Clears the per-bill fields, the collections and the order, discount and payment grids.
		/// Only after that does it rebuild the screen through SettleAccountsMainLoaded and
		/// SAM_MenuModelEqualcheckOutPreview, so the reload sees empty state. An exception is
		/// logged and skips the remaining steps.
		/// </summary>
		private void OnSettleAccountsSuccessed(int isBack = 1)
		{
			try
			{
				this.setOpenIDPayCodeInit();
				this.setTxbEnableCouponInfoVoid(new getMenuByTableModel
				{
					totalconsume = 0.0
				}, -1.0, false);
				this.MemberPayValidResult = -2;
				this.NewSelectionActivityInfo();
				this.selectPromotionList = new List<string>();
				// Calls the handler directly with null arguments, which its null check on e
				// allows; this empties and hides the table card number.
				this.imgTableCardnoCha_MouseLeftButtonUp(null, null);
				this.setModulationInterface(false);
				this.EXISTS_XINJIN = false;
				this.txtCASH = null;
				this.IsUsedCredit = false;
				this.imgTableCardnoCha_MouseLeftButtonUp(null, null);
				dishesApiClass.ClsBatchremarkZheng();
				this.txtQuantitynoAmountOrdernoCler();
				this.SetInvoiceVoid(false);
				this.gdOrderChildrenClear();
				this.gdYouHuiChildrenClear();
				this.payMethodWrap.Children.Clear();
				// New 32-hex-digit identifiers (the "N" format has no hyphens) and a timestamp
				// bill number are prepared for the next bill.
				this.packagedetailed = Guid.NewGuid().ToString("N");
				this.Indexpackagedetailed = Guid.NewGuid().ToString("N");
				this.KCBillno = KCFunctionClass.GetTimestamp();
				this.MDLY = "";
				this.SAMMenuModel_Init();
				this.cpqList = new List<couponsusedClass>();
				this.UsedCqpList = new List<couponsusedClass>();
				this.FanJiecouponsused = new List<couponsusedClass>();
				this.checkOutBizContentMemberList = new List<CheckOutMemberListItem>();
				this.listMemCard = new List<string>();
				this.InitEnabled();
				this.IS_SETTLE_INGfalse();
				this.dishesCurentPage = 1;
				this.reportcategorypage = 1;
				this.voucherCount = 1;
				// The category falls back to 0, which LoadGridDishesVoid treats as all dishes,
				// only when KcLastStatus is false. The same flag, negated, goes to
				// SettleAccountsMainLoaded below.
				if (!Public.KcLastStatus)
				{
					this.currentReportCategory = 0;
				}
				this.FirstCardCouponExp = new CouponExpandInfo();
				AuthorizationReturnsCls = new AuthorizationRequestsClass();
				this.menuc = new MenuClass();
				this.DPracticeTmpList = new List<disheprice>();
				this.dishepriceList = new List<disheprice>();
				this.BuyAgainBeanCls = new BuyAgainBean();
				this.BuyAgainShowCls = new BuyAgainShow();
				this.DishesCtl = null;
				this.rad = null;
				this.orderEdit = null;
				this.txtCASH = null;
				this.PayMethodSelection = null;
				this.m = null;
				this.rcRemarkTmpList = new List<rcRemark>();
				this.reportcategoryYiJiTmpList = new List<reportcategory>();
				this.SettleAccountsMainLoaded(!Public.KcLastStatus);
				this.SAM_MenuModelEqualcheckOutPreview(2, true, 0);
				// The return value is not used here; the call can still show the carry-over prompt
				// and open the handover window.
				this.CarryoversValid();
				getfromWindowFlagClass.NewstaticDictionaryCnoCoupon(Public.backgroundType);
				this.isFanJie = false;
				// The group list is reset to one entry with packid "0" and price 0, and
				// selectGroupIndex "0" points at that entry.
				this.groupList = new List<GroupModel>
				{
					new GroupModel
					{
						packid = "0",
						Price = 0.0
					}
				};
				this.selectGroupIndex = "0";
				this.gzBillId = "";
				WindowCommon.FlushMemory();
				SettleAccountsKCMain.WriteLog("OK");
				// With isZuoJiaZhang 1 and isBack 1 (the default, and what DoSettleAccounts
				// passes), a new MainWindow is opened, raised with a brief Topmost, and this
				// window is closed. The deposit check below still runs after Close.
				if (this.isZuoJiaZhang == 1 && isBack == 1)
				{
					MainWindow mainWindow = new MainWindow();
					mainWindow.Topmost = true;
					mainWindow.Show();
					mainWindow.Topmost = false;
					base.Close();
				}
				if (this.depositControl == null)
				{
					this.CollectDeposit();
				}
			}
			catch (Exception ex)
			{
				SettleAccountsKCMain.WriteLog(string.Concat(new object[]
				{
					"OnSettleAccountsSuccessed_e出错：",
					ex.Message,
					ex.StackTrace,
					ex.InnerException
				}));
			}
		}

		/// <summary>
		/// Clears the OpenID pay-code check counter, the pay code and the pre-bill card number.
		/// </summary>
		private void setOpenIDPayCodeInit()
		{
			this.OpenIDCheckInt = 0;
			this.OpenID_PayCode = "";
			this.PreBillCardNumber = "";
		}

		/// <summary>
		/// Removes both the children and every row definition, so the discount grid rebuilds from
		/// row 0.
		/// </summary>
		private void gdYouHuiChildrenClear()
		{
			this.gdYouHui.Children.Clear();
			if (this.gdYouHui.RowDefinitions.Count > 0)
			{
				this.gdYouHui.RowDefinitions.RemoveRange(0, this.gdYouHui.RowDefinitions.Count);
			}
		}

		/// <summary>
		/// Does the same for the order grid, so rows added for the next bill start at index 0.
		/// </summary>
		private void gdOrderChildrenClear()
		{
			this.gdOrder.Children.Clear();
			if (this.gdOrder.RowDefinitions.Count > 0)
			{
				this.gdOrder.RowDefinitions.RemoveRange(0, this.gdOrder.RowDefinitions.Count);
			}
		}

		/// <summary>
		/// Dispatcher.Invoke runs the change on the UI thread and blocks the caller until it
		/// finishes, so this can be called from other threads. This method hides the zhezhao
		/// overlay; InitEnabledFalse shows it.
		/// </summary>
		private void InitEnabled()
		{
			base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
			{
				this.zhezhao.Visibility = Visibility.Collapsed;
			}));
		}

		private void InitEnabledFalse()
		{
			base.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
			{
				this.zhezhao.Visibility = Visibility.Visible;
			}));
		}

		/// <summary>
		/// IS_SETTLE_ING is set only through this pair of methods in this part of the class.
		/// </summary>
		private void IS_SETTLE_INGTrue()
		{
			this.IS_SETTLE_ING = true;
		}

		private void IS_SETTLE_INGfalse()
		{
			this.IS_SETTLE_ING = false;
		}

		/// <summary>
		/// When Api.CarryoversFlag() returns 1, a notice is shown. Confirming it opens the handover
		/// window and yields true; dismissing it yields false. An exception also yields false, and
		/// any other flag value yields true.
		/// </summary>
		private bool CarryoversValid()
		{
			bool valid = true;
			try
			{
				if (Api.CarryoversFlag() == 1)
				{
					valid = false;
					SettleAccountsKCMain.WriteLog("打开验证结转时间窗口");
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartagain").ToString(), MsgBoxButton.OK, MsgBoxImage.None);
					msgBox.Owner = this;
					msgBox.ShowInTaskbar = false;
					if (msgBox.ShowDialog().Value)
					{
						this.OpenHandoverWindow();
						valid = true;
					}
				}
			}
			catch (Exception ex)
			{
				SettleAccountsKCMain.WriteLog(string.Concat(new object[]
				{
					"CarryoversValid出错",
					ex.Message,
					ex.StackTrace,
					ex.InnerException
				}));
				valid = false;
			}
			return valid;
		}

		/// <summary>
		/// Writes every checkout log line under the "str_checkOut" resource category.
		/// </summary>
		private static void WriteLog(string content)
		{
			Api.WriteLog(Application.Current.TryFindResource("str_checkOut").ToString(), content);
		}

		/// <summary>
		/// Sets the pressed look. SolidColorBrush.ToString gives its colour text, so the comparison
		/// matches when the label currently shows either of the two colour fields. A match turns it
		/// to colord1482e; anything else gets the fixed colour.
		/// </summary>
		private void ImgDown_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			Label label = sender as Label;
			if (label != null)
			{
				if (label.Background.ToString() == this.colorfd6d52.ToString() || label.Background.ToString() == this.colord1482e.ToString())
				{
					label.Background = new SolidColorBrush(this.colord1482e);
					return;
				}
				label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#16846e"));
			}
		}

		/// <summary>
		/// Mirrors MouseDown on release: a label in either field colour goes to colorfd6d52, and
		/// any other label gets the second fixed colour.
		/// </summary>
		private void ImgDown_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			Label label = sender as Label;
			if (label != null)
			{
				if (label.Background.ToString() == this.colord1482e.ToString() || label.Background.ToString() == this.colorfd6d52.ToString())
				{
					label.Background = new SolidColorBrush(this.colorfd6d52);
					return;
				}
				label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1FAE92"));
			}
		}

		/// <summary>
		/// The Tag of gdOrderSV stores the paging direction. At offset 0 it becomes "down" and the
		/// click pages down. At the bottom it becomes "up" and the view jumps home without paging
		/// on that click. In between, the previous Tag decides whether to page.
		/// </summary>
		private void ImgDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			double scrollableHeight = this.gdOrderSV.ScrollableHeight;
			double verticalOffset = this.gdOrderSV.VerticalOffset;
			if (verticalOffset == 0.0)
			{
				this.gdOrderSV.Tag = "down";
			}
			else if (verticalOffset == scrollableHeight)
			{
				this.gdOrderSV.Tag = "up";
				this.gdOrderSV.ScrollToHome();
			}
			if (this.gdOrderSV.Tag.ToString() == "down")
			{
				this.gdOrderSV.PageDown();
			}
		}

		/// <summary>
		/// Switches the order type. It is refused when orderEditMouseFuntion(-1) is false or
		/// payments are present. With dishes ordered and backgroundType 1 or 2, the user must
		/// confirm, and all dishes are deleted first. Exceptions are swallowed.
		/// </summary>
		private void KCType_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				if (!this.orderEditMouseFuntion(-1))
				{
					return;
				}
				if (this.payMethodWrapCount())
				{
					Toast.makeText(this.mainGrid, Application.Current.TryFindResource("str_Pleasecancelthepaymentbeforeproceedingwiththedishoperation").ToString()).show();
					return;
				}
				if (this.gdOrder.Children.Count > 0 && (Public.backgroundType == 1 || Public.backgroundType == 2))
				{
					if (!new MessageReminder.MessageReminder(Application.Current.FindResource("m_202109241110").ToString(), MsgBoxButton.OkAndCancel)
					{
						Owner = this
					}.ShowDialog().Value)
					{
						return;
					}
					this.DeleteAllDishes();
				}
				StackPanel stackPanel = sender as StackPanel;
				// The fallback is the type opposite the one being applied. Tag "1" applies 3 and
				// falls back to 1; Tag "3" applies 1 and falls back to 3. The fallback is restored
				// if the reload below fails.
				int fallbackKind = ((sender as StackPanel).Tag.ToString() == "3") ? 3 : 1;
				if (stackPanel.Tag.ToString() == "1")
				{
					this.settxtbKCTypeName(3);
				}
				else
				{
					this.settxtbKCTypeName(1);
				}
				if (this.SettleAccountsMainLoaded(true))
				{
					this.SAM_MenuModelEqualcheckOutPreview(2, true, 0);
					this.txtQuantitynoAmountOrdernoCler();
				}
				else
				{
					this.settxtbKCTypeName(fallbackKind);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Empties and hides the table card number; e may be null, because
		/// OnSettleAccountsSuccessed calls this directly.
		/// </summary>
		private void imgTableCardnoCha_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.txtbTablecardnumber.Text = "";
			this.spTablecardno.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Adds a badge entry per category, computes the page count, then fills the rad_i_j buttons
		/// of grdreportcategory. It also builds the second-level category panel when that view is
		/// enabled. Errors are logged and not rethrown.
		/// </summary>
		private void LoadGridReportCategory(List<reportcategory> JsonModellist, int currentPage)
		{
			try
			{
				foreach (reportcategory current in JsonModellist)
				{
					// Entries are appended on each call; the bindings below attach to the first
					// entry whose RcId matches.
					this.GetDishesTypeCountListCls.Add(new GetDishesTypeCountClass
					{
						RcId = current.rcid,
						Count = 0.0,
						IsView = Visibility.Collapsed
					});
				}
				int columnDefinitions = this.grdreportcategory.ColumnDefinitions.Count;
				int rowDefinitions = this.grdreportcategory.RowDefinitions.Count;
				// A page holds cells minus 3 categories: rad_0_0 takes no category, and the bottom
				// row stops two cells early. Example: a 4x5 grid holds 17 per page.
				int categoriesPerPage = columnDefinitions * rowDefinitions - 3 == 0 ? -1 : (columnDefinitions * rowDefinitions - 3);
				int count = JsonModellist.Count;
				// Ceiling division with a floor of 1. Example: 40 categories at 17 per page gives
				// 2 remainder 6, so 3 pages; 0 categories still gives 1 page.
				this.reportcategoryPages = ((count % categoriesPerPage == 0) ? (count / categoriesPerPage) : (count / categoriesPerPage + 1));
				if (this.reportcategoryPages == 0)
				{
					this.reportcategoryPages = 1;
				}
				if (count > 0)
				{
					// Index of the first category on this page. Example: page 2 at 17 per page
					// starts at index 17.
					int categoryIndex = (currentPage - 1) * categoriesPerPage;
					for (int i = 0; i < rowDefinitions; i++)
					{
						for (int j = 0; j < columnDefinitions; j++)
						{
							if (i == 0 && j == 0)
							{
								this.rad = (this.grdreportcategory.FindName("rad_0_0") as RadioButton);
								this.rad.IsChecked = new bool?(true);
							}
							else
							{
								// Stops the bottom row before its last two cells. The count of
								// slots reached stays at cells-3, matching categoriesPerPage.
								if (i == rowDefinitions - 1 && j == columnDefinitions - 2)
								{
									break;
								}
								// Slots past the last category get empty content and Tag -100,
								// which Rad_Click skips because it acts only on non-negative ids.
								if (categoryIndex < count)
								{
									this.rad = (this.grdreportcategory.FindName("rad_" + i.ToString() + "_" + j.ToString()) as RadioButton);
									this.rad.Content = JsonModellist[categoryIndex].rcname;
									this.rad.Tag = JsonModellist[categoryIndex].rcid + "," + JsonModellist[categoryIndex].classType;
									this.rad.IsChecked = new bool?(false);
									if (i > 0)
									{
										this.rad.Margin = new Thickness(0.0, 0.0, 1.0, 1.0);
									}
									(this.rad.Template.FindName("Count", this.rad) as TextBlock).SetBinding(TextBlock.TextProperty, new Binding("Count")
									{
										Source = Enumerable.FirstOrDefault<GetDishesTypeCountClass>(Enumerable.Where<GetDishesTypeCountClass>(this.GetDishesTypeCountListCls, (GetDishesTypeCountClass s) => s.RcId == JsonModellist[categoryIndex].rcid))
									});
									(this.rad.Template.FindName("bddishe", this.rad) as Border).SetBinding(UIElement.VisibilityProperty, new Binding("IsView")
									{
										Source = Enumerable.FirstOrDefault<GetDishesTypeCountClass>(Enumerable.Where<GetDishesTypeCountClass>(this.GetDishesTypeCountListCls, (GetDishesTypeCountClass s) => s.RcId == JsonModellist[categoryIndex].rcid))
									});
								}
								else
								{
									this.rad = (this.grdreportcategory.FindName("rad_" + i.ToString() + "_" + j.ToString()) as RadioButton);
									this.rad.Content = "";
									this.rad.Tag = -100;
									this.rad.IsChecked = new bool?(false);
								}
								categoryIndex++;
							}
						}
					}
					// The last-cell visibility is set to true only on page 1, and only when every
					// category fits on that page.
					if (currentPage == 1)
					{
						if (count <= categoriesPerPage)
						{
							this.grdReportCategoryLastOneVisibility(true);
						}
						else
						{
							this.grdReportCategoryLastOneVisibility(false);
						}
					}
					else
					{
						this.grdReportCategoryLastOneVisibility(false);
					}
				}
				else
				{
					// With no categories, both paging buttons are hidden.
					this.CategoryUp.Visibility = Visibility.Hidden;
					this.CategoryNext.Visibility = Visibility.Hidden;
				}
				// A second-level category is added only if it has at least one dish and is not
				// already listed. Its fields are copied with classType 0.
				if (setRequestsClass.dihsesListKd.Count > 0 && Public.IsViewAllDishesCategory && count > 0)
				{
					foreach (reportcategory category in BasicsStaticInformationClass.reportcategoryErJiLists)
					{
						if (setRequestsClass.dihsesListKd.Count(delegate(PelvaVia.Catering.Models.Dishes s)
						{
							return s.rcid == category.rcid;
						}) > 0 && this.twoDishesCategoryList.Count(delegate(reportcategory s)
						{
							return s.rcid == category.rcid;
						}) == 0)
						{
							this.twoDishesCategoryList.Add(new reportcategory
							{
								fatherid = category.fatherid,
								classType = 0,
								rcid = category.rcid,
								rcname = category.rcname,
								rcno = category.rcno,
								order = category.order
							});
						}
					}
					// Badge entries are appended for every listed second-level category on each
					// call, including categories added earlier.
					foreach (reportcategory item in this.twoDishesCategoryList)
					{
						this.twoDishesCategoryCountList.Add(new GetDishesTypeCountClass
						{
							ParentId = item.fatherid,
							RcId = item.rcid,
							Count = 0.0,
							IsView = Visibility.Collapsed
						});
					}
					this.twoLevelDishesCategoryGrid.Visibility = Visibility.Visible;
					// The second-level control is created once and reused, and Rad_Click later
					// rebinds its list. Its click event selects a second-level id and reloads the
					// dishes from page 1.
					if (this.twoLevelDishesCategoryGrid.Children.Count == 0 && this.twoLevelDishesCategory == null)
					{
						this.twoLevelDishesCategory = new TwoLevelDishesCategoryZK();
						this.twoLevelDishesCategory.viewHeight = this.kdDishesGrid.ActualHeight;
						this.twoLevelDishesCategory.dishesCategoryList = this.twoDishesCategoryList;
						this.twoLevelDishesCategory.dishesCategoryCountList = this.twoDishesCategoryCountList;
						this.twoLevelDishesCategory.CategoryClickEvent += delegate(int id)
						{
							this.clickTwoLevelDishesCategoryId = id;
							this.dishesCurentPage = 1;
							this.LoadGridDishesVoid(setRequestsClass.dihsesListKd, this.dishesCurentPage, this.currentReportCategory);
							this.txtQuantitynoAmountOrdernoFocus();
							this.CollapsedRemarkList();
						};
						this.twoLevelDishesCategoryGrid.Height = this.kdDishesGrid.ActualHeight;
						this.twoLevelDishesCategoryGrid.Children.Add(this.twoLevelDishesCategory);
					}
				}
			}
			catch (Exception ex)
			{
				SettleAccountsKCMain.WriteLog(string.Concat(new object[]
				{
					"LoadGridReportCategory出错:",
					ex.Source,
					ex.InnerException,
					ex.Message,
					ex.StackTrace
				}));
			}
		}

		/// <summary>
		/// Parses Tag as "rcid,classType", with classType defaulting to "0" when absent. Negative
		/// ids, such as the -100 on empty slots, are ignored, and a parse error is swallowed.
		/// </summary>
		private void Rad_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				this.rad = new RadioButton();
				this.rad = (sender as RadioButton);
				string[] tagParts = this.rad.Tag.ToString().Split(new char[]
				{
					','
				});
				if (int.Parse(tagParts[0]) >= 0)
				{
					this.currentReportCategory = int.Parse(tagParts[0]);
					this.classType = ((tagParts.Length > 1) ? tagParts[1] : "0");
					if (Public.IsViewAllDishesCategory)
					{
						// Narrows the second-level list to children of the chosen category, or
						// shows all when the id is 0. Resetting clickTwoLevelDishesCategoryId to 0
						// makes LoadGridDishesVoid filter by the first-level category.
						this.twoLevelDishesCategory.dishesCategoryList = ((this.currentReportCategory == 0) ? this.twoDishesCategoryList : Enumerable.ToList<reportcategory>(Enumerable.Where<reportcategory>(this.twoDishesCategoryList, (reportcategory s) => s.fatherid == this.currentReportCategory)));
						this.twoLevelDishesCategory.BindData();
						this.clickTwoLevelDishesCategoryId = 0;
					}
					this.dishesCurentPage = 1;
					this.LoadGridDishesVoid(setRequestsClass.dihsesListKd, this.dishesCurentPage, this.currentReportCategory);
					this.txtQuantitynoAmountOrdernoFocus();
					this.CollapsedRemarkList();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The filtering is queued through BeginInvoke, so the category fields are read when it
		/// runs, not when this is called.
		/// </summary>
		private void LoadGridDishesVoid(List<PelvaVia.Catering.Models.Dishes> JsonModellist, int currentPage, int ReportCategoryId)
		{
			this.Dispatcher.BeginInvoke(new Action(delegate
			{
				List<PelvaVia.Catering.Models.Dishes> JsonModellist2 = new List<PelvaVia.Catering.Models.Dishes>();
				// Filters in priority order. A set second-level id matches rcid; category 0 keeps
				// all dishes; classType "0" matches fatherrcid, and also requires storecategoryid
				// 0 unless IsViewAllDishesCategory is set; any other classType matches
				// storecategoryid.
				if (this.clickTwoLevelDishesCategoryId != 0)
				{
					JsonModellist2 = Enumerable.ToList<PelvaVia.Catering.Models.Dishes>(Enumerable.Where<PelvaVia.Catering.Models.Dishes>(JsonModellist, (PelvaVia.Catering.Models.Dishes o) => o.rcid == this.clickTwoLevelDishesCategoryId));
				}
				else if (ReportCategoryId == 0)
				{
					JsonModellist2 = JsonModellist;
				}
				else if (this.classType == "0")
				{
					if (Public.IsViewAllDishesCategory)
					{
						JsonModellist2 = Enumerable.ToList<PelvaVia.Catering.Models.Dishes>(Enumerable.Where<PelvaVia.Catering.Models.Dishes>(JsonModellist, (PelvaVia.Catering.Models.Dishes o) => o.fatherrcid == ReportCategoryId));
					}
					else
					{
						JsonModellist2 = Enumerable.ToList<PelvaVia.Catering.Models.Dishes>(Enumerable.Where<PelvaVia.Catering.Models.Dishes>(JsonModellist, (PelvaVia.Catering.Models.Dishes o) => o.fatherrcid == ReportCategoryId && o.storecategoryid == 0));
					}
				}
				else
				{
					JsonModellist2 = Enumerable.ToList<PelvaVia.Catering.Models.Dishes>(Enumerable.Where<PelvaVia.Catering.Models.Dishes>(JsonModellist, (PelvaVia.Catering.Models.Dishes o) => o.storecategoryid == ReportCategoryId));
				}
				this.LoadGridDishes(JsonModellist2, currentPage);
			}), new object[0]);
		}
	}
}
