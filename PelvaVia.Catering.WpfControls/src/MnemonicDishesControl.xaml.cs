/*
 * A small tile that shows a dish name and a count; Dishes_Load fills both and ignores a null dish,
 * and the Unloaded handler drops the references to the dish and the named parts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 助记码菜式
    /// </summary>
    public partial class MnemonicDishesControl : UserControl
    {
        public DishesClass dishesclass;
        public MnemonicDishesControl()
        {
            this.InitializeComponent();
            // Because Dishes_Load skips a null dish, the tile keeps its markup text until a caller
            // passes a dish.
            this.Dishes_Load(this.dishesclass);
        }

        public void Dishes_Load(DishesClass dishes, double countTmp = 1)
        {
            try
            {
                if (dishes != null)
                {
                    this.lblDishesName.Text = dishes.dishesName;
                    // The count defaults to 1 when the caller gives none.
                    this.txtbEcou.Text = countTmp.ToString();
                }
            }
            catch (Exception Ex)
            {
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.dishesclass = null;
                this.lblDishesName = null;
                this.CountName = null;
                this.txtbEcou = null;
            }
            catch (Exception Ex)
            {
            }
        }
    }
}
