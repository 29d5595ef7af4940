/*
 * Flat record for one dish row: integer flags, an id and code, a name and unit, two double counts,
 * string ids for a bill detail and a package item, and a list of Toppings.
 */
using System.Collections.Generic;
namespace PelvaVia.Catering.Models
{
    public class ButtonconSearchDishesClass
    {
        public int returnnoauthorize { get; set; }

        public int givenoauthorize { get; set; }

        public int SearchDishesId { get; set; }

        public string SearchDishesNo { get; set; }

        public string SearchDishesname { get; set; }

        /// <summary>
        /// Both counts are double, so fractional quantities such as 0.5 pass through without
        /// rounding.
        /// </summary>
        public double SearchDishesCount { get; set; }

        public double SearchDishesCountCz { get; set; }

        public string SearchDishesUnit { get; set; }

        public string billdetailedid { get; set; }

        public int isnoweighing { get; set; }

        public int packageflag { get; set; }

        public bool AlreadydishesFuFlag { get; set; }

        public string packageitemid { get; set; }

        public List<Toppings> toppings { get; set; }
    }
}
