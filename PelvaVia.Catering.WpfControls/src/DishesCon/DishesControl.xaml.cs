/*
 * Shows one dish's number, name and price on a tile, with an optional second price line labelled
 * as a special or member price. Dishes_Load fills the elements from a DishesClass and reads prices
 * only from the first entry of its dishesdns list. The Unloaded handler drops the element and dish
 * references afterwards.
 */
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using System.Windows;

namespace PelvaVia.Catering.WpfControls.DishesCon
{
    public partial class DishesControl : UserControl
    {
        public DishesClass dishesclass;
        public DishesControl()
        {
            InitializeComponent();
            // dishesclass has not been assigned yet at this point, so this call only clears
            // disheCount and leaves every other element as the markup defines it.
            Dishes_Load(dishesclass, true);
        }

        #region 菜品关联数据源
        /// <summary>
        /// 菜品关联数据源
        /// </summary>
        public Models.DishesModel.Spellfood spellfood
        {
            get;
            set;
        }
        #endregion
        /// <summary>
        /// 菜品基本信息赋值
        /// </summary>
        /// <param name="dishes"></param>
        public void Dishes_Load(DishesClass dishes,bool DishesnoBool)
        {
            // disheCount is cleared even when dishes is null; in that case all other elements keep
            // their previous values.
            disheCount.Text = "";
            if (dishes != null)
            {
                #region  菜品赋值
                dishesno.Text = dishes.dishesNo;
                if (DishesnoBool==false)
                {
                    dishesno.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    dishesno.Visibility = System.Windows.Visibility.Visible;
                }
                dishesNameBig.Text = dishes.dishesName;
                if(dishes.dishesdns!=null)
                {
                    // Example: pricea 12.5, memberprice 10, specialOffer 0 gives a main price of
                    // 12.50 and a second line labelled with str_VIP that shows 10.00.
                    dishesPrice.Text = dishes.dishesdns[0].pricea.ToString("F2");
                    // A special offer takes precedence over the member price, and the second line
                    // is hidden only when neither applies.
                    if (dishes.dishesdns[0].specialOffer == 1) 
                    {
                        txtDishesPrice.Text = Application.Current.TryFindResource("str_Special").ToString(); 
                        txtPrice.Text = dishes.dishesdns[0].price.ToString("F2");
                        spPrice.Visibility = Visibility.Visible;
                    }
                    else if (dishes.dishesdns[0].pricea != dishes.dishesdns[0].memberprice)
                    {
                        txtDishesPrice.Text = Application.Current.TryFindResource("str_VIP").ToString(); 
                        txtPrice.Text = dishes.dishesdns[0].memberprice.ToString("F2");
                        spPrice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spPrice.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    dishesPrice.Text = "";
                    txtDishesPrice.Text ="";
                    txtPrice.Text = "";
                    spPrice.Visibility = Visibility.Collapsed;
                }
                // mealmarkflag 1 hides both price lines after they were filled, overriding the
                // choices made above.
                if (dishes.mealmarkflag == 1)
                {
                    dishesPrice.Visibility = Visibility.Collapsed;
                    spPrice.Visibility = Visibility.Collapsed;
                }
                else
                {
                    dishesPrice.Visibility = Visibility.Visible;
                }
                #endregion
            }
        }

        /// <summary>
        /// Drops the references to the named elements and the bound dish; the empty catch keeps any
        /// exception from leaving the handler.
        /// </summary>
        private void DishesCtr_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DishesCtr = null;
                dishesCtrGrid = null;
                dishesGuqing = null;
                dishesNameBig = null;
                dishesPrice = null;
                dishesno = null;
                dishesclass = null;
            }
            catch
            {

            }
        }
    }
}
