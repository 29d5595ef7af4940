/*
 * Renders one buy-again offer tile from a BuyAgainDishes model. The tile shows a discount label,
 * the discounted price, a shortened dish name, an optional count badge, a grey-out state and a
 * selection border. The constructor stores the model and calls Menu_Load. settxtbEcou can be
 * called again on its own after dishe.count changes, to refresh the border and the count text.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Models.BuyAgainModel;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    /// <summary>
    /// buyPreferencesControl.xaml 的交互逻辑
    /// </summary>
    public partial class buyPreferencesControl : UserControl
    {
        /// <summary>
        /// Colour for the selected border; the other brushes serve the unselected border, the
        /// grey-out state and the normal background.
        /// </summary>
        private Brush brush20ae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#20ae92"));
        private Brush brushLightGray = new SolidColorBrush((Color)ColorConverter.ConvertFromString("LightGray"));
        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        private Brush brushWhite = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
        public BuyAgainDishes BuyAgainDishesCls;

        public buyPreferencesControl(BuyAgainDishes BuyAgainDishe,int SPCount)
        {
            InitializeComponent();
            BuyAgainDishesCls = BuyAgainDishe;
            this.Menu_Load(SPCount);
        }

        public void Menu_Load(int SPCount)
        {
            if (BuyAgainDishesCls != null)
            {
                // buyAgainValue is divided by 100 before it is multiplied by 10, so the shown
                // figure is on a scale of ten. Because the division runs first, the result depends
                // on buyAgainValue's numeric type.
                this.txtDiscount.Text = string.Format(Application.Current.TryFindResource("str_BuyDiscounts").ToString(), ((BuyAgainDishesCls.buyAgainValue / 100) * 10).ToString());
                // The discounted price is pricea times buyAgainValue/100. With a fractional type,
                // pricea 25 and value 80 give "20.00".
                this.ZhePrice.Text = (BuyAgainDishesCls.dishe.pricea * (BuyAgainDishesCls.buyAgainValue / 100)).ToString("0.00");
                // For multi-unit dishes the unit name is appended after bSubstring(dishesname, 0,
                // 24). The combined text is then passed through bSubstring again with limit 30.
                if (BuyAgainDishesCls.dishe.isduodanwei == true)
                {
                    this.txtDishesName.Text = bSubstringClass.bSubstring(BuyAgainDishesCls.dishe.dishesname, 0, 24) + "/" + BuyAgainDishesCls.dishe.dnname;
                }
                else
                {
                    this.txtDishesName.Text = bSubstringClass.bSubstring(BuyAgainDishesCls.dishe.dishesname, 0, 24);
                }
                this.txtDishesName.Text = bSubstringClass.bSubstring(this.txtDishesName.Text.ToString(), 0, 30);
                // The count badge appears only when SPCount is above 1.
                if (SPCount <= 1)
                    this.SPcount.Visibility = System.Windows.Visibility.Collapsed;
                else
                    this.SPcount.Visibility = System.Windows.Visibility.Visible;

                // A guqingflag of -2 greys the tile and txtbJia and shows dishesGuqing. The other
                // branch only restores the border background and hides dishesGuqing.
                if (BuyAgainDishesCls.dishe.guqingflag == -2)
                {
                    this.border.Background = this.brush999999;
                    this.txtbJia.Background = this.brush999999;
                    this.dishesGuqing.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.border.Background = this.brushWhite;
                    this.dishesGuqing.Visibility = System.Windows.Visibility.Collapsed;
                }
                this.settxtbEcou();
            }
        }

        public void settxtbEcou()
        {
            // A positive count marks the tile as chosen with a 2-unit teal border; zero or less
            // gives a 1-unit light grey border.
            if (BuyAgainDishesCls.dishe.count > 0)
            {
                this.border.BorderBrush = this.brush20ae92;
                this.border.BorderThickness = new Thickness(2);
            }
            else
            {
                this.border.BorderBrush = this.brushLightGray;
                this.border.BorderThickness = new Thickness(1);
            }
            this.txtbEcou.Text = BuyAgainDishesCls.dishe.count.ToString();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

    }
}
