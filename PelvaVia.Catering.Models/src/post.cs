using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 职位</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class post
    {
        private int _postid;
        /// <summary>
        /// 职位ID
        /// </summary>
        public int postid
        {
            // Plain int, so an unset record reads 0 here.
            get { return _postid; }
            set { _postid = value; }
        }
        private string _postno;
        /// <summary>
        /// 职位编号
        /// </summary>
        public string postno
        {
            get { return _postno; }
            set { _postno = value; }
        }
        private string _postname;
        /// <summary>
        /// 职位名称
        /// </summary>
        public string postname
        {
            get { return _postname; }
            set { _postname = value; }
        }
        private int? _posttype;
        /// <summary>
        /// [0 默认值 1 标准职位 2 其他 3 末端机器 4餐厅账号模板 5内网平台账号 6帐号测试]
        /// </summary>
        public int? posttype
        {
            // Per the field comment, 0 through 6 name the post kinds; null means no kind was
            // given.
            get { return _posttype; }
            set { _posttype = value; }
        }
        private int? _postdefault;
        /// <summary>
        /// 如果是系统自动产生的值 值为-1 0为正常数据 1位账号预设置数据
        /// </summary>
        public int? postdefault
        {
            // Per the field comment: -1 is system generated, 0 is normal data, 1 is account preset
            // data.
            get { return _postdefault; }
            set { _postdefault = value; }
        }
        private int? _state;
        public int? state
        {
            // Nullable and without its own comment; a null state is not the same as 0.
            get { return _state; }
            set { _state = value; }
        }
        private int? _order;
        public int? order
        {
            get { return _order; }
            set { _order = value; }
        }
    }
}
