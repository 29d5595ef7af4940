using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.UIs.WpfTerminal;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// Reads a table's current order from the back-end service through the shared GetApi call.
    /// </summary>
    public class getMenuByTable : BaseApi
    {
        public List<getMenuByTableModel> get(getMenuByTableBizContent bizContent, out string msg, out string code)
        {
            return GetApi<getMenuByTableModel>(bizContent, out msg, out code);
        }

        /// <summary>
        /// One ordered line of a table's bill; practices and toppings that belong to a parent dish
        /// use czcount to judge the parent's quantity.
        /// </summary>
        public class getMenuByTableMenuListItem
        {
            //菜品名
            public string dishesname { get; set; }

            //份数
            public double count { get; set; }

            //单价
            public double price { get; set; }

            //口味分组的名称
            public string ognname { get; set; }

            //做法
            public string practicename { get; set; }

            //做法金额
            public double practiceamount { get; set; }

            /// <summary>
            /// 是否赠送菜 0否 1是
            /// </summary>
            public int? freeflag { get; set; }

            //备注
            public string remark { get; set; }

            /// <summary>
            /// 菜品状态 1已上 0未上 3起菜 4催菜  5已完成  
            /// </summary>
            public int? detailstatus { get; set; }

            ///是否时价菜 1：时价菜；0：正常菜
            public int? isnoweighing { get; set; }

            //菜品份数，用于做法和加料的父级菜品份数判断（父菜被删除加料收费但未下厨时，加料份数实际仍然保留，以父菜份数判断为准)
            public double czcount { get; set; }
            /// <summary>
            /// 是否为套餐  null 其他 0其他  1套餐    2套餐子项
            /// </summary>
            public int? packageflag { get; set; }

            /// <summary>
            /// 套餐赠送项父级标识,此值如果为空，表示该套餐上餐后的赠送品不需要退菜；如果有值，表示该套餐赠送品当前状态不是已上或已上完则退菜处理
            /// </summary>
            public int? packagezfflag { get; set; }


            /// <summary>
            /// 菜品加价项的总和
            /// </summary>
            public double rpjiajiaamount { get; set; }

            public int dishesid { get; set; }
            public string dishesno { get; set; }
            /// <summary>
            /// 菜编号(4位)
            /// </summary>
            public string mealorderno { get; set; }

            public int dnid { get; set; }

            public string sendtime { get; set; }

            //菜品折扣标记 0菜品未折扣 1菜品已折扣
            public int discountflag { get; set; }

            //折扣信息
            public double discount { get; set; }

            //是否整单折扣菜品，计算具体的折扣金额 0：否 1：是 
            public int dandiscountflag { get; set; }

            //做法项目ID
            public string practiceid { get; set; }

            //菜品分类ID
            public int rcid { get; set; }

            //做法类型  0：系统做法；1：员工做法；2：多选做法，9：时价菜伪做法
            public int practicetype { get; set; }

            //价格名
            public string dnname { get; set; }

            /// <summary>
            /// 加料，对应时价菜加料
            /// </summary>
            public List<Toppings> toppings { get; set; }

            /// <summary>
            /// 套餐主菜 辅菜的明细 具体项 ID
            /// </summary>
            public string packageitemid { get; set; }

            /// <summary>
            /// 料项目ID
            /// </summary>
            public string billdetailedid { get; set; }
        }

        /// <summary>
        /// One topping on an ordered dish, with its own count, unit price, pre-discount price and
        /// free flag.
        /// </summary>
        public class Toppings
        {
            //料ID
            public int tpid { get; set; }

            //料编号（4位）
            public string tpno { get; set; }

            //备注ID
            public int remarkid { get; set; }

            //料名
            public string tpname { get; set; }

            //单份价
            public double addprice { get; set; }

            //料排序
            public int order { get; set; }

            //料标识:1优惠料，2菜品折扣料
            public int toppingflag { get; set; }

            //料标识:1钉料，2附属料
            public int guqingflag { get; set; }

            /// <summary>
            /// 加料项目Id
            /// </summary>
            public string btid { get; set; }

            /// <summary>
            /// 加料份数
            /// </summary>
            public int count { get; set; }

            /// <summary>
            /// 加料单价，也就是此时的时价菜加料的单价
            /// </summary>
            public double price { get; set; }

            /// <summary>
            /// 折前价格
            /// </summary>
            public double pricea { get; set; }

            //上菜厨师编号
            public string useepname { get; set; }

            //点菜员编号
            public string waiterepname { get; set; }

            //赠送 加料 赠送原因
            public string preferentialtopping { get; set; }

            //下单（点菜）时间
            public string ctime { get; set; }

            //折扣信息
            public double discount { get; set; }

            //是否免费：0收费 1免费
            public int isfree { get; set; }

            //是否为再来一份 1再来一份 0正常
            public int isbuyagainflag { get; set; }

            //加料折扣标记:0未折扣 1已折扣
            public int dandiscountflag { get; set; }
        }

        /// <summary>
        /// Header of a table's open bill with totals, discount, member data and the ordered lines
        /// in list.
        /// </summary>
        public class getMenuByTableModel
        {
            //当前菜品所属的菜谱 ID
            public int menuid { get; set; }

            //餐台所属区域 编号
            public string tableno { get; set; }

            /// <summary>
            /// 餐台名
            /// </summary>
            public string tablename { get; set; }

            /// <summary>
            /// 茶位名
            /// </summary>
            public string teaname { get; set; }

            /// <summary>
            /// 茶位费
            /// </summary>
            public double teaamount { get; set; }

            //最低消费
            public double lowest { get; set; }

            /// <summary>
            /// 服务费
            /// </summary>
            public double serviceamount { get; set; }

            //菜品自由折扣金额
            public double freeamount { get; set; }

            //方案ID
            public int discountid { get; set; }

            //折扣方案名
            public string discountname { get; set; }

            //折扣方案
            public double discountscheme { get; set; }

            /// <summary>
            /// 总消费
            /// </summary>
            public double consume { get; set; }

            //优惠金额
            public double discountamount { get; set; }

            //找零
            public double changeamount { get; set; }

            //是否会员开台 1是 0否
            public int member { get; set; }

            //餐台数量
            public int tables { get; set; }

            /// <summary>
            /// 餐单id
            /// </summary>
            public string billid { get; set; }

            //餐单号
            public string billno { get; set; }

            //菜单总价
            public double totalconsume { get; set; }

            //折扣原因
            public string discountreason { get; set; }

            //制作部门ID
            public int dsid { get; set; }

            /// <summary>
            /// 会员卡号
            /// </summary>
            public string memberno { get; set; }

            /// <summary>
            /// 会员姓名
            /// </summary>
            public string membername { get; set; }

            /// <summary>
            /// 会员等级
            /// </summary>
            public string membergrade { get; set; }

            /// <summary>
            /// 会员类型ID
            /// </summary>
            public long membertypeid { get; set; }

            /// <summary>
            /// 操作人编号
            /// </summary>
            public string useepno { get; set; }

            /// <summary>
            /// 菜品列表
            /// </summary>
            public List<getMenuByTableMenuListItem> list { get; set; }

            public double packing { get; set; }
        }

        /// <summary>
        /// Request body for a table's order; tableno and ptid are required.
        /// </summary>
        public class getMenuByTableBizContent
        {
            /// <summary>
            /// 餐台编号(必填)
            /// </summary>
            public string tableno { get; set; }

            /// <summary>
            /// 平台类型 1：POS机 2：PC 3：微信点餐 4：自助点餐机 (必填)
            /// </summary>
            public int ptid { get; set; }

            //餐单时间 yyyy-MM-ddTHH:mm:ss（不传的话 当前时间）
            public string time { get; set; }

            /// <summary>
            /// 操作员工编号
            /// </summary>
            public string epno { get; set; }

            /// <summary>
            /// 类型 -1为正常单（不需要传；默认值。传了也为正常单），此接口从品智服务器获取餐单或退菜单
            /// </summary>
            public int type
            {
                get
                {
                    // Always -1, so only the normal bill is requested, never a return bill.
                    return -1;
                }
            }
        }
    }
}
