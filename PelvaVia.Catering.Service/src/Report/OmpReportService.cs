/*
 * Builds filtered report requests for the OMP report service and fetches the resulting JSON. Each
 * public method turns its request model into filter fragments such as "in (1,2)", or an empty
 * string when there is no filter, and serializes them as queryParams. It then asks
 * ompReportApi.GetOssUuid for a result identifier. When that call returns code "0", the method
 * builds the path schema/date/json/uuid.json and hands it to the matching ompReportApi fetch
 * method; any other outcome, including a thrown exception, yields null. GetZdmxOssData stops after
 * the identifier step and returns the path itself.
 */
using Newtonsoft.Json;
using Pelvavia.Catering.Api.Report;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System;

namespace PelvaVia.Catering.Service.Report
{
	public class OmpReportService
	{
		/// <summary>
		/// Created with the service and used by every method, both for the identifier request and
		/// for the fetch that follows it.
		/// </summary>
		private OmpReportApi ompReportApi = new OmpReportApi();

		/// <summary>
		/// Requires ptids and blids to be non-null: their Count is read without a check, and the
		/// resulting exception ends in the empty catch, so the method returns null.
		/// </summary>
		public BusinessDailyReturnsModel GetYyrbReport(BusinessDailyRequests requestModel)
		{
			try
			{
				// ptids [3,7] give "in(3,7)"; an empty list leaves "" so the report gets no filter
				// on this field.
				string fsidClause = "";
				if (requestModel.ptids.Count > 0)
				{
					fsidClause = "in(";
					foreach (int ptid in requestModel.ptids)
					{
						fsidClause = fsidClause + ptid.ToString() + ",";
					}
					fsidClause = fsidClause.TrimEnd(',') + ")";
				}
				// The same ptids rendered as one quoted list: [3,7] gives "'3,7'", and an empty
				// list gives "".
				string ptidList = "";
				if (requestModel.ptids.Count > 0)
				{
					ptidList = "'";
					foreach (int ptid in requestModel.ptids)
					{
						ptidList = ptidList + ptid.ToString() + ",";
					}
					ptidList = ptidList.TrimEnd(',') + "'";
				}
				string syidClause = "";
				if (requestModel.blids.Count > 0)
				{
					syidClause = "in (";
					foreach (int blid in requestModel.blids)
					{
						syidClause = syidClause + blid.ToString() + ",";
					}
					syidClause = syidClause.TrimEnd(',') + ")";
				}
				// Computed once so that the date sent in the request and the date segment of the
				// fetch path below always match, even if the call runs across midnight.
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				// A businesstype of -1 means no filter; any other value, e.g. 2, becomes "in
				// ('2')". ognid always filters on Public.ognId, while start, end and afterTax pass
				// through unchanged.
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = "md_in_3_yyrb_rc",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new OMP_YYRB_Report_ReuqestModel
					{
						schema = Public.schema,
						ognid = "in ('" + Public.ognId + "')",
						businesstype = ((((int)requestModel.businesstype).ToString() != "-1") ? ("in ('" + ((int)requestModel.businesstype).ToString() + "')") : ""),
						fsid = fsidClause,
						ptid = ptidList,
						syid = syidClause,
						start = requestModel.beginTime,
						end = requestModel.endTime,
						afterTax = requestModel.IsViewReceiptAmount
					})
				};
				// The identifier must be obtained first, because the report body is read from the
				// path built from it.
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				// Only code "0" counts as success; a null response or any other code returns null
				// without a fetch.
				if (ossUuid != null && ossUuid.code == "0")
				{
					// With schema S, today's date D and identifier U the path is
					// "S/D/json/U.json".
					return ompReportApi.GetYyrbReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Unlike GetYyrbReport, each id list is null-checked here, so a missing list simply drops
		/// that filter.
		/// </summary>
		public ApiModel<getBillReports> GetZdcxReport(billReportsRequests requestModel)
		{
			try
			{
				string fsidClause = "";
				if (requestModel.ptids != null && requestModel.ptids.Count > 0)
				{
					fsidClause = "in (";
					foreach (int ptid in requestModel.ptids)
					{
						fsidClause = fsidClause + ptid.ToString() + ",";
					}
					fsidClause = fsidClause.TrimEnd(',') + ")";
				}
				string payidClause = "";
				if (requestModel.pmids != null && requestModel.pmids.Count > 0)
				{
					payidClause = "in (";
					foreach (int pmid in requestModel.pmids)
					{
						payidClause = payidClause + pmid.ToString() + ",";
					}
					payidClause = payidClause.TrimEnd(',') + ")";
				}
				string syidClause = "";
				if (requestModel.blids != null && requestModel.blids.Count > 0)
				{
					syidClause = "in (";
					foreach (int blid in requestModel.blids)
					{
						syidClause = syidClause + blid.ToString() + ",";
					}
					syidClause = syidClause.TrimEnd(',') + ")";
				}
				// A source of -1 gives ordersource "in ('ECO')" and -2 gives "in
				// ('PZ','CXJ','TZX')"; these negative values leave tatype empty.
				string orderSourceClause = "";
				if (requestModel.source == -1)
				{
					orderSourceClause = "in ('ECO')";
				}
				else if (requestModel.source == -2)
				{
					orderSourceClause = "in ('PZ','CXJ','TZX')";
				}
				string tatypeClause = "";
				// A positive source is sent as a tatype id instead, e.g. 5 gives "in (5)"; a
				// source of 0 sets neither filter.
				if (requestModel.source > 0)
				{
					tatypeClause = "in (" + requestModel.source + ")";
				}
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				// Free-text fields have each ' doubled, so O'Neil becomes O''Neil, and memberno
				// and tableno are also trimmed. A null starttime or endtime falls back to today.
				// type 3 clears both cashierid and shiftid; otherwise a shift of 0 or less clears
				// shiftid. billstate is fixed and billconsume is always empty.
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = "md_in_3_zdcx",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Zdcx_Report_RequestModel
					{
						staffid = (string.IsNullOrEmpty(requestModel.StaffMeal) ? "" : requestModel.StaffMeal.Replace("'", "''")),
						schema = Public.schema,
						ognid = "in ('" + Public.ognId + "')",
						start = ((requestModel.starttime == null) ? DateTime.Now.ToString("yyyy-MM-dd") : requestModel.starttime),
						end = ((requestModel.endtime == null) ? DateTime.Now.ToString("yyyy-MM-dd") : requestModel.endtime),
						businesstype = (((int)requestModel.businesstype == -1) ? "" : ("in ('" + ((int)requestModel.businesstype).ToString() + "')")),
						fsid = fsidClause,
						billstate = " and COALESCE(b.is_del, 0) not in (1,2,3) ",
						billno = (string.IsNullOrEmpty(requestModel.billno) ? "" : requestModel.billno.Replace("'", "''")),
						ordersource = orderSourceClause,
						cashierid = ((requestModel.type == 3) ? "" : (string.IsNullOrEmpty(requestModel.omp_epid) ? "" : ("in('" + requestModel.omp_epid.Replace("'", "''") + "')"))),
						billconsume = "",
						memberno = ((!string.IsNullOrEmpty(requestModel.memberno)) ? ("in ('" + requestModel.memberno.Trim().Replace("'", "''") + "')") : ""),
						payid = payidClause,
						tableno = ((!string.IsNullOrEmpty(requestModel.tableno)) ? ("in ('" + requestModel.tableno.Trim().Replace("'", "''") + "')") : ""),
						syid = syidClause,
						tatype = tatypeClause,
						shiftid = ((requestModel.type == 3) ? "" : ((requestModel.shift > 0) ? ("in (" + requestModel.shift + ")") : ""))
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				if (ossUuid != null && ossUuid.code == "0")
				{
					return ompReportApi.GetZdcxReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// ognid and billid are copied as given, without the "in (...)" wrapping that the other
		/// methods add; the query model holds only schema, ognid and billid.
		/// </summary>
		public ApiModel<getBillReportDetails> GetZdmxReport(Omp_Zdmx_Report_RequestModel requestModel)
		{
			try
			{
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = "md_ot_billdetail",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Zdmx_Report_RequestModel
					{
						schema = Public.schema,
						ognid = requestModel.ognid,
						billid = requestModel.billid
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				if (ossUuid != null && ossUuid.code == "0")
				{
					return ompReportApi.GetZdmxReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// All five lists (shifts, rcids, cdids, blids, storecategoryids) are read without null
		/// checks, so a null one ends in the catch and the method returns null.
		/// </summary>
		public ApiModel<getReports> GetCpxsReport(reportsRequests requestModel)
		{
			try
			{
				string fsidClause = "";
				if (requestModel.shifts.Count > 0)
				{
					// Unlike the other clauses, this one carries its column name: shifts [1,2]
					// give "fdi_payptid in(1,2)".
					fsidClause = "fdi_payptid in(";
					foreach (int shift in requestModel.shifts)
					{
						fsidClause = fsidClause + shift.ToString() + ",";
					}
					fsidClause = fsidClause.TrimEnd(',') + ")";
				}
				string rcidClause = "";
				if (requestModel.rcids.Count > 0)
				{
					rcidClause = "in(";
					foreach (int rcid in requestModel.rcids)
					{
						rcidClause = rcidClause + rcid.ToString() + ",";
					}
					rcidClause = rcidClause.TrimEnd(',') + ")";
				}
				string cdidClause = "";
				if (requestModel.cdids.Count > 0)
				{
					cdidClause = "in(";
					foreach (int cdid in requestModel.cdids)
					{
						cdidClause = cdidClause + cdid.ToString() + ",";
					}
					cdidClause = cdidClause.TrimEnd(',') + ")";
				}
				string syidClause = "";
				if (requestModel.blids.Count > 0)
				{
					syidClause = "in(";
					foreach (int blid in requestModel.blids)
					{
						syidClause = syidClause + blid.ToString() + ",";
					}
					syidClause = syidClause.TrimEnd(',') + ")";
				}
				string storeCategoryClause = "";
				if (requestModel.storecategoryids.Count > 0)
				{
					storeCategoryClause = "in(";
					foreach (int storecategoryid in requestModel.storecategoryids)
					{
						storeCategoryClause = storeCategoryClause + storecategoryid.ToString() + ",";
					}
					storeCategoryClause = storeCategoryClause.TrimEnd(',') + ")";
				}
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				// A non-empty mnemonic is trimmed, quote-doubled and sent as the dishesname
				// filter, e.g. "abc" gives "in ('abc')"; the id clauses fill rcid, fsid, cdid,
				// syid and storecategoryid.
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = "ot_6_cpxshz",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Cpxs_Report_RequestModel
					{
						schema = Public.schema,
						ognid = "in ('" + Public.ognId + "')",
						businesstype = ((((int)requestModel.businesstype).ToString() != "-1") ? ("in ('" + ((int)requestModel.businesstype).ToString() + "')") : ""),
						rcid = rcidClause,
						fsid = fsidClause,
						cdid = cdidClause,
						dishesname = ((!string.IsNullOrEmpty(requestModel.mnemonic)) ? ("in ('" + requestModel.mnemonic.Trim().Replace("'", "''") + "')") : ""),
						syid = syidClause,
						storecategoryid = storeCategoryClause,
						start = requestModel.starttime,
						end = requestModel.endtime
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				if (ossUuid != null && ossUuid.code == "0")
				{
					return ompReportApi.GetCpxsReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// istopping is forwarded as istpa. epno and dishesname are sent as bare quote-doubled
		/// strings, while backremark is wrapped as "in ('...')".
		/// </summary>
		public getReportsDetailsModel GetTcmxReport(reportsDetailsRequests requestModel)
		{
			try
			{
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = "md_in_2_tchzdetail",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Tcmx_Report_RequestModel
					{
						istpa = requestModel.istopping,
						schema = Public.schema,
						ognid = "in ('" + Public.ognId + "')",
						start = requestModel.starttime,
						end = requestModel.endtime,
						waiterepid = (string.IsNullOrEmpty(requestModel.epno) ? "" : requestModel.epno.Replace("'", "''")),
						reason = (string.IsNullOrEmpty(requestModel.backremark) ? "" : ("in ('" + requestModel.backremark.Replace("'", "''") + "')")),
						dishesname = (string.IsNullOrEmpty(requestModel.dishesname) ? "" : requestModel.dishesname.Replace("'", "''"))
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				if (ossUuid != null && ossUuid.code == "0")
				{
					return ompReportApi.GetTcmxReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}

		public ApiModel<getReports> GetTchzReport(reportsRequests requestModel)
		{
			try
			{
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				// An istopping of 1 selects the md_in_2_tchz_pl report and any other value selects
				// md_in_2_tchz; the query parameters are the same either way.
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = ((requestModel.istopping == 1) ? "md_in_2_tchz_pl" : "md_in_2_tchz"),
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Tchz_Report_RequestModel
					{
						schema = Public.schema,
						ognid = "in ('" + Public.ognId + "')",
						start = requestModel.starttime,
						end = requestModel.endtime,
						waiterepid = (string.IsNullOrEmpty(requestModel.epnoKey) ? "" : requestModel.epnoKey.Replace("'", "''")),
						remark = (string.IsNullOrEmpty(requestModel.backremark) ? "" : ("in ('" + requestModel.backremark.Replace("'", "''") + "')")),
						dishesname = (string.IsNullOrEmpty(requestModel.dishesname) ? "" : requestModel.dishesname.Replace("'", "''"))
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				if (ossUuid != null && ossUuid.code == "0")
				{
					return ompReportApi.GetTchzReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Returns only the fetch path, with no report fetched here.
		/// </summary>
		public string GetZdmxOssData(Omp_Zdmx_Report_RequestModel requestModel)
		{
			try
			{
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				// method is left unset here, unlike in the report-fetching methods.
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					reportName = "md_ot_billdetail",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Zdmx_Report_RequestModel
					{
						schema = Public.schema,
						ognid = requestModel.ognid,
						billid = requestModel.billid
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				// The response code is not checked, and ?. stops at a null response or result, so
				// a lookup without an identifier still returns a path with an empty identifier
				// segment, "S/D/json/.json".
				return urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid?.result?.uuid + "." + urlModel.returnType;
			}
			catch (Exception ex)
			{
				// Unlike the other methods, this one logs a failure with the exception source,
				// inner exception, message and stack trace before it returns null.
				WebUtils.WriteLog("[OmpReportService]", "获取账单明细OSS-GUID出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// Uses the same filter rules as GetTcmxReport without istpa, but backremark is sent as
		/// remark and the md_in_5_zcmx report is requested.
		/// </summary>
		public getReportsDetailsModel GetZcmxReport(reportsDetailsRequests requestModel)
		{
			try
			{
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = "md_in_5_zcmx",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Zcmx_Report_RequestModel
					{
						schema = Public.schema,
						ognid = "in ('" + Public.ognId + "')",
						start = requestModel.starttime,
						end = requestModel.endtime,
						waiterepid = (string.IsNullOrEmpty(requestModel.epno) ? "" : requestModel.epno.Replace("'", "''")),
						remark = (string.IsNullOrEmpty(requestModel.backremark) ? "" : ("in ('" + requestModel.backremark.Replace("'", "''") + "')")),
						dishesname = (string.IsNullOrEmpty(requestModel.dishesname) ? "" : requestModel.dishesname.Replace("'", "''"))
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				if (ossUuid != null && ossUuid.code == "0")
				{
					return ompReportApi.GetZcmxReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Reads epnoKey rather than epno and requests md_5_zchz_cp; otherwise it is built like
		/// GetZcmxReport.
		/// </summary>
		public ApiModel<getReports> GetZchzReport(reportsRequests requestModel)
		{
			try
			{
				string date = DateTime.Now.ToString("yyyy-MM-dd");
				Omp_OssUUID_Report_RequestModel urlModel = new Omp_OssUUID_Report_RequestModel
				{
					method = "ompReport",
					reportName = "md_5_zchz_cp",
					schema = Public.schema,
					date = date,
					returnType = "json",
					queryParams = JsonConvert.SerializeObject(new Omp_Zchz_Report_RequestModel
					{
						schema = Public.schema,
						ognid = "in ('" + Public.ognId + "')",
						start = requestModel.starttime,
						end = requestModel.endtime,
						waiterepid = (string.IsNullOrEmpty(requestModel.epnoKey) ? "" : requestModel.epnoKey.Replace("'", "''")),
						remark = (string.IsNullOrEmpty(requestModel.backremark) ? "" : ("in ('" + requestModel.backremark.Replace("'", "''") + "')")),
						dishesname = (string.IsNullOrEmpty(requestModel.dishesname) ? "" : requestModel.dishesname.Replace("'", "''"))
					})
				};
				Omp_OssUUID_Report_ResponseModel ossUuid = ompReportApi.GetOssUuid(urlModel);
				if (ossUuid != null && ossUuid.code == "0")
				{
					return ompReportApi.GetZchzReport(urlModel.schema + "/" + date + "/" + urlModel.returnType + "/" + ossUuid.result.uuid + "." + urlModel.returnType);
				}
				return null;
			}
			catch
			{
			}
			return null;
		}
	}
}
