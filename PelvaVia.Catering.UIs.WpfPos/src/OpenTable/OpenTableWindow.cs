/*
 * Runs the dialog that opens a dining table. The constructor sets which member, buffet and
 * zero-point panels are visible from the Public flags, builds the fee summary from deskClass and
 * fills the waiter list. After the first render, mode 0 focuses the guest count, while modes 1 and
 * 2 page meal standards into WpCanbiao; checking a standard fills WpRenqun with crowd counters
 * whose +/- buttons recompute the total and deposit. On confirm, Validates checks the counts and
 * builds mealmarkdishesClsTmp, queding_Click resolves the member, then OpenTable, BillTableUsing
 * and PublicClass.DishesMenu_Load run in that order and set DialogResult and
 * setRequestsClass.ShareTableFlag. Member numbers come from typed or scanned text parsed in
 * txtMemberNo_TextChanged, or from a background FindICCard thread that txtMember_LostFocus and
 * Window_Unloaded stop.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.member;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Member;
using System.Text;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Threading;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
	/// <summary>
	/// OpenTableWindow.xaml 的交互逻辑
	/// </summary>
	public partial class OpenTableWindow :Window,IPluginHost
	{
		private string code = "";
		private string msg = "";
		/// <summary>
		/// Buffer for swiped or scanned card text; txtMemberNo_TextChanged keeps adding to it until
		/// the buffer ends with "?", then parses out the member number and empties it.
		/// </summary>
		private string realmemcode = "";
		private DeskClass deskClass;      //台位实体
		public string vipNoInput;
		public string useepno;
		private string FormTitleNoContent = "";    //初始标题内容
		private List<employees> userInfoList;      //工作人员列表
		private List<employees> searchUserInfoList;  //已搜索的工作人员列表
		private RadioButton raddn;          //工作人员按钮 	
		private ICCardReaderClass ICCardReader = new ICCardReaderClass();   //会员卡读卡实体

		/// <summary>
		/// Kept from the constructor argument and sent unchanged as usingtype in the open-table
		/// request.
		/// </summary>
		private int usingType;

		/// <summary>
		/// Background thread running FindICCard; it is started on focus of txtMemberNo and aborted
		/// on lost focus or unload.
		/// </summary>
		private Thread threadFindCard;
		/// <summary>
		/// Target of KeyBoardForMember_KeyClick; lingdianMemberNo_GotFocus points it at whichever
		/// zero-point box got focus.
		/// </summary>
		private TextBox txtInput = new TextBox();
		private RadioButton rad;
		/// <summary>
		/// Zero-based page of meal standards, three per page; canbiao_MouseDown advances it and
		/// wraps it back to 0.
		/// </summary>
		private int CBpageIndex=0;      //餐标当前页数
		private int CBpageCount;        //餐标总页数
		/// <summary>
		/// Number of three-item rows of crowds; LoadRenQun uses it to size WpRenqun at 150 units
		/// per row.
		/// </summary>
		private int RQpageCount;        //人群总页数

		/// <summary>
		/// Reassigned whenever a standard is loaded or checked, so it holds the last one touched.
		/// </summary>
		private GetBuffetstandardClass GetBuffetstandardCls;
		private CrowdControl CrowdCtl;
		/// <summary>
		/// Buffet payload sent with the open request; mealmarkdishesClsTmpNew sets it to null for
		/// plain and zero-point openings.
		/// </summary>
		private mealmarkdishesCls mealmarkdishesClsTmp = new mealmarkdishesCls();

		private TableService tableService = new TableService();
		/// <summary>
		/// Waiter list paging: 19 employees per page, with pageIndexUser as the zero-based current
		/// page.
		/// </summary>
		private int pageCountUser=0;
		private int pageIndexUser=0;
		/// <summary>
		/// Replaced by the result of each Authorize call.
		/// </summary>
		private AuthorizationRequestsClass AuthorizationRequestsClass = new AuthorizationRequestsClass();

		/// <summary>
		/// Deposit shown in the yajin label; gdRenqunAmount recalculates it whenever crowd counts
		/// change.
		/// </summary>
		private double depositMoney = 0;
		private Popup popupKeyboards;
		private TextBox focusedTextBox = null;
		/// <summary>
		/// Vertical scroll offset of the crowd list, moved in steps of 150 by Renqun_MouseDown.
		/// </summary>
		private double OffsetHeightForDishe;

		/// <summary>
		/// Signature used to marshal WPusersAdd through Dispatcher.Invoke in ApiGetEp.
		/// </summary>
		public delegate void delegateOpenTableWindow(List<employees> lstep);

		/// <summary>
		/// Signatures used to queue LoadBuffetstandard and LoadRenQun through
		/// Dispatcher.BeginInvoke.
		/// </summary>
		private delegate void delegateLoadBuffetstandard(List<GetBuffetstandardClass> standards, int pageIndex);
		private delegate void delegateLoadRenqun(List<PelvaVia.Catering.Models.Returns.crowd> crowdTmp);

		/// <summary>
		/// Prepares the dialog for one table and one usage type; data that needs the window on
		/// screen is loaded later in OpenTableWindow_ContentRendered.
		/// </summary>
		public OpenTableWindow(DeskClass deskClass, int usingType)
		{
			this.deskClass = deskClass;
			InitializeComponent();
			this.ResizeMode = System.Windows.ResizeMode.NoResize;
			// The dialog is fixed size and as wide as the primary screen.
			Width = SystemParameters.PrimaryScreenWidth;

			// Standard and crowd loading are deferred to ContentRendered so they run after the
			// window has been drawn.
			this.ContentRendered += new EventHandler(OpenTableWindow_ContentRendered);
			// Fills the waiter panel from the cached employee list before the rest of the setup.
			ApiGetEp();

			this.usingType = usingType;
			StringBuilder sb;
			string tea = "", minimum = "", service = "", teaminimumservice;
			// Public.yzorwsh decides whether the member card row and tag button show; case 7 hides
			// only the tag button and leaves the rest as declared in XAML.
			switch (Public.yzorwsh)
			{
				case 2:
					label3.Visibility = System.Windows.Visibility.Hidden;
					txtMemberNo.Visibility = System.Windows.Visibility.Hidden;
					btnTag.Visibility = System.Windows.Visibility.Hidden;
					gdMemCardNo.Visibility = System.Windows.Visibility.Collapsed;
					break;
				case 1:
				case 3:
				case 4:
				case 5:
				case 8:
					label3.Visibility = System.Windows.Visibility.Visible;
					txtMemberNo.Visibility = System.Windows.Visibility.Visible;
					btnTag.Visibility = System.Windows.Visibility.Visible;
					gdMemCardNo.Visibility = System.Windows.Visibility.Visible;
					break;
				case 7:
					btnTag.Visibility = Visibility.Hidden;
					break;
				default:
					label3.Visibility = System.Windows.Visibility.Hidden;
					txtMemberNo.Visibility = System.Windows.Visibility.Hidden;
					btnTag.Visibility = System.Windows.Visibility.Hidden;
					gdMemCardNo.Visibility = System.Windows.Visibility.Collapsed;
					break;
			}

			// The title includes the table name only when one is set; FormTitleNo.Tag keeps the
			// table number, which later calls read back as the key.
			if (deskClass.strTableName != "")
			{
				FormTitleNoContent = string.Format(Application.Current.TryFindResource("str_01Opentable").ToString(), deskClass.strTableNo, deskClass.strTableName);
			}
			else
			{
				FormTitleNoContent = string.Format(Application.Current.TryFindResource("str_0Opentable").ToString(), deskClass.strTableNo);
			}
			FormTitleNo.Content = FormTitleNoContent;
			FormTitleNo.Tag = deskClass.strTableNo;
			// Each valueN flag picks how its fee is shown: tea 1 = per person; minimum 1 = per
			// table, 2 = per person; service 1 = percentage, 2 = fixed amount; any other value
			// leaves that part out.
			if (deskClass.value1 == 1)
			{
				tea = deskClass.dTea.ToString("F2") + Application.Current.TryFindResource("str_Yuanper").ToString();
			}
			else
			{
				tea = "";
			}
			if (deskClass.value2 == 1)
			{
				minimum = deskClass.dMinimum.ToString("F2") + Application.Current.TryFindResource("str_Yuantable").ToString();            //8130
			}
			else if (deskClass.value2 == 2)
			{
				minimum = deskClass.dMinimum.ToString("F2") + Application.Current.TryFindResource("str_Yuanper").ToString();
			}
			else
			{
				minimum = "";
			}
			if (deskClass.value3 == 1)
			{
				// Percentage service uses default number formatting, while the amount forms use
				// two decimals, e.g. 10 gives "10%" and 5 gives "5.00" plus the currency text.
				service = deskClass.dQuotaService.ToString("") + "%";
			}
			else if (deskClass.value3 == 2)
			{
				service = deskClass.dQuotaService.ToString("F2") + Application.Current.TryFindResource("str_Yuan").ToString();
			}
			else
			{
				service = "";
			}
			// Joins the non-empty parts with "，" in the order tea, service, minimum, e.g. tea 5
			// per person and a 200 per-table minimum become "<teaname>：5.00<per person>，<minimum
			// label>200.00<per table>".
			sb = new StringBuilder();
			if (!string.IsNullOrEmpty(tea))
			{
				sb.Append(deskClass.teaname);
				sb.Append("：");
				sb.Append(tea);
			}
			if (!string.IsNullOrEmpty(service))
			{
				if (!string.IsNullOrEmpty(tea))
				{
					sb.Append("，");
				}
				sb.Append(deskClass.servicename);
				sb.Append("：");
				sb.Append(service);
			}
			if (!string.IsNullOrEmpty(minimum))
			{
				if (!string.IsNullOrEmpty(tea) || !string.IsNullOrEmpty(service))
				{
					sb.Append("，");
				}
				sb.Append(Application.Current.TryFindResource("str_Minimumconsumption").ToString());
				sb.Append(minimum);
			}
			teaminimumservice = sb.ToString();

			// The fee line is collapsed when no part applies.
			if (string.IsNullOrEmpty(teaminimumservice))
			{
				SpTableTea.Visibility = Visibility.Collapsed;
			}
			else
			{
				SpTableTea.Visibility = Visibility.Visible;
				LblTea.Content = teaminimumservice;
			}

			// The waiter defaults to the logged-in user; LblWaiter.Tag carries the number that
			// queding_Click sends as the waiter.
			LblWaiter.Content = Public.loginName;
			LblWaiter.Tag = Public.LoginNo;
			// The guest count starts at deskClass.contain and can be edited.
			txtMember.Text = deskClass.contain.ToString();

			// choosedishesflag picks the layout: 0 shows the plain guest-count panel, 1 shows the
			// buffet panel alone, 2 shows the buffet panel with the selfHelp/zeroPoint choice; in
			// modes 1 and 2 the deposit label shows only when Public.IsOpenDeposit is not 0.
			switch (Public.choosedishesflag)
			{
				case 0:       //9121
					GrdKt.Visibility = System.Windows.Visibility.Visible;
					gdKtZiZhuCan.Visibility = System.Windows.Visibility.Collapsed;
					selfHelp.Visibility = System.Windows.Visibility.Collapsed;
					zeroPoint.Visibility = System.Windows.Visibility.Collapsed;
					gdzizhu.Visibility = System.Windows.Visibility.Collapsed;
					gdlingdian.Visibility = System.Windows.Visibility.Collapsed;
					break;
				case 1:
					GrdKt.Visibility = System.Windows.Visibility.Collapsed;
					gdKtZiZhuCan.Visibility = System.Windows.Visibility.Visible;
					selfHelp.Visibility = System.Windows.Visibility.Hidden;
					zeroPoint.Visibility = System.Windows.Visibility.Hidden;
					gdzizhu.Visibility = System.Windows.Visibility.Visible;
					gdlingdian.Visibility = System.Windows.Visibility.Collapsed;
					if (Public.IsOpenDeposit == 0)
					{
						this.yajin.Visibility = Visibility.Collapsed;
					}
					else
					{
						this.yajin.Visibility = Visibility.Visible;
					}
					break;
				case 2:
					GrdKt.Visibility = System.Windows.Visibility.Collapsed;
					gdKtZiZhuCan.Visibility = System.Windows.Visibility.Visible;
					selfHelp.Visibility = System.Windows.Visibility.Visible;
					zeroPoint.Visibility = System.Windows.Visibility.Visible;
					gdzizhu.Visibility = System.Windows.Visibility.Visible;
					gdlingdian.Visibility = System.Windows.Visibility.Collapsed;
					if (Public.IsOpenDeposit == 0)
					{
						this.yajin.Visibility = Visibility.Collapsed;
					}
					else
					{
						this.yajin.Visibility = Visibility.Visible;
					}
					break;
			}

			labelTagName.Content = Application.Current.FindResource("m_202206221055").ToString() + "：";
		}

		/// <summary>
		/// Uses the same mode switch as the constructor: mode 0 only focuses the guest count, modes
		/// 1 and 2 load meal standards; any other mode does nothing here.
		/// </summary>
		private void OpenTableWindow_ContentRendered(object sender, EventArgs e)
		{
			try
			{
				switch (Public.choosedishesflag)
				{
					case 0:       //9121
						this.InitEnabled();
						break;
					case 1:
						this.GetBuffetstandard();
						break;
					case 2:
						this.GetBuffetstandard();
						break;
				}
			}
			catch (Exception ex)
			{
				WriteLog("OpenTableWindow_ContentRendered出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		//取得餐标
		private void GetBuffetstandard()
		{
			try
			{
				// When the check for this table's meal standards fails, the dialog tells the user
				// and closes with DialogResult false, so no table is opened.
				bool flagcanbiao = dishesApiClass.GetBuffetstandardBool(FormTitleNo.Tag.ToString());
				if (!flagcanbiao)
				{
					new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Pleasecheckthebasicdataofthemeal").ToString(), MsgBoxButton.OK)
					{
						Owner = this,
						ShowInTaskbar = false
					}.ShowDialog();
					DialogResult = false;
					this.Close();
					return;
				}
				// The list is read from setRequestsClass.GetBuffetstandardCls, not from the
				// check's return value, and is loaded through the dispatcher queue at Render
				// priority starting at page CBpageIndex.
				gdzizhu.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateLoadBuffetstandard(LoadBuffetstandard), setRequestsClass.GetBuffetstandardCls, CBpageIndex);       //8130
			}
			catch (Exception ex)
			{
				WriteLog("GetBuffetstandard出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		//加载餐标
		private void LoadBuffetstandard(List<GetBuffetstandardClass> standards, int pageIndex)
		{
			// Rebuilds one page of up to three standard radio buttons and clears the crowd panel,
			// because crowds belong to whichever standard is checked next.
			try
			{
				WpCanbiao.Children.Clear();
				WpRenqun.Children.Clear();
				int count = standards.Count;
				// The paging arrow appears only when there is more than one page.
				if (count > 3)
				{
					imgcanbiao.Visibility = System.Windows.Visibility.Visible;
				}
				else
				{
					imgcanbiao.Visibility = System.Windows.Visibility.Hidden;
				}
				// Ceiling division, e.g. 7 standards give 3 pages, and page 2 shows only standard
				// 6.
				CBpageCount = count % 3 == 0 ? count / 3 : count / 3 + 1;
				for (int i = 0; i < 3; i++)
				{
					if (i + pageIndex * 3 >= count)
					{
						break;
					}
					rad = new RadioButton();
					rad.Tag = standards[i + pageIndex * 3];
					Style defaultStyleKey = (this.FindResource("rad_BuffetstandardIco")) as Style;
					rad.Style = defaultStyleKey;
					// Only the first button has a left border, so neighbouring buttons do not draw
					// a doubled edge.
					if (i == 0)
					{
						rad.BorderThickness = new Thickness(1, 1, 1, 1);
					}
					else
					{
						rad.BorderThickness = new Thickness(0, 1, 1, 1);        //10102
					}
					// With the full keyboard, moving focus onto a standard also checks it.
					if (Public.isFullKeyboard)
					{
						rad.GotFocus += new RoutedEventHandler(Rad_GotFocus);
					}
					// Both Checked and TouchDown call Rad_Checked, which marks the event handled
					// so one tap does not run it twice.
					rad.Checked += new RoutedEventHandler(Rad_Checked);
					rad.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(Rad_Checked);
					// The field ends up holding the last standard on this page.
					GetBuffetstandardCls = new GetBuffetstandardClass();
					GetBuffetstandardCls = standards[i + pageIndex * 3];
					rad.DataContext = GetBuffetstandardCls;
					WpCanbiao.Children.Add(rad);
				}
				// Checking the first button fires Rad_Checked, which loads that standard's crowds;
				// an empty page just hides the crowd arrow.
				if (WpCanbiao.Children.Count > 0)
				{
					(WpCanbiao.Children[0] as RadioButton).IsChecked = true;
				}
				else
				{
					imgRenqun.Visibility = Visibility.Hidden;
				}
			}
			catch (Exception ex)
			{
				WriteLog("LoadBuffetstandard出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Keyboard focus works as selection, so a standard can be chosen without a tap.
		/// </summary>
		private void Rad_GotFocus(object sender, RoutedEventArgs e)
		{
			(sender as RadioButton).IsChecked = true;
		}

		//选择后按所选餐标加载人群
		private void Rad_Checked(object sender, RoutedEventArgs e)
		{
			if (e != null)//防止TouchDown事件 和 MouseDown事件重复执行该方法
			{
				e.Handled = true;
			}

			try
			{
				// Total and deposit go back to zero because the crowd counters are rebuilt for the
				// new standard.
				lblRenQunSum.Content = "0.00";
				if (this.yajin.Visibility == Visibility.Visible)
				{
					this.yajin.Content = Application.Current.FindResource("m_202201110942").ToString() + "0.00";        //8128
				}

				GetBuffetstandardCls = new GetBuffetstandardClass();
				RadioButton rbTmp = sender as RadioButton;
				if (rbTmp != null)
				{
					rbTmp.IsChecked = true;
				}
				// The standard comes from the button's Tag; a sender that is not a RadioButton
				// throws, and the exception is caught and logged.
				GetBuffetstandardCls = (sender as RadioButton).Tag as GetBuffetstandardClass;
				if (GetBuffetstandardCls != null)
				{
					// A standard without crowds leaves the crowd panel empty; otherwise LoadRenQun
					// is queued at Render priority.
					if (GetBuffetstandardCls.crowdlist != null && GetBuffetstandardCls.crowdlist.Count > 0)
					{
						if (GetBuffetstandardCls.crowdlist.Count > 0)
						{
							gdzizhu.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateLoadRenqun(LoadRenQun), GetBuffetstandardCls.crowdlist);
						}
					}
					else
					{
						WpRenqun.Children.Clear();
					}
				}
			}
			catch (Exception ex)
			{
				WriteLog("Rad_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		//加载人群
		private void LoadRenQun(List<PelvaVia.Catering.Models.Returns.crowd> crowds)
		{
			try
			{
				// Unlike standards, every crowd is added at once and paged by scrolling SVRenqun.
				WpRenqun.Children.Clear();
				int count = crowds.Count;
				if (count > 3)
				{
					imgRenqun.Visibility = System.Windows.Visibility.Visible;
				}
				else
				{
					imgRenqun.Visibility = System.Windows.Visibility.Hidden;
				}
				// Height is one 150-unit row per three crowds, e.g. 7 crowds give 3 rows and a
				// height of 450, so Renqun_MouseDown can scroll one row per press.
				RQpageCount = count % 3 == 0 ? count / 3 : count / 3 + 1;
				WpRenqun.Height = RQpageCount * 150;
				for (int i = 0; i < count; i++)
				{
					CrowdCtl = new CrowdControl(crowds[i]);
					Border bder = CrowdCtl.FindName("bder") as Border;
					if (bder != null)
					{
						// A bottom border is drawn only on the last crowd and on every third one,
						// so stacked items share edges, e.g. with 5 crowds items 2 and 4 get a
						// bottom border.
						if (i == 0)
						{
							if (i == count - 1)
							{
								bder.BorderThickness = new Thickness(1, 1, 1, 1);
							}
							else
							{
								bder.BorderThickness = new Thickness(1, 1, 1, 0);
							}
						}
						else
						{
							if (i == count - 1)
							{
								bder.BorderThickness = new Thickness(1, 1, 1, 1);
							}
							else
							{
								if ((i + 1) % 3 == 0)
								{
									bder.BorderThickness = new Thickness(1, 1, 1, 1);
								}
								else
								{
									bder.BorderThickness = new Thickness(1, 1, 1, 0);
								}
							}
						}
					}
					TextBlock txtbJian = CrowdCtl.FindName("txtbJian") as TextBlock;
					if (txtbJian != null)
					{
						// Minus and plus use MouseLeftButtonDown and TouchDown; each handler marks
						// its event handled so one touch counts once.
						txtbJian.MouseLeftButtonDown += new MouseButtonEventHandler(CrowdCtlTxtbJian_MouseLeftButtonUp);//绑定减的事件
						txtbJian.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(CrowdCtlTxtbJian_MouseLeftButtonUp);
					}
					TextBlock txtbJia = CrowdCtl.FindName("txtbJia") as TextBlock;
					if (txtbJia != null)
					{
						txtbJia.MouseLeftButtonDown += new MouseButtonEventHandler(CrowdCtlTxtbJia_MouseLeftButtonUp);//绑定加的事件
						txtbJia.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(CrowdCtlTxtbJia_MouseLeftButtonUp);
					}
					WpRenqun.Children.Add(CrowdCtl);
				}
			}
			catch (Exception ex)
			{
				WriteLog("LoadRenQun出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		// (减)减少人群数量
		private void CrowdCtlTxtbJian_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				// Expects the button to sit in a StackPanel whose name scope holds the "txtbCout"
				// count text.
				StackPanel sp = (sender as TextBlock).Parent as StackPanel;
				TextBlock txtb = sp.FindName("txtbCout") as TextBlock;
				if (txtb != null)
				{
					// The count never goes below zero: 3 becomes 2, and both 1 and 0 become "0".
					if (double.Parse(txtb.Text) - 1 < 1)
					{
						txtb.Text = "0";
					}
					else
					{
						txtb.Text = (double.Parse(txtb.Text) - 1) + "";
					}
					// The totals are recomputed on the dispatcher after the count text changes.
					gdzizhu.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegategdRenqunAmount(gdRenqunAmount));        //8130
				}
			}
			catch (Exception ex)
			{
				WriteLog("CrowdCtlTxtbJian_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		// (加)增加人群数量
		private void CrowdCtlTxtbJia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				StackPanel sp = (sender as TextBlock).Parent as StackPanel;
				TextBlock txtb = sp.FindName("txtbCout") as TextBlock;
				if (txtb != null)
				{
					// Plus has no upper bound here; Validates later rejects zero-point counts
					// above 999, but buffet totals are only checked to be non-zero.
					txtb.Text = (double.Parse(txtb.Text) + 1) + "";
					gdzizhu.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegategdRenqunAmount(gdRenqunAmount));       //8130
				}
			}
			catch (Exception ex)
			{
				WriteLog("CrowdCtlTxtbJia_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace); ;
			}
		}


		//统计计算应收金额
		private void gdRenqunAmount()
		{
			try
			{
				double Amount = 0;
				double Equal = 0;
				// Amount sums the guest counts and Equal sums count × crowd price, e.g. 2 at 68
				// and 1 at 38 give Amount 3 and Equal 174.00.
				for (int i = 0; i < WpRenqun.Children.Count; i++)
				{
					CrowdControl crowdCtlTmp = WpRenqun.Children[i] as CrowdControl;
					// Casts each child to CrowdControl; any other child would throw, and the
					// exception is caught and logged.
					TextBlock txtb = crowdCtlTmp.FindName("txtbCout") as TextBlock;
					if (txtb != null)
					{
						Amount += double.Parse(txtb.Text.ToString());
						Equal += double.Parse(txtb.Text.ToString()) * crowdCtlTmp.crowd.price;
					}
				}
				lblRenQunSum.Content = Equal.ToString("F2");        //8130

				//判断启用预订和押金的的设置
				if (Public.IsOpenDeposit == 1)
				{
					//判断是按订台收取或按餐标*人数收取
					if (Public.DepositType == 0)
					{
						depositMoney = Public.DepositAmount;
						yajin.Content = Application.Current.FindResource("m_202201110942").ToString() + depositMoney.ToString("f2");
					}
					else
					{
						depositMoney = (Amount) * Public.DepositAmount;
						yajin.Content = Application.Current.FindResource("m_202201110942").ToString() + depositMoney.ToString("f2");
					}
				}

			}
			catch (Exception ex)
			{
				WriteLog("gdOrderCount出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		//会员集线器查找会员
		private void FindICCard()
		{
			// Runs on a background thread, so every control update and log write is posted through
			// the Dispatcher.
			try
			{
				string errMsg = "";
				PublicClass.SoundPlayer(3);
				getfromWindowFlagClass.setthreaddLogin = true;
				string ReadCardID = "";
				// Polls once a second from the first configured reader while setthreaddLogin is
				// true; it leaves only when a non-empty card ID is read or an exception is raised,
				// including the abort from txtMember_LostFocus or Window_Unloaded.
				while (true)
				{
					if (getfromWindowFlagClass.setthreaddLogin == true)
					{
						Thread.Sleep(1000);
						//判断读卡设备数量至少为1
						if (Public.ReadCardDeviceCls.Count == 0)
						{
							this.Dispatcher.BeginInvoke(new System.Action(() =>
							{
								Toast.makeText(gdOpenTableW, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();//10079
							}));
						}
						else
						{
							// Only the first entry of Public.ReadCardDeviceCls is used; a reader
							// error is shown as a toast and polling goes on.
							ReadCardID = ICCardReader.ReadCardID(Public.ReadCardDeviceCls[0], out errMsg);
							if (!string.IsNullOrEmpty(errMsg))
							{
								Dispatcher.BeginInvoke(new System.Action(() =>
								{
									Toast.makeText(gdOpenTableW, errMsg).show();
								}));
							}
							else
							{
								if (!string.IsNullOrEmpty(ReadCardID))
								{
									break;
								}
							}
						}
					}
				}
				// Writing the ID into txtMemberNo runs txtMemberNo_TextChanged, which filters the
				// text like typed input.
				Dispatcher.BeginInvoke(new System.Action(() =>
				{
					this.txtMemberNo.Text = ReadCardID;
				}));
				getfromWindowFlagClass.setthreaddLogin = false;
			}
			catch (Exception ex)
			{
				Dispatcher.BeginInvoke(new System.Action(() =>
				{
					WriteLog("FindCard出错" + ex.Message + ex.StackTrace);
				}));
			}
		}

		/// <summary>
		/// 就餐人数文本框获得焦点
		/// </summary>
		private void InitEnabled()
		{
			// Invoke at Background priority runs the focus after pending higher-priority
			// dispatcher work such as layout.
			this.Dispatcher.Invoke(
				DispatcherPriority.Background,
				new Action(
					delegate
					{
						if (txtMember != null)
						{
							txtMember.Focus();
						}
					}
				)
			);
		}

		/// <summary>
		/// 取消
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void quxiao_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			// Closes without opening the table; callers see DialogResult false.
			DialogResult = false;
			this.Close();
		}

		/// <summary>
		/// 开台
		/// </summary>
		/// <param name="TableNo"></param>
		/// <param name="MemberCount"></param>
		/// <param name="Tables"></param>
		/// <param name="WaiterNo"></param>
		/// <param name="Message"></param>
		private bool OpenTable(string OperationNo, string TableNo, int MemberCount, int Tables, string WaiterNo, string Message, string memberno, string resv_order, mealmarkdishesCls mealmarkdishes, int userGrade, string membername, string membergrade)
		{
			// Builds and sends the open-table request; returns true only when the service answers
			// with code "0".
			try
			{
				OpenTableRequestsClass openTableRequestsCls = new OpenTableRequestsClass();
				openTableRequestsCls.epno = OperationNo;
				openTableRequestsCls.member = MemberCount;
				openTableRequestsCls.tableno = TableNo;
				openTableRequestsCls.tables = Tables;
				openTableRequestsCls.userepno = WaiterNo;
				openTableRequestsCls.message = Message;
				// ptid is always 0 and devicetype always 1 in this request.
				openTableRequestsCls.ptid = 0;
				openTableRequestsCls.memberno = memberno;
				openTableRequestsCls.devicetype = 1;
				openTableRequestsCls.usingtype = usingType;
				openTableRequestsCls.resv_order = resv_order;
				openTableRequestsCls.mealmarkdishes = mealmarkdishes;
				openTableRequestsCls.computerip = Public.LocalIpV4HostIP;

				openTableRequestsCls.membertypeid = userGrade;
				openTableRequestsCls.membername = membername;
				openTableRequestsCls.membergrade = membergrade;
				// The tag label still showing its default resource text means no tag was picked,
				// and an empty orderTag is sent.
				openTableRequestsCls.orderTag = txtTagName.Content.ToString() != Application.Current.FindResource("m_202206231010").ToString() ? txtTagName.Content.ToString() : "";
				openTableRequestsCls.collect_deposit = Public.IsOpenDeposit;
				// Deposit type and amount are added only when deposits are enabled;
				// collect_deposit carries the flag itself either way.
				if (Public.IsOpenDeposit == 1)
				{
					openTableRequestsCls.deposittype = Public.DepositType;//0按占位收取押金/1按餐标收取押金
					openTableRequestsCls.depositmoney = Public.DepositAmount;
				}
				TableService TableService = new TableService();
				var response = TableService.OpenTable(openTableRequestsCls, true);
				// A null response shows the message box with no text; a non-"0" code shows the
				// service's msg.
				if (response == null || response.code != "0")
				{
					new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), response?.msg, MsgBoxButton.OK)
					{
						Owner = this,
						ShowInTaskbar = false
					}.ShowDialog();
					return false;
				}
				else
				{
					return true;
				}
			}
			catch (Exception en)
			{
				return false;
			}
		}

		private void WriteLog(string content)
		{
			Api.WriteLog(Application.Current.TryFindResource("str_Opentableinterface").ToString(), content);
		}

		/// <summary>
		/// 确定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void queding_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			try
			{
				// Closes the soft keyboard before validation dialogs can appear.
				CloseKeyboards();
				// Validates also builds mealmarkdishesClsTmp and, in buffet and zero-point modes,
				// writes the total guest count into txtMember, which the open call then parses.
				if (Validates()) //验证   9021
				{
					try
					{
						UserAccountInfo userinfo = null;
						string memberno = "";
						int userGrade = 0;
						string membername = "";
						string membergrade = "";

						// For parent-child members the number is looked up now; several matches
						// bring up MemberSelect, and if it closes without raising
						// MemberSelectEvent, userinfo stays null and the raw typed number is sent.
						if (Public.parentchildflag == 1)      //母子会员
						{
							if (!string.IsNullOrEmpty(txtMemberNo.Text.Trim()))
							{
								string errorCode;
								string errorMsg;
								List<UserAccountInfo> lstUserInfo = MemberCommon.UserAccount(txtMemberNo.Text.Trim(), out errorCode, out errorMsg, true, 0);
								if (lstUserInfo == null || lstUserInfo.Count == 0)
								{
									Toast.makeText(gdOpenTableW, Application.Current.TryFindResource("str_MemberDoesNotExist").ToString()).show();
									return;
								}
								else if (lstUserInfo.Count > 1)     //母子卡
								{
									MemberSelect memberSelect = new MemberSelect(lstUserInfo, 1);
									memberSelect.MemberSelectEvent += (user) =>
									{
										userinfo = user;
									};
									memberSelect.Owner = this;
									memberSelect.ShowInTaskbar = false;
									memberSelect.ShowDialog();
								}
								else
								{
									userinfo = lstUserInfo[0];
								}
							}
						}
						else  //非母子
						{
							// Otherwise the member chosen earlier in btnTag_Click is taken from
							// txtMemberNo.Tag.
							if (txtMemberNo.Tag != null)
							{
								userinfo = txtMemberNo.Tag as UserAccountInfo;
							}
						}

						if (userinfo != null)
						{
							// A resolved member supplies card number, name and grade; with none,
							// only the typed text is sent and the grade stays 0.
							userGrade = Convert.ToInt32(userinfo.grade);
							memberno = userinfo.cno;
							membername = userinfo.name;
							membergrade = userinfo.grade_name;
						}
						else
						{
							memberno = txtMemberNo.Text.Trim();
						}
						// Opens one table (Tables = 1) for the selected waiter, with the resolved
						// member and the buffet payload built by Validates.
						if (OpenTable(Public.LoginNo, FormTitleNo.Tag.ToString(), int.Parse(txtMember.Text.ToString()), 1, LblWaiter.Tag.ToString(), txtMessage.Text.ToString(), memberno, deskClass.resv_order, mealmarkdishesClsTmp, userGrade, membername, membergrade))  //开台
						{
							// WaiterNos records the chosen waiter in static state for the screens
							// that follow.
							WaiterNos.openFlag = 1;
							WaiterNos.WaiterNo = LblWaiter.Tag.ToString();
							WaiterNos.WaiterName = LblWaiter.Content.ToString();
							// Occupies the table (useflag 1) after it opens; on success the dish
							// menu is loaded next.
							if (BillTableUsing(FormTitleNo.Tag.ToString(), "", Public.LoginNo, "", 1))   //占用台位 占用时不需要占用群组	
							{
								//是否使用点菜宝点菜
								if (!PublicClass.DishesMenu_Load(FormTitleNo.Tag.ToString(), deskClass.resv_order, 1, true, 1))
								{
									// If the menu cannot load, the table is released (useflag 0)
									// and the dialog stays open after the message.
									BillTableUsing(FormTitleNo.Tag.ToString(), "", Public.LoginNo, "", 0);
									setRequestsClass.ShareTableFlag = true;
									new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK)
									{
										Owner = this,
										ShowInTaskbar = false
									}.ShowDialog();
									return;
								}
								// Full success sets ShareTableFlag false; when occupying fails,
								// the table is still open, ShareTableFlag is set true, and the
								// dialog also closes with DialogResult true.
								setRequestsClass.ShareTableFlag = false;
								DialogResult = true;
								this.Close();
							}
							else
							{
								setRequestsClass.ShareTableFlag = true;
								DialogResult = true;
								this.Close();
							}
						}
						else
						{
							// A failed open or any exception here closes the dialog with
							// DialogResult false.
							DialogResult = false;
							this.Close();
						}
					}
					catch (Exception en)
					{
						DialogResult = false;
						this.Close();
					}
				}
			}
			catch (Exception ex)
			{
				WriteLog("OpenTableWindow_QueDing_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		//占用台位
		private bool BillTableUsing(string tableno, string group, string useepno, string computername, int useflag)
		{
			// useflag 1 occupies the table and 0 releases it; the group is passed through and is
			// empty from every caller here.
			try
			{
				BillTableUsingRequestsClass billTableUsingRequestsCls = new BillTableUsingRequestsClass();
				billTableUsingRequestsCls.tableno = tableno;
				billTableUsingRequestsCls.group = group;//群组为空
				billTableUsingRequestsCls.useepno = useepno;
				billTableUsingRequestsCls.computername = computername;
				billTableUsingRequestsCls.useflag = useflag;
				billTableUsingRequestsCls.computerip = Public.LocalIpV4HostIP;
				ApiModel getData = tableService.SetUseTable(billTableUsingRequestsCls, true);
				// A null reply fails silently; a non-"0" code shows the service message before
				// returning false.
				if (getData == null)
				{
					return false;
				}
				else
				{
					if (getData.code == "0")
					{
						return true;
					}
					else
					{
						new SimpleReminder(getData.msg, 2).ShowDialog();
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				WriteLog("BillTableUsing出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
				return false;
			}
		}


		/// <summary>
		/// 验证
		/// </summary>
		/// <returns></returns>
		private bool Validates()
		{
			// Returns whether opening may go on; jump stays false for any path that sets nothing,
			// such as mode 2 with neither selfHelp nor zeroPoint checked.
			bool jump = false;
			switch (Public.choosedishesflag)
			{
				case 0:

					// Mode 0 needs a numeric guest count; counts above 20 ask for confirmation and
					// the answer becomes the result.
					if ((txtMember.Text.ToString().Trim() == "" || txtMember.Text.ToString().Trim() == null) || !ValidateUtil.IsNumber(txtMember.Text))
					{
						Toast.makeText(this.gdOpenTableW, Application.Current.TryFindResource("str_Pleaseenterthenumberofguests").ToString()).show();
						return false;
					}
					else if (Convert.ToDecimal(txtMember.Text.ToString().Trim()) > 20)
					{
						//繁体：请确认人数
						//繁体：{0}人是否正确？
						var retResult = new BlackMsgBox(Application.Current.TryFindResource("str_Pleaseconfirmthenumberofguests").ToString(), string.Format(Application.Current.TryFindResource("str_0people").ToString(), txtMember.Text.ToString()), Application.Current.TryFindResource("str_Error").ToString(), Application.Current.TryFindResource("str_Correct").ToString())
						{
							ShowInTaskbar = false,
							Owner = this
						}.ShowDialog().Value;

						jump = retResult;
					}
					else
					{
						jump = true;
					}

					// Counts above 999 are rejected even after confirmation, e.g. 1500 first
					// brings up the confirm box and is then refused.
					if (int.Parse(txtMember.Text.Trim()) > 999)        //10313
					{
						new SimpleReminder(Application.Current.TryFindResource("str_PersonCount").ToString(), 2).ShowDialog();
						txtMember.Focus();
						txtMember.Text = "";
						return false;
					}
					// Plain openings send no buffet payload.
					mealmarkdishesClsTmpNew(false);
					break;
				case 1:
					// Buffet mode needs a checked standard and a non-zero crowd total.
					jump = WpCanbiaoIscheck(jump);
					break;
				case 2:
					if ((bool)selfHelp.IsChecked)
					{
						jump = WpCanbiaoIscheck(jump);
					}
					else if ((bool)zeroPoint.IsChecked)
					{
						// Zero-point mode needs a numeric count of at most 999, copies it into
						// txtMember and sends no buffet payload.
						if (lingdianMemberNo.Text.ToString().Trim() == "" || lingdianMemberNo.Text.ToString().Trim() == null || !ValidateUtil.IsNumber(lingdianMemberNo.Text.ToString().Trim()))
						{
							Toast.makeText(this.gdOpenTableW, Application.Current.TryFindResource("str_Pleaseenterthenumberofguests").ToString()).show();
							lingdianMemberNo.Focus();
							return false;
						}
						else if (int.Parse(lingdianMemberNo.Text.Trim()) > 999)        //10313
						{
							new SimpleReminder(Application.Current.TryFindResource("str_PersonCount").ToString(), 2).ShowDialog();
							lingdianMemberNo.Focus();
							lingdianMemberNo.Text = "";
							return false;
						}
						else
						{
							txtMember.Text = lingdianMemberNo.Text.ToString();
							mealmarkdishesClsTmpNew(false);
							jump = true;
						}
					}
					break;

				default:
					break;
			}

			return jump;
		}

		/// <summary>
		/// true starts a new payload with an empty crowd list; false sets it to null so the request
		/// carries no buffet data.
		/// </summary>
		private void mealmarkdishesClsTmpNew(bool zizhuType)
		{
			if (zizhuType == true)
			{
				mealmarkdishesClsTmp = new mealmarkdishesCls();
				mealmarkdishesClsTmp.crowdlist = new List<PelvaVia.Catering.Models.Requests.crowd>();
			}
			else
			{
				mealmarkdishesClsTmp = null;
			}
		}
		//12172
		private bool WpCanbiaoIscheck(bool v)
		{
			// Builds the buffet payload from the first checked standard and its non-zero crowd
			// counters and returns true only when the guest total is above zero; the incoming v is
			// returned unchanged if none is checked.
			int totalAmount = 0;
			PelvaVia.Catering.Models.Requests.crowd crowdTmp = new PelvaVia.Catering.Models.Requests.crowd();
			if (WpCanbiao.Children.Count > 0)
			{
				foreach (RadioButton item in WpCanbiao.Children)
				{
					if (item != null)
					{
						if ((bool)item.IsChecked)
						{
							GetBuffetstandardClass gbClassTmp = item.Tag as GetBuffetstandardClass;
							mealmarkdishesClsTmpNew(true);
							mealmarkdishesClsTmp.dishesid = gbClassTmp.dishesid;
							mealmarkdishesClsTmp.dishesname = gbClassTmp.dishesname;
							foreach (CrowdControl crowdControl in WpRenqun.Children)
							{
								crowdTmp = new PelvaVia.Catering.Models.Requests.crowd();
								if (crowdControl != null)
								{
									TextBlock txtbTmp = crowdControl.FindName("txtbCout") as TextBlock;
									if (txtbTmp != null)
									{
										// Crowds left at "0" are skipped, e.g. counts 2, 0, 1 add
										// two crowd entries and total 3.
										if ((txtbTmp.Text.ToString().Length > 0) && (txtbTmp.Text.ToString().Trim() != "0"))
										{
											crowdTmp.count = int.Parse(txtbTmp.Text.ToString());
											totalAmount += crowdTmp.count;
											crowdTmp.crowdid = crowdControl.crowd.crowdid;
											crowdTmp.memberprice = crowdControl.crowd.memberprice;
											crowdTmp.peoplename = crowdControl.crowd.peoplename;
											crowdTmp.price = crowdControl.crowd.price;
											mealmarkdishesClsTmp.crowdlist.Add(crowdTmp);
										}
									}
								}
							}
							v = true;
							break;
						}
					}
				}
			}
			else
			{
				// No standards loaded at all is reported as "choose a meal"; standards with none
				// checked fall through and are reported as a missing guest count.
				Toast.makeText(this.gdOpenTableW, Application.Current.TryFindResource("str_Pleasechooseameal").ToString()).show();
				return false;
			}

			if (totalAmount == 0)
			{
				Toast.makeText(this.gdOpenTableW, Application.Current.TryFindResource("str_Pleasefillinthenumberofguests").ToString()).show();
				return false;
			}
			// The total becomes the guest count that queding_Click sends.
			txtMember.Text = totalAmount.ToString();        //9184
			return v;
		}

		//就餐人数文本框得到焦点
		private void txtMember_GotFocus(object sender, RoutedEventArgs e)
		{
			//8091
			TextBox tbTmp = sender as TextBox;
			// Shared by txtMember and txtMemberNo, told apart by Name: the numeric pad shows for
			// txtMember only without the full keyboard, and focusing txtMemberNo starts card
			// polling when Public.IsStartFindICCard is set.
			if (Public.isFullKeyboard)
			{
				tbTmp.Uid = "0";
				if (tbTmp.Name == "txtMember")
				{
					key_memnum.Visibility = Visibility.Hidden;
				}
				else if (tbTmp.Name == "txtMemberNo" && Public.IsStartFindICCard == true)
				{
					threadFindCard = new Thread(FindICCard);
					threadFindCard.IsBackground = true;
					threadFindCard.Start();
				}
			}
			else
			{
				if (tbTmp.Name == "txtMember")
				{
					key_memnum.Visibility = Visibility.Visible;
				}
				else if (tbTmp.Name == "txtMemberNo" && Public.IsStartFindICCard == true)
				{
					threadFindCard = new Thread(FindICCard);
					threadFindCard.IsBackground = true;
					threadFindCard.Start();
				}
			}

			// While focused, the PreviewMouseDown redirect is removed so clicks can place the
			// caret; txtMember_LostFocus adds it back.
			tbTmp.SelectAll();
			tbTmp.PreviewMouseDown -= new MouseButtonEventHandler(txtMember_PreviewMouseDown);
		}

		//就餐人数文本框鼠标按下
		private void txtMember_PreviewMouseDown(object sender, RoutedEventArgs e)
		{
			// Marks the press handled and only moves focus, so the first tap focuses the box
			// instead of placing the caret.
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			(sender as TextBox).Focus();
		}

		//就餐人数失去焦点
		private void txtMember_LostFocus(object sender, RoutedEventArgs e)
		{
			//结束查找会员
			if (threadFindCard != null)
			{
				// Clears the polling flag and aborts the card thread; an exception from Abort is
				// ignored.
				getfromWindowFlagClass.setthreaddLogin = false;   //获取结果		
				try
				{
					threadFindCard.Abort();//停止了FindICCard
				}
				catch (Exception ex)
				{

				}
			}
			//8091
			TextBox tbTmp = sender as TextBox;
			// Hides the numeric pad when the guest count loses focus.
			if (tbTmp.Name == "txtMember")     //8091
			{
				key_memnum.Visibility = Visibility.Hidden;
			}
			(sender as TextBox).PreviewMouseDown += new MouseButtonEventHandler(txtMember_PreviewMouseDown);
		}

		private void WindowShowDialog_Loaded(object sender, RoutedEventArgs e)
		{
			// With the full keyboard the guest count gets focus as soon as the window loads.
			if (Public.isFullKeyboard)
			{
				txtMember.Focus();
			}
		}

		/// <summary>
		/// 就餐人数时数字小键盘回车事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void key_memnum_SubmitClick(object sender, EventArgs e)
		{
			// Moving focus to txt_focus makes txtMember lose focus, which runs
			// txtMember_LostFocus.
			key_memnum.Visibility = System.Windows.Visibility.Hidden;
			txt_focus.Focus();
		}

		/// <summary>
		/// 就餐人数时数字小键盘按钮
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void key_memnum_NumClick(object sender, CalculatorArgs e)
		{
			// Inserts the key at the caret, replacing any selection, and moves the caret past it,
			// e.g. "12" with the caret at 1 and key "5" gives "152" with the caret at 2; "00"
			// moves it by two.
			int index;//光标所在位置坐标

			string num = e.Num;
			if (string.IsNullOrEmpty(num))
			{
				return;
			}
			switch (e.KeyType)
			{
				case CalculatorKeyType.Num:
				case CalculatorKeyType.Point:
					index = txtMember.SelectionStart;
					txtMember.Text = txtMember.Text.Substring(0, index) + num + txtMember.Text.Substring(index + txtMember.SelectedText.Length);
					if (num.Equals("00"))
					{
						index += 2;
					}
					else
					{
						index += 1;
					}
					txtMember.Select(index, 0);
					break;
				case CalculatorKeyType.Delete:
					index = txtMember.SelectionStart;
					// Delete removes the selection if there is one, otherwise the character before
					// the caret, e.g. "152" with the caret at 3 gives "15" with the caret at 2; at
					// position 0 with no selection nothing changes.
					int cutDex = txtMember.SelectedText.Length > 0 ? index : index - 1;
					if (index == 0 && txtMember.SelectedText.Length <= 0)
					{
						break;
					}
					txtMember.Text = txtMember.Text.Substring(0, cutDex) + txtMember.Text.Substring(index + txtMember.SelectedText.Length);
					txtMember.Focus();
					txtMember.Select(cutDex, 0);
					break;
				case CalculatorKeyType.DeleteAll:
					txtMember.Text = "";
					break;
			}
		}

		//会员卡内容文本框获得焦点
		private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).Focus();

			// Without the full keyboard, a click brings up the popup keyboard; a new popup is
			// built whenever none is open.
			if (!Public.isFullKeyboard)//是否开启软键盘
			{
				if (popupKeyboards == null || !popupKeyboards.IsOpen)
				{
					CreateKeyboards(sender as TextBox);
				}
				OpenKeyboards(sender as TextBox);
			}
		}

		/// <summary>
		/// 弹出键盘
		/// </summary>
		/// <param name="tb"></param>
		private void OpenKeyboards(TextBox tb)
		{
			if (Public.isFullKeyboard)//是否开启软键盘
			{
				return;//不弹出键盘
			}

			// Closing, retargeting and reopening moves the popup under the new box; it stays open
			// only while that box has keyboard focus.
			popupKeyboards.IsOpen = false;
			popupKeyboards.PlacementTarget = tb;
			focusedTextBox = tb;
			popupKeyboards.IsOpen = true;
			popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
		}

		/// <summary>
		/// 关闭小键盘
		/// </summary>
		private void CloseKeyboards()
		{
			if (Public.isFullKeyboard)//是否开启软键盘
			{
				return;
			}

			// Only closes the popup; the popup stays in gdOpenTableW.
			if (popupKeyboards != null && Public.isFullKeyboard == false)
			{
				popupKeyboards.IsOpen = false;
			}
		}

		/// <summary>
		/// 创建小键盘
		/// </summary>
		/// <param name="textBox"></param>
		private void CreateKeyboards(TextBox textBox)
		{
			// Builds a bottom-placed sliding popup holding a KeyBoards bound to the given box and
			// adds it to gdOpenTableW; the keyboard's Close event closes the popup.
			popupKeyboards = new Popup();
			popupKeyboards.AllowsTransparency = true;
			popupKeyboards.Placement = PlacementMode.Bottom;
			popupKeyboards.PopupAnimation = PopupAnimation.Slide;
			popupKeyboards.IsOpen = false;
			KeyBoards keyBoards = new KeyBoards(textBox);
			keyBoards.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
			popupKeyboards.Child = keyBoards;
			gdOpenTableW.Children.Add(popupKeyboards);
		}

		/// <summary>
		/// 关闭键盘
		/// </summary>
		void KeyBoards_Close()
		{
			CloseKeyboards();
		}

		/// <summary>
		/// 会员卡文本框失去焦点
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Text_LostFocus(object sender, RoutedEventArgs e)
		{
			CloseKeyboards();
		}

		/// <summary>
		///控制输入
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtMemberNo_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Parses scanner or card input, caps length at 50 and then strips any added text that
			// ValidateUtil.IsVipNO rejects; setting Text inside the handler raises it again.
			if (sender != null)
			{
				TextBox realmem = sender as TextBox;

				// A buffer ending with "?" is parsed. Longer than 19 with "=": the number runs
				// from index 1 to just before "=", e.g. ";1234567890123456=99?" gives 16 digits.
				// Longer than 19 without "=": 16 characters from index 3. Otherwise the first and
				// last characters are stripped, e.g. ";12345?" gives "12345".
				if (realmemcode.EndsWith("?") && realmemcode.Length > 2)  //扫会员二维码
				{
					if (realmemcode.Length > 19)
					{
						if (realmemcode.Contains('='))  //二维码带密钥
						{
							//取会员号
							int jiequ = realmemcode.IndexOf('=') - 1; //会员号长度
							realmem.Text = realmemcode.Substring(1, jiequ);
							realmem.Select(jiequ, 0);
							realmemcode = string.Empty;
						}
						else       //二维码不带密钥
						{
							realmem.Text = realmemcode.Substring(3, 16);
							realmem.Select(16, 0);
							realmemcode = string.Empty;
						}
					}
					else
					{
						int jiequ = realmemcode.Length - 2; //会员号长度
						realmem.Text = realmemcode.Substring(1, jiequ);
						realmem.Select(jiequ, 0);
						realmemcode = string.Empty;
					}
				}
				else if (realmem.Text.StartsWith(";") || realmemcode.Length > 0)	//刷会员卡时使用
				{
					realmemcode += realmem.Text;
					realmem.Text = "";
				}
				else if (realmem.Text.Length > 50)		//当输入会员卡创建时错误进行限制 当长度超过时事件
				{
					// Past 50 characters the last one is dropped and the caret goes to the end.
					string tooLongText = realmem.Text;
					Toast.makeText(gdMemCardNo, Application.Current.TryFindResource("str_EnterUpToFifty").ToString()).show();
					realmem.Text = tooLongText.Remove(tooLongText.Length - 1); //繁体：上限输入五十个字！
					realmem.Select(realmem.Text.Length, 0);
				}
				// Looks only at the first change: text it added that fails IsVipNO is removed and
				// the caret put back at its offset; at offset 0 just the first character is
				// removed.
				TextChange[] changes = new TextChange[e.Changes.Count];
				e.Changes.CopyTo(changes, 0);
				int offset = changes[0].Offset;

				if (changes[0].AddedLength > 0 && realmem.Text.Length > 0 && !ValidateUtil.IsVipNO(realmem.Text))
				{
					if (offset == 0)
					{
						realmem.Text = realmem.Text.Remove(offset, 1);
						return;
					}
					realmem.Text = realmem.Text.Remove(offset, changes[0].AddedLength);
					realmem.Select(offset, 0);
				}
			}
		}

		private void txtMember_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{

		}

		//取员工数据
		private void ApiGetEp()
		{
			// Uses the cached operation employee list, or an empty one if none is cached, and
			// fills the waiter panel at once through Dispatcher.Invoke.
			userInfoList = BasicsStaticInformationClass.OrderOperationUserInfoList == null ? new List<employees>() : BasicsStaticInformationClass.OrderOperationUserInfoList;
			this.Dispatcher.Invoke(new delegateOpenTableWindow(WPusersAdd), userInfoList);
		}

		//权限
		private bool Authorize(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
		{
			// Shows the authorization dialog for the given privilege; its request object replaces
			// AuthorizationRequestsClass and its dialog result is returned, or false on any
			// exception.
			try
			{
				PublicForms.AuthorizationWindow authorize = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString());//繁體：授权操作//授权操作
				authorize.Owner = this;
				authorize.ShowInTaskbar = false;
				authorize.Background.Opacity = 0.7;
				bool authorized = authorize.ShowDialog().Value;
				AuthorizationRequestsClass = authorize.AuthorizationRequestsCls;
				return authorized;
			}
			catch (Exception ex)
			{
				WriteLog("Authorize出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// 加载工作人员按钮
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ImgChageWaiter_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			// Users with ChangeWaiter switch straight to the waiter list; others must pass
			// Authorize first, and after that both paths do the same thing.
			if (APICommons.ValidatePrivilege("ChangeWaiter"))
			{
				GrdKt.Visibility = System.Windows.Visibility.Collapsed;
				GrdWaiter.Visibility = System.Windows.Visibility.Visible;
				FormTitleNo.Content = Application.Current.TryFindResource("str_Changeattendant").ToString();
				ApiGetEp();
				quxiao.Content = Application.Current.TryFindResource("str_Returnmodification").ToString();
			}
			else
			{
				if (Authorize(1, "", "", "ChangeWaiter", 0))
				{
					GrdKt.Visibility = System.Windows.Visibility.Collapsed;
					GrdWaiter.Visibility = System.Windows.Visibility.Visible;
					FormTitleNo.Content = Application.Current.TryFindResource("str_Changeattendant").ToString();
					ApiGetEp();
					quxiao.Content = Application.Current.TryFindResource("str_Returnmodification").ToString();
				}
			}
		}

		//取员工数据并处理
		private void WPusersAdd(List<employees> userinfos)
		{
			try
			{
				// Lays out one page in a 5×4 grid but skips the last cell, so each page holds 19
				// employees, e.g. 40 employees give 3 pages and page 2 shows entries 38 and 39.
				WpWaiter.Children.Clear();
				if (userinfos.Count > 0)
				{
					int UserCount = userinfos.Count;
					pageCountUser = (UserCount % 19 == 0) ? UserCount / 19 : UserCount / 19 + 1;
					for (int i = 0; i < 5; i++)
					{
						for (int j = 0; j < 4; j++)
						{
							if (i * 4 + j + pageIndexUser * 19 < UserCount)
							{
								if (i == 4 && j == 3)
								{
									break;
								}
								CaseRadio ButtonPlate = new CaseRadio();
								// Each button shows the employee number and the name cut by
								// bSubstring to 8; Tag keeps the employees object for Raddn_Click.
								ButtonPlate.LoadCase2(userinfos[i * 4 + j + pageIndexUser * 19].epno, bSubstringClass.bSubstring(userinfos[i * 4 + j + pageIndexUser * 19].epname, 0, 8));
								raddn = new RadioButton();
								raddn.Content = ButtonPlate;
								raddn.Tag = userinfos[i * 4 + j + pageIndexUser * 19];
								raddn.Width = 133;
								raddn.Height = 50;
								Style defaultStyleKey = (this.FindResource("RadioButton")) as Style;
								raddn.Style = defaultStyleKey;
								raddn.Click += Raddn_Click;
								raddn.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(Raddn_Click);
								WpWaiter.Children.Add(raddn);
								//设置添加控件的列
								Grid.SetColumn(raddn, j);
								Grid.SetRow(raddn, i);
							}
						}
					}

					// The next-page image is added only when there is more than one page.
					if (pageCountUser > 1)
					{
						Image imgpage = new Image();
						Uri urican = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", System.UriKind.Relative);
						imgpage.Source = new BitmapImage(urican);
						imgpage.MouseUp += ImgNextTable_MouseUp;
						imgpage.MouseLeftButtonDown += ImgNextTable_MouseDown;
						imgpage.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(ImgNextTable_MouseDown);
						imgpage.Width = 133;
						imgpage.Height = 50;
						Grid.SetColumn(imgpage, 4);
						Grid.SetRow(imgpage, 5);
						WpWaiter.Children.Add(imgpage);
					}
				}
			}
			catch (Exception ex)
			{
				WriteLog("canbiao_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext-on.png", System.UriKind.Relative);
			(sender as Image).Source = new BitmapImage(uri);
			try
			{
				// Advances the waiter page and wraps to 0 after the last; the search results are
				// paged instead whenever the search box has text.
				if (pageIndexUser + 1 < pageCountUser)
				{
					pageIndexUser = pageIndexUser + 1;
				}
				else
				{
					pageIndexUser = 0;
				}
				WPusersAdd(txtbNamem.Text != "" ? searchUserInfoList : userInfoList);
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void ImgNextTable_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			// Restores the normal arrow image that the press swapped out.
			Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", System.UriKind.Relative);
			(sender as Image).Source = new BitmapImage(uri);
		}

		//点击工作人员按钮
		private void Raddn_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			(sender as RadioButton).IsChecked = true;
			// The chosen employee's number goes into LblWaiter.Tag, which becomes WaiterNo for the
			// open request.
			employees empTmp = (sender as RadioButton).Tag as employees;
			LblWaiter.Content = empTmp.epname;
			LblWaiter.Tag = empTmp.epno;
		}

		private delegate void delegategdRenqunAmount();

		//整合查询出来的工作人员
		private void SearchUserInfo()
		{
			// Shows page pageIndexUser of the current search results.
			WPusersAdd(searchUserInfoList);
		}

		//搜索工作人员
		private void txtbNamem_GotFocus(object sender, RoutedEventArgs e)
		{
			// Focusing the search box clears it and switches to input styling; Uid is set to "0"
			// with the full keyboard and "1" otherwise.
			txtbNamem.Text = "";
			txtbNamem.FontSize = 20;
			txtbNamem.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
			if (Public.isFullKeyboard)//是否开启软键盘
			{
				txtbNamem.Uid = "0";
				return;
			}
			txtbNamem.Uid = "1";
		}

		private void txtbNamem_TextChanged(object sender, TextChangedEventArgs e)
		{
			string orgno = "";
			// Clearing the search empties the panel; any text filters by employee number, or by
			// epenname against the upper-cased query, e.g. "a1" matches epenname containing "A1";
			// entries with a null epenname never match.
			if (txtbNamem.Text == "")
			{
				WpWaiter.Children.Clear();
			}
			if (txtbNamem.Text != "")
			{
				orgno = txtbNamem.Text.ToString().Trim();
				searchUserInfoList = userInfoList.Where(o => o.epenname != null &&
				(o.epno.Contains(orgno) || o.epenname.Contains(orgno.ToUpper()))).ToList();
				// Each new search starts from the first page.
				pageIndexUser = 0;
				SearchUserInfo();
			}
		}

		/// <summary>
		/// 点击取消搜索
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lvseSearch_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			// Clearing the text also empties the panel through txtbNamem_TextChanged, then the
			// full list is drawn again.
			txtbNamem.Text = "";
			WPusersAdd(userInfoList);
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Drops references to data and named controls, clears dynamic children, and stops
				// card polling by clearing the flag and aborting the thread; any exception is
				// swallowed.
				deskClass = null;
				code = "";
				msg = "";
				realmemcode = "";
				vipNoInput = "";
				useepno = "";
				userInfoList = null;
				FormTitleNoContent = "";
				searchUserInfoList = null;
				raddn = null;
				ICCardReader = new ICCardReaderClass();
				FormTitleNo = null;
				label1 = null;
				txtMember = null;
				lbldcy = null;
				LblWaiter = null;
				btnTag = null;
				ImgChageWaiter = null;
				WpWaiter.Children.Clear();
				txtMemberNo = null;
				lblztfy = null;
				LblTea = null;
				label8 = null;
				txtMessage = null;
				txtbNamem = null;
				lvseSearch = null;
				txt_focus = null;
				quxiao = null;
				queding = null;

				txtInput = null;
				rad = null;
				GetBuffetstandardCls = null;
				CrowdCtl = null;
				mealmarkdishesClsTmp = null;

				popupKeyboards = null;
				focusedTextBox = null;

				gdOpenTableW.Children.Clear();

				if (threadFindCard != null)
				{
					getfromWindowFlagClass.setthreaddLogin = false;
					threadFindCard.Abort();
				}
			}
			catch (Exception)
			{

			}
		}


		/// <summary>
		/// 自助餐
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void selfHelp_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				// Shows the buffet standard panel; Validates reads selfHelp.IsChecked to choose
				// buffet validation.
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			(sender as RadioButton).IsChecked = true;
			gdzizhu.Visibility = System.Windows.Visibility.Visible;
			gdlingdian.Visibility = System.Windows.Visibility.Collapsed;
			lblcanbiao.Content = Application.Current.TryFindResource("str_Pleaseselectamealsinglechoice").ToString();
		}

		/// <summary>
		/// 零点
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void zeroPoint_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			(sender as RadioButton).IsChecked = true;
			// Shows the zero-point count box and focuses it, which clears it through
			// lingdianMemberNo_GotFocus.
			gdlingdian.Visibility = System.Windows.Visibility.Visible;
			gdzizhu.Visibility = System.Windows.Visibility.Collapsed;
			lblcanbiao.Content = Application.Current.TryFindResource("str_Fillinthenumberofguests").ToString();
			lingdianMemberNo.Focus();
		}

		/// <summary>
		/// 人群向上滚控制
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Renqun_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			try
			{
				Uri uri = new Uri("/PelvaVia.Catering.Images;component/Buffet/renqunon.png", System.UriKind.Relative);
				imgRenqun.Source = new BitmapImage(uri);

				// Scrolls one 150-unit row per press and jumps back to the top once at or past the
				// end, e.g. with a scrollable height of 300: 0, 150, 300, then 0.
				if (OffsetHeightForDishe >= SVRenqun.ScrollableHeight)
				{
					OffsetHeightForDishe = 0;
				}
				else
				{
					OffsetHeightForDishe = OffsetHeightForDishe + 150;
				}
				SVRenqun.ScrollToVerticalOffset(OffsetHeightForDishe);
			}
			catch (Exception ex)
			{
				WriteLog("Renqun_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		private void Renqun_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			// Puts back the normal crowd arrow image.
			Uri uri = new Uri("/PelvaVia.Catering.Images;component/Buffet/renqun.png", System.UriKind.Relative);
			imgRenqun.Source = new BitmapImage(uri);
		}

		/// <summary>
		/// 餐标向上滚控制
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void canbiao_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			try
			{
				Uri uri = new Uri("/PelvaVia.Catering.Images;component/Buffet/canbiaoon.png", System.UriKind.Relative);
				imgcanbiao.Source = new BitmapImage(uri);

				// Shows the next page of standards, wrapping to the first; reloading checks the
				// page's first standard, which rebuilds crowds and resets the totals.
				if (CBpageIndex + 1 < CBpageCount)
				{
					CBpageIndex = CBpageIndex + 1;
					LoadBuffetstandard(setRequestsClass.GetBuffetstandardCls, CBpageIndex);
				}
				else
				{
					CBpageIndex = 0;
					LoadBuffetstandard(setRequestsClass.GetBuffetstandardCls, CBpageIndex);
				}
			}
			catch (Exception ex)
			{
				WriteLog("canbiao_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}


		private void canbiao_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			// Puts back the normal standard arrow image.
			Uri uri = new Uri("/PelvaVia.Catering.Images;component/Buffet/canbiao.png", System.UriKind.Relative);
			imgcanbiao.Source = new BitmapImage(uri);
		}

		/// <summary>
		/// 就餐人数时数字小键盘按钮
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void KeyBoardForMember_KeyClick(object sender, CalculatorArgs e)
		{
			// 焦点文本器  
			if (txtInput != null)
			{
				// Edits txtInput at the caret without replacing a selection, e.g. "3" with the
				// caret at 1 and key "0" gives "30"; Delete removes the character before the caret
				// and does nothing at position 0.
				int index;//光标所在位置坐标

				string num = e.Num;
				if (string.IsNullOrEmpty(num))
				{
					return;
				}
				switch (e.KeyType)
				{
					case CalculatorKeyType.Point:
					case CalculatorKeyType.Num:
						index = txtInput.SelectionStart;
						txtInput.Text = txtInput.Text.Substring(0, index) + num + txtInput.Text.Substring(index);
						index += num.Length;
						txtInput.Select(index, 0);
						break;
					case CalculatorKeyType.Delete:
						index = txtInput.SelectionStart;
						if (index == 0)
						{
							break;
						}
						txtInput.Text = txtInput.Text.Substring(0, index - 1) + txtInput.Text.Substring(index);
						index -= 1;
						txtInput.Select(index, 0);
						break;
					case CalculatorKeyType.DeleteAll:
						txtInput.Clear();
						break;
				}
			}
		}

		/// <summary>
		/// 输入框得到焦点时清空输入框
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lingdianMemberNo_GotFocus(object sender, RoutedEventArgs e)
		{
			// Every focus clears the zero-point count, so re-entering starts over.
			txtInput = sender as TextBox;   // 获得焦点
			txtInput.Text = "";  // 清空
		}

		/// <summary>
		/// 限制就餐人数的输入类型为数字
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lingdianMemberNo_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Non-numeric typed text is marked handled so it never reaches the box; the check is
			// skipped while txtMember is read-only.
			if (txtMember.IsReadOnly)
			{
				return;
			}
			if (!string.IsNullOrEmpty(e.Text))
			{
				if (!Patterns.IsNumberNoSign(e.Text))
				{
					Toast.makeText(this.gdOpenTableW, Application.Current.TryFindResource("str_Theformatofthenumberofguestsisincorrect").ToString()).show();
					txtMember.Text = "";
					if (e != null)
					{
						e.Handled = true;
						return;
					}
				}
				else
				{
					if (e != null)
					{
						e.Handled = false;
					}
				}
			}
		}

		private void lingdianMemberNo_PreviewMouseDown(object sender, RoutedEventArgs e)
		{
			// Marks the press handled and only moves focus to the box.
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}
			(sender as TextBox).Focus();
		}

		//会员卡标签
		private void btnTag_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true; //屏蔽触摸屏的按钮长按事件
			}

			// Runs the same validation as confirm first, so buffet payload and guest count are
			// prepared before a member tag is picked.
			if (Validates())
			{
				try
				{
					bool isSelected = false;
					UserAccountInfo userinfo = null;
					if (!string.IsNullOrEmpty(txtMemberNo.Text.Trim()))
					{
						string errorCode;
						string errorMsg;
						// Looks up the typed card or phone number; one match is taken at once,
						// several go through MemberSelect and count only if that dialog returns
						// true.
						List<UserAccountInfo> lstUserInfo = MemberCommon.UserAccount(txtMemberNo.Text.Trim(), out errorCode, out errorMsg, true, 0);
						if (lstUserInfo == null || lstUserInfo.Count == 0)
						{
							Toast.makeText(gdOpenTableW, Application.Current.TryFindResource("str_MemberDoesNotExist").ToString()).show();
							return;
						}
						else if (lstUserInfo.Count > 1)     //母子卡
						{
							MemberSelect memberSelect = new MemberSelect(lstUserInfo, 1);
							memberSelect.MemberSelectEvent += (user) =>
							{
								userinfo = user;
							};
							memberSelect.Owner = this;
							memberSelect.ShowInTaskbar = false;
							if(memberSelect.ShowDialog().Value)
							{
								isSelected = true;
							}
						}
						else
						{
							isSelected = true;
							userinfo = lstUserInfo[0];
						}

						if (isSelected)
						{
							// The chosen member is kept in txtMemberNo.Tag, where queding_Click
							// reads it for members that are not parent-child.
							txtMemberNo.Tag = userinfo;
							//调用通用插件：会员标签
							try
							{
								// Shows the MembershipLabel plugin window with the match list and
								// the chosen member, when such a plugin is registered; its errors
								// are logged apart from the outer handler.
								IPlugger plugger = Public.GetPluginByType(Public.PluginType.MembershipLabel.ToString());
								if (plugger != null)
								{
									plugger.Register(new object[] { lstUserInfo, userinfo });
									Window util = plugger.GetContentControl() as Window;
									util.Owner = this;
									util.Background.Opacity = 0.3;
									util.ShowInTaskbar = false;
									util.ShowDialog();
								}
							}
							catch (Exception ex)
							{

								Api.WriteLog("btnTag_Click, btnTag_Click[错误]:", ex.Message + ex.StackTrace);
							}
						}
					}
					else
					{
						Toast.makeText(gdOpenTableW, Application.Current.TryFindResource("str_PleaseEnterTheCardNumberOrMobileNumber").ToString()).show();
					}
				}
				catch (Exception ex)
				{
					WriteLog("btnTag_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
				}
			}
		}

        /// <summary>
        /// Touch on any of these text boxes only moves focus, which then runs that box's GotFocus
        /// handler.
        /// </summary>
        private void TxtMember_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
			(sender as TextBox).Focus();
		}

        private void LingdianMemberNo_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
			(sender as TextBox).Focus();
		}

        private void TxtMemberNo_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
			(sender as TextBox).Focus();
		}

        private void TxtMessage_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
			(sender as TextBox).Focus();
		}

        private void TxtbNamem_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
			(sender as TextBox).Focus();
		}

        private void tagSearch_Click(object sender, RoutedEventArgs e)
        {
			// Picking a tag writes its explain text into txtTagName and runs queding_Click at
			// once, so confirming a tag also opens the table; cancelling changes nothing.
			SelectLabelWindow SelectLabelWindow = new SelectLabelWindow(1);
			SelectLabelWindow.Owner = this;
			if ( SelectLabelWindow.ShowDialog().Value)
            {
				if (SelectLabelWindow.SelectValue != null && !string.IsNullOrEmpty(SelectLabelWindow.SelectValue.explain))
				{
					txtTagName.Content = SelectLabelWindow.SelectValue.explain;
				}
				queding_Click(this.queding, e);
			}
		}
    }
}
