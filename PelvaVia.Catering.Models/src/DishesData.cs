/*
 * Holds one dish line, mostly as strings: number, names, price, amount, statuses, practice, remark
 * and package name. count, typeCount and withdrawmoney are double and ditailno is int. The
 * constructor sets every string to an empty string and every number to 0, so a new instance has no
 * null property until a caller assigns one.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class DishesData
    {
        public int ditailno { get; set; }

        public string dishesno { get; set; }

        public string dishesname { get; set; }

        public string dnname { get; set; }

        /// <summary>
        /// price and amount are text, so arithmetic on them needs parsing first, unlike count.
        /// </summary>
        public string price { get; set; }

        public double count { get; set; }

        public string amount { get; set; }

        public string detailstatus { get; set; }

        public string practiceName { get; set; }

        public string remark { get; set; }

        public string rcname { get; set; }

        public string freestatus { get; set; }

        public string countalias { get; set; }

        public double typeCount { get; set; }

        public double withdrawmoney { get; set; }

        public string packgename { get; set; }

        public DishesData()
        {
            ditailno = 0;
            dishesno = "";
            dishesname = "";
            dnname = "";
            price = "";
            count = 0;
            amount = "";
            detailstatus = "";
            practiceName = "";
            remark = "";
            rcname = "";
            freestatus = "";
            countalias = "";
            typeCount = 0;
            this.withdrawmoney = 0;
            packgename = "";
        }
    }
}
