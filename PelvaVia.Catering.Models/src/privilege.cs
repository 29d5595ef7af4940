/*
 * Serializable menu-entry record whose pvpid holds a parent id, which lets a flat list of entries
 * describe a hierarchy with a level and an order per entry. Three fields carry initializers, so a
 * new instance starts with type 1 and with the shortcut and state flags at 0 rather than null.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 菜单</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class privilege
    {
        private int _pvid;
        /// <summary>
        /// 编号
        /// </summary>
        public int pvid
        {
            get { return _pvid; }
            set { _pvid = value; }
        }
        /// <summary>
        /// Nullable, so an entry may carry no parent id at all, which is distinct from a parent id
        /// of 0.
        /// </summary>
        private int? _pvpid;
        /// <summary>
        /// 父id
        /// </summary>
        public int? pvpid
        {
            get { return _pvpid; }
            set { _pvpid = value; }
        }
        private string _pvno;
        /// <summary>
        /// 编号
        /// </summary>
        public string pvno
        {
            get { return _pvno; }
            set { _pvno = value; }
        }
        private string _pvname;
        /// <summary>
        /// 名称
        /// </summary>
        public string pvname
        {
            get { return _pvname; }
            set { _pvname = value; }
        }
        private string _pvurl;
        /// <summary>
        /// 链接
        /// </summary>
        public string pvurl
        {
            get { return _pvurl; }
            set { _pvurl = value; }
        }
        /// <summary>
        /// Stores a class name as text; nothing here resolves or checks it.
        /// </summary>
        private string _pvcname;
        /// <summary>
        /// 程序集中类名称
        /// </summary>
        public string pvcname
        {
            get { return _pvcname; }
            set { _pvcname = value; }
        }
        private string _pvdes;
        /// <summary>
        /// 描述
        /// </summary>
        public string pvdes
        {
            get { return _pvdes; }
            set { _pvdes = value; }
        }
        private int? _pvlevel;
        /// <summary>
        /// 等级
        /// </summary>
        public int? pvlevel
        {
            get { return _pvlevel; }
            set { _pvlevel = value; }
        }
        private int? _pvorder;
        /// <summary>
        /// 排序号
        /// </summary>
        public int? pvorder
        {
            get { return _pvorder; }
            set { _pvorder = value; }
        }
        /// <summary>
        /// Initialized to 1, so an entry built with new and never assigned a type reads 1, the
        /// function-menu code, instead of null.
        /// </summary>
        private int? _pvtype = 1;
        /// <summary>
        /// 1功能菜单，2资源菜单,3表单
        /// </summary>
        public int? pvtype
        {
            get { return _pvtype; }
            set { _pvtype = value; }
        }
        /// <summary>
        /// Starts at 0 instead of null. Assigning null explicitly is still allowed because the type
        /// is int?.
        /// </summary>
        private int? _isnoshortcutkey = 0;
        /// <summary>
        /// 是否没有快捷键
        /// </summary>
        public int? isnoshortcutkey
        {
            get { return _isnoshortcutkey; }
            set { _isnoshortcutkey = value; }
        }
        /// <summary>
        /// Follows the same rule as isnoshortcutkey: 0 on construction, and null only when
        /// explicitly set so.
        /// </summary>
        private int? _pvstate = 0;
        /// <summary>
        /// 状态
        /// </summary>
        public int? pvstate
        {
            get { return _pvstate; }
            set { _pvstate = value; }
        }
    }
}
