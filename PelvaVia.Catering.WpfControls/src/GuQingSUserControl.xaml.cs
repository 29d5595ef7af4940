/*
 * Shows one sold-out or sale-limit entry from a getSaleOffInfos record, filled once by the
 * constructor through GuQingS_Load. The name label depends on guqingtype and the count box and
 * labels depend on type. The Unloaded handler clears the references.
 */
using PelvaVia.Catering.Models.Returns;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// GuQingSUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class GuQingSUserControl : UserControl
    {
        public getSaleOffInfos getSaleOffInfo;
        public GuQingSUserControl(getSaleOffInfos SaleOffInfo)
        {
            InitializeComponent();
            getSaleOffInfo = SaleOffInfo;
            GuQingS_Load(getSaleOffInfo);
        }

        public void GuQingS_Load(getSaleOffInfos SaleOffInfo)
        {
            // Types 1 and 3 show the dish name, with "/dnname" added when dnX is set. Type 2 adds
            // a "*" prefix. Any other type leaves the label as it was.
            if (SaleOffInfo.guqingtype == 1 || SaleOffInfo.guqingtype == 3)
            {
                if (SaleOffInfo.dnX)
                {
                    lblName.Text = SaleOffInfo.dishesname + "/" + SaleOffInfo.dnname;
                }
                else
                {
                    lblName.Text = SaleOffInfo.dishesname;
                }
            }
            else if (SaleOffInfo.guqingtype == 2)
            {
                lblName.Text = "*" + SaleOffInfo.dishesname;
            }
            // Type 4 shows the limited sale count. Every other type hides that count and lblXuGai
            // but leaves lblQuXiao as it was.
            if (SaleOffInfo.type == 4)
            {
                txtbEcou.Text = SaleOffInfo.limitsalenum.ToString();
                // Copies the control's own current visibility rather than setting Visible
                // directly.
                txtbEcou.Visibility = this.Visibility;
                lblXuGai.Visibility = Visibility.Visible;
                lblQuXiao.Visibility = Visibility.Hidden;
            }
            else
            {
                lblXuGai.Visibility = Visibility.Hidden;
                txtbEcou.Visibility = Visibility.Hidden;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                getSaleOffInfo = null;
                lblXuGai = null;
                lblQuXiao = null;
                lblName = null;
                txtbEcou = null;
            }
            catch (Exception)
            {

            }
        }
    }
}
