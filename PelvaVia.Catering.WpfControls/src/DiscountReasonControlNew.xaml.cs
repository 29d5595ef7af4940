/*
 * Displays one discount reason by copying its discountreason text into a text block. It can be
 * built empty and filled later through RemarkControl_Load, or filled at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using System.Windows.Media.Animation;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// DiscountReasonNew.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountReasonControlNew : UserControl
    {
        public DiscountReasonClass discountReasonclass;

        public DiscountReasonControlNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run first so that txtDiscountReasonName exists before the load
        /// sets it.
        /// </summary>
        public DiscountReasonControlNew(DiscountReasonClass discountReasonclass)
        {
            InitializeComponent();
            RemarkControl_Load(discountReasonclass);
        }

        /// <summary>
        /// 加载折扣原因
        /// </summary>
        /// <param name="discountReasonclass">折扣原因实体</param>
        public void RemarkControl_Load(DiscountReasonClass discountReasonclass)
        {
            // A null entity throws NullReferenceException here.
            txtDiscountReasonName.Text = discountReasonclass.discountreason;
        }

        #region 清空缓存

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the named elements and the entity field when the control leaves the tree.
                this.bdDiscountReason = null;
                this.discountReasonclass = null;
                this.txtDiscountReasonName = null;
            }
            catch (Exception)
            {
            }            
        }
        #endregion
    }
}
