/*
 * Describes one dish line with ids, names, a unit and remark, three double counts, several int
 * flags and an optional list of Toppings.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class BackDishesClass
    {

        public int returnnoauthorize { get; set; }

        public int givenoauthorize { get; set; }

        public int dishesId { get; set; }

        public string dishesNo { get; set; }

        public string dishesName { get; set; }

        public double dishesCount { get; set; }

        public double dishesCountCz { get; set; }

        public string dishesUnit { get; set; }

        /// <summary>
        /// backDishesCount is separate from dishesCount and dishesCountCz, and nothing here keeps
        /// the three consistent.
        /// </summary>
        public double backDishesCount { get; set; }

        public string dishesRemark { get; set; }

        public int isnoweighing { get; set; }

        public string billdetailedid { get; set; }

        public int packageflag { get; set; }
        /// <summary>
        /// AlreadydishesFuFlag is a bool, unlike the int flags beside it.
        /// </summary>
        public bool AlreadydishesFuFlag { get; set; }
        public string packageitemid { get; set; }
        /// <summary>
        /// 退菜的附属菜品
        /// </summary>
        public List<Toppings> toppings { get; set; }
        public string spellfooddetailedid { get; set; }
    }
}
