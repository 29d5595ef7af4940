/*
 * Queries device configuration (card readers, scales, table callers and fingerprint devices) and
 * bill data through one UpgradeAndSearchApi instance. Most methods forward their request and
 * isBlock unchanged and return null on any exception. GetBillViewModel is the one method with its
 * own logic. It fetches bills through GetBillModel_v3 and flattens every bill in every returned
 * group into a BackCheckOutViewModel, with a joined payment-id string and dish rows.
 */
using System.Collections.Generic;
using Pelvavia.Catering.Api.upgrade;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Fingerprint;
namespace PelvaVia.Catering.Service.upgrade
{
    public class UpgradeAndSearchService
    {
        /// <summary>
        /// Shared by the forwarding methods; GetBillViewModel reaches the API through a newly
        /// created service instead.
        /// </summary>
        UpgradeAndSearchApi upgradeAndSearchApi = new UpgradeAndSearchApi();
        /// <summary>
        /// 读卡器查询
        /// </summary>
        /// <param name="pssr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ReadCardDeviceClassModel GetReadingcard(printerShiftSummaryRequest pssr, bool isBlock = true)
        {
            try
            {
                // The card reader lookup reuses printerShiftSummaryRequest as its request, as do
                // the scale and caller-config queries.
                return upgradeAndSearchApi.Readingcard(pssr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取票据
        /// </summary>
        /// <param name="gbc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ZtBillModel GetBillModel(GetBillClass gbc, bool isBlock = true)
        {
            try
            {
                // Calls the API's GetBill. GetBillModel_v3 below takes the same GetBillClass but
                // calls GetBill_v3, and GetBillViewModel relies on that one.
                return upgradeAndSearchApi.GetBill(gbc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取票据
        /// </summary>
        /// <param name="gbc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ZtBillModel GetBillModel_v3(GetBillClass gbc, bool isBlock = true)
        {
            try
            {
                return upgradeAndSearchApi.GetBill_v3(gbc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取后结单显示列表
        /// </summary>
        /// <param name="getBillClass"></param>
        /// <returns></returns>
        public List<BackCheckOutViewModel> GetBillViewModel(GetBillClass getBillClass)
        {
            try
            {
                // Starts empty so that a missing or unusable reply gives an empty list rather than
                // null.
                List<BackCheckOutViewModel> result = new List<BackCheckOutViewModel>();
                // Runs on a fresh service with isBlock left at its default of true.
                // GetBillModel_v3 already returns null on failure, so a failed fetch ends in the
                // empty-list path, not the catch.
                ZtBillModel model = new UpgradeAndSearchService().GetBillModel_v3(getBillClass);
                // Only a reply with code "0" and a non-empty list is converted; anything else
                // returns the empty list.
                if (model != null && model.code == "0" && model.list != null && model.list.Count > 0)
                {
                    foreach (var item in model.list)
                    {
                        // Bills from every group are flattened into one list in reply order. A
                        // null billlist, counterBillPay or billdetailed throws, and the method
                        // returns null, dropping the bills already converted.
                        foreach (var itembill in item.billlist)
                        {
                            BackCheckOutViewModel billViewModel = new BackCheckOutViewModel();
                            billViewModel.BillId = itembill.billid;
                            billViewModel.AddTime = itembill.paytime;
                            billViewModel.BillNumber = itembill.billno;
                            // notype, dningtype, payptid and totalreceipts are stored as their
                            // ToString text.
                            billViewModel.BillType = itembill.notype.ToString();
                            billViewModel.KcType = itembill.dningtype.ToString();
                            billViewModel.MealPeriodId = itembill.payptid.ToString();
                            billViewModel.MemberNumber = itembill.memberno;
                            billViewModel.Payment = itembill.pmname;
                            billViewModel.Money = itembill.totalreceipts.ToString();
                            billViewModel.TableNumber = itembill.tableno;
                            billViewModel.TableName = itembill.tablename;
                            // The raw payment list is kept alongside the joined id string built
                            // next.
                            billViewModel.PaymentList = itembill.counterBillPay;
                            foreach (var itempay in itembill.counterBillPay)
                            {
                                // Each pmid is appended followed by a comma.
                                billViewModel.PaymentId += itempay.pmid.ToString() + ",";
                            }
                            // A leading comma is added so that every id sits between commas.
                            // Example: pmids 3 and 7, starting from an empty or null PaymentId,
                            // give "3,7," and then ",3,7,"; with no payments the result is ",".
                            billViewModel.PaymentId = "," + billViewModel.PaymentId;
                            // Each bill gets its own new DishList before its dishes are added.
                            billViewModel.DishList = new List<BackCheckOutDishViewModel>();
                            foreach (var itemdis in itembill.billdetailed)
                            {
                                // Each dish row keeps the count as text and the send time in
                                // 24-hour HH:mm:ss form, without the date.
                                billViewModel.DishList.Add(new BackCheckOutDishViewModel
                                {
                                    DishName = itemdis.dishesname,
                                    Count = itemdis.count.ToString(),
                                    Date = itemdis.sendtime.ToString("HH:mm:ss"),
                                    UserName = itemdis.useepname
                                });
                            }
                            result.Add(billViewModel);
                        }
                    }
                }
                return result;
            }
            catch
            {
                // Unlike the empty-list case, null here means the conversion threw part-way.
                return null;
            }
        }
        /// <summary>
        /// 电子秤查询
        /// </summary>
        /// <param name="pssr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetElectronicScaleClassModel GetElectronicscale(printerShiftSummaryRequest pssr, bool isBlock = true)
        {
            try
            {
                // The scale configuration reply is returned unchanged.
                return upgradeAndSearchApi.Electronicscale(pssr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 呼叫器配置查询
        /// </summary>
        /// <param name="pssr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetCallingDeviceClassModel GetTablecallQueryconfig(printerShiftSummaryRequest pssr, bool isBlock = false)
        {
            try
            {
                // isBlock defaults to false for the caller config query, unlike the card reader,
                // scale and fingerprint device queries.
                return upgradeAndSearchApi.TablecallQueryconfig(pssr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 呼叫器修改
        /// </summary>
        /// <param name="gtcc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetTablecallUpdate(getTableCallClass gtcc, bool isBlock = true)
        {
            try
            {
                // The update takes a getTableCallClass and returns a plain ApiModel.
                return upgradeAndSearchApi.TablecallUpdate(gtcc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询呼叫器队列
        /// </summary>
        /// <param name="pc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public getTableCallClassList GetTablecallQuery(PrinterClass pc, bool isBlock = true)
        {
            try
            {
                // The caller queue query uses PrinterClass as its request type.
                return upgradeAndSearchApi.TablecallQuery(pc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取班次班结单餐台列表
        /// </summary>
        /// <param name="shift"></param>
        /// <param name="loginNo"></param>
        /// <param name="paydate"></param>
        /// <param name="tableName"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<string> GetBillTableNameList(int shift, string loginNo, string paydate, string tableName, bool isBlock = false)
        {
            try
            {
                // The four filters go to the API as separate arguments, and none is checked here;
                // isBlock defaults to false.
                return upgradeAndSearchApi.GetBillTableNameList(shift, loginNo, paydate, tableName, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取指纹设备信息
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<FingerprintConfigResponseModel> GetFingerPrintDevice(string ip, bool isBlock = true)
        {
            try
            {
                // The device is looked up by the ip string, which is passed on without any check.
                return upgradeAndSearchApi.GetFingerPrintDevice(ip, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
