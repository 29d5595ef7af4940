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
			// Bills with committype 2 have no payment yet, so the pay time, payment, invoice and
			// print controls are hidden.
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
			bd_zdcx.Height = ScreenH - 130;
			gd_desc.Visibility = Visibility.Hidden;
			gd_reportData.Visibility = Visibility.Visible;
			bd_zdcx.Visibility = Visibility.Visible;
			bd_cpxs.Visibility = Visibility.Hidden;
			lbl_tjmx.Visibility = Visibility.Hidden;
			lbl_tjmx.Width = 0.0;
			lbl_tjmx.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
			// An empty selection is shown as "All". Otherwise the names were built with a trailing
			// comma, and that comma is cut off here.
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
			// Payment method names follow the same rule: empty means "All", and a trailing comma
			// is cut off.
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
			// Only these three type and committype pairs set a new description. Any other pair
			// keeps the previous zdcx_desc.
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
			// queryflag 3 shows the dish sales description instead of the bill query one.
			if (this.queryflag == 3)
			{
				this.lbl_desc.Text = this.cpxs_desc;
			}
			else
			{
				this.lbl_desc.Text = this.zdcx_desc;
			}
			this.list_zdcx = new List<billReportBind>();
			double num = 0.0;
			double num2 = 0.0;
			double num3 = 0.0;
			// The totals cover all rows, not only the shown page.
			foreach (getBillReports current in report)
			{
				this.brb = new billReportBind();
				this.brb.paytime = current.paytime;
				this.brb.billno = current.billno;
				this.brb.tableno = current.tableno;
				this.brb.price = current.price;
				this.brb.totalcollection = current.totalcollection;
				if (current.invoiceflag == 1)
				{
					this.brb.invoiceflag = Application.Current.TryFindResource("str_Yes").ToString();
				}
				else
				{
					this.brb.invoiceflag = Application.Current.TryFindResource("str_No").ToString();
				}
				this.brb.consumeamount = current.consumeamount;
				num += current.consumeamount;
				this.brb.consume = current.consume;
				num2 += current.consume;
				this.brb.excellent = current.excellent;
				num3 += current.totalcollection;
				// The payment names are joined with commas, and the last comma is removed. Bills
				// without payments keep payment unset.
				if (current.paymentList != null && current.paymentList.Count > 0)
				{
					foreach (BillReportPayment current2 in current.paymentList)
					{
						var tmp = this.brb;
						tmp.payment = tmp.payment + current2.pmname + ",";
					}
					if (this.brb.payment.EndsWith(","))
					{
						this.brb.payment = this.brb.payment.Remove(this.brb.payment.Length - 1);
					}
				}
				this.list_zdcx.Add(this.brb);
			}
			this.sp_hj.Children.Clear();
			this.l1 = new Label();
			this.l1.Content = Application.Current.TryFindResource("str_Totalconsumption").ToString();
			this.l1.FontSize = 18.0;
			this.l1.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
			this.l1.Foreground = this.brush333333;
			this.l2 = new Label();
			this.l2.Content = num.ToString("F2");
			this.l2.FontSize = 22.0;
			this.l2.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			this.l2.Foreground = this.brush333333;
			this.l5 = new Label();
			this.l5.Content = Application.Current.TryFindResource("str_Totalreceivables").ToString();
			this.l5.FontSize = 18.0;
			this.l5.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
			this.l5.Foreground = this.brush333333;
			this.l6 = new Label();
			this.l6.Content = num3.ToString("F2");
			this.l6.FontSize = 22.0;
			this.l6.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			this.l6.Foreground = this.brush333333;
			this.sp_hj.Children.Add(this.l1);
			this.sp_hj.Children.Add(this.l2);
			this.sp_hj.Children.Add(this.l5);
			this.sp_hj.Children.Add(this.l6);
			// The extra red notice is added only for committype 1 listings.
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
			// Each grid row takes 60 units of the border height, and the page size is the number
			// of whole rows that fit.
			double num4 = this.bd_zdcx.Height / 60.0;
			this.dg_zdcx.Height = this.bd_zdcx.Height;
			this.pagesize_zdcx = Convert.ToInt32(Math.Floor(num4));
			// The page counter shows "0/0" when there are no rows. Otherwise it shows the 1-based
			// current page.
			int num5 = (this.count_zdcx == 0) ? 0 : (this.pageindex_zdcx + 1);
			// Page count is the ceiling of rows over page size. For example, a height of 730 gives
			// 730 / 60 = 12.17, so the page size is 12, and 25 rows give 25 / 12 = 2 with
			// remainder 1, so 3 pages. The page size must be at least 1, which means the border
			// must be at least 60 high.
			this.pagecount_zdcx = ((this.count_zdcx % this.pagesize_zdcx == 0) ? (this.count_zdcx / this.pagesize_zdcx) : (this.count_zdcx / this.pagesize_zdcx + 1));
			this.lbl_pageShow.Content = string.Format("{0}/{1}", num5, this.pagecount_zdcx);
			// The current page index is kept rather than reset, so re-loading the bill list stays
			// on the same page. The index must stay below the page count, or the grid comes up
			// empty.
			this.dg_zdcx.DataContext = (from item in this.list_zdcx.Skip(this.pageindex_zdcx * this.pagesize_zdcx)
			                            select item).Take(this.pagesize_zdcx);
		}

		private void txt_billno_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Input is capped at 50 characters by dropping the last character of the trimmed text.
			// Pasting more than 51 characters leaves the box longer than 50 until the next change.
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
			BusinessDailyReturnsModel model2 = null;
			IPageWaiting pageWaiting = new PageWaitingService().CreateReportPageWaiting();
			bool flags = true;
			// Closing the wait dialog by hand clears flags, so the worker does not close it a
			// second time. It also sets the result to an "empty result" error.
			pageWaiting.CloseEvent += delegate(object s, EventArgs e)
			{
				flags = false;
				model2 = new BusinessDailyReturnsModel
				{
					code = "-1",
					msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
				};
			};
			Task.Factory.StartNew(delegate
			{
				model2 = this.reportService.GetBusinessIncome(businessReq, false);
				base.Dispatcher.Invoke(new Action(delegate
				{
					if (flags && pageWaiting != null)
					{
						pageWaiting._Close();
					}
				}));
			});
			// The result is read only after _Show returns, through the Dispatcher.Invoke below.
			// The worker's own Invoke only closes the dialog.
			pageWaiting._Show();
			base.Dispatcher.Invoke(new Action(delegate
			{
				if (model2 != null)
				{
					msg = model2.msg;
					code = model2.code;
				}
				// Any code other than "0" shows the service message as an error. This includes a
				// missing model, where the message is empty.
				if (code == "0")
				{
					#region 营业日报
					// When the list is null, the earlier this.lists is reused. LoadBusinessIncome
					// then indexes it at [0].
					if (model2.list != null)
					{
						this.lists = model2.list;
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
			// Each filter name list follows the same rule: empty shows "All", and otherwise the
			// trailing comma is removed.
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
			if (req.searchType == 0)
			{
				// When shiftflag is 1 or more, the shift-type names are added to the description.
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
			// A negative table count stops the report after the description is set, so the grid
			// and the page counter keep their earlier contents. Both listBusiness and its list4
			// must have at least one element here.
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
				double num = 0.0;
				double num2 = 0.0;
				double num3 = 0.0;
				for (int i = 0; i < this.list1.Count; i++)
				{
					// The comparison is on the formatted string, so only amounts that are exactly
					// "0.00" are dropped.
					if (this.list1[i].amount != "0.00")
					{
						this.list1b.Add(this.list1[i]);
					}
				}
				for (int j = 0; j < this.list1b.Count; j++)
				{
					num += Convert.ToDouble(this.list1b[j].amount);
					num2 += this.list1b[j].percent;
					num3 += Convert.ToDouble(this.list1b[j].pricediff);
				}
				// The sums are rounded to two decimals before the remainder is worked out, so the
				// correction is a whole hundredth.
				num2 = Convert.ToDouble(num2.ToString("f2"));
				num3 = Convert.ToDouble(num3.ToString("f2"));
				if (this.list1b.Count > 1)
				{
					// Rounded percentages may not add up to exactly 100, so the remainder is put
					// on the last row. For example, rows of 33.33, 33.33 and 33.33 add up to
					// 99.99, so the last row becomes 33.34. With only one row, its percentage is
					// left as it is.
					double num4 = 100.0 - num2;
					double num5 = this.list1b[this.list1b.Count - 1].percent;
					double value = num4 + num5;
					this.list1b[this.list1b.Count - 1].percent = Convert.ToDouble(value.ToString("f2"));
				}
				// The summary row is added only when the percentages add up to more than zero, so
				// an income list made only of zero rows gets no total.
				if (num2 > 0.0)
				{
					this.list1b.Add(new BusinessIncomeBean1
					{
						project = Application.Current.TryFindResource("str_Incomesummary").ToString(),
						amount = num.ToString(),
						percent = 100.0,
						pricediff = num3.ToString("f2")
					});
				}
			}
			List<BusinessIncomeBean1> list = listBusiness[0].list2;
			if (list != null && list.Count > 0)
			{
				double num6 = 0.0;
				double num7 = 0.0;
				for (int k = 0; k < list.Count; k++)
				{
					// Discount and receipt rows are kept only if they were used at least once.
					if (list[k].frequency != 0)
					{
						this.list2b.Add(list[k]);
					}
				}
				for (int l = 0; l < this.list2b.Count; l++)
				{
					num6 += Convert.ToDouble(this.list2b[l].amount);
					num7 += this.list2b[l].percent;
				}
				num7 = Convert.ToDouble(num7.ToString("f2"));
				if (this.list2b.Count > 1)
				{
					// The remainder is put on the last row, as for income, so the discount
					// percentages add up to 100.
					double num8 = 100.0 - num7;
					double num9 = this.list2b[this.list2b.Count - 1].percent;
					double value2 = num8 + num9;
					this.list2b[this.list2b.Count - 1].percent = Convert.ToDouble(value2.ToString("f2"));
				}
				if (num7 > 0.0)
				{
					this.list2b.Add(new BusinessIncomeBean1
					{
						project = Application.Current.TryFindResource("str_Discountsummary").ToString(),
						amount = num6.ToString(),
						percent = 100.0
					});
				}
			}
			List<BusinessIncomeBean1> list2 = listBusiness[0].list3;
			if (list2 != null && list2.Count > 0)
			{
				double num10 = 0.0;
				double num11 = 0.0;
				for (int m = 0; m < list2.Count; m++)
				{
					if (list2[m].frequency != 0)
					{
						this.list3b.Add(list2[m]);
					}
				}
				for (int n = 0; n < this.list3b.Count; n++)
				{
					num10 += Convert.ToDouble(this.list3b[n].amount);
					num11 += this.list3b[n].percent;
				}
				num11 = Convert.ToDouble(num11.ToString("f2"));
				if (this.list3b.Count > 1)
				{
					// The remainder is put on the last row so the receipt percentages add up to
					// 100. This row is rounded to three decimals, while the others use two.
					double num12 = 100.0 - num11;
					double num13 = this.list3b[this.list3b.Count - 1].percent;
					double value3 = num12 + num13;
					this.list3b[this.list3b.Count - 1].percent = Convert.ToDouble(value3.ToString("f3"));
				}
				if (num11 > 0.0)
				{
					this.list3b.Add(new BusinessIncomeBean1
					{
						project = Application.Current.TryFindResource("str_Receivedsummary").ToString(),
						amount = num10.ToString(),
						percent = 100.0
					});
				}
			}
			if (this.list1b != null && this.list1b.Count > 0)
			{
				foreach (BusinessIncomeBean1 current in this.list1b)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = current.project,
						value2 = "",
						value3 = current.amount,
						value4 = current.percent + "%",
						value5 = current.pricediff
					});
				}
			}
			if (this.list2b != null && this.list2b.Count > 0)
			{
				foreach (BusinessIncomeBean1 current2 in this.list2b)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = current2.project,
						value2 = current2.frequency.ToString(),
						value3 = current2.amount,
						value4 = current2.percent + "%",
						value5 = ""
					});
				}
			}
			if (this.list3b != null && this.list3b.Count > 0)
			{
				foreach (BusinessIncomeBean1 current3 in this.list3b)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = current3.project,
						value2 = current3.frequency.ToString(),
						value3 = current3.amount,
						value4 = current3.percent + "%",
						value5 = ""
					});
				}
			}
			if (listBusiness[0].list5 != null && listBusiness[0].list5.Count > 0)
			{
				foreach (BusinessIncomeBean1 current4 in listBusiness[0].list5)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = current4.project,
						value2 = current4.frequency.ToString(),
						value3 = current4.amount,
						value4 = current4.percent + "%",
						value5 = ""
					});
				}
			}
			if (listBusiness[0].list6 != null && listBusiness[0].list6.Count > 0)
			{
				foreach (BusinessIncomeBean1 current5 in listBusiness[0].list6)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = current5.project,
						value2 = current5.frequency.ToString(),
						value3 = current5.amount,
						value4 = current5.percent + "%",
						value5 = ""
					});
				}
			}
			List<BusinessIncomeBean2> list3 = listBusiness[0].list4;
			if (list3 != null && list3.Count > 0)
			{
				foreach (BusinessIncomeBean2 current6 in list3)
				{
					this.bind.Add(new yyrbBind
					{
						value1 = string.Format(Application.Current.TryFindResource("str_Opentablenumber0table").ToString(), current6.tablesCount),
						value2 = string.Format(Application.Current.TryFindResource("str_Openingrate0%").ToString(), current6.tablesPercent),
						value3 = string.Format(Application.Current.TryFindResource("str_Pertableconsumptionis0yuan").ToString(), current6.tablesAverage),
						value4 = string.Format(Application.Current.TryFindResource("str_Pertablereceivedamount0yuan").ToString(), current6.tablesReal),
						value5 = ""
					});
					this.bind.Add(new yyrbBind
					{
						value1 = string.Format(Application.Current.TryFindResource("str_Numberofguests0").ToString(), current6.membersCount),
						value2 = string.Format(Application.Current.TryFindResource("str_Occupancyrate0%").ToString(), current6.membersPercent),
						value3 = string.Format(Application.Current.TryFindResource("str_Percapitaconsumption0yuan").ToString(), current6.membersAverage),
						value4 = string.Format(Application.Current.TryFindResource("str_Percapitareceivedamount0yuan").ToString(), current6.membersReal),
						value5 = ""
					});
					this.bind.Add(new yyrbBind
					{
						value1 = Application.Current.TryFindResource("m_202108260930").ToString() + current6.payliness,
						value2 = Application.Current.TryFindResource("str_Amountofwithdrawdishes1").ToString() + ((string.IsNullOrEmpty(current6.backDishesAmount)) ? "0.00" : current6.backDishesAmount) + Application.Current.FindResource("str_Yuan").ToString(),
						value3 = Application.Current.TryFindResource("m_202202211028").ToString() + current6.billsCount,
						value4 = "",
						value5 = ""
					});
				}
			}
			// The count column is blanked for any row whose label contains the localized "Summary"
			// text, with case ignored. Summary rows have no meaningful count.
			for (int num14 = 0; num14 < this.bind.Count; num14++)
			{
				if (this.bind[num14].value1.ToLower().Contains(Application.Current.TryFindResource("str_Summary").ToString().ToLower()))
				{
					this.bind[num14].value2 = "";
				}
			}
			this.list_yyrb = new List<yyrbBind>();
			this.list_yyrb = this.bind;
			// The daily report always opens on its first page, because the bound data is the first
			// page taken directly.
			this.pageindex_yyrb = 0;
			this.count_yyrb = this.bind.Count;
			double num15 = this.bd_yyrb.Height / 60.0;
			this.pagesize_yyrb = Convert.ToInt32(Math.Floor(num15));
			int num16 = (this.count_yyrb == 0) ? 0 : (this.pageindex_yyrb + 1);
			this.pagecount_yyrb = ((this.count_yyrb % this.pagesize_yyrb == 0) ? (this.count_yyrb / this.pagesize_yyrb) : (this.count_yyrb / this.pagesize_yyrb + 1));
			this.lbl_pageShow.Content = string.Format("{0}/{1}", num16, this.pagecount_yyrb);
			this.dg_yyrb.DataContext = this.bind.Take(this.pagesize_yyrb);
			#endregion
		}

		private void GetSaleReport(reportsRequests req)
		{
			ApiModel<getReports> model = null;
			IPageWaiting pageWaiting = new PageWaitingService().CreateReportPageWaiting();
			bool flags = true;
			// Closing the dialog by hand sets an error result, which ends in the error box below.
			pageWaiting.CloseEvent += delegate(object s, EventArgs e)
			{
				flags = false;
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
					if (flags && pageWaiting != null)
					{
						pageWaiting._Close();
					}
				}));
			});
			pageWaiting._Show();
			base.Dispatcher.Invoke(new Action(delegate
			{
				string msg2 = (model != null) ? model.msg : null;
				string code = (model != null) ? model.code : null;
				// The list is not checked for null before Count, so a success reply must carry a
				// list.
				if (model != null && code == "0")
				{
					List<getReports> list = model.list;
					if (list.Count > 0)
					{
						// committype 1 shows the sales report. Every other value shows the
						// returned-and-given dish view.
						if (req.committype == 1)
						{
							this.LoadSaleReport(list, req);
						}
						else
						{
							this.LoadBackAndGive(list, req.committype);
						}
					}
					else
					{
						Toast.makeText(this.gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
					}
				}
				else
				{
					MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg2, MsgBoxButton.OK, MsgBoxImage.Error)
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
