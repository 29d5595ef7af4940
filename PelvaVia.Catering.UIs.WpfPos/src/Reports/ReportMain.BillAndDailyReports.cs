/*
 * Fills the report window's bill query and business daily report views, and runs the business
 * income and sales report queries. GetBusinessIncome and GetSaleReport start the report service
 * call on a worker task and show a wait dialog that the worker closes. They then read the shared
 * result on the UI thread and pass it to LoadBusinessIncome, LoadSaleReport or LoadBackAndGive.
 * The two loaders trim the comma-terminated filter name fields, write a description into lbl_desc,
 * build bindable row lists and refill the totals panel sp_hj. They size pages at 60 units of
 * height per row and bind the grid to one page of rows, with lbl_pageShow showing "page/count".
 * The two TextChanged handlers keep the bill and member number boxes at 50 characters at most.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
	public partial class ReportMain : Window
	{
		//
		// Methods
		//

		private void LoadBillReport(List<getBillReports> report, billReportsRequests req)
		{
			// Bill query view. committype 2 hides the pay time, payment and invoice columns and
			// the print icon; any other value shows them again, since the same controls are reused
			// between queries.
			bool committype = req.committype == 2;
			if (committype)
			{
				dgtc_paytime.Visibility = Visibility.Collapsed;
				dgtc_payment.Visibility = Visibility.Collapsed;
				dgtc_invoice.Visibility = Visibility.Collapsed;
				img_print.Visibility = Visibility.Collapsed;
			}
			else
			{
				dgtc_paytime.Visibility = Visibility.Visible;
				dgtc_payment.Visibility = Visibility.Visible;
				dgtc_invoice.Visibility = Visibility.Visible;
				img_print.Visibility = Visibility.Visible;
			}
			// The view's height comes from ScreenH minus 130 units. It sets the page size further
			// down, so the height must be set before the paging maths runs.
			bd_zdcx.Height = ScreenH - 130;
			gd_desc.Visibility = Visibility.Hidden;
			gd_reportData.Visibility = Visibility.Visible;
			bd_zdcx.Visibility = Visibility.Visible;
			bd_cpxs.Visibility = Visibility.Hidden;
			lbl_tjmx.Visibility = Visibility.Hidden;
			lbl_tjmx.Width = 0.0;
			lbl_tjmx.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
			// Name fields arrive comma-terminated ("A,B,"). Only one trailing comma is removed. An
			// empty field becomes the localized "All" text, so later calls see a non-empty value.
			if (this.zdcx_blnames == "")
			{
				this.zdcx_blnames = Application.Current.TryFindResource("str_All").ToString();
			}
			else
			{
				if (this.zdcx_blnames.EndsWith(","))
				{
					this.zdcx_blnames = this.zdcx_blnames.Remove(this.zdcx_blnames.Length - 1);
				}
			}
			if (this.zdcx_pmnames == "")
			{
				this.zdcx_pmnames = Application.Current.TryFindResource("str_All").ToString();
			}
			else
			{
				if (this.zdcx_pmnames.EndsWith(","))
				{
					this.zdcx_pmnames = this.zdcx_pmnames.Remove(this.zdcx_pmnames.Length - 1);
				}
			}
			// Only three type/committype pairs write a description: 0/2, 1/1 and 3/1. Any other
			// pair leaves zdcx_desc with whatever text an earlier query left in it.
			if (req.type == 0 && req.committype == 2)
			{
				this.zdcx_desc = string.Format(Application.Current.TryFindResource("str_UnpaidBill1BillOperationDistrict0Businesstype2").ToString(), this.zdcx_blnames, this.zdcx_zdsource, this.zdcx_businesstype);
			}
			else
			{
				if (req.type == 1 && req.committype == 1)
				{
					this.zdcx_desc = string.Format(Application.Current.TryFindResource("str_Paidonduty2BillPaymentmethod0Operationdistrict1Businesstype3").ToString(), new object[]
					{
						this.zdcx_pmnames,
						this.zdcx_blnames,
						this.zdcx_zdsource,
						this.zdcx_businesstype
					});
				}
				else
				{
					if (req.type == 3 && req.committype == 1)
					{
						this.zdcx_desc = string.Format(Application.Current.TryFindResource("str_0to14BillPaymentMethod2OperationDistrict3BusinessType5").ToString(), new object[]
						{
							req.starttime,
							req.endtime,
							this.zdcx_pmnames,
							this.zdcx_blnames,
							this.zdcx_zdsource,
							this.zdcx_businesstype
						});
					}
				}
			}
			// queryflag 3 shows the dish-sales description cpxs_desc instead of the bill
			// description built above.
			if (this.queryflag == 3)
			{
				this.lbl_desc.Text = this.cpxs_desc;
			}
			else
			{
				this.lbl_desc.Text = this.zdcx_desc;
			}
			// The list is rebuilt on each call. brb gets a fresh object per bill, so each row in
			// list_zdcx is a distinct object.
			this.list_zdcx = new List<billReportBind>();
			double totalConsumeAmount = 0.0;
			double totalConsume = 0.0;
			double totalCollection = 0.0;
			foreach (getBillReports bill in report)
			{
				this.brb = new billReportBind();
				this.brb.paytime = bill.paytime;
				this.brb.billno = bill.billno;
				this.brb.tableno = bill.tableno;
				this.brb.price = bill.price;
				this.brb.totalcollection = bill.totalcollection;
				// Only invoiceflag 1 reads as "Yes"; every other value, including 0 or unexpected
				// codes, shows "No".
				if (bill.invoiceflag == 1)
				{
					this.brb.invoiceflag = Application.Current.TryFindResource("str_Yes").ToString();
				}
				else
				{
					this.brb.invoiceflag = Application.Current.TryFindResource("str_No").ToString();
				}
				this.brb.consumeamount = bill.consumeamount;
				totalConsumeAmount += bill.consumeamount;
				this.brb.consume = bill.consume;
				totalConsume += bill.consume;
				this.brb.excellent = bill.excellent;
				totalCollection += bill.totalcollection;
				// Each payment name is appended with a comma and the last comma is cut off, so two
				// methods give "Cash,Card". A null or empty paymentList leaves payment untouched.
				if (bill.paymentList != null && bill.paymentList.Count > 0)
				{
					foreach (BillReportPayment payment in bill.paymentList)
					{
						this.brb.payment = this.brb.payment + payment.pmname + ",";
					}
					if (this.brb.payment.EndsWith(","))
					{
						this.brb.payment = this.brb.payment.Remove(this.brb.payment.Length - 1);
					}
				}
				this.list_zdcx.Add(this.brb);
			}
			// The totals panel is emptied first so repeated queries do not stack labels. It shows
			// total consumption and total receivables to two decimals, so 1234.5 shows as
			// "1234.50".
			this.sp_hj.Children.Clear();
			this.l1 = new Label();
			this.l1.Content = Application.Current.TryFindResource("str_Totalconsumption").ToString();
			this.l1.FontSize = 18.0;
			this.l1.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
			this.l1.Foreground = this.brush333333;
			this.l2 = new Label();
			this.l2.Content = totalConsumeAmount.ToString("F2");
			this.l2.FontSize = 22.0;
			this.l2.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			this.l2.Foreground = this.brush333333;
			this.l5 = new Label();
			this.l5.Content = Application.Current.TryFindResource("str_Totalreceivables").ToString();
			this.l5.FontSize = 18.0;
			this.l5.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
			this.l5.Foreground = this.brush333333;
			this.l6 = new Label();
			this.l6.Content = totalCollection.ToString("F2");
			this.l6.FontSize = 22.0;
			this.l6.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			this.l6.Foreground = this.brush333333;
			this.sp_hj.Children.Add(this.l1);
			this.sp_hj.Children.Add(this.l2);
			this.sp_hj.Children.Add(this.l5);
			this.sp_hj.Children.Add(this.l6);
			// For committype 1 a red notice is added. It is bound with SetResourceReference, so it
			// follows the resource if it is swapped at run time.
			if (req.committype == 1)
			{
				Label element = new Label
				{
					FontSize = 16.0,
					Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f72e2e")),
					VerticalContentAlignment = VerticalAlignment.Center
				};
				element.SetResourceReference(ContentProperty, "str_lbl_copymsg3");
				this.sp_hj.Children.Add(element);
			}
			this.count_zdcx = this.list_zdcx.Count;
			// Rows per page is the height divided by 60, floored. With ScreenH 1080 the height is
			// 950, and 950 / 60 = 15.83 gives 15 rows.
			double rowsThatFit = this.bd_zdcx.Height / 60.0;
			this.dg_zdcx.Height = this.bd_zdcx.Height;
			this.pagesize_zdcx = Convert.ToInt32(Math.Floor(rowsThatFit));
			int shownPage = (this.count_zdcx == 0) ? 0 : (this.pageindex_zdcx + 1);
			// Ceiling division. With 31 bills and 15 rows, 31 / 15 = 2 with remainder 1, giving 3
			// pages, and the label reads "1/3" on the first page. With no bills it reads "0/0".
			this.pagecount_zdcx = ((this.count_zdcx % this.pagesize_zdcx == 0) ? (this.count_zdcx / this.pagesize_zdcx) : (this.count_zdcx / this.pagesize_zdcx + 1));
			this.lbl_pageShow.Content = string.Format("{0}/{1}", shownPage, this.pagecount_zdcx);
			// pageindex_zdcx is not reset here, so the grid shows the page that was current before
			// the reload. Skip/Take is a deferred query over list_zdcx.
			this.dg_zdcx.DataContext = (from item in this.list_zdcx.Skip(this.pageindex_zdcx * this.pagesize_zdcx)
			                            select item).Take(this.pagesize_zdcx);
		}

		private void txt_billno_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Setting Text raises TextChanged again, so a 60-character paste loses one character
			// per pass until the trimmed text is 50 long. Leading and trailing spaces are dropped
			// only when the limit is exceeded.
			string text = this.txt_billno.Text.Trim();
			if (text.Length > 50)
			{
				this.txt_billno.Text = text.Remove(text.Length - 1);
			}
		}

		private void txt_vipno_TextChanged(object sender, TextChangedEventArgs e)
		{
			string text = this.txt_vipno.Text.Trim();
			if (text.Length > 50)
			{
				this.txt_vipno.Text = text.Remove(text.Length - 1);
			}
		}

		private void GetBusinessIncome(BusinessDailyRequests businessReq)
		{
			string msg = "";
			string code = "";
			BusinessDailyReturnsModel model = null;
			// Runs the business income query off the UI thread behind a report wait dialog. model,
			// isContinue and pageWaiting are captured by both the close handler and the worker.
			IPageWaiting pageWaiting = new PageWaitingService().CreateReportPageWaiting();
			bool isContinue = true;
			// Closing the wait dialog by hand clears isContinue, so the worker does not close it a
			// second time. It also sets the result to an "empty result" error.
			pageWaiting.CloseEvent += delegate(object s, EventArgs e)
			{
				isContinue = false;
				model = new BusinessDailyReturnsModel
				{
					code = "-1",
					msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
				};
			};
			// The worker stores the service result in model. It then closes the dialog through the
			// Dispatcher, because the dialog belongs to the UI thread.
			Task.Factory.StartNew(delegate
			{
				model = this.reportService.GetBusinessIncome(businessReq, false);
				base.Dispatcher.Invoke(new Action(delegate
				{
					if (isContinue && pageWaiting != null)
					{
						pageWaiting._Close();
					}
				}));
			});
			// The result is read right after _Show returns. Dispatcher.Invoke called on the UI
			// thread runs its delegate at once, so it sees whatever model holds at that moment.
			pageWaiting._Show();
			base.Dispatcher.Invoke(new Action(delegate
			{
				if (model != null)
				{
					msg = model.msg;
					code = model.code;
				}
				// A null model leaves code empty, so it goes to the error branch with an empty
				// message.
				if (code == "0")
				{
					#region 营业日报
					// A null list keeps the previous this.lists, and LoadBusinessIncome still runs
					// with those rows.
					if (model.list != null)
					{
						this.lists = model.list;
					}
					this.LoadBusinessIncome(this.lists, businessReq);
					#endregion
				}
				else
				{
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Error)
					{
						Owner = this
					};
					msgBox.ShowDialog();
					msgBox.ShowInTaskbar = false;
				}
			}));
		}

		private void LoadBusinessIncome(List<BusinessDailyReturns> listBusiness, BusinessDailyRequests req)
		{
			#region 营业日报
			// Business daily report view. It shows the print icon right-aligned, hides the
			// statistics label and clears the totals panel, which this report does not use.
			bd_yyrb.Height = ScreenH - 130;
			gd_desc.Visibility = Visibility.Hidden;
			gd_reportData.Visibility = Visibility.Visible;
			bd_yyrb.Visibility = Visibility.Visible;
			img_print.Visibility = Visibility.Visible;
			lbl_tjmx.Visibility = Visibility.Collapsed;
			lbl_tjmx.Width = 0.0;
			lbl_tjmx.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
			img_print.HorizontalAlignment = HorizontalAlignment.Right;
			sp_hj.Children.Clear();
			// Same name handling as the bill query: one trailing comma removed, or "All" when
			// empty. This applies to districts, meal periods and class types.
			if (this.yyrb_blnames != "")
			{
				if (this.yyrb_blnames.EndsWith(","))
				{
					this.yyrb_blnames = this.yyrb_blnames.Remove(this.yyrb_blnames.Length - 1);
				}
			}
			else
			{
				this.yyrb_blnames = Application.Current.TryFindResource("str_All").ToString();
			}
			if (this.yyrb_ptnames != "")
			{
				if (this.yyrb_ptnames.EndsWith(","))
				{
					this.yyrb_ptnames = this.yyrb_ptnames.Remove(this.yyrb_ptnames.Length - 1);
				}
			}
			else
			{
				this.yyrb_ptnames = Application.Current.TryFindResource("str_All").ToString();
			}
			if (this.yyrb_ctnames != "")
			{
				if (this.yyrb_ctnames.EndsWith(","))
				{
					this.yyrb_ctnames = this.yyrb_ctnames.Remove(this.yyrb_ctnames.Length - 1);
				}
			}
			else
			{
				this.yyrb_ctnames = Application.Current.TryFindResource("str_All").ToString();
			}
			// searchType 0 describes the current day and 1 a begin/end range; any other value
			// leaves lbl_desc as it was. Public.shiftflag 1 or more adds the class type names to
			// the text.
			if (req.searchType == 0)
			{
				if (Public.shiftflag >= 1)
				{
					this.lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_CurrentDayOperationDistrict0Meal1_ClassType").ToString(), this.yyrb_blnames, this.yyrb_ptnames, this.yyrb_ctnames);
				}
				else
				{
					this.lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_CurrentDayOperationDistrict0Meal1").ToString(), this.yyrb_blnames, this.yyrb_ptnames);
				}
			}
			else
			{
				if (req.searchType == 1)
				{
					if (Public.shiftflag >= 1)
					{
						this.lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1OperationDistrict2Meal3_ClassType").ToString(), new object[]
						{
							req.beginTime,
							req.endTime,
							this.yyrb_blnames,
							this.yyrb_ptnames,
							this.yyrb_ctnames
						});
					}
					else
					{
						this.lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1OperationDistrict2Meal3").ToString(), new object[]
						{
							req.beginTime,
							req.endTime,
							this.yyrb_blnames,
							this.yyrb_ptnames
						});
					}
				}
			}
			// listBusiness needs at least one entry whose list4 has at least one item. A negative
			// tablesCount in that first indicator stops here, after the description only, so the
			// grid and page label keep their earlier contents.
			if (listBusiness[0].list4[0].tablesCount < 0)
			{
				return;
			}
			this.bind = new List<yyrbBind>();
			this.list1 = new List<BusinessIncomeBean1>();
			this.list1 = listBusiness[0].list1;
			this.list1b = new List<BusinessIncomeBean1>();
			this.list2b = new List<BusinessIncomeBean1>();
			this.list3b = new List<BusinessIncomeBean1>();
			if (this.list1 != null && this.list1.Count > 0)
			{
				double incomeAmount = 0.0;
				double incomePercent = 0.0;
				double incomePriceDiff = 0.0;
				for (int i = 0; i < this.list1.Count; i++)
				{
					if (this.list1[i].amount != "0.00")
					{
						this.list1b.Add(this.list1[i]);
					}
				}
				for (int j = 0; j < this.list1b.Count; j++)
				{
					incomeAmount += Convert.ToDouble(this.list1b[j].amount);
					incomePercent += this.list1b[j].percent;
					incomePriceDiff += Convert.ToDouble(this.list1b[j].pricediff);
				}
				// The totals are rounded to two decimals through string formatting before they are
				// used.
				incomePercent = Convert.ToDouble(incomePercent.ToString("f2"));
				incomePriceDiff = Convert.ToDouble(incomePriceDiff.ToString("f2"));
				// The rounding gap is pushed into the last row so the shown shares add to 100.
				// With shares 33.33, 33.33 and 33.33, the sum is 99.99, the gap is 0.01 and the
				// last row becomes 33.34. The single-row case is left as is.
				if (this.list1b.Count > 1)
				{
					double missingIncomePercent = 100.0 - incomePercent;
					double lastIncomePercent = this.list1b[this.list1b.Count - 1].percent;
					double correctedIncomePercent = missingIncomePercent + lastIncomePercent;
					this.list1b[this.list1b.Count - 1].percent = Convert.ToDouble(correctedIncomePercent.ToString("f2"));
				}
				// A summary row is added only when the summed share is positive. Its percent is
				// fixed at 100, while its amount is the unformatted sum.
				if (incomePercent > 0.0)
				{
					this.list1b.Add(new BusinessIncomeBean1
					{
						project = Application.Current.TryFindResource("str_Incomesummary").ToString(),
						amount = incomeAmount.ToString(),
						percent = 100.0,
						pricediff = incomePriceDiff.ToString("f2")
					});
				}
			}
			// Discount rows are kept only when their frequency is not zero. They get the same
			// last-row share correction and summary row as income, but no price difference.
			List<BusinessIncomeBean1> discountList = listBusiness[0].list2;
			if (discountList != null && discountList.Count > 0)
			{
				double discountAmount = 0.0;
				double discountPercent = 0.0;
				for (int k = 0; k < discountList.Count; k++)
				{
					if (discountList[k].frequency != 0)
					{
						this.list2b.Add(discountList[k]);
					}
				}
				for (int l = 0; l < this.list2b.Count; l++)
				{
					discountAmount += Convert.ToDouble(this.list2b[l].amount);
					discountPercent += this.list2b[l].percent;
				}
				discountPercent = Convert.ToDouble(discountPercent.ToString("f2"));
				if (this.list2b.Count > 1)
				{
					double missingDiscountPercent = 100.0 - discountPercent;
					double lastDiscountPercent = this.list2b[this.list2b.Count - 1].percent;
					double correctedDiscountPercent = missingDiscountPercent + lastDiscountPercent;
					this.list2b[this.list2b.Count - 1].percent = Convert.ToDouble(correctedDiscountPercent.ToString("f2"));
				}
				if (discountPercent > 0.0)
				{
					this.list2b.Add(new BusinessIncomeBean1
					{
						project = Application.Current.TryFindResource("str_Discountsummary").ToString(),
						amount = discountAmount.ToString(),
						percent = 100.0
					});
				}
			}
			// Received rows follow the same pattern as discounts.
			List<BusinessIncomeBean1> receivedList = listBusiness[0].list3;
			if (receivedList != null && receivedList.Count > 0)
			{
				double receivedAmount = 0.0;
				double receivedPercent = 0.0;
				for (int m = 0; m < receivedList.Count; m++)
				{
					if (receivedList[m].frequency != 0)
					{
						this.list3b.Add(receivedList[m]);
					}
				}
				for (int n = 0; n < this.list3b.Count; n++)
				{
					receivedAmount += Convert.ToDouble(this.list3b[n].amount);
					receivedPercent += this.list3b[n].percent;
				}
				receivedPercent = Convert.ToDouble(receivedPercent.ToString("f2"));
				if (this.list3b.Count > 1)
				{
					double missingReceivedPercent = 100.0 - receivedPercent;
					double lastReceivedPercent = this.list3b[this.list3b.Count - 1].percent;
					double correctedReceivedPercent = missingReceivedPercent + lastReceivedPercent;
					// This one rounds the corrected share to three decimals, unlike the
					// two-decimal rounding for income and discounts.
					this.list3b[this.list3b.Count - 1].percent = Convert.ToDouble(correctedReceivedPercent.ToString("f3"));
				}
				if (receivedPercent > 0.0)
				{
					this.list3b.Add(new BusinessIncomeBean1
					{
						project = Application.Current.TryFindResource("str_Receivedsummary").ToString(),
						amount = receivedAmount.ToString(),
						percent = 100.0
					});
				}
			}
			// Rows go into the grid in a fixed order: income, discounts, received, list5, list6,
			// then store indicators. Only income rows fill the fifth column, with the price
			// difference, and income rows leave the count column empty.
			if (this.list1b != null && this.list1b.Count > 0)
			{
				foreach (BusinessIncomeBean1 income in this.list1b)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = income.project,
						value2 = "",
						value3 = income.amount,
						value4 = income.percent + "%",
						value5 = income.pricediff
					});
				}
			}
			if (this.list2b != null && this.list2b.Count > 0)
			{
				foreach (BusinessIncomeBean1 discount in this.list2b)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = discount.project,
						value2 = discount.frequency.ToString(),
						value3 = discount.amount,
						value4 = discount.percent + "%",
						value5 = ""
					});
				}
			}
			if (this.list3b != null && this.list3b.Count > 0)
			{
				foreach (BusinessIncomeBean1 received in this.list3b)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = received.project,
						value2 = received.frequency.ToString(),
						value3 = received.amount,
						value4 = received.percent + "%",
						value5 = ""
					});
				}
			}
			// list5 and list6 rows are copied as they are, with no filtering or share correction.
			if (listBusiness[0].list5 != null && listBusiness[0].list5.Count > 0)
			{
				foreach (BusinessIncomeBean1 row in listBusiness[0].list5)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = row.project,
						value2 = row.frequency.ToString(),
						value3 = row.amount,
						value4 = row.percent + "%",
						value5 = ""
					});
				}
			}
			if (listBusiness[0].list6 != null && listBusiness[0].list6.Count > 0)
			{
				foreach (BusinessIncomeBean1 row in listBusiness[0].list6)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = row.project,
						value2 = row.frequency.ToString(),
						value3 = row.amount,
						value4 = row.percent + "%",
						value5 = ""
					});
				}
			}
			// Each indicator entry becomes three grid rows: table figures, guest figures, and a
			// row with payliness, the returned-dish amount and the bill count.
			List<BusinessIncomeBean2> storeIndicators = listBusiness[0].list4;
			if (storeIndicators != null && storeIndicators.Count > 0)
			{
				foreach (BusinessIncomeBean2 indicators in storeIndicators)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = string.Format(Application.Current.TryFindResource("str_Opentablenumber0table").ToString(), indicators.tablesCount),
						value2 = string.Format(Application.Current.TryFindResource("str_Openingrate0%").ToString(), indicators.tablesPercent),
						value3 = string.Format(Application.Current.TryFindResource("str_Pertableconsumptionis0yuan").ToString(), indicators.tablesAverage),
						value4 = string.Format(Application.Current.TryFindResource("str_Pertablereceivedamount0yuan").ToString(), indicators.tablesReal),
						value5 = ""
					});
					this.bind.Add(new yyrbBind
					{
						value1 = string.Format(Application.Current.TryFindResource("str_Numberofguests0").ToString(), indicators.membersCount),
						value2 = string.Format(Application.Current.TryFindResource("str_Occupancyrate0%").ToString(), indicators.membersPercent),
						value3 = string.Format(Application.Current.TryFindResource("str_Percapitaconsumption0yuan").ToString(), indicators.membersAverage),
						value4 = string.Format(Application.Current.TryFindResource("str_Percapitareceivedamount0yuan").ToString(), indicators.membersReal),
						value5 = ""
					});
					this.bind.Add(new yyrbBind
					{
						value1 = Application.Current.TryFindResource("m_202108260930").ToString() + indicators.payliness,
						value2 = Application.Current.TryFindResource("str_Amountofwithdrawdishes1").ToString() + ((string.IsNullOrEmpty(indicators.backDishesAmount)) ? "0.00" : indicators.backDishesAmount) + Application.Current.FindResource("str_Yuan").ToString(),
						value3 = Application.Current.TryFindResource("m_202202211028").ToString() + indicators.billsCount,
						value4 = "",
						value5 = ""
					});
				}
			}
			// Any row whose first column contains the localized "Summary" text, ignoring case, has
			// its count column blanked. This covers the three summary rows and any project name
			// that contains that text.
			for (int rowIndex = 0; rowIndex < this.bind.Count; rowIndex++)
			{
				if (this.bind[rowIndex].value1.ToLower().Contains(Application.Current.TryFindResource("str_Summary").ToString().ToLower()))
				{
					this.bind[rowIndex].value2 = "";
				}
			}
			// After this, list_yyrb and bind are the same list object, so later page changes read
			// these rows.
			this.list_yyrb = new List<yyrbBind>();
			this.list_yyrb = this.bind;
			this.pageindex_yyrb = 0;
			this.count_yyrb = this.bind.Count;
			// The paging maths is the same as for the bill query: the height divided by 60,
			// floored, and a ceiling page count. The page index is reset to 0, so the first page
			// is bound with Take alone.
			double rowsThatFit = this.bd_yyrb.Height / 60.0;
			this.pagesize_yyrb = Convert.ToInt32(Math.Floor(rowsThatFit));
			int shownPage = (this.count_yyrb == 0) ? 0 : (this.pageindex_yyrb + 1);
			this.pagecount_yyrb = ((this.count_yyrb % this.pagesize_yyrb == 0) ? (this.count_yyrb / this.pagesize_yyrb) : (this.count_yyrb / this.pagesize_yyrb + 1));
			this.lbl_pageShow.Content = string.Format("{0}/{1}", shownPage, this.pagecount_yyrb);
			this.dg_yyrb.DataContext = this.bind.Take(this.pagesize_yyrb);
			#endregion
		}

		private void GetSaleReport(reportsRequests req)
		{
			// Runs the sales report query with the same worker and wait-dialog sequence as
			// GetBusinessIncome.
			ApiModel<getReports> model = null;
			IPageWaiting pageWaiting = new PageWaitingService().CreateReportPageWaiting();
			bool isContinue = true;
			pageWaiting.CloseEvent += delegate(object s, EventArgs e)
			{
				isContinue = false;
				model = new ApiModel<getReports>
				{
					code = "-1",
					msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
				};
			};
			Task.Factory.StartNew(delegate
			{
				model = this.reportService.GetSaleReport(req, false);
				base.Dispatcher.Invoke(new Action(delegate
				{
					if (isContinue && pageWaiting != null)
					{
						pageWaiting._Close();
					}
				}));
			});
			pageWaiting._Show();
			// code is null when model is null, so a missing result goes to the error box with a
			// null message.
			base.Dispatcher.Invoke(new Action(delegate
			{
				string msg = (model != null) ? model.msg : null;
				string code = (model != null) ? model.code : null;
				if (model != null && code == "0")
				{
					List<getReports> reportRows = model.list;
					if (reportRows.Count > 0)
					{
						// committype 1 shows the sales report. Every other committype goes to
						// LoadBackAndGive, which receives the committype value.
						if (req.committype == 1)
						{
							this.LoadSaleReport(reportRows, req);
						}
						else
						{
							this.LoadBackAndGive(reportRows, req.committype);
						}
					}
					else
					{
						// An empty result does not open an error box; a short toast appears over
						// gd_desc.
						Toast.makeText(this.gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
					}
				}
				else
				{
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Error)
					{
						Owner = this,
						ShowInTaskbar = false
					};
					msgBox.ShowDialog();
				}
			}));
		}
	}
}
