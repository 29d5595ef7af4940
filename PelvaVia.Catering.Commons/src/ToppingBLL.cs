/*
 * Expands a topping list so that each distinct tpid appears a number of times scaled from its
 * count in the input. The result is then sorted by order and tpno. Only the first entry seen for a
 * tpid is copied, so later entries with that tpid contribute only to the count.
 */
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Commons
{
    public class ToppingBLL
    {
        public static List<Toppings> setListToppings(List<Toppings> ToppingList, double dishesCount, double EditCount)
        {
            List<Toppings> expandedToppings = new List<Toppings>();
            int lastTpid = 0;
            HashSet<int> expandedTpids = new HashSet<int>();
            List<Toppings> tlistTmp = new List<Toppings>();
            for (int i = 0; i < ToppingList.Count; i++)
            {
                tlistTmp.Add(ToppingList[i]);
            }
            int index = 0;
            while (index < tlistTmp.Count)
            {
                // Only the first entry of each tpid is expanded. A tpid of 0
                // in the first position equals the starting lastTpid and is skipped.
                if (tlistTmp[index].tpid != lastTpid && expandedTpids.Add(tlistTmp[index].tpid))
                {
                    // For example, three tpid-5 entries with dishesCount 2 and EditCount 3 give 3
                    // / 2 * 3 = 4.5. The loop runs for i = 0..4, so the entry is added 5 times. A
                    // fractional count always rounds up.
                    double count = (double)(from t in tlistTmp
                    where t.tpid == tlistTmp[index].tpid
                    select t).ToList<Toppings>().Count;
                    count = count / dishesCount * EditCount;
                    for (int i = 0; (double)i < count; i++)
                    {
                        expandedToppings.Add(tlistTmp[index]);
                    }
                    lastTpid = tlistTmp[index].tpid;
                }
                index++;
            }
            // All copies of one entry share the same order and tpno, so they stay together after
            // sorting.
            return (from t in expandedToppings
            orderby t.order, t.tpno
            select t).ToList<Toppings>();
        }
    }
}
