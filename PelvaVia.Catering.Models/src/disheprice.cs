/*
 * One practice option for a dish, serializable and cloneable. It holds id, name, code, type, unit
 * price, group id, order within the group, a group display order, two int flags, and two running
 * figures, practiceamount and practiceprice. The properties are plain set/get pairs with no
 * checks. Clone returns MemberwiseClone, and because every field is an int, double or string, the
 * copy shares nothing changeable with the source; Dishes.Clone and DishesClass.Clone use it to
 * copy their practice lists.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class disheprice : ICloneable
    {
        private int _practiceid;
        private string _practiceName;
        private int _practicetype;
        /// <summary>
        /// Unit price of the practice, separate from practiceprice; neither is computed from the
        /// other here.
        /// </summary>
        private double _price;
        /// <summary>
        /// 已点做法数量
        /// </summary>
        private double _practiceamount;
        /// <summary>
        /// 已点做法金额
        /// </summary>
        private double _practiceprice;

        private int _groupid;
        private int _guqingflag;
        private int _order;
        private string _practiceno;
        /// <summary>
        /// 分组显示用
        /// </summary>
        private int _groupOrder;
        /// <summary>
        /// An int rather than a bool, so values other than 0 and 1 are stored as given.
        /// </summary>
        private int _isChoice;

        #region 构造函数
        /// <summary>
        /// Leaves every number at 0, and practicename and practiceno at null.
        /// </summary>
        public disheprice()
        { }

        #endregion
        #region Model

        /// <summary>
        /// 做法编号
        /// </summary>
        public int practiceid
        {
            set { _practiceid = value; }
            get { return _practiceid; }
        }

        /// <summary>
        /// 做法名称
        /// </summary>
        public string practicename
        {
            set { _practiceName = value; }
            get { return _practiceName; }
        }

        /// <summary>
        /// 该做法价格
        /// </summary>
        public double price
        {
            set { _price = value; }
            get { return _price; }
        }
        /// <summary>
        /// 已点做法数量
        /// </summary>
        public double practiceamount
        {
            // Setting practiceamount leaves practiceprice unchanged. Example: with amount 2 and
            // price 3, practiceprice keeps its old value until it is assigned.
            set { _practiceamount = value; }
            get { return _practiceamount; }
        }
        /// <summary>
        /// 已点做法金额
        /// </summary>
        public double practiceprice
        {
            set { _practiceprice = value; }
            get { return _practiceprice; }
        }
        /// <summary>
        /// 做法类别
        /// </summary>
        public int practicetype
        {
            set { _practicetype = value; }
            get { return _practicetype; }
        }

        /// <summary>
        /// 标识做法是否是沽清做法
        /// </summary>
        public int guqingflag
        {
            set { _guqingflag = value; }
            get { return _guqingflag; }
        }

        /// <summary>
        /// 该做法所属的组id
        /// </summary>
        public int groupid
        {
            set { _groupid = value; }
            get { return _groupid; }
        }


        /// <summary>
        /// 该做法在本组里的顺序
        /// </summary>
        public int order
        {
            set { _order = value; }
            get { return _order; }
        }

        /// <summary>
        /// 做法编码
        /// </summary>
        public string practiceno
        {
            set { _practiceno = value; }
            get { return _practiceno; }
        }

        public int groupOrder
        {
            set { _groupOrder = value; }
            get { return _groupOrder; }
        }

        public int isChoice
        {
            get
            {
                return _isChoice;
            }

            set
            {
                _isChoice = value;
            }
        }
        #endregion Model

        #region ICloneable 成员

        public object Clone()
        {
            // A shallow copy is enough here: ints and doubles are copied by value and strings
            // cannot be changed in place, so edits to the copy never reach the source.
            return MemberwiseClone();
        }



        #endregion
    }
}
