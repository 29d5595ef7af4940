/*
 * A serializable record of one discount scheme: id, brand, code, name, grade, a group of nullable
 * int flags, a validity period string, dnflag and dnid, status and display order. Every property
 * is a plain set/get over a private field. Only dsid, grade, dnflag and status are non-nullable,
 * so those read 0 when never set, while the rest read null.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class discountscheme
    {
        public discountscheme()
        { }
        #region Model
        private int _dsid;
        private int? _brandid;
        private string _dsno;
        private string _dsname;
        /// <summary>
        /// Non-nullable, so an unset grade reads 0 and cannot be told apart from an explicit 0.
        /// </summary>
        private int _grade;
        /// <summary>
        /// This field and the other flag fields through _memberflag are int?, so null, 0 and any
        /// other value are three distinct states a reader must handle.
        /// </summary>
        private int? _guestflag;
        private int? _tablesflag;
        private int? _dishesflag;
        private int? _periodtimeflag;
        private int? _djqflag;
        private int? _validityperiodflag;
        /// <summary>
        /// Raw text; this class does no splitting or date parsing of it, so a badly formed value is
        /// only noticed where it is read.
        /// </summary>
        private string _validityperiod;
        private int? _memberflag;
        /// <summary>
        /// A plain int, unlike the neighbouring flags, so it defaults to 0 rather than null.
        /// </summary>
        private int _dnflag;
        private int? _dnid;
        /// <summary>
        /// Non-nullable record status; reads 0 when unset.
        /// </summary>
        private int _status;
        /// <summary>
        /// Nullable display order, so any sorting on it needs a rule for null values.
        /// </summary>
        private int? _order;
        /// <summary>
        /// 编号
        /// </summary>
        public int dsid
        {
            set { _dsid = value; }
            get { return _dsid; }
        }
        /// <summary>
        /// 品牌编号
        /// </summary>
        public int? brandid
        {
            set { _brandid = value; }
            get { return _brandid; }
        }
        /// <summary>
        /// 优惠方案代码
        /// </summary>
        public string dsno
        {
            set { _dsno = value; }
            get { return _dsno; }
        }
        /// <summary>
        /// 优惠方案名称
        /// </summary>
        public string dsname
        {
            set { _dsname = value; }
            get { return _dsname; }
        }
        /// <summary>
        /// 优惠等级
        /// </summary>
        public int grade
        {
            set { _grade = value; }
            get { return _grade; }
        }
        /// <summary>
        /// 用餐人数优惠标志
        /// </summary>
        public int? guestflag
        {
            set { _guestflag = value; }
            get { return _guestflag; }
        }
        /// <summary>
        /// 餐台优惠标志
        /// </summary>
        public int? tablesflag
        {
            set { _tablesflag = value; }
            get { return _tablesflag; }
        }
        /// <summary>
        /// 菜品限定标志
        /// </summary>
        public int? dishesflag
        {
            set { _dishesflag = value; }
            get { return _dishesflag; }
        }
        /// <summary>
        /// 时段优惠标志
        /// </summary>
        public int? periodtimeflag
        {
            set { _periodtimeflag = value; }
            get { return _periodtimeflag; }
        }
        /// <summary>
        /// 优惠券优惠标志（PC端选择）0为无1为减免2位折扣
        /// </summary>
        public int? djqflag
        {
            // The setter accepts any int or null; nothing here restricts it to the values the
            // comment lists.
            set { _djqflag = value; }
            get { return _djqflag; }
        }
        /// <summary>
        /// 有效期优惠标志（PC端选择）
        /// </summary>
        public int? validityperiodflag
        {
            set { _validityperiodflag = value; }
            get { return _validityperiodflag; }
        }

        /// <summary>
        /// (保留)增加有效期
        /// 字段类型varchar(20)，例:2015-02-09 @全天 2015-02-09 @全天 
        /// </summary>
        public string validityperiod
        {
            set { _validityperiod = value; }
            get { return _validityperiod; }
        }
        /// <summary>
        /// 会员优惠标志
        /// </summary>
        public int? memberflag
        {
            set { _memberflag = value; }
            get { return _memberflag; }
        }
        /// <summary>
        /// 设置标志
        /// </summary>
        public int dnflag
        {
            set { _dnflag = value; }
            get { return _dnflag; }
        }
        /// <summary>
        /// 付款方式
        /// </summary>
        public int? dnid
        {
            // Nullable and stored independently of dnflag; this class does not tie one to the
            // other.
            set { _dnid = value; }
            get { return _dnid; }
        }
        /// <summary>
        /// 记录状态
        /// </summary>
        public int status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 显示顺序
        /// </summary>
        public int? order
        {
            set { _order = value; }
            get { return _order; }
        }
        #endregion Model
    }
}
