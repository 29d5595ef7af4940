/*
 * Serializable record that links a category id and an organization id under its own id, with
 * status and order as plain ints.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 催菜分类</para>
    /// <para>Create Date: 2016/6/1 星期三 10:26:53</para>
    /// </summary>	
    [Serializable]
    public class remindcategory
    {
        private int _remindcid;
        /// <summary>
        /// 催菜分类Id
        /// </summary>
        public int remindcid
        {
            get { return _remindcid; }
            set { _remindcid = value; }
        }
        /// <summary>
        /// Both rcid and ognid are nullable, so a link may lack either side; null, not 0, marks the
        /// missing one.
        /// </summary>
        private int? _rcid;
        /// <summary>
        /// 菜式分类Id
        /// </summary>
        public int? rcid
        {
            get { return _rcid; }
            set { _rcid = value; }
        }
        private int? _ognid;
        /// <summary>
        /// 机构Id
        /// </summary>
        public int? ognid
        {
            get { return _ognid; }
            set { _ognid = value; }
        }
        /// <summary>
        /// Non-nullable, so a new instance reads 0, the normal code in the listed set.
        /// </summary>
        private int _status;
        /// <summary>
        /// 状态[0正常，1锁定，2删除]
        /// </summary>
        public int status
        {
            get { return _status; }
            set { _status = value; }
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
    }
}
