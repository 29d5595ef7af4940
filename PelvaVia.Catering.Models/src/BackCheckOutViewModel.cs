/*
 * Gathers bill-level values in flat form: int flags, string ids and amounts, an AddTime timestamp,
 * a list of dish rows and a list of payments.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class BackCheckOutViewModel
    {
        //员工餐标志
        public int staffmealflag { get; set; }
        //是否提示自动打印
        public int printflag { get; set; }
        //是否开启自动开发票
        public int invoiceflag { get; set; }

        public int channels { get; set; }

        public int appPayInAdvanceOrder { get; set; }

        public string BillId { get; set; }

        public string TableName { get; set; }

        public string TableNumber { get; set; }

        public string BillType { get; set; }

        //空餐类型
        public string KcType { get; set; }

        public string BillNumber { get; set; }

        /// <summary>
        /// Money is a string while InvoicePrice is a double, so any sum across the two needs
        /// parsing first.
        /// </summary>
        public string Money { get; set; }

        public DateTime AddTime { get; set; }

        public string MemberNumber { get; set; }

        public string Payment { get; set; }

        public string PaymentId { get; set; }

        public string MealPeriodId { get; set; }

        /// <summary>
        /// DishList starts as an empty list, so rows can be added without a null check. PaymentList
        /// has no initializer and stays null until it is assigned.
        /// </summary>
        public List<BackCheckOutDishViewModel> DishList { get; set; } = new List<BackCheckOutDishViewModel>();

        public List<CounterBillPay> PaymentList { get; set; }
        public double InvoicePrice { get; set; }
    }
}
