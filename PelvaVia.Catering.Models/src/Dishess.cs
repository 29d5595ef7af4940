/*
 * Plain data holders for an order snapshot (Dishess), two price lists (DishesExt), a list of
 * tables with per-status counts (Tableslist), one table's status with its joined tables
 * (TableStatusReturnClass, JoinTablesInfo), a pay-center request, and a payment record (payment).
 * None of them has logic beyond get/set except payment.Clone, so every value is whatever the
 * filling code put there. Unset int and double members read 0, and unset strings, lists and int?
 * members read null. Dishess and TableStatusReturnClass hold lists of other model types by
 * reference. Only payment is marked [Serializable] and cloneable.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// Every property is an auto-property with no validation, so an instance accepts any
    /// combination of values. A new instance has 0 in every int and double and null in every string
    /// and list.
    /// </summary>
    public class Dishess
    {
        public int blid { get; set; }
        public int menuid { get; set; }
        public string menuName { get; set; }
        public int senduserid { get; set; }
        public string senduserno { get; set; }
        public string sendusername { get; set; }
        public int paylines { get; set; }
        public int printlines { get; set; }
        public int member { get; set; }
        public int peopelemember { get; set; }
        public string billid { get; set; }
        public string billno { get; set; }
        public int tablestatus { get; set; }
        public int nobillcount { get; set; }
        public int choosepayment { get; set; }
        public int usingtype { get; set; }
        /// <summary>
        /// consume and totalconsume are stored side by side; nothing in this class derives one from
        /// the other or keeps them equal.
        /// </summary>
        public double consume { get; set; }
        public string tableno { get; set; }
        public string tablename { get; set; }
        public int tableid { get; set; }
        public int dishescount { get; set; }
        /// <summary>
        /// Starts as null, not as an empty list, so readers must check it before enumerating. Items
        /// added through one reference are seen by every holder of the same list.
        /// </summary>
        public List<Returns.getMenuByTableMenuListItem> orderDishesList { get; set; }
        public string teaname { get; set; }
        public string servicename { get; set; }
        public string useepname { get; set; }
        public double totalconsume { get; set; }
        public int tablecount { get; set; }
        public string billmessage { get; set; }
        /// <summary>
        /// Kept as a string, so no date format is enforced here; a reader that parses it must
        /// handle whatever text the producer wrote.
        /// </summary>
        public string datetime { get; set; }
        public int openminutes { get; set; }
        public int status { get; set; }
        public int dningtype { get; set; }
        public double packing { get; set; }
        public string fastfoodno { get; set; }
        public int notype { get; set; }
        /// <summary>
        /// toppingselloffs and toppinggroups also start as null and are assigned whole; this class
        /// never creates them.
        /// </summary>
        public List<Toppingselloffs> toppingselloffs { get; set; }
        public List<Toppinggroups> toppinggroups { get; set; }
        public string membertype { get; set; }
        public int membertypeid { get; set; }
        public string expandid { get; set; }
        public string expandtempletid { get; set; }
        public double expanddiscount { get; set; }
        /// <summary>
        /// A list of plain strings; like the other lists it is null until assigned.
        /// </summary>
        public List<string> expanddishs { get; set; }
        public int expandscope { get; set; }
        /// <summary>
        /// The deposit members, collect_deposit through deposit_amount, mix int flags with double
        /// amounts. An unset deposit_amount reads 0, which cannot be told apart from a real zero.
        /// </summary>
        public int collect_deposit { get; set; }
        public int deposittype { get; set; }
        public double depositmoney { get; set; }
        public int deposit_status { get; set; }
        public double deposit_amount { get; set; }

    }

    /// <summary>
    /// Groups two price lists. Both are null until assigned, and the class adds no lookup between
    /// them.
    /// </summary>
    public class DishesExt
    {
        public List<MenuDishesPrice> dishesExts { get; set; }
        public List<disheprice> dishespracticeBeans { get;set;}
    }

    /// <summary>
    /// The five counters are independent of list: nothing here recounts them from its entries, so
    /// code that edits list must update the counts itself.
    /// </summary>
    public class Tableslist 
    {
        public int emptytables { get; set; }
        public int usetables { get; set; }
        public int pretables { get; set; }
        public int reservetables { get; set; }
        public int dirtytables { get; set; }
        public List<Tables> list { get; set; }
    }

    /// <summary>
    /// blid is an int here, while JoinTablesInfo.blid is a string, so moving a value between a
    /// table and its joined tables needs a conversion.
    /// </summary>
    public class TableStatusReturnClass
    {
	    public int  yidingconfirm { get; set; }
        public string billid { get; set; }
        public int  shareflag { get; set; }
        public int  tableid { get; set; }
        public string tableno { get; set; }
        public int tablestatus { get; set; }
        public int printflag { get; set; }
        public int  remarkflag { get; set; }
        public double consume { get; set; }
        public int  dishescount { get; set; }
        /// <summary>
        /// opentime is text and openMinute is a number; both are stored as given, and neither is
        /// computed from the other.
        /// </summary>
        public string opentime { get; set; }
        public int  member { get; set; }
        public int blid { get; set; }
        public int groupno { get; set; }
        public string tablename { get; set; }
        public int openMinute { get; set; }
        public int islock { get; set; }
        public int isweix { get; set; }
        public string tablenos { get; set; }
        public string  tablenames { get; set; }
        public int nobillcount { get; set; }
        /// <summary>
        /// Null until assigned; a null list and an empty list are different states for any code
        /// that tests it.
        /// </summary>
        public List<JoinTablesInfo> jointables { get; set; }
        public int  iserror { get; set; }
        public string resv_order { get; set; }
        public string yudingtime { get; set; }
        public string yudingphone { get; set; }
        public string yudingname { get; set; }
        public int yudingtables { get; set; }
        public int yudingmembers { get; set; }
        public string billmessage { get; set; }
        public int value3 { get; set; }
        public int value1 { get; set; }
        public double quotaservice { get; set; }
        public double tea { get; set; }
        public double totalconsume { get; set; }
        public double owedamount { get; set; }
        public double handlechangeamount { get; set; }
        public string tablecardid { get; set; }
    }


    /// <summary>
    /// Element type of TableStatusReturnClass.jointables. It repeats several members of that class,
    /// with blid typed as string instead of int.
    /// </summary>
    public class JoinTablesInfo
    {
	    public int tableid { get; set; }
        public string blid { get; set; }
        public string tableno { get; set; }
        public string tablename { get; set; }
        public int status { get; set; }
        public int tablestatus { get; set; }
        public int groupno { get; set; }
        public int value3 { get; set; }
        public int value1 { get; set; }
        public double quotaservice { get; set; }
        public double tea { get; set; }
    }
    /// <summary>
    /// Every member is a string except pay_type_info, which reads 0 when never set.
    /// </summary>
    public class PayCenterPrePayRequest
    {
        public string bizOrderNo { get; set; }

        public string scene { get; set; }

        public string bizRefundOrderNo { get; set; }

        public int pay_type_info { get; set; }

        public string baId { get; set; }

        public string productName { get; set; }
    }


    /// <summary>
    /// [Serializable] lets field-based serializers handle this type. They record the private
    /// fields, so renaming _pmid or its siblings changes the serialized form even when the property
    /// names stay the same.
    /// </summary>
    [Serializable]
    public class payment : ICloneable
    {
        public double shishoupercent { set; get; }
        public double money { set; get; }
        /// <summary>
        /// Every member is a value type, a nullable value type or an immutable string, so the copy
        /// shares no mutable state and changing a property on the clone leaves the original
        /// untouched. A list or array member added later would be shared by both objects. Callers
        /// must cast the returned object back to payment.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();//浅拷贝
        }
        /// <summary>
        /// Backing fields for the explicit properties below. The other members, such as pmtypename,
        /// bcId and automaticpayment, are auto-properties and have no named field here.
        /// </summary>
        private int _pmid;
        private int? _brandid;
        private string _pmno;
        private string _pmname;
        private int _pmtype;
        public string pmtypename { get; set; }
        private int? _isnochangeflag;
        private int? _isnocashboxflag;
        private int? _isnoinvoiceflag;
        private int? _isnomemberpayflag;
        private int _pmsystypeflag;
        private int _status;
        private int _order;
        private string _pmjp;
        private int? _isnoshishouflag;
        private int? _shishoutype;
        private int _fanjieflag;
        private int _ispaymentremark;
        private string _paymentremarkname;
        private int _istipping;
        private int _passages;
        /// <summary>
        /// 编辑器扩展属性，实际表里没有该字段
        /// </summary>
        public int bcId { get; set; }
        /// <summary>
        /// 编辑器扩展属性，实际表里没有该字段
        /// </summary>
        public string bcName { get; set; }
        /// <summary>
        /// 编辑器扩展属性，实际表里没有该字段
        /// </summary>
        public int bcOrder { get; set; }

        public int automaticpayment { get; set; }//自动适用
        public int couponscount { get; set; }//优惠券总数
        public double buyprice { get; set; }//修改售价
        public string usechannel{ get; set; }//优惠券适用渠道
        public int wsh_id { get; set; }

        /// <summary>
        /// pmid
        /// </summary>
        public int pmid
        {
            set { _pmid = value; }
            get { return _pmid; }
        }
        public int? brandid
        {
            set { _brandid = value; }
            get { return _brandid; }
        }
        public string pmno
        {
            set { _pmno = value; }
            get { return _pmno; }
        }
        public string pmname
        {
            set { _pmname = value; }
            get { return _pmname; }
        }
        public int pmtype
        {
            set { _pmtype = value; }
            get { return _pmtype; }
        }
        public int? isnochangeflag
        {
            set { _isnochangeflag = value; }
            get { return _isnochangeflag; }
        }
        /// <summary>
        /// The property is spelled isnoCashboxflag with a capital C, while its field is
        /// _isnocashboxflag; code that binds by name must use the property's spelling.
        /// </summary>
        public int? isnoCashboxflag
        {
            set { _isnocashboxflag = value; }
            get { return _isnocashboxflag; }
        }
        public int? isnoinvoiceflag
        {
            set { _isnoinvoiceflag = value; }
            get { return _isnoinvoiceflag; }
        }
        public int? isnomemberpayflag
        {
            set { _isnomemberpayflag = value; }
            get { return _isnomemberpayflag; }
        }
        public int pmsystypeflag
        {
            set { _pmsystypeflag = value; }
            get { return _pmsystypeflag; }
        }
        public int status
        {
            set { _status = value; }
            get { return _status; }
        }
        public int order
        {
            set { _order = value; }
            get { return _order; }
        }
        /// <summary>
        /// consume_account, charge_account and product_desc are auto-properties placed among the
        /// field-backed ones; callers use them the same way.
        /// </summary>
        public string consume_account { get; set; }
        public string charge_account { get; set; }
        public string product_desc { get; set; }
        /// <summary>
        /// pmnamesp reads and writes _pmjp, so the property and field names differ, and field-based
        /// serialization stores this value as _pmjp.
        /// </summary>
        public string pmnamesp
        {
            set { _pmjp = value; }
            get { return _pmjp; }
        }
        public int? isnoshishouflag
        {
            set { _isnoshishouflag = value; }
            get { return _isnoshishouflag; }
        }
        public int? shishoutype
        {
            set { _shishoutype = value; }
            get { return _shishoutype; }
        }
        public int fanjieflag
        {
            set { _fanjieflag = value; }
            get { return _fanjieflag; }
        }
        public int ispaymentremark
        {
            set { _ispaymentremark = value; }
            get { return _ispaymentremark; }
        }
        public string paymentremarkname
        {
            set { _paymentremarkname = value; }
            get { return _paymentremarkname; }
        }
        public int istipping
        {
            set { _istipping = value; }
            get { return _istipping; }
        }
        public int passages
        {
            set { _passages = value; }
            get { return _passages; }
        }
    }
}
