/*
 * Shows one exceptional printer record. The constructor keeps the record and fills labels with its
 * title, table, printer name and order time, prefixing the table and time with text from
 * application resources. IsCheck and SetCheck read and set the IsChecked value of element c.
 * Unloading drops references to the named elements.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// kitchenPrintControl.xaml 的交互逻辑
    /// </summary>
    public partial class kitchenPrintControl : UserControl
    {
        public getExceptionalPrintersClass ExceptionPrintInfo { get; set; }
        /// <summary>
        /// Reading Value on the nullable IsChecked throws InvalidOperationException when it is
        /// null.
        /// </summary>
        public bool IsCheck { get { return this.c.IsChecked.Value; } }
        public void SetCheck(bool value)
        {
            this.c.IsChecked = value;
        }

        public kitchenPrintControl(getExceptionalPrintersClass getExceptionalPrintersCls)
        {
            InitializeComponent();

            ExceptionPrintInfo = getExceptionalPrintersCls;
            this.lblBillTypeName.Content = getExceptionalPrintersCls.printtitle;//单据标题
            // TryFindResource returns null for a missing key, and ToString would then throw, so
            // "str_Table" and "str_Ordertime" must exist in the application resources.
            this.lblTableNoAndName.Content = Application.Current.TryFindResource("str_Table").ToString() + getExceptionalPrintersCls.tablename;//台位号 + 台位
            this.lblPrinterName.Content = getExceptionalPrintersCls.printname;//出单机
            this.lblOrderTime.Content = Application.Current.TryFindResource("str_Ordertime").ToString() + getExceptionalPrintersCls.time;//下单时间
        }

        /// <summary>
        /// Clears the element fields and swallows any exception raised while doing so.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.lblBillTypeName = null;
                this.txtbXq = null;
                this.txtbBy = null;
                this.lblTableNoAndName = null;
                this.lblPrintName = null;
                this.lblPrinterName = null;
                this.lblOrderTime = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
