/*
 * Loads and prints the member recharge report, the member level-change report and a print-log
 * report inside the report window, and handles the related radio buttons, reprint clicks and copy
 * clicks. Each query method opens a wait page and runs the service call on a background task.
 * After `_Show` returns, it reads a result variable shared with that task and with the wait page's
 * close handler. Code "0" with rows goes to a Load method; code "0" with no rows gives a toast;
 * any other outcome gives a message box. The Load methods fill the header text, rebuild the total
 * labels in sp_hj, keep the full list in a window field and bind one page of rows. The radio
 * handlers set queryScope, which the Load methods read later to choose the header dates.
 */
using PelvaVia.Catering.Commons;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Threading;
using PelvaVia.Catering.Models.Member;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
	/// <summary>
	/// OmpReportMain.xaml 的交互逻辑
	/// </summary>
	public partial class OmpReportMain : Window
	{
		/// <summary>
		/// 会员储值查询
		/// </summary>
		/// <param name="hyczReq"></param>
		private void GetMemberCityPament(reportMemberCityPaymentRequest hyczReq)
		{
			// msg and code start empty. If the service returns null, code stays "" and the method
			// falls through to the message box with an empty message.
			var msg = "";
			var code = "";
			ReportMemberCityPaymentReturnsModel model = null;
			IPageWaiting pageWaiting = new PageWaitingService(PageWaitingType.ManagementPage).CreateReportPageWaiting();
			bool isContinue = true;
			// Runs when the wait page raises CloseEvent. It clears isContinue so the background
			// task will not call `_Close` again. It also replaces model with a code "-1" result
			// carrying the empty-result text, so the code after `_Show` reports that text in a
			// message box instead of loading rows.
			EventHandler eventHandler1 = (s, e) =>
			{
				isContinue = false;
				model = new ReportMemberCityPaymentReturnsModel()
				{
					code = "-1",
					msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
				};
			};
			pageWaiting.CloseEvent += eventHandler1;

			// The service call runs off the UI thread. Only the close of the wait page is
			// marshalled back through `Dispatcher.Invoke`, because `_Close` touches UI objects.
			Task.Factory.StartNew(() =>
			{
				model = memberService.GetReportMemberCityPayment(hyczReq, false);
				Dispatcher.Invoke(new Action(() =>
				{
					// Skipped when the close handler has already run, so a dismissed wait page is
					// not closed a second time.
					if (isContinue && pageWaiting != null)
					{
						pageWaiting._Close();
					}
				}));
			});
			// model is read straight after this call, so whichever of the background task or the
			// close handler assigned it last decides what the user sees.
			pageWaiting._Show();
			if (model != null)
			{
				msg = model.msg;
				code = model.code;
			}
			// Only code "0" is treated as success. Any other value, including "-1" from the close
			// handler, shows msg in a message box.
			if (code == "0")
			{
				var startdate = model.startdate;
				var enddate = model.enddate;
				var reportRows = model.list;
				if (reportRows.Count > 0)
				{
					LoadHyczReport(reportRows, startdate, enddate);
				}
				else
				{
					Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
				}
			}
			else
			{
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Success)
				{
					Owner = this
				};
				msgBox.ShowDialog();
				msgBox.ShowInTaskbar = false;
			}
		}

		/// <summary>
		/// Switches the window to the recharge grid and prepares each row's flags for its bindings.
		/// It shows totals for amount, free money and total amount, then binds the page at
		/// pageindex_hycz. Unlike the other two loaders, it does not reset pageindex_hycz, so the
		/// page shown is whatever index the field already holds.
		/// </summary>
		public void LoadHyczReport(List<ReportMemberCityPaymentReturns> lists, string startdate, string enddate)
		{
			img_print.Visibility = Visibility.Visible;
			lbl_tjmx.Visibility = Visibility.Collapsed;
			gd_desc.Visibility = Visibility.Collapsed;
			gd_reportData.Visibility = Visibility.Visible;
			// The grid border takes the screen height minus 150. The row count per page is derived
			// from this height further down.
			bd_hycz.Height = ScreenH - (150);
			bd_hycz.Visibility = Visibility.Visible;
			// A queryScope of 1 (set by the current-shift radio) uses the dates returned by the
			// server. Any other scope uses the dates shown in the recharge time labels.
			if (queryScope == 1)
               {
                   lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1ondutyrechargerecord").ToString(), startdate, enddate);
               }
               else
               {
                   lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1allrechargerecords").ToString(), lbl_hyczTimeStart.Content.ToString(), lbl_hyczTimeEnd.Content.ToString());
               }
               // All three totals add up every row, including cancelled rows and rows of other
               // recharge types.
               double sumAmount = 0;
               double sumFree = 0;
               double sumSum = 0;
               foreach (var item in lists)
               {
                   sumAmount += item.amount;
                   sumFree += item.freemoney;
                   sumSum += item.totalamount;
                   // The row type is compared with the localized "member recharge" text. Only
                   // matching rows can get a visible action (show); every other type ends up with
                   // both show and invoiceshow collapsed.
                   if (item.rechargetype == Application.Current.TryFindResource("str_Memberrecharge").ToString())//会员充值
                   {
                       // An iscancle of 0 marks an active recharge. Its action is shown, and its
                       // invoice button is shown only when the row is not invoiced (invoiceflag 0)
                       // and the global Public.invoiceflag is 1. In every other case the row is
                       // labelled Yes with the button collapsed.
                       if (item.iscancle == 0)
                    {
                        item.show = Visibility.Visible;
                        if (item.invoiceflag == 0 && Public.invoiceflag == 1)
                        {
                            item.invoiceValue = Application.Current.TryFindResource("str_No").ToString();
                            item.invoiceshow = Visibility.Visible;
                        }
                        else
                        {
                            item.invoiceValue = Application.Current.TryFindResource("str_Yes").ToString();
                            item.invoiceshow = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // Cancelled recharges just report their own invoiceflag as Yes or No, with
                        // both the action and the invoice button collapsed.
                        if (item.invoiceflag == 1)
                        {
                            item.invoiceValue = Application.Current.TryFindResource("str_Yes").ToString();
                        }
                        else
                        {
                            item.invoiceValue = Application.Current.TryFindResource("str_No").ToString();
                        }
                        item.invoiceshow = Visibility.Collapsed;
                        item.show = Visibility.Collapsed;
                    }
                }
                else
                {
                    item.invoiceValue = Application.Current.TryFindResource("str_No").ToString();
                    item.invoiceshow = Visibility.Collapsed;
                    item.show = Visibility.Collapsed;
                }
            }
            // The total panel is emptied before six labels are added as caption/value pairs:
            // captions at size 18, values at size 22 formatted with two decimals. For example,
            // amounts of 100 and 50.5 display as "150.50".
            sp_hj.Children.Clear();
            l1 = new Label();
            l1.Content = Application.Current.TryFindResource("str_Totalreceived").ToString();
            l1.FontSize = 18;
            l1.Margin = new Thickness(30, 0, 0, 0);
			l1.Foreground = brush333333;
			l2 = new Label();
            l2.Content = sumAmount.ToString("F2");
            l2.FontSize = 22;
            l2.Margin = new Thickness(30, 0, 0, 0);
			l2.Foreground = brush333333;
			l3 = new Label();
            l3.Content = Application.Current.TryFindResource("str_Totalrewards").ToString();
            l3.FontSize = 18;
            l3.Margin = new Thickness(30, 0, 0, 0);
			l3.Foreground = brush333333;
			l4 = new Label();
            l4.Content = sumFree.ToString("F2");
            l4.FontSize = 22;
            l4.Margin = new Thickness(30, 0, 0, 0);
			l4.Foreground = brush333333;
			l5 = new Label();
            l5.Content = Application.Current.TryFindResource("str_Totalrecharge").ToString();;
            l5.FontSize = 18;
            l5.Margin = new Thickness(30, 0, 0, 0);
			l5.Foreground = brush333333;
			l6 = new Label();
            l6.Content = sumSum.ToString("F2");
            l6.FontSize = 22;
            l6.Margin = new Thickness(30, 0, 0, 0);
			l6.Foreground = brush333333;
			sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);
            sp_hj.Children.Add(l3);
            sp_hj.Children.Add(l4);
            sp_hj.Children.Add(l5);
            sp_hj.Children.Add(l6);
			// The full list is kept in list_hycz so paging can take later slices of it without a
			// new query.
			list_hycz = lists;
            count_hycz = list_hycz.Count;
            // Rows per page are the border height divided by 60 and rounded down. With ScreenH
            // 1080, the height is 930, and 930 / 60 = 15.5 gives 15 rows per page.
            double i = bd_hycz.Height / 60;
            pagesize_hycz = Convert.ToInt32(Math.Floor(i));
            int curpage = count_hycz == 0 ? 0 : pageindex_hycz + 1;
            // Page count rounds up. With 32 rows and 15 per page, 32 % 15 is 2, so the count is 32
            // / 15 + 1 = 3.
            pagecount_hycz = count_hycz % pagesize_hycz == 0 ? count_hycz / pagesize_hycz : count_hycz / pagesize_hycz + 1;
            // Displays as current/total, for example "1/3" when pageindex_hycz is 0. An empty list
            // shows "0/0".
            lbl_pageShow.Content = string.Format("{0}/{1}", curpage, pagecount_hycz);
            // Binds only the current slice: it skips pageindex_hycz × pagesize_hycz rows and then
            // takes one page.
            dg_hycz.DataContext = list_hycz.Skip(pageindex_hycz * pagesize_hycz).Take(pagesize_hycz);
		}

		/// <summary>
		/// 储值重打印
		/// </summary>
		/// <param name="hyczReq"></param>
		private void PrintReportMemberCityPayment(reportMemberCityPaymentRequest hyczReq)
		{
			try
			{
				// The local IPv4 address is stamped on the request before it is sent. The request
				// object passed in is changed in place.
				hyczReq.computerip = Public.LocalIpV4HostIP;
				var msg = "";
				var code = "";
				// The call runs synchronously on the UI thread, with no wait page.
				var model = reportService.GetPrintReportMemberCityPayment(hyczReq, true);
				if (model != null)
				{
					msg = model.msg;
					code = model.code;
				}
				if (code == "0")
				{
					ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
				}
				else
				{
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Success)
					{
						Owner = this
					};
					msgBox.ShowDialog();
					msgBox.ShowInTaskbar = false;
				}

			}
			catch (Exception ex)
			{
				// Any exception from the request or the result handling is logged with a localized
				// prefix, the message and the stack trace. The user then sees only a generic retry
				// toast.
				WriteLog(Application.Current.TryFindResource("str_Memberrechargerecordprintfailed").ToString() + ex.Message + ex.StackTrace);
				Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
			}
		}

		/// <summary>
		/// 单据重打
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LblRePrint_MouseDown(object sender, RoutedEventArgs e)
		{
			// Marks the routed event handled so it does not bubble to parent elements. The e !=
			// null check lets the method also be called directly with null arguments.
			if (e != null) e.Handled = true;
			// Builds a reprint request with reprint set to 1, the logged-in operator number and
			// the local IP. The business number comes from the Tag of the Label that was clicked.
			PrintCityPaymentRequest req = new PrintCityPaymentRequest();
			req.computerip = Public.LocalIpV4HostIP;
			req.epno = Public.LoginNo;
			req.reprint = 1;
			// This expects sender to be a Label with a non-null Tag. No try/catch protects this
			// method.
			req.businessno = (sender as Label).Tag.ToString();
			var msg = "";
			var code = "";
			// Sent synchronously on the UI thread. A null result leaves code empty and leads to
			// the message box.
			var model = printService.GetPrintCityPayment(req, true);
			if (model != null)
			{
				msg = model.msg;
				code = model.code;
			}
			if (code == "0")
			{
				Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Reprintsuccessfully").ToString()).show();
			}
			else
			{
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Success)
				{
					Owner = this
				};
				msgBox.ShowDialog();
				msgBox.ShowInTaskbar = false;
			}
		}

		#region 会员等级变更

		/// <summary>
		/// 会员等级变更查询
		/// </summary>
		/// <param name="djbgReq"></param>
		private void GetMemberLvChg( reportMemberShipLevelChgRequest djbgReq)
		{
			// Follows the same wait-page, background-task and shared-result pattern as the
			// recharge query, using the level-change service call and LoadDjbgReport.
			var msg = "";
			var code = "";
			ReportMemberShipLevelChgReturnsModel model = null;
			IPageWaiting pageWaiting = new PageWaitingService(PageWaitingType.ManagementPage).CreateReportPageWaiting();
			bool isContinue = true;
			// Sets the same "-1" result as the recharge query so that dismissing the wait page
			// shows the empty-result message.
			EventHandler eventHandler1 = (s, e) =>
			{
				isContinue = false;
				model = new ReportMemberShipLevelChgReturnsModel()
				{
					code = "-1",
					msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
				};
			};
			pageWaiting.CloseEvent += eventHandler1;
			
			Task.Factory.StartNew(() =>
			{
				model = memberService.GetReportMemberShipLevelChg(djbgReq, false);
				Dispatcher.Invoke(new Action(() =>
				{
					if (isContinue && pageWaiting != null)
					{
						pageWaiting._Close();
					}
				}));
			});
			pageWaiting._Show();
			if (model != null)
			{
				msg = model.msg;
				code = model.code;
			}
			if (code == "0")
			{
				var startdate = model.startdate;
				var enddate = model.enddate;
				var reportRows = model.list;
				if (reportRows.Count > 0)
				{
					LoadDjbgReport(reportRows, startdate, enddate);
				}
				else
				{
					Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
				}
			}
			else
			{
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Success)
				{
					Owner = this
				};
				msgBox.ShowDialog();
				msgBox.ShowInTaskbar = false;
			}
		}

		/// <summary>
		/// Switches the window to the level-change grid. It totals chgamount into one caption/value
		/// label pair and always binds the first page.
		/// </summary>
		public void LoadDjbgReport(List<reportMemberShipLevelChgReturns> lists, string startdate, string enddate)
		{
			img_print.Visibility = Visibility.Visible;
			lbl_tjmx.Visibility = Visibility.Collapsed;
			gd_desc.Visibility = Visibility.Collapsed;
			gd_reportData.Visibility = Visibility.Visible;
			// This border subtracts 130 from the screen height, not 150, so its page size is
			// computed from a slightly taller area than the recharge grid.
			bd_djbg.Height = ScreenH - (130);
			bd_djbg.Visibility = Visibility.Visible;
			// queryScope 1 shows the server's start and end dates; any other scope shows the
			// level-change time labels.
			if (queryScope == 1)
			{
				lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1levelchangeinshift").ToString(), startdate, enddate);
			}
			else
			{
				lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1alllevelchanges").ToString(), lbl_djbgTimeStart.Content.ToString(), lbl_djbgTimeEnd.Content.ToString());
			}

			double sumAmount = 0;
			foreach (var item in lists)
			{
				sumAmount += item.chgamount;
			}
			sp_hj.Children.Clear();
			l1 = new Label();
			l1.Content = Application.Current.TryFindResource("str_Totalreceivables").ToString();
			l1.FontSize = 18;
			l1.Margin = new Thickness(30, 0, 0, 0);
			l1.Foreground = brush333333;
			l2 = new Label();
			l2.Content = sumAmount.ToString("F2");
			l2.FontSize = 22;
			l2.Margin = new Thickness(30, 0, 0, 0);
			l2.Foreground = brush333333;
			sp_hj.Children.Add(l1);
			sp_hj.Children.Add(l2);
			list_djbg = lists;
			// The page index is reset here, so every new query opens on page 1. Because of that,
			// Take alone is enough for the binding below.
			pageindex_djbg = 0;
			count_djbg = list_djbg.Count;
			// Same paging rule as the recharge grid: rows per page are the height divided by 60
			// and rounded down, and the page count is rounded up.
			double i = bd_djbg.Height / 60;
			pagesize_djbg = Convert.ToInt32(Math.Floor(i));
			int curpage = count_djbg == 0 ? 0 : pageindex_djbg + 1;
			pagecount_djbg = count_djbg % pagesize_djbg == 0 ? count_djbg / pagesize_djbg : count_djbg / pagesize_djbg + 1;
			lbl_pageShow.Content = string.Format("{0}/{1}", curpage, pagecount_djbg);
			dg_djbg.DataContext = list_djbg.Take(pagesize_djbg);
		}

		/// <summary>
		/// 打印会员等级变更
		/// </summary>
		/// <param name="djbgReq"></param>
		private void PrintReportMemberShipLevelChg(reportMemberShipLevelChgRequest djbgReq)
		{
			try
			{
				// As with the recharge print, the caller's request object gets the local IP
				// written into it.
				djbgReq.computerip = Public.LocalIpV4HostIP;
				var msg = "";
				var code = "";
				var model = reportService.GetPrintReportMemberShipLevelChg(djbgReq, true);
				if (model != null)
				{
					msg = model.msg;
					code = model.code;
				}
				if (code == "0")
				{
					ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
				}
				else
				{
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Success)
					{
						Owner = this
					};
					msgBox.ShowDialog();
					msgBox.ShowInTaskbar = false;
				}

			}
			catch (Exception ex)
			{
				// A failure is logged with the level-change print prefix and shown as the same
				// generic retry toast.
				WriteLog(Application.Current.TryFindResource("str_Memberlevelchangetableprintfailed").ToString() + ex.Message + ex.StackTrace);
				Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
			}
		}
		#endregion

		#region 打印日志

		/// <summary>
		/// Queries print-log tasks with the same wait-page pattern. printname and documentname are
		/// passed through only to build the header text in LoadrplReport.
		/// </summary>
		private void GetPrintLogReport( ReportPrintLogRequest rplReq, string printname, string documentname)
		{
			ApiModel<ReportPrintLogReturns> model = null;
			IPageWaiting pageWaiting = new PageWaitingService(PageWaitingType.ManagementPage).CreateReportPageWaiting();

			bool isContinue = true;
			EventHandler eventHandler1 = (s, e) =>
			{
				isContinue = false;
				model = new ApiModel<ReportPrintLogReturns>()
				{
					code = "-1",
					msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
				};
			};
			pageWaiting.CloseEvent += eventHandler1;

			Task.Factory.StartNew(() =>
			{
				// This creates a new BasicDataService instance for the call instead of using one
				// of the window's service fields.
				model = new BasicDataService().GetPrintLog(rplReq, false);
				Dispatcher.Invoke(new Action(() =>
				{
					if (isContinue && pageWaiting != null)
					{
						pageWaiting._Close();
					}
				}));
			});
			pageWaiting._Show();

			// A null model skips the code check and shows a message box whose text is null.
			if (model != null)
			{
				if (model?.code == "0")
				{
					var datasource = model.list;
					if (datasource.Count > 0)
					{
						// pdguid is passed as the printer id and pibguid as the document id.
						// LoadrplReport treats an empty string in either one as "all".
						LoadrplReport(datasource, printname, documentname, rplReq.pdguid, rplReq.pibguid);
					}
					else
					{
						Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
					}
				}
				else
				{
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), model?.msg, MsgBoxButton.OK, MsgBoxImage.Success)
					{
						Owner = this
					};
					msgBox.ShowDialog();
					msgBox.ShowInTaskbar = false;
				}

			}
			else
			{
				MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), model?.msg, MsgBoxButton.OK, MsgBoxImage.Success)
				{
					Owner = this
				};
				msgBox.ShowDialog();
				msgBox.ShowInTaskbar = false;
			}
		}

		/// <summary>
		/// Shows print-log rows. Each row gets a status text and a show flag. The totals show only
		/// the task count, and the first page is bound.
		/// </summary>
		public void LoadrplReport(List<ReportPrintLogReturns> lists,string printname,string documentname,string printid,string documentid)
		{
			// The print icon is collapsed here, unlike in the two member reports.
			img_print.Visibility = Visibility.Collapsed;
			lbl_tjmx.Visibility = Visibility.Collapsed;
			gd_desc.Visibility = Visibility.Collapsed;
			gd_reportData.Visibility = Visibility.Visible;
			bd_dyrz.Height = ScreenH - (130);
			bd_dyrz.Visibility = Visibility.Visible;
			StringBuilder sbdesc = new StringBuilder();
			// The header is built as printer/document type/time. For example, two empty ids give
			// the all-printers text, "/", the all-document-types text, "/", and the formatted time
			// range.
			if (printid == "")
			{
				sbdesc.Append(Application.Current.TryFindResource("str_AllPrinter").ToString());
			}
			else
			{
				sbdesc.Append(printname);
			}
			sbdesc.Append("/");
			if (documentid == "")
			{
				sbdesc.Append(Application.Current.TryFindResource("str_AllDocumentType").ToString());
			}
			else
			{
				sbdesc.Append(documentname);
			}
			sbdesc.Append("/");
			// The time part uses the window fields startHour, startMinute, endHour and endMinute,
			// not dates from the request.
			sbdesc.Append(string.Format(Application.Current.TryFindResource("str_SearchOrderTime").ToString(), startHour, startMinute, endHour, endMinute));
			lbl_desc.Text = sbdesc.ToString();


			foreach (var item in lists)
            {
                // Status values -1, -2, 0, 1 and 2 each map to a localized text. Any other value
                // leaves statusStr unchanged.
                if (item.status == -1)
                {
                    item.statusStr = Application.Current.TryFindResource("str_Failed").ToString();
                }
                if (item.status == -2)
                {
                    item.statusStr = Application.Current.TryFindResource("str_btn_retry").ToString();
                }
                if (item.status == 0)
                {
                    item.statusStr = Application.Current.TryFindResource("str_PendingPrinting").ToString();
                }
                if (item.status == 1)
                {
                    item.statusStr = Application.Current.TryFindResource("str_Succeeded").ToString();
                }
                if (item.status == 2)
                {
                    item.statusStr = Application.Current.TryFindResource("str_forwarded").ToString();
                }
                // pibguid is converted to an integer. Only the ids listed in the cases below make
                // the row's action visible.
                int pibid = Convert.ToInt32(item.pibguid);
                switch (pibid)
                {
                    case 47:
                        item.show = Visibility.Visible;
                        break;
                    case 7:
                        item.show = Visibility.Visible;
                        break;
                    case 87:
                        item.show = Visibility.Visible;
                        break;
                    case 10:
                        item.show = Visibility.Visible;
                        break;
                    case 50:
                        item.show = Visibility.Visible;
                        break;
                    case 90:
                        item.show = Visibility.Visible;
                        break;
                    case 49:
                        item.show = Visibility.Visible;
                        break;
                    case 89:
                        item.show = Visibility.Visible;
                        break;
                    case 9:
                        item.show = Visibility.Visible;
                        break;
                    case 48:
                        item.show = Visibility.Visible;
                        break;
                    case 8:
                        item.show = Visibility.Visible;
                        break;
                    case 88:
                        item.show = Visibility.Visible;
                        break;
                    case 107:
                        item.show = Visibility.Visible;
                        break;
                    case 108:
                        item.show = Visibility.Visible;
                        break;
                    case 27:
                        item.show = Visibility.Visible;
                        break;
                    case 28:
                        item.show = Visibility.Visible;
                        break;
                    case 67:
                        item.show = Visibility.Visible;
                        break;
                    case 68:
                        item.show = Visibility.Visible;
                        break;
                    case 16:
                        item.show = Visibility.Visible;
                        break;
                    case 56:
                        item.show = Visibility.Visible;
                        break;
                    case 96:
                        item.show = Visibility.Visible;
                        break;
                    case 13:
                        item.show = Visibility.Visible;
                        break;
                    case 53:
                        item.show = Visibility.Visible;
                        break;
                    case 93:
                        item.show = Visibility.Visible;
                        break;
                   
                    case 39:
                    case 79:
                    case 119:
                        item.show = Visibility.Visible;
                        break;
                    default:
                        // Hidden keeps the column's space in the layout, so unlisted rows line up
                        // with the visible ones.
                        item.show = Visibility.Hidden;
                        break;
                }

            }

            sp_hj.Children.Clear();
            l1 = new Label();
            l1.Content = Application.Current.TryFindResource("str_TaskCount").ToString();
            l1.FontSize = 18;
            l1.Margin = new Thickness(30, 0, 0, 0);
            l1.Foreground = brush333333;
            l2 = new Label();
            // The task count is the number of rows returned. Its value label uses a left margin of
            // 10 instead of 30.
            l2.Content = lists.Count().ToString();
            l2.FontSize = 22;
            l2.Margin = new Thickness(10, 0, 0, 0);
            l2.Foreground = brush333333;
            sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);
            list_rplr = lists;
            // Resets to page 1, as LoadDjbgReport does, and binds the first page with the same
            // height-based page size.
            pageindex_dyrz = 0;
            count_dyrz = list_rplr.Count;
            double i = bd_dyrz.Height / 60;
            pagesize_dyrz = Convert.ToInt32(Math.Floor(i));
            int curpage = count_dyrz == 0 ? 0 : pageindex_dyrz + 1;
            pagecount_dyrz = count_dyrz % pagesize_dyrz == 0 ? count_dyrz / pagesize_dyrz : count_dyrz / pagesize_dyrz + 1;
            lbl_pageShow.Content = string.Format("{0}/{1}", curpage, pagecount_dyrz);
            dg_dyrz.DataContext = list_rplr.Take(pagesize_dyrz);
		}
		#endregion

		/// <summary>
		/// 会员等级变更当班查询
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rb_todayChange_Checked(object sender, RoutedEventArgs e)
		{
			// Handles the current-shift choice. Both date labels are set to today, the time row is
			// removed from the layout (Collapsed with height 0), and the operator panel is hidden
			// but keeps its space.
			if (e != null) e.Handled = true;
			//当前时间
			lbl_djbgTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
			lbl_djbgTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
			sp_djbgtime.Visibility = Visibility.Collapsed;
			sp_djbgtime.Height = 0;
			sp_djbgczy.Visibility = Visibility.Hidden;

			// Calls the clear handler directly with null arguments, which is why the handlers
			// check e != null.
			lbl_clear_MouseDown(null, null);
			// Scope 1 tells LoadDjbgReport to show the server-returned dates in its header.
			queryScope = 1;
			txtdjbg_cardno.Text = "";
			if (cld_timeStart != null)
			{
				cld_timeStart.Visibility = Visibility.Collapsed;
			}
			if (cld_timeEnd != null)
			{
				cld_timeEnd.Visibility = Visibility.Collapsed;
			}
			// Setting IsChecked to true on a button that is already checked raises no new Checked
			// event, so this does not cause a loop. It does check the button when the method is
			// called directly.
			rb_todayChange.IsChecked = true;
		}

		/// <summary>
		/// 会员等级变更全部日期查询
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rb_AllChange_Checked(object sender, RoutedEventArgs e)
		{
			// Handles the all-dates choice. It resets both date labels to today and closes any
			// open calendars, then shows the time row at height 40 along with the operator panel.
			if (e != null) e.Handled = true;
			//当前时间
			lbl_djbgTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
			lbl_djbgTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
			if (cld_timeStart != null)
			{
				cld_timeStart.Visibility = Visibility.Collapsed;
			}
			if (cld_timeEnd != null)
			{
				cld_timeEnd.Visibility = Visibility.Collapsed;
			}
			txtdjbg_cardno.Text = "";
			rb_AllChange.IsChecked = true;
			sp_djbgtime.Visibility = Visibility.Visible;
			sp_djbgtime.Height = 40;
			sp_djbgczy.Visibility = Visibility.Visible;
			// Scope 2 makes LoadDjbgReport take its header dates from the time labels.
			queryScope = 2;
			// dt_start and dt_end are parsed back from the "yyyy-MM-dd" label text, so both start
			// out as today at midnight.
			dt_start = Convert.ToDateTime(lbl_djbgTimeStart.Content.ToString());
			dt_end = Convert.ToDateTime(lbl_djbgTimeEnd.Content.ToString());
		}

		private void ImgCopy_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null) e.Handled = true;
			try
			{
				// Looks up the TextBlock named TxbCopy in the clicked Image's name scope and
				// copies its Tag to the clipboard. A missing element, a null Tag or a clipboard
				// error is caught and only logged.
				Clipboard.SetText((((sender as Image).FindName("TxbCopy")) as TextBlock).Tag.ToString());
			}
			catch (Exception ex)
			{
				WriteLog(ex.Message + ex.StackTrace);
			}
		}

		private void ImgCopyNsrsbh_MouseDown(object sender, RoutedEventArgs e)
		{
			if (e != null) e.Handled = true;
			try
			{
				// Same as ImgCopy_MouseDown, but reads the Tag of the element named TxbNsrCopy.
				Clipboard.SetText((((sender as Image).FindName("TxbNsrCopy")) as TextBlock).Tag.ToString());
			}
			catch (Exception ex)
			{
				WriteLog(ex.Message + ex.StackTrace);
			}
		}

		//会员充值类型选择
		private void RadRechargeType_Checked(object sender, RoutedEventArgs e)
		{
			if (e != null) e.Handled = true;
			var rb = sender as RadioButton;
			rb.IsChecked = true;
			// The recharge type comes from the radio button's Tag, which must parse as an integer.
			rechargetype = Convert.ToInt32(rb.Tag.ToString());
			// Types 1 and 3 show the payment panel, and types 0 and 2 hide it while keeping its
			// space. Any other value leaves the panel as it was.
			switch (rechargetype)
			{
				case 1:
				case 3:
					sp_hyczpayment.Visibility = Visibility.Visible;
					break;
				case 0:
				case 2:
					sp_hyczpayment.Visibility = Visibility.Hidden;
					break;
				default:
					break;
			}
			// After each type change, the first payment checkbox is checked, provided any children
			// exist.
			if (wp_hyczpayment.Children.Count > 0)
			{
				(wp_hyczpayment.Children[0] as CheckBox).IsChecked = true;
			}
		}

	}
	
}
