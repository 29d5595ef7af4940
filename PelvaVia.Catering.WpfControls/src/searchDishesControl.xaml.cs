/*
 * Shows one search result line for a dish as a single label. The constructor that takes a
 * ButtonconSearchDishesClass loads it right after InitializeComponent. The label's TabIndex holds
 * the dish id, and its content joins the name, count and unit, plus a second count with a
 * localized unit when isnoweighing is 1.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// searchDishesControl.xaml 的交互逻辑
    /// </summary>
    public partial class searchDishesControl : UserControl
    {
        public ButtonconSearchDishesClass buttonsdc;

        public searchDishesControl()
        {
            InitializeComponent();
        }

        public searchDishesControl(ButtonconSearchDishesClass buttonsdc)
        {
            InitializeComponent();
            searchDishesControl_Load(buttonsdc);
        }

        public void searchDishesControl_Load(ButtonconSearchDishesClass buttonsdc)
        {
            // The dish id is stored in TabIndex, so it also sets the label's keyboard tab order.
            lblgdSearchDishes.TabIndex = buttonsdc.SearchDishesId;
            // The pieces are joined without separators; for example, name "A", count 2 and unit
            // "u" give "A2u". The suffix is added only when isnoweighing equals 1.
            lblgdSearchDishes.Content = buttonsdc.SearchDishesname + buttonsdc.SearchDishesCount + buttonsdc.SearchDishesUnit + (buttonsdc.isnoweighing == 1 ? buttonsdc.SearchDishesCountCz + System.Windows.Application.Current.TryFindResource("str_JinCatty").ToString() : "");
        }

        /// <summary>
        /// Releases the data object and the named elements on unload; the empty catch ignores any
        /// exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

            try
            {
                buttonsdc = null;
                gdSearchDishes = null;
                lblgdSearchDishes = null;
            }
            catch (Exception)
            {

            }
        }

    }
}
