/*
 * Builds the grouped list of payment methods for the payment screen from the flat list that
 * BasicDataService returns. Entries are optionally limited to one usage channel, type 11 is
 * dropped, and the rest are grouped by type into PaymentModel entries, with coupon entries (type
 * 8) grouped by their bcId when one is set. Type 2 entries are skipped and replaced by a single
 * synthetic group appended last. Group captions come from application resources through
 * GetPaymentTypeName, and any exception during the build gives null.
 */
using Pelvavia.Catering.Api.Payment;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Payment;
using PelvaVia.Catering.Service.BasicData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelvaVia.Catering.Service.Payment
{
    /// <summary>
    /// Has no fields; each GetPaymentList call creates its own BasicDataService.
    /// </summary>
    public class PaymentService
    {
        /// <summary>
        /// 获取付款方式列表
        /// </summary>
        /// <param name="isFilter"> 是否需要筛选只有POS机能用的类型 </param>
        /// <returns></returns>
        public List<PaymentModel> GetPaymentList(bool isFilter = false, bool isBlock = true)
        {
            try
            {
                List<PaymentModel> paymentList = new List<PaymentModel>();
                // A null result from the data service is passed on as null rather than as an empty
                // list.
                var payList = new BasicDataService().GetPayment(null, isBlock, true);
                if (payList == null)
                {
                    return null;
                }
                if (isFilter)
                {
                    // The usechannel string is matched as ",1,", so only entries whose channel
                    // list contains 1 between commas, or with no channel list, survive the filter.
                    // This reassigns payList.list on the object the service returned.
                    payList.list = payList.list.Where(s => s.usechannel == null || s.usechannel.Contains(",1,")).ToList();
                }
                // Type 11 entries never appear in the result.
                var r = payList.list.Where(o => o.pmtype != 11).ToList();

                if (r != null)
                {
                    // Groups appear in the order their first entry is met, so the source order
                    // decides the display order.
                    foreach (payment item in r)
                    {
                        // Type 2 entries from the source are dropped; the single hard-coded type 2
                        // group added after the loop stands in for them.
                        if (item.pmtype == 2)//挂账最后单独添加
                        {
                            continue;
                        }
                        if (item.pmtype == 8)
                        {
                            //#5518优惠券优化
                            //加PaymentParentTypeId == 8条件防止与付款方式ID冲突
                            if (item.bcId != 0)
                            {
                                if (0 == paymentList.Where(s => s.PaymentTypeId == item.bcId && s.PaymentParentTypeId == 8).Count())
                                {
                                    paymentList.Add(new PaymentModel()
                                    {
                                        PaymentParentTypeId = 8,
                                        PaymentTypeId = item.bcId,
                                        PaymentTypeName = item.bcName,
                                        PaymentList = new List<payment>()
                                    });
                                }
                                // The group was created just above if it was missing, so First
                                // always finds it.
                                paymentList.Where(s => s.PaymentTypeId == item.bcId && s.PaymentParentTypeId == 8).First().PaymentList.Add(item);
                            }
                            else
                            {
                                //添加父类
                                if (0 == paymentList.Where(s => s.PaymentTypeId == item.pmtype && s.PaymentParentTypeId == 0).Count())
                                {
                                    paymentList.Add(new PaymentModel()
                                    {
                                        PaymentTypeId = item.pmtype,
                                        PaymentTypeName = GetPaymentTypeName(item.pmtype),
                                        PaymentList = new List<payment>()
                                    });
                                }
                                //过滤列表区分平台
                                //具备有两张券付款方式的账单应取付款方式类型对应的第一张付款方式
                                paymentList.Where(s => s.PaymentTypeId == item.pmtype && s.PaymentParentTypeId == 0).First().PaymentList.Add(item);
                            }
                            // Coupons take no part in the generic grouping below.
                            continue;
                        }

                        // The group is created before the type 7 filter, so a type 7 group can end
                        // up with an empty PaymentList.
                        if (0 == paymentList.Where(s => s.PaymentTypeId == item.pmtype && s.PaymentParentTypeId == 0).Count())
                        {
                            paymentList.Add(new PaymentModel()
                            {
                                PaymentTypeId = item.pmtype,
                                PaymentTypeName = GetPaymentTypeName(item.pmtype),
                                PaymentList = new List<payment>()
                            });
                        }
                        //特殊操作，将微信和支付宝的汇总到一处
                        if ((item.pmid == 11 || item.pmid == 22)
                            || item.pmtype != 7)//过滤支付宝和微信
                        {
                            //过滤列表区分平台
                            paymentList.Where(s => s.PaymentTypeId == item.pmtype && s.PaymentParentTypeId == 0).First().PaymentList.Add(item);
                        }
                    }

                    //加上挂账的付款方式
                    paymentList.Add(new PaymentModel()
                    {
                        PaymentTypeId = 2,
                        PaymentTypeName = GetPaymentTypeName(2),
                        PaymentList = new List<payment>() { new payment() { pmname = GetPaymentTypeName(2) } }
                    });
                }


                return paymentList;
            }
            catch (Exception)
            {
                // Any exception, such as a null list inside payList, makes the whole result null.
                return null;
            }
        }

        /// <summary>
        /// 付款方式默认类
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        private string GetPaymentTypeName(int typeId)
        {
            // Maps a payment type id to its resource caption; unknown ids fall back to the number
            // as text, so 5 gives "5".
            switch (typeId)
            {
                case 1:
                    return Application.Current.TryFindResource("str_CashClass").ToString();
                case 2:
                    return Application.Current.TryFindResource("str_djbg_dgtch1").ToString();
                case 3:
                    return Application.Current.TryFindResource("str_Mobilepayment").ToString();
                case 4:
                    return Application.Current.TryFindResource("tuanGou").ToString();
                case 7:
                    return Application.Current.TryFindResource("paymentType_1").ToString();//第三方付款
                case 12:
                    return Application.Current.TryFindResource("str_BankcardType").ToString();
                case 8:
                    return Application.Current.TryFindResource("str_CouponType").ToString();
                case 9:
                    return Application.Current.TryFindResource("str_Othercategories").ToString();
                case 6:
                    return Application.Current.TryFindResource("str_Creditaccountconsumption").ToString();
                case 13:
                    return Application.Current.TryFindResource("str_Instantchargeconsumption").ToString();
                case 10:
                    return Application.Current.TryFindResource("paymentType_2").ToString();
                default:
                    return typeId.ToString();
            }
        }
    }
}
