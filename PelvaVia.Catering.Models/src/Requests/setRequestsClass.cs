/*
 * Static state for ordering, shared by all callers in the process: menu paging settings, caches of
 * the current table's dishes and menus, discount, gift, topping, mixed-dish and single-order
 * rules, deposit settings, and a shared-table flag.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.BuyAgainModel;

namespace PelvaVia.Catering.Models.Requests
{
    public static class setRequestsClass
    {
        /// <summary>
        /// With 4 columns, the 28 dishes of a page fill 7 rows.
        /// </summary>
        static public int dishesPageSize = 28;//菜谱每页数量
        static public int colnumber = 4;//菜谱 每页列数
        /// <summary>
        /// Each list is created empty when the class is first used, so Count reads 0 before any
        /// load. The fields are public and writable, so every caller sees the same instances.
        /// </summary>
        static public List<Dishess> tableInfoList = new List<Dishess>();//当前餐台菜品缓存
        static public List<Dishes> dihsesListKd = new List<Dishes>();//特价/推荐/参菜 菜谱菜品缓存
        static public List<Unbenefit> unbenefitlist = new List<Unbenefit>();//非优惠菜品信息 
        static public List<BeneFitClass> benefitList = new List<BeneFitClass>();//菜品享受优惠，不能单点优惠卷
        static public List<BuyAgainClass> buyagainList = new List<BuyAgainClass>();//菜品赠送规则，买n份赠m份
        static public List<Toppingselloffs> toppingselloffsList = new List<Toppingselloffs>();//加料优惠信息列表
        static public List<Spellfood> spellfoodList = new List<Spellfood>();//拼菜列表信息
        static public List<Toppinggroups> toppinggroups = new List<Toppinggroups>();//加料组列表信息
        static public List<Toppings> toppingslist = new List<Toppings>();//加料信息
        static public List<mkGroupsClass> mkGroupsList = new List<mkGroupsClass>();//单品点餐组列表


        static public int isOpenDeposit = 0;//开台是否收取押金
        static public int depositType = 0;//1.固定金额 2.人均额
        static public double depositMoney = 0;//数值
        /// <summary>
        /// All deposit fields start at 0, so a fresh process shows no deposit until they are set.
        /// </summary>
        static public int deposit_status = 0;//押金状态 0.未收取 1.已收取 2.已使用 3.已退款
        static public double deposit_amount = 0;//已收押金金额

        /// <summary>
        /// Starts as a new instance rather than null.
        /// </summary>
        static public Returns.getMenuByTableModel FuPinggetMenuByTableModel = new Returns.getMenuByTableModel();  //赋值对象
        static public List<reportcategory> reportcategoryValidErJiLists = new List<reportcategory>();//当前所有营业部二级分类

        static public List<Returns.GetBuffetstandardClass> GetBuffetstandardCls = new List<Returns.GetBuffetstandardClass>();//自助餐会员标准价

        static public bool ShareTableFlag = true;//共享开台状态
    }
}
