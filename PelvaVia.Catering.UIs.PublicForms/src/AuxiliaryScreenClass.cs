/*
 * Maintains the bill that the second screen shows, held in the static property
 * setRequestsClass.FuPinggetMenuByTableModel, which every method here reads or replaces. Callers
 * can reset it to an empty bill, replace it with a clone of another bill tagged with a data source
 * and deposit state, append payment or dish entries, and prefix dish and topping names with marker
 * strings. Anything else that reads or writes that property shares this state. The append and
 * renaming methods dereference the model directly, so it must already be non-null when they run.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// 第二屏辅助类
    /// </summary>
    public static class AuxiliaryScreenClass
    {
        #region==清空=第二屏幕操作
        /// <summary>
        /// 清空
        /// </summary>
        public static void clearFuPingBillDetail()
        {
            // The reset only happens while FuPingOpenFlag is true; otherwise the current model,
            // including its old dishes and payments, is left as it is.
            if (getfromWindowFlagClass.FuPingOpenFlag)
            {
                // A new model object replaces the old one rather than clearing it, so anything
                // still holding the previous instance keeps its old contents.
                setRequestsClass.FuPinggetMenuByTableModel = new getMenuByTableModel();

                // Empty lists rather than null let later Add calls and the foreach in the renaming
                // method run without creating them first.
                setRequestsClass.FuPinggetMenuByTableModel.list = new List<getMenuByTableMenuListItem>();
                setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem = new List<setPayMentItem>();
                setRequestsClass.FuPinggetMenuByTableModel.billno = "";
                setRequestsClass.FuPinggetMenuByTableModel.FuPingIsCollectDeposit = 0;
            }
        }
        #endregion
        #region==修改第二屏幕操作==
        /// <summary>
        /// 修改前台显示辅屏的账单中的菜品列表
        /// </summary>
        /// <param name="getMenuByTableModelTmp">获取菜品模型类</param>
        /// <param name="FuPingDataSourceTmp">辅屏第二屏账单来源</param>
        /// <param name="isCollectDeposit">押金信息：是否已经收取押金：0：否；1：是；</param>
        public static void SetFuPingBillDetail(getMenuByTableModel getMenuByTableModelTmp, int FuPingDataSourceTmp, int isCollectDeposit)
        { //修改前台显示辅屏的账单中的菜品列表
            // The stored model is a clone, so later changes here, such as the name prefixes, do
            // not go through this reference to the caller's object; how deep the copy goes depends
            // on getMenuByTableModel.Clone.
            setRequestsClass.FuPinggetMenuByTableModel = (getMenuByTableModel)getMenuByTableModelTmp.Clone();
            setRequestsClass.FuPinggetMenuByTableModel.FuPingDataSource = FuPingDataSourceTmp;
            setRequestsClass.FuPinggetMenuByTableModel.FuPingIsCollectDeposit = isCollectDeposit;
        }
        #endregion

        #region=付款信息List添加一条付款方式=
        /// <summary>
        /// 付款信息List添加一条付款方式
        /// </summary>
        /// <param name="setPay">付款方式</param>
        public static void FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItem setPay)
        {
            // The payment list is created lazily, so appending works even on a model whose list
            // was never set.
            if (setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem == null)
            {
                setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem = new List<setPayMentItem>();
            }
            setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem.Add(setPay);
        }
        #endregion

        #region=菜品List添加一条菜品=
        /// <summary>
        /// 菜品List添加一条菜品
        /// </summary>
        /// <param name="MenuByTableMenuItemTmp"></param>
        public static void FuPinggetMenuByTablesetMentListItemAdd(getMenuByTableMenuListItem MenuByTableMenuItemTmp)
        {
            if (setRequestsClass.FuPinggetMenuByTableModel.list == null)
            {
                // The dish list is created lazily here, but the renaming method below does not do
                // this and expects the list to exist.
                setRequestsClass.FuPinggetMenuByTableModel.list = new List<getMenuByTableMenuListItem>();
            }
            setRequestsClass.FuPinggetMenuByTableModel.list.Add(MenuByTableMenuItemTmp);
        }
        #endregion

        #region == Pos机重新设置辅屏第二屏菜品的名称==

        /// <summary>
        /// Pos机重新设置辅屏第二屏菜品的名称
        /// </summary>
        /// <param name="str_gift"></param>
        /// <param name="str_discount"></param>
        /// <param name="str_special"></param>
        /// <param name="str_Buyagainsale"></param>
        public static void FuPinggetMenuByTableModelListSetdishesname(string str_gift, string str_discount, string str_special, string str_Buyagainsale)
        {

            #region == 赠单打折特价 ==

            // Names are changed in place and each call prepends again, so calling twice on the
            // same model stacks the markers, e.g. "Tea" becomes str_gift + str_gift + "Tea".
            foreach (getMenuByTableMenuListItem mealItem in setRequestsClass.FuPinggetMenuByTableModel.list)
            {

                // A buy-again item (buyagainflag 2 with packagezfflag 0) gets only the buy-again
                // marker; gift, discount and special markers are skipped for it.
                if (mealItem.buyagainflag == 2 && mealItem.packagezfflag == 0)
                {
                    mealItem.dishesname = str_Buyagainsale + mealItem.dishesname;
                }
                else
                {
                    // The three checks are independent and each prepends, so the last applied ends
                    // up first: freeflag 1, discount 90 and specialOffer 1 turn "Tea" into
                    // str_special + str_discount + str_gift + "Tea".
                    if (mealItem.freeflag == 1)
                    {
                        mealItem.dishesname = str_gift + mealItem.dishesname;
                    }
                    // Any discount value other than 100 adds the discount marker even when
                    // dandiscountflag is 0.
                    if (mealItem.dandiscountflag == 1 || mealItem.discount != 100)
                    {
                        mealItem.dishesname = str_discount + mealItem.dishesname;
                    }
                    if (mealItem.specialOffer == 1)
                    {
                        mealItem.dishesname = str_special + mealItem.dishesname;
                    }
                }

                if (mealItem.toppings != null)
                {
                    foreach (Toppings topping in mealItem.toppings)
                    {
                        // Toppings of a buy-again item take only the buy-again marker; continue
                        // skips the gift and discount checks for them.
                        if (mealItem.buyagainflag == 2 && mealItem.packagezfflag == 0)
                        {
                            topping.tpname = str_Buyagainsale + topping.tpname;
                            continue;
                        }

                        // Any non-zero isfree marks a topping as a gift, whereas a dish needs
                        // freeflag exactly 1; toppings never get the special marker.
                        if (topping.isfree != 0)
                        {
                            topping.tpname = str_gift + topping.tpname;
                        }
                        if (topping.dandiscountflag == 1 || topping.discount != 100)
                        {
                            topping.tpname = str_discount + topping.tpname;
                        }
                    }
                }
            }

            #endregion
        }
        #endregion
    }

}
