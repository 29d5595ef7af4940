/*
 * A serializable record of one employee: ids, card number, names, contact fields, status and
 * order, a login password string, an snkey string and a userstate code. Apart from omp_id, which
 * is an auto-property, every property wraps a private field with no checks. Several ints are
 * nullable, so unset values read null rather than 0.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class employees
    {
        public employees()
        { }

        /// <summary>
        /// An auto-property declared outside the Model region; it defaults to null and has no link
        /// to epid.
        /// </summary>
        public string omp_id { get; set; }

        #region Model
        /// <summary>
        /// The only non-nullable id here, so an unset employee id reads 0.
        /// </summary>
        private int _epid;
        private string _epno;
        private string _epcardno;
        private string _epname;
        private string _epenname;
        /// <summary>
        /// Nullable int; this class defines no codes for its values.
        /// </summary>
        private int? _epsex;
        private string _eptel;
        private string _epmail;
        private string _epqq;
        private string _epadd;
        /// <summary>
        /// Nullable here, unlike status in Dishes, so a missing status reads null instead of 0.
        /// </summary>
        private int? _status;
        private int? _order;
        /// <summary>
        /// Stores the assigned string as is; no processing of it happens in this class.
        /// </summary>
        private string _userpwd;
        /// <summary>
        /// Stored as given, like userpwd.
        /// </summary>
        private string _snkey;
        /// <summary>
        /// Nullable, so besides the listed codes it reads null when never set; the setter accepts
        /// any int.
        /// </summary>
        private int? _userstate;
        /// <summary>
        /// 编号
        /// </summary>
        public int epid
        {
            set { _epid = value; }
            get { return _epid; }
        }
        /// <summary>
        /// 员工编号
        /// </summary>
        public string epno
        {
            set { _epno = value; }
            get { return _epno; }
        }
        /// <summary>
        /// 员工卡号
        /// </summary>
        public string epcardno
        {
            set { _epcardno = value; }
            get { return _epcardno; }
        }
        /// <summary>
        /// 员工姓名
        /// </summary>
        public string epname
        {
            set { _epname = value; }
            get { return _epname; }
        }
        /// <summary>
        /// 员工英文名
        /// </summary>
        public string epenname
        {
            set { _epenname = value; }
            get { return _epenname; }
        }
        /// <summary>
        /// 员工性别
        /// </summary>
        public int? epsex
        {
            set { _epsex = value; }
            get { return _epsex; }
        }
        /// <summary>
        /// 员工电话
        /// </summary>
        public string eptel
        {
            set { _eptel = value; }
            get { return _eptel; }
        }
        /// <summary>
        /// 员工邮箱
        /// </summary>
        public string epmail
        {
            set { _epmail = value; }
            get { return _epmail; }
        }
        /// <summary>
        /// 员工qq
        /// </summary>
        public string epqq
        {
            set { _epqq = value; }
            get { return _epqq; }
        }
        /// <summary>
        /// 员工地址
        /// </summary>
        public string epadd
        {
            set { _epadd = value; }
            get { return _epadd; }
        }
        /// <summary>
        /// 记录状态
        /// </summary>
        public int? status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 显示顺序
        /// </summary>
        public int? order
        {
            set { _order = value; }
            get { return _order; }
        }
        /// <summary>
        /// 用户登录密码
        /// </summary>
        public string userpwd
        {
            set { _userpwd = value; }
            get { return _userpwd; }
        }
        /// <summary>
        /// 授权码
        /// </summary>
        public string snkey
        {
            set { _snkey = value; }
            get { return _snkey; }
        }
        /// <summary>
        /// 添加员工的时候默认为0，已经使用的时候为1，离职的时候为2
        /// </summary>
        public int? userstate
        {
            set { _userstate = value; }
            get { return _userstate; }
        }
        #endregion Model

    }
}
