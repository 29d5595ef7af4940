/*
 * Pages a list of payment methods into a 3 by 5 grid of radio buttons, thirteen per page, with
 * previous and next buttons in the last two cells of the bottom row. The list constructor binds
 * page 1 right away. BindPaymentList clears and rebuilds the grid for any page and records
 * pageIndex and maxPage, which the page buttons then step and clamp. Clicking a payment forwards
 * its radio button, whose Tag is the payment, through PaymentClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// PaymentControl.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentControl : UserControl
    {
        /// <summary>
        /// Stays null with the parameterless constructor; BindPaymentList then throws on Count and
        /// only logs the error.
        /// </summary>
        private List<payment> paymentList;
        /// <summary>
        /// Current page, counted from 1; BindPaymentList sets it, and the page buttons step it and
        /// rebind.
        /// </summary>
        public int pageIndex = 1;
        public int maxPage = 1;

        public delegate void CellClickHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised with the clicked RadioButton as sender; empty placeholder slots never raise it.
        /// </summary>
        public event CellClickHandler PaymentClick;

        public PaymentControl()
        {
            InitializeComponent();
        }
        public PaymentControl(List<payment> payments)
            : this()
        {
            paymentList = payments;
            BindPaymentList(1);
        }

        //绑定支付方式信息
        public void BindPaymentList(int pageIndex)
        {
            try
            {

                this.pageIndex = pageIndex;
                // Ceiling of Count / 13: 30 payments give 30 % 13 = 4, so maxPage = 2 + 1 = 3.
                maxPage = paymentList.Count % 13 == 0 ? paymentList.Count / 13 : paymentList.Count / 13 + 1;

                int count = 0;

                // Page 3 of 30 payments skips 26 and takes the remaining 4, leaving slots 4 to 12
                // as empty placeholders.
                List<payment> pagePayments = paymentList.Skip(13 * (pageIndex - 1)).Take(13).ToList();

                //清空空间
                grid1.Children.Clear();
                // Cells are filled row by row, and count tracks cell position rather than payments
                // alone. Positions 0 to 12 hold a payment or a placeholder, 13 lands on row 2
                // column 3 and becomes the previous button, and 14 lands on row 2 column 4 and
                // becomes the next button.
                for (int ii = 0; ii < 3; ii++)
                {
                    for (int jj = 0; jj < 5; jj++)
                    {

                        if (count == 13)
                        {
                            Button btn1 = new Button();
                            btn1.Tag = "0";
                            btn1.Style = (Style)FindResource("BtnPaymentControl_1");
                            btn1.BorderThickness = new Thickness(1, 1, 0, 1);
                            btn1.Click += new RoutedEventHandler(pageButtonUpClick);
                            btn1.TouchDown += new EventHandler<TouchEventArgs>(pageButtonUpClick);

                            grid1.Children.Add(btn1);
                            Grid.SetColumn(btn1, 3);
                            Grid.SetRow(btn1, 2);

                            count++;
                        }
                        else if (count == 14)
                        {
                            Button btn2 = new Button();
                            btn2.Tag = "1";
                            btn2.Style = (Style)FindResource("BtnPaymentControl_2");
                            btn2.BorderThickness = new Thickness(1, 1, 1, 1);
                            btn2.Click += new RoutedEventHandler(pageButtonClick);
                            btn2.TouchDown += new EventHandler<TouchEventArgs>(pageButtonClick);

                            grid1.Children.Add(btn2);
                            Grid.SetColumn(btn2, 4);
                            Grid.SetRow(btn2, 2);
                            // Position 14 is the last cell of the last row, so leaving the inner
                            // loop also ends the outer one.
                            break;
                        }
                        else if (count >= pagePayments.Count)
                        {
                            RadioButton rb = new RadioButton();
                            rb.Content = "";
                            rb.Style = (Style)FindResource("DinnerPaymentStyle");
                            // Each cell draws its left and top edges, the bottom row adds a bottom
                            // edge and the last column adds a right edge, so neighbouring cells
                            // don't double their lines.
                            if (ii == 2)
                            {
                                rb.BorderThickness = new Thickness(1, 1, 0, 1);
                            }
                            else if (jj == 4)
                            {
                                rb.BorderThickness = new Thickness(1, 1, 1, 0);
                            }
                            else
                            {
                                rb.BorderThickness = new Thickness(1, 1, 0, 0);
                            }

                            grid1.Children.Add(rb);
                            Grid.SetColumn(rb, jj);
                            Grid.SetRow(rb, ii);

                            count++;
                        }
                        else
                        {
                            RadioButton rb = new RadioButton();
                            rb.Tag = pagePayments[count];
                            rb.Content = pagePayments[count].pmname;
                            rb.Style = (Style)FindResource("DinnerPaymentStyle");

                            if (ii == 2)
                            {
                                rb.BorderThickness = new Thickness(1, 1, 0, 1);
                            }
                            else if (jj == 4)
                            {
                                rb.BorderThickness = new Thickness(1, 1, 1, 0);
                            }
                            else
                            {
                                rb.BorderThickness = new Thickness(1, 1, 0, 0);
                            }

                            rb.Click += new RoutedEventHandler(RadioButtonClick);
                            rb.TouchDown += new EventHandler<TouchEventArgs>(RadioButtonClick);

                            grid1.Children.Add(rb);
                            Grid.SetColumn(rb, jj);
                            Grid.SetRow(rb, ii);

                            count++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("PaymentControl", "BindPaymentList出错：" + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void pageButtonUpClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Stepping below page 1 restores it and skips the rebuild, leaving the grid as it is.
            --pageIndex;
            if (pageIndex < 1)
            {
                pageIndex = 1;
                return;
            }

            BindPaymentList(pageIndex);
        }

        private void pageButtonClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            ++pageIndex;
            // Stepping past maxPage restores the last page and skips the rebuild, leaving the grid
            // as it is.
            if (pageIndex > maxPage)
            {
                pageIndex = maxPage;
                return;
            }
            BindPaymentList(pageIndex);

        }

        void RadioButtonClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (PaymentClick != null)
            {
                PaymentClick(sender, new EventArgs());
            }
        }


    }
}
