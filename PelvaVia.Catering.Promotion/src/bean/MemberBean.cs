/*
 * Holds a member's card number, grade and coupon list for promotion work, with get/set methods
 * over the same properties.
 */
using PelvaVia.Catering.Models;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class MemberBean
    {
        public string cno { get; set; }
        /// <summary>
        /// grade is kept as a string, so it has to be parsed before any numeric comparison.
        /// </summary>
        public string grade { get; set; }
        public List<HighGradeCouponBean> coupons  { get; set; }
        public string getCno()
        {
            return cno;
        }

        public void setCno(string cno)
        {
            this.cno = cno;
        }

        public string getGrade()
        {
            return grade;
        }

        public void setGrade(string grade)
        {
            this.grade = grade;
        }

        public List<HighGradeCouponBean> getCoupons()
        {
            return coupons;
        }

        public void setCoupons(List<HighGradeCouponBean> coupons)
        {
            this.coupons = coupons;
        }
    }
}
