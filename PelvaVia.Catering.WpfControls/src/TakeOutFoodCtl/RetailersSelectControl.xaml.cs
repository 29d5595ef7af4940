/*
 * Shows one retailer choice as a radio button with a caption. It is filled from a
 * TakeOutFoodRetailersSelectClass either in the constructor or later through CountBill_Load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.WpfControls.TakeOutFoodCtl
{
    /// <summary>
    /// 零售商选择Ctl
    /// </summary>
    public partial class RetailersSelectControl : UserControl
    {
        /// <summary>
        /// Leaves the radio button and caption at their markup defaults until CountBill_Load is
        /// called.
        /// </summary>
        public RetailersSelectControl()
        {
            InitializeComponent();
        }

        public RetailersSelectControl(TakeOutFoodRetailersSelectClass TakeOutFoodRetailersSelectCls)
        {
            InitializeComponent();
            CountBill_Load(TakeOutFoodRetailersSelectCls);
        }

        /// <summary>
        /// A null argument leaves the control unchanged. RetailersIndex goes into both Tag and
        /// TabIndex, so the index is readable from the button itself. Radio buttons sharing
        /// OrderGroupName act as one exclusive group.
        /// </summary>
        public void CountBill_Load(TakeOutFoodRetailersSelectClass TakeOutFoodRetailersSelectCls)
        {
            if (TakeOutFoodRetailersSelectCls != null)
            {
                this.radDX.Tag = TakeOutFoodRetailersSelectCls.RetailersIndex;
                this.radDX.TabIndex = TakeOutFoodRetailersSelectCls.RetailersIndex;
                this.radDX.GroupName = TakeOutFoodRetailersSelectCls.OrderGroupName;
                this.radDX.IsEnabled = TakeOutFoodRetailersSelectCls.RetailersInEffect;
                this.txtbJzd.Text = TakeOutFoodRetailersSelectCls.RetailersTypeName.ToString();
            }
        }

        /// <summary>
        /// Nulls the three named elements; the empty catch discards any exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.radDX = null;
                this.txtbJzd = null;
                this.wpBbztx = null;
            }
            catch (Exception)
            {
            }
        }


    }
}
