/*
 * Serializable record of a booking customer's contact and profile details: names, phones, address,
 * messaging handles, birthday and notes, mostly free text. No member checks or formats its value,
 * so phone, email and plate text are stored exactly as given. The birthday is a nullable DateTime
 * whose meaning depends on yinyangflag, so the two fields must be read together.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 预订客户</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class rsvncustomer
    {
        private int _rsvncid;
        /// <summary>
        /// 记录编号
        /// </summary>
        public int rsvncid
        {
            get { return _rsvncid; }
            set { _rsvncid = value; }
        }
        private string _person;
        /// <summary>
        /// 顾客称谓
        /// </summary>
        public string person
        {
            get { return _person; }
            set { _person = value; }
        }
        /// <summary>
        /// Nullable, so besides the two listed codes an unknown sex stays null.
        /// </summary>
        private int? _sex;
        /// <summary>
        /// 性别 0 女 1男
        /// </summary>
        public int? sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
        /// <summary>
        /// tel and phone are separate strings with no format rule, and nothing here links or
        /// deduplicates them.
        /// </summary>
        private string _tel;
        /// <summary>
        /// 座机
        /// </summary>
        public string tel
        {
            get { return _tel; }
            set { _tel = value; }
        }
        private string _phone;
        /// <summary>
        /// 电话
        /// </summary>
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        private string _title;
        /// <summary>
        /// 头衔
        /// </summary>
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private string _address;
        /// <summary>
        /// 地址
        /// </summary>
        public string address
        {
            get { return _address; }
            set { _address = value; }
        }
        private string _carplate;
        /// <summary>
        /// 车牌号码
        /// </summary>
        public string carplate
        {
            get { return _carplate; }
            set { _carplate = value; }
        }
        /// <summary>
        /// Nullable int id; an absent value reads null, not 0.
        /// </summary>
        private int? _useepid;
        /// <summary>
        /// 用手号
        /// </summary>
        public int? useepid
        {
            get { return _useepid; }
            set { _useepid = value; }
        }
        /// <summary>
        /// Stored as a string, so leading zeros and non-digit text are kept as entered.
        /// </summary>
        private string _qq;
        /// <summary>
        /// Q 
        /// </summary>
        public string qq
        {
            get { return _qq; }
            set { _qq = value; }
        }
        private string _weixin;
        /// <summary>
        /// 微信
        /// </summary>
        public string weixin
        {
            get { return _weixin; }
            set { _weixin = value; }
        }
        private string _email;
        /// <summary>
        /// 电子邮件
        /// </summary>
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        /// <summary>
        /// Nullable, so a birthday can exist with no calendar flag set, in which case the date has
        /// no stated calendar.
        /// </summary>
        private int? _yinyangflag;
        /// <summary>
        /// 阴历(1)/阳历(0) 
        /// </summary>
        public int? yinyangflag
        {
            get { return _yinyangflag; }
            set { _yinyangflag = value; }
        }
        /// <summary>
        /// Null when no birthday is known. The stored date does not say which calendar it belongs
        /// to, so it must be read with yinyangflag.
        /// </summary>
        private DateTime? _birthday;
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }
        private string _company;
        /// <summary>
        /// 公司名称
        /// </summary>
        public string company
        {
            get { return _company; }
            set { _company = value; }
        }
        /// <summary>
        /// Free text; no structure is imposed.
        /// </summary>
        private string _liketaboo;
        /// <summary>
        /// 禁忌
        /// </summary>
        public string liketaboo
        {
            get { return _liketaboo; }
            set { _liketaboo = value; }
        }
        /// <summary>
        /// Nullable and with no codes listed, so a new instance has a null status.
        /// </summary>
        private int? _status;
        /// <summary>
        /// 状态
        /// </summary>
        public int? status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
