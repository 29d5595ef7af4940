/*
 * Holds five values with field-backed get/set. mdid is a plain int, and menuid, mpid, practicetype
 * and price are nullable, so each of those stays null until set.
 */
using System;
namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// orgdishespractice:实体类(属性说明自动提取数据库字段的描述信息) 
    /// </summary>
    [Serializable]
    public class orgdishespractice
    {
        public orgdishespractice()
        { }
        #region Model
        private int _mdid;
        private int? _menuid;
        private int? _mpid;
        private int? _practicetype;
        private double? _price;
        public int mdid
        {
            set { _mdid = value; }
            get { return _mdid; }
        }
        public int? menuid
        {
            set { _menuid = value; }
            get { return _menuid; }
        }
        public int? mpid
        {
            set { _mpid = value; }
            get { return _mpid; }
        }
        public int? practicetype
        {
            set { _practicetype = value; }
            get { return _practicetype; }
        }
        /// <summary>
        /// A double?, so callers reading it into a plain double must supply a default for null.
        /// </summary>
        public double? price
        {
            set { _price = value; }
            get { return _price; }
        }
        #endregion Model

    }
}
