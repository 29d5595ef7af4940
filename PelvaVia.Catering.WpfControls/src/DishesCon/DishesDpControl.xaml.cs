/*
 * Shows only a dish's name. The constructor stores the given DishesClass and writes its name, and
 * the Unloaded handler clears the element and dish references.
 */
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using System.Windows;

namespace PelvaVia.Catering.WpfControls.DishesCon
{
    /// <summary>
    /// DishesDpControl.xaml 的交互逻辑
    /// </summary>
    public partial class DishesDpControl : UserControl
    {

        public DishesClass dishesclass;
        public DishesDpControl(DishesClass DishesCls)
        {
            InitializeComponent();
            dishesclass = DishesCls;
            Dishes_Load(dishesclass);
        }

        /// <summary>
        /// 菜品基本信息赋值
        /// </summary>
        public void Dishes_Load(DishesClass dishes)
        {
            // A null dish leaves the name as the markup sets it.
            if (dishes != null)
            {
                dishesNameBig.Text = dishes.dishesName;
            }
        }
        private void DishesDpCtr_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The empty catch keeps any exception from leaving the handler.
                dishesGuqing = null;
                dishesNameBig = null;
                dishesclass = null;
            }
            catch
            {
            }
        }
    }
}
