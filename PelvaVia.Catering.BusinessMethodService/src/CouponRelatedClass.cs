using PelvaVia.Catering.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.BusinessMethodService;

namespace PelvaVia.Catering.BusinessMethodService
{
    public class CouponRelatedClass
    {
        public static bool getSpecialOffer(getMenuByTableMenuListItem getMenuByTableMenuListItemTmp)
        {
            bool countsTowardCoupons = false;
            try
            {
                if (getMenuByTableMenuListItemTmp != null)
                {
                    // Any dish that is not a special offer always counts toward coupons. A package
                    // special offer counts only while some units remain beyond specialOfferCount.
                    // For example, count 3 with specialOfferCount 2 leaves 1 > 0 and returns true.
                    if (getMenuByTableMenuListItemTmp.specialOffer != 2)
                    {
                        return true;
                    }
                    else if (getMenuByTableMenuListItemTmp.specialOffer == 2 && getMenuByTableMenuListItemTmp.packageflag == 1 && Math.Round(getMenuByTableMenuListItemTmp.count - getMenuByTableMenuListItemTmp.specialOfferCount, 2, MidpointRounding.AwayFromZero) > 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Returned when the item is null, when no branch matches, or when an exception is
            // swallowed. Callers therefore see false rather than an error.
            return countsTowardCoupons;
        }
        /// <summary>
        /// get product pc billing and CPQ billing information
        /// </summary>
        /// <param name="tablenoTmp"></param>
        /// <param name="itemDishes"></param>
        /// <param name="dishesList"></param>
        /// <returns></returns>
        public static List<DishesInfo> GetDishesinfo(string tablenoTmp, List<getMenuByTableMenuListItem> itemDishes, List<getMenuByTableMenuListItem> dishesList)
        {
            List<DishesInfo> returnList = new List<DishesInfo>();
            //if it is as fast food
            if (tablenoTmp == FastFoodClass.KCtableNo)
            {
                // Iterates backwards because entries are removed from the list during the loop.
                for (int i = itemDishes.Count - 1; i >= 0; i--)
                {
                    getMenuByTableMenuListItem getMenuByTableMenuListItemSub = itemDishes[i];
                    if (getMenuByTableMenuListItemSub.count < 0)
                    {
                        // A negative count marks a fast-food refund. The refunded original is
                        // found through backbilldetailedid, and both it and the refund are dropped
                        // so neither is offered for coupons.
                        itemDishes.Remove(itemDishes.Where(o => o.billdetailedid == getMenuByTableMenuListItemSub.backbilldetailedid).FirstOrDefault());
                        itemDishes.Remove(getMenuByTableMenuListItemSub);
                        i--;
                    }
                }
            }
            foreach (getMenuByTableMenuListItem getMenuByTableMenuItemOriginal in itemDishes)
            {
                double priceASub = 0, priceSub = 0;
                // Only a package head (packagezfflag 0) takes the averaged paid toppings of its
                // child dishes. Every other item uses its own practices and toppings.
                if (getMenuByTableMenuItemOriginal.packageflag == 1 && getMenuByTableMenuItemOriginal.packagezfflag == 0)
                {
                    //if it's a child dish in the package, then add up to the package CPQ amount and divide it equally among the number of package CPQ orders
                    double averagetoppingsamount = getPackageItemAverageToppingAmount(dishesList, getMenuByTableMenuItemOriginal);
                    priceASub = Math.Round(getMenuByTableMenuItemOriginal.pricea + averagetoppingsamount, 2, MidpointRounding.AwayFromZero);
                    priceSub = Math.Round(getMenuByTableMenuItemOriginal.price + averagetoppingsamount, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Practice (extra) amounts are always added, whether or not istopcpq is set.
                    double toppingsamount = getMenuByTableMenuItemOriginal.orderPractices.Sum(c => c.practiceamount);
                    if (getMenuByTableMenuItemOriginal.istopcpq == 1)
                    {
                        double topsTpreceivableamount = 0;
                        foreach (Toppings toppings in getMenuByTableMenuItemOriginal.toppings)
                        {
                            if (toppings.isfree == 0)
                            {
                                // Each paid topping is priced for the item's whole count, not per
                                // unit.
                                topsTpreceivableamount += PelvaVia.Catering.Commons.WindowCommon.getTpreceivableamount(toppings, getMenuByTableMenuItemOriginal.count, false);
                            }
                        }
                        toppingsamount += topsTpreceivableamount;
                    }
                    // pricea and price get the same topping addition, so both unit prices stay
                    // comparable.
                    priceASub = Math.Round(getMenuByTableMenuItemOriginal.pricea + toppingsamount, 2, MidpointRounding.AwayFromZero);
                    priceSub = Math.Round(getMenuByTableMenuItemOriginal.price + toppingsamount, 2, MidpointRounding.AwayFromZero);

                }

                //coupon usage count
                double usageCount = getCouponsused_Count(getMenuByTableMenuItemOriginal);
                // One entry with Count 1 is emitted per unit. A fractional count rounds up the
                // number of entries: 2.5 gives 3 entries. A count of zero or below gives none.
                for (int i = 0; i < usageCount; i++)
                {
                    returnList.Add(new DishesInfo()
                    {
                        DisheNo = getMenuByTableMenuItemOriginal.dishesno,
                        Dandiscountflag = getMenuByTableMenuItemOriginal.dandiscountflag,
                        DisheName = getMenuByTableMenuItemOriginal.dishesname,
                        Count = 1,
                        Pricea = priceASub,
                        Price = priceSub,
                        PriceOriginal = getMenuByTableMenuItemOriginal.pricea,
                        EnableCouponPriceFlag = getMenuByTableMenuItemOriginal.isthirddiscount,
                        practiceid = getMenuByTableMenuItemOriginal.practiceid,
                        istopcpq = getMenuByTableMenuItemOriginal.istopcpq,
                        tpids = getMenuByTableMenuItemOriginal.tpids,
                        //coupon usage item
                        getMenuByTableMenuItemOriginal = getMenuByTableMenuItemOriginal
                    });
                }
            }
            //Reverse sort by unit price
            returnList = returnList.OrderByDescending(o => o.Pricea).ToList();
            return returnList;
        }
        /// <summary>
        /// Coupon usage. Order ID of a package item; empty for anything else.
        /// zf0 is the head item of the combo .
        /// zf2 is the remaining item within the combo, it can be sorted out using ID , id is the ID of the head item.
        /// </summary>
        /// <param name="getMenuByTableMenuListItemTmp"></param>
        /// <returns></returns>
        public static string getCouponsused_billdetailedid(getMenuByTableMenuListItem getMenuByTableMenuListItemTmp)
        {
            string id = "";
            try
            {
                // Only package items return their billdetailedid. Everything else, and any
                // failure, yields an empty string.
                if (getMenuByTableMenuListItemTmp != null && getMenuByTableMenuListItemTmp.packageflag == 1)
                {
                    id = getMenuByTableMenuListItemTmp.billdetailedid;
                }
            }
            catch (Exception)
            {
            }
            return id;
        }
        /// <summary>
        /// Number of coupon items, excluding the special-offer count of a package
        /// </summary>
        /// <param name="getMenuByTableMenuListItemTmp"></param>
        /// <returns></returns>
        public static double getCouponsused_Count(getMenuByTableMenuListItem getMenuByTableMenuListItemTmp)
        {
            double counttmp = 0;
            try
            {
                if (getMenuByTableMenuListItemTmp != null)
                {
                    //a package with a special offer: only the count left over after the special-offer count is used
                    if (getMenuByTableMenuListItemTmp.packageflag == 1 && getMenuByTableMenuListItemTmp.specialOffer == 2)
                    {
                        counttmp = Math.Round(getMenuByTableMenuListItemTmp.count - getMenuByTableMenuListItemTmp.specialOfferCount, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Outside a package special offer, the full count is used, including any
                        // fractional part.
                        counttmp = getMenuByTableMenuListItemTmp.count;
                    }
                }
            }
            catch (Exception)
            {
            }
            return counttmp;
        }
        /// <summary>
        /// For a package dish , each child dish has a unit price and the CPQ distributed among the number of package counts
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="dishe"></param>
        /// <returns></returns>
        public static double getPackageItemAverageToppingAmount(List<getMenuByTableMenuListItem> itemList, getMenuByTableMenuListItem dishe)
        {
            double averagetoppingsamount = 0;
            double amountSub = 0;
            try
            {
                //Find the item of the package by packageitemid
                List<getMenuByTableMenuListItem> itemPackageSub = itemList.Where(a => a.packagezfflag != 0 && a.packageitemid == dishe.billdetailedid && a.toppings.Count > 0).ToList();
                if (itemPackageSub != null)
                {
                    foreach (getMenuByTableMenuListItem packageditem in itemPackageSub)
                    {
                        if (packageditem.istopcpq == 1)
                        {
                            double topsTempAmount = 0;
                            foreach (Toppings toppings in packageditem.toppings)
                            {
                                if (toppings.isfree == 0)
                                {
                                    // Child toppings are priced for a single unit here, unlike the
                                    // head's own toppings, which are priced for the item count.
                                    topsTempAmount += PelvaVia.Catering.Commons.WindowCommon.getTpreceivableamount(toppings, 1, false);
                                }
                            }
                            amountSub += topsTempAmount;
                        }

                    }
                    // The package's total paid toppings are spread across the head's count. For
                    // example, 6.00 in toppings over a count of 3 adds 2.00 to each unit.
                    averagetoppingsamount = Math.Round(amountSub / dishe.count, 2, MidpointRounding.AwayFromZero);
                }
            }
            catch (Exception)
            {

            }
            // Returns 0 when there are no paid child toppings or when an exception is swallowed.
            return averagetoppingsamount;
        }
    }
}
