/*
 * Shows one dish inside a package on a tile: a combined name line, an extra-charge label and a
 * sold-out state. The constructor fixes whether the unit and the practice are appended to the
 * name. PackDishesControls_Load then fills the tile and keeps the menu item and package data in
 * public fields.
 */
using System.Windows.Controls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls.PackageDishes;
using System.Windows.Media.Animation;
using System.Windows;
using PelvaVia.Catering.Models;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls.PackageDishes
{
    /// <summary>
    /// 套餐菜式控件
    /// </summary>
    public partial class PackDishesControls : UserControl
    {
        /// <summary>
        /// A value of 1 appends the unit to the name for multi-unit dishes, and any other value
        /// leaves it out; isShowZuoFa does the same for a single practice.
        /// </summary>
        int isShowDanWei = 1;//是否加单位
        int isShowZuoFa = 1;//是否加做法
        public getDishesPackReturnsClass getDishesPackReturnsCls;
        public PackDishesControls(int isShowDanWei = 1, int isShowZuoFa = 1)
        {
            this.isShowDanWei = isShowDanWei;
            this.isShowZuoFa = isShowZuoFa;
            InitializeComponent();
        }
        Brush brushd9edf7 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d9edf7"));
        Brush brushblack = new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
        public MenuClass menuclass;
        public void PackDishesControls_Load(MenuClass MenuClsTmp, getDishesPackReturnsClass getDishesPackReturnsClsTmp)
        {
            //点菜数量集合赋值
            menuclass = MenuClsTmp;
            getDishesPackReturnsCls = getDishesPackReturnsClsTmp;
            // bSubstring is applied with 24 to the bare name and again with 30 after the suffixes,
            // so the suffixes count only toward the second limit. Example: dish "Beef noodles",
            // unit "Large" and one practice "Spicy" give "Beef noodles/Large/Spicy". A practice is
            // appended only when there is exactly one and its name is non-empty.
            dishesNameBig.Text = Commons.bSubstringClass.bSubstring(MenuClsTmp.dishesname, 0, 24);
            //是否显示单位，做法
            if (MenuClsTmp.isduodanwei)
            {
                if (isShowDanWei == 1)
                {
                    dishesNameBig.Text = dishesNameBig.Text + "/" + MenuClsTmp.dnname;
                }
                else
                {
                    dishesNameBig.Text = dishesNameBig.Text;
                }
            }
            if (MenuClsTmp.orderPractices.Count == 1 && !string.IsNullOrEmpty(MenuClsTmp.orderPractices[0].practicename))
            {
                if (isShowZuoFa == 1)
                {
                    dishesNameBig.Text = dishesNameBig.Text + "/" + MenuClsTmp.orderPractices[0].practicename;
                }
                else
                {
                    dishesNameBig.Text = dishesNameBig.Text;
                }
            }

            
            dishesNameBig.Text = Commons.bSubstringClass.bSubstring(dishesNameBig.Text.ToString(), 0, 30);
            //加价
            if (menuclass.rpjiajiaAmount > 0)
            {
                jiajiaPrice.Text = "+" + menuclass.rpjiajiaAmount.ToString("F2");
            }
            else
            {
                jiajiaPrice.Text = "";
            }
            //沽清
            if (menuclass.guqingflag == -2)
            {
                // guqingflag -2 marks the dish as sold out: the tile turns semi-transparent black
                // and the sold-out marker appears. Opacity is set in both branches because each
                // brush object is reused on every load and keeps the last value written to it.
                dishesCtrGrid.Background = brushblack;
                dishesCtrGrid.Background.Opacity = 0.5;
                dishesGuqing.Visibility = System.Windows.Visibility.Visible ;
            }
            else
            {
                dishesCtrGrid.Background = brushd9edf7;
                dishesGuqing.Visibility = System.Windows.Visibility.Collapsed;
                dishesCtrGrid.Background.Opacity = 1;
            }
        }

    }
}
