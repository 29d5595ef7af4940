/*
 * Holds one dish as a serializable object, also typed as mkGroupsClass and ICloneable. It carries
 * ids and codes, names, many int flags, money and cost figures as double, an optional picture, and
 * three lists: practices (disheprice), fixed add-on prices (MenuDishesPrice) and DishesTpid
 * entries. Every property is a plain get/set over a private field or an auto-property, so the
 * object enforces no ranges, defaults or links between values and stores whatever is assigned.
 * Clone is the only logic: it starts from a memberwise copy, then rebuilds the three lists so the
 * copy can change them without touching the original. DishesTpid, a pair of two ints, is declared
 * after it.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Models.DishesModel;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class Dishes : mkGroupsClass, ICloneable
    {
        #region 私有变量
        /// <summary>
        /// Backing field for dishesid; it reads 0 until set, and nothing in this class checks that
        /// it is unique or positive.
        /// </summary>
        private int _dishesid;
        private string _dishesno;
        private string _dishesname;
        private string _dishesnamee;
        /// <summary>
        /// 助记符   新增菜品
        /// </summary>
        private string _mnemonic;
        /// <summary>
        /// Backing field for rcid; fatherrcid and storecategoryid below are separate ints, and this
        /// class does not keep the three in step.
        /// </summary>
        private int _rcid;
        private int _brandid;
        /// <summary>
        /// 不下载到服务员平板
        /// </summary>
        private int _isnodownload;
        /// <summary>
        /// Raw image bytes or null. Clone copies only the array reference, so the copy and the
        /// original share one array, and writing into its bytes through either one shows in both.
        /// </summary>
        private byte[] _picture;
        /// <summary>
        /// 菜品介绍
        /// </summary>
        private string _explain;
        /// <summary>
        /// 不参与服务费
        /// </summary>
        private int _isnoproportionservice;
        /// <summary>
        /// 不参与最低消费
        /// </summary>
        private int _isnominimum;
        /// <summary>
        /// 允许改价
        /// </summary>
        private int _changepriceflag;
        /// <summary>
        /// 允许改名
        /// </summary>
        private int _changenameflag;
        /// <summary>
        /// 烹制时间 库存使用
        /// </summary>
        private int _lengthtime;
        /// <summary>
        /// Record status as a bare int; no named values for it are defined in this class.
        /// </summary>
        private int _status;
        private int _order;
        /// <summary>
        /// 理论成本
        /// </summary>
        private double _ratedcost;
        /// <summary>
        /// Exposed through isnoweighting. Like the other is/flag fields it is an int, not a bool,
        /// so any int value can be stored, not just 0 and 1.
        /// </summary>
        private int _isnoweighting;
        /// <summary>
        /// 多美点订单佣金
        /// </summary>
        private double _ordercommission;
        /// <summary>
        /// 送货佣金
        /// </summary>
        private double _deliverycommission;
        /// <summary>
        /// cookcommission and takeawaycommission sit beside ordercommission and deliverycommission;
        /// nothing here sums them or derives one from another.
        /// </summary>
        private double _cookcommission;
        private int _packflag;
        private int _isnotakeaway;
        private double _takeawaycommission;
        /// <summary>
        /// 打包费
        /// </summary>
        private double _packing;
        /// <summary>
        /// Held as a string; the class neither creates nor validates a GUID value.
        /// </summary>
        private string _guid;
        private int _isdownload;
        /// <summary>
        /// Stored as given; no hash is computed over the dish's fields anywhere in this class.
        /// </summary>
        private string _md5;
        /// <summary>
        /// 沽清
        /// </summary>
        private int _guqingflag;
        /// <summary>
        /// 菜品挂在分类
        /// </summary>
        private int _fatherrcid;
        private int _isautoloadingpeople;
        /// <summary>
        /// 开台时自动确认上菜
        /// </summary>
        private int _isautoloadingtable;
        private int _menuid;
        /// <summary>
        /// 是否是预订菜品
        /// </summary>
        private int _isyudingdishes;
        /// <summary>
        /// 售价打折数量
        /// </summary>
        private double _yudingcount;
        /// <summary>
        /// 是否消勾加点
        /// </summary>
        private int _mealmarkflag;
        /// <summary>
        /// 续加标记N次
        /// </summary>
        private double _mealmarkmax;
        /// <summary>
        /// 续加标记类型
        /// </summary>
        private int _mealmarkmaxtype;
        /// <summary>
        /// 已经续加点的次数
        /// </summary>
        private double _alreadyordernum;
        /// <summary>
        /// 自定义颜色
        /// </summary>
        private string _bgcolor;
        /// <summary>
        /// 菜品分类详细表ID
        /// </summary>
        private int _storecategoryid;

        /// <summary>
        /// 菜品是否是多单位菜品
        /// </summary>
        public bool _isduodanwei;

        /// <summary>
        /// 停菜标识
        /// </summary>
        private int _istick;
        /// <summary>
        /// Kept as a string, so leading zeros and non-digit characters in a code are preserved.
        /// </summary>
        private string _barcode;
        /// <summary>
        /// 菜品是否统计客用量
        /// </summary>
        private int _isstatisticspepoledishes;
        /// <summary>
        /// 口味集合
        /// </summary>
        private List<DishesTpid> _tpids;
        /// <summary>
        /// 该菜品是否允许使用随便打包
        /// </summary>
        private int _isatwillpack;
        #endregion
        /// <summary>
        /// Leaves every field at its default: 0, false, or null for strings, the picture and all
        /// three lists. tpids, dishesPractices and dishesPrices must therefore be assigned before
        /// anything is added to them.
        /// </summary>
        public Dishes()
        {

        }
        /// <summary>
        /// 口味集合
        /// </summary>
        public List<DishesTpid> tpids
        {
            // Getter and setter pass the list reference straight through, so after assignment this
            // object and the caller share one list; only a Clone of this object gets its own list.
            get { return _tpids; }
            set { _tpids = value; }
        }
        /// <summary>
        /// 菜品编号
        /// </summary>
        public int dishesid
        {
            get { return _dishesid; }
            set { _dishesid = value; }
        }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string dishesno
        {
            get { return _dishesno; }
            set { _dishesno = value; }
        }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname
        {
            get { return _dishesname; }
            set { _dishesname = value; }
        }
        /// <summary>
        /// 菜品英文名
        /// </summary>
        public string dishesnamee
        {
            get { return _dishesnamee; }
            set { _dishesnamee = value; }
        }
        /// <summary>
        /// 助记符   新增菜品
        /// </summary>
        public string mnemonic
        {
            get { return _mnemonic; }
            set { _mnemonic = value; }
        }
        /// <summary>
        /// 菜品类别编号
        /// </summary>
        public int rcid
        {
            get { return _rcid; }
            set { _rcid = value; }
        }
        /// <summary>
        /// 品牌编号
        /// </summary>
        public int brandid
        {
            get { return _brandid; }
            set { _brandid = value; }
        }
        /// <summary>
        /// 不下载到服务员平板
        /// </summary>
        public int isnodownload
        {
            get { return _isnodownload; }
            set { _isnodownload = value; }
        }
        /// <summary>
        /// 菜品图片
        /// </summary>
        public byte[] picture
        {
            get { return _picture; }
            set { _picture = value; }
        }
        /// <summary>
        /// 菜品介绍
        /// </summary>
        public string explain
        {
            get { return _explain; }
            set { _explain = value; }
        }
        /// <summary>
        /// 不参与服务费
        /// </summary>
        public int isnoproportionservice
        {
            get { return _isnoproportionservice; }
            set { _isnoproportionservice = value; }
        }
        /// <summary>
        /// 不参与最低消费
        /// </summary>
        public int isnominimum
        {
            get { return _isnominimum; }
            set { _isnominimum = value; }
        }
        /// <summary>
        /// 允许改价
        /// </summary>
        public int changepriceflag
        {
            get { return _changepriceflag; }
            set { _changepriceflag = value; }
        }
        /// <summary>
        /// 允许改名
        /// </summary>
        public int changenameflag
        {
            get { return _changenameflag; }
            set { _changenameflag = value; }
        }
        /// <summary>
        /// 烹制时间 库存使用
        /// </summary>
        public int lengthtime
        {
            get { return _lengthtime; }
            set { _lengthtime = value; }
        }
        /// <summary>
        /// 记录状态
        /// </summary>
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// 显示顺序
        /// </summary>
        public int order
        {
            get { return _order; }
            set { _order = value; }
        }
        /// <summary>
        /// 理论成本
        /// </summary>
        public double ratedcost
        {
            get { return _ratedcost; }
            set { _ratedcost = value; }
        }
        public int isnoweighting
        {
            get { return _isnoweighting; }
            set { _isnoweighting = value; }
        }
        /// <summary>
        /// 多美点订单佣金
        /// </summary>
        public double ordercommission
        {
            get { return _ordercommission; }
            set { _ordercommission = value; }
        }
        /// <summary>
        /// 送货佣金            
        /// </summary>
        public double deliverycommission
        {
            get { return _deliverycommission; }
            set { _deliverycommission = value; }
        }
        public double cookcommission
        {
            get { return _cookcommission; }
            set { _cookcommission = value; }
        }
        public int packflag
        {
            get { return _packflag; }
            set { _packflag = value; }
        }
        public int isnotakeaway
        {
            get { return _isnotakeaway; }
            set { _isnotakeaway = value; }
        }
        public double takeawaycommission
        {
            get { return _takeawaycommission; }
            set { _takeawaycommission = value; }
        }
        /// <summary>
        /// 打包费
        /// </summary>
        public double packing
        {
            get { return _packing; }
            set { _packing = value; }
        }
        public string guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        public int isdownload
        {
            get { return _isdownload; }
            set { _isdownload = value; }
        }
        public string md5
        {
            get { return _md5; }
            set { _md5 = value; }
        }
        /// <summary>
        /// 沽清
        /// </summary>
        public int guqingflag
        {
            get { return _guqingflag; }
            set { _guqingflag = value; }
        }
        /// <summary>
        /// 菜品挂在分类
        /// </summary>
        public int fatherrcid
        {
            get { return _fatherrcid; }
            set { _fatherrcid = value; }
        }
        public int isautoloadingpeople
        {
            get { return _isautoloadingpeople; }
            set { _isautoloadingpeople = value; }
        }
        /// <summary>
        /// 开台时自动确认上菜
        /// </summary>
        public int isautoloadingtable
        {
            get { return _isautoloadingtable; }
            set { _isautoloadingtable = value; }
        }
        public int menuid
        {
            get { return _menuid; }
            set { _menuid = value; }
        }
        /// <summary>
        /// 是否消勾加点
        /// </summary>
        public int mealmarkflag
        {
            get { return _mealmarkflag; }
            set { _mealmarkflag = value; }
        }
        /// <summary>
        /// 续加标记N次
        /// </summary>
        public double mealmarkmax
        {
            get { return _mealmarkmax; }
            set { _mealmarkmax = value; }
        }
        /// <summary>
        /// 续加标记类型
        /// </summary>
        public int mealmarkmaxtype
        {
            get { return _mealmarkmaxtype; }
            set { _mealmarkmaxtype = value; }
        }
        /// <summary>
        /// 已经续加点的次数
        /// </summary>
        public double alreadyordernum
        {
            get { return _alreadyordernum; }
            set { _alreadyordernum = value; }
        }
        /// <summary>
        /// 自定义颜色
        /// </summary>
        public string bgcolor
        {
            get { return _bgcolor; }
            set { _bgcolor = value; }
        }
        /// <summary>
        /// 菜品分类详细表ID
        /// </summary>
        public int storecategoryid
        {
            get { return _storecategoryid; }
            set { _storecategoryid = value; }
        }
        /// <summary>
        /// 菜品是否是多单位菜品
        /// </summary>
        public bool isduodanwei
        {
            // Reads and writes the public field _isduodanwei, which code can also set directly;
            // both routes change the same value.
            get { return _isduodanwei; }
            set { _isduodanwei = value; }
        }
        /// <summary>
        /// 停菜标识
        /// </summary>
        public int istick
        {
            get { return _istick; }
            set { _istick = value; }
        }
        /// <summary>
        /// 菜品条码
        /// </summary>
        public string barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }
        /// <summary>
        /// 菜品是否统计客用量
        /// </summary>
        public int isstatisticspepoledishes
        {
            get { return _isstatisticspepoledishes; }
            set { _isstatisticspepoledishes = value; }
        }

        public int isatwillpack
        {
            get
            {
                return _isatwillpack;
            }

            set
            {
                _isatwillpack = value;
            }
        }

        /// <summary>
        /// sumnum and startnum are auto-properties with no link to each other or to price; Clone
        /// copies both as plain numbers.
        /// </summary>
        public double sumnum { get; set; }
        public double startnum { get; set; }
        /// <summary>
        /// 拆菜类型
        /// </summary>
        public Spellfood spellfood { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public double price { get; set; }

        /// <summary>
        /// An int copied by value in Clone; no meaning is attached to its values in this class.
        /// </summary>
        public int isfreegift { get; set; }

        /// <summary>
        /// 落单口味编号
        /// </summary>
        public int weighdnid { get; set; }
        /// <summary>
        /// 落单口味名称
        /// </summary>
        public string weighdnname { get; set; }
        /// <summary>
        /// 退单无需授权
        /// </summary>
        public int returnnoauthorize { get; set; }
        /// <summary>
        /// 菜品赠送权限
        /// </summary>
        public int givenoauthorize { get; set; }
        /// <summary>
        /// 菜品做法
        /// </summary>
        public List<disheprice> dishesPractices { get; set; }

        /// <summary>
        /// 菜品固定加价
        /// </summary>
        public List<MenuDishesPrice> dishesPrices { get; set; }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies every field, including any inherited from mkGroupsClass and
            // the auto-property backing fields. Numbers and strings are already separate at this
            // point. The steps below replace only the three list references, so every other
            // reference-type field, such as picture, stays shared with the original.
            Dishes dishesClass = (Dishes)this.MemberwiseClone();
            // A null list stays null on the copy. Any other list, even an empty one, is replaced
            // by a new list, so adding to it on one object leaves the other untouched.
            if (this.dishesPractices != null)
            {
                dishesClass.dishesPractices = new List<disheprice>();
                for (int i = 0; i < this.dishesPractices.Count; i++)
                {
                    disheprice dpClass = this.dishesPractices[i];
                    // Each entry is copied with disheprice.Clone, a memberwise copy whose fields
                    // are all numbers and strings, so editing an entry on the copy never changes
                    // the original's. Example: with two practices, the copy holds a new list of
                    // two new disheprice objects. A null entry throws NullReferenceException here.
                    dishesClass.dishesPractices.Add((disheprice)dpClass.Clone());
                }
            }
            if (this.dishesPrices != null)
            {
                dishesClass.dishesPrices = new List<MenuDishesPrice>();
                for (int i = 0; i < this.dishesPrices.Count; i++)
                {
                    MenuDishesPrice dpClass = this.dishesPrices[i];
                    // Each MenuDishesPrice entry goes through its own Clone method and is cast
                    // back; the list holding the entries is new either way. A null entry throws
                    // NullReferenceException here.
                    dishesClass.dishesPrices.Add((MenuDishesPrice)dpClass.Clone());
                }
            }
            if (this.tpids != null)
            {
                dishesClass.tpids = new List<DishesTpid>();
                for (int i = 0; i < this.tpids.Count; i++)
                {
                    DishesTpid tpClass = this.tpids[i];
                    // DishesTpid has no Clone, so a new instance is built from its two properties.
                    // A null entry is kept as null, so the copy's list has the same count and
                    // order as the source. Example: [{tpid 5, toppingflag 0}, null] becomes a new
                    // list holding a fresh {5, 0} followed by null.
                    dishesClass.tpids.Add(tpClass == null ? null : new DishesTpid { tpid = tpClass.tpid, toppingflag = tpClass.toppingflag });
                }
            }
            // Returned as object to satisfy ICloneable, so callers cast the result back to Dishes.
            return dishesClass;
        }
    }

    /// <summary>
    /// 菜品口味
    /// </summary>
    public class DishesTpid
    {
        /// <summary>
        /// 口味编号
        /// </summary>
        public int tpid { get; set; }
        /// <summary>
        /// 口味标识：0-口味，1-口味做法类型，2-口味口感类型
        /// </summary>
        public int toppingflag { get; set; }
    }
}
