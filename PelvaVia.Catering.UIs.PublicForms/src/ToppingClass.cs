/*
 * Copies the discount and free-item settings from a menu item's topping list onto the chosen
 * toppings whose tpid matches, changing the chosen list in place; nothing is returned.
 */
using PelvaVia.Catering.Models;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// 推优
    /// </summary>
    public class ToppingClass
    {
        /// <summary>
        /// 设置 暂不点配 或者 立刻点配 时 推优品项的赠送和折扣信息
        /// </summary>
        public static void setEditToppingFreeflagOrDiscountVoid(MenuClass MenuClassTmp, List<Toppings> toppingsChoiceListsTmp)
        {
            if (MenuClassTmp.toppingsList != null && MenuClassTmp.toppingsList.Count > 0)
            {
                foreach (Toppings tpp in MenuClassTmp.toppingsList)
                {
                    // Only a discount other than 100 with dandiscountflag 1 is copied. For
                    // example, a menu topping with discount 80 and flag 1 sets discount 80 and
                    // flag 1 on every chosen topping with the same tpid, while discount 100 leaves
                    // them untouched.
                    if (tpp.discount != 100 && tpp.dandiscountflag == 1)
                    {
                        foreach (Toppings t in toppingsChoiceListsTmp)
                        {
                            if (tpp.tpid == t.tpid)
                            {
                                t.discount = tpp.discount;
                                t.dandiscountflag = tpp.dandiscountflag;
                            }
                        }
                    }
                    // This check is independent of the discount one above, so one topping can
                    // receive both settings. If tpid repeats in the menu list, the later entry
                    // overwrites the earlier one.
                    if (tpp.isfree == 1 && tpp.isbuyagainflag == 0)//加购项：待收单时提交，不带过去
                    {
                        foreach (Toppings t in toppingsChoiceListsTmp)
                        {
                            if (tpp.tpid == t.tpid)
                            {
                                t.isfree = tpp.isfree;
                                t.reason = tpp.reason;
                            }
                        }
                    }

                }
            }
        }

    }
}
