using System;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
        /// <summary>
        /// Request body for a coupon lookup by its raw scan result.
        /// </summary>
        public class CouponQuery
        {
            public string couponcode { get; set; }//扫码结果（佐证卡券识别结果或条形码识别结果等，视扫码种类而定）
        }

        public class VirCoupon
        {
            public String couponcode { get; set; }//券码（即有效身份证明，由客户自定义，系统通用。三方可据此码进行验券）
            /// <summary>
            /// The number of uses taken under this one code.
            /// </summary>
            public int count { get; set; }        //使用数量
            public string eid { get; set; }       //外卖中的点单入口 1，美团（当使用不同的外卖平台时，根据外卖平台不同分别传参数）
            public string ename { get; set; }     //订单来源 （傍晚订单 不同使用不同的平台 就需要 不同外卖平台不同参数）
            public string eorderid { get; set; }  //外卖订单号  （美团外卖的订单id）
            public string out_bill_no { get; set; }//外卖账单流水号（三方内部单据的唯一id。代表核销唯一一次请求）
            public double deal_price { get; set; }//外卖单总价
        }

        /// <summary>
        /// 取消核销
        /// </summary>
        public class CancelBizcont
        {
        }

        /// <summary>
        /// 撤销/退单 返回结果
        /// </summary>
        public class CancelResult
        {
            public string message { get; set; }//true 说明 （撤销结果的文字说明）
            public int result { get; set; }//true 撤销结果（1正常，其他为异常）
        }

        /// <summary>
        /// 卡券详情或状态接口
        /// </summary>
        public class CouponCodeReq
        {
            /// <summary>
            /// Spelled couponCode, unlike couponcode above; with default naming the property name
            /// is the JSON key, so changing its case changes the key sent.
            /// </summary>
            public string couponCode { get; set; }//true 券码（即有效身份证明，由客户自定义，系统通用。三方可据此码进行验券）
        }
}
