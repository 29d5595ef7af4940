/*
 * Runs the shift handover screen. When the grid loads, it fetches the current shift's book amount
 * for each payment method, filters those rows into HandoverModelList and shows them nine at a
 * time. The cashier types counted amounts into each row's text box, either directly or through the
 * on-screen calculator. Each edit updates the row's difference cell and is written back to the
 * list at pageindex * pagesize + selected row. Confirm copies the list into PaymentDetailsListItem
 * objects and passes them to HandoverMsg. When HandoverMsg reports success, the window locks the
 * inputs and sets isClickGuanBanImage, which changes what Back, Escape and menu switching do. The
 * HandOver value decides where the user goes when leaving.
 */
namespace PelvaVia.Catering.UIs.WpfPos.Handover
{
	using PelvaVia.Catering.Commons;
	using PelvaVia.Catering.Models.Common;
	using PelvaVia.Catering.Models.Requests;
	using PelvaVia.Catering.Models.SettleAccounts;
	using PelvaVia.Catering.Models.Shifts;
	using PelvaVia.Catering.Service.Shifts;
	using PelvaVia.Catering.UIs.PublicForms;
	using PelvaVia.Catering.UIs.WpfPos._AppCode;
	using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
	using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
	using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
	using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Utils;
	using PelvaVia.Catering.UIs.WpfPos._AppCode.Print;
	using PelvaVia.Catering.UIs.WpfPos.dishes;
	using PelvaVia.Catering.WpfControls;
	using MsgBox = PelvaVia.Catering.UIs.WpfPos.MsgBox;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	public partial class HandoverWindow : Window
	{
		/// <summary>
		/// Rows per grid page. The paging handlers and the row-to-list index in txtJZ_TextChanged
		/// both multiply by it.
		/// </summary>
		private int pagesize = 9;

		/// <summary>
		/// Set to 1 after a successful handover, so that each page turn reapplies the read-only
		/// styling to the newly shown rows.
		/// </summary>
		private int backtype;

		/// <summary>
		/// Unsettled bill count from the book amount call. A positive value asks for confirmation
		/// before a SingleShift handover.
		/// </summary>
		private int nobillcount;

		/// <summary>
		/// Set once HandoverMsg reports success. After that, menu changes are refused, text edits
		/// are no longer written back, and Escape leads to a different window.
		/// </summary>
		private bool isClickGuanBanImage;

		private bool isgb;

		/// <summary>
		/// TextBox that had keyboard focus when the last calculator key arrived, or null if focus
		/// was on some other element.
		/// </summary>
		private TextBox textbox;

		private HandOverType HandOver;

		/// <summary>
		/// 1 when the user holds the BlindAccountability privilege. It hides grid columns 2 and 4,
		/// keeps only rows with ismustinput == 1, and is sent with both the handover and the
		/// reprint requests.
		/// </summary>
		private int IS_MANG;

		/// <summary>
		/// Filtered rows from bookAmounts. The grid is bound to one Skip/Take page of this list at
		/// a time.
		/// </summary>
		private ObservableCollection<HandoverModel> HandoverModelList;

		private List<PaymentDetailsListItem> pl;

		private List<HandoverModel> bookAmounts;

		private List<paymentdetailsListItemForShiftPrint> plist;

		/// <summary>
		/// Zero-based page number. pagecount is count / pagesize rounded up.
		/// </summary>
		private int pageindex;

		private int pagecount;

		private int count;

		private MenuItem menuItemBack;

		private MenuItem menuItemHelp;

		/// <summary>
		/// Fills the primary screen, binds the Escape and F1 shortcuts only when a full keyboard is
		/// in use, and copies the current shift id into both Api.billshiftid and
		/// Api.oldbillshiftid. Both handover types copy the same three values.
		/// </summary>
		public HandoverWindow(HandOverType handOver)
		{
			// Registers this window with the shortcut menu before the components are built.
			ShortcutMenu.CurrentShortcutMenuWindow = ShortcutMenu.BusinessShortcutMenuWindow.HandoverWindow;
			this.InitializeComponent();
			base.ResizeMode = System.Windows.ResizeMode.NoResize;
			base.Width = SystemParameters.PrimaryScreenWidth;
			base.Height = SystemParameters.PrimaryScreenHeight;
			base.Top = 0.0;
			base.Left = 0.0;
			if (Public.isFullKeyboard)
			{
				this.InitQuickBack();
			}
			this.HandOver = handOver;
			if (handOver == HandOverType.AcrossAShift)
			{
				Api.billshiftid = Public.BillShiftid;
				Api.oldbillshiftid = Public.BillShiftid;
				Api.shift = Public.Shift;
			}
			else
			{
				Api.billshiftid = Public.BillShiftid;
				Api.oldbillshiftid = Public.BillShiftid;
				Api.shift = Public.Shift;
			}
			this.InitWindow();
			// The menu control asks MenuControlChangeMenuEvent before switching, and a false
			// return keeps the user on this screen.
			this.menuControl.ChangeMenu += this.MenuControlChangeMenuEvent;
			// After the first render, exceptional printer handling runs on a background task, so
			// the window is not blocked while it runs.
			base.ContentRendered += delegate(object cro, EventArgs cre)
			{
				System.Threading.Tasks.Task.Factory.StartNew(delegate ()
				{
					Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
				});
			};
		}

		/// <summary>
		/// Refuses the switch after a completed handover. For AcrossAShift it also refuses, with a
		/// toast asking to close the shift first. Every other case allows the switch.
		/// </summary>
		private bool MenuControlChangeMenuEvent()
		{
			if (this.isClickGuanBanImage)
			{
				return false;
			}
			if (this.HandOver == HandOverType.AcrossAShift)
			{
				Toast.makeText(this.dataGrid1, Application.Current.TryFindResource("str_Ifyouhaveunclosedshiftspleaseclosetheshift").ToString()).show();
				return false;
			}
			return true;
		}

		private void InitWindow()
		{
			// Pressing the back image with the mouse or by touch runs the Back logic. Pressing the
			// up or down image only swaps in that image's idle picture.
			base.ContentRendered += this.HandoverWindow_ContentRendered;
			this.imgBackButton.MouseLeftButtonDown += this.imgBackButton_MouseLeftButtonUp;
			this.imgBackButton.TouchDown += this.imgBackButton_MouseLeftButtonUp;
			this.imgDownButton.MouseLeftButtonDown += this.imgDownButton_MouseLeftButtonUp;
			this.imgUpButton.MouseLeftButtonDown += this.imgUpButton_MouseLeftButtonUp;
			this.dataGrid1.Loaded += this.dataGrid1_Loaded;
		}

		/// <summary>
		/// Column positions are fixed here. Column 3 holds the txtJZ box, columns 2 and 4 are read
		/// and written by txtJZ_TextChanged, and column 5 is hidden in every case.
		/// </summary>
		private void dataGrid1_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// IS_MANG must be set before GetData runs, because GetData filters the rows by it.
				if (APICommons.ValidatePrivilege("BlindAccountability"))
				{
					this.dataGrid1.Columns[2].Visibility = Visibility.Collapsed;
					this.dataGrid1.Columns[4].Visibility = Visibility.Collapsed;
					this.IS_MANG = 1;
				}
				this.dataGrid1.Columns[5].Visibility = Visibility.Collapsed;
				this.GetData();
				this.count = this.HandoverModelList.Count();
				// Rounds up. For example, 20 rows with pagesize 9 gives 2 remainder 2, so 3 pages,
				// while 18 rows gives exactly 2.
				this.pagecount = ((this.count % this.pagesize != 0) ? (this.count / this.pagesize + 1) : (this.count / this.pagesize));
				// An empty list shows "0/0" rather than "1/0".
				int currentPage = ((this.count == 0) ? 0 : (this.pageindex + 1));
				this.pageText.Content = string.Format("{0}/{1}", new object[]
				{
					currentPage,
					this.pagecount
				});
				// Binds only the first page. Later pages are produced by Skip/Take in the paging
				// handlers.
				this.dataGrid1.DataContext = this.HandoverModelList.Take(this.pagesize);
			}
			catch (Exception ex)
			{
				Api.WriteLog("关班数据加载错误:", ex.Message + "," + ex.StackTrace);
			}
		}

		private void HandoverWindow_ContentRendered(object sender, EventArgs e)
		{
			base.IsEnabled = true;
			this.btnOk.Focus();
		}

		/// <summary>
		/// Attached to the up image's press event in InitWindow. It marks the event handled and
		/// restores the idle picture.
		/// </summary>
		private void imgUpButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.imgUpButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/liebiao-down.png", UriKind.Relative));
		}

		private void imgDownButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.imgDownButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/liebiao-up.png", UriKind.Relative));
		}

		/// <summary>
		/// For AcrossAShift the window closes first. If shiftflag &gt;= 1 and stid is 0, the
		/// WorkType dialog then runs modally. Cancelling it ends here; otherwise the title bar name
		/// refresh is attempted and any error from it is ignored. Other handover types clear
		/// LoginNo and reopen the login window.
		/// </summary>
		private void imgBackButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.imgBackButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/back.png", UriKind.Relative));
			if (this.HandOver == HandOverType.AcrossAShift)
			{
				Api.WriteLog(Application.Current.TryFindResource("str_Closingthework").ToString(), "点击返回按钮1");
				base.Close();
				if (Public.shiftflag >= 1 && Public.stid == 0)
				{
					if (!this.OpenWorkType())
					{
						return;
					}
					try
					{
						new WindowTitleControlService().SetUserLoginNameAndWorkType(BasicsStaticInformationClass.GetLoginNameAndWorkType());
					}
					catch
					{
					}
				}
				// Only byjflag == 1 opens StandbyGold. Setting it to 2 stops this path from
				// opening the dialog again until a later handover sets it back to 1.
				if (Public.OpenShiftType == 1 && Public.byjflag == 1)
				{
					this.OpenStandbyGold();
					Public.byjflag = 2;
					return;
				}
			}
			else
			{
				Public.LoginNo = "";
				Api.WriteLog(Application.Current.TryFindResource("str_Closingthework").ToString(), "点击返回按钮2");
				new LoginWindow(false, -1).Show();
				base.Close();
			}
		}

		private void ImgBackButton_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.imgBackButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/back-on.png", UriKind.Relative));
		}

		/// <summary>
		/// Clears every existing command binding, then binds Escape to Back and F1 to help. An
		/// exception here leaves the window without shortcuts.
		/// </summary>
		private void InitQuickBack()
		{
			try
			{
				base.CommandBindings.Clear();
				this.menuItemBack = new MenuItem();
				this.menuItemBack.Header = Application.Current.TryFindResource("str_Return").ToString();
				this.menuItemBack.Name = "Return";
				PelvaViaAppCommands pelvaViaAppCommands = new PelvaViaAppCommands(Key.Escape, ModifierKeys.None, this.menuItemBack.Header.ToString());
				this.menuItemBack.Command = pelvaViaAppCommands.MyCommand;
				CommandBinding commandBinding = new CommandBinding();
				commandBinding.Command = pelvaViaAppCommands.MyCommand;
				commandBinding.Executed += this.cbBack_Executed;
				base.CommandBindings.Add(commandBinding);
				this.menuItemHelp = new MenuItem();
				this.menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
				this.menuItemHelp.Name = "Checktheinstructions";
				PelvaViaAppCommands pelvaViaAppCommands2 = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, this.menuItemHelp.Header.ToString());
				this.menuItemHelp.Command = pelvaViaAppCommands2.MyCommand;
				CommandBinding commandBinding2 = new CommandBinding();
				commandBinding2.Command = pelvaViaAppCommands2.MyCommand;
				commandBinding2.Executed += this.CbHelp_Executed;
				base.CommandBindings.Add(commandBinding2);
			}
			catch (Exception)
			{
			}
		}

		private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			this.QuickOpenHelp();
		}

		private void QuickOpenHelp()
		{
			PublicTool.OpenDirection();
		}

		/// <summary>
		/// For AcrossAShift, Escape before a completed handover shows a toast and stays; after the
		/// handover it just closes the window. Other types open LoginWindow after a handover.
		/// Otherwise they open MainWindow when strLoginbyDefault is "0", and SettleAccountsKCMain
		/// for any other value.
		/// </summary>
		private void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (this.HandOver == HandOverType.AcrossAShift)
			{
				if (!this.isClickGuanBanImage)
				{
					Toast.makeText(this.dataGrid1, Application.Current.TryFindResource("str_Ifyouhaveunclosedshiftspleaseclosetheshift").ToString()).show();
					return;
				}
			}
			else if (this.isClickGuanBanImage)
			{
				new LoginWindow(false, -1).Show();
			}
			else if (Public.strLoginbyDefault == "0")
			{
				new MainWindow().Show();
			}
			else
			{
				new SettleAccountsKCMain(true, 1, 0).Show();
			}
			base.Close();
		}

		/// <summary>
		/// Returns the dialog's modal result. WPF returns false when a dialog closes without
		/// DialogResult being set, so the Back flow stops in that case.
		/// </summary>
		private bool OpenWorkType()
		{
			return new WorkType(Public.shiftflag)
			{
				Topmost = true,
				Background = 
				{
					Opacity = 0.7
				},
				ShowInTaskbar = false
			}.ShowDialog().Value;
		}

		private void OpenStandbyGold()
		{
			new StandbyGold
			{
				Background = 
				{
					Opacity = 0.7
				},
				Topmost = true,
				ShowInTaskbar = false
			}.ShowDialog();
		}

		/// <summary>
		/// Stops at the first row whose counted amount is negative and shows a toast without
		/// sending anything. Blind mode starts every row at -1, and a cleared box stores -1.
		/// </summary>
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			bool allAmountsFilled = true;
			this.pl = new List<PaymentDetailsListItem>();
			int openType = 0;
			this.pl.Clear();
			foreach (HandoverModel handoverModel in this.HandoverModelList)
			{
				if (handoverModel.chackamount < 0.0)
				{
					allAmountsFilled = false;
					break;
				}
				this.pl.Add(new PaymentDetailsListItem
				{
					chackamount = handoverModel.chackamount,
					pmid = handoverModel.pmid,
					balance = handoverModel.balance,
					pmname = handoverModel.pmname,
					pmtype = handoverModel.pmtype
				});
			}
			if (!allAmountsFilled)
			{
				Toast.makeText(this.dataGrid1, Application.Current.TryFindResource("str_Pleasefillintheamountofthetransaction").ToString()).show();
			}
			else if ((this.HandOver != HandOverType.SingleShift || this.nobillcount <= 0 || new MessageReminder(string.Format(Application.Current.TryFindResource("Handover_msg_1").ToString(), this.nobillcount), 1, MsgBoxButton.OkAndCancel)
			{
				Owner = this
			}.ShowDialog() != false))
			{
				// AcrossAShift is sent as openType 1, and every other type as 0.
				if (this.HandOver == HandOverType.AcrossAShift)
				{
					openType = 1;
				}
				else
				{
					openType = 0;
				}
				HandoverMsg handoverMsg = new HandoverMsg(this.pl, openType, this.IS_MANG);
				handoverMsg.OnSuccessed += delegate(bool sucess)
				{
					if (sucess)
					{
						this.HandoverWindowEnabledSet();
						Public.ExistShiftToClose = false;
						this.imgBackButton.Visibility = base.Visibility;
						this.isClickGuanBanImage = true;
						Public.stid = 0;
						// A byjflag of 0 stays 0, and any other value becomes 1, which lets the
						// Back handler open StandbyGold once.
						Public.byjflag = ((Public.byjflag == 0) ? 0 : 1);
					}
				};
				handoverMsg.Owner = this;
				handoverMsg.ShowInTaskbar = false;
				handoverMsg.ShowDialog();
			}
		}

		/// <summary>
		/// Greys out and disables Confirm. For each row currently in the grid, it finds txtJZ in
		/// column 3's template and makes it read-only, unfocusable and borderless, skipping rows
		/// where no TextBox is found. It then shows the reprint image and sets backtype.
		/// </summary>
		private void HandoverWindowEnabledSet()
		{
			this.btnOk.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#BBBBBB"));
			this.btnOk.IsEnabled = false;
			for (int i = 0; i < this.dataGrid1.Items.Count; i++)
			{
				DataGridTemplateColumn dataGridTemplateColumn = this.dataGrid1.Columns[3] as DataGridTemplateColumn;
				var dependencyObject = this.dataGrid1.Columns[3].GetCellContent(this.dataGrid1.Items[i]);
				TextBox textBox = dataGridTemplateColumn.CellTemplate.FindName("txtJZ", dependencyObject) as TextBox;
				if (textBox != null)
				{
					textBox.IsReadOnly = true;
					textBox.Focusable = false;
					textBox.Background = System.Windows.Media.Brushes.Transparent;
					textBox.BorderThickness = new Thickness(0.0);
				}
			}
			this.imgBuyin.Visibility = Visibility.Visible;
			this.backtype = 1;
		}

		/// <summary>
		/// Moves to the next page and does nothing on the last one. For example, with 3 pages,
		/// pageindex goes from 1 to 2, the label shows "3/3" and the grid gets Skip(18).Take(9).
		/// </summary>
		private void imgUpButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			if (this.pageindex + 1 >= this.pagecount)
			{
				return;
			}
			this.imgUpButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/liebiao-down-on.png", UriKind.Relative));
			this.pageindex++;
			this.pageText.Content = string.Format("{0}/{1}", this.pageindex + 1, this.pagecount);
			this.dataGrid1.DataContext = this.HandoverModelList.Skip(this.pageindex * this.pagesize).Take(this.pagesize);
			if (this.backtype == 1)
			{
				// UpdateLayout generates the new rows' cells, so that HandoverWindowEnabledSet can
				// find their text boxes.
				this.dataGrid1.UpdateLayout();
				this.HandoverWindowEnabledSet();
			}
		}

		/// <summary>
		/// Moves to the previous page and does nothing on page 0.
		/// </summary>
		private void imgDownButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			if (this.pageindex == 0)
			{
				return;
			}
			this.imgDownButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/HandoverImages/liebiao-up-on.png", UriKind.Relative));
			this.pageindex--;
			this.pageText.Content = string.Format("{0}/{1}", this.pageindex + 1, this.pagecount);
			this.dataGrid1.DataContext = this.HandoverModelList.Skip(this.pageindex * this.pagesize).Take(this.pagesize);
			if (this.backtype == 1)
			{
				this.dataGrid1.UpdateLayout();
				this.HandoverWindowEnabledSet();
			}
		}

		/// <summary>
		/// Asks ShiftService for the book amounts of LoginNo and Api.billshiftid. Success requires
		/// a non-null result, code "0" and a non-null list. In blind mode every counted amount is
		/// set to -1 and only ismustinput rows are kept. Otherwise the counted amount defaults to
		/// the absolute value of amount, negative amounts default to 0 and zero amounts are
		/// dropped. For example, amounts 120, -30 and 0 give two rows counted at 120 and 0. On
		/// failure, the service message is logged and Confirm is hidden.
		/// </summary>
		public void GetData()
		{
			int rowNumber = 0;
			this.bookAmounts = new List<HandoverModel>();
			this.HandoverModelList = new ObservableCollection<HandoverModel>();
			BookAmountModel bookAmount = new ShiftService().GetBookAmount(new GetBookAmountRequst
			{
				epno = Public.LoginNo,
				billshiftid = Api.billshiftid
			}, true);
			if (bookAmount != null && bookAmount.code == "0" && bookAmount.list != null)
			{
				this.nobillcount = bookAmount.nobillcount;
				this.bookAmounts = bookAmount.list;
				foreach (HandoverModel handoverModel in this.bookAmounts)
				{
					if (APICommons.ValidatePrivilege("BlindAccountability"))
					{
						handoverModel.chackamount = -1.0;
					}
					else
					{
						handoverModel.chackamount = Math.Abs(handoverModel.amount);
					}
					if (this.IS_MANG == 1)
					{
						if (handoverModel.ismustinput == 1)
						{
							this.HandoverModelList.Add(handoverModel);
						}
					}
					else
					{
						if (handoverModel.amount < 0.0)
						{
							handoverModel.chackamount = 0.0;
						}
						if (handoverModel.amount != 0.0)
						{
							this.HandoverModelList.Add(handoverModel);
						}
					}
				}
				this.btnOk.Visibility = Visibility.Visible;
			}
			else
			{
				WebUtils.WriteLog("HandoverWindow,", "获取关班数据失败:" + bookAmount?.msg);
				this.btnOk.Visibility = Visibility.Collapsed;
			}
			// Numbers the kept rows 1..n in list order.
			foreach (HandoverModel handoverModel2 in this.HandoverModelList)
			{
				handoverModel2.orderid = ++rowNumber;
			}
		}

		/// <summary>
		/// Returns at once when a full keyboard is in use. Otherwise it places the calculator just
		/// below and right of the box. It flips the calculator above the box if the bottom edge
		/// would pass within 60 of the screen bottom, and shifts it left by its extra width if it
		/// would pass within 60 of the right edge. For example, a box at Y 900, 30 high, with a
		/// 300-high calculator on a 1080 screen: 932 + 300 &gt; 1020, so top becomes 598.
		/// </summary>
		private void txtJZ_GotFocus(object sender, RoutedEventArgs e)
		{
			if (Public.isFullKeyboard)
			{
				return;
			}
			TextBox textBox = sender as TextBox;
			if (Public.isFullKeyboard)
			{
				this.calJinE.Visibility = Visibility.Hidden;
			}
			else
			{
				this.calJinE.Visibility = Visibility.Visible;
			}
			double primaryScreenHeight = SystemParameters.PrimaryScreenHeight;
			double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;
			System.Windows.Point point = textBox.TranslatePoint(new System.Windows.Point(0.0, 0.0), textBox.Parent as UIElement);
			double top = point.Y + textBox.ActualHeight + 2.0;
			double left = point.X + textBox.ActualWidth + 2.0;
			double widthOverhang = this.calJinE.ActualWidth - textBox.ActualWidth;
			if (top + this.calJinE.ActualHeight > primaryScreenHeight - 60.0)
			{
				top = point.Y - 2.0 - this.calJinE.ActualHeight;
			}
			if (left + this.calJinE.ActualWidth > primaryScreenWidth - 60.0)
			{
				left = point.X - widthOverhang;
			}
			this.calJinE.Margin = new Thickness(left, top, 0.0, 0.0);
		}

		/// <summary>
		/// Edits the focused TextBox's text directly. A digit replaces the selection by inserting
		/// first and then removing the selected length after the inserted digits. For example,
		/// "123" with "2" selected and key 9 becomes "1923" and then "193". Delete removes the
		/// selection or the character before the caret. Point always appends "." at the end.
		/// </summary>
		private void calJinE_NumClick(object sender, CalculatorArgs e)
		{
			IInputElement focusedElement = System.Windows.Input.Keyboard.FocusedElement;
			if (focusedElement.GetType() == typeof(TextBox))
			{
				this.textbox = focusedElement as TextBox;
			}
			else
			{
				this.textbox = null;
			}
			if (this.textbox != null)
			{
				int selectionStart = this.textbox.SelectionStart;
				string selectedText = this.textbox.SelectedText;
				string text = this.textbox.Text;
				if (e.KeyType == CalculatorKeyType.Num)
				{
					if (selectedText.Length > 0)
					{
						text = text.Insert(this.textbox.SelectionStart, e.Num);
						text = text.Remove(this.textbox.SelectionStart + e.Num.Length, this.textbox.SelectionLength);
					}
					else
					{
						text = text.Insert(this.textbox.SelectionStart, e.Num);
					}
				}
				else if (e.KeyType == CalculatorKeyType.Delete && text.Length > 0)
				{
					if (selectedText.Length > 0)
					{
						text = text.Remove(this.textbox.SelectionStart, this.textbox.SelectionLength);
					}
					else if (selectionStart > 0)
					{
						text = text.Remove(selectionStart - 1, 1);
					}
				}
				else if (e.KeyType == CalculatorKeyType.Point)
				{
					text += ".";
				}
				// Setting Text raises txtJZ_TextChanged, which validates the new value and writes
				// it back.
				this.textbox.Text = text;
				// Puts the caret back: at the old start after deleting a selection, one place left
				// after a backspace, at the end after a point, and after the inserted digits
				// otherwise.
				if (e.KeyType == CalculatorKeyType.Delete && text.Length > 0)
				{
					if (selectedText.Length > 0)
					{
						this.textbox.SelectionStart = selectionStart;
					}
					else
					{
						this.textbox.SelectionStart = ((selectionStart == 0) ? 0 : (selectionStart - 1));
					}
				}
				else if (e.KeyType == CalculatorKeyType.Point)
				{
					this.textbox.SelectionStart = text.Length;
				}
				else
				{
					this.textbox.SelectionStart = selectionStart + e.Num.Length;
				}
			}
		}

		/// <summary>
		/// Hides the calculator and moves focus to txt_focus, away from the edited amount box.
		/// </summary>
		private void calJinE_SubmitClick(object sender, EventArgs e)
		{
			this.calJinE.Visibility = Visibility.Hidden;
			this.txt_focus.Focus();
		}

		/// <summary>
		/// Reprints using every listed row's counted amount, Api.oldbillshiftid and IS_MANG.
		/// Success shows a toast; otherwise a message box shows the service's msg, which is null
		/// when no result came back.
		/// </summary>
		private void imgBuyin_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			this.plist = new List<paymentdetailsListItemForShiftPrint>();
			foreach (HandoverModel handoverModel in this.HandoverModelList)
			{
				this.plist.Add(new paymentdetailsListItemForShiftPrint
				{
					pmid = handoverModel.pmid,
					chackamount = handoverModel.chackamount,
					pmtype = handoverModel.pmtype
				});
			}
			HandoverRequestsClass handoverRequestsClass = new HandoverRequestsClass();
			handoverRequestsClass.computerip = Public.LocalIpV4HostIP;
			handoverRequestsClass.epno = Public.LoginNo;
			handoverRequestsClass.billshiftid = Api.oldbillshiftid;
			handoverRequestsClass.ismang = IS_MANG;
			handoverRequestsClass.paymentdetails = plist;
			ApiModel printResult = new ShiftService().BillShiftPrint<HandoverRequestsClass>(handoverRequestsClass, true);

			if (printResult != null && printResult.code == "0")
			{
				Toast.makeText(this.gdHandover, Application.Current.TryFindResource("str_Reprintsuccessfully").ToString()).show();
				return;
			}
			new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), printResult?.msg, MsgBoxButton.OK, 0)
			{
				Owner = this,
				ShowInTaskbar = false
			}.ShowDialog();
		}

		/// <summary>
		/// Does nothing when no row is selected or the handover is finished. Text ending in "." or
		/// ".0" is left alone so more decimals can be typed. A value that fails IsMoney2 loses its
		/// last character, which raises this handler again for the shorter text.
		/// </summary>
		private void txtJZ_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (this.dataGrid1.SelectedIndex < 0 || this.isClickGuanBanImage)
			{
				return;
			}
			TextBox textBox = sender as TextBox;
			if (textBox.Text.EndsWith(".") || textBox.Text.EndsWith(".0"))
			{
				return;
			}
			if (textBox.Text == "-1")
			{
				textBox.Text = "";
			}
			if (textBox.Text.Length > 0 && !ValidateUtil.IsMoney2(textBox.Text))
			{
				textBox.Text = textBox.Text.Remove(textBox.Text.Length - 1);
				textBox.Select(textBox.Text.Length, 0);
				return;
			}
			TextBlock textBlock = null;
			if (DataGridHelper.GetCell(this.dataGrid1, this.dataGrid1.SelectedIndex, 2) != null)
			{
				textBlock = (DataGridHelper.GetCell(this.dataGrid1, this.dataGrid1.SelectedIndex, 2).Content as TextBlock);
			}
			// The difference is counted minus the absolute book amount, floored at minus the book
			// amount. For example, book 100 and counted 80 gives -20.00. A blank box counts as -1,
			// giving -101, which is floored to -100.00.
			string bookAmountText = ((textBlock != null) ? textBlock.Text : "0");
			string countedText = textBox.Text.Trim();
			if (countedText.Length == 0)
			{
				countedText = "-1";
			}
			double countedAmount;
			if (double.TryParse(countedText, out countedAmount))
			{
				double bookAmount = 0.0;
				double.TryParse(bookAmountText, out bookAmount);
				bookAmount = Math.Abs(bookAmount);
				TextBlock textBlock2 = null;
				if (DataGridHelper.GetCell(this.dataGrid1, this.dataGrid1.SelectedIndex, 4) != null)
				{
					textBlock2 = (DataGridHelper.GetCell(this.dataGrid1, this.dataGrid1.SelectedIndex, 4).Content as TextBlock);
				}
				if (textBlock2 != null)
				{
					textBlock2.Text = ((countedAmount - bookAmount < 0.0 - bookAmount) ? (0.0 - bookAmount) : (countedAmount - bookAmount)).ToString("0.00");
				}
				// Maps the page row to the list index. For example, row 2 on pageindex 1 is index
				// 11. A blank box stores -1, so Confirm will refuse.
				int index = this.dataGrid1.SelectedIndex + this.pageindex * this.pagesize;
				this.HandoverModelList[index].chackamount = countedAmount;
			}
		}

		private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			// Shows the clicked label's Tag in a message box.
			MessageBox.Show((sender as Label).Tag.ToString());
		}

		private void btnOk_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
		}

		/// <summary>
		/// Drops references to the lists and named elements, clears gdMain's children and calls
		/// FlushMemory. Any exception is only logged.
		/// </summary>
		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			try
			{
				this.pl = null;
				this.bookAmounts = null;
				this.plist = null;
				this.HandoverModelList = null;
				this.rootGrid = null;
				this.txt_focus = null;
				this.textbox = null;
				this.imgBackButton = null;
				this.imgBuyin = null;
				this.imgDownButton = null;
				this.imgUpButton = null;
				this.dataGrid1 = null;
				this.grdTop = null;
				this.grdBottom = null;
				this.gdHandover = null;
				this.calJinE = null;
				this.lblTitle = null;
				this.menuItemBack = null;
				this.menuItemHelp = null;
				this.gdMain.Children.Clear();
				WindowCommon.FlushMemory();
			}
			catch (Exception ex)
			{
				Api.WriteLog(Application.Current.TryFindResource("str_Closingthework").ToString(), "Window_Unloaded出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Touch gives the box focus, so txtJZ_GotFocus can position the calculator.
		/// </summary>
		private void TxtJZ_TouchDown(object sender, TouchEventArgs e)
		{
			(sender as TextBox).Focus();
		}
	}
}
