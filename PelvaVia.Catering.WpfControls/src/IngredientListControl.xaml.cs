/*
 * Shows a topping's name and, when its addprice is above zero, a markup line built from the
 * str_IngredientMarkup resource format with the price as its argument.
 */
using PelvaVia.Catering.Models;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// IngredientListControl.xaml 的交互逻辑
    /// </summary>
    public partial class IngredientListControl : UserControl
    {
        public IngredientListControl()
        {
            InitializeComponent();
        }

        public IngredientListControl(Toppings model)
            : this()
        {
            if (model != null)
            {
                this.txtName.Text = model.tpname;
                // A zero or negative price leaves addPrice with whatever text it already had.
                if (model.addprice > 0)
                    this.addPrice.Text = string.Format(Application.Current.TryFindResource("str_IngredientMarkup").ToString(), model.addprice);
            }
        }
    }
}
