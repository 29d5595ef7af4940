/*
 * Turns report files held in object storage into the result models the rest of the client uses,
 * and also asks the report center for a storage task ID. Each Get*Report method follows the same
 * path. GetFileString polls ALiOSSHelper once a second until the file has content or the
 * configured timeout passes. Json.NET then deserialises the text into a source response model, and
 * its rows are mapped into a result whose code is "0" and whose jsonData holds the file name. No
 * content gives code "-100", while a null parse, missing rows that a method requires, or any
 * exception gives null. The only shared state read is Public.apiConfig, for the timeout.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Report.Omp;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Pelvavia.Catering.Api.Report
{
    /// <summary>
    /// 跟Omp通----报表接口
    /// </summary>
    public class OmpReportApi : OmpReportBaseApi
    {
        /// <summary>
        /// This builds the daily business report from the stored file named fileName. It returns
        /// code "-100" when no content arrived before the timeout, null on unparsable content or
        /// any error, and otherwise code "0" with one aggregated entry.
        /// </summary>
        public BusinessDailyReturnsModel GetYyrbReport(string fileName)
        {
            // Everything, including the file fetch, runs inside one try. A throw from any mapping
            // step below reaches the catch, so the partly built model is dropped and the caller
            // gets null.
            try
            {
                // GetFileString blocks this thread while it polls. It returns the empty string
                // after a timeout and null if the fetch itself threw, and both cases land in the
                // "-100" branch below.
                string jsonValue = GetFileString(fileName);
                // Empty or missing file content becomes code "-100" instead of null. This lets
                // callers tell "report not produced in time" apart from the null returned for
                // unparsable content or exceptions.
                if (string.IsNullOrEmpty(jsonValue))
                {
                    // Only code and msg are set here. list and jsonData stay at the model's
                    // defaults, so a caller that reads list has to check code first.
                    return new BusinessDailyReturnsModel
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                // With Json.NET's default settings, properties absent from the file keep their
                // defaults and extra properties are ignored, so a section missing from the file
                // arrives as null. Malformed text throws and ends in the catch, which returns
                // null.
                Omp_Yyrb_Report_ResponseModel mOmp_Yyrb_ResponseModel = JsonConvert.DeserializeObject<Omp_Yyrb_Report_ResponseModel>(jsonValue);
                // A null result from deserialization, which happens for JSON text "null", returns
                // null rather than a "-100" model.
                if (mOmp_Yyrb_ResponseModel != null)
                {
                    // jsonData is set to the file name passed in, not to the JSON text that was
                    // read.
                    BusinessDailyReturnsModel mBusinessDailyReturnsModel = new BusinessDailyReturnsModel
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    // The model always holds exactly one BusinessDailyReturns. Sections missing
                    // from the file leave the matching list1 to list6 unset rather than empty.
                    mBusinessDailyReturnsModel.list = new List<BusinessDailyReturns>();
                    // All six sections write into this one object. Each section is checked on its
                    // own, so a missing section does not stop the others from being filled.
                    BusinessDailyReturns mBusinessDailyReturns = new BusinessDailyReturns();
                    // list1 is filled only when the dish detail rows exist. If the collection is
                    // empty, the four fixed summary rows below are not added either.
                    if (mOmp_Yyrb_ResponseModel.dishesinfo != null && mOmp_Yyrb_ResponseModel.dishesinfo.Detail_Collection != null && mOmp_Yyrb_ResponseModel.dishesinfo.Detail_Collection.Count > 0)
                    {
                        // Percent values are fractions that are scaled by 100, formatted to two
                        // decimals, and parsed back into a double. For example, 0.1234 becomes
                        // 12.34, then "12.34", then 12.34. Formatting and parsing both use the
                        // current culture, so the round trip stays consistent on one machine.
                        List<BusinessIncomeBean1> collecInfos = new List<BusinessIncomeBean1>();
                        foreach (var item in mOmp_Yyrb_ResponseModel.dishesinfo.Detail_Collection)
                        {
                            // A null project becomes an empty string, and amount becomes a
                            // two-decimal string, so 5 becomes "5.00". frequency is the fixed
                            // value -10086 for every dish detail row rather than a value read from
                            // the item.
                            collecInfos.Add(new BusinessIncomeBean1
                            {
                                project = item.project == null ? "" : item.project,
                                amount = item.amount.ToString("f2"),
                                percent = double.Parse((item.percent * 100).ToString("f2")),
                                frequency = -10086
                            });
                        }
                        // The four summary rows always follow the detail rows, in the order 1, 2,
                        // 3, 4. Consumers that index into list1 depend on this order.
                        collecInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.dishesinfo.project1,
                            amount = mOmp_Yyrb_ResponseModel.dishesinfo.amount1.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.dishesinfo.percent1 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.dishesinfo.frequency1
                        });
                        // Summary rows keep project exactly as read, so a missing name stays null
                        // here. Detail rows above turn a null name into an empty string instead.
                        collecInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.dishesinfo.project2,
                            amount = mOmp_Yyrb_ResponseModel.dishesinfo.amount2.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.dishesinfo.percent2 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.dishesinfo.frequency2
                        });
                        collecInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.dishesinfo.project3,
                            amount = mOmp_Yyrb_ResponseModel.dishesinfo.amount3.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.dishesinfo.percent3 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.dishesinfo.frequency3
                        });
                        // This is the last of the four fixed rows. Adding or removing a fixed row
                        // would shift every later position in list1.
                        collecInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.dishesinfo.project4,
                            amount = mOmp_Yyrb_ResponseModel.dishesinfo.amount4.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.dishesinfo.percent4 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.dishesinfo.frequency4
                        });
                        mBusinessDailyReturns.list1 = collecInfos;
                    }
                    // Unlike list1, list2 is built whenever discountinfo is present, even if it
                    // has no detail rows. In that case it holds just the six fixed rows.
                    if (mOmp_Yyrb_ResponseModel.discountinfo != null)
                    {
                        // Each fixed row reads projectN, amountN, percentN and frequencyN from
                        // discountinfo. They get the same formatting as list1: a two-decimal
                        // amount string and a percent scaled by 100 and rounded to two decimals.
                        List<BusinessIncomeBean1> specialOfferesInfos = new List<BusinessIncomeBean1>();
                        #region 固定的优惠菜品属性
                        // The fixed discount rows are added in the order 12, 17, 11, 14, 13, 15,
                        // not in numeric order. This order is what ends up displayed, and the
                        // detail rows come after them.
                        specialOfferesInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.discountinfo.project12,
                            amount = mOmp_Yyrb_ResponseModel.discountinfo.amount12.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.discountinfo.percent12 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.discountinfo.frequency12
                        });
                        specialOfferesInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.discountinfo.project17,
                            amount = mOmp_Yyrb_ResponseModel.discountinfo.amount17.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.discountinfo.percent17 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.discountinfo.frequency17
                        });
                        specialOfferesInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.discountinfo.project11,
                            amount = mOmp_Yyrb_ResponseModel.discountinfo.amount11.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.discountinfo.percent11 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.discountinfo.frequency11
                        });
                        specialOfferesInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.discountinfo.project14,
                            amount = mOmp_Yyrb_ResponseModel.discountinfo.amount14.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.discountinfo.percent14 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.discountinfo.frequency14
                        });
                        specialOfferesInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.discountinfo.project13,
                            amount = mOmp_Yyrb_ResponseModel.discountinfo.amount13.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.discountinfo.percent13 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.discountinfo.frequency13
                        });
                        specialOfferesInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.discountinfo.project15,
                            amount = mOmp_Yyrb_ResponseModel.discountinfo.amount15.ToString("f2"),
                            percent = double.Parse((mOmp_Yyrb_ResponseModel.discountinfo.percent15 * 100).ToString("f2")),
                            frequency = mOmp_Yyrb_ResponseModel.discountinfo.frequency15
                        });
                        #endregion
                        // The detail rows are optional here. A null or empty Detail_Collection
                        // still leaves the six fixed rows in list2.
                        if (mOmp_Yyrb_ResponseModel.discountinfo.Detail_Collection != null && mOmp_Yyrb_ResponseModel.discountinfo.Detail_Collection.Count > 0)
                        {
                            foreach (var item in mOmp_Yyrb_ResponseModel.discountinfo.Detail_Collection)
                            {
                                // A null project is mapped to an empty string, while the fixed
                                // rows above keep project as read. Unlike the list1 detail rows,
                                // these keep the item's own frequency.
                                specialOfferesInfos.Add(new BusinessIncomeBean1
                                {
                                    project = item.project == null ? "" : item.project,
                                    amount = item.amount.ToString("f2"),
                                    percent = double.Parse((item.percent * 100).ToString("f2")),
                                    frequency = item.frequency
                                });
                            }
                        }
                        mBusinessDailyReturns.list2 = specialOfferesInfos;
                    }
                    // list3 is set only when payment detail rows exist. Otherwise it stays unset.
                    if (mOmp_Yyrb_ResponseModel.payinfo != null && mOmp_Yyrb_ResponseModel.payinfo.Detail_Collection != null && mOmp_Yyrb_ResponseModel.payinfo.Detail_Collection.Count > 0)
                    {
                        // Payment rows use the same mapping as the discount detail rows: empty
                        // string for a null project, two-decimal amount, scaled percent and the
                        // item's frequency. No fixed rows are added to this list.
                        List<BusinessIncomeBean1> payInfos = new List<BusinessIncomeBean1>();
                        foreach (var item in mOmp_Yyrb_ResponseModel.payinfo.Detail_Collection)
                        {
                            payInfos.Add(new BusinessIncomeBean1
                            {
                                project = item.project == null ? "" : item.project,
                                amount = item.amount.ToString("f2"),
                                percent = double.Parse((item.percent * 100).ToString("f2")),
                                frequency = item.frequency
                            });
                        }
                        mBusinessDailyReturns.list3 = payInfos;
                    }
                    // list4 is filled only when efficiency detail rows exist. Without them it is
                    // left unset, just like list1 and list3 in the same case.
                    if (mOmp_Yyrb_ResponseModel.efficiency != null && mOmp_Yyrb_ResponseModel.efficiency.Detail_Collection != null && mOmp_Yyrb_ResponseModel.efficiency.Detail_Collection.Count > 0)
                    {
                        List<BusinessIncomeBean2> efficiencyInfos = new List<BusinessIncomeBean2>();
                        foreach (var item in mOmp_Yyrb_ResponseModel.efficiency.Detail_Collection)
                        {
                            // Counts are rounded to whole numbers through an "f0" string, so 3.6
                            // members becomes "4" and then 4. attendance and openingrate are
                            // scaled by 100 like the other percents, so 0.5 becomes 50. The
                            // average and price fields become two-decimal strings, while
                            // paybackNum and ordernum are copied unchanged.
                            efficiencyInfos.Add(new BusinessIncomeBean2
                            {
                                membersAverage = item.memberaverageconsume.ToString("f2"),
                                membersCount = int.Parse(item.members.ToString("f0")),
                                membersPercent = double.Parse((item.attendance * 100).ToString("f2")),
                                membersReal = item.memberaverageprice.ToString("f2"),
                                tablesAverage = item.tableaverageconsume.ToString("f2"),
                                tablesCount = int.Parse(item.opentables.ToString("f0")),
                                tablesPercent = double.Parse((item.openingrate * 100).ToString("f2")),
                                tablesReal = item.tableaverageprice.ToString("f2"),
                                payliness = item.paybackNum,
                                backDishesAmount = item.refundAmount.ToString("f2"),
                                billsCount = item.ordernum
                            });
                        }
                        mBusinessDailyReturns.list4 = efficiencyInfos;
                    }
                    // Tax values are copied through unchanged. Unlike the other sections, they are
                    // not reformatted or scaled, so their format is whatever the file holds.
                    if (mOmp_Yyrb_ResponseModel.Tax != null)
                    {
                        // Rows are positional and appear in this order: tangshi, waimai, waidai,
                        // shuilv, shuie, shuihou, then tangshis, waimais, waidais, nine in all.
                        List<BusinessIncomeBean1> taxInfos = new List<BusinessIncomeBean1>();
                        // Tax rows set no frequency, so each one keeps whatever
                        // BusinessIncomeBean1 starts with.
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.tangshi,
                            amount = mOmp_Yyrb_ResponseModel.Tax.tangshiValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.tangshiPercent
                        });
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.waimai,
                            amount = mOmp_Yyrb_ResponseModel.Tax.waimaiValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.waimaiPercent
                        });
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.waidai,
                            amount = mOmp_Yyrb_ResponseModel.Tax.waidaiValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.waidaiPercent
                        });
                        // The shuilv row reads no value field. Its amount is the literal "-", and
                        // only its percent comes from the file.
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.shuilv,
                            amount = "-",
                            percent = mOmp_Yyrb_ResponseModel.Tax.shuilvPercent
                        });
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.shuie,
                            amount = mOmp_Yyrb_ResponseModel.Tax.shuieValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.shuiePercent
                        });
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.shuihou,
                            amount = mOmp_Yyrb_ResponseModel.Tax.shuihouValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.shuihouPercent
                        });

                        // The second group of three rows follows shuihou. Their fields end in s
                        // and are read separately from the first three.
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.tangshis,
                            amount = mOmp_Yyrb_ResponseModel.Tax.tangshisValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.tangshisPercent
                        });
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.waimais,
                            amount = mOmp_Yyrb_ResponseModel.Tax.waimaisValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.waimaisPercent
                        });
                        taxInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.Tax.waidais,
                            amount = mOmp_Yyrb_ResponseModel.Tax.waidaisValue,
                            percent = mOmp_Yyrb_ResponseModel.Tax.waidaisPercent
                        });
                        mBusinessDailyReturns.list5 = taxInfos;
                    }
                    // The monthly tax section starts with an extra received-amount row and has no
                    // tax-rate row, so list6 is not aligned row for row with list5.
                    if (mOmp_Yyrb_ResponseModel.TaxMonth != null)
                    {
                        // list6 also ends up with nine rows, the same count as list5, but the rows
                        // at equal positions differ. For example, index 3 holds waidai here and
                        // shuilv in list5.
                        List<BusinessIncomeBean1> taxMonthInfos = new List<BusinessIncomeBean1>();
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.shishou,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.shishouValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.shishouPercent
                        });
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.tangshi,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.tangshiValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.tangshiPercent
                        });
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.waimai,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.waimaiValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.waimaiPercent
                        });
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.waidai,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.waidaiValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.waidaiPercent
                        });
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.shuie,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.shuieValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.shuiePercent
                        });
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.shuihou,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.shuihouValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.shuihouPercent
                        });

                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.tangshis,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.tangshisValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.tangshisPercent
                        });
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.waimais,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.waimaisValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.waimaisPercent
                        });
                        taxMonthInfos.Add(new BusinessIncomeBean1
                        {
                            project = mOmp_Yyrb_ResponseModel.TaxMonth.waidais,
                            amount = mOmp_Yyrb_ResponseModel.TaxMonth.waidaisValue,
                            percent = mOmp_Yyrb_ResponseModel.TaxMonth.waidaisPercent
                        });
                        mBusinessDailyReturns.list6 = taxMonthInfos;
                    }
                    // The single BusinessDailyReturns is added only after all six sections are
                    // built. A throw in any section therefore returns null, never a half-filled
                    // report.
                    mBusinessDailyReturnsModel.list.Add(mBusinessDailyReturns);
                    return mBusinessDailyReturnsModel;
                }
                // Reached only when deserialisation gave null. An object with every section
                // missing still returns code "0" above, holding one entry with no lists set.
                return null;
            }
            catch (Exception E)
            {
                // Any exception, including a parse failure on one field, drops the whole report:
                // it is logged and null is returned.
                WebUtils.WriteLog("OmpReportApi - GetYyrbReport错误：", E.Source + E.InnerException + E.Message + E.StackTrace);
                // The exception details go only to WebUtils.WriteLog. The return value cannot show
                // whether parsing or mapping failed.
                return null;
            }
        }
        /// <summary>
        /// This builds the bill list report. It returns "-100" when there is no file content, null
        /// when there are no rows or on any error, and otherwise one entry per bill.
        /// </summary>
        public ApiModel<getBillReports> GetZdcxReport(string fileName)
        {
            // Same outer flow as the daily report: fetch, "-100" on no content, deserialise, map,
            // and null in every other case.
            try
            {
                string jsonValue = GetFileString(fileName);
                // A null from GetFileString, which means its fetch threw, also takes this branch.
                // So here "-100" covers both a timeout and a storage error.
                if (string.IsNullOrEmpty(jsonValue))
                {
                    return new ApiModel<getBillReports>
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                Omp_Zdcx_Report_ResponseModel mOmp_Zdcx_ResponseModel = JsonConvert.DeserializeObject<Omp_Zdcx_Report_ResponseModel>(jsonValue);
                // A bill list with no rows returns null, not an empty list with code "0".
                if (mOmp_Zdcx_ResponseModel != null && mOmp_Zdcx_ResponseModel.billinfos != null && mOmp_Zdcx_ResponseModel.billinfos.Detail_Collection != null && mOmp_Zdcx_ResponseModel.billinfos.Detail_Collection.Count > 0)
                {
                    ApiModel<getBillReports> mApiResponseConfig = new ApiModel<getBillReports>
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    // One getBillReports entry is added per bill row, in file order.
                    mApiResponseConfig.list = new List<getBillReports>();
                    foreach (Omp_Zdcx_Report_Item_ResponseModel item in mOmp_Zdcx_ResponseModel.billinfos.Detail_Collection)
                    {
                        // Each bill gets its own payment list. A null paynames leaves the list
                        // empty rather than null.
                        List<BillReportPayment> billReportPaymentList = new List<BillReportPayment>();
                        if (item.paynames != null)
                        {
                            // paynames is a comma-separated list of payment names. Empty segments
                            // are skipped, so "A,,B," yields two entries, A and B.
                            string[] paynameArr = item.paynames.Split(',');
                            foreach (var name in paynameArr)
                            {
                                if (!string.IsNullOrEmpty(name))
                                {
                                    billReportPaymentList.Add(new BillReportPayment
                                    {
                                        pmname = name
                                    });
                                }
                            }
                        }
                        // consumeamount comes from totalconsum and totalcollection from
                        // totalconsume. Both are strings read with double.Parse, so a null or
                        // non-numeric value throws and the whole report becomes null. paytime is
                        // parsed and rewritten in the fixed yyyy-MM-dd HH:mm:ss pattern, so any
                        // text DateTime.Parse accepts under the current culture comes out in one
                        // uniform form.
                        mApiResponseConfig.list.Add(new getBillReports
                        {
                            ognid = item.ognid,
                            billid = item.billid,
                            billno = item.billno,
                            tableno = item.tableno,
                            consumeamount = double.Parse(item.totalconsum),
                            paytime = DateTime.Parse(item.paytime).ToString("yyyy-MM-dd HH:mm:ss"),
                            totalcollection = double.Parse(item.totalconsume),
                            paymentList = billReportPaymentList,
                            invoiceflag = item.invoiceflag
                        });
                    }
                    return mApiResponseConfig;
                }
                return null;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("OmpReportApi - GetZdcxReport错误：", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                // As in every report method, an exception leads only to a log entry and a null
                // return. No error code is set.
                return null;
            }
        }
        /// <summary>
        /// This builds the detail of a single bill: header fields, payment pairs and the dish rows
        /// from all groups flattened into one list.
        /// </summary>
        public ApiModel<getBillReportDetails> GetZdmxReport(string fileName)
        {
            try
            {
                string jsonValue = GetFileString(fileName);
                // The "-100" model has no list. The code "0" result below always holds exactly one
                // detail entry.
                if (string.IsNullOrEmpty(jsonValue))
                {
                    return new ApiModel<getBillReportDetails>
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                Omp_Zdmx_Report_ResponseModel mOmp_Zdmx_ResponseModel = JsonConvert.DeserializeObject<Omp_Zdmx_Report_ResponseModel>(jsonValue);
                // Bill detail needs both the header table and at least one dish group. Without
                // either, the method returns null.
                if (mOmp_Zdmx_ResponseModel != null && mOmp_Zdmx_ResponseModel.Table1 != null && mOmp_Zdmx_ResponseModel.Tablix1 != null && mOmp_Zdmx_ResponseModel.Tablix1.Tablix1_RowGroup1_Collection != null && mOmp_Zdmx_ResponseModel.Tablix1.Tablix1_RowGroup1_Collection.Count > 0)
                {
                    // Exactly one getBillReportDetails is built. It holds the header fields, the
                    // payment pairs and a flat dish list.
                    ApiModel<getBillReportDetails> mApiResponseConfig = new ApiModel<getBillReportDetails>
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    mApiResponseConfig.list = new List<getBillReportDetails>();
                    getBillReportDetails billReportDetails = new getBillReportDetails();
                    // Dish rows from every group go into this one list in group order, so the
                    // grouping is lost.
                    billReportDetails.list = new List<BillReportsDetailsListItem>();
                    #region 基本信息
                    // Header fields are copied with no parsing or formatting, so their formats are
                    // whatever Table1 holds.
                    billReportDetails.billno = mOmp_Zdmx_ResponseModel.Table1.billno;
                    billReportDetails.tableno = mOmp_Zdmx_ResponseModel.Table1.tableno;
                    billReportDetails.payuser = mOmp_Zdmx_ResponseModel.Table1.payuser;
                    billReportDetails.useepname = mOmp_Zdmx_ResponseModel.Table1.useep;
                    billReportDetails.tables = mOmp_Zdmx_ResponseModel.Table1.tablenum;
                    billReportDetails.member = mOmp_Zdmx_ResponseModel.Table1.membernum;
                    billReportDetails.opentabletime = mOmp_Zdmx_ResponseModel.Table1.datetime;
                    billReportDetails.paytime = mOmp_Zdmx_ResponseModel.Table1.paytime;
                    billReportDetails.dishescount = mOmp_Zdmx_ResponseModel.Table1.dishesconsume;
                    billReportDetails.packing = mOmp_Zdmx_ResponseModel.Table1.packing;
                    billReportDetails.teaamount = mOmp_Zdmx_ResponseModel.Table1.teaamount;
                    billReportDetails.servicecount = mOmp_Zdmx_ResponseModel.Table1.serviceamount;
                    billReportDetails.noconsume = mOmp_Zdmx_ResponseModel.Table1.noconsume;
                    billReportDetails.consume = mOmp_Zdmx_ResponseModel.Table1.consume;
                    billReportDetails.dandiscountamount = mOmp_Zdmx_ResponseModel.Table1.dandiscountamounts;
                    billReportDetails.freeamount = mOmp_Zdmx_ResponseModel.Table1.giveamounts;
                    // The discount and member-benefit labels come from application resources, so
                    // this needs Application.Current and the two resource keys to be present.
                    billReportDetails.discountName = Application.Current.TryFindResource("str_strSpecialoffer").ToString();
                    // discountamount and ompHuiYuanPrice come from Table1 and are paired with the
                    // resource labels set just above them. If a resource key is missing,
                    // TryFindResource returns null, ToString throws, and the whole bill detail
                    // becomes null.
                    billReportDetails.discountamount = mOmp_Zdmx_ResponseModel.Table1.marketingamounts;
                    billReportDetails.ompHuiYuanName = Application.Current.TryFindResource("str_Memberbenefits").ToString();
                    billReportDetails.ompHuiYuanPrice = mOmp_Zdmx_ResponseModel.Table1.MembershipBenefitsAmount;
                    billReportDetails.orderDiscount = mOmp_Zdmx_ResponseModel.Table1.billzkamounts;
                    billReportDetails.changeamount = mOmp_Zdmx_ResponseModel.Table1.changeamount;
                    billReportDetails.invoiceflag = mOmp_Zdmx_ResponseModel.Table1.invoiceflag;
                    billReportDetails.businesstype = mOmp_Zdmx_ResponseModel.Table1.businesstype;
                    // notype and printflag are fixed for every bill detail built from a report
                    // file.
                    billReportDetails.notype = 0;
                    billReportDetails.printflag = 1;
                    #endregion
                    // pospaystr must not be null. Calling Split on it below would throw, and the
                    // whole bill detail would become null.
                    billReportDetails.billpays = new List<Billpays>();
                    // pospaystr is a comma-separated list of "name:id" pairs. Each non-empty pair
                    // is split at the colon into the payment name and the bill id, both trimmed.
                    // For example, "Cash: 12" gives name "Cash" and id "12".
                    string[] billpaysArr = mOmp_Zdmx_ResponseModel.Table1.pospaystr.Split(',');
                    foreach (var item in billpaysArr)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            // A pair with no colon leaves arr with one element, so arr[1] throws
                            // and the report is null. A pair with extra colons keeps only the
                            // first two parts, so "A:1:2" gives name "A" and id "1".
                            string[] arr = item.Split(':');
                            billReportDetails.billpays.Add(new Billpays
                            {
                                pmname = arr[0].Trim(),
                                billid = arr[1].Trim()
                            });
                        }
                    }
                    // Every group needs a non-null dishestype and row collection. A null at any
                    // level of the nested dishesname objects also throws and drops the bill.
                    foreach (Omp_Zdmx_Report_Tablix1_Collection_ResponseModel item in mOmp_Zdmx_ResponseModel.Tablix1.Tablix1_RowGroup1_Collection)
                    {
                        foreach (Omp_Zdmx_Report_Tablix1_Collection_Dishestype_Collection_ResponseModel dish in item.dishestype.Tablix1_RowGroup2_Collection)
                        {
                            // A dish row is kept if it has a name or a non-zero count. This drops
                            // the blank filler rows that appear in the grouped layout.
                            if (!string.IsNullOrEmpty(dish.dishesname.dishesname) || dish.dishesname.dishescount.dishescount != 0)
                            {
                                // ordertime is parsed into a DateTime here, not reformatted to a
                                // string the way paytime is in the bill list. The other fields are
                                // read out of nested wrapper objects that share their names.
                                billReportDetails.list.Add(new BillReportsDetailsListItem
                                {
                                    dishesname = dish.dishesname.dishesname,
                                    count = dish.dishesname.dishescount.dishescount,
                                    price = dish.dishesname.price.price,
                                    preferentialdishes = dish.dishesname.discount.discount,
                                    discountamounts = dish.dishesname.discountamounts.discountamounts,
                                    useepname = dish.dishesname.operatorer.operatorer,
                                    equipmentid = dish.dishesname.devicenumber.devicenumber,
                                    waiterepname = dish.dishesname.order.order,
                                    ordertime = DateTime.Parse(dish.dishesname.dttime.dttime),
                                    remark = dish.dishesname.remark.remark,
                                });
                            }
                        }
                    }
                    // The single detail entry is added only after all dish rows are collected.
                    mApiResponseConfig.list.Add(billReportDetails);
                    return mApiResponseConfig;
                }
                return null;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("OmpReportApi - GetZdmxReport错误：", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// Builds the dish sales report, with one getReports entry per row of dishestable. Values
        /// are copied with no parsing, so each one keeps the type the response model gives it. Like
        /// the other reports, it returns "-100" on no content and null on missing rows or any
        /// error.
        /// </summary>
        public ApiModel<getReports> GetCpxsReport(string fileName)
        {
            try
            {
                string jsonValue = GetFileString(fileName);
                if (string.IsNullOrEmpty(jsonValue))
                {
                    return new ApiModel<getReports>
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                Omp_Cpxs_Report_ResponseModel mOmp_Cpxs_ResponseModel = JsonConvert.DeserializeObject<Omp_Cpxs_Report_ResponseModel>(jsonValue);
                // A dish sales report with no rows returns null.
                if (mOmp_Cpxs_ResponseModel != null && mOmp_Cpxs_ResponseModel.dishestable != null && mOmp_Cpxs_ResponseModel.dishestable.Detail_Collection != null && mOmp_Cpxs_ResponseModel.dishestable.Detail_Collection.Count > 0)
                {
                    ApiModel<getReports> mApiResponseConfig = new ApiModel<getReports>
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    mApiResponseConfig.list = new List<getReports>();
                    foreach (Omp_Cpxs_Report_Item_ResponseModel item in mOmp_Cpxs_ResponseModel.dishestable.Detail_Collection)
                    {
                        // firstdishestype and seconddishestype fill fatherrcname and rcname, unit
                        // fills dnname, and salesvolume fills count. averageprice goes into
                        // avgprice and amounts into price.
                        mApiResponseConfig.list.Add(new getReports
                        {
                            fatherrcname = item.firstdishestype,
                            rcname = item.seconddishestype,
                            dishesno = item.dishesno,
                            dishesname = item.dishesname,
                            dnname = item.unit,
                            count = item.salesvolume,
                            avgprice = item.averageprice,
                            price = item.amounts,
                            storecategoryname = item.storecategoryname
                        });
                    }
                    return mApiResponseConfig;
                }
                return null;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("OmpReportApi - GetCpxsReport错误：", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// This builds the refund detail report, one entry per refunded dish row.
        /// </summary>
        public getReportsDetailsModel GetTcmxReport(string fileName)
        {
            try
            {
                string jsonValue = GetFileString(fileName);
                if (string.IsNullOrEmpty(jsonValue))
                {
                    return new getReportsDetailsModel
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                Omp_Tcmx_Report_ResponseModel mOmp_Tcmx_ResponseModel = JsonConvert.DeserializeObject<Omp_Tcmx_Report_ResponseModel>(jsonValue);
                // This report and the complimentary report below fill the same getReportsDetails
                // shape. For each report, ordertime, pretime and backtime come from different
                // source fields.
                if (mOmp_Tcmx_ResponseModel != null && mOmp_Tcmx_ResponseModel.Table1 != null && mOmp_Tcmx_ResponseModel.Table1.Detail_Collection != null && mOmp_Tcmx_ResponseModel.Table1.Detail_Collection.Count > 0)
                {
                    // code "0" is returned only when at least one refund row exists.
                    getReportsDetailsModel mApiResponseConfig = new getReportsDetailsModel
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    mApiResponseConfig.list = new List<getReportsDetails>();
                    // One getReportsDetails is built per refunded row. peramount goes to price and
                    // amount goes to totalprice.
                    foreach (Omp_Tcmx_Report_ResponseModel_Table1_Detail_Collection item in mOmp_Tcmx_ResponseModel.Table1.Detail_Collection)
                    {
                        // sendtime, recovetime and dbacktime fill ordertime, pretime and backtime.
                        // waiter fills waiterepname, grant fills epname and remark fills
                        // backremark, all copied without parsing.
                        mApiResponseConfig.list.Add(new getReportsDetails
                        {
                            waiterepname = item.waiter,
                            invoiceflag = item.invoiceflag,
                            ognid = item.ognid,
                            billid = item.billid,
                            billno = item.billno,
                            tableno = item.tableno,
                            dishesname = item.dishesname,
                            count = item.count,
                            price = item.peramount,
                            totalprice = item.amount,
                            ordertime = item.sendtime,
                            pretime = item.recovetime,
                            backtime = item.dbacktime,
                            epname = item.grant,
                            backremark = item.remark
                        });
                    }
                    return mApiResponseConfig;
                }
                return null;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("OmpReportApi - GetZcmxReport错误：", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// Builds the refund summary report from a file grouped in two levels, flattened into one
        /// getReports entry per sub-category row. It returns "-100" on no content, and null when
        /// there are no top-level groups or on any error.
        /// </summary>
        public ApiModel<getReports> GetTchzReport(string fileName)
        {
            try
            {
                string jsonValue = GetFileString(fileName);
                if (string.IsNullOrEmpty(jsonValue))
                {
                    return new ApiModel<getReports>
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                Omp_Tchz_Report_ResponseModel mOmp_Tchz_ResponseModel = JsonConvert.DeserializeObject<Omp_Tchz_Report_ResponseModel>(jsonValue);
                // The summary file is grouped by parent category and then by sub-category. Each
                // sub-category row becomes one flat getReports entry that carries its parent name.
                if (mOmp_Tchz_ResponseModel != null && mOmp_Tchz_ResponseModel.dishestable != null && mOmp_Tchz_ResponseModel.dishestable.Tablix1_RowGroup1_Collection != null && mOmp_Tchz_ResponseModel.dishestable.Tablix1_RowGroup1_Collection.Count > 0)
                {
                    ApiModel<getReports> mApiResponseConfig = new ApiModel<getReports>
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    mApiResponseConfig.list = new List<getReports>();
                    foreach (Omp_Tchz_Report_Collection_ResponseModel item in mOmp_Tchz_ResponseModel.dishestable.Tablix1_RowGroup1_Collection)
                    {
                        // Parent groups without sub-category rows are skipped, so a report made
                        // only of such groups returns code "0" with an empty list.
                        if(item.frcname!=null && item.frcname.Tablix1_rcname1_Collection != null && item.frcname.Tablix1_rcname1_Collection.Count > 0)
                        {
                            foreach (var rc in item.frcname.Tablix1_rcname1_Collection)
                            {
                                // count and price are strings in the file and are read with
                                // double.Parse. rc.dishesno and its nested dishesname and dnname
                                // objects must all be non-null, or the throw makes the whole
                                // report null. avgprice and storecategoryname are left unset here.
                                mApiResponseConfig.list.Add(new getReports
                                {
                                    fatherrcname = item.frcname.frcname,
                                    rcname = rc.rcname,
                                    dishesno = rc.dishesno.dishesno,
                                    dishesname = rc.dishesno.dishesname.dishesname,
                                    dnname = rc.dishesno.dishesname.dnname.dnname,
                                    count = double.Parse(rc.dishesno.dishesname.dnname.counts.counts),
                                    price = double.Parse(rc.dishesno.dishesname.dnname.amounts.amounts),
                                });
                            }
                        }
                        
                    }
                    return mApiResponseConfig;
                }
                return null;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("OmpReportApi - GetTchzReport错误：", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// This builds the complimentary-dish detail report. Here the count is the given quantity,
        /// and the reason and authoriser fill the remark and employee fields.
        /// </summary>
        public getReportsDetailsModel GetZcmxReport(string fileName)
        {
            try
            {
                string jsonValue = GetFileString(fileName);
                if (string.IsNullOrEmpty(jsonValue))
                {
                    return new getReportsDetailsModel
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                Omp_Zcmx_Report_ResponseModel mOmp_Zcmx_ResponseModel = JsonConvert.DeserializeObject<Omp_Zcmx_Report_ResponseModel>(jsonValue);
                // Rows are read from table1 here, spelled in lower case, while the refund detail
                // report reads Table1.
                if (mOmp_Zcmx_ResponseModel != null && mOmp_Zcmx_ResponseModel.table1 != null && mOmp_Zcmx_ResponseModel.table1.Detail_Collection != null && mOmp_Zcmx_ResponseModel.table1.Detail_Collection.Count > 0)
                {
                    getReportsDetailsModel mApiResponseConfig = new getReportsDetailsModel
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    mApiResponseConfig.list = new List<getReportsDetails>();
                    // averageprice goes to price and givefoodtime to backtime. sendtime and
                    // recovetime fill ordertime and pretime, as in the refund detail report.
                    foreach (Omp_Zcmx_Report_ResponseModel_Table1_Detail_Collection item in mOmp_Zcmx_ResponseModel.table1.Detail_Collection)
                    {
                        mApiResponseConfig.list.Add(new getReportsDetails
                        {
                            waiterepname = item.waiter,
                            invoiceflag = item.invoiceflag,
                            ognid = item.ognid,
                            billid = item.billid,
                            billno = item.billno,
                            tableno = item.tableno,
                            dishesname = item.dishesname,
                            count = item.givecount,
                            price = item.averageprice,
                            totalprice = item.amount,
                            ordertime = item.sendtime,
                            pretime = item.recovetime,
                            backtime = item.givefoodtime,
                            epname = item.certigier,
                            backremark = item.givereason
                        });
                    }
                    return mApiResponseConfig;
                }
                return null;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("OmpReportApi - GetZcmxReport错误：", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// Builds the complimentary summary report with the same two-level flattening as
        /// GetTchzReport. The one difference is that counts and amounts sit one level deeper, under
        /// dnname.praname.
        /// </summary>
        public ApiModel<getReports> GetZchzReport(string fileName)
        {
            try
            {
                string jsonValue = GetFileString(fileName);
                if (string.IsNullOrEmpty(jsonValue))
                {
                    return new ApiModel<getReports>
                    {
                        code = "-100",
                        msg = ""
                    };
                }
                Omp_Zchz_Report_ResponseModel mOmp_Zchz_ResponseModel = JsonConvert.DeserializeObject<Omp_Zchz_Report_ResponseModel>(jsonValue);
                if (mOmp_Zchz_ResponseModel != null && mOmp_Zchz_ResponseModel.dishestable != null && mOmp_Zchz_ResponseModel.dishestable.Tablix1_RowGroup1_Collection != null && mOmp_Zchz_ResponseModel.dishestable.Tablix1_RowGroup1_Collection.Count > 0)
                {
                    ApiModel<getReports> mApiResponseConfig = new ApiModel<getReports>
                    {
                        code = "0",
                        msg = "",
                        jsonData = fileName
                    };
                    mApiResponseConfig.list = new List<getReports>();
                    foreach (Omp_Zchz_Report_Collection_ResponseModel item in mOmp_Zchz_ResponseModel.dishestable.Tablix1_RowGroup1_Collection)
                    {
                        // Parent groups without sub-category rows are skipped, the same as in the
                        // refund summary.
                        if (item.frcname != null && item.frcname.Tablix1_rcname1_Collection != null && item.frcname.Tablix1_rcname1_Collection.Count > 0)
                        {
                            foreach (var rc in item.frcname.Tablix1_rcname1_Collection)
                            {
                                // count and price come from strings read through praname with
                                // double.Parse. A null praname or a non-numeric value throws, and
                                // the whole report becomes null.
                                mApiResponseConfig.list.Add(new getReports
                                {
                                    fatherrcname = item.frcname.frcname,
                                    rcname = rc.rcname,
                                    dishesno = rc.dishesno.dishesno,
                                    dishesname = rc.dishesno.dishesname.dishesname,
                                    dnname = rc.dishesno.dishesname.dnname.dnname,
                                    count = double.Parse(rc.dishesno.dishesname.dnname.praname.counts.counts),
                                    price = double.Parse(rc.dishesno.dishesname.dnname.praname.amounts.amounts),
                                });
                            }
                        }
                    }
                    return mApiResponseConfig;
                }
                return null;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("OmpReportApi - GetZchzReport错误：", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// 获取报表文件内容
        /// </summary>
        /// <param name="fileName">报表文件名</param>
        /// <returns>报表文件内容</returns>
        private string GetFileString(string fileName)
        {
            // The whole wait is inside one try. An exception from the config lookup or from any
            // fetch ends polling at once and returns null, which every caller treats the same as
            // empty content.
            try
            {
                string jsonValue = "";

                int timeOut = 60;
                // The report timeout comes from the api config entry named "ompreport", matched
                // case-insensitively on the config side only by lowering its name. Without that
                // entry the wait is 60 seconds. The value is read as seconds.
                var apiConfig = Public.apiConfig.Find(s => s.name.ToLower() == "ompreport");
                // A found entry replaces the default even when its timeout is zero or negative. A
                // negative value stops the loop after the first empty fetch.
                if (apiConfig != null)
                {
                    timeOut = apiConfig.timeout;
                }

                // Elapsed time is measured from here with DateTime.Now. It includes the time spent
                // inside each fetch, not just the sleeps.
                DateTime begin = DateTime.Now;

                //循环1分钟获取报表OSS内容
                while (true)
                {
                    // Each pass fetches the whole file again. A null or empty result counts as not
                    // ready yet.
                    jsonValue = ALiOSSHelper.GetFileString(fileName);
                    if (!string.IsNullOrEmpty(jsonValue))
                    {
                        break;
                    }

                    // The timeout check comes after the fetch, so once the loop starts at least
                    // one fetch happens. A fetch that starts just before the deadline is still
                    // used. With the default of 60 seconds and quick fetches, about 61 attempts
                    // are made before giving up.
                    if ((DateTime.Now - begin).TotalSeconds > timeOut)
                    {
                        break;
                    }

                    // Thread.Sleep blocks the calling thread for one second between attempts.
                    // Every report method therefore blocks its caller for up to the whole timeout
                    // when the file is not there.
                    System.Threading.Thread.Sleep(1000);
                }


                // When the timeout expires without content, this is still the empty string from
                // the last fetch, so callers see it as "no file" rather than as an error.
                return jsonValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// This requests a storage task ID from the report center. The request body is the request
        /// model serialised to JSON, and the HTTP method is taken from requestModel.method.
        /// </summary>
        public Omp_OssUUID_Report_ResponseModel GetOssUuid(Omp_OssUUID_Report_RequestModel requestModel)
        {
            try
            {
                // The full URL is OmpReportUrl followed by the fixed path. The remaining Get
                // arguments, "utf-8" and two false flags, are passed through unchanged.
                return this.Get<Omp_OssUUID_Report_ResponseModel>(OmpReportUrl + "/ixletix-reportcenter/data/getUuidForOSSTask.do", requestModel.method, JsonConvert.SerializeObject(requestModel), false, "utf-8", false);
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("[OmpReportApi]", "GetOssUuid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                // There is no "-100" case here: the base call's result is returned as is, and any
                // exception gives null after logging.
                return null;
            }
        }

    }
}
