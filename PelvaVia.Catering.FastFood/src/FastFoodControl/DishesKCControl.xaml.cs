/*
 * Shows one dish tile. Dishes_Load queues setDishesLoad on the control's dispatcher, and that
 * method fills the dish number, name and first-unit price. It also sets a secondary special or
 * member price line and picks the tile background from guqingflag and bgcolor. The Unloaded
 * handler drops the named element references and dishesclass, so the control is not meant to be
 * filled again after it unloads.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    /// <summary>
    /// DishesKCControl.xaml 的交互逻辑
    /// </summary>
    public partial class DishesKCControl : UserControl
    {
        /// <summary>
        /// Both brushes are created once per control and reused. setDishesLoad writes Opacity onto
        /// whichever brush it assigns, so each brush keeps the last opacity set on it.
        /// </summary>
        Brush brushWhite = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
        Brush brushblack = new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
        public DishesKCControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 与前台数据关联
        /// </summary>
        public DishesClass dishesclass;
        /// <summary>
        ///菜品ctl前台加载数据 
        /// </summary>
        /// <param name="dishes"></param>
        /// <param name="DishesnoBool">是否显示菜品编号</param>
        public void Dishes_Load(DishesClass dishes, bool DishesnoBool)
        {
            // BeginInvoke only queues the update and returns at once, so the fields are not yet
            // set when this returns. The dishesclass field is not assigned here.
            this.Dispatcher.BeginInvoke(new DelegateDishesCtlVoid(setDishesLoad), dishes, DishesnoBool);
        }

        /// <summary>
        /// The delegate matches setDishesLoad's two parameters so BeginInvoke can pass the dish and
        /// the flag through as arguments.
        /// </summary>
        private delegate void DelegateDishesCtlVoid(DishesClass dishesClaTmp, bool DishesnoBool);
        private void setDishesLoad(DishesClass dishes, bool DishesnoBool)
        {
            try
            {
                // A null dish leaves every displayed value as it was.
                if (dishes != null)
                {
                    this.dishesno.Text = dishes.dishesNo;
                    // The number text is always written; DishesnoBool only decides whether it is
                    // shown.
                    if (DishesnoBool == false)
                    {
                        this.dishesno.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        this.dishesno.Visibility = System.Windows.Visibility.Visible;
                    }
                    this.dishesNameBig.Text = dishes.dishesName;
                    // Only the first unit in dishesdns sets the prices. An empty list is treated
                    // like a missing one.
                    if (dishes.dishesdns != null && dishes.dishesdns.Any())
                    {
                        // "F2" always prints two decimals, so 12.5 shows as "12.50".
                        this.dishesPrice.Text = dishes.dishesdns[0].pricea.ToString("F2");
                        // A special offer takes priority over the member price: when specialOffer
                        // is 1, the unit's price is shown even if memberprice also differs.
                        if (dishes.dishesdns[0].specialOffer == 1)
                        {
                            this.txtDishesPrice.Text = Application.Current.TryFindResource("str_Special").ToString();
                            this.txtPrice.Text = dishes.dishesdns[0].price.ToString("F2");
                            this.spPrice.Visibility = System.Windows.Visibility.Visible;
                        }
                        else if (dishes.dishesdns[0].pricea != dishes.dishesdns[0].memberprice)
                        {
                            this.txtDishesPrice.Text = Application.Current.TryFindResource("str_VIP").ToString();
                            this.txtPrice.Text = dishes.dishesdns[0].memberprice.ToString("F2");
                            this.spPrice.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            this.spPrice.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // With no units, all three price texts are blanked rather than left from a
                        // previous dish.
                        this.dishesPrice.Text = "";
                        this.txtDishesPrice.Text = "";
                        this.txtPrice.Text = "";
                        this.spPrice.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    // This branch writes "black" back into the dish model as well as dimming the
                    // tile to half opacity, so the model's bgcolor changes too.
                    if (dishes.guqingflag == -2)
                    {
                        dishes.bgcolor = "black";
                        this.dishesCtrGrid.Background = this.brushblack;
                        this.dishesCtrGrid.Background.Opacity = 0.5;
                        this.dishesGuqing.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dishes.bgcolor))
                        {
                            // ColorConverter accepts named colours or # hex strings. A string it
                            // cannot parse throws, the catch below ends the update, and the
                            // earlier background stays.
                            this.dishesCtrGrid.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(dishes.bgcolor));
                        }
                        else
                        {
                            this.dishesCtrGrid.Background = this.brushWhite;
                        }
                        this.dishesGuqing.Visibility = System.Windows.Visibility.Collapsed;
                        // The assigned brush is set back to full opacity, which matters for the
                        // shared white brush.
                        this.dishesCtrGrid.Background.Opacity = 1;
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// After these references are cleared, any queued setDishesLoad that still runs fails on a
        /// null element and ends silently in its catch.
        /// </summary>
        private void DishesCtr_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DishesCtr = null;
                this.dishesCtrGrid = null;
                this.dishesGuqing = null;
                this.dishesNameBig = null;
                this.dishesPrice = null;
                this.dishesno = null;
                this.txtDishesPrice = null;
                this.txtPrice = null;
                this.dishesclass = null;
            }
            catch { }
        }
    }
}
