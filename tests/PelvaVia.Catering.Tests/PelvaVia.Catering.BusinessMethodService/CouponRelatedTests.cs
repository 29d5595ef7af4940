/*
 * Checks CouponRelatedClass's per-item coupon rules: whether an item still counts toward a special
 * offer, how many units a coupon may use, which bill-detail id is recorded, and how GetDishesinfo
 * expands an order into per-unit entries, dearest first.
 */
using PelvaVia.Catering.BusinessMethodService;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using System.Collections.Generic;
using Xunit;

namespace PelvaVia.Catering.Tests.BusinessMethodService
{
    public class CouponRelatedTests
    {
        /// <summary>
        /// Practice and topping lists start empty so the code under test can walk them without
        /// meeting null.
        /// </summary>
        private static getMenuByTableMenuListItem Item(double count, int specialOffer = 0, int packageflag = 0, double specialOfferCount = 0)
        {
            return new getMenuByTableMenuListItem
            {
                count = count, specialOffer = specialOffer, packageflag = packageflag, specialOfferCount = specialOfferCount,
                orderPractices = new List<disheprice>(), toppings = new List<Toppings>()
            };
        }

        [Fact]
        public void SpecialOffer_CountsOnlyAPackageWithUnitsLeft()
        {
            // Expected, traced: a plain item counts; a package with 3 units, 2 already under the
            // offer, has one left and counts; 2 units with 2 under the offer have none left;
            // specialOffer without packageflag does not count.
            Assert.True(CouponRelatedClass.getSpecialOffer(Item(1)));
            Assert.True(CouponRelatedClass.getSpecialOffer(Item(3, 2, 1, 2)));
            Assert.False(CouponRelatedClass.getSpecialOffer(Item(2, 2, 1, 2)));
            Assert.False(CouponRelatedClass.getSpecialOffer(Item(3, 2, 0, 0)));
        }

        [Fact]
        public void UsageCount_LeavesOutThePackageSpecialOffer()
        {
            // 3 units minus the 2 under the package offer leave 1; a plain item keeps its count,
            // fractions included.
            Assert.Equal(1, CouponRelatedClass.getCouponsused_Count(Item(3, 2, 1, 2)));
            Assert.Equal(2.5, CouponRelatedClass.getCouponsused_Count(Item(2.5)));
        }

        [Fact]
        public void BilldetailedId_OnlyForPackages()
        {
            Assert.Equal("", CouponRelatedClass.getCouponsused_billdetailedid(new getMenuByTableMenuListItem { billdetailedid = "7" }));
            Assert.Equal("7", CouponRelatedClass.getCouponsused_billdetailedid(new getMenuByTableMenuListItem { billdetailedid = "7", packageflag = 1 }));
        }

        [Fact]
        public void Dishesinfo_OneEntryPerUnit_DearestFirst_FastFoodRefundDropped()
        {
            var cheap = Item(2.5); cheap.pricea = 5; cheap.price = 5; cheap.billdetailedid = "1";
            var dear = Item(1); dear.pricea = 9; dear.price = 9; dear.billdetailedid = "2";
            var refunded = Item(1); refunded.pricea = 20; refunded.billdetailedid = "3";
            var refund = Item(-1); refund.pricea = 20; refund.backbilldetailedid = "3";
            var items = new List<getMenuByTableMenuListItem> { cheap, dear, refunded, refund };

            // 2.5 units at 5 are expected to give three entries and the unit at 9 one; the 20.00
            // item and its -1 line, linked through backbilldetailedid "3", drop out together on
            // the fast-food table.
            List<DishesInfo> list = CouponRelatedClass.GetDishesinfo(FastFoodClass.KCtableNo, items, items);

            Assert.Equal(4, list.Count);
            Assert.Equal(9, list[0].Pricea);
            Assert.All(list.GetRange(1, 3), d => Assert.Equal(5, d.Pricea));
        }
    }
}
