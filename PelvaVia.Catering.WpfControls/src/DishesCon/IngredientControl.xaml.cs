/*
 * Shows a topping's name and, when the topping costs extra, a markup line built from the
 * str_IngredientMarkup resource.
 */
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using System.Windows;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.WpfControls.DishesCon
{
    public partial class IngredientControl : UserControl
    {
        public IngredientControl()
        {
            InitializeComponent();
        }
        public IngredientControl(Toppings model)
        {
            InitializeComponent();
            Menu_Load(model);
        }

        /// <summary>
        /// 菜品基本信息赋值
        /// </summary>
        public void Menu_Load(Toppings model)
        {
            if (model != null)
            {
                txtName.Text = model.tpname;
                // An addprice of zero or less leaves addPrice untouched. addprice is the format's
                // only argument, so the resource string decides where it appears and how it is
                // formatted.
                if (model.addprice > 0)
                {
                    addPrice.Text = string.Format(Application.Current.TryFindResource("str_IngredientMarkup").ToString(), model.addprice);

                }
            }
        }
    }
}
