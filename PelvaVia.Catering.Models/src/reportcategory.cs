/*
 * Serializable category record. It carries flat columns (ids, names, parent details and flags)
 * plus three attached lists: per-category remarks of the nested rcRemark type, topping groups and
 * remark groups. Every value member is a non-nullable int or a string, so unset ints read 0. The
 * class creates none of the lists, so each stays null until assigned. classType chooses which of
 * the listed kinds the record is.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 菜式分类</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class reportcategory
    {
        /// <summary>
        /// With no initializer, a new instance has classType 0, which matches none of the listed
        /// kinds 1 to 3.
        /// </summary>
        private int _classType;
        /// <summary>
        /// 1：菜式分类，2：折扣方案分类 ，3.菜市场二级菜单
        /// </summary>
        public int classType
        {
            get { return _classType; }
            set { _classType = value; }
        }
        private int _rcid;
        /// <summary>
        /// 菜式分类ID
        /// </summary>
        public int rcid
        {
            get { return _rcid; }
            set { _rcid = value; }
        }
        private int _brandid;
        /// <summary>
        /// 品牌ID
        /// </summary>
        public int brandid
        {
            get { return _brandid; }
            set { _brandid = value; }
        }
        private string _rcno;
        /// <summary>
        /// 菜式编码
        /// </summary>
        public string rcno
        {
            get { return _rcno; }
            set { _rcno = value; }
        }
        private string _rcname;
        /// <summary>
        /// 菜式名称
        /// </summary>
        public string rcname
        {
            get { return _rcname; }
            set { _rcname = value; }
        }
        private int _status;
        /// <summary>
        /// 状态[0正常，1,锁定]
        /// </summary>
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// Non-nullable, so "no parent" can only be shown as some int such as 0. fathername and
        /// fatherno hold the parent's name and code as copied text, not as a reference, and this
        /// class does not keep them in step with the parent.
        /// </summary>
        private int _fatherid;
        /// <summary>
        /// 父菜式Id
        /// </summary>
        public int fatherid
        {
            get { return _fatherid; }
            set { _fatherid = value; }
        }
        private string _fathername;
        /// <summary>
        /// 父菜式名称
        /// </summary>
        public string fathername
        {
            get { return _fathername; }
            set { _fathername = value; }
        }
        private string _fatherno;
        /// <summary>
        /// 父菜式编码
        /// </summary>
        public string fatherno
        {
            get { return _fatherno; }
            set { _fatherno = value; }
        }
        private int _order;
        /// <summary>
        /// 排序号
        /// </summary>
        public int order
        {
            get { return _order; }
            set { _order = value; }
        }
        private int _autooutlibrary;
        /// <summary>
        /// 是否自动出库
        /// </summary>
        public int autooutlibrary
        {
            get { return _autooutlibrary; }
            set { _autooutlibrary = value; }
        }
        private int _businesstype;
        /// <summary>
        /// 业务类型
        /// </summary>
        public int businesstype
        {
            get { return _businesstype; }
            set { _businesstype = value; }
        }
        private int _packflag;
        /// <summary>
        /// 打包标识
        /// </summary>
        public int packflag
        {
            get { return _packflag; }
            set { _packflag = value; }
        }
        private int _isdownload;
        /// <summary>
        /// 是否可下载
        /// </summary>
        public int isdownload
        {
            get { return _isdownload; }
            set { _isdownload = value; }
        }

        /// <summary>
        /// Flag with no initializer, so it reads 0 until set.
        /// </summary>
        private int _isnointegralflag;

        public int isnointegralflag
        {
            get { return _isnointegralflag; }
            set { _isnointegralflag = value; }
        }

        /// <summary>
        /// Backing list for rcRemarkList; it is null until a list is assigned through the property.
        /// </summary>
        private List<rcRemark> _rcRemarkList;
        /// <summary>
        /// Nested type, so outside code names it reportcategory.rcRemark. Its members mirror the
        /// remark fields of Remarks, with rcid and remarktypename added and no order fields.
        /// </summary>
        public class rcRemark
        {
            public int rcid { get; set; }
            public int dnid { get; set; }
            public string dnno { get; set; }
            public string dnname { get; set; }
            public int remarkid { get; set; }
            public string remarktypename { get; set; }
        }

        /// <summary>
        /// Holds Toppinggroups entries. It is null until assigned, so callers must test it before
        /// iterating.
        /// </summary>
        private List<Toppinggroups> _toppinggroups;

        /// <summary>
        /// Follows the same null rule for remark groups. Each Remarkgroups in turn holds its own
        /// Remarks list, which may also be null.
        /// </summary>
        private List<Remarkgroups> _remarkgroups;


        public List<rcRemark> rcRemarkList
        {
            get { return _rcRemarkList; }
            set { _rcRemarkList = value; }
        }

        public List<Toppinggroups> toppinggroups
        {
            get { return _toppinggroups; }
            set { _toppinggroups = value; }
        }

        public List<Remarkgroups> remarkgroups
        {
            get { return _remarkgroups; }
            set { _remarkgroups = value; }
        }
    }
}
