/*
 * Shows one item inside a package as a compact line built from the MenuClass passed to the
 * constructor: the name with its unit and first practice, the count, and a surcharge when there is
 * one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// PackDetailControl.xaml 的交互逻辑
    /// </summary>
    public partial class PackDetailControl : UserControl
    {
        public MenuClass menuclass;//菜品信息

        public PackDetailControl()
        {
            InitializeComponent();
        }
        public PackDetailControl(MenuClass menuClass)
        {
            InitializeComponent();
            menuclass = menuClass;
            Menu_Load(menuclass);
            // The surcharge box is made visible only for a positive rpjiajiaAmount; otherwise it
            // is left as it was.
            if (menuclass.rpjiajiaAmount > 0)
            {
                this.addPrice.Text = menuclass.rpjiajiaAmount.ToString("0.00");
                this.addPrice.Visibility = Visibility.Visible;
            }

        }
        public void Menu_Load(MenuClass menuClass)
        {
            if (menuClass != null)
            {
                // bSubstring is applied to the name with (0, 24) and then to the whole text with
                // (0, 30), so the appended unit and practice also pass through the second call.
                this.txtDishesName.Text = bSubstringClass.bSubstring(menuClass.dishesname, 0, 24);
                if (menuClass.isduodanwei)
                {
                    this.txtDishesName.Text += "/" + menuClass.dnname;
                }
                if (menuClass.orderPractices.Count > 0 && !(String.IsNullOrEmpty(menuClass.orderPractices[0].practicename)))
                {
                    this.txtDishesName.Text += "/" + menuClass.orderPractices[0].practicename;
                }
                this.txtDishesName.Text = bSubstringClass.bSubstring(this.txtDishesName.Text.ToString(), 0, 30);

                this.txtbEcou.Text = menuClass.count.ToString();
                // The count box's Tag stores maxcount next to the displayed count.
                this.txtbEcou.Tag = menuClass.maxcount;


            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }





    }
}
