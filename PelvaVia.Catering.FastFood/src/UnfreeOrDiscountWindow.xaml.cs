/*
 * Shows a confirmation dialog whose title and message come from application resources, chosen by
 * TypeFlag (1, 2, 3 or -1). It can also show an ingredient-discount checkbox, depending on the
 * mode. The constructor decides the checkbox's visibility and initial state. The OK and cancel
 * handlers then raise OnSuccessed, with the checkbox state or false, before setting DialogResult
 * and closing. Callers can therefore use the event, the ShowDialog result, or both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models;
using Newtonsoft.Json;
using PelvaVia.Catering.UIs.PublicForms;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// UnfreeOrDiscountWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UnfreeOrDiscountWindow : Window
    {
        public UnfreeOrDiscountWindow(int TypeFlag, int functionType, bool ToppingBool, string dishesName = "")
        {
            InitializeComponent();

            // In ordering mode (functionType 0) the checkbox appears pre-checked only when
            // ToppingBool is true. Otherwise it is hidden and unchecked, so OK reports false.
            if (functionType == 0)//点菜
            {
                //设置配料是否可以打折
                if (ToppingBool)
                {
                    chk_ZsIngredientDiscount.Visibility = Visibility.Visible;
                    chk_ZsIngredientDiscount.IsChecked = true;
                }
                else
                {
                    chk_ZsIngredientDiscount.Visibility = Visibility.Collapsed;
                    chk_ZsIngredientDiscount.IsChecked = false;
                }
            }
            else  //结算
            {
                // In any other mode the checkbox is hidden but checked, so the user cannot change
                // it and OK always reports true.
                chk_ZsIngredientDiscount.Visibility = Visibility.Collapsed;
                chk_ZsIngredientDiscount.IsChecked = true;
            }

            // Other TypeFlag values leave the title and message as the XAML defines them. Each key
            // used must exist, because TryFindResource returns null for a missing key and ToString
            // on it would throw.
            if (TypeFlag == 1)
            {
                this.FormTitle.Content = Application.Current.TryFindResource("give_0").ToString();
                this.txtbMsg.Text = Application.Current.TryFindResource("str_Areyousureyouwanttocancelyourgift").ToString();
            }
            else if (TypeFlag == 2)
            {
                this.FormTitle.Content = Application.Current.TryFindResource("str_Singleproductdiscount").ToString();
                this.txtbMsg.Text = Application.Current.TryFindResource("str_Canceldiscount").ToString();
            }
            else if (TypeFlag == 3)
            {
                this.FormTitle.Content = Application.Current.TryFindResource("str_halfprice").ToString();
                this.txtbMsg.Text = Application.Current.TryFindResource("str_Canceldiscount50").ToString();
            }
            else if (TypeFlag == -1)
            {
                this.FormTitle.Content = Application.Current.TryFindResource("str_Systemnote").ToString();
                this.txtbMsg.Text = Application.Current.TryFindResource("str_Areyousureyouwanttodeletethecurrentorder").ToString();
            }
            this.dishesName.Content = dishesName;
        }



        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;

            // Cancel always reports false, whatever the checkbox shows.
            this.OnSuccessed(false);
            DialogResult = false;
            Close();
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;

            // OnSuccessed is invoked directly, so a handler must be attached before either button
            // is clicked. The handler runs before the dialog closes.
            this.OnSuccessed(chk_ZsIngredientDiscount.IsChecked.Value);
            DialogResult = true;
            Close();
        }



        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdMain.Children.Clear();
            }
            catch (Exception)
            { }
        }


        public delegate void OnSuccessHandler(bool ToppingDiscountBool);
        /// <summary>
        /// Carries whether ingredients may be discounted: the checkbox state when OK is clicked,
        /// false when cancel is clicked.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;



    }
}
