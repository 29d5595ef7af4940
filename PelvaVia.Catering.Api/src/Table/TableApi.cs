/*
 * Calls the table workflow actions on the local server: opening, changing, merging, joining,
 * copying, cancelling and cleaning tables; showing and pre-settling bills; checking out and tips;
 * table lists and statuses; and reservation confirmations. Each method hands an action name and a
 * request model, or a small anonymous object, to the inherited Get helper, along with the address
 * from ApiURL and Public.ServerIP. All methods use post except GetMaxChange, which uses get. A
 * thrown exception is caught and turned into a null return, so every caller has to check for null
 * before reading the result. The class holds no fields, so no state carries over between calls.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Table;
using System;

namespace Pelvavia.Catering.Api.Table
{
    public class TableApi : BaseApi
    {
        /// <summary>
        /// 标记当天营业日翻台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel SetUseTable(BillTableUsingRequestsClass requestModel, bool isBlock)
        {
            try
            {
                // The reply is read as a plain ApiModel with no typed payload, unlike OpenTable,
                // which reads OpenTableModel.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "useTable", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public OpenTableModel OpenTable(OpenTableRequestsClass requestModel, bool isBlock)
        {
            try
            {
                // A null result only tells the caller that the call threw. It does not show
                // whether the server opened the table.
                return Get<OpenTableModel>(GetApiUrl(ApiURL, Public.ServerIP), "openTable", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 换台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel ChangeTable(ChangeTableClass requestModel, bool isBlock)
        {
            try
            {
                // The ChangeTableClass model is passed to Get unchanged. This method does not
                // check it, even for null.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "changeTable", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 并台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MergeTableModel MergeTable(MergeTableClass requestModel, bool isBlock)
        {
            try
            {
                // MergeTable posts to mergeTable and reads MergeTableModel, while JoinTable posts
                // to joinTable and reads a plain ApiModel. They are separate server actions
                // despite the matching summaries.
                return Get<MergeTableModel>(GetApiUrl(ApiURL, Public.ServerIP), "mergeTable", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 取消开台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel CancelTable(RemoveTableClass requestModel, bool isBlock)
        {
            try
            {
                // The request goes to the action spelled cancleTable. The string is passed exactly
                // as written, so editing it changes which action is called.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "cancleTable", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts an UpdateTableBillRequest to the updateTableBill action and returns the untyped
        /// ApiModel reply, or null if the call throws.
        /// </summary>
        public ApiModel UpdateTableInfo(UpdateTableBillRequest requestModel, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "updateTableBill", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 显示账单
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getTableOpeationReturnsClass> ShowTableInfo(TableOperationRequestsClass requestModel, bool isBlock)
        {
            try
            {
                // ShowTableInfo and ShareTable take the same TableOperationRequestsClass model but
                // call different actions, showTableBill and sharestart, and read different reply
                // types.
                return Get<ApiModel<getTableOpeationReturnsClass>>(GetApiUrl(ApiURL, Public.ServerIP), "showTableBill", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 开启多人点餐
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ShareTableModel ShareTable(TableOperationRequestsClass requestModel, bool isBlock)
        {
            try
            {
                return Get<ShareTableModel>(GetApiUrl(ApiURL, Public.ServerIP), "sharestart", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 预结账
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        public ApiModel PrePayment(billRequestClass requestModel, bool isBlock)
        {
            try
            {
                // PrePayment posts to billPre, while the final settlement in SettleAccounts posts
                // a CheckOutRequest to checkOut. Each is its own request.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "billPre", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取与会状态
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<T> GetShareTableStatus<T>(ShareTableStatusRequest requestModel, bool isBlock)
        {
            // The caller picks T, the payload type inside ApiModel, so the same sharetablestatus
            // call can be read into whatever shape the calling code needs. Whatever T is, any
            // exception raised by Get ends in a null return.
            try
            {
                return Get<ApiModel<T>>(GetApiUrl(ApiURL, Public.ServerIP), "sharetablestatus", requestModel, "post", isBlock);
            }
            catch (Exception ex)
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
        public ApiModel SettleAccounts(CheckOutRequest requestModel, bool isBlock)
        {
            try
            {
                // Checkout takes a CheckOutRequest and gets back only a plain ApiModel.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "checkOut", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 并台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel JoinTable(JoinTableRequests requestModel, bool isBlock)
        {
            try
            {
                // Same summary as MergeTable, but this call posts a JoinTableRequests model to the
                // joinTable action.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "joinTable", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        public ApiModel CopyTable(CopyTableRequest requestModel, bool isBlock)
        {
            try
            {
                // The CopyTableRequest model goes to copyTable, and only the untyped ApiModel
                // reply comes back.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "copyTable", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 打赏
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GaveGratuity(Gratuity requestModel, bool isBlock)
        {
            try
            {
                // The tip is saved through the dotted action name gratuity.save.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "gratuity.save", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取营业部
        /// </summary>
        /// <returns></returns>
        public ApiModel<businessloc> GetBusinessLoc(bool isBlock)
        {
            try
            {
                // An empty anonymous object is the whole request, so the method sends no
                // parameters of its own.
                return Get<ApiModel<businessloc>>(GetApiUrl(ApiURL, Public.ServerIP), "getBusinessLoc", new { }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取桌台列表
        /// </summary>
        /// <returns></returns>
        public ApiModel<Tableslist> GetTableByBusinessLoc(tableRequestClass requestModel, bool isBlock)
        {
            try
            {
                // The action called is getTableByBlid. Which tables come back is decided by
                // whatever the caller puts into tableRequestClass.
                return Get<ApiModel<Tableslist>>(GetApiUrl(ApiURL, Public.ServerIP), "getTableByBlid", requestModel, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取桌台状态
        /// </summary>
        public ApiModel<TableStatusReturnClass> GetTableStatus(bool isBlock)
        {
            try
            {
                // No input is sent. The table statuses are read into TableStatusReturnClass inside
                // ApiModel.
                return Get<ApiModel<TableStatusReturnClass>>(GetApiUrl(ApiURL, Public.ServerIP), "tablestatus", new { }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts a databaseClass model to the database.operation action and returns the
        /// DatabaseOperation reply. The method can share its name with its return type because one
        /// is a member and the other a type.
        /// </summary>
        public DatabaseOperation DatabaseOperation(databaseClass dbc, bool isBlock)
        {
            try
            {
                return Get<DatabaseOperation>(GetApiUrl(ApiURL, Public.ServerIP), "database.operation", dbc, "post", isBlock);
            }
            catch (Exception exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts the cleanTableClass model to cleanTable. Like the other table calls, it returns
        /// null rather than throwing when the request fails.
        /// </summary>
        public ApiModel CleanTable(cleanTableClass ctc, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "cleanTable", ctc, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取最大找零限额
        /// </summary>
        /// <param name="mcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MaxChangeReturn GetMaxChange(MaxChangeRequest mcr, bool isBlock)
        {
            try
            {
                // This is the only call in the class that passes "get" instead of "post" as the
                // method string. How the MaxChangeRequest fields reach the server therefore
                // depends on how Get handles that verb.
                return Get<MaxChangeReturn>(GetApiUrl(ApiURL, Public.ServerIP), "maxChange", mcr, "get", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Takes only a bill id string and wraps it as a one-property object with billid, so no
        /// request model is needed. This method places the string in the object without checking
        /// it.
        /// </summary>
        public ApiModel CancelYidingdeposit(string billid, bool isBlock)
        {
            try
            {
                return Get<MaxChangeReturn>(GetApiUrl(ApiURL, Public.ServerIP), "cancelYidingdeposit", new { billid = billid }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取点菜标签列表
        /// </summary>
        /// <returns></returns>
        public ApiModel<OrderTagResponseModel> GetOrderTagList(bool isBlock)
        {
            try
            {
                // As with GetBusinessLoc, an empty anonymous object is the whole request.
                return Get<ApiModel<OrderTagResponseModel>>(GetApiUrl(ApiURL, Public.ServerIP), "getOrderTagList", new { }, "post", isBlock);
            }
            catch (Exception ex)
            {

                return null;
            }
        }
        /// <summary>
        /// 确认已订台
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel ConfirmYidingTables(string tableNo, bool isBlock)
        {
            try
            {
                // The table number goes out as a one-property object with tableNo. This method
                // does not check it for null or empty.
                return Get<MaxChangeReturn>(GetApiUrl(ApiURL, Public.ServerIP), "confirmYidingTables", new { tableNo = tableNo }, "post", isBlock);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
