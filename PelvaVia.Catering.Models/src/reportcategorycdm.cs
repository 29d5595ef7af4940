using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 菜品分类和打印机之间的关系</para>
    /// <para>Create Date: 2016/6/17 星期五 9:37:57</para>
    /// </summary>	
    [Serializable]
    public class reportcategorycdm
    {
        /// <summary>
        /// Link record holding a dish category id and a scheme id.
        /// </summary>
        private int _rcid;
        /// <summary>
        /// 关系表id
        /// </summary>
        public int rcid
        {
            get { return _rcid; }
            set { _rcid = value; }
        }
        private int _cdid;
        /// <summary>
        /// 方案id
        /// </summary>
        public int cdid
        {
            // Plain int, so an unlinked record reads 0 here.
            get { return _cdid; }
            set { _cdid = value; }
        }
    }
}
