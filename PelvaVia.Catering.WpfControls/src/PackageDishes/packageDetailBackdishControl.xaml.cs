/*
 * Shows one dish of a package as a row: the dish name, its toppings joined by commas with a ×count
 * suffix when a count is above one, then any remark, and its practices joined by commas in a
 * second text block.
 */
using PelvaVia.Catering.Models;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls.PackageDishes
{
    /// <summary>
    /// packageDetailBackdishControl.xaml 的交互逻辑
    /// </summary>
    public partial class packageDetailBackdishControl : UserControl
    {
        public packageDetailBackdishControl(MenuClass MenuClsTmp)
        {
            InitializeComponent();
            txtbName.Text = MenuClsTmp.dishesname;
            // Toppings, remark and practices are filled only when toppingsList is non-null;
            // otherwise only the dish name is shown.
            if (MenuClsTmp.toppingsList != null)
            {
                foreach (var toppingsData in MenuClsTmp.toppingsList)
                {
                    if (string.IsNullOrEmpty(txtbToppingName.Text))
                    {
                        // Example: toppings A with count 1 and B with count 3 give "A,B×3"; a
                        // remark is then appended directly after, with no separator.
                        txtbToppingName.Text = toppingsData.tpname + (toppingsData.count > 1 ? "×" + toppingsData.count : "");
                    }
                    else
                    {
                        txtbToppingName.Text += "," + toppingsData.tpname + (toppingsData.count > 1 ? "×" + toppingsData.count : "");
                    }
                }
                if (!string.IsNullOrEmpty(MenuClsTmp.remark))
                {
                    txtbToppingName.Text += MenuClsTmp.remark;
                }

                foreach (var practiceData in MenuClsTmp.orderPractices)
                {
                    if (string.IsNullOrEmpty(txtZfName.Text))
                    {
                        txtZfName.Text = practiceData.practicename;
                    }
                    else
                    {
                        txtZfName.Text += "," + practiceData.practicename;
                    }
                }
            }

        }
    }
}
