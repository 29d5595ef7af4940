/*
 * Passes report queries and print requests through to ReportApi, one method per API call. Each
 * method forwards its request model, if any, and the isBlock flag, which defaults to true,
 * unchanged, and returns the API result. Any exception is caught and turned into null, so callers
 * see null rather than an exception.
 */
using Pelvavia.Catering.Api.Report;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.Report
{
	public class ReportService
	{
		/// <summary>
		/// Created with the service and shared by every method; the service holds no other state.
		/// </summary>
		private ReportApi reportApi = new ReportApi();

		public ApiModel PrintBackOrFreeDishesReport(reportsDetailsRequests requestModel, bool isBlock = true)
		{
			// A null result here can mean either that the API returned null or that it threw.
			try
			{
				return reportApi.PrintBackOrFreeDishesReport(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public ApiModel<getReports> GetSaleReport(reportsRequests requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.GetSaleReport(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public ApiModel DishesReportPrint(reportPrintRequests requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.DishesReportPrint(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public ApiModel<getBillReports> GetBillReport(billReportsRequests requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.GetBillReport(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public ApiModel<getBillReportDetails> GetBillInfoReport(billReportsDetailsRequests requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.GetBillInfoReport(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public DepartmentReturnsModel CostDepartment(bool isBlock = true)
		{
			// Takes no request model, so only isBlock is forwarded.
			try
			{
				return reportApi.CostDepartment(isBlock);
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// 会员卡升级日报打印
		/// </summary>
		public ApiModel GetPrintReportMemberShipLevelChg(reportMemberShipLevelChgRequest requestModel, bool isBlock = true)
		{
			try
			{
				// The method name differs from the API call it wraps,
				// PrintReportMemberShipLevelChg, but the arguments are forwarded as they are.
				return reportApi.PrintReportMemberShipLevelChg(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// 会员城市支付日报打印
		/// </summary>
		public ApiModel GetPrintReportMemberCityPayment(reportMemberCityPaymentRequest requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.PrintReportMemberCityPayment(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public ApiModel GetBusinessIncomePrint(BusinessDailyRequests requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.BusinessIncomePrint(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public getReportsDetailsModel GetBackInfoReport(reportsDetailsRequests requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.BackInfoReport(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public BusinessDailyReturnsModel GetBusinessIncome(BusinessDailyRequests requestModel, bool isBlock = true)
		{
			// Returns the same model type as OmpReportService.GetYyrbReport and takes the same
			// request type, but the data comes from ReportApi with isBlock passed through.
			try
			{
				return reportApi.BusinessIncome(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public ApiModel GetPrintBillReport(billReportsRequests requestModel, bool isBlock = true)
		{
			try
			{
				// Takes the same billReportsRequests as GetBillReport and
				// OmpReportService.GetZdcxReport, but asks the API to print instead of returning
				// rows.
				return reportApi.PrintBillReport(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}

		public DishesForReportModel GetDishesForPosReport(bool isBlock = true)
		{
			try
			{
				// Like CostDepartment, this call takes no request model.
				return reportApi.DishesForPosReport(isBlock);
			}
			catch
			{
			}
			return null;
		}

		public ApiModel<DishesTimeIntervalSaleModel> GetDishesTimeIntervalSale(DishesTimeIntervalSaleRequestModel request, bool isBlock = true)
		{
			try
			{
				return reportApi.GetDishesTimeIntervalSale(request, isBlock);
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// 打印报表
		/// </summary>
		public ApiModel Print(Omp_Print_Report_RequestModel requestModel, bool isBlock = true)
		{
			try
			{
				return reportApi.Print(requestModel, isBlock);
			}
			catch
			{
			}
			return null;
		}
	}
}
