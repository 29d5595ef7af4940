/*
 * Shows a package dish's name line in the mnemonic list. Dishes_Load builds the line from the menu
 * item, and the Unloaded handler clears the references.
 */
using System;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using System.Windows;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls.PackageDishes
{
    public partial class PackDishesMnemonicControl : UserControl
    {

        public getDishesPackReturnsClass getDishesPackReturnsCls;
        public MenuClass MenuCls;
        public PackDishesMnemonicControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 菜品基本信息赋值
        /// </summary>
        /// <param name="MenuClassTmp">返回数据实体</param>
        public void Dishes_Load(MenuClass MenuClassTmp)
        {
            if (MenuClassTmp != null)
            {
                // Unlike PackDishesControls, this always appends the unit for multi-unit dishes
                // and appends the first practice whenever at least one exists, even if more
                // follow. Example: "Tea", unit "Cup" and practices "Hot" and "Sugar-free" give
                // "Tea/Cup/Hot" before the limit of 30 is applied.
                lblDishesName.Text = bSubstringClass.bSubstring(MenuClassTmp.dishesname, 0, 24);
                //是否显示单位，做法
                if (MenuClassTmp.isduodanwei)
                {
                    lblDishesName.Text = lblDishesName.Text + "/" + MenuClassTmp.dnname;
                }
                if (MenuClassTmp.orderPractices.Count > 0 && !string.IsNullOrEmpty(MenuClassTmp.orderPractices[0].practicename))
                {
                    lblDishesName.Text = lblDishesName.Text + "/" + MenuClassTmp.orderPractices[0].practicename;
                }
                lblDishesName.Text = bSubstringClass.bSubstring(lblDishesName.Text.ToString(), 0, 30);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The empty catch keeps any exception from leaving the handler.
                MenuCls = null;
                lblDishesName = null;
                CountName = null;
                txtbEcou = null;
            }
            catch (Exception)
            {
            }
        }

    }
}
