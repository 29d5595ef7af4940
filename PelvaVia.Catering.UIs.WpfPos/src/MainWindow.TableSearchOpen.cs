/*
 * Looks up a table number typed on the on-screen keypad and runs whichever action the checked mode
 * button selects: checkout, pre-checkout, quick print, customer print, or the default desk-click
 * handling. ToSearchTableToOpen drives the flow. It checks the carry-over notice, loads the table
 * into deskCls and a new Desk, blocks locked or WeChat-pending tables, and then branches by mode.
 * Shared-bill tables first go through a sub-bill chooser, and merged tables through GetWinType's
 * charge dialogs. Every dialog opened here pauses automatic table-status refresh on Loaded; the
 * dialogs that also hook Unloaded resume it there. BillTableUsing is called with a mode number
 * before each action, and with 0 on the refusal paths.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Menu;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos
{
	public partial class MainWindow : Window, IPluginHost, IComponentConnector
	{
		/// <summary>
		/// Shows a modal notice when the settle-accounts API reports 1, and opens the handover
		/// window if that notice returns true. Both branches return true, so callers always go on
		/// after the notice.
		/// </summary>
		private bool CarryoversFlag()
		{
			bool result;
			if (SettleAccounts.Api.CarryoversFlag() == 1)
			{
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK)
				{
					Owner = this,
					ShowInTaskbar = false
				};
				// Pausing refresh on Loaded and resuming on Unloaded keeps the table grid from
				// refreshing behind the modal notice.
				msgBox.Loaded += new RoutedEventHandler(autoTableStatusStarOrStop_Loaded);
				msgBox.Unloaded += new RoutedEventHandler(autoTableStatusStarOrStop_Unloaded);
				bool? dialogResult = msgBox.ShowDialog();
				if (dialogResult.Value)
				{
					OpenHandoverWindow();
				}
				result = true;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Shows the booking dialog for the given desk and returns its dialog result. Any exception
		/// is logged and turned into false.
		/// </summary>
		private bool OpenBooking(DeskClass deskCls)
		{
			bool result;
			try
			{
				UIs.WpfPos.OpenTable.BookingsWindow bookingswindow = new UIs.WpfPos.OpenTable.BookingsWindow(deskCls)
				{
					Background = 
					{
						Opacity = 0.7
					},
					Owner = this,
					ShowInTaskbar = false
				};
				bookingswindow.Loaded += new RoutedEventHandler(autoTableStatusStarOrStop_Loaded);
				bookingswindow.Unloaded += new RoutedEventHandler(autoTableStatusStarOrStop_Unloaded);
				bool? dialogResult = bookingswindow.ShowDialog();
				result = dialogResult.Value;
			}
			catch (Exception e)
			{
				WriteLog("OpenBooking出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Opens the ordering window for a table and returns true only after that window has been
		/// shown and closed. The call mode is 2 when CanPanZhanYong was set, and the flag is
		/// cleared so it applies to one call only; otherwise the mode is 1. When ShareTableFlag is
		/// off, the || short-circuits, BillTableUsing is skipped and the window opens directly.
		/// </summary>
		private bool OpenDishiesOrder(DeskClass CtrDeskCls, int source = 0)
		{
			bool result;
			try
			{
				int nn = 0;
				int pp = 1;
				if (this.CanPanZhanYong)
				{
					pp = 2;
					this.CanPanZhanYong = false;
				}
				else
				{
					pp = 1;
				}
				if (!setRequestsClass.ShareTableFlag || BillTableUsing(CtrDeskCls.strTableNo, "", Public.LoginNo, "", pp))
				{
					if (setRequestsClass.ShareTableFlag)
					{
						// On the shared-table path the menu must load for this table's area. If it
						// does not, the table is passed back to BillTableUsing with mode 0 before
						// the message, and the method returns false without opening the window.
						if (!PublicClass.DishesMenu_Load(CtrDeskCls.strTableNo, CtrDeskCls.resv_order, 1, true, 1))
						{
							BillTableUsing(CtrDeskCls.strTableNo, "", Public.LoginNo, "", 0);
							new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK)
							{
								Topmost = true,
								ShowInTaskbar = false
							}.ShowDialog();
							return false;
						}
						// ShareTableFlag is cleared only after a successful menu load, so the next
						// call takes the non-shared path.
						setRequestsClass.ShareTableFlag = false;
					}
					// The constructor reports through nn; a value of 1 means the window is closed
					// unshown and the method returns false.
					this.disheswindow = new UIs.WpfPos.dishes.DishesWindow(CtrDeskCls, out nn, source);
					this.disheswindow.IsEnabled = false;
					this.disheswindow.Owner = this;
					// Only Loaded is hooked here, so the status refresh is run directly once
					// ShowDialog returns.
					this.disheswindow.Loaded += new RoutedEventHandler(autoTableStatusStarOrStop_Loaded);
					this.disheswindow.ShowInTaskbar = false;
					if (nn == 1)
					{
						this.disheswindow.Close();
						return false;
					}
					this.disheswindow.ShowDialog();
					this.autoTableStatusTimerElapsedvoid();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				WriteLog("OpenDishiesOrder出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Clears the shared auto-refresh flag while a dialog that subscribed to this handler is on
		/// screen.
		/// </summary>
		private void autoTableStatusStarOrStop_Loaded(object sender, RoutedEventArgs e)
		{
			getfromWindowFlagClass.autoTableStatusStarOrStop = false;
		}

		/// <summary>
		/// Sets the auto-refresh flag back and queues one refresh through the dispatcher, so it
		/// runs after the unload event has finished instead of inside it.
		/// </summary>
		private void autoTableStatusStarOrStop_Unloaded(object sender, RoutedEventArgs e)
		{
			getfromWindowFlagClass.autoTableStatusStarOrStop = true;
			base.Dispatcher.BeginInvoke(new MainWindow.DelegateCheckOutOk(this.autoTableStatusTimerElapsedvoid), new object[0]);
		}

		/// <summary>
		/// Shows the pressed arrow image and rebinds the table grid one page back, passing 30 as
		/// the first argument. Focus then moves to the focus box so the grid does not keep keyboard
		/// focus. The null check on e lets other code call this handler with null arguments.
		/// </summary>
		private void left_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				this.left.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/left-on.png", UriKind.Relative));
				this.Binding(30, this.tableCurentPage - 1);
				this.focus.Focus();
			}
			catch (Exception ex)
			{
				WriteLog("left_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Restores the unpressed left-arrow image when the button is released.
		/// </summary>
		private void left_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.left.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/left.png", UriKind.Relative));
		}

		/// <summary>
		/// Mirror of left_MouseDown: pressed image, then a rebind one page forward with the same
		/// first argument of 30.
		/// </summary>
		private void right_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				this.right.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/right-on.png", UriKind.Relative));
				this.Binding(30, this.tableCurentPage + 1);
				this.focus.Focus();
			}
			catch (Exception ex)
			{
				WriteLog("right_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Restores the unpressed right-arrow image when the button is released.
		/// </summary>
		private void right_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.right.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/right.png", UriKind.Relative));
		}

		/// <summary>
		/// Edits TableNoToSearch as if the keypad were typing at the caret. An empty e.Num makes
		/// the whole event a no-op, including Delete and DeleteAll, so those keys must also carry
		/// non-empty text.
		/// </summary>
		private void num_calculator_NumClick(object sender, CalculatorArgs e)
		{
			try
			{
				string num = e.Num;
				if (!string.IsNullOrEmpty(num))
				{
					switch (e.KeyType)
					{
					case CalculatorKeyType.Num:
					case CalculatorKeyType.Point:
					{
						int caretIndex = this.TableNoToSearch.SelectionStart;
						// Replaces any selected text with the key text. For example, with "12",
						// the caret at 1 and no selection, key "5" gives "1"+"5"+"2" = "152", and
						// the caret moves to 2.
						this.TableNoToSearch.Text = this.TableNoToSearch.Text.Substring(0, caretIndex) + num + this.TableNoToSearch.Text.Substring(caretIndex + this.TableNoToSearch.SelectedText.Length);
						// The caret advances 2 only for the "00" key. Any other key text advances
						// it 1, so the keypad is assumed to send one character per key otherwise.
						if (num.Equals("00"))
						{
							caretIndex += 2;
						}
						else
						{
							caretIndex++;
						}
						this.TableNoToSearch.Focus();
						this.TableNoToSearch.Select(caretIndex, 0);
						break;
					}
					case CalculatorKeyType.Delete:
					{
						int caretIndex = this.TableNoToSearch.SelectionStart;
						// With a selection, the deletion starts at the caret and removes the
						// selection. Without one, it removes the single character before the
						// caret. For example, "152" with the caret at 2 becomes "12" with the
						// caret at 1.
						int selectionStart = (this.TableNoToSearch.SelectedText.Length > 0) ? caretIndex : (caretIndex - 1);
						// Pressing Delete at position 0 with nothing selected leaves the text
						// unchanged, which prevents a Substring call with -1.
						if (caretIndex != 0 || this.TableNoToSearch.SelectedText.Length > 0)
						{
							this.TableNoToSearch.Text = this.TableNoToSearch.Text.Substring(0, selectionStart) + this.TableNoToSearch.Text.Substring(caretIndex + this.TableNoToSearch.SelectedText.Length);
							this.TableNoToSearch.Focus();
							this.TableNoToSearch.Select(selectionStart, 0);
						}
						break;
					}
					// Clears both the hidden focus box and the search box.
					case CalculatorKeyType.DeleteAll:
						this.focus.Text = "";
						this.TableNoToSearch.Text = "";
						break;
					}
				}
			}
			catch (Exception ex)
			{
				WriteLog("num_calculator_NumClick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Submit on the keypad runs the same search as other entry points, and any failure is
		/// logged.
		/// </summary>
		private void num_calculator_SubmitClick(object sender, EventArgs e)
		{
			try
			{
				this.SearchTable();
			}
			catch (Exception ex)
			{
				WriteLog("num_calculator_SubmitClick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Refuses an empty table number with a toast; otherwise starts the full search-and-act
		/// flow.
		/// </summary>
		private void SearchTable()
		{
			try
			{
				if (this.TableNoToSearch.Text.ToString() != "")
				{
					this.ToSearchTableToOpen();
				}
				else
				{
					Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Pleaseenterthetablenumber").ToString()).show();
				}
			}
			catch (Exception e)
			{
				WriteLog("SearchTable出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
			}
		}

		/// <summary>
		/// Clears both text boxes, hides the keypad and parks focus on the focus box.
		/// </summary>
		private void num_calculator_CloseClick(object sender, EventArgs e)
		{
			try
			{
				this.focus.Text = "";
				this.TableNoToSearch.Text = "";
				this.num_calculator.Visibility = Visibility.Hidden;
				this.focus.Focus();
			}
			catch (Exception ex)
			{
				WriteLog("num_calculator_CloseClick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Decides which service-charge dialogs a merged bill needs, and returns true when the
		/// merge may go ahead. It scans deskCls.jointables and sets joinTablesInfo to the entry for
		/// the current table. It also sets biliService when any entry has value3 1, dingeService
		/// when any has value3 2, overZero when any quotaservice is positive, and noSameTea when
		/// adjacent tea values differ. These fields are only ever set true here; the callers reset
		/// them when this returns false.
		/// </summary>
		private bool GetWinType()
		{
			double recordTea = 0.0;
			bool result;
			try
			{
				for (int nn = 0; nn < this.deskCls.jointables.Count; nn++)
				{
					if (this.deskCls.strTableNo == this.deskCls.jointables[nn].tableno)
					{
						this.joinTablesInfo = this.deskCls.jointables[nn];
					}
					if (this.deskCls.jointables[nn].value3 == 1)
					{
						this.biliService = true;
					}
					else if (this.deskCls.jointables[nn].value3 == 2)
					{
						this.dingeService = true;
					}
					if (this.deskCls.jointables[nn].quotaservice > 0.0)
					{
						this.overZero = true;
					}
					// The nn > 0 guard skips comparing the first entry with the starting 0.0. For
					// example, tea values 5, 5, 8 set noSameTea at the third entry.
					if (nn > 0 && recordTea != this.deskCls.jointables[nn].tea)
					{
						this.noSameTea = true;
					}
					recordTea = this.deskCls.jointables[nn].tea;
				}
				// When a proportional charge and a positive fixed charge are both present, only
				// the special-charges dialog is shown, whatever the tea values.
				if (this.biliService && this.overZero)
				{
					bool? dialogResult = new SpecialChargesWindow(null, this.joinTablesInfo, this.noSameTea, this.biliService)
					{
						Owner = base.Owner,
						ShowInTaskbar = false,
						Background = 
						{
							Opacity = 0.7
						}
					}.ShowDialog();
					result = dialogResult.Value;
				}
				else if (!this.noSameTea && !this.biliService && this.dingeService && this.overZero)
				{
					CombineTableWindow combineTableWindow = new CombineTableWindow
					{
						Owner = base.Owner,
						ShowInTaskbar = false,
						Background = 
						{
							Opacity = 0.7
						}
					};
					// The chooser reports the selected gathering mode through OnSuccessed, which
					// stores it in getFormReturnsCls for the later settlement.
					combineTableWindow.OnSuccessed += delegate(int gathermode)
					{
						getFormReturnsCls.gathermode = gathermode;
					};
					bool? dialogResult = combineTableWindow.ShowDialog();
					result = dialogResult.Value;
				}
				else if (this.noSameTea && this.dingeService && !this.biliService)
				{
					bool? dialogResult = new SpecialChargesWindow(null, this.joinTablesInfo, this.noSameTea, this.biliService)
					{
						Owner = base.Owner,
						ShowInTaskbar = false,
						Background = 
						{
							Opacity = 0.7
						}
					}.ShowDialog();
					bool value = true;
					// The fixed-charge chooser only opens after the first dialog returns true and
					// a positive fixed charge exists. Otherwise the first dialog's answer is the result.
					if (dialogResult.GetValueOrDefault() == value && dialogResult != null && this.overZero)
					{
						CombineTableWindow combineTableWindow2 = new CombineTableWindow
						{
							Owner = base.Owner,
							ShowInTaskbar = false,
							Background = 
							{
								Opacity = 0.7
							}
						};
						combineTableWindow2.OnSuccessed += delegate(int gathermode)
						{
							getFormReturnsCls.gathermode = gathermode;
						};
						dialogResult = combineTableWindow2.ShowDialog();
						result = dialogResult.Value;
					}
					else
					{
						// A null dialog result counts as false here.
						result = dialogResult == true;
					}
				}
				else if (this.noSameTea && !this.dingeService)
				{
					bool? dialogResult = new SpecialChargesWindow(null, this.joinTablesInfo, this.noSameTea, this.biliService)
					{
						Owner = base.Owner,
						ShowInTaskbar = false,
						Background = 
						{
							Opacity = 0.7
						}
					}.ShowDialog();
					result = dialogResult.Value;
				}
				else
				{
					// No differing tea and no qualifying charge combination means the merge needs
					// no dialog.
					result = true;
				}
			}
			catch (Exception e)
			{
				BasicsStaticInformationClass.WriteLog("GetWinType出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
				result = false;
			}
			return result;
		}

		private void ToSearchTableToOpen()
		{
			try
			{
				// CarryoversFlag returns true in every case, so this only adds the carry-over
				// notice before the search goes on.
				if (this.CarryoversFlag())
				{
					Tables selectTableCls = new Tables();
					// ValidateTableExis fills selectTableCls through the out parameter when the
					// typed number matches a table.
					if (this.ValidateTableExis(out selectTableCls))
					{
						this.deskCls = new DeskClass();
						this.deskCls.servicename = selectTableCls.servicename;
						this.deskCls.strTableNo = selectTableCls.tableno;
						this.deskCls.strTableName = selectTableCls.tablename;
						this.deskCls.iPerNo = selectTableCls.member;
						this.deskCls.openMinute = selectTableCls.openMinute;
						this.deskCls.islock = selectTableCls.islock;
						this.deskCls.isweix = selectTableCls.isweix;
						this.deskCls.fBefAccount = selectTableCls.price;
						this.deskCls.contain = selectTableCls.contain;
						this.deskCls.tableid = selectTableCls.tableid;
						this.deskCls.blid = selectTableCls.blid;
						this.deskCls.value1 = selectTableCls.value1;
						this.deskCls.value2 = selectTableCls.value2;
						this.deskCls.value3 = selectTableCls.value3;
						this.deskCls.TStatus = selectTableCls.tablestatus;
						this.deskCls.shareflag = selectTableCls.shareflag;
						this.deskCls.nobillcount = selectTableCls.nobillcount;
						this.deskCls.dMinimum = selectTableCls.minimum;
						this.deskCls.teaname = selectTableCls.teaname;
						this.deskCls.dTea = selectTableCls.tea;
						this.deskCls.dQuotaService = selectTableCls.quotaservice;
						this.deskCls.groupno = selectTableCls.groupno;
						// A null join list is replaced by an empty list, so later Count checks and
						// GetWinType never see null.
						if (selectTableCls.jointables != null)
						{
							this.deskCls.jointables = selectTableCls.jointables;
						}
						else
						{
							this.deskCls.jointables = new List<JoinTablesInfo>();
						}
						this.deskCls.yudingmembers = selectTableCls.yudingmembers;
						this.deskCls.yudingname = selectTableCls.yudingname;
						this.deskCls.yudingphone = selectTableCls.yudingphone;
						this.deskCls.yudingtables = selectTableCls.yudingtables;
						this.deskCls.yudingtime = selectTableCls.yudingtime;
						this.deskCls.resv_order = selectTableCls.resv_order;
						this.deskCls.strMessage = selectTableCls.billmessage;
						this.deskCls.totalconsume = selectTableCls.totalconsume;
						this.deskCls.owedamount = selectTableCls.owedamount;
						this.deskCls.handlechangeamount = selectTableCls.handlechangeamount;
						this.deskCls.yidingconfirm = selectTableCls.yidingconfirm;
						this.desk = new Desk();
						this.desk.deskClass = this.deskCls;
						this.desk.Desk_Load(this.deskCls);
						// The first status row with the same table number overrides shareflag and
						// nobillcount, because the later checks depend on those two values.
						foreach (TableStatusReturnClass item in this.tableStatusRequestCls)
						{
							if (item.tableno == this.deskCls.strTableNo)
							{
								this.deskCls.shareflag = item.shareflag;
								this.deskCls.nobillcount = item.nobillcount;
								break;
							}
						}
						// TabIndex holds the table id and Tag holds the table status; the fallback
						// desk-click handler receives this desk.
						this.desk.TabIndex = this.deskCls.tableid;
						this.desk.Tag = this.deskCls.TStatus;
						// The search box is reset before any action runs, so every branch below,
						// including early returns, leaves it reset.
						this.TableNoToSearchInit();
						// A locked table is checked before a pending WeChat order, and either one
						// stops the search with a toast.
						if (this.desk.deskClass.islock == 1)
						{
							Toast.makeText(this.grdDesk, this.deskCls.strTableNo + Application.Current.TryFindResource("str_Thetablecustomerischeckingoutpleasedontoperatethetable").ToString()).show();
						}
						else if (this.desk.deskClass.isweix == 1)
						{
							Toast.makeText(this.grdDesk, this.deskCls.strTableNo + Application.Current.TryFindResource("str_ThetableiswaitingtoconfirmtheWeChatorderOpentableisnotallowed").ToString()).show();
						}
						else
						{
							// The mode buttons are tested in order: checkout, pre-checkout, quick
							// print and customer print. If none is checked, the flow falls back to
							// treating the search as a click on the desk.
							bool? isChecked = this.rb_checkout.IsChecked;
							if (isChecked.Value)
							{
								// Status 1 with no unbilled bills is refused before any dialog
								// opens.
								if (this.deskCls.TStatus == 1 && this.deskCls.nobillcount == 0)
								{
									Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Thetablehasbeenclosedtotheopenstationandcannotbeoperated").ToString()).show();
									return;
								}
								// A shared table first asks which sub-bill to act on. Selecting
								// one replaces deskCls with the chosen bill's desk. Cancelling
								// returns, type 2 clears the table, and type 3 opens a new bill.
								// Any other type falls through to the checkout below.
								if (this.deskCls.shareflag > 0)
								{
									bool is_ok = false;
									int opreattype = 0;
									RangedTableOpreat r = new RangedTableOpreat(this.deskCls.strTableNo);
									r.SelectChange += delegate(DeskClass deskcls, bool is_select, int opreatType)
									{
										is_ok = is_select;
										opreattype = opreatType;
										if (is_select)
										{
											this.deskCls = deskcls;
										}
									};
									r.Owner = this;
									r.Background.Opacity = 0.7;
									r.ShowInTaskbar = false;
									r.Loaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Loaded);
									r.Unloaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Unloaded);
									r.ShowDialog();
									if (!is_ok)
									{
										return;
									}
									if (opreattype == 2)
									{
										this.CleanTable(this.deskCls.strTableNo);
										return;
									}
									if (opreattype == 3)
									{
										string repeatNoOut = "";
										// OpenTable returns the new bill's table number in
										// repeatNoOut. The waiter globals are set to the current
										// login, the keypad is closed, and the ordering window
										// opens with source 1 for that number. The view then
										// switches back to open-table mode.
										if (this.OpenTable(Public.LoginNo, this.deskCls.strTableNo, 0, 1, Public.LoginNo, "", "", "", out repeatNoOut, true))
										{
											WaiterNos.openFlag = 1;
											WaiterNos.WaiterNo = Public.LoginNo;
											WaiterNos.WaiterName = Public.loginName;
											this.ImgClose_MouseDown(null, null);
											this.desk.deskClass.strTableNo = repeatNoOut;
											this.OpenDishiesOrder(this.desk.deskClass, 1);
											this.rb_openTable_Click(null, null);
										}
										return;
									}
								}
								// The privilege check happens after the sub-bill chooser, so a
								// user without checkout rights can still clear or open a bill
								// there.
								if (APICommons.ValidatePrivilege("CheckingOuting"))
								{
									// A merge is needed only when the table belongs to a group
									// with more than one joined entry. The list shown starts with
									// the current table, and tableNoList gets only the other
									// members of the same group. For example, "A1" with no name
									// and joined "A2" named "Hall" display as 【A1】【A2-Hall】.
									if (this.deskCls.groupno > 0 && this.deskCls.jointables != null && this.deskCls.jointables.Count > 1)
									{
										List<string> tableNoList = new List<string>();
										List<string> displayTableList = new List<string>();
										if (string.IsNullOrEmpty(this.deskCls.strTableName))
										{
											displayTableList.Add(string.Format("【{0}】", this.deskCls.strTableNo));
										}
										else
										{
											displayTableList.Add(string.Format("【{0}-{1}】", this.deskCls.strTableNo, this.deskCls.strTableName));
										}
										foreach (JoinTablesInfo joinedTable in this.deskCls.jointables)
										{
											if (joinedTable.groupno == this.deskCls.groupno && joinedTable.tableno != this.deskCls.strTableNo)
											{
												tableNoList.Add(joinedTable.tableno);
												if (string.IsNullOrEmpty(joinedTable.tablename))
												{
													displayTableList.Add(string.Format("【{0}】", joinedTable.tableno));
												}
												else
												{
													displayTableList.Add(string.Format("【{0}-{1}】", joinedTable.tableno, joinedTable.tablename));
												}
											}
										}
										// UnionTabelMsg gets mode 2 here for checkout; the
										// pre-checkout branch passes 1.
										UnionTabelMsg unionTabelMsg = new UnionTabelMsg(2, displayTableList);
										unionTabelMsg.Loaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Loaded);
										unionTabelMsg.Unloaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Unloaded);
										unionTabelMsg.Owner = this;
										unionTabelMsg.ShowInTaskbar = false;
										isChecked = unionTabelMsg.ShowDialog();
										if (isChecked.Value)
										{
											// A refused or cancelled charge dialog clears all four
											// charge fields and abandons the checkout before
											// anything is merged.
											if (!this.GetWinType())
											{
												this.biliService = false;
												this.dingeService = false;
												this.noSameTea = false;
												this.overZero = false;
												return;
											}
											string PrintCon;
											string ErrMsg;
											MergeTableClass mergeTableClass = new MergeTableClass
											{
												epno = Public.LoginNo,
												tableno = this.deskCls.strTableNo,
												isplot = 0,
												type = 1,
												mergetablenolist = tableNoList
											};
											// On a successful merge, the table goes to
											// BillTableUsing with mode 3 and then to the checkout
											// screen with the same mode. A failed merge shows the
											// returned error text.
											if (this.MergeTable(mergeTableClass, out PrintCon, out ErrMsg))
											{
												if (this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 3))
												{
													this.PreCheckOutOrPayCheckOutToAlreadyOrder(this.deskCls.strTableNo, this.deskCls.strTableName, 3, true);
												}
											}
											else
											{
												new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), ErrMsg, MsgBoxButton.OK)
												{
													Owner = this,
													ShowInTaskbar = false
												}.ShowDialog();
											}
										}
									}
									else if (this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 3))
									{
										this.PreCheckOutOrPayCheckOutToAlreadyOrder(this.deskCls.strTableNo, this.deskCls.strTableName, 3, true);
									}
								}
								else
								{
									// Without checkout rights, the table is passed back with mode
									// 0 before the refusal toast.
									this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 0);
									Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Youdonothavecheckoutauthority").ToString()).show();
								}
							}
							else
							{
								// Pre-checkout follows the checkout flow step for step, with mode
								// 2, the PreCheckingOuting privilege and merge-dialog mode 1.
								isChecked = this.rb_preCheckout.IsChecked;
								if (isChecked.Value)
								{
									if (this.deskCls.TStatus == 1 && this.deskCls.nobillcount == 0)
									{
										Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Thetablehasbeenclosedtotheopenstationandcannotbeoperated").ToString()).show();
										return;
									}
									// Shared-table sub-bill selection works as in the checkout
									// branch: cancel returns, 2 clears the table, 3 opens a new
									// bill and its order.
									if (this.deskCls.shareflag > 0)
									{
										bool is_ok = false;
										int opreattype = 0;
										RangedTableOpreat r2 = new RangedTableOpreat(this.deskCls.strTableNo);
										r2.SelectChange += delegate(DeskClass deskcls, bool is_select, int opreatType)
										{
											is_ok = is_select;
											opreattype = opreatType;
											if (is_select)
											{
												this.deskCls = deskcls;
											}
										};
										r2.Owner = this;
										r2.Background.Opacity = 0.7;
										r2.ShowInTaskbar = false;
										r2.Loaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Loaded);
										r2.Unloaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Unloaded);
										r2.ShowDialog();
										if (!is_ok)
										{
											return;
										}
										if (opreattype == 2)
										{
											this.CleanTable(this.deskCls.strTableNo);
											return;
										}
										if (opreattype == 3)
										{
											string repeatNoOut2 = "";
											if (this.OpenTable(Public.LoginNo, this.deskCls.strTableNo, 0, 1, Public.LoginNo, "", "", "", out repeatNoOut2, true))
											{
												WaiterNos.openFlag = 1;
												WaiterNos.WaiterNo = Public.LoginNo;
												WaiterNos.WaiterName = Public.loginName;
												this.ImgClose_MouseDown(null, null);
												this.desk.deskClass.strTableNo = repeatNoOut2;
												this.OpenDishiesOrder(this.desk.deskClass, 1);
												this.rb_openTable_Click(null, null);
											}
											return;
										}
									}
									// The pre-checkout privilege is checked after the sub-bill
									// chooser, as in checkout.
									if (APICommons.ValidatePrivilege("PreCheckingOuting"))
									{
										if (this.deskCls.groupno > 0 && this.deskCls.jointables != null && this.deskCls.jointables.Count > 1)
										{
											List<string> tableNoList2 = new List<string>();
											List<string> displayTableList2 = new List<string>();
											if (string.IsNullOrEmpty(this.deskCls.strTableName))
											{
												displayTableList2.Add(string.Format("【{0}】", this.deskCls.strTableNo));
											}
											else
											{
												displayTableList2.Add(string.Format("【{0}-{1}】", this.deskCls.strTableNo, this.deskCls.strTableName));
											}
											foreach (JoinTablesInfo joinedTable in this.deskCls.jointables)
											{
												if (joinedTable.groupno == this.deskCls.groupno && joinedTable.tableno != this.deskCls.strTableNo)
												{
													tableNoList2.Add(joinedTable.tableno);
													if (string.IsNullOrEmpty(joinedTable.tablename))
													{
														displayTableList2.Add(string.Format("【{0}】", joinedTable.tableno));
													}
													else
													{
														displayTableList2.Add(string.Format("【{0}-{1}】", joinedTable.tableno, joinedTable.tablename));
													}
												}
											}
											UnionTabelMsg unionTabelMsg2 = new UnionTabelMsg(1, displayTableList2);
											unionTabelMsg2.Loaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Loaded);
											unionTabelMsg2.Unloaded += new RoutedEventHandler(this.autoTableStatusStarOrStop_Unloaded);
											unionTabelMsg2.Owner = this;
											unionTabelMsg2.ShowInTaskbar = false;
											isChecked = unionTabelMsg2.ShowDialog();
											if (isChecked.Value)
											{
												// A false result from GetWinType resets the charge
												// fields and stops before the merge request.
												if (!this.GetWinType())
												{
													this.biliService = false;
													this.dingeService = false;
													this.noSameTea = false;
													this.overZero = false;
													return;
												}
												string PrintCon2;
												string ErrMsg2;
												MergeTableClass mergeTableClass2 = new MergeTableClass
												{
													epno = Public.LoginNo,
													tableno = this.deskCls.strTableNo,
													isplot = 0,
													type = 1,
													mergetablenolist = tableNoList2
												};
												// Merge, then BillTableUsing with mode 2, then the
												// pre-checkout screen; a merge failure shows
												// ErrMsg2.
												if (this.MergeTable(mergeTableClass2, out PrintCon2, out ErrMsg2))
												{
													if (this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 2))
													{
														this.PreCheckOutOrPayCheckOutToAlreadyOrder(this.deskCls.strTableNo, this.deskCls.strTableName, 2, true);
													}
												}
												else
												{
													new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), ErrMsg2, MsgBoxButton.OK)
													{
														Owner = this,
														ShowInTaskbar = false
													}.ShowDialog();
												}
											}
										}
										else if (this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 2))
										{
											this.PreCheckOutOrPayCheckOutToAlreadyOrder(this.deskCls.strTableNo, this.deskCls.strTableName, 2, true);
										}
									}
									else
									{
										// The refusal path passes mode 0 before showing the
										// missing-privilege toast.
										this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 0);
										Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Youhavenopresettlementauthority").ToString()).show();
									}
								}
								else
								{
									// Quick print does no shared-table or merge handling. It
									// refuses a closed table and any table with more than one
									// unbilled bill, then uses mode 4 and returns to open-table
									// mode.
									isChecked = this.rb_quickPrint.IsChecked;
									if (isChecked.Value)
									{
										if (this.deskCls.TStatus == 1 && this.deskCls.nobillcount == 0)
										{
											Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Thetablehasbeenclosedtotheopenstationandcannotbeoperated").ToString()).show();
										}
										else if (this.deskCls.nobillcount > 1)
										{
											Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Thetablehasmultipleoutstandingbillsandcannotbeoperated").ToString()).show();
										}
										else if (APICommons.ValidatePrivilege("SportPreCheckingOuting"))
										{
											if (this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 4))
											{
												this.PreCheckOutOrPayCheckOutToAlreadyOrder(this.deskCls.strTableNo, this.deskCls.strTableName, 4, true);
												this.rb_openTable_Click(null, null);
											}
										}
										else
										{
											// Here the toast is shown before the mode-0 call, the
											// reverse of the other refusal paths.
											Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Youdonthavequickprintauthority").ToString()).show();
											this.BillTableUsing(this.deskCls.strTableNo, "", Public.LoginNo, "", 0);
										}
									}
									else
									{
										isChecked = this.rb_btnCustomer.IsChecked;
										if (isChecked.Value)
										{
											// Customer print needs no privilege check or bill-mode
											// call; the view then returns to open-table mode.
											this.CustomerPrint(this.deskCls.strTableNo);
											this.rb_openTable_Click(null, null);
										}
										else
										{
											// With no mode button checked, the desk built above is
											// handed to the desk-click handler, with null event
											// arguments.
											this.ctrDesk_MouseLeftButtonUp(this.desk, null);
										}
									}
								}
							}
						}
					}
					else
					{
						// An unknown table number gets a toast. With the full keyboard, both boxes
						// are cleared and focus returns to the search box; otherwise the search UI
						// is reset through TableNoToSearchInit.
						Toast.makeText(this.grdDesk, Application.Current.TryFindResource("str_Thetabledoesnotexistpleasereenter").ToString()).show();
						if (Public.isFullKeyboard)
						{
							this.focus.Text = "";
							this.TableNoToSearch.Text = "";
							this.TableNoToSearch.Focus();
						}
						else
						{
							this.TableNoToSearchInit();
						}
					}
				}
			}
			catch (Exception e)
			{
				WriteLog("ToSearchTableToOpen出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
			}
		}
	}
}
