/*
 * Passes the result of a discount choice to event handlers: the table's menu lines, the member
 * card activities, and a flag for removing a discount. All three are fixed at construction and
 * exposed read-only.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 选择优惠时后传递的参数的定义
    /// </summary>
    public class DiscountChangedEventArgs : EventArgs
    {
        private List<getMenuByTableModel> _getMenuByTableModelList = null;
        private List<ActivityInfo> _memberCardDiscountList = null;
        private bool _isNeedRemoveDiscount = false;
        public List<getMenuByTableModel> GetMenuByTableModelList
        {
            get
            {
                return _getMenuByTableModelList;
            }
        }
        public List<ActivityInfo> MemberCardDiscountList
        {
            get
            {
                return _memberCardDiscountList;
            }
        }
        public bool IsNeedRemoveDiscount
        {
            get
            {
                return _isNeedRemoveDiscount;
            }
        }
        /// <summary>
        /// The lists are stored by reference and are not copied. Handlers therefore see the
        /// caller's own lists, including any later changes to them, and a null argument stays null.
        /// </summary>
        public DiscountChangedEventArgs(List<getMenuByTableModel> list, List<ActivityInfo> mdl, bool isNeedRemove)
        {
            _memberCardDiscountList = mdl;
            _isNeedRemoveDiscount = isNeedRemove;
            _getMenuByTableModelList = list;
        }
    }
}
