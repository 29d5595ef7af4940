/*
 * Holds one Spellfood entry with its SpellfoodDetail list plus price, hotpot, menu and remark
 * fields, and offers Clone so a copy's detail list can be edited without changing the source.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.DishesModel
{
    /// <summary>
    /// 拼菜
    /// </summary>
    public class Spellfood
    {
        /// <summary>
        /// 拼菜ID
        /// </summary>
        public int spellfoodid { get; set; }
        /// <summary>
        /// 拼菜编号
        /// </summary>
        public string spellfoodno { get; set; }
        public string spellfoodname { get; set; }
        public int spellfoodflag { get; set; }
        public int spellfoodcount { get; set; }
        public int tablespellfoodpack { get; set; }
        public int isdenominated { get; set; }
        /// <summary>
        /// 拼菜可用标志(1、全售卖；2、仅非开台售卖；3、仅开台售卖)
        /// </summary>
        public int applicableflag { get; set; }
        /// <summary>
        /// 拼菜详情
        /// </summary>
        public List<SpellfoodDetail> spellfooddetaildishes { get; set; }
        public int storecategoryid { get; set; }
        public double price { get; set; }
        public int hotpottype { get; set; }
        public int hotpotflag { get; set; }
        public string hotpotphotourl { get; set; }
        public int recccid { get; set; }
        public int order { get; set; }
        public string spellfooddetailedid { get; set; }
        public int menuid { get; set; }
        public string remark { get; set; }
        public string remarkTemp { get; set; }
        public int detailStatus { get; set; }

        /// <summary>
        /// 直播预约单id
        /// </summary>
        public string involveid { get; set; }

        public object Clone()
        {
            // The shallow copy shares every reference field, including spellfooddetaildishes,
            // until the next step replaces it.
            Spellfood dishes = (Spellfood)MemberwiseClone();
            // A null or empty detail list stays shared as is; only a non-empty one is rebuilt,
            // e.g. three details yield a new list of three cloned details.
            if (spellfooddetaildishes != null && spellfooddetaildishes.Count > 0)
            {
                dishes.spellfooddetaildishes = new List<SpellfoodDetail>();
                foreach (SpellfoodDetail spdishes in spellfooddetaildishes)
                {
                    // Each detail is cloned, so changing a copied detail's dishesid or dnid leaves
                    // the source intact.
                    dishes.spellfooddetaildishes.Add((SpellfoodDetail)spdishes.Clone());
                }
            }
            return dishes;
        }
    }

    /// <summary>
    /// 拼菜详情
    /// </summary>
    public class SpellfoodDetail
    {
        public int spellfoodid { get; set; }
        public int dishesid { get; set; }
        public int dnid { get; set; }
        public Dishes dishes { get; set; }
        /// <summary>
        /// Shallow: the copy still points to the same Dishes object, so editing copy.dishes also
        /// changes the source's detail.
        /// </summary>
        public object Clone()
        {
            return (SpellfoodDetail)MemberwiseClone();
        }
    }
}
