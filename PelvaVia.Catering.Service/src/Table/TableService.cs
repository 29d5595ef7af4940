/*
 * Exposes table operations such as open, change, merge, share, join, copy, cancel, clean, settle,
 * gratuity, reservation and status queries as thin wrappers over one TableApi instance. Each
 * method forwards its request and isBlock flag and turns any exception inside its try block into a
 * null return. SetUseTable and GetShareTableStatus<T> first overwrite the request's computerip
 * with the local IPv4 address, which changes the caller's object. GetTableStatus<T> is the only
 * method that reads a response: it reuses GetShareTableStatus<T> and unwraps the list when the
 * code is "0".
 */
using Pelvavia.Catering.Api.Table;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Table;
using PelvaVia.Catering.Models.SettleAccounts;
using System.Collections.Generic;

namespace PelvaVia.Catering.Service.Table
{
    public class TableService
    {
        /// <summary>
        /// One TableApi per TableService, shared by every method, so any state that object keeps is
        /// shared across calls on the same service.
        /// </summary>
        private TableApi tableApi = new TableApi();

        public ApiModel SetUseTable(BillTableUsingRequestsClass requestModel, bool isBlock = true) {
            try
            {
                // Any computerip the caller set is replaced; a null requestModel throws here
                // inside the try and the method returns null.
                requestModel.computerip = Commons.Public.LocalIpV4HostIP;
                return tableApi.SetUseTable(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns OpenTableModel rather than ApiModel, so callers read a different result type
        /// than from most table actions.
        /// </summary>
        public OpenTableModel OpenTable(OpenTableRequestsClass requestModel, bool isBlock = true)
        {
            try
            {
                return tableApi.OpenTable(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }


        public ApiModel ChangeTable(ChangeTableClass requestModel, bool isBlock = true)
        {
            try
            {
                return tableApi.ChangeTable(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Returns MergeTableModel; the request is sent exactly as built by the caller.
        /// </summary>
        public MergeTableModel MergeTable(MergeTableClass requestModel, bool isBlock = true)
        {
            try
            {
                return tableApi.MergeTable(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Takes a RemoveTableClass request and sends it to CancelTable as is; no mapping happens
        /// here.
        /// </summary>
        public ApiModel CancelTable(RemoveTableClass requestModel, bool isBlock = true)
        {
            try
            {
                return tableApi.CancelTable(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 修改指定账单的桌位就餐人数等
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel UpdateTableInfo(UpdateTableBillRequest requestModel, bool isBlock = true)
        {
            // The request is sent unchanged; nothing is stamped or validated in this layer.
            try
            {
                return tableApi.UpdateTableInfo(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取指定桌位当前状态信息
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getTableOpeationReturnsClass> ShowTableInfo(TableOperationRequestsClass requestModel, bool isBlock = true)
        {
            // Uses the same TableOperationRequestsClass as ShareTable, so one request object can
            // serve both calls.
            try
            {
                return tableApi.ShowTableInfo(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ShareTableModel ShareTable(TableOperationRequestsClass requestModel, bool isBlock = true) {
            try
            {
                return tableApi.ShareTable(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 结账
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>

        public ApiModel PrePayment(billRequestClass requestModel, bool isBlock = true)
        {
            // Only forwards the bill request; SettleAccounts is the separate path that takes a
            // CheckOutRequest.
            try
            {
                return tableApi.PrePayment(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询指定桌位共享情况
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<T> GetShareTableStatus<T>(ShareTableStatusRequest requestModel, bool isBlock = true)
        {
            // T is the element type of the returned ApiModel and is only passed through;
            // computerip is stamped as in SetUseTable.
            try
            {
                requestModel.computerip = Commons.Public.LocalIpV4HostIP;
                return tableApi.GetShareTableStatus<T>(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Example: a response with code "0" and a list of three rows returns those three rows;
        /// code "1", an exception, or a null from GetShareTableStatus returns null. A null result
        /// therefore does not tell failure apart from a successful response whose list is null. T
        /// cannot be inferred from the arguments, so callers must name it.
        /// </summary>
        public List<T> GetTableStatus<T>(ShareTableStatusRequest requestModel, bool isBlock = true)
        {
            try
            {
                // Going through GetShareTableStatus means the computerip stamping applies here
                // too.
                ApiModel<T> apiInfo = this.GetShareTableStatus<T>(requestModel, isBlock);
                // The code is compared as the exact string "0", so a code of null, "00" or " 0"
                // counts as failure.
                if (apiInfo != null && apiInfo.code == "0")
                {
                    return apiInfo.list;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 直接支付传参
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel SettleAccounts(CheckOutRequest requestModel, bool isBlock = true)
        {
            // The CheckOutRequest is forwarded without any check of its amounts or payment fields.
            try {
                return tableApi.SettleAccounts(requestModel, isBlock);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// JoinTableRequests is sent as is; the result is a plain ApiModel with no data rows.
        /// </summary>
        public ApiModel JoinTable(JoinTableRequests requestModel, bool isBlock = true) {
            try
            {
                return tableApi.JoinTable(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel CopyTable(CopyTableRequest requestModel, bool isBlock = true)
        {
            try {
                // CopyTableRequest goes through unchanged; no computerip or other field is filled
                // in here.
                return tableApi.CopyTable(requestModel, isBlock);
            }
            catch {
                return null;
            }
        }
        /// <summary>
        /// The Gratuity object is sent as given; no amount is checked here.
        /// </summary>
        public ApiModel GaveGratuity(Gratuity requestModel, bool isBlock = true) {
            try {
                return tableApi.GaveGratuity(requestModel, isBlock);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// 获取营业点
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<businessloc> GetBusinessLoc(bool isBlock = false)
        {
            // isBlock defaults to false here, in GetTableByBusinessLoc and in
            // GetTableStatus(bool), while the other methods in this class default to true.
            try
            {
                return tableApi.GetBusinessLoc(isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据营业点查询桌位
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<Tableslist> GetTableByBusinessLoc(tableRequestClass requestModel, bool isBlock = false)
        {
            try
            {
                // requestModel is forwarded without a null check; a null that makes the call throw
                // yields null.
                return tableApi.GetTableByBusinessLoc(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Takes no request and returns ApiModel&lt;TableStatusReturnClass&gt;; it shares only its
        /// name with the generic GetTableStatus&lt;T&gt;, which goes through GetShareTableStatus.
        /// </summary>
        public ApiModel<TableStatusReturnClass> GetTableStatus(bool isBlock = false)
        {
            try
            {
                return tableApi.GetTableStatus(isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 数据库操作
        /// </summary>
        /// <returns></returns>
        public DatabaseOperation GetDatabaseOperation(databaseClass dbc, bool isBlock = true)
        {
            try
            {
                // Despite the Get prefix, dbc is forwarded unchanged to DatabaseOperation.
                return tableApi.DatabaseOperation(dbc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 清台
        /// </summary>
        /// <returns></returns>
        public ApiModel GetCleanTable(cleanTableClass ctc, bool isBlock = true)
        {
            try
            {
                // Despite the Get prefix, this calls CleanTable with ctc as given.
                return tableApi.CleanTable(ctc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public MaxChangeReturn GetMaxChange(MaxChangeRequest mcr, bool isBlock = true)
        {
            try
            {
                // Returns the API's MaxChangeReturn as is, or null if the call throws.
                return tableApi.GetMaxChange(mcr, isBlock);
            }
            catch
            {
                return null;
            }
        }

        public ApiModel CancelYidingdeposit(string billid, bool isBlock = true)
        {
            try
            {
                // Only the bill id string is sent; a null or empty billid is forwarded without a
                // check.
                return tableApi.CancelYidingdeposit(billid, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取标签列表
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<OrderTagResponseModel> GetOrderTagList(bool isBlock = true)
        {
            try
            {
                // Takes no request; the list comes back inside ApiModel<OrderTagResponseModel> and
                // is not unwrapped here.
                return tableApi.GetOrderTagList(isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 提前预定确认
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel ConfirmYidingTables(string tableNo, bool isBlock = true)
        {
            try
            {
                // tableNo is forwarded as is; no null or empty check is made.
                return tableApi.ConfirmYidingTables(tableNo, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
