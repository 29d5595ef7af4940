/*
 * Runs the settlement step of the checkout window: it posts the checkout, reacts to each server
 * result code, and handles the success path. It also switches the panels and OK-button caption
 * between checkout and refund, checks wipe-zero permission, binds hot keys, and undoes every
 * chosen payment method. DoSettleAccounts completes the request and calls Api.PostCheckOut. On
 * success it releases the table through CheckOutUsing(0) and hands off to
 * OnSettleAccountsSuccessed. Several methods share the IS_SETTLE_ING flag, SAM_MenuModel,
 * enableCouponPrice and AuthorizationReturnsCls, so each one relies on values that other methods
 * set earlier.
 */
using PelvaVia.Catering.WpfControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Deposit;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts {
	public partial class SettleAccountsMain : Window, IPluginHost, IComponentConnector {
		/// <summary>
		/// Returns enableCouponPrice minus d1; for example 50 and 20 give 30. When d1 is zero the
		/// subtraction is skipped, which gives the same value.
		/// </summary>
		private double GetenableCouponYuE(double d1) {
			if (d1 != 0D) {
				return enableCouponPrice - d1;
			}
			return enableCouponPrice;
		}

		/// <summary>
		/// Flag 1 shows gdShangqian and hides lbChaoE, and flag 2 does the reverse. Flag 11 hides
		/// only gdShangqian and flag 22 hides only lbChaoE, leaving the other panel as it was. Any
		/// other value hides both. Flags 1, 22 and the default set the checkout caption, flag 2
		/// sets the refund caption, and flag 11 leaves the caption alone.
		/// </summary>
		private void gdShangqianOrgdShangqianCollapsed(int typeFlag) {
			if (typeFlag == 1) {
				gdShangqian.Visibility = Visibility.Visible;
				lbChaoE.Visibility = Visibility.Collapsed;
				SetbtnOKContent(Application.Current.TryFindResource("str_Confirmcheckout").ToString());
			} else if (typeFlag == 11) {
				gdShangqian.Visibility = Visibility.Collapsed;
			} else if (typeFlag == 2) {
				lbChaoE.Visibility = Visibility.Visible;
				gdShangqian.Visibility = Visibility.Collapsed;
				SetbtnOKContent(Application.Current.TryFindResource("str_InitiateRefund").ToString());
			} else if (typeFlag == 22) {
				lbChaoE.Visibility = Visibility.Collapsed;
				SetbtnOKContent(Application.Current.TryFindResource("str_Confirmcheckout").ToString());
			} else {
				gdShangqian.Visibility = Visibility.Collapsed;
				lbChaoE.Visibility = Visibility.Collapsed;
				SetbtnOKContent(Application.Current.TryFindResource("str_Confirmcheckout").ToString());
			}
			// The container is collapsed only when both children are collapsed, so flags 11 and 22
			// can leave it visible if the panel they did not touch was already showing.
			if (gdShangqian.Visibility == Visibility.Collapsed && lbChaoE.Visibility == Visibility.Collapsed) {
				gdshangqianOrChaoE.Visibility = Visibility.Collapsed;
				return;
			}
			gdshangqianOrChaoE.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// On a full-keyboard setup the caption gets a second line naming the Enter key.
		/// </summary>
		private void SetbtnOKContent(string ContentTmp) {
			if (Public.isFullKeyboard) {
				payMethod1.btnOK.Content = ContentTmp + "\r\nEnter";
			} else {
				payMethod1.btnOK.Content = ContentTmp;
			}
			// Tag records the button mode from the caption text: 0 when it contains the localized
			// checkout string, 1 otherwise (for example the refund caption). The mode therefore
			// depends on the refund text not containing the checkout text.
			if (ContentTmp.IndexOf(Application.Current.TryFindResource("str_Confirmcheckout").ToString()) > -1) {
				payMethod1.btnOK.Tag = 0;
				return;
			}
			payMethod1.btnOK.Tag = 1;
		}

		/// <summary>
		/// The overpayment label is refreshed with two decimals even when it ends up hidden. A
		/// positive dShangQianJE picks flag 1. Otherwise the refund state (flag 2) is chosen only
		/// when the overpayment minus the deposit is positive and paylines is at least 1. For
		/// example, overpayment 30, deposit 10 and paylines 2 give 20 &gt; 0 and flag 2, while
		/// overpayment 10 with deposit 10 gives flag 22.
		/// </summary>
		private void ChecklbChaoEVisibility(double dChaoETmp) {
			lbChaoE.Content = string.Format(Application.Current.TryFindResource("str_Overpaymentofthisorder").ToString(), dChaoETmp.ToString("f2"));
			if (dShangQianJE <= 0D) {
				if (dChaoETmp - SAM_MenuModel.deposit > 0D && SAM_MenuModel.paylines >= 1) {
					gdShangqianOrgdShangqianCollapsed(2);
					return;
				}
				gdShangqianOrgdShangqianCollapsed(22);
				return;
			}
			gdShangqianOrgdShangqianCollapsed(1);
		}

		/// <summary>
		/// Copies six price fields from the menu model. enableCouponPrice takes the first one not
		/// equal to -1, in this order: alipayprice, couponsprice, membercouponsprice,
		/// integralcashprice, papercouponsprice, tiktokcouponsprice. For example, alipayprice -1
		/// and couponsprice 15 give 15 whatever the later fields hold. When all six are -1,
		/// enableCouponPrice keeps its previous value.
		/// </summary>
		private void ThreePartyDiscountVoid(getMenuByTableModel getMenuByTableModelTmp) {
			alipayprice = getMenuByTableModelTmp.alipayprice;
			couponsprice = getMenuByTableModelTmp.couponsprice;
			membercouponsprice = getMenuByTableModelTmp.membercouponsprice;
			memberintegralprice = getMenuByTableModelTmp.integralcashprice;
			papercouponsprice = getMenuByTableModelTmp.papercouponsprice;
			tiktokcouponsprice = getMenuByTableModelTmp.tiktokcouponsprice;
			if (alipayprice != -1D) {
				enableCouponPrice = alipayprice;
				return;
			}
			if (couponsprice != -1D) {
				enableCouponPrice = couponsprice;
				return;
			}
			if (membercouponsprice != -1D) {
				enableCouponPrice = membercouponsprice;
				return;
			}
			if (memberintegralprice != -1D) {
				enableCouponPrice = memberintegralprice;
				return;
			}
			if (papercouponsprice != -1D) {
				enableCouponPrice = papercouponsprice;
				return;
			}
			if (tiktokcouponsprice != -1D) {
				enableCouponPrice = tiktokcouponsprice;
			}
		}

		/// <summary>
		/// Shows a modal notice owned by this window and kept off the taskbar, and returns its
		/// dialog result. With isAutoClose, title and btn are ignored and a MsgBoxWait with the
		/// system-note title is shown. Otherwise a MsgBox with the given title and buttons is
		/// shown.
		/// </summary>
		private bool ShowMessageWindow(string title, string content, MsgBoxButton btn, bool isAutoClose) {
			if (isAutoClose) {
				return new MsgBoxWait(Application.Current.TryFindResource("str_Systemnote").ToString(), content) {
					Owner = this,
					ShowInTaskbar = false
				}.ShowDialog().Value;
			}
			return new MsgBox(title, content, btn, 0) {
				Owner = this,
				ShowInTaskbar = false
			}.ShowDialog().Value;
		}

		/// <summary>
		/// The shorter overloads all forward to the four-argument form. They default the button to
		/// OK, isAutoClose to false and the title to the system-note resource.
		/// </summary>
		private bool ShowMessageWindow(string title, string content, MsgBoxButton btn) {
			return ShowMessageWindow(title, content, btn, false);
		}

		private bool ShowMessageWindow(string title, string content, bool isAutoClose) {
			return ShowMessageWindow(title, content, MsgBoxButton.OK, isAutoClose);
		}

		private bool ShowMessageWindow(string title, string content) {
			return ShowMessageWindow(title, content, false);
		}

		private bool ShowMessageWindow(string content, bool isAutoClose) {
			return ShowMessageWindow(Application.Current.TryFindResource("str_Systemnote").ToString(), content, isAutoClose);
		}

		private bool ShowMessageWindow(string content) {
			return ShowMessageWindow(Application.Current.TryFindResource("str_Systemnote").ToString(), content, MsgBoxButton.OK, false);
		}

		/// <summary>
		/// Sends a table-use request for TableNo with the given useflag, the login number and the
		/// local IPv4 address. msg keeps the first response's message, or null when no response
		/// came. A null response or a code other than "0" opens an occupancy reminder. If the user
		/// confirms, the request is resent with useflag 5 and the requested flag moved to
		/// useFlagNew, and that second call decides the result. Declining returns false without
		/// resending.
		/// </summary>
		private bool CheckOutUsing(int useflag, out string msg) {
			var usingRequest = new BillTableUsingRequestsClass();
			usingRequest.tableno = TableNo;
			usingRequest.group = "";
			usingRequest.useepno = Public.LoginNo;
			usingRequest.computername = "";
			usingRequest.useflag = useflag;
			usingRequest.computerip = Public.LocalIpV4HostIP;
			var apiModel = new TableService().SetUseTable(usingRequest, true);
			msg = apiModel?.msg;
			if (apiModel is null || apiModel.code != "0") {
				var occupancyReminder = new MessageReminder.DishesWindow.OccupancyReminder(apiModel?.msg);
				occupancyReminder.Topmost = true;
				occupancyReminder.ShowInTaskbar = false;
				if (occupancyReminder.ShowDialog()==true) {
					usingRequest.useflag = 5;
					usingRequest.useFlagNew = useflag;
					apiModel = new TableService().SetUseTable(usingRequest, true);
					if (apiModel is null || apiModel.code != "0") {
						new MessageReminder.MessageReminder(apiModel?.msg).ShowDialog();
						return false;
					}
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Opens the authorization dialog for the table, detail and privilege number, logging
		/// before and after, and returns the dialog result. ValidWipeZero reads accreditNo from
		/// AuthorizationReturnsCls right after this returns true.
		/// </summary>
		private bool Authorizations(string tablenos, string ibillbackdetailed, string privilegeno) {
			Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(),
			string.Format("Authorizations-开始 iAccreditbillType:{0},tablenos:{1},ibillbackdetailed:{2},privilegeno:{3},iAccreditbillType:{4}", 1, tablenos, ibillbackdetailed, privilegeno, 1));
			var authorizationWindow = new PelvaVia.Catering.UIs.PublicForms.AuthorizationWindow(1, tablenos, ibillbackdetailed, privilegeno, 1, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
			authorizationWindow.Owner = this;
			authorizationWindow.ShowInTaskbar = false;
			authorizationWindow.Background.Opacity = 0.7;
			var authorized = authorizationWindow.ShowDialog();
			// The dialog's request object is stored even when null, replacing any earlier
			// authorization result.
			AuthorizationReturnsCls = authorizationWindow.AuthorizationRequestsCls;
			if (AuthorizationReturnsCls != null) {
				Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(),
				string.Format("Authorizations-结束 iAccreditbillType:{0},tablenos:{1},ibillbackdetailed:{2},privilegeno:{3},iAccreditbillType:{4};accreditNo:{5},accreditType:{6},pvno:{7},tableno:{8},type:{9},re:{10}", 1, tablenos, ibillbackdetailed, privilegeno, 1, AuthorizationReturnsCls.accreditNo, AuthorizationReturnsCls.accreditType, AuthorizationReturnsCls.pvno, AuthorizationReturnsCls.tableno, AuthorizationReturnsCls.type, authorized.ToString()));
			} else {
				Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(), string.Format("Authorizations-结束{0}", authorized));
			}
			return authorized.Value;
		}

		/// <summary>
		/// Returns 0 when the order counts as settled, either posted here or reported by code
		/// "0010" as settled on another device. Returns 1 for the member-payment abort, every other
		/// result code and exceptions.
		/// </summary>
		private int DoSettleAccounts(CheckOutRequest model) {
			var result = 1;
			try {
				// The flag stays set from here on. Each failure path below clears it, while the
				// settled paths leave it set and hand off to OnSettleAccountsSuccessed.
				IS_SETTLE_ING = true;
				// Only the first coupon id of FirstCardCouponExp is sent.
				if (FirstCardCouponExp != null) {
					model.expanddiscount = FirstCardCouponExp.ExpandDiscount;
					model.expanddishs = FirstCardCouponExp.ExpandDishes;
					model.expandid = FirstCardCouponExp.CouponIds[0];
					model.expandtempletid = FirstCardCouponExp.TemplateId;
					model.expandscope = FirstCardCouponExp.expandscope;
				}
				model.computerip = Public.LocalIpV4HostIP;
				// A null MDLY is turned into an empty string before it becomes freeremark.
				if (MDLY == null) {
					MDLY = string.Empty;
				}
				model.freeremark = MDLY;
				// The member-discount reason is filled only when a member list is present and dsid
				// is positive.
				model.discountreason = model.memberlist != null &&
				model.memberlist.Count() > 0 && model.dsid > 0 ? Application.Current.TryFindResource("str_Memberdiscount").ToString() : string.Empty;
				model.remarks = Remarks;
				// When members or a member-type payment (positive price and member number) are
				// involved, this sums what members consumed. It adds the cash, coin, store and
				// coupon parts of each memberlist entry plus every member-type payment price. For
				// example, cash 20 and coupon 5 plus a member payment of 30 give 55. Any positive
				// total stops the checkout with result 1 unless IsMemberPayDealCommitSuccess is
				// set, so this method does not post member amounts before the member deduction was
				// committed.
				if (model.memberlist != null && model.memberlist.Count() > 0 ||
				model.paymentlist.Where(m => m.pmtype == PublicClass.MEMBERE_TYPE_ID && m.price > 0 && !string.IsNullOrEmpty(m.memberno)).Count() > 0) {
					var memberConsumeTotal = 0D;
					if (model.memberlist != null && model.memberlist.Count() > 0) {
						foreach (var memberItem in model.memberlist) {
							memberConsumeTotal += memberItem.cashConsume + memberItem.coinConsume + memberItem.storeConsume + memberItem.couponconsume;
						}
					}
					if (model.paymentlist != null && model.paymentlist.Count() > 0) {
						foreach (var item in model.paymentlist) {
							if (item.pmtype == PublicClass.MEMBERE_TYPE_ID) {
								memberConsumeTotal += item.price;
							}
						}
					}
					if (memberConsumeTotal > 0 && !IsMemberPayDealCommitSuccess) {
						IS_SETTLE_ING = false;
						this.WriteLog(Application.Current.TryFindResource("str_ThememberamountwasusedbutwasnotdeductedfromtheCRMinterfaceandthecheckoutwasterminated").ToString());
						return 1;
					}
				}
				model.memberpricetype = SAM_MenuModel.memberpricetype;
				model.changeprice = SAM_MenuModel.handlechangeamount;
				model.reservebalance = SAM_MenuModel.reservebalance;
				// invoiceflag is 1 only when the invoice checkbox is both visible and checked.
				model.invoiceflag = chk_invoice.Visibility == Visibility.Visible && chk_invoice.IsChecked.Value ? 1 : 0;
				model.discountInfos = SAM_MenuModel.discountInfos;
				string msg;
				string code;
				if (Api.PostCheckOut(model, out msg, out code)) {
					// After a successful post the table is released with useflag 0; the result and
					// message of that call are not used.
					CheckOutUsing(0, out _);
					result = 0;
					OnSettleAccountsSuccessed(model);
				} else if (code == "0010") {
					result = 0;
					ShowMessageWindow(Application.Current.TryFindResource("str_Checkedoutonotherdevices").ToString(), true);
					this.WriteLog(Application.Current.TryFindResource("str_Checkedoutatotherequipment").ToString());
					OnSettleAccountsSuccessed(model);
				} else if (code == "2000") {
					var reCheckoutMsg = new ReCheckoutMsg(retryCount);
					reCheckoutMsg.Owner = this;
					reCheckoutMsg.ShowInTaskbar = false;
					if (reCheckoutMsg.ShowDialog()==true) {
						this.WriteLog(Application.Current.TryFindResource("str_Checkoutfailed").ToString() + msg);
						IS_SETTLE_ING = false;
						retryCount++;
						BtnOkPayMethodCellClick("btnOK");
					} else {
						this.WriteLog(Application.Current.TryFindResource("str_Checkoutfailedturnofftheretryinterface").ToString() + msg);
						IS_SETTLE_ING = false;
					}
				} else if (code == "4013") {
					var checkOutError = new CheckOutError();
					checkOutError.Owner = this;
					checkOutError.ShowInTaskbar = false;
					if (checkOutError.ShowDialog()==true) {
						var mainWindow = Global.GetMainWindow();
						if (mainWindow != null) {
							mainWindow.Topmost = true;
						}
						Close();
						IS_SETTLE_ING = false;
						if (mainWindow != null) {
							mainWindow.Activate();
							mainWindow.Topmost = false;
						}
					} else {
						IS_SETTLE_ING = false;
					}
				} else {
					ShowMessageWindow(msg);
					this.WriteLog(Application.Current.TryFindResource("str_Checkoutfailed").ToString() + msg);
					IS_SETTLE_ING = false;
				}
			} catch (Exception ex) {
				this.WriteLog("doSettleAccounts出错" + ex.Message + ex.StackTrace + ex.InnerException);
				IS_SETTLE_ING = false;
			}
			return result;
		}

		/// <summary>
		/// Handles a settled checkout. It sets the open-table flag and clears the payment grid. It
		/// sets Public.CheckoutMsg, including the table name when known and untouched when TableNo
		/// is empty. It also clears the auxiliary-screen detail and the cached menu clone and
		/// resets voucherCount to 1.
		/// </summary>
		private void OnSettleAccountsSuccessed(CheckOutRequest model) {
			try {
				getfromWindowFlagClass.rb_opneTableFlag = true;
				if (paymethodRootGrid != null) {
					paymethodRootGrid.Children.Clear();
				}
				if (!string.IsNullOrEmpty(TableNo)) {
					if (string.IsNullOrEmpty(TableName)) {
						Public.CheckoutMsg = string.Format(Application.Current.TryFindResource("str_0Successfulcheckout").ToString(), TableNo);
					} else {
						Public.CheckoutMsg = string.Format(Application.Current.TryFindResource("str_01Successfulcheckout").ToString(), TableNo, TableName);
					}
				}
				AuxiliaryScreenClass.clearFuPingBillDetail();
				getFormReturnsCls.cleargetMenuByTableClone();
				voucherCount = 1;
				try {
					var mainWindow = Global.GetMainWindow();
					// When the parent is not a DepositQueryWindow, this window sets IsSettled and
					// closes using the same topmost and activate sequence as above. Otherwise a
					// new DepositQueryWindow is shown modally over the main window and this window
					// is not closed here.
					if (ParentWindow.GetType() != typeof(DepositQueryWindow)) {
						if (mainWindow != null) {
							mainWindow.Topmost = true;
						}
						IsSettled = true;
						Close();
						if (mainWindow != null) {
							mainWindow.Activate();
							mainWindow.Topmost = false;
						}
					} else {
						new DepositQueryWindow {
							ShowInTaskbar = false,
							Owner = mainWindow
						}.ShowDialog();
					}
				} catch (Exception) {
					Close();
				}
				WindowCommon.FlushMemory();
				this.WriteLog("OK");
			} catch (Exception ex2) {
				Close();
				this.WriteLog("OnSettleAccountsSuccessed_e出错：" + ex2.Message + ex2.StackTrace + ex2.InnerException);
			}
		}

		/// <summary>
		/// Returns true when any PayMethodResultPanel with a model has a "txtCASH" box whose
		/// trimmed text is empty. Other child types and panels without that box are ignored, and an
		/// exception is logged and reported as false.
		/// </summary>
		private bool HasEmptyPayMethod() {
			var hasEmpty = false;
			try {
				foreach (var child in payMethodWrap.Children) {
					if (child is PayMethodResultPanel) {
						var payMethodResultPanel = child as PayMethodResultPanel;
						if (payMethodResultPanel != null && payMethodResultPanel.PayMethodModel != null) {
							var amountBox = payMethodResultPanel.FindName("txtCASH") as TextBox;
							if (amountBox != null && amountBox.Text.Trim().Length == 0) {
								hasEmpty = true;
							}
						}
					}
				}
			} catch (Exception ex) {
				this.WriteLog("hasEmptyPayMethod出错" + ex.Message + ex.StackTrace + ex.InnerException);
				hasEmpty = false;
			}
			return hasEmpty;
		}

		/// <summary>
		/// Decides whether a wipe-zero amount is allowed. Without the WipeZero privilege, an
		/// authorization is always needed, and the amount must not exceed the authorizer's limit
		/// from Api.MaxChange. With the privilege, amounts up to Public.MaxChange pass directly,
		/// while larger ones show a notice and go through the same authorization and limit check.
		/// For example, Public.MaxChange 5 and money 8 require authorization and then pass only if
		/// the authorizer's limit is at least 8.
		/// </summary>
		private bool ValidWipeZero(double money) {
			if (!APICommons.ValidatePrivilege("WipeZero")) {
				if (!Authorizations(TableNo, "", "WipeZero")) {
					return false;
				}
				if (money > Api.MaxChange(AuthorizationReturnsCls.accreditNo)) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Exceededyourmaximumzeroingpermission").ToString()).show();
					return false;
				}
			} else if (money > Public.MaxChange) {
				Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Exceedingyourmaximumzeroingpermissionauthorizationrequires").ToString()).show();
				if (!Authorizations(TableNo, "", "WipeZero")) {
					return false;
				}
				if (money > Api.MaxChange(AuthorizationReturnsCls.accreditNo)) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Exceededyourmaximumzeroingpermission").ToString()).show();
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Clears all command bindings first, so repeated calls do not stack handlers. It then
		/// binds two commands: member card use and help on F1. The member card key comes from the
		/// user's quick-key setting for "4001" and is paired with Control only when a modifier
		/// string came back. Any exception is swallowed, which can leave the bindings partly built.
		/// </summary>
		private void InitHotKeys() {
			try {
				var keyModifiers = "";
				CommandBindings.Clear();
				// On full keyboards btnBack becomes the cancel button, so Escape activates it.
				if (Public.isFullKeyboard) {
					btnBack.IsCancel = true;
				}
				menuItemVip = new MenuItem();
				menuItemVip.Header = Application.Current.TryFindResource("str_Membercardusing").ToString();
				menuItemVip.Name = "Usemembercard";
				var userQuickKeyByPvno = APICommons.GetUserQuickKeyByPvno("4001", menuItemVip.Header.ToString(), out keyModifiers);
				var modifier = string.IsNullOrEmpty(keyModifiers) ? ModifierKeys.None : ModifierKeys.Control;
				var pelvaViaAppCommands = new PelvaViaAppCommands(userQuickKeyByPvno, modifier, menuItemVip.Header.ToString());
				menuItemVip.Command = pelvaViaAppCommands.MyCommand;
				var commandBinding = new CommandBinding();
				commandBinding.Command = pelvaViaAppCommands.MyCommand;
				commandBinding.Executed += CbVip_Executed;
				CommandBindings.Add(commandBinding);
				// The member button caption shows the configured quick key.
				MemberButton.Content = string.Format(Application.Current.TryFindResource("str_Memberconsumption0").ToString(), userQuickKeyByPvno);
				MemberButton.Width = 180.0;
				menuItemHelp = new MenuItem();
				menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
				menuItemHelp.Name = "Checktheinstructions";
				var pelvaViaAppCommands2 = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
				menuItemHelp.Command = pelvaViaAppCommands2.MyCommand;
				var commandBinding2 = new CommandBinding();
				commandBinding2.Command = pelvaViaAppCommands2.MyCommand;
				commandBinding2.Executed += CbHelp_Executed;
				CommandBindings.Add(commandBinding2);
			} catch (Exception) {
			}
		}

		private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e) {
			QuickOpenHelp();
		}

		private void QuickOpenHelp() {
			PublicTool.OpenDirection();
		}

		/// <summary>
		/// Reuses the member button click handler with null sender and arguments.
		/// </summary>
		private void CbVip_Executed(object sender, ExecutedRoutedEventArgs e) {
			MemberButton_Click(null, null);
		}

		/// <summary>
		/// Undoes every chosen payment. The external reversals run first: mobile pay, then the
		/// card-coupon, credit-account, quick-charge and bank-pay reversals. The first one that
		/// fails shows a toast and returns false before any panel is removed.
		/// </summary>
		private bool RemoveAllSelectedPaythod() {
			try {
				var memberCardUnlocked = false;
				if (!CancelAllMobilePay()) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Undoingmobilepaymentfailed").ToString()).show();
					return false;
				}
				if (!CancelAllXmdCoupon()) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Failedtocancelthecardcoupon").ToString()).show();
					return false;
				}
				if (!CancelAllMeiTuanShanHuiPay()) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Failedtocancelthecardcoupon").ToString()).show();
					return false;
				}
				if (!CancelAllWeiShengHuoCouponPay()) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Failedtocancelthecardcoupon").ToString()).show();
					return false;
				}
				if (!CancelAllGz()) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Undoingcreditaccountfailed").ToString()).show();
					return false;
				}
				if (!CancelAllQuickChargePay()) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Undoinstantchargecardconsumptionfailed").ToString()).show();
					return false;
				}
				if (!CancelAllICBCPay()) {
					Toast.makeText(mainGrid, Application.Current.TryFindResource("str_CancellationofICBCEpaymentfailed").ToString()).show();
					return false;
				}
				// Walks the children backwards so each removal does not shift indexes still to be
				// visited. Starting at Count - 4 leaves the last three children untouched. Payment
				// panels with pmid 25 are kept, and every other payment panel is logged and
				// removed.
				for (var index = payMethodWrap.Children.Count - 4; index >= 0; index--) {
					if (payMethodWrap.Children[index] is PayMethodResultPanel) {
						var payMethodResultPanel = payMethodWrap.Children[index] as PayMethodResultPanel;
						if (payMethodResultPanel.PayMethodModel.pmid != 25) {
							this.WriteLog(string.Format(Application.Current.TryFindResource("str_Freeorderoperationremoved0amount12").ToString(), payMethodResultPanel.PayMethodModel.pmname,
							payMethodResultPanel.PayAmount, payMethodResultPanel.MobilePayTradeNo));
							payMethodWrapChildrenRemoveVoid(payMethodResultPanel);
						}
					} else if (payMethodWrap.Children[index] is MemberCardPayResultPanel) {
						var memberCardPayResultPanel = payMethodWrap.Children[index] as MemberCardPayResultPanel;
						// Each member-card panel must be unlocked through the member service
						// before removal. A missing response, or an errcode other than 0 or 90029,
						// shows a reminder and returns false, and panels already removed stay
						// removed. On success the member info is cleared, the card number leaves
						// listMemCard, the panel is removed and MemberPayValidResult is reset.
						var gatewayModel = new MemberService().DealUnlock(new DealUnlockRequestModel {
							isstorecard = memberCardPayResultPanel.PaySuccessfulResultInfo.IsStoreCard,
							cashier_id = -1,
							cno = memberCardPayResultPanel.PaySuccessfulResultInfo.CardNumber,
							is_mall = 0
						}, true);
						if (gatewayModel == null || gatewayModel.list == null) {
							new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_202205161150").ToString(), 2).ShowDialog();
							return false;
						}
						if (gatewayModel.list.errcode != 0 && gatewayModel.list.errcode != 90029) {
							new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(gatewayModel.msg, 2).ShowDialog();
							return false;
						}
						memberCardUnlocked = true;
						RemoveMemberInfo();
						if (memberCardPayResultPanel != null) {
							listMemCard.Remove(memberCardPayResultPanel.PaySuccessfulResultInfo.CardNumber);
						}
						this.WriteLog(string.Format(Application.Current.TryFindResource("str_Freeorderremovalofmembershipcard0").ToString(), memberCardPayResultPanel.PaySuccessfulResultInfo.CardNumber));
						payWrapChildrenRemoveMemberVoid(memberCardPayResultPanel);
						MemberPayValidResult = -2;
					}
				}
				// After any card unlock, the bill is fetched again with member fields cleared
				// (dsid -1, no member number or expand discount) and FirstCardCouponExp is reset.
				// The first returned model replaces SAM_MenuModel. It then refreshes the
				// receivable (adding deposit_amount when syj is visible and checked), the
				// receipts, enableCouponPrice and the auxiliary screen.
				if (memberCardUnlocked) {
					var request = new AlreadyOrderRequestClass();
					request.membergrade = "";
					request.memberno = "";
					request.type = 1;
					request.tableno = TableNo;
					request.dsid = -1;
					request.dstype = 0;
					request.memberpricetype = 0;
					request.expanddiscount = 0D;
					request.expandid = null;
					request.expandscope = 0;
					request.savetype = 1;
					FirstCardCouponExp = null;
					string msg;
					string code;
					SAM_MenuModel = Api.GetMenuByTable(request, out msg, out code, true)[0];
					MemberPayValidResult = -2;
					if (SAM_MenuModel != null) {
						var useDeposit = syj.Visibility == Visibility.Visible && syj.IsChecked.Value;
						lbReceivable.Content = (SAM_MenuModel.totalconsume + (useDeposit ? deposit_amount : 0D)).ToString("0.00");
						SattxtReceiptsText();
						ThreePartyDiscountVoid(SAM_MenuModel);
						AuxiliaryScreenClass.SetFuPingBillDetail(SAM_MenuModel, 3, useDeposit ? 1 : 0);
					}
				}
				// payAlert is shown once fewer than five children remain.
				if (payMethodWrap.Children.Count < 5) {
					payAlert.Visibility = Visibility.Visible;
				}
				EXISTS_XINJIN = false;
				Change(false);
				this.WriteLog(Public.LoginNo + Application.Current.TryFindResource("str_Removedallpaymentmethods").ToString());
				return true;
			} catch (Exception ex) {
				this.WriteLog("RemoveAllSelectedPaythod出错" + ex.Message + ex.StackTrace + ex.InnerException);
				return false;
			}
		}
	}
}
