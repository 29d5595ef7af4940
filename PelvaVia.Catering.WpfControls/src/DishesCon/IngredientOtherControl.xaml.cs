/*
 * Shows an ingredient's name and, only when its extra price is positive, a markup text made by
 * formatting the str_IngredientMarkup resource with that price.
 */
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.WpfControls.DishesCon
{
    /// <summary>
    /// IngredientOtherControl.xaml 的交互逻辑
    /// </summary>
    public partial class IngredientOtherControl : UserControl
    {
        public IngredientOtherControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Fills the control at once, whereas the parameterless constructor leaves it for a later
        /// Menu_Load call.
        /// </summary>
        public IngredientOtherControl(string name, double addprice)
        {
            this.InitializeComponent();
            Menu_Load(name, addprice);
        }
        /// <summary>
        /// 菜单加载
        /// </summary>
        public void Menu_Load(string name, double addprice)
        {
            // A price of zero or less leaves addPrice untouched, so any earlier text stays.
            if (addprice > 0)
            {
                this.addPrice.Text = string.Format(Application.Current.TryFindResource("str_IngredientMarkup").ToString(), addprice);
            }

            this.txtOtherName.Text = name;
        }
    }
}
