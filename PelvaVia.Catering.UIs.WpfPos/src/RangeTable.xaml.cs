/*
 * Lets the user pick an occupied table to share. A location bar shows an "All" entry followed by
 * business locations from a static list, six per page. A 5x7 table grid shows tables from the
 * table-status service, filtered by the current location, skipping status 0, 34 per page, with the
 * last cell holding a next-page image. Confirming sends the table number to the share service,
 * shows an open-table dialog built from the reply, and then opens the dishes window and closes
 * this one. The handlers share the selection fields rad, rad_table and rad_tables. Keyboard
 * handlers are attached only in full-keyboard mode, when a button gets focus. HotKey maps setting
 * strings to modifier flags and Windows Forms keys and declares the user32/kernel32 hotkey and
 * atom calls.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Table;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
	//
	// 摘要:
	//     RangeTable.xaml 的交互逻辑
	public partial class RangeTable : Window
	{
		/// <summary>
		/// Locations being paged in the location bar; LoadBusinessLocs replaces it with the list it
		/// is given on every call.
		/// </summary>
		private List<businessloc> listBusinessloc = new List<businessloc>();

		private AuthorizationRequestsClass AuthorizationRequestsCls;

		/// <summary>
		/// The table button the OK handler acts on; set by Rad_table_Checked and cleared to null
		/// whenever a location is checked, so it stays null when the new listing is empty.
		/// </summary>
		private RadioButton rad_tables;

		/// <summary>
		/// This first instance is never added to the grid; InitImageButton swaps in a new Image
		/// each time a page needs one, so hiding it affects only the current instance.
		/// </summary>
		private Image img_nextTable = new Image();

		/// <summary>
		/// Zero-based page of the table grid; the matching count is the ceiling of shown tables
		/// divided by 34.
		/// </summary>
		private int tablePage_index = 0;

		private int tablePage_count = 0;

		/// <summary>
		/// Zero-based page of the location bar; the matching count is the ceiling of locations
		/// divided by 6.
		/// </summary>
		private int locPage_index = 0;

		private int locPage_count = 0;

		/// <summary>
		/// Only ever set to true, in Img_nextTable_MouseDown; once true, every later table load
		/// moves keyboard focus to the first table.
		/// </summary>
		private bool turnpage = false;

		/// <summary>
		/// blid of the checked location, or 0 for "All".
		/// </summary>
		private int currentLocId = 0;

		/// <summary>
		/// Scratch references to the location or table button last created or handled; several
		/// handlers overwrite them.
		/// </summary>
		private RadioButton rad;

		private RadioButton rad_table;

		private MsgBox msgbox;

		/// <summary>
		/// Stretches the window to the primary screen width and builds the location bar, which
		/// checks "All" and so loads the first table page.
		/// </summary>
		public RangeTable()
		{
			InitializeComponent();
			base.ResizeMode = ResizeMode.NoResize;
			Width = SystemParameters.PrimaryScreenWidth;
			GetBusinessLoc();
		}

		public RangeTable(AuthorizationRequestsClass AuthorizationRequestsCls)
		{
			InitializeComponent();
			base.ResizeMode = ResizeMode.NoResize;
			Width = SystemParameters.PrimaryScreenWidth;
			this.AuthorizationRequestsCls = AuthorizationRequestsCls;
			GetBusinessLoc();
		}

		/// <summary>
		/// Drops the button references, closes the window and then calls WindowCommon.FlushMemory.
		/// </summary>
		private void btn_cancel_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			try
			{
				rad = null;
				rad_table = null;
			}
			catch (Exception)
			{
			}
			Close();
			WindowCommon.FlushMemory();
		}

		/// <summary>
		/// OK runs two steps in order: ShareStart and then OpenTable. The dishes window opens only
		/// if the share call returns data and the open-table dialog returns true.
		/// </summary>
		private void btn_ok_Click(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			string errmsg = "";
			if (rad_tables != null)
			{
				string tableno = rad_tables.Content.ToString();
				Convert.ToInt32(rad_tables.Tag.ToString());
				RangeTableReturns rangeTableReturns = ShareStart(tableno, out errmsg);
				if (rangeTableReturns != null)
				{
					DeskClass desk = new DeskClass();
					if (OpenTable(rangeTableReturns, out desk))
					{
						OpenDishesWindow(desk);
					}
				}
				else
				{
					// Share failed; errmsg holds the service message, or the localized retry text
					// if the call threw.
					msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), errmsg, MsgBoxButton.OK, MsgBoxImage.Information);
					msgbox.Owner = this;
					msgbox.ShowInTaskbar = false;
					msgbox.Background.Opacity = 0.2;
					msgbox.ShowDialog();
					msgbox = null;
				}
			}
			else
			{
				// No table has been checked since the last location change, or the listing was
				// empty.
				Toast.makeText(gdRangeTable, Application.Current.TryFindResource("str_Pleaseselectthetabletobesetup").ToString()).show();
			}
		}

		/// <summary>
		/// Returns false when DishesWindow reports error 1 through its out parameter, or when
		/// anything throws. Otherwise this window closes before the dishes dialog is shown modally
		/// under this window's owner, and the dialog's result is returned.
		/// </summary>
		private bool OpenDishesWindow(DeskClass deskClass)
		{
			try
			{
				int error = 0;
				DishesWindow dishesWindow = new DishesWindow(deskClass, out error, 0);
				dishesWindow.IsEnabled = false;
				dishesWindow.Owner = Owner;
				dishesWindow.ShowInTaskbar = false;
				if (error == 1)
				{
					dishesWindow.Close();
					return false;
				}
				Close();
				return dishesWindow.ShowDialog().Value;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Succeeds only when the service reply has code "0", returning its data. errmsg gets the
		/// reply's msg in both cases, so a null reply leaves errmsg null. On an exception it gets
		/// the localized failure text, which is also logged with the stack trace.
		/// </summary>
		private RangeTableReturns ShareStart(string tableno, out string errmsg)
		{
			try
			{
				TableOperationRequestsClass tableOperationRequestsClass = new TableOperationRequestsClass();
				tableOperationRequestsClass.tableno = tableno;
				ShareTableModel shareTableModel = new TableService().ShareTable(tableOperationRequestsClass, true);
				if (shareTableModel != null && shareTableModel.code == "0")
				{
					errmsg = shareTableModel.msg;
					return shareTableModel.data;
				}
				errmsg = shareTableModel?.msg;
				return null;
			}
			catch (Exception ex)
			{
				errmsg = Application.Current.TryFindResource("str_Failedtotablesharepleasetryagain").ToString();
				WriteLog(Application.Current.TryFindResource("str_Failedtotablesharepleasetryagain").ToString() + ex.Message + ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Copies the share reply into a DeskClass and shows OpenTableWindow with mode 2. desk is
		/// assigned before ShowDialog, so the caller gets it even when the dialog is cancelled. If
		/// anything throws, including Value on a null dialog result, desk is null and the result is
		/// false.
		/// </summary>
		private bool OpenTable(RangeTableReturns rangeTable, out DeskClass desk)
		{
			try
			{
				DeskClass deskClass = new DeskClass();
				deskClass.blid = rangeTable.blid;
				deskClass.contain = rangeTable.contain;
				deskClass.strTableNo = rangeTable.tableno;
				deskClass.tableid = rangeTable.tableid;
				deskClass.strTableName = rangeTable.tablename;
				deskClass.value1 = rangeTable.value1;
				deskClass.value2 = rangeTable.value2;
				deskClass.value3 = rangeTable.value3;
				deskClass.teaname = rangeTable.teaname;
				deskClass.servicename = rangeTable.servicename;
				deskClass.dTea = rangeTable.tea;
				deskClass.dMinimum = rangeTable.minimum;
				deskClass.dQuotaService = rangeTable.quotaservice;
				OpenTableWindow openTableWindow = new OpenTableWindow(deskClass, 2);
				openTableWindow.Owner = Owner;
				openTableWindow.Background.Opacity = 0.2;
				openTableWindow.ShowInTaskbar = false;
				desk = deskClass;
				bool? dialogResult = openTableWindow.ShowDialog();
				return dialogResult.Value;
			}
			catch (Exception)
			{
				desk = null;
				return false;
			}
		}

		/// <summary>
		/// Loads location page 0 from BasicsStaticInformationClass.businesslocList. Exceptions,
		/// such as a null list, are swallowed and leave the bar empty.
		/// </summary>
		private void GetBusinessLoc()
		{
			WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
			try
			{
				LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Column 0 is always "All" (tag 0) and columns 1..6 hold page index_page. For example, 14
		/// locations give 3 pages, and page 2 puts indices 12 and 13 in columns 1 and 2. Checking
		/// "All" fires Rad_Loc_Checked, because the handler is attached first, so every location
		/// page load also reloads the tables for all locations from page 0.
		/// </summary>
		private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
		{
			grd_loc.Children.Clear();
			listBusinessloc = listLoc;
			int count = listLoc.Count;
			// Ceiling division: 13 locations give 2 pages, 12 give exactly 2.
			int pageCount = ((count % 6 != 0) ? (count / 6 + 1) : (count / 6));
			locPage_count = pageCount;
			if (count > 6)
			{
				img_nextLoc.Visibility = Visibility.Visible;
			}
			else
			{
				img_nextLoc.Visibility = Visibility.Hidden;
			}
			for (int i = 0; i < 7; i++)
			{
				if (i == 0)
				{
					rad = new RadioButton();
					rad.Content = Application.Current.TryFindResource("str_All").ToString();
					rad.Tag = 0;
					rad.Checked += Rad_Loc_Checked;
					rad.TouchDown += Rad_Loc_Checked;
					rad.GotFocus += Rad_Loc_GotFocus;
					rad.Style = (Style)FindResource("rabtn_loc");
					grd_loc.Children.Add(rad);
					Grid.SetColumn(rad, i);
					if (i == 0)
					{
						rad.IsChecked = true;
						rad.Focus();
					}
				}
				else if (index_page * 6 + i - 1 < count)
				{
					rad = new RadioButton();
					rad.Content = listBusinessloc[index_page * 6 + i - 1].blname;
					rad.Tag = listBusinessloc[index_page * 6 + i - 1].blid;
					rad.Checked += Rad_Loc_Checked;
					rad.TouchDown += Rad_Loc_Checked;
					rad.GotFocus += Rad_Loc_GotFocus;
					rad.Style = (Style)FindResource("rabtn_loc");
					grd_loc.Children.Add(rad);
					Grid.SetColumn(rad, i);
				}
			}
		}

		/// <summary>
		/// In full-keyboard mode focusing a location checks it, which reloads the tables. Removing
		/// the handler before adding it keeps exactly one PreviewKeyDown subscription per button.
		/// </summary>
		private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
		{
			if (Public.isFullKeyboard)
			{
				rad = sender as RadioButton;
				rad.IsChecked = true;
				rad.PreviewKeyDown -= Rad_Loc_PreviewKeyDown;
				rad.PreviewKeyDown += Rad_Loc_PreviewKeyDown;
			}
		}

		private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			RadioButton radioButton = sender as RadioButton;
			// Enter hands focus to the first table button and checks it.
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				if (grd_table.Children.Count > 0)
				{
					rad = grd_table.Children[0] as RadioButton;
					rad.IsChecked = true;
					rad.Focus();
				}
			}
			else if (e.Key == Key.Right)
			{
				// Columns are assigned 0..n-1 without gaps, so the last child's column equals the
				// child count minus one; pressing Right there turns the location page.
				int column = Grid.GetColumn(radioButton);
				int lastColumn = grd_loc.Children.Count - 1;
				if (column == lastColumn)
				{
					// Calls both image handlers with nulls to act like a full click, so the image
					// ends in its normal state.
					Img_Next_MouseDown(null, null);
					Img_Next_MouseUp(null, null);
				}
			}
		}

		/// <summary>
		/// Also wired to TouchDown. Clears the confirmed table, resets the table page to 0 and
		/// reloads the tables for the checked location's tag.
		/// </summary>
		private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			rad = sender as RadioButton;
			rad.IsChecked = true;
			rad.Focus();
			rad_tables = null;
			currentLocId = Convert.ToInt32(rad.Tag.ToString());
			tablePage_index = 0;
			LoadTables(currentLocId, 0);
		}

		/// <summary>
		/// Shows the pressed image and advances the page, wrapping to 0 after the last; for
		/// example, with 3 pages, index 2 goes back to 0.
		/// </summary>
		private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			Uri uriSource = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
			img_nextLoc.Source = new BitmapImage(uriSource);
			if (locPage_index + 1 < locPage_count)
			{
				locPage_index++;
			}
			else
			{
				locPage_index = 0;
			}
			LoadBusinessLocs(listBusinessloc, locPage_index);
		}

		/// <summary>
		/// Puts back the normal next-location image.
		/// </summary>
		private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			Uri uriSource = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
			img_nextLoc.Source = new BitmapImage(uriSource);
		}

		/// <summary>
		/// Asks the service for type "DT" statuses from this machine's IPv4 address; any exception
		/// gives null. It runs on every table load, so each page turn queries the service again.
		/// </summary>
		private List<ShareTableStatusReturns> GetTable()
		{
			try
			{
				ShareTableStatusRequest shareTableStatusRequest = new ShareTableStatusRequest();
				shareTableStatusRequest.type = "DT";
				shareTableStatusRequest.computerip = Public.LocalIpV4HostIP;
				return new TableService().GetTableStatus<ShareTableStatusReturns>(shareTableStatusRequest, true);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Filters by the currentLocId field rather than locId. Page size is 34 because the 5x7
		/// grid's last cell (row 4, column 6) is kept for the next-page image. For example, 40
		/// tables give 2 pages, and page 1 shows indices 34..39 in row 0, columns 0..5.
		/// </summary>
		private void LoadTables(int locId, int index)
		{
			grd_table.Children.Clear();
			List<ShareTableStatusReturns> allTables = new List<ShareTableStatusReturns>();
			allTables = GetTable();
			// On a failed or empty query the grid stays cleared, and no next-page image is added
			// or hidden.
			if (allTables == null || allTables.Count <= 0)
			{
				return;
			}
			List<ShareTableStatusReturns> shownTables = new List<ShareTableStatusReturns>();
			foreach (ShareTableStatusReturns item in allTables)
			{
				// Tables with tablestatus 0 are never listed.
				if (item.tablestatus == 0)
				{
					continue;
				}
				if (currentLocId == 0)
				{
					ShareTableStatusReturns shareTableStatusReturns = new ShareTableStatusReturns();
					shareTableStatusReturns.tablestatus = item.tablestatus;
					shareTableStatusReturns.tableno = item.tableno;
					shareTableStatusReturns.tablename = item.tablename;
					shareTableStatusReturns.tableid = item.tableid;
					shareTableStatusReturns.status = item.status;
					shareTableStatusReturns.tablename = item.tablename;
					shareTableStatusReturns.blid = item.blid;
					shownTables.Add(shareTableStatusReturns);
				}
				else if (item.blid == currentLocId)
				{
					ShareTableStatusReturns shareTableStatusReturns2 = new ShareTableStatusReturns();
					shareTableStatusReturns2.tablestatus = item.tablestatus;
					shareTableStatusReturns2.tableno = item.tableno;
					shareTableStatusReturns2.tablename = item.tablename;
					shareTableStatusReturns2.tableid = item.tableid;
					shareTableStatusReturns2.status = item.status;
					shareTableStatusReturns2.tablename = item.tablename;
					shareTableStatusReturns2.blid = item.blid;
					shownTables.Add(shareTableStatusReturns2);
				}
			}
			int count = shownTables.Count;
			int pageCount = ((count % 34 != 0) ? (count / 34 + 1) : (count / 34));
			tablePage_count = pageCount;
			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 7; j++)
				{
					// Index i*7 + j + index*34 maps the cell to the filtered list; cells past the
					// end stay empty.
					if (i * 7 + j + index * 34 >= count)
					{
						continue;
					}
					// Leaves the last cell free for the next-page image.
					if (i == 4 && j == 6)
					{
						break;
					}
					rad_table = new RadioButton();
					rad_table.Content = shownTables[i * 7 + j + index * 34].tableno;
					rad_table.Tag = shownTables[i * 7 + j + index * 34].tableid;
					// Uid keeps the table's absolute index in the filtered list.
					rad_table.Uid = (i * 7 + j + index * 34).ToString();
					rad_table.GotFocus += Rad_table_GotFocus;
					rad_table.Checked += Rad_table_Checked;
					rad_table.TouchDown += Rad_table_Checked;
					// tablestatus 1 gets the in-use style; every other listed status gets the
					// other style.
					if (shownTables[i * 7 + j + index * 34].tablestatus == 1)
					{
						rad_table.Style = (Style)FindResource("rad_tableInUse");
					}
					else
					{
						rad_table.Style = (Style)FindResource("rad_tablePre");
					}
					// With no name, tablenames shows the number and tablenos is blank; otherwise
					// it shows the name and the number separately. The item becomes the button's
					// DataContext.
					if (shownTables[i * 7 + j + index * 34].tablename == "" || shownTables[i * 7 + j + index * 34].tablename == null)
					{
						shownTables[i * 7 + j + index * 34].tablenames = shownTables[i * 7 + j + index * 34].tableno;
						shownTables[i * 7 + j + index * 34].tablenos = "";
					}
					else
					{
						shownTables[i * 7 + j + index * 34].tablenames = shownTables[i * 7 + j + index * 34].tablename;
						shownTables[i * 7 + j + index * 34].tablenos = shownTables[i * 7 + j + index * 34].tableno;
					}
					rad_table.DataContext = shownTables[i * 7 + j + index * 34];
					grd_table.Children.Add(rad_table);
					Grid.SetColumn(rad_table, j);
					Grid.SetRow(rad_table, i);
					// Checking the first cell fires Rad_table_Checked, so each load preselects it
					// as the confirmed table; it takes focus only after a page turn.
					if (i == 0 && j == 0)
					{
						rad_table.IsChecked = true;
						if (turnpage)
						{
							rad_table.Focus();
						}
					}
				}
			}
			// More than 34 tables adds a fresh next-page image in the last cell.
			if (count > 34)
			{
				InitImageButton();
			}
			else
			{
				img_nextTable.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// The last grid child is the next-page image, so the child at Count-2 is the last table
		/// button. Pressing Right on it turns the page when the image is visible, and Enter on a
		/// checked button runs the OK handler.
		/// </summary>
		private void Rad_table_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			rad_table = sender as RadioButton;
			if (e.Key == Key.Right)
			{
				if (img_nextTable.Visibility == Visibility.Visible && rad_table.Content == (grd_table.Children[grd_table.Children.Count - 2] as RadioButton).Content)
				{
					Img_nextTable_MouseDown(null, null);
					Img_nextTable_MouseUp(null, null);
					if (e != null)
					{
						e.Handled = true;
					}
				}
			}
			else if ((e.Key == Key.Return || e.Key == Key.Return) && rad_table.IsChecked.Value)
			{
				btn_ok_Click(null, null);
			}
		}

		/// <summary>
		/// Builds a new image on each call because Children.Clear removed the old one; mouse and
		/// touch presses both turn the page.
		/// </summary>
		private void InitImageButton()
		{
			img_nextTable = new Image();
			img_nextTable.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png"));
			img_nextTable.Width = 85.0;
			img_nextTable.Height = 60.0;
			img_nextTable.Margin = new Thickness(0.0, 3.0, 0.0, 0.0);
			img_nextTable.HorizontalAlignment = HorizontalAlignment.Left;
			img_nextTable.VerticalAlignment = VerticalAlignment.Top;
			img_nextTable.Visibility = Visibility.Visible;
			img_nextTable.MouseLeftButtonDown += Img_nextTable_MouseDown;
			img_nextTable.TouchDown += Img_nextTable_MouseDown;
			img_nextTable.MouseUp += Img_nextTable_MouseUp;
			grd_table.Children.Add(img_nextTable);
			Grid.SetColumn(img_nextTable, 6);
			Grid.SetRow(img_nextTable, 4);
		}

		/// <summary>
		/// Wraps to page 0 after the last page, then sets turnpage so the reloaded page's first
		/// table gets focus.
		/// </summary>
		private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			Uri uriSource = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
			img_nextTable.Source = new BitmapImage(uriSource);
			if (tablePage_index + 1 < tablePage_count)
			{
				tablePage_index++;
			}
			else
			{
				tablePage_index = 0;
			}
			turnpage = true;
			LoadTables(currentLocId, tablePage_index);
		}

		/// <summary>
		/// Puts back the normal next-table image.
		/// </summary>
		private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			Uri uriSource = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
			img_nextTable.Source = new BitmapImage(uriSource);
		}

		/// <summary>
		/// Also wired to TouchDown; records the button as the table the OK handler will share.
		/// </summary>
		private void Rad_table_Checked(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			rad_table = sender as RadioButton;
			rad_table.IsChecked = true;
			rad_tables = rad_table;
		}

		/// <summary>
		/// Same as the location focus handler: checks the focused table and keeps exactly one
		/// PreviewKeyDown subscription.
		/// </summary>
		private void Rad_table_GotFocus(object sender, RoutedEventArgs e)
		{
			if (Public.isFullKeyboard)
			{
				rad_table = sender as RadioButton;
				rad_table.IsChecked = true;
				rad_table.PreviewKeyDown -= Rad_table_PreviewKeyDown;
				rad_table.PreviewKeyDown += Rad_table_PreviewKeyDown;
			}
		}

		/// <summary>
		/// Writes the entry under the localized table-sharing category.
		/// </summary>
		private void WriteLog(string content)
		{
			Api.WriteLog(Application.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(), content);
		}
	}
	//
	// 摘要:
	//     全局热键
	internal class HotKey
	{
		/// <summary>
		/// Flag values combine with bitwise OR, matching the modifier bits RegisterHotKey expects.
		/// </summary>
		[Flags]
		public enum KeyModifiers
		{
			None = 0,
			Alt = 1,
			Ctrl = 2,
			Shift = 4,
			WindowsKey = 8
		}

		/// <summary>
		/// Windows message id for WM_HOTKEY (0x0312).
		/// </summary>
		public const int WM_HOTKEY = 786;

		/// <summary>
		/// SetLastError lets a failed call be read through Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, int vk);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		/// <summary>
		/// Returns the atom as a short; GlobalDeleteAtom takes the same value back.
		/// </summary>
		[DllImport("kernel32", SetLastError = true)]
		public static extern short GlobalAddAtom(string lpString);

		[DllImport("kernel32", SetLastError = true)]
		public static extern short GlobalDeleteAtom(short nAtom);

		/// <summary>
		/// Matches a single exact, case-sensitive name. Anything else, including null or a
		/// combination such as "Ctrl+Alt", yields None.
		/// </summary>
		public static KeyModifiers GetKeyModifiers(string keys)
		{
			KeyModifiers result = KeyModifiers.None;
			switch (keys)
			{
			case "None":
				result = KeyModifiers.None;
				break;
			case "Alt":
				result = KeyModifiers.Alt;
				break;
			case "Ctrl":
				result = KeyModifiers.Ctrl;
				break;
			case "Shift":
				result = KeyModifiers.Shift;
				break;
			case "WindowsKey":
				result = KeyModifiers.WindowsKey;
				break;
			}
			return result;
		}

		/// <summary>
		/// Accepts "Esc", "F1".."F12" and uppercase "A".."Z". Any other input, such as null or "a",
		/// falls back to Keys.A, the same result as "A".
		/// </summary>
		public static System.Windows.Forms.Keys GetKeys(string keys)
		{
			System.Windows.Forms.Keys result = System.Windows.Forms.Keys.A;
			switch (keys)
			{
			case "Esc":
				result = System.Windows.Forms.Keys.Escape;
				break;
			case "F1":
				result = System.Windows.Forms.Keys.F1;
				break;
			case "F2":
				result = System.Windows.Forms.Keys.F2;
				break;
			case "F3":
				result = System.Windows.Forms.Keys.F3;
				break;
			case "F4":
				result = System.Windows.Forms.Keys.F4;
				break;
			case "F5":
				result = System.Windows.Forms.Keys.F5;
				break;
			case "F6":
				result = System.Windows.Forms.Keys.F6;
				break;
			case "F7":
				result = System.Windows.Forms.Keys.F7;
				break;
			case "F8":
				result = System.Windows.Forms.Keys.F8;
				break;
			case "F9":
				result = System.Windows.Forms.Keys.F9;
				break;
			case "F10":
				result = System.Windows.Forms.Keys.F10;
				break;
			case "F11":
				result = System.Windows.Forms.Keys.F11;
				break;
			case "F12":
				result = System.Windows.Forms.Keys.F12;
				break;
			case "A":
				result = System.Windows.Forms.Keys.A;
				break;
			case "B":
				result = System.Windows.Forms.Keys.B;
				break;
			case "C":
				result = System.Windows.Forms.Keys.C;
				break;
			case "D":
				result = System.Windows.Forms.Keys.D;
				break;
			case "E":
				result = System.Windows.Forms.Keys.E;
				break;
			case "F":
				result = System.Windows.Forms.Keys.F;
				break;
			case "G":
				result = System.Windows.Forms.Keys.G;
				break;
			case "H":
				result = System.Windows.Forms.Keys.H;
				break;
			case "I":
				result = System.Windows.Forms.Keys.I;
				break;
			case "J":
				result = System.Windows.Forms.Keys.J;
				break;
			case "K":
				result = System.Windows.Forms.Keys.K;
				break;
			case "L":
				result = System.Windows.Forms.Keys.L;
				break;
			case "M":
				result = System.Windows.Forms.Keys.M;
				break;
			case "N":
				result = System.Windows.Forms.Keys.N;
				break;
			case "O":
				result = System.Windows.Forms.Keys.O;
				break;
			case "P":
				result = System.Windows.Forms.Keys.P;
				break;
			case "Q":
				result = System.Windows.Forms.Keys.Q;
				break;
			case "R":
				result = System.Windows.Forms.Keys.R;
				break;
			case "S":
				result = System.Windows.Forms.Keys.S;
				break;
			case "T":
				result = System.Windows.Forms.Keys.T;
				break;
			case "U":
				result = System.Windows.Forms.Keys.U;
				break;
			case "V":
				result = System.Windows.Forms.Keys.V;
				break;
			case "W":
				result = System.Windows.Forms.Keys.W;
				break;
			case "X":
				result = System.Windows.Forms.Keys.X;
				break;
			case "Y":
				result = System.Windows.Forms.Keys.Y;
				break;
			case "Z":
				result = System.Windows.Forms.Keys.Z;
				break;
			}
			return result;
		}
	}
}
