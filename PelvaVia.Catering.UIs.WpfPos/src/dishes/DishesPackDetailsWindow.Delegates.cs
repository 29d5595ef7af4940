/*
 * Declares two private delegate types inside the window's partial class; both describe void
 * methods that take a MenuClass, a getDishesPackReturnsClass and integer arguments.
 */
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesPackDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesPackDetailsWindow : Window
    {
        /// <summary>
        /// Takes exactly two int arguments after the two objects.
        /// </summary>
        private delegate void DelegateDishesCtlVoid(MenuClass dishesClaTmp, getDishesPackReturnsClass getDishesPackReturnsClsTmp, int prowi, int colnumberi);

        /// <summary>
        /// Adds currentPage and c after the same four parameters.
        /// </summary>
        private delegate void DelegateDishesCtlVoidVisibleOrCollapsed(MenuClass dishesClaTmp, getDishesPackReturnsClass getDishesPackReturnsClsTmp, int prowi, int colnumberi,int currentPage,int c);
    }
}
