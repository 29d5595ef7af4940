/*
 * Two serializable records about practices. DishesPractice links a dish to a practice with a type
 * and a price; every field except dpid is nullable, so a missing value reads as null rather than
 * 0. DishPractice describes one practice by id, code, name, mnemonic and type id, with
 * non-nullable ints.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class DishesPractice
    {
        #region 变量
        private int _dpid;
        private int? _dishesid;
        private int? _practiceid;
        private int? _practicetype;
        /// <summary>
        /// Nullable, so reading price.Value throws InvalidOperationException when no price was set;
        /// check HasValue first.
        /// </summary>
        private double? _price;
        #endregion
        public DishesPractice()
        {

        }
        public int dpid
        {
            get { return _dpid; }
            set { _dpid = value; }
        }
        public int? dishesid
        {
            get { return _dishesid; }
            set { _dishesid = value; }
        }
        public int? practiceid
        {
            get { return _practiceid; }
            set { _practiceid = value; }
        }
        public int? practicetype
        {
            get { return _practicetype; }
            set { _practicetype = value; }
        }
        public double? price
        {
            get { return _price; }
            set { _price = value; }
        }
    }

    /// <summary>
    /// 菜品做法
    /// </summary>
    [Serializable]
    public class DishPractice
    {
        /// <summary>
        /// 做法ID
        /// </summary>
        public int practiceid { get; set; }
        /// <summary>
        /// 做法编号
        /// </summary>
        public string practiceno { get; set; }
        /// <summary>
        /// 做法名称
        /// </summary>
        public string practicename { get; set; }
        /// <summary>
        /// 助记符
        /// </summary>
        public string mnemonic { get; set; }
        /// <summary>
        /// 做法类型ID
        /// </summary>
        public int practicetypeid { get; set; }
    }
}
