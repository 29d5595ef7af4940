/*
 * Keeps an in-memory catalog of buy-and-get-free programs and applies them to a cart of MenuClass
 * rows. RefrshBuyAgain must run first, because it rebuilds the two static lists that isBuy and
 * getBuyAgainCount read. It merges program rows by program id and caches a menu item for each gift
 * dish and spec. isBuy finds a program for a dish, getBuyAgainCount tells how many gifts the cart
 * qualifies for, and addBuyAgainTap rewrites the cart, splitting rows into single units and
 * linking each gift to its purchase rows through buyAgainID, buyAgainA and buyAgainB. backDishes,
 * buyAgainDeleteByNoOrder and clearDishesBuyAgain undo those links.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BuyAgainModel;
using PelvaVia.Catering.Models.Requests;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Commons {
    public class BuyAgainBLL {
        /// <summary>
        /// Programs built by RefrshBuyAgain, one per program id, each holding its purchase entries
        /// and gift entries; shared by every caller until the next refresh.
        /// </summary>
        private static List<BuyAgainBean> buyAgainBeanList = new List<BuyAgainBean>();
        /// <summary>
        /// Menu items for the gift dishes of the loaded programs, matched by dish number and dnId;
        /// getBuyAgainCount clones its gift choices from here.
        /// </summary>
        private static List<MenuClass> buyAgainGiveBean = new List<MenuClass>();

        /// <summary>
        /// Rebuilds both caches from the program rows and the full dish list. Each program row is
        /// first merged into its program; then each gift entry not yet cached is looked up in
        /// allDishes, skipping dishes whose packflag is 1, and the price with the gift's dnId is
        /// turned into a menu item.
        /// </summary>
        public static void RefrshBuyAgain(List<BuyAgainClass> buyAgainList, List<Dishes> allDishes) {
            // Both caches are cleared before the empty check, so a null or empty program list
            // leaves no program active.
            buyAgainBeanList.Clear();
            buyAgainGiveBean.Clear();
            if(buyAgainList == null || buyAgainList.Count == 0) {
                return;
            }
            foreach(BuyAgainClass buyAgainClassModel in buyAgainList) {
                BuyAgainDishesDBToBuyAgainBean(buyAgainClassModel, buyAgainBeanList);
            }
            foreach(BuyAgainBean buyAgainBean in buyAgainBeanList) {
                foreach(BuyAgainGiveBean giveBeans in buyAgainBean.BuyAgainGive) {
                    // The cache check runs before scanning allDishes, so a gift shared by several
                    // programs is cached once.
                    if(buyAgainGiveBean.Where(t => t.dishesNo.Equals(giveBeans.Dishesno) && t.dnId == giveBeans.DnId).Count() == 0) {
                        foreach(Dishes dishes in allDishes) {
                            if(dishes.packflag != 1 && dishes.dishesno.Equals(giveBeans.Dishesno)) {
                                foreach(MenuDishesPrice menuDishesPrice in dishes.dishesPrices) {
                                    if(menuDishesPrice.dnid == giveBeans.DnId) {
                                        buyAgainGiveBean.Add(DishesToMenuClass(dishes, menuDishesPrice.dnid, -1));
                                        // Stops at the first price with this dnId, so each
                                        // matching dish adds one item.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// 判断菜品是否为买赠
        public static BuyAgainBean isBuy(MenuClass entity) {
            // Null means no program applies; each check below returns it early.
            if (entity == null)
            {
                return null;
            }

            // A row already acting as a purchase row or a gift of a program is not offered another
            // one.
            if (isBuyAgain(entity) || isBuyAgainGive(entity))
            {
                return null;
            }

            // Special offers, free rows and rows with a non-zero packageZfFlag never qualify.
            if (entity.specialOffer == 1 || entity.freeflag ==1 || entity.packageZfFlag!=0)
            {
                return null;
            }

            if (buyAgainBeanList == null || buyAgainBeanList.Count == 0)
            {
                return null;
            }

            // Programs are scanned in the order RefrshBuyAgain built them, so when a dish and spec
            // is the purchase item of several programs, the first one wins.
            foreach (BuyAgainBean buyAgainBean in buyAgainBeanList)
            {
                foreach (BuyAgainOriginalBean dishesunit in buyAgainBean.buyAgainOriginal)
                {
                    if (dishesunit.Dishesno.Equals(entity.dishesNo)&& dishesunit.DnId==entity.dnId)
                    {
                        return buyAgainBean;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True only for a purchase row of an applied program (flag 1) whose packageZfFlag is 0.
        /// </summary>
        public static bool isBuyAgain(MenuClass entity) {
            if (entity == null) {
                return false;
            }
            if (entity.buyagainflag == 1 && entity.packageZfFlag == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for a gift row of an applied program (flag 2) whose packageZfFlag is 0.
        /// </summary>
        public static bool isBuyAgainGive(MenuClass entity) {
            if (entity == null) {
                return false;
            }
            if (entity.buyagainflag == 2 && entity.packageZfFlag == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sums the units in cartBean that can be spent on this program and divides by the program
        /// count to get how many gifts they buy.
        /// </summary>
        public static BuyAgainShow getBuyAgainCount(BuyAgainBean buyAgainBean, List<MenuClass> cartBean) {
            BuyAgainShow buyAgainClass = new BuyAgainShow();
            double buyagainCount = 0.0; //可买赠份数
            foreach (MenuClass menu in cartBean) {
                foreach (BuyAgainOriginalBean buyAgainOriginalBean in buyAgainBean.buyAgainOriginal)
                {
                    // A row counts only if it has no program yet, is not free, has no single
                    // discount, has a packageZfFlag of 0, has a positive count, and is not
                    // returned by a negative row pointing at its billdetailedid.
                    if (menu.buyagainflag == 0 && buyAgainOriginalBean.Dishesno.Equals(menu.dishesNo) && buyAgainOriginalBean.DnId==menu.dnId && menu.freeflag == 0 && menu.packageZfFlag == 0 && menu.dandiscountflag == 0 && menu.count>0)
                    {
                        // The negative rows are gathered again for every matching row; they depend
                        // only on cartBean.
                        if (!TuiAllDishesListBool(menu, cartBean.Where(o => o.count < 0).ToList()))
                        {
                            buyagainCount += menu.count;
                        }
                    }
                }
            }
            // When units are short, selectDishes is not filled here.
            if (buyagainCount < buyAgainBean.Count) // 买赠菜品不够
            {
                buyAgainClass.maxCount = 0;
            }
            else    //买赠菜品足够
            {
                // The cast applies to buyagainCount before dividing, so this is integer division:
                // 5 qualifying units with a program count of 2 give 2 gifts, and the spare unit is
                // not used.
                buyAgainClass.maxCount = (int)buyagainCount / buyAgainBean.Count; // 可买赠份数
                buyAgainClass.selectDishes = new List<BuyAgainDishes>();
                // Offers one choice per gift entry of the program, cloned from the cache filled by
                // RefrshBuyAgain; a gift entry with no cached item is left out.
                foreach (BuyAgainGiveBean buyAgainGive in buyAgainBean.BuyAgainGive)
                {
                    foreach (MenuClass giveDishes in buyAgainGiveBean)
                    {
                        if (buyAgainGive.Dishesno.Equals(giveDishes.dishesNo) && buyAgainGive.DnId == giveDishes.dnId)
                        {
                            MenuClass temp = (MenuClass)giveDishes.Clone();
                            // The clone is pre-marked as a gift (flag 2) of this program with the
                            // entry's discount; the count the caller later sets on it decides how
                            // many gifts addBuyAgainTap adds.
                            temp.buyagainflag = 2;
                            temp.buyAgainBeneFit = 1;
                            temp.dsid = buyAgainBean.Programid;
                            temp.buyagaindiscount = buyAgainGive.BuyAgainDiscount;
                            temp.programName = buyAgainBean.BuyAgainName;
                            buyAgainClass.selectDishes.Add(new BuyAgainDishes(temp, buyAgainGive.BuyAgainDiscount, buyAgainBean));
                            break;
                        }
                    }
                }
            }
            return buyAgainClass;
        }


        /// <summary>
        /// Applies one program to allDishes using the gifts chosen in buyAgainClass. It tags the
        /// qualifying purchase rows and detaches the contents of package thisPackagedetailed. It
        /// expands the chosen gifts to single units and pairs each gift with program-count units of
        /// purchase rows. Finally it refills the emptied packages and returns in changeDishes the
        /// rows with alreadyorderdishes 1. newPackagedetailed receives the id of the last package
        /// copy made when a package row is split.
        /// </summary>
        public static void addBuyAgainTap(ref List<MenuClass> allDishes, String thisPackagedetailed
                , ref String newPackagedetailed, BuyAgainBean buyAgainBean, BuyAgainShow buyAgainClass, out List<MenuClass> changeDishes) {

            List<MenuClass> BuyAgainGive = new List<MenuClass>();

            // First throws when setRequestsClass.buyagainList has no entry for this program id. A
            // favourabletype of 0 takes same-dish gifts from the highest-priced rows and pays for
            // gifts with the lowest-priced rows; any other value does the opposite.
            int buyAgainFavourableType = setRequestsClass.buyagainList.Where(s => s.programid == buyAgainBean.Programid).First().favourabletype;

            // The batch id marks this call's purchase rows so they can be gathered again after
            // rows are added and removed below.
            string batchId = Guid.NewGuid().ToString("N");

            // Rows are tagged only if at least one gift has a positive count; repeating the loop
            // for each gift tags the same rows again.
            foreach (BuyAgainDishes buyAgainDishes in buyAgainClass.selectDishes) {
                if (buyAgainDishes.dishe.count > 0) {
                    for (int i = 0; i < allDishes.Count; i++) {
                        // Rows whose id is -10086 are never tagged.
                        if (allDishes[i].id != -10086) {
                            foreach (var buyAgainOriginalDishes in buyAgainBean.buyAgainOriginal)
                            {
                                if (allDishes[i].buyagainflag == 0 && allDishes[i].dishesNo.Equals(buyAgainOriginalDishes.Dishesno) && allDishes[i].dnId==buyAgainOriginalDishes.DnId && allDishes[i].freeflag == 0 && allDishes[i].dandiscountflag == 0 && allDishes[i].packageZfFlag == 0 && allDishes[i].count>0)
                                {
                                    if (!TuiAllDishesListBool(allDishes[i], allDishes.Where(o => o.count < 0).ToList()))
                                    {
                                        allDishes[i].BatchId = batchId;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Guid guid = Guid.NewGuid();
            String packagedetailedid = guid.ToString("N");
            bool packBool = false;
            List<MenuClass> packItem = new List<MenuClass>();
            //找出买赠包
            foreach (MenuClass menu in allDishes) {
                if (menu.id != -10086) {
                    foreach (var buyAgainOriginalDishes in buyAgainBean.buyAgainOriginal)
                    {
                        // A purchase row that is the parent (packageFlag 1) of package
                        // thisPackagedetailed: its children are copied as per-unit templates.
                        if (menu.dishesNo.Equals(buyAgainOriginalDishes.Dishesno) && menu.dnId==buyAgainOriginalDishes.DnId && menu.packagedetailedid == thisPackagedetailed && menu.packageFlag == 1)
                        {
                            packagedetailedid = menu.packagedetailedid;
                            packBool = true;
                            foreach (MenuClass packMenu in allDishes.Where(o => o.packagedetailedid == menu.packagedetailedid && o.packageFlag != 1).ToList())
                            {
                                MenuClass temp = (MenuClass)packMenu.Clone();
                                // Templates hold per-parent-unit counts, e.g. a child of count 6
                                // under a parent of count 3 becomes a template of count 2.
                                // ToppingBLL.setListToppings takes the old count and then the new
                                // one, so it runs before count is overwritten, as at every count
                                // change in this class.
                                temp.toppingsList = ToppingBLL.setListToppings(temp.toppingsList, temp.count, (int)temp.count / (int)menu.count);
                                temp.count = (int)temp.count / (int)menu.count;
                                packItem.Add(temp);
                            }
                            // Only stops checking further program entries for this row; later rows
                            // can still match and add more templates.
                            break;
                        }
                    }
                }
            }
            if (packBool) {
                //删除现有的包菜
                List<MenuClass> packMenuTemp = allDishes.Where(o => o.packagedetailedid == packagedetailedid && o.packageFlag != 1).ToList();
                for (int i = packMenuTemp.Count() - 1; i >= 0; i--) {
                    allDishes.Remove(packMenuTemp[i]);
                }
            }

            bool giveBool = false;
            //已有赠送吧
            foreach (BuyAgainDishes buyAgainDishes in buyAgainClass.selectDishes) {
                if (buyAgainDishes.dishe.count > 0) {
                    giveBool = true;
                    // Expands a chosen gift of count n into n rows of count 1: n - 1 clones with
                    // fresh buyAgainIDs, then the chosen item itself reduced to 1. For n = 3 this
                    // adds three gift rows to both BuyAgainGive and allDishes.
                    while (buyAgainDishes.dishe.count > 1) {
                        buyAgainDishes.dishe.toppingsList = ToppingBLL.setListToppings(buyAgainDishes.dishe.toppingsList, buyAgainDishes.dishe.count, buyAgainDishes.dishe.count - 1);
                        buyAgainDishes.dishe.count -= 1;
                        MenuClass tempMenu = (MenuClass)buyAgainDishes.dishe.Clone();
                        tempMenu.toppingsList = ToppingBLL.setListToppings(tempMenu.toppingsList, tempMenu.count, 1);
                        tempMenu.count = 1;
                        tempMenu.buyAgainID = Guid.NewGuid().ToString("N");
                        BuyAgainGive.Add(tempMenu);
                        allDishes.Add(tempMenu);
                    }
                    BuyAgainGive.Add(buyAgainDishes.dishe);
                    allDishes.Add(buyAgainDishes.dishe);
                }
            }
            // With no gift chosen, the qualifying purchase rows get flag 3 and new ids, the same
            // flag clearDishesBuyAgain sets; no pairing follows, because BuyAgainGive and the
            // batch pool are both empty.
            if (!giveBool) {
                foreach (MenuClass menu in allDishes) {
                    if (menu.id != -10086) {
                        foreach (var buyAgainOriginal in buyAgainBean.buyAgainOriginal)
                        {
                            if (menu.dishesNo.Equals(buyAgainOriginal.Dishesno) && menu.dnId==buyAgainOriginal.DnId && menu.buyagainflag == 0 && menu.freeflag == 0 && menu.dandiscountflag == 0 && menu.packageZfFlag == 0 && menu.count>0)
                            {
                                if (!TuiAllDishesListBool(menu, allDishes.Where(o => o.count < 0).ToList())) {
                                    menu.buyagainflag = 3;
                                    menu.buyAgainID = Guid.NewGuid().ToString("N");
                                }
                            }
                        }
                    }
                }
            }
            List<MenuClass> tempAllDishesList = new List<MenuClass>(); //已有买赠菜
            // Pool of purchase rows for this call, gathered by batch id.
            List<MenuClass> tempOriginalDishesList = allDishes.Where(s => s.BatchId == batchId).ToList();
            
            // Drops negative rows and the positive rows they return, from this list only.
            tempOriginalDishesList = RemoveaTuiAllDishesList(tempOriginalDishesList); // 删除退菜

            // A gift whose dish id is not among the program's purchase dishes is paired as it is;
            // a gift of a purchase dish joins the pool, so the unit given away can be chosen by
            // price below.
            foreach (MenuClass dishes in BuyAgainGive) {
                int tempDishesId = dishes.dishesId;
                if (buyAgainBean.buyAgainOriginal.Where(s => s.Dishesid == tempDishesId).Count() == 0) {
                    dishes.buyAgainID = Guid.NewGuid().ToString("N");
                    tempAllDishesList.Add(dishes);
                }
                else {
                    tempOriginalDishesList.Add(dishes);
                }
            }
            // Sorts the pool by effective unit price, lowest first.
            tempAllDishesListOrderByPriceAddToppingPrice(tempOriginalDishesList);

            // Number of same-dish gifts whose free unit must still be taken from the pool.
            int BuyAgainTempCount = BuyAgainGive.Count - tempAllDishesList.Count;
            // Starts at the highest-priced pool row for favourabletype 0 and at the lowest
            // otherwise.
            int buyAgainTemp = buyAgainFavourableType == 0 ? tempOriginalDishesList.Count - 1 : 0;
            while (BuyAgainTempCount > 0) {
                string AgainID = Guid.NewGuid().ToString("N");
                MenuClass tempMenu =  tempOriginalDishesList[buyAgainTemp];
                int tempDishesId = tempMenu.dishesId;
                // Only pool rows whose dish id is among the chosen gifts can become the free unit;
                // others are stepped over in the direction set by favourabletype.
                if (buyAgainClass.selectDishes.Where(s => s.dishe.dishesId == tempDishesId).Count() == 0) {
                    buyAgainTemp = buyAgainFavourableType == 0 ? buyAgainTemp - 1 : buyAgainTemp + 1;
                    continue;
                }
                // A multi-unit row gives up one unit as a new row in allDishes. A single-unit row
                // leaves the pool whole: with favourabletype 0 the index steps down to the next
                // row, and with other values the next row slides into the same index.
                if (tempMenu.count > 1) {
                    tempOriginalDishesList[buyAgainTemp].toppingsList = ToppingBLL.setListToppings(tempOriginalDishesList[buyAgainTemp].toppingsList, tempOriginalDishesList[buyAgainTemp].count, tempOriginalDishesList[buyAgainTemp].count - 1);
                    tempOriginalDishesList[buyAgainTemp].count -= 1;
                    tempMenu = (MenuClass)tempOriginalDishesList[buyAgainTemp].Clone();

                    tempMenu.toppingsList = ToppingBLL.setListToppings(tempMenu.toppingsList, tempMenu.count, 1);
                    tempMenu.count = 1;
                    tempMenu.buyAgainID = AgainID;
                    allDishes.Add(tempMenu);
                }
                else {
                    tempOriginalDishesList.RemoveAt(buyAgainTemp);
                    if (buyAgainFavourableType == 0) {
                        buyAgainTemp--;
                    }
                }
                // The unit taken, whether split off or whole, becomes a gift with one fresh id.
                tempMenu.buyAgainID = AgainID;
                tempAllDishesList.Add(tempMenu);
                BuyAgainTempCount--;
            }
            // Everything left in the pool is reset first. Rows taken below as purchase rows are
            // marked again, and rows left untouched keep these reset values.
            foreach (MenuClass originalOerder in tempOriginalDishesList) { //设置为买赠未选中菜品
                originalOerder.buyagainflag = 0;
                originalOerder.buyAgainBeneFit = 0;
                originalOerder.buyagaindiscount = 100;
                originalOerder.buyAgainID = "";
                originalOerder.buyAgainA = "";
                originalOerder.buyAgainB = "";
                originalOerder.dsid = 0;
                originalOerder.programName = "";
                foreach (Toppings toppingsTmp in originalOerder.toppingsList) {
                    toppingsTmp.discount = 100;
                    toppingsTmp.isbuyagainflag = 0;
                }
            }

            // Pairs each gift with buyAgainBean.Count purchase units taken from the pool.
            for (int i = 0; i < tempAllDishesList.Count; i++) {
                if (tempAllDishesList[i].count < 0) { //判断是否为退菜
                    continue;
                }
                int tempCount = buyAgainBean.Count;
                string buyAgainIdA = "";
                while (tempCount > 0) {
                    // favourabletype 0 spends the cheapest pool row first; any other value spends
                    // the dearest.
                    int tempIndex = buyAgainFavourableType == 0 ? 0 : tempOriginalDishesList.Count - 1;
                    MenuClass tempOriginalDishes = tempOriginalDishesList[tempIndex];
                    // A row with more units than still needed is split: it keeps the rest, and a
                    // clone with exactly the needed units becomes the purchase row. For example,
                    // needing 2 from a row of 3 leaves 1 in the pool and adds a row of 2.
                    // Otherwise the whole row is taken and leaves the pool.
                    if (tempOriginalDishes.count > tempCount) {
                        try {
                            // For a package parent, its children are rescaled to the units it
                            // keeps, using integer division: children of count 4 under a parent of
                            // 2 keep 4 / 2 * (2 - 1) = 2 when 1 unit is taken. Any exception in
                            // this step is ignored and the split goes on.
                            if (tempOriginalDishes.packageFlag == 1) {
                                List<MenuClass> tempPackageList = allDishes.Where(o => o.packagedetailedid == tempOriginalDishes.packagedetailedid && o.packageFlag != 1).ToList();
                                if (tempPackageList != null && tempPackageList.Count > 0) {
                                    foreach (MenuClass tempM in tempPackageList) {
                                        tempM.toppingsList = ToppingBLL.setListToppings(tempM.toppingsList, tempM.count, (int)tempM.count / (int)tempOriginalDishes.count * (int)(tempOriginalDishesList[tempIndex].count - tempCount));
                                        tempM.count = (int)tempM.count / (int)tempOriginalDishes.count * (int)(tempOriginalDishesList[tempIndex].count - tempCount);
                                    }
                                }
                            }
                        }
                        catch (Exception) {
                        }

                        tempOriginalDishesList[tempIndex].toppingsList = ToppingBLL.setListToppings(tempOriginalDishesList[tempIndex].toppingsList, tempOriginalDishesList[tempIndex].count, tempOriginalDishesList[tempIndex].count - tempCount);
                        tempOriginalDishesList[tempIndex].count -= tempCount;
                        tempOriginalDishes = (MenuClass)tempOriginalDishesList[tempIndex].Clone();
                        tempOriginalDishes.toppingsList = ToppingBLL.setListToppings(tempOriginalDishes.toppingsList, tempOriginalDishes.count, tempCount);
                        tempOriginalDishes.count = tempCount;
                        // When a package was detached, the split-off row gets a new package id,
                        // which is also returned through newPackagedetailed; its children are
                        // added by the refill at the end.
                        if (packBool) {
                            guid = Guid.NewGuid();
                            newPackagedetailed = guid.ToString("N");
                            tempOriginalDishes.packagedetailedid = newPackagedetailed.ToString();
                        }
                        allDishes.Add(tempOriginalDishes);
                    }
                    else {
                        tempOriginalDishesList.RemoveAt(tempIndex);
                    }
                    // Each purchase row points to its gift through buyAgainB, and its own id is
                    // collected for the gift's buyAgainA.
                    tempOriginalDishes.buyAgainID = Guid.NewGuid().ToString("N");
                    tempOriginalDishes.buyagainflag = 1;
                    tempOriginalDishes.buyagaindiscount = 100;
                    tempOriginalDishes.buyAgainA = "";
                    tempOriginalDishes.buyAgainB = tempAllDishesList[i].buyAgainID;
                    tempOriginalDishes.buyAgainBeneFit = 1;

                    tempOriginalDishes.dsid = buyAgainBean.Programid;
                    tempOriginalDishes.programName = buyAgainBean.BuyAgainName;


                    buyAgainIdA += tempOriginalDishes.buyAgainID + ",";
                    foreach (Toppings toppingsTmp in tempOriginalDishes.toppingsList) {
                        toppingsTmp.discount = 100;
                        toppingsTmp.isbuyagainflag = 0;
                    }

                    // Subtracts the units just taken; a row smaller than the need leaves tempCount
                    // positive, and the loop takes the next row.
                    tempCount -= (int)tempOriginalDishes.count;
                }
                // Every gift gets the discount of the program's gift entry for its dish and spec,
                // or of the first gift entry when none matches.
                MenuClass tempGiveDishes = tempAllDishesList[i];
                BuyAgainGiveBean tempGiveBean = buyAgainBean.BuyAgainGive.FirstOrDefault(g => g.Dishesno.Equals(tempGiveDishes.dishesNo) && g.DnId == tempGiveDishes.dnId) ?? buyAgainBean.BuyAgainGive[0];
                int tempBuyagaindiscount = tempGiveBean.BuyAgainDiscount;
                tempAllDishesList[i].buyagainflag = 2;
                tempAllDishesList[i].buyagaindiscount = tempBuyagaindiscount;
                tempAllDishesList[i].buyAgainA = buyAgainIdA.TrimEnd(',');
                tempAllDishesList[i].buyAgainB = "";
                tempAllDishesList[i].buyAgainBeneFit = 1;
                tempAllDishesList[i].dsid = buyAgainBean.Programid;
                tempAllDishesList[i].programName = buyAgainBean.BuyAgainName;

                // Toppings that are free or carry a single discount are left as they are. Others
                // follow the program's isingredientsgive: 0 charges them in full, and any other
                // value gives them the gift's discount.
                foreach (Toppings toppingsTmp in tempAllDishesList[i].toppingsList) {
                    if (toppingsTmp.isfree == 0 && toppingsTmp.dandiscountflag == 0) {
                        if (buyAgainBean.isingredientsgive == 0) {
                            toppingsTmp.discount = 100;
                            toppingsTmp.isbuyagainflag = 0;
                        }
                        else {
                            toppingsTmp.discount = tempBuyagaindiscount;
                            toppingsTmp.isbuyagainflag = 1;
                        }
                    }
                }
            }
            // Refills every unordered package parent of a purchase dish that has no children left,
            // which covers both the detached package and its split-off copies.
            if (packBool) {
                // Walks backwards because addPackItem inserts after index i, so rows not yet
                // visited keep their positions.
                for (int i = allDishes.Count() - 1; i >= 0; i--) {
                    if (allDishes[i].id != -10086) {
                        foreach (var buyAgainOriginal in buyAgainBean.buyAgainOriginal)
                        {
                            MenuClass allDish = allDishes[i];
                            // Once children are inserted, the last condition fails for the
                            // remaining program entries, so each parent is filled once.
                            if (allDish.alreadyorderdishes == 0 && allDish.packageFlag == 1
                                 && allDish.dishesNo.Equals(buyAgainOriginal.Dishesno) && allDish.dnId==buyAgainOriginal.DnId
                                 && (allDishes.Where(o => o.packagedetailedid == allDish.packagedetailedid && o.packageFlag != 1).ToList() == null || allDishes.Where(o => o.packagedetailedid == allDish.packagedetailedid && o.packageFlag != 1).ToList().Count == 0))
                            {
                                // The fresh billdetailedid becomes the packageitemid of the
                                // inserted children.
                                allDish.billdetailedid = Guid.NewGuid().ToString("N");
                                addPackItem(allDishes, packItem, i, allDish.packagedetailedid, allDish.billdetailedid, (int)allDish.count);
                            }
                        }
                    }
                }
            }
            // changeDishes lists every row with alreadyorderdishes 1 and an id other than -10086,
            // whether or not this call changed it.
            changeDishes = new List<MenuClass>();
            foreach (MenuClass item in allDishes) {
                if (item.id != -10086 && item.alreadyorderdishes == 1) {
                    changeDishes.Add(item);
                }
            }
        }

        /// <summary>
        /// Sorts the list in place, lowest first, by effective unit price: price plus, for each
        /// topping id, the summed addprice of its toppings divided by the row count, capped at that
        /// id's maxaddprice unless the cap is -1. Example: price 20 with two toppings of id 5 at 6
        /// each, count 2 and cap 5 gives 12 / 2 = 6, capped to 5, so 25. Each pass compares
        /// position i with every later row and swaps when i is dearer, so position i ends up
        /// holding the lowest price. Rows with equal prices are not swapped.
        /// </summary>
        private static void tempAllDishesListOrderByPriceAddToppingPrice(List<MenuClass> tempAllDishesList) {
            for (int i = 0; i < tempAllDishesList.Count; i++) {
                for (int j = i + 1; j < tempAllDishesList.Count; j++) {
                    double menu1Price = tempAllDishesList[i].price;
                    List<Tuple<int, double, double>> menu1Toppings = new List<Tuple<int, double, double>>();
                    foreach (Toppings ToppingsTmp in tempAllDishesList[i].toppingsList) {
                        // Toppings with the same tpid are merged into one tuple holding their
                        // summed addprice and the maxaddprice of the last one seen.
                        if (menu1Toppings.Where(s => s.Item1 == ToppingsTmp.tpid).Count() > 0) {
                            double tempAddPrice = menu1Toppings.Where(s => s.Item1 == ToppingsTmp.tpid).First().Item2 + ToppingsTmp.addprice;
                            menu1Toppings.RemoveAll(s => s.Item1 == ToppingsTmp.tpid);
                            menu1Toppings.Add(new Tuple<int, double, double>(ToppingsTmp.tpid, tempAddPrice, ToppingsTmp.maxaddprice));
                        }
                        else {
                            double tempAddPrice = ToppingsTmp.addprice;
                            menu1Toppings.Add(new Tuple<int, double, double>(ToppingsTmp.tpid, tempAddPrice, ToppingsTmp.maxaddprice));
                        }
                    }
                    foreach (Tuple<int, double, double> tuple1 in menu1Toppings) {
                        double tempAddPrice = tuple1.Item2 / tempAllDishesList[i].count;
                        // The cap applies only when maxaddprice is not -1 and the per-unit sum
                        // exceeds it.
                        menu1Price += tuple1.Item3 != -1 && tempAddPrice > tuple1.Item3 ? tuple1.Item3 : tempAddPrice;
                    }



                    double menu2Price = tempAllDishesList[j].price;
                    menu1Toppings = new List<Tuple<int, double, double>>();

                    foreach (Toppings ToppingsTmp in tempAllDishesList[j].toppingsList) {
                        if (menu1Toppings.Where(s => s.Item1 == ToppingsTmp.tpid).Count() > 0) {
                            double tempAddPrice = menu1Toppings.Where(s => s.Item1 == ToppingsTmp.tpid).First().Item2 + ToppingsTmp.addprice;
                            menu1Toppings.RemoveAll(s => s.Item1 == ToppingsTmp.tpid);
                            menu1Toppings.Add(new Tuple<int, double, double>(ToppingsTmp.tpid, tempAddPrice, ToppingsTmp.maxaddprice));
                        }
                        else {
                            double tempAddPrice = ToppingsTmp.addprice;
                            menu1Toppings.Add(new Tuple<int, double, double>(ToppingsTmp.tpid, tempAddPrice, ToppingsTmp.maxaddprice));
                        }
                    }
                    foreach (Tuple<int, double, double> tuple1 in menu1Toppings) {
                        double tempAddPrice = tuple1.Item2 / tempAllDishesList[j].count;
                        menu2Price += tuple1.Item3 != -1 && tempAddPrice > tuple1.Item3 ? tuple1.Item3 : tempAddPrice;
                    }



                    // Prices are recomputed for every comparison, because earlier swaps change
                    // which rows sit at i and j.
                    if (menu1Price > menu2Price) {
                        MenuClass tempMenu = tempAllDishesList[i];
                        tempAllDishesList[i] = tempAllDishesList[j];
                        tempAllDishesList[j] = tempMenu;
                    }
                }
            }
        }

        //判断菜品是否有退菜
        private static bool TuiAllDishesListBool(MenuClass MenuClsTmp, List<MenuClass> tempTuiAllDishesList) {
            // True when any row in the given list has a backbilldetailedid equal to this row's
            // billdetailedid. Callers pass the negative-count rows, so this tells whether the row
            // has been returned; an empty list gives false.
            Boolean hasBackDish = false;
            foreach (MenuClass tempTuiAllDish in tempTuiAllDishesList) {
                if (MenuClsTmp.billdetailedid == tempTuiAllDish.backbilldetailedid) {
                    hasBackDish = true;
                    return hasBackDish;
                }
            }
            return hasBackDish;
        }

        //删除order中的退菜
        private static List<MenuClass> RemoveaTuiAllDishesList(List<MenuClass> tempAllDishesList) {
            // Works on and returns the same list object, so the caller's list is changed too.
            List<MenuClass> tempOriginalDishesList = tempAllDishesList;
            List<MenuClass> tuiAllDishesList = tempOriginalDishesList.Where(o => o.count < 0).ToList();
            // Each negative row removes itself and the first positive row whose billdetailedid it
            // points to; negative rows with no match stay in the list.
            for (int i = tuiAllDishesList.Count - 1; i >= 0; i--) {
                MenuClass tuiTempMenu = tuiAllDishesList[i];
                foreach (MenuClass shopmenu in tempOriginalDishesList.Where(o => o.count > 0).ToList()) {
                    if (tuiTempMenu.backbilldetailedid == shopmenu.billdetailedid) {
                        tempOriginalDishesList.Remove(tuiTempMenu);
                        tempOriginalDishesList.Remove(shopmenu);
                        break;
                    }
                }
            }
            return tempOriginalDishesList;
        }

        /// <summary>
        /// Inserts a clone of each template after the parent at index, setting the package id and
        /// packageitemid and multiplying the count by the parent's count. Every clone goes to index
        /// + 1, so the clones end up in reverse template order; an index at or past the end appends
        /// instead.
        /// </summary>
        private static void addPackItem(List<MenuClass> allDishes, List<MenuClass> packItem, int index, String packId, String packitemid, int count) {
            foreach (MenuClass menu1 in packItem) {
                MenuClass menu = (MenuClass)menu1.Clone();
                menu.packagedetailedid = packId;
                menu.packageitemid = packitemid;
                menu.toppingsList = ToppingBLL.setListToppings(menu.toppingsList, menu.count, menu.count * count);
                menu.count = menu.count * count;
                if (index < allDishes.Count) {
                    allDishes.Insert(index + 1, menu);
                }
                else {
                    allDishes.Add(menu);
                }
            }
        }

        /// <summary>
        /// Detaches a row from its program: flag 3, a discount of 100, links and program cleared.
        /// Its buyAgainID and topping discounts are left as they are.
        /// </summary>
        public static void clearDishesBuyAgain(MenuClass dishes) {
            dishes.buyagainflag = 3;
            dishes.buyAgainBeneFit = 0;
            dishes.buyAgainA = "";
            dishes.buyAgainB = "";
            dishes.dsid = 0;
            dishes.buyagaindiscount = 100;
            dishes.programName = "";
        }

        //数据库买赠类转买赠Bean
        private static BuyAgainBean BuyAgainDishesDBToBuyAgainBean(BuyAgainClass model, List<BuyAgainBean> buyAgainBeanList) {
            // Each source row pairs one purchase dish with one gift dish. Rows sharing a program
            // id are merged, and the program's count, name and isingredientsgive come from the
            // first row seen. Purchase and gift entries are deduplicated by dish number and dnId,
            // so a later row repeating a gift pair does not change its discount.
            BuyAgainBean buyAgainBean = null;
            List<BuyAgainBean> buyAgainBeanTemp = buyAgainBeanList.Where(t => t.Programid == model.programid).ToList();
            if (buyAgainBeanTemp == null || buyAgainBeanTemp.Count == 0)
            {
                buyAgainBean = new BuyAgainBean();
                buyAgainBean.Count = model.count;
                buyAgainBean.BuyAgainName = model.programName;
                buyAgainBean.Programid = model.programid;
                buyAgainBean.isingredientsgive = model.isingredientsgive;
                buyAgainBean.buyAgainOriginal = new List<BuyAgainOriginalBean>();
                buyAgainBean.BuyAgainGive = new List<BuyAgainGiveBean>();
                buyAgainBeanList.Add(buyAgainBean);
            }
            else
            {
                buyAgainBean = buyAgainBeanTemp[0];
            }
            if (buyAgainBean.buyAgainOriginal.Where(t => t.Dishesno.Equals(model.dishesno) && t.DnId==model.dnid).Count() == 0)
            {
                BuyAgainOriginalBean Original = new BuyAgainOriginalBean(model.dishesno, model.dishesId,model.dnid);
                buyAgainBean.buyAgainOriginal.Add(Original);
            }
            if (buyAgainBean.BuyAgainGive.Where(t => t.Dishesno.Equals(model.benefitdishesno) && t.DnId==model.benefitdnid).Count() == 0)
            {
                BuyAgainGiveBean BuyAgainGive = new BuyAgainGiveBean(model.benefitvalue, model.benefitdishesid, model.benefitdishesno,model.benefitdnid);
                buyAgainBean.BuyAgainGive.Add(BuyAgainGive);
            }
            return buyAgainBean;
        }

        /// <summary>
        /// Removes rows tied to dishesUnit and clears the links of their partners. For a purchase
        /// row (flag 1), each row whose buyAgainID is listed in its buyAgainB is removed, after the
        /// first row named by each id in that row's buyAgainA has its links cleared. For a gift
        /// (flag 2), the rows named in its buyAgainA have their links cleared, and nothing is
        /// removed.
        /// </summary>
        public void buyAgainDeleteByNoOrder(List<MenuClass> orderDishesList, MenuClass dishesUnit) {
            // Walks backwards so RemoveAt(i) does not shift rows not yet visited.
            for (int i = orderDishesList.Count - 1; i >= 0; i--) {
                MenuClass menuClass = orderDishesList[i];
                if (dishesUnit.buyagainflag == 1) {
                    if (dishesUnit.buyAgainB != null && dishesUnit.buyAgainB.Length > 0) {
                        String[] buyagainIDList = dishesUnit.buyAgainB.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (buyagainIDList != null && buyagainIDList.Length > 0) {
                                foreach (String buyagainID in buyagainIDList) {
                                    if (buyagainID.Equals(menuClass.buyAgainID)) {
                                        if (menuClass.buyAgainA != null && menuClass.buyAgainA.Length > 0) {
                                            String[] tuiGiveIDList = menuClass.buyAgainA.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                            if (tuiGiveIDList != null && tuiGiveIDList.Length > 0) {
                                                foreach (String tuiGiveID in tuiGiveIDList) {
                                                    foreach (MenuClass orderDish in orderDishesList) {
                                                        if (tuiGiveID.Equals(orderDish.buyAgainID)) {
                                                            orderDish.buyAgainB = "";
                                                            orderDish.buyAgainA = "";
                                                            orderDish.buyAgainBeneFit = 0;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        orderDishesList.RemoveAt(i);
                                        // Stops checking ids once this row has been removed.
                                        break;
                                    }
                                }
                            }
                        }
                }
                else if (dishesUnit.buyagainflag == 2) {
                    if (dishesUnit.buyAgainA != null && dishesUnit.buyAgainA.Length > 0) {
                        String[] buyAgainOriginalIDList = dishesUnit.buyAgainA.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (buyAgainOriginalIDList != null && buyAgainOriginalIDList.Length > 0) {
                                foreach (String buyAgainGiveID in buyAgainOriginalIDList) {
                                    if (buyAgainGiveID.Equals(menuClass.buyAgainID)) {
                                        menuClass.buyAgainB = "";
                                        menuClass.buyAgainA = "";
                                        menuClass.buyAgainBeneFit = 0;
                                    }
                                }
                            }
                        }
                }
            }
        }

        //imc 退买赠
        public static void backDishes(List<MenuClass> allDishes, List<MenuClass> cartList, MenuClass sourceDishes,
                out List<MenuClass> aList, out List<MenuClass> bList) {
            // Collects the rows to release when sourceDishes is returned: aList gets the purchase
            // rows and bList the gift. Each collected row is reset by clearDishesBuyAgain.
            aList = new List<MenuClass>();
            bList = new List<MenuClass>();
            if (sourceDishes.buyagainflag == 1)
            {
                // For a purchase row, its gift is found through buyAgainB, and the purchase rows
                // paired with that gift are released, except ones with alreadyorderdishes 1.
                BuyAgainAB buyAgainAB = getBuyAgainABBuyA(allDishes, sourceDishes);
                foreach (MenuClass allMenu in allDishes)
                { //退买赠
                    if (allMenu.buyAgainID != null) {
                        foreach (string buyAgainID in buyAgainAB.buyAgainIdA)
                        {
                            if (allMenu.buyAgainID.Equals(buyAgainID) && allMenu.alreadyorderdishes == 0)
                            {
                                clearDishesBuyAgain(allMenu);
                                aList.Add(allMenu);
                            }
                        }
                        if (!string.IsNullOrEmpty(buyAgainAB.buyAgainIdB) && buyAgainAB.buyAgainIdB.Equals(allMenu.buyAgainID))
                        {
                            clearDishesBuyAgain(allMenu);
                            bList.Add(allMenu);
                        }
                    }
                }
            }
            else if (sourceDishes.buyagainflag == 2)
            {
                // For a gift, the purchase rows are read from its own buyAgainA and are released
                // whatever their alreadyorderdishes value.
                string[] buyAgainGiveIdA = sourceDishes.buyAgainA.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (MenuClass allMenu in allDishes)
                {
                    if (allMenu.buyAgainID != null) {
                        foreach (string buyAgainGiveID in buyAgainGiveIdA)
                        {
                            if (allMenu.buyAgainID.Equals(buyAgainGiveID))
                            { //退买赠
                                clearDishesBuyAgain(allMenu);
                                aList.Add(allMenu);
                            }
                        }
                        if (allMenu.buyAgainID.Equals(sourceDishes.buyAgainID))
                        { //退赠
                            clearDishesBuyAgain(allMenu);
                            bList.Add(allMenu);
                        }
                    }
                }
            }
            // Resets every collected row again; repeating clearDishesBuyAgain gives the same
            // result.
            foreach (MenuClass a in aList)
            {
                clearDishesBuyAgain(a);
            }
            foreach (MenuClass b in bList)
            {
                clearDishesBuyAgain(b);
            }
        }

        /// 根据买赠菜品ID获取对应的买菜菜品ID
        public static BuyAgainAB getBuyAgainABBuyA(List<MenuClass> allDishes, MenuClass aDishe) {
            // Returns the gift id held in buyAgainB together with the purchase ids read from the
            // buyAgainA of every row that has that gift id. A row with no buyAgainB gives an empty
            // list and an empty id.
            string buyAgainIdB = aDishe.buyAgainB;
            if (string.IsNullOrEmpty(buyAgainIdB)) return new BuyAgainAB(new List<string>(), "");
            List<string> tempList = new List<string>();
            foreach (MenuClass dishesMenu in allDishes)
            {
                if (dishesMenu.buyAgainID != null && dishesMenu.buyAgainID.Equals(buyAgainIdB))
                {
                    foreach (string buyAId in dishesMenu.buyAgainA.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        if (!"".Equals(buyAId)) tempList.Add(buyAId);
                }
            }
            return new BuyAgainAB(tempList, buyAgainIdB);
        }

        //buyAgain-buyAgainGiveDB转菜品-菜品bean-开始
        private static MenuClass DishesToMenuClass(Dishes dishes, int dnid, int practiceid) {
            // Narrows a clone of the dish to the price whose dnid matches, falling back to the
            // first price when none does, and to its first practice. It then converts the result
            // through DishesMethodClass with fixed default arguments and empty practice and
            // topping lists.
            Dishes storeDishe = (Dishes)dishes.Clone();

            MenuDishesPrice menuDishesPrice = storeDishe.dishesPrices[0];
            foreach (MenuDishesPrice MDP_Temp in storeDishe.dishesPrices)
            {
                if (MDP_Temp.dnid == dnid)
                {
                    menuDishesPrice = (MenuDishesPrice)MDP_Temp.Clone();
                    break;
                }
            }
            // Leaves a single price, so the conversion below sees only the chosen spec.
            storeDishe.dishesPrices.Clear();
            storeDishe.dishesPrices.Add(menuDishesPrice);
            if (storeDishe.dishesPractices != null && storeDishe.dishesPractices.Count > 0)
            {
                disheprice disheprice = (disheprice)storeDishe.dishesPractices[0].Clone();
                storeDishe.dishesPractices.Clear();
                storeDishe.dishesPractices.Add(disheprice);
            }


            return DishesMethodClass.DishesClassToMenuClass(DishesMethodClass.DishesToDishesClass(storeDishe, new BeneFitClass(), 0, 0), null, 0, 100, "", false, false, new List<disheprice>(), new List<Toppings>());
        }
        //buyAgain-buyAgainGiveDB转菜品-菜品bean-结束
    }
}
