using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    /*
   "orderTag":"000001",
   "epno":"101",
   "member":1,
   "tableno":"200",
   "tables":2,
   "userepno":"001",
   "message":"开台下单",
   "ptid":1,
   "packing":1.00,
   "memberno":"06188888",
   "usingtype":"2",
   "devicetype":"2",
   "resv_order":"2",
   "mealmarkdishes":{
        "dishesid":30640,
        "dishesname":"自助产品",
        "crowdlist":[
            {
                "crowdid":35,
                "price":16,
                "memberprice":13.6,
                "count":2,
                "peoplename":"汉族"
            },
            {
                "crowdid":34,
                "price":7.00,
                "memberprice":8.00,
                "count":1,
                "peoplename":"台胞"
            }
        ]
   }
    @orderTag: 校验码
    @epno: 用户ID（餐厅后台登录的账号ID）
    @member: 会员客户数量
    @tableno：餐台号
    @tables 用餐人數
    @userepno 点菜人id
    @message 备注
    @ptid 终端设备ID
    @packing 收取餐位费？传单个餐位费，不传外卖不报错，未计算打包费
    @memberno 会员编号
    @usingtype 1就餐方式没传默认是2现点现做 1预点预做 ,通过enum转
    @devicetype 1订单来源后端 2移动端,通过enum转
    @resv_order 1预定proxy订单 0 非预定订单
     */
    public class OpenTableRequestsClass
    {
        /// <summary>
        /// usingtype defaults to 2, made to order, and 1 means prepared ahead. devicetype 1 is the
        /// back end and 2 is mobile.
        /// </summary>
        public string orderTag { get; set; }
        public string epno { get; set; }
        public int member { get; set; }
        public string tableno { get; set; }
        public int tables { get; set; }
        public string userepno { get; set; }
        public string message { get; set; }
        public int ptid { get; set; }
        /// <summary>
        /// packing is the seat fee for a single seat, not a total. Leaving it out does not cause an
        /// error for take-out.
        /// </summary>
        public double packing { get; set; }
        public string memberno { get; set; }
        public int usingtype { get; set; }
        public int devicetype { get; set; }
        /// <summary>
        /// resv_order is a string, where "1" marks a reservation order and "0" a normal one.
        /// </summary>
        public string resv_order { get; set; }
        /// <summary>
        /// Used only for buffet openings. crowdlist has one entry per group of guests.
        /// </summary>
        public mealmarkdishesCls mealmarkdishes { get; set; }
        /// <summary>
        /// The server uses the client IP to check whether the day's bill has been closed.
        /// </summary>
        public string computerip { get; set; }//客户端IP地址，检查是否有做当日账单
        public int membertypeid { get; set; }
        public string membername { get; set; }
        public string membergrade { get; set; }
        /// <summary>
        /// collect_deposit is 1 for yes and 2 for no. deposittype and depositmoney are read only
        /// when it is 1.
        /// </summary>
        public int collect_deposit { get; set; }//是否收取押金  1.是  2.否
        public int deposittype { get; set; }//如果收取押金   押金类型：1.固定金额   2.人均金额
        public double depositmoney { get; set; }//押金金额
    }
    public class mealmarkdishesCls 
    {
        public int dishesid { get; set; }
        public string dishesname { get; set; }
        public List<crowd> crowdlist { get; set; }
    }
    public class crowd
    {
       /*   "crowdid":35,
            "price":16,
            "memberprice":13.6,
            "count":2,
            "peoplename":"汉族*/
        public int crowdid { get; set; }
        /// <summary>
        /// price and memberprice apply per person. For example, count 2 at price 16 comes to 32
        /// before the member price is considered.
        /// </summary>
        public double price { get; set; }
        public double memberprice { get; set; }
        public int count { get; set; }
        public string peoplename { get; set; }
    }

}
