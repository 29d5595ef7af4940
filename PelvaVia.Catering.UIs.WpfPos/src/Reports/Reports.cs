/*
 * Plain data classes with public auto-properties and no behaviour: a bill report row (ids, table,
 * amounts and payment method), a set of integer flags for button and display state, and two
 * classes that each hold only a start date.
 */
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// The five amount fields are doubles, so sums built from them can carry floating-point
    /// rounding.
    /// </summary>
    public class getBillReportsB
    {
        //单据id
        public string billid
        {
            get;
            set;
        }

        //单据编号
        public string billno
        {
            get;
            set;
        }

        //餐台id
        public string tableid
        {
            get;
            set;
        }

        //餐台名称
        public string tableno
        {
            get;
            set;
        }

        //消费
        public double price
        {
            get;
            set;
        }

        //实收
        public double totalprice
        {
            get;
            set;
        }

        //消费
        public double consume
        {
            get;
            set;
        }

        //免单
        public double noconsume
        {
            get;
            set;
        }

        //折扣
        public double excellent
        {
            get;
            set;
        }

        //付款方式名称
        public string payname { get; set; }

        //付款方式
        public string payptid { get; set; }
    }

    /// <summary>
    /// 按钮加载状态
    /// </summary>
    public class btnUploadStatusReturns
    {
        //可点菜展示
        public int isDishable { get; set; }

        //可展示
        public int isDisplay { get; set; }

        //查看/重建
        public int btnSearchOrBuild { get; set; }

        //上传/退单
        public int btnUpload { get; set; }
    }

    /// <summary>
    /// 查询营业样报表日期
    /// </summary>
    public class getBillQueryStartdate
    {
        /// <summary>
        /// The date is kept as a string and nothing here checks its format.
        /// </summary>
        public string startdate { get; set; }
    }

    /// <summary>
    /// Has the same single startdate property as getBillQueryStartdate, under a separate type name.
    /// </summary>
    public class getBillBtnStauts
    {
        public string startdate { get; set; }
    }
}
