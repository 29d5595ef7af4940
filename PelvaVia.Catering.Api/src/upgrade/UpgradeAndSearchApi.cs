/*
 * Device configuration, bill and table-call calls, each a BaseApi.Get POST to ApiURL with its host
 * replaced by Public.ServerIP. They cover card readers, electronic scales, call devices, bill
 * lookup, bill names and the gate device. Several device queries reuse printerShiftSummaryRequest
 * as their body, and two take loose values that go out as anonymous objects. Each method returns
 * its typed model, or null when the call fails.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Fingerprint;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.upgrade
{
    public class UpgradeAndSearchApi : PelvaVia.Catering.Api.BaseApi
    {
        /// <summary>
        /// 读卡器
        /// </summary>
        /// <param name="pssr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ReadCardDeviceClassModel Readingcard(PelvaVia.Catering.Models.Requests.printerShiftSummaryRequest pssr, bool isBlock)
        {
            try
            {
                // The card reader query is sent with the printer shift request type as its body.
                return Get<ReadCardDeviceClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "getReadingcard", pssr, "post", isBlock);
            }
            catch { return null; }
        }

        public ZtBillModel GetBill(PelvaVia.Catering.Models.Requests.GetBillClass gbc, bool isBlock)
        {

            try
            {

                // GetBill and GetBill_v3 send the same GetBillClass and read the same ZtBillModel,
                // differing only in the method name.
                return Get<ZtBillModel>(GetApiUrl(ApiURL, Public.ServerIP), "getBill", gbc, "post", isBlock);
            }
            catch { return null; }
        }

        public ZtBillModel GetBill_v3(PelvaVia.Catering.Models.Requests.GetBillClass gbc, bool isBlock)
        {
            try
            {
                
                // With a filterMethod entry of ",getBill_v3", the substring match in Get also
                // hides this method's sibling "getBill" from the debug log.
                return Get<ZtBillModel>(GetApiUrl(ApiURL, Public.ServerIP), "getBill_v3", gbc, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 电子秤
        /// </summary>
        /// <param name="pssr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetElectronicScaleClassModel Electronicscale(PelvaVia.Catering.Models.Requests.printerShiftSummaryRequest pssr, bool isBlock)
        {

            try
            {
                // The scale configuration uses the same printerShiftSummaryRequest body as the
                // card reader and call device queries.
                return Get<GetElectronicScaleClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "getElectronicscale", pssr, "post", isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// 查询叫号器配置
        /// </summary>
        /// <param name="pssr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetCallingDeviceClassModel TablecallQueryconfig(PelvaVia.Catering.Models.Requests.printerShiftSummaryRequest pssr, bool isBlock)
        {
            try
            {
                // The call device configuration is read into GetCallingDeviceClassModel under
                // "tablecall.queryconfig".
                return Get<GetCallingDeviceClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "tablecall.queryconfig", pssr, "post", isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// 更新叫号器状态
        /// </summary>
        /// <param name="gtcc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel TablecallUpdate(PelvaVia.Catering.Models.Returns.getTableCallClass gtcc, bool isBlock)
        {

            try
            {
                // The status update sends a getTableCallClass, which is also the item type listed
                // by TablecallQuery.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "tablecall.update", gtcc, "post", isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// 查询需要进行叫号的桌号
        /// </summary>
        /// <param name="pc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public getTableCallClassList TablecallQuery(PelvaVia.Catering.Models.Requests.PrinterClass pc, bool isBlock)
        {
            try
            {
                // The list of tables waiting to be called is read into getTableCallClassList.
                return Get<getTableCallClassList>(GetApiUrl(ApiURL, Public.ServerIP), "tablecall.query", pc, "post", isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// 获取账单号接口
        /// </summary>
        /// <param name="shift"></param>
        /// <param name="loginNo"></param>
        /// <param name="paydate"></param>
        /// <param name="tableName"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<string> GetBillTableNameList(int shift, string loginNo, string paydate, string tableName, bool isBlock)
        {
            try
            {
                // The anonymous object becomes {"shift":…,"loginNo":…,"paydate":…,"tableName":…},
                // so renaming these parameters renames the JSON fields, and the call is sent as
                // "getBillName".
                return Get<ApiModel<string>>(GetApiUrl(ApiURL, Public.ServerIP), "getBillName", new { shift, loginNo, paydate, tableName }, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 获取门岗设备信息
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<FingerprintConfigResponseModel> GetFingerPrintDevice(string ip, bool isBlock)
        {
            try
            {
                // The device IP is the only field in the body, sent as {"ip": value}.
                return Get<ApiModel<FingerprintConfigResponseModel>>(GetApiUrl(ApiURL, Public.ServerIP), "getFingerPrintDevice", new { ip }, "post", isBlock);
            }
            catch { return null; }
        }
    }
}
