/*
 * Staff quick-key assignments wrapped in an ApiModel list. Each entry raises PropertyChanged for
 * data binding and rebuilds the combined text keymodifiersQuickkeys whenever either the modifier
 * or the key is set. The parts are joined with a plus sign, or the key stands alone when the
 * modifier is empty. Clone returns a shallow copy.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 获取服务器快捷键返回
    /// </summary>
    public class GetUserQuickKeysReturnModel : ApiModel
    {
        public  List<GetUserQuickKeysReturn> list { get; set;}
    }

    public class GetUserQuickKeysReturn:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 人员id
        /// </summary>
        public  string epid { get; set; }
        /// <summary>
        /// 人员编号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 快捷键修饰
        /// </summary>
        public string keymodifiers {
            get { return _keymodifiers; }
            // Rebuilds the combined text from the current quickkeys, then notifies for
            // keymodifiers; the combined setter raises its own notification first. For example,
            // "Ctrl" with key "F5" gives "Ctrl+F5", while a null or empty modifier gives just
            // "F5".
            set{
                _keymodifiers = value;
                if (string.IsNullOrEmpty(_keymodifiers))
                {
                    keymodifiersQuickkeys = quickkeys;
                }
                else
                {
                    keymodifiersQuickkeys = _keymodifiers + "+" + quickkeys;
                }
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("keymodifiers"));
                }
            }
        }
                /// <summary>
        /// 快捷键
        /// </summary>
        public string quickkeys
        {
            get { return _quickkeys; }
            set
            {
                _quickkeys = value;
                // Both setters rebuild the combined text, so either order ends the same. Setting
                // modifier "Alt" first passes through "Alt+" and then becomes "Alt+A" once key "A"
                // is set.
                if (string.IsNullOrEmpty(keymodifiers))
                {
                    keymodifiersQuickkeys = _quickkeys;
                }
                else
                {
                    keymodifiersQuickkeys = keymodifiers + "+" + _quickkeys;
                }
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("quickkeys"));
                }
            }
        }
        /// <summary>
        /// 快捷键类型标识
        /// </summary>
        public string pvno { get; set; }
        /// <summary>
        /// 快捷键类型名称
        /// </summary>
        public string pvname { get; set; }
        /// <summary>
        /// 快捷键类型名称
        /// </summary>
        public string pvnameNew { get; set; }
        /// <summary>
        /// 类型说明
        /// </summary>
        public  string pvexplain { get; set; }
        /// <summary>
        /// 数据，参不小心的情况下无需赋值
        /// </summary>
       public  string data { get; set; }

        /// <summary>
        /// These start empty, so the combined text is empty until a setter runs.
        /// </summary>
        private string _keymodifiers = "";
        private string _quickkeys = "";
        private string _keymodifiersQuickkeys = "";
        /// <summary>
        /// 快捷键修饰和快捷键的组合
        /// </summary>
        public string keymodifiersQuickkeys
        {
            get { return _keymodifiersQuickkeys; }
            set
            {
                _keymodifiersQuickkeys = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("keymodifiersQuickkeys"));
                }
            }
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, including the event's delegate field, so the
        /// copy keeps the same PropertyChanged subscribers. It returns object, so callers must
        /// cast.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
