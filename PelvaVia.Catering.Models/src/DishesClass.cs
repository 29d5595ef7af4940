/*
 * Holds a dish under different member names than Dishes (dishesId, dishesRcid, dishesdns,
 * dishesDps). It adds remarks, package ids, a type code, topping and split lists, and discount
 * links through BeneFitCls, mkGroupId and mkGroups. Every member is an auto-property, so nothing
 * is validated or defaulted beyond the language defaults. Clone starts from a memberwise copy and
 * rebuilds only dishesDps, dishesdns and toppingsList, and only when they hold at least one entry.
 * The tpids, spellfoodids and mkGroups references stay shared with the original.
 */
using PelvaVia.Catering.Models.DishesModel;
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class DishesClass : ICloneable
    {
        /// <summary>
        /// 菜品新增权限（1为要）
        /// </summary>
        public int returnnoauthorize { get; set; }
        /// <summary>
        /// 菜品赠送权限
        /// </summary>
        public int givenoauthorize { get; set; }

        public int isfreegift { get; set; }

        /// <summary>
        /// 落单口味编号
        /// </summary>
        public int weighdnid { get; set; }
        /// <summary>
        /// 落单口味名称
        /// </summary>
        public string weighdnname { get; set; }
        public int dishesId { get; set; }
        public string dishesNo { get; set; }
        /// <summary>
        /// 助记符
        /// </summary>
        public string Mnemonic { get; set; }
        public int dishesRcid { get; set; }
        /// <summary>
        /// 挂在那个分类下面
        /// </summary>
        public int fatherrcid { get; set; }
        /// <summary>
        /// dishesProportionservice through dishesPackFlag are int flags with no defined values in
        /// this class; Clone copies them by value.
        /// </summary>
        public int dishesProportionservice { get; set; }
        public int dishesMinimum { get; set; }
        public int dishesChangpriceFlag { get; set; }
        public int dishesChangnameFlag { get; set; }
        public string atwillPackName { get; set; }
        public int dishesLengthTime { get; set; }
        public int dishesWeighing { get; set; }
        public int dishesTakeAway { get; set; }
        public int dishesPackFlag { get; set; }
        public string dishesName { get; set; }
        /// <summary>
        /// Rebuilt by Clone only when it has entries; a null or empty list stays shared with the
        /// copy.
        /// </summary>
        public List<MenuDishesPrice> dishesdns { get; set; }
        public List<disheprice> dishesDps { get; set; }
        /// <summary>
        /// 套菜对应的单出的详情表菜品ID
        /// </summary>
        public string packagedetailedid { get; set; }
        /// <summary>
        /// 选中套餐对应的套餐清单ID
        /// </summary>
        public string packageitemid { get; set; }
        /// <summary>
        /// 菜品所在菜录
        /// </summary>
        public int menuid { get; set; }

        /// <summary>
        /// Kept as a string; no date parsing or format check happens here.
        /// </summary>
        public string sendtime { get; set; }
        public int rpdid { get; set; }
        /// <summary>
        /// 菜品状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 套餐菜品数量
        /// </summary>
        public double packageCount { get; set; }
        /// <summary>
        /// 沽清
        /// </summary>
        public int guqingflag { get; set; }
        /// <summary>
        /// 菜品备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// remarkTemp, TaoCanRemark and TaoCanRemarkTemp are independent strings; setting remark
        /// updates none of them.
        /// </summary>
        public string remarkTemp { get; set; }
        public string TaoCanRemark { get; set; }
        public string TaoCanRemarkTemp { get; set; }
        /// <summary>
        /// Separate from status above; this class does not keep the two ints in step.
        /// </summary>
        public int detailStatus { get; set; }
        public int byDishesId { get; set; }
        public string byDishesNo { get; set; }
        public int freeflag { get; set; }
        /// <summary>
        /// 表示这个菜品是否是套餐菜品并且是要制作
        /// </summary>
        public bool dishesPackageOnlyZhuCaiBool { get; set; }
        /// <summary>
        /// 菜品类型（0：单菜品；1：拆菜菜品；2：套餐主菜菜品）
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 是否消勾加点
        /// </summary>
        public int mealmarkflag { get; set; }
        /// <summary>
        /// 续加标记N次
        /// </summary>
        public double mealmarkmax { get; set; }
        /// <summary>
        /// 续加标记类型
        /// </summary>
        public int mealmarkmaxtype { get; set; }
        /// <summary>
        /// 已经续加点的次数
        /// </summary>
        public double alreadyordernum { get; set; }
        /// <summary>
        /// 打包费
        /// </summary>
        public double packing { get; set; }
        /// <summary>
        /// 自定义颜色
        /// </summary>
        public string bgcolor { get; set; }
        /// <summary>
        /// 菜品是否是多单位菜品
        /// </summary>
        public bool isduodanwei { get; set; }
        /// <summary>
        /// 获取菜品优惠信息
        /// </summary>
        public BeneFitClass BeneFitCls { get; set; }
        /// <summary>
        /// 菜品口味
        /// </summary>
        public List<Toppings> toppingsList { get; set; }
        /// <summary>
        /// 停菜标识
        /// </summary>
        public int istick { get; set; }
        /// <summary>
        /// 菜品条码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 拆菜拆出的主子菜品id
        /// </summary>
        public List<int> spellfoodids { get; set; }
        /// <summary>
        /// 口味集合 DishesTpid
        /// </summary>
        public List<DishesTpid> tpids { get; set; }
        public int isatwillpack { get; set; }
        public double sumnum { get; set; }
        public double startnum { get; set; }
        /// <summary>
        /// 菜品打折方案转换使用，适用菜品口味id
        /// </summary>
        public int mkGroupId { get; set; }
        /// <summary>
        /// Holds a reference that Clone does not copy, so the original and the copy point to the
        /// same mkGroups value.
        /// </summary>
        public mkGroupsClass mkGroups { get; set; }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies all fields, so numbers and strings are separate from here on,
            // while every list or object reference stays shared until it is replaced below.
            DishesClass dishesClass = (DishesClass)this.MemberwiseClone();
            // The Count > 0 test means an empty list is not replaced: original and copy keep the
            // same List, so adding a practice to the copy's empty dishesDps also shows in the
            // original. Example: with 0 entries both objects share one list; with 2 entries the
            // copy gets a new list of 2 cloned disheprice objects. A null entry throws
            // NullReferenceException at dp.Clone().
            if (this.dishesDps != null && this.dishesDps.Count > 0)
            {
                dishesClass.dishesDps = new List<disheprice>();
                foreach (disheprice dp in this.dishesDps)
                {
                    dishesClass.dishesDps.Add((disheprice)dp.Clone());
                }
            }
            // dishesdns follows the same rule: it stays shared when null or empty; otherwise it
            // becomes a new list of entries cloned through MenuDishesPrice.Clone.
            if (this.dishesdns != null && this.dishesdns.Count > 0)
            {
                dishesClass.dishesdns = new List<MenuDishesPrice>();
                foreach (MenuDishesPrice dn in this.dishesdns)
                {
                    dishesClass.dishesdns.Add((MenuDishesPrice)dn.Clone());
                }
            }
            // toppingsList follows the same rule, with each entry copied through Toppings.Clone.
            // tpids and spellfoodids get no such step, so those lists stay shared with the
            // original.
            if (this.toppingsList != null && this.toppingsList.Count > 0)
            {
                dishesClass.toppingsList = new List<Toppings>();
                foreach (Toppings dn in this.toppingsList) 
                {
                    dishesClass.toppingsList.Add((Toppings)dn.Clone());
                }
            }
            return dishesClass;
        }
    }
}
