/*
 * Runs the point-of-sale window for online takeaway orders: a new-order tab where staff accept or
 * reject incoming orders, and a record tab that pages through handled orders one at a time. Every
 * list comes from TakeOutFoodService.GetTakeOutBill through GetTakeOutbillList, which builds the
 * on-screen controls on the dispatcher and wires their buttons back to handlers in this class.
 * Those handlers re-check or change an order's status on the server, then reload the checked tab
 * so the screen follows the server. A worker loop started after the first render reloads the
 * record tab every ten seconds and pauses while isHandle is set. Shared fields carry the active
 * filters, the paging position and the selected order id from one reload to the next.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.TakeOutFood;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls.Infrastructure;
using PelvaVia.Catering.WpfControls.TakeOutFoodCtl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
	/// <summary>
	/// TakeOutOnlineRetailersWindow.xaml 的交互逻辑
	/// </summary>
	public partial class TakeOutOnlineRetailersWindow : Window
	{
		/// <summary>
		/// Lower-cased Name of WindowStatic, taken in the constructor's dispatcher call.
		/// </summary>
		private string winDowTitleName
		{
			get;
			set;
		}

		/// <summary>
		/// Latest order list returned by the server. GetTakeOutbillList and GetTakeOutbillCheck
		/// both overwrite it, so after an accept or reject status check it holds that lookup's
		/// result rather than the new-order list.
		/// </summary>
		private List<setwaimaiorderReturnsClass> setWaimaiorderReturnsList = new List<setwaimaiorderReturnsClass>();

		/// <summary>
		/// Record-tab list after the status filter. pageNum indexes into it, and the up and down
		/// arrows redraw from it without another server call.
		/// </summary>
		private List<setwaimaiorderReturnsClass> setWaimaiorderReturnsOrderbyList = new List<setwaimaiorderReturnsClass>();

		/// <summary>
		/// Set only inside GetTakeOutbillList, to the list the server returned, as the source that
		/// the filtered record list is copied from.
		/// </summary>
		private List<setwaimaiorderReturnsClass> setWaimaiorderReturnsTempList = new List<setwaimaiorderReturnsClass>();

		/// <summary>
		/// The window found as the last entry of Application.Current.Windows while the constructor
		/// runs.
		/// </summary>
		private Window WindowStatic;

		/// <summary>
		/// Holds the last new-order control created by LoadNewTakeOutFoodList. Each pass of its
		/// loop replaces it, so it does not track the selected order.
		/// </summary>
		private NewTakeOutFoodlistControl NewTakeOutFoodlistCtl;

		/// <summary>
		/// Last dish-line control built for either detail pane; it is reassigned for every row.
		/// </summary>
		private itemsControl itemsCtl;

		/// <summary>
		/// Last record control built by LoadTakeOutFoodRecordList. It is the one on screen, because
		/// each page holds one order.
		/// </summary>
		private TakeOutFoodlistRecordCtl TakeOutFoodlistRecordCtl;

		/// <summary>
		/// Next free grid row, shared by the new-order list and both dish panes. Each builder
		/// resets it to 0 before it fills its grid, so the value means something only during one
		/// build.
		/// </summary>
		private int dishesListYRow = 0;

		public bool dTimer10sTrueFalse = false;

		private string json = "";

		/// <summary>
		/// Auto-receive setting from the eco configuration, kept as text. A value of "1" hides
		/// accept and reject on most new orders, and it stays "0" when the configuration call
		/// fails.
		/// </summary>
		public string isautoreceiveString
		{
			get;
			set;
		} = "0";


		/// <summary>
		/// Courier id reported by the last TakeawayWindow through OnSuccessed. It keeps its
		/// previous value if a dialog closes without reporting one.
		/// </summary>
		public int deliveryId = 0;

		/// <summary>
		/// Record-tab filter values, one per filter row, taken from the TabIndex of the checked
		/// radio button in that row. Each stays -1 until a button in its row is first checked.
		/// </summary>
		private int OrderSourceIndex = -1;

		private int OrderStatusIndex = -1;

		private int OrderTypeIndex = -1;

		/// <summary>
		/// orderid of the order last shown or acted on in the record tab. GetTakeOutbillList uses
		/// it to reopen that order's page after a reload, and an empty value means start at page 0.
		/// </summary>
		private string TakeOutFoodRecordOnOrderid = "";

		/// <summary>
		/// Status read back by GetTakeOutbillCheck for RejectOrAcceptClick; -11 means the lookup
		/// failed.
		/// </summary>
		private int tofbstaturs;

		/// <summary>
		/// Zero-based index of the order shown in the record tab. pageCount below is the number of
		/// orders in the filtered list.
		/// </summary>
		private int pageNum;

		private int pageCount;

		/// <summary>
		/// One service instance is used both by the UI thread and by the background poll.
		/// </summary>
		private TakeOutFoodService takeOutFoodService = new TakeOutFoodService();

		/// <summary>
		/// Keeps the background poll running until the Closed handler clears it.
		/// </summary>
		private bool isRun = true;

		/// <summary>
		/// Set while Cancelbtn_Click runs so the poll holds off.
		/// </summary>
		private bool isHandle = false;

		/// <summary>
		/// Re-entry guards for the dispatch and recall buttons. Their handlers are bound to both
		/// Click and TouchDown, so one press can raise two calls.
		/// </summary>
		private bool isClickBool = false;

		private bool isCancelClickBool = false;

		/// <summary>
		/// Builds the window through TakeOutOnlineRetailersLoad, reads the auto-receive setting,
		/// then hooks the render and close events. showFlag always comes back true, because
		/// TakeOutOnlineRetailersLoad has no path that returns false.
		/// </summary>
		public TakeOutOnlineRetailersWindow(List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist, bool NewOrderOrRecords, out bool showFlag)
		{
			// Resets the shared pickup minutes so a value left by an earlier window is not sent
			// with this window's accepts.
			getfromWindowFlagClass.minutes = 0;
			ShortcutMenu.CurrentShortcutMenuWindow = 3;
			// The configuration request below runs after this load, so isautoreceiveString still
			// holds "0" for any list built while loading.
			showFlag = TakeOutOnlineRetailersLoad(setwaimaiorderReturnslist, NewOrderOrRecords);
			// Dispatcher.Invoke called on the window's own thread runs the delegate at once, so
			// WindowStatic is set before the constructor goes on.
			base.Dispatcher.Invoke(new Action(delegate
			{
				// This takes the most recently opened application window as this one. It is read
				// on the dispatcher thread.
				WindowStatic = Application.Current.Windows[Application.Current.Windows.Count - 1];
				winDowTitleName = WindowStatic.Name.ToLower();
			}));
			// Requests the eco configuration for this store with a limit of 1.
			TakeOutGetwaimaiorderClass takeOutGetwaimaiorderClass = new TakeOutGetwaimaiorderClass();
			takeOutGetwaimaiorderClass.store_id = Public.OgnNo;
			takeOutGetwaimaiorderClass.limit = 1;
			string msg = "";
			string code = "";
			GetEcoConfigClass getEcoConfigClass = takeOutFoodService.Getecoconfig(takeOutGetwaimaiorderClass);
			if (getEcoConfigClass != null)
			{
				msg = getEcoConfigClass.msg;
				code = getEcoConfigClass.code;
			}
			// A null response leaves code empty. That also takes this branch and shows an empty
			// message.
			if (code != "0")
			{
				// No Owner is set on this box while the window is still being built; it is made
				// topmost and kept out of the taskbar.
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
				msgBox.Topmost = true;
				msgBox.ShowInTaskbar = false;
				msgBox.ShowDialog();
			}
			else
			{
				// Auto-receive is only taken from the config when the call succeeded. Otherwise it
				// keeps the default of "0".
				isautoreceiveString = getEcoConfigClass.isautoreceive;
			}
			// After the first render, exceptional printer handling runs once on a worker thread,
			// off the UI thread.
			base.ContentRendered += delegate
			{
				Task.Factory.StartNew(delegate
				{
					Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
				});
			};
			// Background poll for the record tab. It calls GetTakeOutbillList from the worker
			// thread, and that method moves its UI work onto the dispatcher itself.
			base.ContentRendered += delegate
			{
				Task.Factory.StartNew(delegate
				{
					while (isRun)
					{
						try
						{
							// While a cancel dialog is open the poll waits, so a refresh cannot
							// rebuild the record list under the dialog.
							while (isHandle)
							{
								Thread.Sleep(1000);
							}
							// The record view is refreshed every 10 seconds, and only when the
							// record tab is selected. Reading the UI state has to go through the
							// Dispatcher because this runs on a worker thread.
							Thread.Sleep(10000);
							// Closing the window during the sleep ends the loop before any further
							// server call.
							if (!isRun)
							{
								break;
							}
							string txtTakeOutFoodSearch = "";
							bool isCheck = false;
							// The search text and the tab state are read together in one
							// dispatcher call, then used on the worker thread.
							Dispatcher.Invoke(new Action(delegate
							{
								if (TakeOutFoodSearch.Text.Length == 0)
								{
									txtTakeOutFoodSearch = "";
								}
								else
								{
									txtTakeOutFoodSearch = TakeOutFoodSearch.Text;
								}
								isCheck = NewTakeOutOrder.IsChecked.Value;
							}));
							if (!isCheck)
							{
								// Uses the record tab's three filter indices, the same call that
								// TakeOutFoodSearchbtn_MouseDown makes for that tab.
								GetTakeOutbillList(newOrderOrReturns: false, txtTakeOutFoodSearch, OrderSourceIndex, OrderStatusIndex, OrderTypeIndex);
							}
						}
						catch
						{
							// Any exception in a pass is swallowed. The loop sleeps one second and
							// carries on while isRun is true.
							Thread.Sleep(1000);
						}
					}
				});
			};
			// Closing the window stops the poll the next time it checks isRun, at most one sleep
			// later.
			base.Closed += delegate
			{
				isRun = false;
			};
		}

		/// <summary>
		/// Loads the XAML content, fills the three filter rows and opens the requested tab. Opening
		/// a tab runs the search handler, which fetches that tab's orders from the server.
		/// </summary>
		public bool TakeOutOnlineRetailersLoad(List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist, bool NewOrderOrRecords)
		{
			// InitializeComponent runs here rather than directly in the constructor, so the named
			// elements used below exist only after this line.
			InitializeComponent();
			base.ResizeMode = ResizeMode.NoResize;
			// The width is set to the primary screen width, and the resize and activate handlers
			// keep the window maximized.
			base.Width = SystemParameters.PrimaryScreenWidth;
			dTimer10sTrueFalse = false;
			setWaimaiorderReturnsList = setwaimaiorderReturnslist;
			if (setwaimaiorderReturnslist != null && setwaimaiorderReturnslist.Count > 0)
			{
				// BeginInvoke at Background priority queues the build of the list passed in,
				// instead of building it inside the constructor.
				NewTakeOutFoodList.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadNewTakeOutFoodListDelegate(LoadNewTakeOutFoodList), setwaimaiorderReturnslist);
				spNone.Visibility = Visibility.Collapsed;
				NewTakeOutFood.Visibility = Visibility.Visible;
			}
			else
			{
				txtNone.Text = Application.Current.TryFindResource("str_Nonewtakeawayorders").ToString();
				spNone.Visibility = Visibility.Visible;
				NewTakeOutFood.Visibility = Visibility.Hidden;
			}
			// Each filter row has one choice tagged "1" ("All", index -11), which starts checked.
			// The index passed is the value sent to the server as that filter.
			RetailersSelectLoad("OrderSource", 1, -11, Application.Current.TryFindResource("str_All").ToString(), RetailersInEffect: true, "1");
			RetailersSelectLoad("OrderSource", 2, 5, Application.Current.TryFindResource("str_Baidutakeaway").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderSource", 3, 9, Application.Current.TryFindResource("str_MEITUANtakeaway").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderSource", 4, 10, Application.Current.TryFindResource("str_ELEMEtakeaway").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderSource", 5, 3, Application.Current.TryFindResource("str_Othertakeaway").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderStatus", 1, -11, Application.Current.TryFindResource("str_All").ToString(), RetailersInEffect: true, "1");
			RetailersSelectLoad("OrderStatus", 2, 19, Application.Current.TryFindResource("str_Orderreceived").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderStatus", 3, 25, Application.Current.TryFindResource("str_Orderissued").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderStatus", 4, 5, Application.Current.TryFindResource("str_Completed").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderStatus", 5, 18, Application.Current.TryFindResource("str_Invalidorder").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderType", 1, -11, Application.Current.TryFindResource("str_All").ToString(), RetailersInEffect: true, "1");
			RetailersSelectLoad("OrderType", 2, 1, Application.Current.TryFindResource("str_Onlinepayments").ToString(), RetailersInEffect: true, "-1");
			RetailersSelectLoad("OrderType", 3, 0, Application.Current.TryFindResource("str_Offlinepayments").ToString(), RetailersInEffect: true, "-1");
			// NewOrderOrRecords picks the tab: true opens new orders and false opens records. Both
			// click handlers get null arguments, so they skip the sender and Handled steps and go
			// straight to the search.
			if (NewOrderOrRecords)
			{
				NewTakeOutOrder.IsChecked = true;
				TakeOutOrderRecord.IsChecked = false;
				NewTakeOutOrder_Click(null, null);
			}
			else
			{
				NewTakeOutOrder.IsChecked = false;
				TakeOutOrderRecord.IsChecked = true;
				TakeOutOrderRecord_Click(null, null);
			}
			return true;
		}

		/// <summary>
		/// Adds one filter choice to the row named by SPName, at grid column Coli. The radio button
		/// gets its handlers before the "1"-tagged choice is checked, so that first check already
		/// runs radDX_Checked and sets the row's filter index. An SPName other than the three row
		/// names adds nothing to the window.
		/// </summary>
		private void RetailersSelectLoad(string SPName, int Coli, int RetailersIndex, string RetailersTypeName, bool RetailersInEffect, string radDxTag)
		{
			RetailersSelectControl retailersSelectControl = new RetailersSelectControl(new TakeOutFoodRetailersSelectClass
			{
				RetailersIndex = RetailersIndex,
				RetailersTypeName = RetailersTypeName,
				RetailersInEffect = RetailersInEffect,
				OrderGroupName = SPName
			});
			// FindName looks for radDX inside the select control; if it is not found, the choice
			// is added with no handlers and no tag.
			if (retailersSelectControl.FindName("radDX") is RadioButton radioButton)
			{
				radioButton.Tag = radDxTag;
				radioButton.Checked += radDX_Checked;
				radioButton.TouchDown += radDX_Checked;
				radioButton.GotFocus += radDx_GotFocus;
				if (radioButton.Tag.ToString() == "1")
				{
					radioButton.IsChecked = true;
				}
			}
			Grid.SetColumn(retailersSelectControl, Coli);
			if (SPName == "OrderSource")
			{
				OrderSource.Children.Add(retailersSelectControl);
			}
			else if (SPName == "OrderStatus")
			{
				OrderStatus.Children.Add(retailersSelectControl);
			}
			else if (SPName == "OrderType")
			{
				OrderType.Children.Add(retailersSelectControl);
			}
		}

		/// <summary>
		/// Focusing a filter choice checks it, which raises Checked and so updates the filter
		/// index.
		/// </summary>
		private void radDx_GotFocus(object sender, RoutedEventArgs e)
		{
			(sender as RadioButton).IsChecked = true;
		}

		/// <summary>
		/// Stores the chosen filter in the field that matches the button's GroupName. It is also
		/// bound to TouchDown. Setting IsChecked on a button that is already checked does not raise
		/// Checked again, so the call inside does not loop.
		/// </summary>
		private void radDX_Checked(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			RadioButton radioButton = sender as RadioButton;
			if (radioButton != null)
			{
				radioButton.IsChecked = true;
				if (radioButton.GroupName == "OrderSource")
				{
					// The filter value is carried on the radio button's TabIndex, which the select
					// control is expected to set from RetailersIndex.
					OrderSourceIndex = int.Parse(radioButton.TabIndex.ToString());
				}
				else if (radioButton.GroupName == "OrderStatus")
				{
					OrderStatusIndex = int.Parse(radioButton.TabIndex.ToString());
				}
				else if (radioButton.GroupName == "OrderType")
				{
					OrderTypeIndex = int.Parse(radioButton.TabIndex.ToString());
				}
			}
		}

		/// <summary>
		/// Rebuilds the new-order column with one NewTakeOutFoodlistControl per order, wires each
		/// one to the selection and accept/reject handlers, then selects the first order. An empty
		/// list instead blanks the detail pane, with diners shown as "1" and money fields as
		/// "0.00".
		/// </summary>
		private void LoadNewTakeOutFoodList(List<setwaimaiorderReturnsClass> JsonModellist)
		{
			NewTakeOutFoodList.Children.Clear();
			int count = JsonModellist.Count;
			if (count > 0)
			{
				dishesListYRow = 0;
				for (int i = 0; i < count; i++)
				{
					setwaimaiorderReturnsClass setwaimaiorderReturnsClass = JsonModellist[i];
					// Each order control gets its own row, counted by dishesListYRow from 0.
					NewTakeOutFoodList.RowDefinitions.Add(new RowDefinition());
					NewTakeOutFoodlistCtl = new NewTakeOutFoodlistControl(setwaimaiorderReturnsClass);
					NewTakeOutFoodlistCtl.MouseLeftButtonDown += NewTakeOutFoodlistCtl_MouseDown;
					NewTakeOutFoodlistCtl.TouchDown += NewTakeOutFoodlistCtl_MouseDown;
					if (NewTakeOutFoodlistCtl.FindName("Acceptbtn") is Button button)
					{
						// Click and TouchDown both call the same handler, so one touch may run it
						// twice. Each run re-checks the order's status on the server first, so the
						// second run finds the order already handled.
						button.Click += Acceptbtn_Click;
						button.TouchDown += Acceptbtn_Click;
						// When auto-receive is on, accept and reject are shown only for source 86
						// orders with ordertype 2. Every other order is expected to be accepted
						// automatically.
						if (TakeOutFoodApiClass.AutoreceiveType == 1 || isautoreceiveString == "1")
						{
							if (setwaimaiorderReturnsClass.source == 86 && setwaimaiorderReturnsClass.ordertype == 2)
							{
								button.Visibility = Visibility.Visible;
							}
							else
							{
								button.Visibility = Visibility.Hidden;
							}
						}
						else
						{
							button.Visibility = Visibility.Visible;
						}
					}
					if (NewTakeOutFoodlistCtl.FindName("Rejectbtn") is Button button2)
					{
						button2.Click += Rejectbtn_Click;
						button2.TouchDown += Rejectbtn_Click;
						// Reject follows the same visibility rule as accept, so the two buttons
						// are always shown or hidden together.
						if (TakeOutFoodApiClass.AutoreceiveType == 1 || isautoreceiveString == "1")
						{
							if (setwaimaiorderReturnsClass.source == 86 && setwaimaiorderReturnsClass.ordertype == 2)
							{
								button2.Visibility = Visibility.Visible;
							}
							else
							{
								button2.Visibility = Visibility.Hidden;
							}
						}
						else
						{
							button2.Visibility = Visibility.Visible;
						}
					}
					Grid.SetColumn(NewTakeOutFoodlistCtl, 0);
					Grid.SetRow(NewTakeOutFoodlistCtl, dishesListYRow);
					NewTakeOutFoodList.Children.Add(NewTakeOutFoodlistCtl);
					// The first row has no top margin and later rows have a 10-unit gap.
					// dishesListYRow also serves as the next row index.
					if (dishesListYRow == 0)
					{
						dishesListYRow = 1;
						NewTakeOutFoodlistCtl.Margin = new Thickness(20.0, 0.0, 0.0, 0.0);
					}
					else
					{
						dishesListYRow++;
						NewTakeOutFoodlistCtl.Margin = new Thickness(20.0, 10.0, 0.0, 0.0);
					}
				}
				// The first order is selected automatically so the detail panes are never left
				// empty while the list has items.
				if (NewTakeOutFoodList.Children.Count > 0 && NewTakeOutFoodList.Children[0] is NewTakeOutFoodlistControl)
				{
					NewTakeOutFoodlistControl newTakeOutFoodlistControl = (NewTakeOutFoodlistControl)NewTakeOutFoodList.Children[0];
					NewTakeOutFoodlistCtl_MouseDown(newTakeOutFoodlistControl, null);
				}
			}
			else
			{
				// With no orders, every detail field is reset so no earlier order stays on screen.
				lblNumber.Text = "";
				lblorderid.Text = "";
				lblcreatetime.Text = "";
				lblcontact.Text = "";
				lblmobile.Text = "";
				lbldinnersnumber.Text = "1";
				lbladdress.Text = "";
				lblcomment.Text = "";
				lbldayindex.Text = "";
				lbltotalprice.Text = "0.00";
				lblpay_sno.Text = "";
				lblispaid.Text = "";
				gditems.Children.Clear();
				txtBtotal.Text = "0.00";
				lblsource.Text = "";
				lblOrderid.Text = "";
				lblinvoiceinfo.Text = "";
				lbltaxerid.Text = "";
				lblAppointment.Text = "";
				txtPreferential.Text = "0.00";
				txtPayAmount.Text = "0.00";
			}
			// The scroll viewer goes back to the top after every rebuild.
			NewTakeOutFoodListSV.ScrollToHome();
		}

		/// <summary>
		/// Rejects the clicked new order after a privilege check and a fresh status check on the
		/// server, then reloads the new-order list. Acceptbtn_Click also calls it with a null e
		/// when an accept comes back flagged 2. Exceptions are only written to the log.
		/// </summary>
		private void Rejectbtn_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				// The attempt is logged with the operator's number and name before the privilege
				// check, so refused attempts are logged too.
				Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), Application.Current.TryFindResource("str_EmployeeNO").ToString() + Public.LoginNo + Public.loginName + Application.Current.TryFindResource("str_Newordersaredirectlyrejected").ToString());
				if (APICommons.ValidatePrivilege("Reject"))
				{
					// The abnormal-receipt flag is cleared before each attempt, so a value from an
					// earlier order does not carry over.
					EcoReceiptAbnormal.EcoReceiptAbnormalFlag = 0;
					setwaimaiorderReturnsClass setwaimaiorderReturnsCls = new setwaimaiorderReturnsClass();
					RejectOrAcceptClick(sender, out setwaimaiorderReturnsCls);
					// Null means the order is no longer at status 0. RejectOrAcceptClick has
					// already shown a toast and refreshed the list.
					if (setwaimaiorderReturnsCls == null)
					{
						return;
					}
					// Status "18" rejects the order and "19" below accepts it. Either way the
					// new-order list is reloaded, whether the call succeeded or not.
					if (TakeOutFoodApiClass.AcceptbtnClickOrderService(setwaimaiorderReturnsCls, "18", 0, 0, 1, getfromWindowFlagClass.minutes))
					{
						Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), Application.Current.TryFindResource("str_Neworderrejected").ToString());
						if (GetTakeOutbillList(newOrderOrReturns: true, "", -11, 0, -11))
						{
						}
					}
					else if (GetTakeOutbillList(newOrderOrReturns: true, "", -11, 0, -11))
					{
					}
				}
				else
				{
					Toast.makeText(TakeOutFoodRecord, Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
				}
			}
			catch (Exception ex)
			{
				Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), "Rejectbtn_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Accepts the clicked new order. It runs the carry-over check, the privilege check and the
		/// server status re-check in that order, asks for a pickup time when the order needs one,
		/// sends the accept and reloads the list. Exceptions are only logged.
		/// </summary>
		private void Acceptbtn_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				bool canAccept = false;
				// An overdue shift carry-over is offered a handover before the order is processed.
				CarryoversFlag();
				if (APICommons.ValidatePrivilege("Single"))
				{
					EcoReceiptAbnormal.EcoReceiptAbnormalFlag = 0;
					setwaimaiorderReturnsClass setwaimaiorderReturnsCls = new setwaimaiorderReturnsClass();
					RejectOrAcceptClick(sender, out setwaimaiorderReturnsCls);
					if (setwaimaiorderReturnsCls == null)
					{
						return;
					}
					// Source 86 pickup orders need a pickup time first. Cancelling that dialog
					// leaves the order unaccepted.
					if (setwaimaiorderReturnsCls.source == 86 && setwaimaiorderReturnsCls.ordertype == 2)
					{
						TakeMealWindow takeMealWindow = new TakeMealWindow();
						takeMealWindow.Owner = this;
						takeMealWindow.ShowInTaskbar = false;
						takeMealWindow.Background.Opacity = 0.7;
						// The pickup dialog reports its minutes through OnSuccessed into the
						// shared getfromWindowFlagClass.minutes, which the accept call reads.
						// Other orders send whatever minutes value is already there, which is 0
						// unless an earlier pickup order in this window set it.
						takeMealWindow.OnSuccessed += delegate(int minute)
						{
							getfromWindowFlagClass.minutes = minute;
						};
						if (takeMealWindow.ShowDialog().Value)
						{
							canAccept = true;
						}
						else
						{
							canAccept = false;
						}
					}
					else
					{
						canAccept = true;
					}
					if (canAccept)
					{
						if (TakeOutFoodApiClass.AcceptbtnClickOrderService(setwaimaiorderReturnsCls, "19", 0, 1, 0, getfromWindowFlagClass.minutes))
						{
							if (GetTakeOutbillList(newOrderOrReturns: true, "", -11, 0, -11))
							{
							}
						}
						else
						{
							// Flag 2, set by the accept call, turns a failed accept into a direct
							// rejection of the same order.
							if (EcoReceiptAbnormal.EcoReceiptAbnormalFlag == 2)
							{
								Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), Application.Current.TryFindResource("str_Insoldoutinterfaceclickfordirectrejection").ToString());
								EcoReceiptAbnormal.EcoReceiptAbnormalFlag = 0;
								// The nested call repeats the "Reject" privilege check and the
								// status re-check before it rejects.
								Rejectbtn_Click(sender, null);
							}
							// The list reloads after a failed accept whether or not the rejection
							// ran.
							if (GetTakeOutbillList(newOrderOrReturns: true, "", -11, 0, -11))
							{
							}
						}
					}
				}
				else
				{
					Toast.makeText(TakeOutFoodRecord, Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
				}
			}
			catch (Exception ex)
			{
				Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), "Acceptbtn_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Shows a notice when Api.CarryoversFlag() returns 1, and opens a normal handover window
		/// when that notice returns true. The &amp;&amp; keeps the notice from being built for any
		/// other flag value. The accept goes on afterwards whatever the handover did.
		/// </summary>
		private void CarryoversFlag()
		{
			if (Api.CarryoversFlag() == 1 && new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK)
			{
				Owner = this,
				ShowInTaskbar = false
			}.ShowDialog().Value)
			{
				new HandoverWindow(HandOverType.Normal)
				{
					IsEnabled = true,
					Owner = this,
					ShowInTaskbar = false
				}.ShowDialog();
			}
		}

		/// <summary>
		/// Fetches orders for the given search text and filters and redraws one tab. The server
		/// call runs on the caller's thread, which is a worker thread for the poll, and everything
		/// after it runs inside a synchronous Dispatcher.Invoke, so returnValue is settled before
		/// the method returns. It returns false for a null response or for a code other than "0",
		/// and shows the message only in the second case. Every call in this class discards the
		/// result.
		/// </summary>
		private bool GetTakeOutbillList(bool newOrderOrReturns, string keyvalue, int orderSource, int orderStatus, int payType)
		{
			bool returnValue = true;
			TakeOutFoodgetBillClass takeOutFoodgetBillClass = new TakeOutFoodgetBillClass();
			takeOutFoodgetBillClass.keyvalue = keyvalue;
			takeOutFoodgetBillClass.orderSource = orderSource;
			takeOutFoodgetBillClass.orderStatus = orderStatus;
			takeOutFoodgetBillClass.payType = payType;
			TakeOutBillModel model = takeOutFoodService.GetTakeOutBill(takeOutFoodgetBillClass);
			base.Dispatcher.Invoke(new Action(delegate
			{
				if (model != null)
				{
					string msg = model.msg;
					if (model.code != "0")
					{
						MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
						msgBox.Owner = this;
						msgBox.ShowInTaskbar = false;
						msgBox.ShowDialog();
						returnValue = false;
					}
					else
					{
						// The shared list is replaced before the tab check, so both tabs start
						// from the server's latest result.
						setWaimaiorderReturnsList = model.list;
						if (newOrderOrReturns)
						{
							if (setWaimaiorderReturnsList != null && setWaimaiorderReturnsList.Count > 0)
							{
								// Invoke rather than BeginInvoke waits for the list to be built
								// before the visibility switch below.
								NewTakeOutFoodList.Dispatcher.Invoke(DispatcherPriority.Background, new LoadNewTakeOutFoodListDelegate(LoadNewTakeOutFoodList), setWaimaiorderReturnsList);
								spNone.Visibility = Visibility.Collapsed;
								NewTakeOutFood.Visibility = Visibility.Visible;
							}
							else
							{
								txtNone.Text = Application.Current.TryFindResource("str_Nonewtakeawayorders").ToString();
								spNone.Visibility = Visibility.Visible;
								NewTakeOutFood.Visibility = Visibility.Hidden;
							}
							// The record pane is hidden whenever the new-order tab is redrawn.
							TakeOutFoodRecord.Visibility = Visibility.Hidden;
						}
						else
						{
							// The filter below works on a fresh list, so setWaimaiorderReturnsList
							// keeps every row the server sent.
							setWaimaiorderReturnsOrderbyList = new List<setwaimaiorderReturnsClass>();
							setWaimaiorderReturnsTempList = new List<setwaimaiorderReturnsClass>();
							setWaimaiorderReturnsTempList = setWaimaiorderReturnsList;
							setWaimaiorderReturnsOrderbyList.AddRange(setWaimaiorderReturnsTempList);
							// Only orders already past status 0 stay in the record view, except
							// status-0 orders flagged yudingdan, which are kept too; an empty
							// result leads to the cleared totals and a "0/0" page label.
							setWaimaiorderReturnsOrderbyList = setWaimaiorderReturnsOrderbyList.Where((setwaimaiorderReturnsClass o) => o.tofbstatur != 0 || (o.tofbstatur == 0 && o.yudingdan)).ToList();
							if (!string.IsNullOrEmpty(TakeOutFoodRecordOnOrderid) && setWaimaiorderReturnsOrderbyList.Where((setwaimaiorderReturnsClass o) => o.orderid == TakeOutFoodRecordOnOrderid).Count() > 0)
							{
								// When the previously selected order is still in the filtered
								// list, paging resumes on it, because each page shows exactly one
								// order. If it is gone, paging restarts at 0.
								pageNum = setWaimaiorderReturnsOrderbyList.FindIndex((setwaimaiorderReturnsClass e) => e.orderid == TakeOutFoodRecordOnOrderid);
							}
							else
							{
								pageNum = 0;
							}
							// The record list is rebuilt through the dispatcher and waited on,
							// like the new-order list.
							gdTakeOutFoodRecordList.Dispatcher.Invoke(DispatcherPriority.Background, new LoadTakeOutFoodRecordListDelegate(LoadTakeOutFoodRecordList), setWaimaiorderReturnsOrderbyList);
							spNone.Visibility = Visibility.Collapsed;
							TakeOutFoodRecord.Visibility = Visibility.Visible;
							NewTakeOutFood.Visibility = Visibility.Hidden;
						}
						returnValue = true;
					}
				}
				else
				{
					// A null response shows nothing and changes no list.
					returnValue = false;
				}
			}));
			return returnValue;
		}

		/// <summary>
		/// Looks up orders by search text and returns the first result's status through
		/// tofbstaturs. It returns -11 when the call fails or returns a code other than "0". It
		/// also replaces setWaimaiorderReturnsList with the lookup's result.
		/// </summary>
		private void GetTakeOutbillCheck(string keyvalue, int orderSource, int orderStatus, int payType, out int tofbstaturs)
		{
			TakeOutFoodgetBillClass takeOutFoodgetBillClass = new TakeOutFoodgetBillClass();
			takeOutFoodgetBillClass.keyvalue = keyvalue;
			takeOutFoodgetBillClass.orderSource = orderSource;
			takeOutFoodgetBillClass.orderStatus = orderStatus;
			takeOutFoodgetBillClass.payType = payType;
			TakeOutBillModel takeOutBillModel = takeOutFoodService.GetTakeOutBill(takeOutFoodgetBillClass);
			if (takeOutBillModel != null)
			{
				string msg = takeOutBillModel.msg;
				if (takeOutBillModel.code != "0")
				{
					tofbstaturs = -11;
					return;
				}
				setWaimaiorderReturnsList = takeOutBillModel.list;
				// Only the first returned row is read; an empty list would throw here. The
				// caller's catch then handles it.
				tofbstaturs = setWaimaiorderReturnsList[0].tofbstatur;
			}
			else
			{
				tofbstaturs = -11;
			}
		}

		/// <summary>
		/// Finds the order behind an accept or reject button, checks on the server that it is still
		/// at status 0, selects it in the detail pane and marks it in the list. The order comes
		/// back through the out parameter. If another user has already handled it, the list is
		/// refreshed and null comes back.
		/// </summary>
		private void RejectOrAcceptClick(object sender, out setwaimaiorderReturnsClass setwaimaiorderReturnsCls)
		{
			// This walk up the tree depends on the button sitting in a StackPanel inside a Grid
			// directly under the list control. Changing that layout breaks the cast chain.
			NewTakeOutFoodlistControl newTakeOutFoodlistControl = (((sender as Button).Parent as StackPanel).Parent as Grid).Parent as NewTakeOutFoodlistControl;
			// The order is re-read from the server before accepting or rejecting. Any status other
			// than 0, including the -11 used for a failed lookup, stops the action and refreshes
			// the new-order list.
			GetTakeOutbillCheck(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.outorderid, -11, -11, -11, out tofbstaturs);
			if (tofbstaturs != 0)
			{
				Toast.makeText(NewTakeOutFood, Application.Current.TryFindResource("str_Thisorderhasbeenprocessedbyotherusers").ToString()).show();
				GetTakeOutbillList(newOrderOrReturns: true, "", -11, 0, -11);
				setwaimaiorderReturnsCls = null;
				return;
			}
			// Selecting the order refills the detail pane with it before the action goes ahead.
			NewTakeOutFoodlistCtl_MouseDown(newTakeOutFoodlistControl, null);
			// The marker is looked up as an Image here but as a Border in
			// NewTakeOutFoodlistCtl_MouseDown. Only the lookup whose type matches the element
			// changes anything.
			if (newTakeOutFoodlistControl.FindName("imgTakeOutFoodRecordOn") is Image image)
			{
				image.Visibility = Visibility.Visible;
				for (int i = 0; i < NewTakeOutFoodList.Children.Count; i++)
				{
					// Only the first other visible marker is hidden. That is enough as long as at
					// most one marker is shown at a time.
					if (NewTakeOutFoodList.Children[i] is NewTakeOutFoodlistControl newTakeOutFoodlistControl2 && newTakeOutFoodlistControl != null && newTakeOutFoodlistControl != newTakeOutFoodlistControl2 && newTakeOutFoodlistControl2.FindName("imgTakeOutFoodRecordOn") is Image image2 && image2.Visibility == Visibility.Visible)
					{
						image2.Visibility = Visibility.Hidden;
						break;
					}
				}
			}
			setwaimaiorderReturnsCls = newTakeOutFoodlistControl.setwaimaiorderReturnsCls;
		}

		/// <summary>
		/// Fills the detail pane from the order carried by the clicked NewTakeOutFoodlistControl:
		/// header fields, source and payment labels, delivery type, dish lines with fees last, and
		/// the totals. It is also called directly with a null e to select an order, and it ignores
		/// any sender that is not such a control.
		/// </summary>
		private void NewTakeOutFoodlistCtl_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			if (!(sender is NewTakeOutFoodlistControl newTakeOutFoodlistControl))
			{
				return;
			}
			dishesListYRow = 0;
			lblNumber.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.daytofbid.ToString();
			lblorderid.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.outorderid;
			lblcreatetime.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.createtime;
			lblcontact.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.contact;
			// The phone number is added after a slash only when it is present; with no phone, only
			// the mobile number shows.
			lblmobile.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.mobile + ((string.IsNullOrEmpty(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.phone) ? "" : ("/" + newTakeOutFoodlistControl.setwaimaiorderReturnsCls.phone)));
			lbldinnersnumber.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.dinners_number.ToString();
			lbladdress.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.address;
			// The comment is passed through bSubstringClass.bSubstring with 0 and 200 before it is
			// shown.
			lblcomment.Text = bSubstringClass.bSubstring(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.comment, 0, 200);
			// Source values not listed fall to the "other" label. The same source values pick the
			// payment-channel label below.
			switch (newTakeOutFoodlistControl.setwaimaiorderReturnsCls.source)
			{
			case 5:
				lblsource.Text = Application.Current.TryFindResource("str_Baidu").ToString();
				break;
			case 9:
				lblsource.Text = Application.Current.TryFindResource("str_Meituan").ToString();
				break;
			case 10:
				lblsource.Text = Application.Current.TryFindResource("str_ELEME").ToString();
				break;
			case 3:
				lblsource.Text = Application.Current.TryFindResource("str_WeChat").ToString();
				break;
			case 11:
				lblsource.Text = Application.Current.TryFindResource("str_Home").ToString();
				break;
			case 2:
				lblsource.Text = Application.Current.TryFindResource("str_Traffic").ToString();
				break;
			case 86:
				lblsource.Text = Application.Current.TryFindResource("str_Aomitakeaway").ToString();
				break;
			case 23:
				lblsource.Text = Application.Current.TryFindResource("str_FENGSHI").ToString();
				break;
			default:
				lblsource.Text = Application.Current.TryFindResource("str_Other").ToString();
				break;
			}
			lblOrderid.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.outorderid;
			lbldayindex.Text = (string.IsNullOrEmpty(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.dayIndex) ? "" : newTakeOutFoodlistControl.setwaimaiorderReturnsCls.dayIndex);
			lbltotalprice.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.totalprice.ToString("F2");
			lblAppointment.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.diningtime;
			if (string.IsNullOrEmpty(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.invoiceinfo))
			{
				spinvoiceinfo.Visibility = Visibility.Collapsed;
			}
			else
			{
				spinvoiceinfo.Visibility = Visibility.Visible;
				lblinvoiceinfo.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.invoiceinfo;
			}
			if (string.IsNullOrEmpty(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.taxerid))
			{
				spTaxpayerIdentificationNumber.Visibility = Visibility.Collapsed;
			}
			else
			{
				spTaxpayerIdentificationNumber.Visibility = Visibility.Visible;
				lbltaxerid.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.taxerid;
			}
			// A paid flag of 0 shows unpaid with no channel. Any other value shows paid, with a
			// channel chosen by the source.
			if (newTakeOutFoodlistControl.setwaimaiorderReturnsCls.ispaid == 0)
			{
				lblispaid.Text = Application.Current.TryFindResource("str_Unpaid").ToString();
				lblpay_sno.Text = "";
			}
			else
			{
				lblispaid.Text = Application.Current.TryFindResource("str_Paid").ToString();
				switch (newTakeOutFoodlistControl.setwaimaiorderReturnsCls.source)
				{
				case 5:
					lblpay_sno.Text = Application.Current.TryFindResource("str_Baiduonlinepayment").ToString();
					break;
				case 9:
					lblpay_sno.Text = Application.Current.TryFindResource("str_MEITUANOnlinePayment").ToString();
					break;
				case 10:
					lblpay_sno.Text = Application.Current.TryFindResource("str_ELEMEonlinepayment").ToString();
					break;
				case 3:
					lblpay_sno.Text = Application.Current.TryFindResource("str_WeChatonlinepayment").ToString();
					break;
				case 11:
					lblpay_sno.Text = Application.Current.TryFindResource("str_Payonlineathome").ToString();
					break;
				case 2:
					lblpay_sno.Text = Application.Current.TryFindResource("str_Trafficonlinepayment").ToString();
					break;
				case 86:
					lblpay_sno.Text = Application.Current.TryFindResource("str_Aomitakeawaypay").ToString();
					break;
				case 23:
					lblpay_sno.Text = Application.Current.TryFindResource("str_FENGSHIonlinepayment").ToString();
					break;
				default:
					lblpay_sno.Text = Application.Current.TryFindResource("str_Other").ToString();
					break;
				}
			}
			// The first rule that matches sets the delivery label. When none match, the text set
			// for the previously shown order stays.
			if (newTakeOutFoodlistControl.setwaimaiorderReturnsCls.isfarodd == 1)
			{
				txtDistributionType.Text = Application.Current.TryFindResource("str_Yuandan").ToString();
			}
			else if (newTakeOutFoodlistControl.setwaimaiorderReturnsCls.deliverytype == 86 || newTakeOutFoodlistControl.setwaimaiorderReturnsCls.deliverytype == 87)
			{
				txtDistributionType.Text = Application.Current.TryFindResource("str_DalberexDelivery").ToString();
			}
			else if (newTakeOutFoodlistControl.setwaimaiorderReturnsCls.ordertype == 2)
			{
				txtDistributionType.Text = Application.Current.TryFindResource("str_Selftakeatstore").ToString();
			}
			else if (newTakeOutFoodlistControl.setwaimaiorderReturnsCls.deliverytype == -1)
			{
				txtDistributionType.Text = Application.Current.TryFindResource("str_SelfDistribution").ToString();
			}
			gditems.Children.Clear();
			string currentPackId = "";
			List<setwaimaiorderitemsReturnsClass> feeItems = new List<setwaimaiorderitemsReturnsClass>();
			// Items are sorted by packid and then regrouped so package contents and toppings
			// follow their parent line.
			List<setwaimaiorderitemsReturnsClass> sortedItems = OrderByDishList(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.items.OrderBy((setwaimaiorderitemsReturnsClass t) => t.packid).ToList());
			for (int i = 0; i < sortedItems.Count; i++)
			{
				setwaimaiorderitemsReturnsClass setwaimaiorderitemsReturnsClass = sortedItems[i];
				// Fee lines are set aside and appended after all dishes, so they always render
				// last.
				if (setwaimaiorderitemsReturnsClass.itemname.Equals("外送费") || setwaimaiorderitemsReturnsClass.itemname.Equals("配送费") || setwaimaiorderitemsReturnsClass.itemname.Equals("餐盒费") || setwaimaiorderitemsReturnsClass.itemname.Equals("胶袋费") || setwaimaiorderitemsReturnsClass.itemname.Equals("节日服务费"))
				{
					feeItems.Add(setwaimaiorderitemsReturnsClass);
					continue;
				}
				gditems.RowDefinitions.Add(new RowDefinition());
				// Only the first line of each packid shows the package header; consecutive lines
				// sharing it hide it.
				if (currentPackId.Equals(setwaimaiorderitemsReturnsClass.packid))
				{
					itemsCtl = new itemsControl(setwaimaiorderitemsReturnsClass, IssShow: false, currentPackId);
				}
				else
				{
					currentPackId = setwaimaiorderitemsReturnsClass.packid;
					itemsCtl = new itemsControl(setwaimaiorderitemsReturnsClass, IssShow: true, currentPackId);
				}
				Grid.SetColumn(itemsCtl, 0);
				Grid.SetRow(itemsCtl, dishesListYRow);
				gditems.Children.Add(itemsCtl);
				if (dishesListYRow == 0)
				{
					dishesListYRow = 1;
				}
				else
				{
					dishesListYRow++;
				}
			}
			if (feeItems.Count > 0)
			{
				for (int j = 0; j < feeItems.Count; j++)
				{
					gditems.RowDefinitions.Add(new RowDefinition());
					// Fee rows never show a package header, and they reuse the packid of the last
					// dish line.
					itemsCtl = new itemsControl(feeItems[j], IssShow: false, currentPackId);
					Grid.SetColumn(itemsCtl, 0);
					Grid.SetRow(itemsCtl, dishesListYRow);
					gditems.Children.Add(itemsCtl);
					if (dishesListYRow == 0)
					{
						dishesListYRow = 1;
					}
					else
					{
						dishesListYRow++;
					}
				}
			}
			txtBtotal.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.totalprice.ToString("F2");
			// Discount shown is total minus what the customer paid, rounded half away from zero to
			// two places. For example, 58.00 - 45.50 shows 12.50.
			txtPreferential.Text = Math.Round(newTakeOutFoodlistControl.setwaimaiorderReturnsCls.totalprice - newTakeOutFoodlistControl.setwaimaiorderReturnsCls.customerprice, 2, MidpointRounding.AwayFromZero).ToString("F2");
			txtPayAmount.Text = newTakeOutFoodlistControl.setwaimaiorderReturnsCls.customerprice.ToString("F2");
			// The selected order's marker is shown and the one shown before is hidden.
			if (newTakeOutFoodlistControl.FindName("imgTakeOutFoodRecordOn") is Border border)
			{
				border.Visibility = Visibility.Visible;
				for (int k = 0; k < NewTakeOutFoodList.Children.Count; k++)
				{
					if (NewTakeOutFoodList.Children[k] is NewTakeOutFoodlistControl newTakeOutFoodlistControl2 && newTakeOutFoodlistControl != null && newTakeOutFoodlistControl != newTakeOutFoodlistControl2 && newTakeOutFoodlistControl2.FindName("imgTakeOutFoodRecordOn") is Border border2 && border2.Visibility == Visibility.Visible)
					{
						border2.Visibility = Visibility.Hidden;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Shows one page of the filtered record list: the order at pageNum, with the count and
		/// summed total of all filtered orders. It wires every action button on the record control
		/// to this window's handlers and selects the order so the dish pane fills.
		/// GetTakeOutbillList and the paging arrows both draw through it.
		/// </summary>
		private void LoadTakeOutFoodRecordList(List<setwaimaiorderReturnsClass> JsonModellist)
		{
			gdTakeOutFoodRecordList.Children.Clear();
			double totalAmount = 0.0;
			int count = JsonModellist.Count;
			pageCount = JsonModellist.Count();
			if (count > 0)
			{
				// The sum covers every filtered order, not just the page, and uses total rather
				// than totalprice. For example, totals of 20.50 and 30.00 show 50.00 plus 0.50,
				// that is 50.50.
				totalAmount = JsonModellist.Sum((setwaimaiorderReturnsClass o) => o.total);
				// One order per page: pageNum is an index into the filtered list, not a page of
				// several rows. For example, 7 orders give pageCount 7, and pageNum 2 shows the
				// third order as "3/7".
				List<setwaimaiorderReturnsClass> pageOrders = JsonModellist.Skip(pageNum).Take(1).ToList();
				txtBSumCount.Text = count.ToString();
				txtBSumAmount.Text = totalAmount.ToString("F2");
				foreach (setwaimaiorderReturnsClass item in pageOrders)
				{
					setwaimaiorderReturnsClass setwaimaiorderReturnsClass = item;
					TakeOutFoodlistRecordCtl = new TakeOutFoodlistRecordCtl(setwaimaiorderReturnsClass);
					// Each record control fills the list area's current height, because it is the
					// only item on the page.
					TakeOutFoodlistRecordCtl.Height = gdTakeOutFoodRecordList.ActualHeight;
					TakeOutFoodlistRecordCtl.MouseLeftButtonDown += TakeOutFoodlistRecordCtl_MouseDown;
					TakeOutFoodlistRecordCtl.TouchDown += TakeOutFoodlistRecordCtl_MouseDown;
					if (TakeOutFoodlistRecordCtl.FindName("PrintCheckOutbtn") is Button button)
					{
						button.Click += PrintCheckOutbtn_Click;
						button.TouchDown += PrintCheckOutbtn_Click;
					}
					if (TakeOutFoodlistRecordCtl.FindName("PrintAMealbtn") is Button button2)
					{
						button2.Click += PrintAMealbtn_Click;
						button2.TouchDown += PrintAMealbtn_Click;
					}
					// Both print buttons share PrintAMealbtn_Click.
					if (TakeOutFoodlistRecordCtl.FindName("PrintAMealbtnBuYin") is Button button3)
					{
						button3.Click += PrintAMealbtn_Click;
						button3.TouchDown += PrintAMealbtn_Click;
					}
					if (TakeOutFoodlistRecordCtl.FindName("HaveAMeal") is Button button4)
					{
						button4.Click += HaveAMealbtn_Click;
						button4.TouchDown += HaveAMealbtn_Click;
					}
					if (TakeOutFoodlistRecordCtl.FindName("Cancelbtn") is Button button5)
					{
						button5.Click += Cancelbtn_Click;
						button5.TouchDown += Cancelbtn_Click;
					}
					if (TakeOutFoodlistRecordCtl.FindName("btnDistribution") is Button button6)
					{
						button6.Click += btnDistribution_Click;
						button6.TouchDown += btnDistribution_Click;
					}
					if (TakeOutFoodlistRecordCtl.FindName("btnCancellationOfDistribution") is Button button7)
					{
						button7.Click += btnCancellationOfDistribution_Click;
						button7.TouchDown += btnCancellationOfDistribution_Click;
					}
					if (TakeOutFoodlistRecordCtl.FindName("btnFinish") is Button button8)
					{
						button8.Click += btnFinish_Click;
						button8.TouchDown += btnFinish_Click;
					}
					if (TakeOutFoodlistRecordCtl.FindName("RiderTB") is TextBlock textBlock)
					{
						textBlock.MouseLeftButtonDown += tbRiderTB_MouseDown;
						textBlock.TouchDown += tbRiderTB_MouseDown;
					}
					gdTakeOutFoodRecordList.Children.Add(TakeOutFoodlistRecordCtl);
					// Selecting the order here fills the dish pane and records its orderid for the
					// next reload.
					TakeOutFoodlistRecordCtl_MouseDown(TakeOutFoodlistRecordCtl, null);
				}
			}
			else
			{
				// An empty list resets paging and clears every record total.
				pageNum = 0;
				gdRecorditems.Children.Clear();
				txtBRecordtotal.Text = "0.00";
				txtBSumCount.Text = "0";
				txtBSumAmount.Text = "0.00";
				txtBRecordPreferential.Text = "0.00";
				txtBRecordBackDish.Text = "0.00";
				txtBRecordPayAmount.Text = "0.00";
			}
			// The label is 1-based except when the list is empty, where it reads "0/0" instead of
			// "1/0".
			lblPage.Content = $"{((pageCount == 0) ? pageNum : (pageNum + 1))}/{pageCount}";
		}

		/// <summary>
		/// Moves the record view back one order, after changing the arrow image. The redraw is
		/// queued with BeginInvoke from the in-memory filtered list, so paging makes no server
		/// call. Exceptions are ignored.
		/// </summary>
		private void up_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", UriKind.Relative));
				// At the first order the arrow only changes its image.
				if (pageNum > 0)
				{
					pageNum--;
					gdTakeOutFoodRecordList.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LoadTakeOutFoodRecordListDelegate(LoadTakeOutFoodRecordList), setWaimaiorderReturnsOrderbyList);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Puts back the up arrow's other image on mouse up.
		/// </summary>
		private void up_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/uptoushang.png", UriKind.Relative));
		}

		/// <summary>
		/// Moves the record view forward one order, queued the same way as the up arrow and with no
		/// server call.
		/// </summary>
		private void down_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", UriKind.Relative));
				// Down stops at the last order; up stops at index 0.
				if (pageNum < pageCount - 1)
				{
					pageNum++;
					gdTakeOutFoodRecordList.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LoadTakeOutFoodRecordListDelegate(LoadTakeOutFoodRecordList), setWaimaiorderReturnsOrderbyList);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Puts back the down arrow's other image on mouse up.
		/// </summary>
		private void down_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downtouxia.png", UriKind.Relative));
		}

		/// <summary>
		/// Fetches rider details for the shown record by outorderid, writes them into the record
		/// control and its order, and saves the order through UpdateTakeOutBill when something came
		/// back. Every failure path ends with the same "no rider information" toast, except a code
		/// other than "0", which only counts the error.
		/// </summary>
		private void tbRiderTB_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				// The record control is found through the TextBlock's StackPanel and Grid parents,
				// so this lookup depends on that layout.
				TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl = (((sender as TextBlock).Parent as StackPanel).Parent as Grid).Parent as TakeOutFoodlistRecordCtl;
				// Remembering the order id keeps the same order on screen after the record list
				// reloads.
				TakeOutFoodRecordOnOrderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
				// The status is requested by outorderid, while the remembered id above is orderid.
				TakeoutfoodbillModel takeoutfoodbillModel = takeOutFoodService.Getorderstatus(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.outorderid);
				if (takeoutfoodbillModel != null)
				{
					if (takeoutfoodbillModel.code != "0")
					{
						// Failed status lookups are counted in ECOErrNum, which is reset on the
						// next success.
						getfromWindowFlagClass.ECOErrNum++;
						return;
					}
					getfromWindowFlagClass.ECOErrNum = 0;
					if (takeoutfoodbillModel.list != null && takeoutfoodbillModel.list.Count > 0)
					{
						string riderName = takeoutfoodbillModel.list[0].riderinformationname;
						string riderTel = takeoutfoodbillModel.list[0].riderinformationtel;
						// The record control must contain LblriderInformation,
						// riderinformationname and riderinformationtel. If one is missing, the
						// visibility lines below throw, and the catch turns that into the failure
						// toast.
						Label label = takeOutFoodlistRecordCtl.FindName("LblriderInformation") as Label;
						TextBlock textBlock = takeOutFoodlistRecordCtl.FindName("riderinformationname") as TextBlock;
						if (textBlock != null)
						{
							textBlock.Text = riderName;
							takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.riderinformationname = riderName;
						}
						TextBlock textBlock2 = takeOutFoodlistRecordCtl.FindName("riderinformationtel") as TextBlock;
						if (textBlock2 != null)
						{
							textBlock2.Text = riderTel;
							takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.riderinformationtel = riderTel;
						}
						// The order is saved back only when some rider detail came back.
						if (riderName != "" || riderTel != "")
						{
							label.Visibility = Visibility.Visible;
							textBlock.Visibility = Visibility.Visible;
							textBlock2.Visibility = Visibility.Visible;
							if (takeOutFoodlistRecordCtl.FindName("RiderTB") is TextBlock textBlock3)
							{
								// The toast wording depends on whether the link still shows its
								// first text. After this, the link reads as a refresh link.
								if (textBlock3.Text == Application.Current.TryFindResource("str_Contactrider").ToString())
								{
									Toast.makeText(NewTakeOutFood, Application.Current.TryFindResource("str_SuccessfulRiderInformationAcquisition").ToString()).show();
								}
								else
								{
									Toast.makeText(NewTakeOutFood, Application.Current.TryFindResource("str_RiderInformationUpdated").ToString()).show();
								}
								textBlock3.Text = Application.Current.TryFindResource("str_RefreshRiderInformation").ToString();
							}
							// The order is stamped with this machine's IPv4 address before saving,
							// as the other updates in this class are.
							takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.computerip = Public.LocalIpV4HostIP;
							takeOutFoodService.UpdateTakeOutBill(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls);
						}
						else
						{
							Toast.makeText(NewTakeOutFood, Application.Current.TryFindResource("str_NoRiderInformationWasObtainedPleaseTryAgainLater").ToString()).show();
						}
					}
					else
					{
						Toast.makeText(NewTakeOutFood, Application.Current.TryFindResource("str_NoRiderInformationWasObtainedPleaseTryAgainLater").ToString()).show();
					}
				}
				else
				{
					Toast.makeText(NewTakeOutFood, Application.Current.TryFindResource("str_NoRiderInformationWasObtainedPleaseTryAgainLater").ToString()).show();
				}
			}
			catch (Exception ex)
			{
				TakeOutFoodApiClass.WriteLog("tbRiderTB_MouseDown出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
				Toast.makeText(NewTakeOutFood, Application.Current.TryFindResource("str_NoRiderInformationWasObtainedPleaseTryAgainLater").ToString()).show();
			}
		}

		/// <summary>
		/// Asks the service to print the order behind the button with type 1, shows the message on
		/// failure, and refreshes the checked tab either way. The record control is found two Grids
		/// above the button.
		/// </summary>
		private void PrintAMealbtn_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl = (((sender as Button).Parent as Grid).Parent as Grid).Parent as TakeOutFoodlistRecordCtl;
				TakeOutFoodRecordOnOrderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
				TakeOutFoodPrintAMealbtnClass takeOutFoodPrintAMealbtnClass = new TakeOutFoodPrintAMealbtnClass();
				takeOutFoodPrintAMealbtnClass.orderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
				takeOutFoodPrintAMealbtnClass.computerip = Public.LocalIpV4HostIP;
				takeOutFoodPrintAMealbtnClass.type = 1;
				ApiModel apiModel = takeOutFoodService.BillDeliveryPrint(takeOutFoodPrintAMealbtnClass);
				if (apiModel == null || apiModel.code != "0")
				{
					// With a null response the box shows no text, because apiModel?.msg is null.
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), apiModel?.msg, MsgBoxButton.OK);
					// Owner here is this window's own owner, not the window itself.
					msgBox.Owner = Owner;
					msgBox.ShowInTaskbar = false;
					msgBox.ShowDialog();
				}
				// TakeOutOrderRecord_Click with a null sender does not switch tabs; it reloads
				// whichever tab is checked.
				TakeOutOrderRecord_Click(null, null);
			}
			catch (Exception ex)
			{
				TakeOutFoodApiClass.WriteLog("PrintAMealbtn_Click出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Checks out a record order and prints its checkout slip. Each step runs only if the one
		/// before it succeeded, and any exception is swallowed with no message and no log entry.
		/// </summary>
		private void PrintCheckOutbtn_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				// Same two-Grid parent chain as the print button.
				TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl = (((sender as Button).Parent as Grid).Parent as Grid).Parent as TakeOutFoodlistRecordCtl;
				// Orders from other sources are first moved to status 5 on the platform and then
				// locally. Source 86 orders skip the platform call and only update locally.
				if (takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.source != 86)
				{
					TakeOutOrderServiceClass takeOutOrderServiceClass = new TakeOutOrderServiceClass();
					// The selected order id is kept only on this path.
					TakeOutFoodRecordOnOrderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
					takeOutOrderServiceClass.orderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
					takeOutOrderServiceClass.operation = "5";
					takeOutOrderServiceClass.computerip = Public.LocalIpV4HostIP;
					if (Webpost(takeOutOrderServiceClass))
					{
						// The local copy moves to status 5 only after the platform has taken the
						// change.
						takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.tofbstatur = 5;
						takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.computerip = Public.LocalIpV4HostIP;
						if (WebpostTakeOut(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls))
						{
							takeOutFoodBillPrint(takeOutFoodlistRecordCtl);
							TakeOutOrderRecord_Click(null, null);
						}
					}
				}
				else
				{
					takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.computerip = Public.LocalIpV4HostIP;
					if (WebpostTakeOut(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls))
					{
						takeOutFoodBillPrint(takeOutFoodlistRecordCtl);
						TakeOutOrderRecord_Click(null, null);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Requests the checkout print for the order. code starts empty, so a null response counts
		/// as a failure and shows an empty message.
		/// </summary>
		private void takeOutFoodBillPrint(TakeOutFoodlistRecordCtl TakeOutFoodRecordCtl)
		{
			try
			{
				TakeOutFoodPrintAMealbtnClass takeOutFoodPrintAMealbtnClass = new TakeOutFoodPrintAMealbtnClass();
				takeOutFoodPrintAMealbtnClass.orderid = TakeOutFoodRecordCtl.getwaimaiorderReturnsCls.orderid;
				takeOutFoodPrintAMealbtnClass.computerip = Public.LocalIpV4HostIP;
				takeOutFoodPrintAMealbtnClass.type = 1;
				string code = "";
				string msg = "";
				ApiModel apiModel = takeOutFoodService.TakeOutFoodBillCheckOutPrint(takeOutFoodPrintAMealbtnClass);
				if (apiModel != null)
				{
					msg = apiModel.msg;
					code = apiModel.code;
				}
				if (code != "0")
				{
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
					msgBox.Owner = Owner;
					msgBox.ShowInTaskbar = false;
					msgBox.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				TakeOutFoodApiClass.WriteLog("takeOutFoodBillPrint出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Cancels a record order after a privilege check and a reason dialog, then reloads the
		/// checked tab. The record control is found two levels above the button's Grid.
		/// </summary>
		private void Cancelbtn_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				// isHandle pauses the background refresh for the whole cancel flow and is reset on
				// both the normal and the exception path.
				isHandle = true;
				// The manual cancel request is logged before the privilege check.
				Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), Application.Current.TryFindResource("str_EmployeeNO").ToString() + Public.LoginNo + Public.loginName + "手动发起取消订单");
				if (APICommons.ValidatePrivilege("CancellationOrder"))
				{
					Grid grid = ((sender as Button).Parent as Grid).Parent as Grid;
					TakeOutFoodRecordOnOrderid = (grid.Parent as TakeOutFoodlistRecordCtl).getwaimaiorderReturnsCls.orderid;
					// Cancellation runs only if the reason dialog returns true. The order is then
					// checked out locally with status 18 and the chosen reason.
					if (OpenTakeOutFoodCancel() && TakeOutFoodApiClass.TakeOutbillCounterCheckout("", TakeOutFoodRecordOnOrderid, 18, TakeOutFoodCancelReasonFromcls.TakeOutFoodCancelReason, out var _))
					{
						// Reached only when both the dialog and the local checkout returned true.
						// A failed checkout leaves the list as it was, and the checkout's out
						// value is discarded.
						Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), "取消订单处理本地业务完成");
						TakeOutOrderRecord_Click(null, null);
					}
				}
				else
				{
					Toast.makeText(TakeOutFoodRecord, Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
				}
				isHandle = false;
			}
			catch (Exception ex)
			{
				isHandle = false;
				WebUtils.WriteLog("外卖", "Cancelbtn_Click错误：" + ex.Message + ex.StackTrace + ex.Source);
			}
		}

		/// <summary>
		/// Moves a record order to status 25, first on the platform through Webpost and then in the
		/// local bill through WebpostTakeOut. The checked tab reloads only when both succeed.
		/// Exceptions are only logged.
		/// </summary>
		private void HaveAMealbtn_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				Grid grid = (sender as Button).Parent as Grid;
				TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl = (grid.Parent as Grid).Parent as TakeOutFoodlistRecordCtl;
				TakeOutOrderServiceClass takeOutOrderServiceClass;
				// A dispatch-pending delivery order (isautodelivery 2 and ordertype 1) must have a
				// courier chosen before status 25 is sent. Closing that dialog with false aborts
				// the whole step.
				if (takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.isautodelivery == 2 && takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.ordertype == 1)
				{
					TakeawayWindow takeawayWindow = new TakeawayWindow(1, takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid, takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.deliveryList);
					takeawayWindow.ShowInTaskbar = false;
					takeawayWindow.Owner = this;
					takeawayWindow.Background.Opacity = 0.7;
					takeawayWindow.OnSuccessed += delegate(int deliveryID)
					{
						deliveryId = deliveryID;
					};
					bool? dialogResult = takeawayWindow.ShowDialog();
					if (dialogResult == false)
					{
						return;
					}
					// The dispatch and recall buttons are swapped, and the courier id is stored on
					// the order, as soon as the dialog succeeds, before the status calls below
					// run.
					Button button = grid.FindName("btnCancellationOfDistribution") as Button;
					(grid.FindName("btnDistribution") as Button).Visibility = Visibility.Collapsed;
					button.Visibility = Visibility.Visible;
					takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.isnotificationdelivery = deliveryId;
				}
				takeOutOrderServiceClass = new TakeOutOrderServiceClass();
				TakeOutFoodRecordOnOrderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
				takeOutOrderServiceClass.orderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
				// 25.ToString() gives the operation text "25".
				takeOutOrderServiceClass.operation = 25.ToString();
				takeOutOrderServiceClass.computerip = Public.LocalIpV4HostIP;
				if (!Webpost(takeOutOrderServiceClass))
				{
					return;
				}
				takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.tofbstatur = 25;
				takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.computerip = Public.LocalIpV4HostIP;
				if (WebpostTakeOut(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls))
				{
					TakeOutOrderRecord_Click(null, null);
				}
			}
			catch (Exception ex)
			{
				TakeOutFoodApiClass.WriteLog("HaveAMealbtn_Click出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Opens the courier dialog for a record order, keeps the chosen id in
		/// isnotificationdelivery, then swaps the dispatch button for the recall button. It changes
		/// no order status and makes no save call.
		/// </summary>
		private void btnDistribution_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			// This guard stops a double tap, since Click and TouchDown both fire, from opening two
			// dispatch dialogs. It is cleared on every exit path.
			if (isClickBool)
			{
				return;
			}
			isClickBool = true;
			try
			{
				Button button = sender as Button;
				Grid grid = button.Parent as Grid;
				TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl = (grid.Parent as Grid).Parent as TakeOutFoodlistRecordCtl;
				TakeawayWindow takeawayWindow = new TakeawayWindow(1, takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid, takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.deliveryList);
				takeawayWindow.ShowInTaskbar = false;
				takeawayWindow.Owner = this;
				takeawayWindow.Background.Opacity = 0.7;
				takeawayWindow.OnSuccessed += delegate(int deliveryID)
				{
					deliveryId = deliveryID;
				};
				bool? dialogResult = takeawayWindow.ShowDialog();
				if (dialogResult == false)
				{
					setisClickBoolFalse();
					return;
				}
				// The id is set only on the in-memory order. The recall button later sends it to
				// the server as deliveryType.
				takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.isnotificationdelivery = deliveryId;
				Button button2 = grid.FindName("btnCancellationOfDistribution") as Button;
				button.Visibility = Visibility.Collapsed;
				button2.Visibility = Visibility.Visible;
				setisClickBoolFalse();
			}
			catch (Exception ex)
			{
				setisClickBoolFalse();
				TakeOutFoodApiClass.WriteLog("btnDistribution_Click出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		private void setisClickBoolFalse()
		{
			isClickBool = false;
		}

		private void setisCancelClickBoolFalse()
		{
			isCancelClickBool = false;
		}

		/// <summary>
		/// Recalls a dispatched courier for a record order through ReSendDelivery, with
		/// isCancelClickBool ignoring repeat presses while it runs. On success the recall button is
		/// swapped back for the dispatch button. On failure the server message is shown as a toast
		/// and logged.
		/// </summary>
		private void btnCancellationOfDistribution_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			if (isCancelClickBool)
			{
				return;
			}
			isCancelClickBool = true;
			try
			{
				Button button = sender as Button;
				Grid grid = button.Parent as Grid;
				TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl = (grid.Parent as Grid).Parent as TakeOutFoodlistRecordCtl;
				string msg = string.Empty;
				ReSendDelivery reSendDelivery = new ReSendDelivery();
				reSendDelivery.deliveryType = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.isnotificationdelivery;
				reSendDelivery.orderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
				// type 2 recalls the delivery previously sent with the stored deliveryType. On
				// success isnotificationdelivery is reset to 0.
				reSendDelivery.type = 2;
				ApiModel apiModel = takeOutFoodService.ReSendDelivery(reSendDelivery);
				if (apiModel != null && apiModel.code == "0")
				{
					takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.isnotificationdelivery = 0;
					Button button2 = grid.FindName("btnDistribution") as Button;
					button.Visibility = Visibility.Collapsed;
					button2.Visibility = Visibility.Visible;
					setisCancelClickBoolFalse();
				}
				else
				{
					setisCancelClickBoolFalse();
					Toast.makeText(NewTakeOutFood, apiModel?.msg).show();
					BasicsStaticInformationClass.WriteLog("rb_Takeaway_Checked出错:" + apiModel?.msg);
				}
			}
			catch (Exception ex)
			{
				setisCancelClickBoolFalse();
				TakeOutFoodApiClass.WriteLog("btnCancellationOfDistribution_Click出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Marks a record order finished by setting status 5 and isfinish 1 on the in-memory order
		/// and saving it through WebpostTakeOut. The fields are changed before the save, so after a
		/// failed save they stay changed on that object until the reload replaces it.
		/// </summary>
		private void btnFinish_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				Button button = sender as Button;
				TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl = (((button.Parent as Grid).Parent as Grid).Parent as TakeOutFoodlistRecordCtl);
				takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.tofbstatur = 5;
				takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.computerip = Public.LocalIpV4HostIP;
				takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.isfinish = 1;
				if (WebpostTakeOut(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls))
				{
					button.Visibility = Visibility.Collapsed;
				}
				// The current tab is reloaded whether or not the finish update succeeded.
				TakeOutFoodSearchbtn_MouseDown(null, null);
			}
			catch (Exception ex)
			{
				TakeOutFoodApiClass.WriteLog("btnFinish_Click出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Arranges order items so each top-level item is followed by its topping lines, then by
		/// its package children, with each child followed by its own toppings. For example, P with
		/// tofbdid "p", C1 and C2 with packageitemid "p" and counts 1 and 0, and D with no
		/// packageitemid give P, C1, D; C2 is dropped and D has no children. Top-level items are
		/// kept whatever their count.
		/// </summary>
		private List<setwaimaiorderitemsReturnsClass> OrderByDishList(List<setwaimaiorderitemsReturnsClass> items)
		{
			List<setwaimaiorderitemsReturnsClass> orderedItems = new List<setwaimaiorderitemsReturnsClass>();
			List<setwaimaiorderitemsReturnsClass> topLevelItems = new List<setwaimaiorderitemsReturnsClass>();
			for (int i = 0; i < items.Count; i++)
			{
				// The first pass keeps only top-level items, those with no packageitemid. Each
				// topping is expanded into its own cloned line with the topping's count, price and
				// name.
				if (!(string.IsNullOrEmpty(items[i].packageitemid) ? true : false))
				{
					continue;
				}
				topLevelItems.Add(items[i]);
				if (items[i].toppings == null || items[i].toppings.Count <= 0)
				{
					continue;
				}
				foreach (setwaimaiorderitemsReturnsClass_toppings topping in items[i].toppings)
				{
					setwaimaiorderitemsReturnsClass setwaimaiorderitemsReturnsClass = items[i].clone();
					setwaimaiorderitemsReturnsClass.itemcount = topping.count;
					setwaimaiorderitemsReturnsClass.price = topping.addprice;
					setwaimaiorderitemsReturnsClass.itemname = topping.tpname;
					setwaimaiorderitemsReturnsClass.istoppings = 1;
					topLevelItems.Add(setwaimaiorderitemsReturnsClass);
				}
			}
			for (int j = 0; j < topLevelItems.Count; j++)
			{
				orderedItems.Add(topLevelItems[j]);
				// Children are searched for in the full items list, so under each parent they keep
				// their input order.
				for (int k = 0; k < items.Count; k++)
				{
					// The second pass puts each package's child items, and their toppings,
					// straight after the parent whose tofbdid matches. Children with a zero or
					// negative count are dropped.
					if (EqualOrBothEmpty(topLevelItems[j].tofbdid, items[k].packageitemid) && items[k].itemcount > 0.0)
					{
						orderedItems.Add(items[k]);
						if (items[k].toppings == null || items[k].toppings.Count <= 0)
						{
							continue;
						}
						foreach (setwaimaiorderitemsReturnsClass_toppings topping2 in items[k].toppings)
						{
							setwaimaiorderitemsReturnsClass setwaimaiorderitemsReturnsClass2 = items[k].clone();
							setwaimaiorderitemsReturnsClass2.istoppings = 1;
							setwaimaiorderitemsReturnsClass2.itemcount = topping2.count;
							// Child toppings set markupprice, while top-level toppings set price.
							setwaimaiorderitemsReturnsClass2.markupprice = topping2.addprice;
							setwaimaiorderitemsReturnsClass2.itemname = topping2.tpname;
							orderedItems.Add(setwaimaiorderitemsReturnsClass2);
						}
					}
				}
			}
			return orderedItems;
		}

		/// <summary>
		/// Compares two ids with ordinal == after turning null into empty text. For example, null
		/// and "" match, "a" and "a" match, and "a" and "A" do not.
		/// </summary>
		private bool EqualOrBothEmpty(string str1, string str2)
		{
			try
			{
				string first = "";
				string second = "";
				// null and empty are treated as equal here, so two blank ids match.
				first = ((!string.IsNullOrEmpty(str1)) ? str1 : "");
				second = ((!string.IsNullOrEmpty(str2)) ? str2 : "");
				if (!(first == second))
				{
					return false;
				}
				return true;
			}
			catch (Exception)
			{
				return true;
			}
		}

		/// <summary>
		/// Fills the record tab's dish pane and totals from the order on the clicked record
		/// control, and marks that order selected. Fees go last, as in the new-order pane. Any
		/// exception is swallowed, and whatever was already drawn stays.
		/// </summary>
		private void TakeOutFoodlistRecordCtl_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				if (!(sender is TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl))
				{
					return;
				}
				// The shared row counter is reset before this pane is built.
				dishesListYRow = 0;
				gdRecorditems.Children.Clear();
				string currentPackId = "";
				setwaimaiorderitemsReturnsClass setwaimaiorderitemsReturnsClass = new setwaimaiorderitemsReturnsClass();
				List<setwaimaiorderitemsReturnsClass> feeItems = new List<setwaimaiorderitemsReturnsClass>();
				List<setwaimaiorderitemsReturnsClass> sortedItems = OrderByDishList(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.items.OrderBy((setwaimaiorderitemsReturnsClass t) => t.packid).ToList());
				for (int i = 0; i < sortedItems.Count; i++)
				{
					setwaimaiorderitemsReturnsClass = new setwaimaiorderitemsReturnsClass();
					setwaimaiorderitemsReturnsClass = sortedItems[i];
					// The record view treats a shorter set of names as fees than the new-order
					// view. The other fees stay among the dishes.
					if (setwaimaiorderitemsReturnsClass.itemname.Equals("外送费") || setwaimaiorderitemsReturnsClass.itemname.Equals("配送费") || setwaimaiorderitemsReturnsClass.itemname.Equals("餐盒费"))
					{
						feeItems.Add(setwaimaiorderitemsReturnsClass);
						continue;
					}
					gdRecorditems.RowDefinitions.Add(new RowDefinition());
					if (currentPackId.Equals(setwaimaiorderitemsReturnsClass.packid))
					{
						itemsCtl = new itemsControl(setwaimaiorderitemsReturnsClass, IssShow: false, currentPackId);
					}
					else
					{
						currentPackId = setwaimaiorderitemsReturnsClass.packid;
						itemsCtl = new itemsControl(setwaimaiorderitemsReturnsClass, IssShow: true, currentPackId);
					}
					Grid.SetColumn(itemsCtl, 0);
					Grid.SetRow(itemsCtl, dishesListYRow);
					gdRecorditems.Children.Add(itemsCtl);
					if (dishesListYRow == 0)
					{
						dishesListYRow = 1;
					}
					else
					{
						dishesListYRow++;
					}
				}
				if (feeItems.Count > 0)
				{
					for (int j = 0; j < feeItems.Count; j++)
					{
						gdRecorditems.RowDefinitions.Add(new RowDefinition());
						itemsCtl = new itemsControl(feeItems[j], IssShow: false, currentPackId);
						Grid.SetColumn(itemsCtl, 0);
						Grid.SetRow(itemsCtl, dishesListYRow);
						gdRecorditems.Children.Add(itemsCtl);
						if (dishesListYRow == 0)
						{
							dishesListYRow = 1;
						}
						else
						{
							dishesListYRow++;
						}
					}
				}
				txtBRecordtotal.Text = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.totalprice.ToString("F2");
				// Any returned-dish amount is taken out of the discount so it is not counted
				// twice. For example, total 60.00, paid 40.00 and back 5.00 show a discount of
				// 15.00 and a return of 5.00.
				txtBRecordPreferential.Text = Math.Round(takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.totalprice - takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.customerprice - ((takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.backamount > 0.0) ? takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.backamount : 0.0), 2, MidpointRounding.AwayFromZero).ToString("F2");
				if (takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.backamount > 0.0)
				{
					spBRecordBackDish.Visibility = Visibility.Visible;
					txtBRecordBackDish.Text = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.backamount.ToString("F2");
				}
				else
				{
					spBRecordBackDish.Visibility = Visibility.Collapsed;
				}
				txtBRecordPayAmount.Text = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.customerprice.ToString("F2");
				// A status-18 order shows the whole total as returned and zero discount and
				// payment. This overrides the figures computed just above, so it has to come after
				// them.
				if (takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.tofbstatur == 18)
				{
					txtBRecordPreferential.Text = "0";
					txtBRecordPayAmount.Text = "0";
					spBRecordBackDish.Visibility = Visibility.Visible;
					txtBRecordBackDish.Text = txtBRecordtotal.Text;
				}
				if (takeOutFoodlistRecordCtl.FindName("imgTakeOutFoodRecordOn") is Image image)
				{
					// The selected orderid is recorded only when the control has the marker image.
					// That id is what keeps the page after the next reload.
					TakeOutFoodRecordOnOrderid = takeOutFoodlistRecordCtl.getwaimaiorderReturnsCls.orderid;
					image.Visibility = Visibility.Visible;
					for (int k = 0; k < gdTakeOutFoodRecordList.Children.Count; k++)
					{
						if (gdTakeOutFoodRecordList.Children[k] is TakeOutFoodlistRecordCtl takeOutFoodlistRecordCtl2 && takeOutFoodlistRecordCtl != null && takeOutFoodlistRecordCtl != takeOutFoodlistRecordCtl2 && takeOutFoodlistRecordCtl2.FindName("imgTakeOutFoodRecordOn") is Image image2 && image2.Visibility == Visibility.Visible)
						{
							image2.Visibility = Visibility.Hidden;
							break;
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Enables the window after it renders and sizes the order id label from the laid-out info
		/// column. For example, an info column 400 wide and a caption 80 wide give a label 400 - 80
		/// - 20 = 300 wide.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			base.IsEnabled = true;
			if (NewTakeOutFood.Visibility == Visibility.Visible)
			{
				// The order id width is set from the info column's rendered width, which is known
				// only after layout.
				lblOrderid.Width = info.ActualWidth - lblOrderidName.ActualWidth - 20.0;
			}
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The window is forced back to maximized on any resize except minimizing.
			if (base.WindowState != System.Windows.WindowState.Minimized)
			{
				base.WindowState = System.Windows.WindowState.Maximized;
			}
		}

		/// <summary>
		/// Activating the window restores it to maximized if it is not already.
		/// </summary>
		private void Window_Activated(object sender, EventArgs e)
		{
			if (base.WindowState != System.Windows.WindowState.Maximized)
			{
				base.WindowState = System.Windows.WindowState.Maximized;
			}
		}

		/// <summary>
		/// Switches to the new-order tab and reloads it. During load it is called with nulls only
		/// to run the search.
		/// </summary>
		private void NewTakeOutOrder_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			if (sender is RadioButton radioButton)
			{
				radioButton.IsChecked = true;
			}
			TakeOutFoodSearchbtn_MouseDown(null, null);
		}

		/// <summary>
		/// Reloads through the search handler. The action handlers call it with nulls to refresh
		/// the checked tab after a change.
		/// </summary>
		private void TakeOutOrderRecord_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				if (sender is RadioButton radioButton)
				{
					radioButton.IsChecked = true;
				}
				TakeOutFoodSearchbtn_MouseDown(null, null);
			}
			catch (Exception ex)
			{
				TakeOutFoodApiClass.WriteLog("TakeOutOrderRecord_Click出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Opens the settings dialog; its result is not used here.
		/// </summary>
		private void TakeOutFoodSetting_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			OpenTakeOutFoodSetting();
		}

		/// <summary>
		/// The settings window reports through configLoaded whether its data loaded. If not, the
		/// window is closed without being shown and false is returned; otherwise its dialog result
		/// is returned.
		/// </summary>
		private bool OpenTakeOutFoodSetting()
		{
			bool configLoaded = false;
			TakeOutFoodSettingWindow takeOutFoodSettingWindow = new TakeOutFoodSettingWindow(this, out configLoaded);
			if (configLoaded)
			{
				takeOutFoodSettingWindow.Background.Opacity = 0.7;
				takeOutFoodSettingWindow.Owner = this;
				takeOutFoodSettingWindow.ShowInTaskbar = false;
				return takeOutFoodSettingWindow.ShowDialog().Value;
			}
			takeOutFoodSettingWindow.Close();
			return false;
		}

		/// <summary>
		/// Shows the cancel-reason dialog owned by this window and returns its result.
		/// Cancelbtn_Click then reads the chosen reason from TakeOutFoodCancelReasonFromcls.
		/// </summary>
		private bool OpenTakeOutFoodCancel()
		{
			TakeOutFoodCancelWindow takeOutFoodCancelWindow = new TakeOutFoodCancelWindow();
			takeOutFoodCancelWindow.Background.Opacity = 0.7;
			takeOutFoodCancelWindow.Owner = this;
			takeOutFoodCancelWindow.ShowInTaskbar = false;
			return takeOutFoodCancelWindow.ShowDialog().Value;
		}

		/// <summary>
		/// Reloads the checked tab with the search box text. The new-order tab always uses -11, 0
		/// and -11 and ignores the filter rows. The record tab uses the three indices set by
		/// radDX_Checked. Exceptions are only logged.
		/// </summary>
		private void TakeOutFoodSearchbtn_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				string keyvalue;
				if (TakeOutFoodSearch.Text.Length == 0)
				{
					keyvalue = "";
				}
				else
				{
					keyvalue = TakeOutFoodSearch.Text;
				}
				if (NewTakeOutOrder.IsChecked.Value)
				{
					GetTakeOutbillList(newOrderOrReturns: true, keyvalue, -11, 0, -11);
				}
				else
				{
					GetTakeOutbillList(newOrderOrReturns: false, keyvalue, OrderSourceIndex, OrderStatusIndex, OrderTypeIndex);
				}
			}
			catch (Exception ex)
			{
				TakeOutFoodApiClass.WriteLog("TakeOutFoodSearchbtn_MouseDown出错：" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Sends a status operation to the platform through GetOrderService. It returns true only
		/// when code is "0" and eco.success reads "true" in any letter case, for example "True".
		/// Any other outcome shows the matching message and returns false, and a null response
		/// shows an empty message.
		/// </summary>
		private bool Webpost(TakeOutOrderServiceClass objecttype)
		{
			string msg = "";
			string code = "";
			OrderServiceClassModel orderServiceClassModel = takeOutFoodService.GetOrderService(objecttype);
			if (orderServiceClassModel != null)
			{
				msg = orderServiceClassModel.msg;
				code = orderServiceClassModel.code;
			}
			if (code != "0")
			{
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
				msgBox.Owner = this;
				msgBox.ShowInTaskbar = false;
				msgBox.ShowDialog();
				return false;
			}
			// A code of "0" still needs the platform's eco result to be "true". A missing eco
			// block counts as failure.
			if (orderServiceClassModel.eco != null)
			{
				if (orderServiceClassModel.eco.success.ToLower() == "true")
				{
					return true;
				}
				MsgBox msgBox2 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), orderServiceClassModel.eco.msg, MsgBoxButton.OK);
				msgBox2.Owner = this;
				msgBox2.ShowInTaskbar = false;
				msgBox2.ShowDialog();
				return false;
			}
			return false;
		}

		/// <summary>
		/// Saves the order through GetUpdateTakeOutBill and turns the code into a bool, showing the
		/// server message for every code except "0". A null response leaves code empty, so it
		/// reaches the final branch, which returns true.
		/// </summary>
		private bool WebpostTakeOut(setwaimaiorderReturnsClass setwaimaiorderReturnsCls)
		{
			string msg = "";
			string code = "";
			ApiModel updateTakeOutBill = takeOutFoodService.GetUpdateTakeOutBill(setwaimaiorderReturnsCls);
			if (updateTakeOutBill != null)
			{
				msg = updateTakeOutBill.msg;
				code = updateTakeOutBill.code;
			}
			// Codes 0, 3001 and any unknown code count as success once the message is shown; only
			// 1 and 3002 count as failure.
			if (code == "0")
			{
				return true;
			}
			if (code == "1")
			{
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
				msgBox.Owner = this;
				msgBox.ShowInTaskbar = false;
				msgBox.ShowDialog();
				return false;
			}
			if (code == "3001")
			{
				MsgBox msgBox2 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
				msgBox2.Owner = this;
				msgBox2.ShowInTaskbar = false;
				msgBox2.ShowDialog();
				return true;
			}
			if (code == "3002")
			{
				MsgBox msgBox3 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
				msgBox3.Owner = this;
				msgBox3.ShowInTaskbar = false;
				msgBox3.ShowDialog();
				return false;
			}
			MsgBox msgBox4 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
			msgBox4.Owner = this;
			msgBox4.ShowInTaskbar = false;
			msgBox4.ShowDialog();
			return true;
		}

		private void TakeOutFoodSearch_GotFocus(object sender, RoutedEventArgs e)
		{
			// Focusing the search box clears it, so each search starts from empty text.
			TakeOutFoodSearch.Text = "";
		}

		private void gdTakeOutFoodRecordListSV_MouseWheel(object sender, MouseWheelEventArgs e)
		{
		}

		/// <summary>
		/// Focusing the box raises GotFocus, so a touch also clears the search text.
		/// </summary>
		private void TakeOutFoodSearch_TouchDown(object sender, TouchEventArgs e)
		{
			(sender as TextBox).Focus();
		}

		/// <summary>
		/// Delegate types for passing an order list to LoadNewTakeOutFoodList and
		/// LoadTakeOutFoodRecordList through Dispatcher.Invoke and BeginInvoke.
		/// </summary>
		private delegate void LoadNewTakeOutFoodListDelegate(List<setwaimaiorderReturnsClass> JsonModellist);

		private delegate void LoadTakeOutFoodRecordListDelegate(List<setwaimaiorderReturnsClass> JsonModellist);
	}
}
