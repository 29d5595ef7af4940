/*
 * Shows a dish's name and count in two labels, filled once from the MenuClass given to the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models;
using System.Windows.Threading;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    /// <summary>
    /// OrderDishInfo.xaml 的交互逻辑
    /// </summary>
    public partial class OrderDishInfo : UserControl
    {
        /// <summary>
        /// The parameterless constructor keeps this empty default and fills no labels.
        /// </summary>
        public MenuClass menuClass = new MenuClass();

        public OrderDishInfo()
        {
            this.InitializeComponent();
        }

        public OrderDishInfo(MenuClass mClass)
        {
            this.InitializeComponent();
            this.menuClass = mClass;
            this.OrderDishInfoLoad();
        }

        private void OrderDishInfoLoad()
        {
            // For the id -10086, uuid and packid are joined as the label text and the count label
            // is left unset.
            if (menuClass.id == -10086)
            {
                lblDishName.Content = menuClass.uuid + menuClass.packid;
                return;
            }
            if (menuClass.isduodanwei)
            {
                // With isduodanwei set, dnname follows the dish name after a slash.
                lblDishName.Content = menuClass.dishesname + "/" + menuClass.dnname;
            }
            else
            {
                lblDishName.Content = menuClass.dishesname;
            }
            lblDishCount.Content = menuClass.count;
        }



        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Releases the dish reference on unload; the labels keep their text.
                this.menuClass = null;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
