// Stand-in for the cloud server's Meituan side at the till. Group-buy coupons (AddMeituanCoupons:
// the coupons a guest bought in one order, each with its own code): the till prepares a code
// ("mt.prepare": the deal and how many of the order's coupons are unused), uses some on a bill
// ("mt.consume": the code and, for more than one, further unused coupons of the order), checks one
// ("mt.queryById") and cancels a use ("mt.cancel", or "appletRefund" with "mtCoupon"); "44444" is
// the refusal the settle screens read. Flash-pay orders (AddFlashPayOrder: a guest paid a bill in the
// Meituan app): the till reads one ("sh.orderQueryById": status 10 paid, 30 refunded), its dues
// ("sh.queryTradeDetail") and refunds it ("sh.orderRefund": refundStatus 1); the serial numbers
// the till has settled are kept so that one is not settled twice ("serialno.exist", "serialno.set").
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubGroupCoupon
        {
            public string Code, Title, BillNo, UseTime;
            public int DealId;
            public double DealValue, BuyPrice;
            public bool Used;
        }

        private class StubFlashPayOrder
        {
            public string OrderId, DpOrderCode, Phone;
            public double OriginalAmount, UserPayAmount, Dues;
            public bool Refunded;
            public long PayTime;
        }

        private readonly List<StubGroupCoupon> groupCoupons = new List<StubGroupCoupon>();
        private readonly Dictionary<string, StubFlashPayOrder> flashPayOrders = new Dictionary<string, StubFlashPayOrder>();
        private readonly HashSet<string> settledSerials = new HashSet<string>();

        /// <summary>A guest bought coupons of a Meituan deal (value at the till, price paid), one per code.</summary>
        public void AddMeituanCoupons(string title, double dealValue, double buyPrice, params string[] codes)
        {
            lock (sync)
            {
                int dealId = groupCoupons.Select(c => c.DealId).DefaultIfEmpty(0).Max() + 1;
                foreach (string code in codes)
                    groupCoupons.Add(new StubGroupCoupon { Code = code, Title = title, DealId = dealId, DealValue = dealValue, BuyPrice = buyPrice });
            }
        }

        /// <summary>A guest paid a flash-pay order in the Meituan app: the bill's amount, what the guest paid and what the shop is due.</summary>
        public void AddFlashPayOrder(string orderId, string phone, double originalAmount, double userPayAmount, double dues)
        {
            lock (sync)
                flashPayOrders[orderId] = new StubFlashPayOrder
                {
                    OrderId = orderId, DpOrderCode = "DP" + orderId, Phone = phone, OriginalAmount = originalAmount,
                    UserPayAmount = userPayAmount, Dues = dues, PayTime = DateTimeOffset.Now.ToUnixTimeMilliseconds()
                };
        }

        private StubGroupCoupon GroupCoupon(string code)
        {
            return groupCoupons.FirstOrDefault(c => c.Code == (code ?? ""));
        }

        /// <summary>The unused coupons of the same order (deal) as a coupon, itself first.</summary>
        private List<StubGroupCoupon> UnusedOfOrder(StubGroupCoupon coupon)
        {
            return groupCoupons.Where(c => c.DealId == coupon.DealId && !c.Used).OrderBy(c => c == coupon ? 0 : 1).ToList();
        }

        /// <summary>Cancels the use of a coupon (on the bill, when given); the refusal text, or null.</summary>
        private string CancelGroupCoupon(string code, string billNo)
        {
            var coupon = GroupCoupon(code);
            if (coupon == null || !coupon.Used)
                return "coupon " + code + " is not used";
            if (!string.IsNullOrEmpty(billNo) && coupon.BillNo != billNo)
                return "coupon " + code + " was used on bill " + coupon.BillNo + ", not " + billNo;
            coupon.Used = false;
            coupon.BillNo = coupon.UseTime = null;
            return null;
        }

        void RegisterGroupBuy()
        {
            Handle("mt.prepare", biz =>
            {
                var coupon = GroupCoupon((string)biz["couponcode"]);
                if (coupon == null || coupon.Used)
                    return new { code = "1", msg = "coupon " + biz["couponcode"] + " is unknown or already used" };
                return new
                {
                    code = "0",
                    msg = "",
                    info = new
                    {
                        count = UnusedOfOrder(coupon).Count, couponBuyPrice = coupon.BuyPrice, couponCancelStatus = 0, couponCode = coupon.Code,
                        dealId = coupon.DealId, dealTitle = coupon.Title, dealValue = coupon.DealValue, dealPrice = coupon.BuyPrice,
                        message = "", minConsume = 1, result = 0, volume = 0, singleValue = coupon.DealValue
                    }
                };
            });

            Handle("mt.consume", biz =>
            {
                var coupon = GroupCoupon((string)biz["couponcode"]);
                int count = (int?)biz["count"] ?? 0;
                if (coupon == null || coupon.Used)
                    return new { code = "1", msg = "coupon " + biz["couponcode"] + " is unknown or already used" };
                var unused = UnusedOfOrder(coupon);
                if (count <= 0 || count > unused.Count)
                    return new { code = "1", msg = "only " + unused.Count + " coupons of the order are unused, " + count + " asked" };
                var used = unused.Take(count).ToList();
                foreach (var c in used)
                {
                    c.Used = true;
                    c.BillNo = (string)biz["out_bill_no"];
                    c.UseTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                return new
                {
                    code = "0",
                    msg = "",
                    info = new { couponCodes = used.Select(c => c.Code).ToList(), dealTitle = coupon.Title, dealid = coupon.DealId, dealValue = coupon.DealValue, message = "", poiid = (string)biz["ename"], result = 0 }
                };
            });

            Handle("mt.queryById", biz =>
            {
                var coupon = GroupCoupon((string)biz["couponcode"]);
                if (coupon == null)
                    return new { code = "1", msg = "no coupon " + biz["couponcode"] };
                return new
                {
                    code = "0",
                    msg = "",
                    info = new
                    {
                        couponBuyPrice = coupon.BuyPrice, couponCancelStatus = coupon.Used ? 1 : 0, couponCode = coupon.Code,
                        couponStatusDesc = coupon.Used ? "已验证" : "未验证", couponUseTime = coupon.UseTime, dealTitle = coupon.Title,
                        dealValue = coupon.DealValue, isVoucher = false, dealId = coupon.DealId, volume = 0, singleValue = coupon.DealValue
                    }
                };
            });

            Handle("mt.cancel", biz =>
            {
                string refusal = CancelGroupCoupon((string)biz["couponcode"], (string)biz["out_bill_no"]);
                if (refusal != null)
                    return new { code = "44444", msg = refusal };
                return new { code = "0", msg = "", info = new { message = "", result = 0 } };
            });

            Handle("sh.orderQueryById", biz =>
            {
                StubFlashPayOrder order;
                if (!flashPayOrders.TryGetValue((string)biz["orderId"] ?? "", out order))
                    return new { code = "1", msg = "no flash-pay order " + biz["orderId"] };
                return new
                {
                    code = "0",
                    msg = "",
                    data = new
                    {
                        data = new
                        {
                            payTime = order.PayTime, phoneNo = order.Phone, dpOrderCode = order.DpOrderCode, serialNumber = order.OrderId,
                            status = order.Refunded ? 30 : 10, originalAmount = order.OriginalAmount, userPayAmount = order.UserPayAmount,
                            activityAmount = Math.Round(order.OriginalAmount - order.UserPayAmount, 2), canConfirm = !order.Refunded, canRefund = !order.Refunded
                        }
                    }
                };
            });

            Handle("sh.queryTradeDetail", biz =>
            {
                var order = flashPayOrders.Values.FirstOrDefault(o => o.DpOrderCode == (string)biz["dpOrderCode"]);
                if (order == null)
                    return new { code = "1", msg = "no flash-pay order " + biz["dpOrderCode"] };
                return new { code = "0", msg = "", data = new { data = new { dues = order.Dues } } };
            });

            Handle("sh.orderRefund", biz =>
            {
                var order = flashPayOrders.Values.FirstOrDefault(o => o.DpOrderCode == (string)biz["dpOrderCode"]);
                if (order == null)
                    return new { code = "1", msg = "no flash-pay order " + biz["dpOrderCode"] };
                if (order.Refunded)
                    return new { code = "0", msg = "", data = new { data = new { refundStatus = 2, refundMsg = "order " + order.OrderId + " was already refunded" } } };
                order.Refunded = true;
                return new { code = "0", msg = "", data = new { data = new { refundStatus = 1, refundMsg = "" } } };
            });

            // code 0: the number is not settled yet.
            Handle("serialno.exist", biz =>
            {
                string number = (string)biz["serialno"] ?? "";
                return settledSerials.Contains(number) ? new { code = "1", msg = "serial number " + number + " is already settled" } : new { code = "0", msg = "" };
            });

            Handle("serialno.set", biz =>
            {
                string number = (string)biz["serialno"] ?? "";
                if (number.Length == 0 || !settledSerials.Add(number))
                    return new { code = "1", msg = "serial number " + number + " is missing or already settled" };
                return new { code = "0", msg = "" };
            });
        }
    }
}
