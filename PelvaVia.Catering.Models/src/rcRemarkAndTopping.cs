/*
 * Flat row that combines a category's remark, topping, price and gift data. One member uses a
 * backing field with an initializer; all the others are auto-properties.
 */
namespace PelvaVia.Catering.Models
{
    public class rcRemarkAndTopping
    {
        public double maxaddprice { get; set; }
        public int rcid { get; set; }
        public int dnid { get; set; }
        public string dnno { get; set; }
        public string dnname { get; set; }
        public int remarkid { get; set; }
        public string remarktypename { get; set; }
        public int tpid { get; set; }
        public string tpno { get; set; }
        public int toppinggroupid { get; set; }
        public string tpname { get; set; }
        public double addprice { get; set; }
        public int order { get; set; }
        public int toppingflag { get; set; }
        public int guqingflag { get; set; }
        /// <summary>
        /// btid is text, unlike the integer id fields around it.
        /// </summary>
        public string btid { get; set; }
        /// <summary>
        /// count is an int here, while RemarkClass holds its count as a double, so copying between
        /// them can drop a fraction.
        /// </summary>
        public int count { get; set; }
        public double price { get; set; }
        public double pricea { get; set; }
        /// <summary>
        /// Starts at 100 instead of 0, so an instance that is never given a discount reads 100. A
        /// deserializer that constructs the object and then sets only the properties present keeps
        /// that 100.
        /// </summary>
        private double _discount = 100;

        public double discount
        {
            get { return _discount; }
            set { _discount = value; }
        }
        public int isfree { get; set; }
        public string useepname { get; set; }
        public string waiterepname { get; set; }
        public string preferentialtopping { get; set; }
        /// <summary>
        /// The time is kept as an unparsed string.
        /// </summary>
        public string ctime { get; set; }

        /// <summary>
        /// 是否买一送一
        /// </summary>
        public int isbuyagainflag { get; set; }

        /// <summary>
        /// 是否买一加一
        /// </summary>
        public int dandiscountflag { get; set; }

        /// <summary>
        /// 各菜系是否买一送一（0：既非买一送一也非买一加一，1：买一送一，2:买一加一）
        /// </summary>
        public int isbuyfreeflag { get; set; }
        /// <summary>
        /// 赠菜员
        /// </summary>
        public string waiterUser { get; set; }
        /// <summary>
        /// 批准人
        /// </summary>
        public string grantUser { get; set; }
        /// <summary>
        /// 赠菜原因
        /// </summary>
        public string reason { get; set; }
    }
}
