/*
 * Shows follow-up warnings after a checkout reversal has succeeded but a later step has failed,
 * using up to three bound text blocks. The constructor stores the names of the payments whose
 * refund failed and a flag for whether the electronic reverse invoice went through. Window_Loaded
 * fills three MsgRunNodeModel objects from localized resource strings and hides blocks that have
 * nothing to show. It counts the shown blocks in i and prefixes them with "1.", "2." and "3." once
 * more than one is shown. The single button only closes the window.
 */
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BackCheckout
{
    /// <summary>
    /// BackSettleAccountMsg.xaml 的交互逻辑
    /// </summary>
    public partial class BackSettleAccountMsg : Window
    {
        /// <summary>
        /// Names of payments whose refund failed; each name is compared with the credit-account and
        /// instant-charge resource strings and placed into the refund text.
        /// </summary>
        List<string> Msgs;

        /// <summary>
        /// False adds the block about the failed electronic reverse invoice, and true hides that
        /// block.
        /// </summary>
        bool InvoiceAtRed;

        public BackSettleAccountMsg(List<string> msgs, bool invoiceAtRed)
        {
            InitializeComponent();
            // With a full keyboard, IsDefault lets Enter press the button.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                btn_know.IsDefault = true;
            }
            else
            {
                btn_know.IsDefault = false;
            }
            this.btn_know.Click += Btn_Know_Click;
            this.btn_know.TouchDown += Btn_Know_Click;
            Msgs = msgs;
            InvoiceAtRed = invoiceAtRed;
            this.Background.Opacity = 0.6;
        }

        private void Btn_Know_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            this.Close();
        }

        /// <summary>
        /// Clears the named element fields when the window unloads, and any exception is ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.lbl_title = null;
                this.sp1 = null;
                this.img1 = null;
                this.btn_know = null;
            }
            catch (Exception) { }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MsgRunNodeModel nodeModelOne = new MsgRunNodeModel();
            MsgRunNodeModel nodeModelTwo = new MsgRunNodeModel();
            MsgRunNodeModel nodeModelThree = new MsgRunNodeModel();

            // i counts the blocks that will be shown, and numbering starts only once it passes 1.
            int i = 0;
            if (InvoiceAtRed == false)
            {
                nodeModelOne.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                nodeModelOne.Str2 = Application.Current.TryFindResource("str_Electronicreverseinvoicefailed").ToString();
                nodeModelOne.Str3 = Application.Current.TryFindResource("str_pleasegototheinvoiceBackEndmanuallyreverseelectronicinvoice").ToString();
                i++;
            }
            else
            {
                txtMsg1.Visibility = Visibility.Collapsed;
            }
            // A single name goes to block three if it is credit-account or instant-charge
            // consumption, which also hides block two; any other name goes to block two with a
            // manual refund hint.
            if (Msgs.Count == 1)
            {
                nodeModelTwo.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                nodeModelTwo.Str2 = Application.Current.TryFindResource("str_Refundfailed").ToString();
                if (Msgs[0] == Application.Current.TryFindResource("str_Creditaccountconsumption").ToString() || Msgs[0] == Application.Current.TryFindResource("str_Instantchargeconsumption").ToString())
                {
                    nodeModelThree.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                    nodeModelThree.Str2 = string.Format(Application.Current.TryFindResource("str_0refundfailed").ToString(), Msgs[0]);
                    nodeModelThree.Str3 = Application.Current.TryFindResource("str_cashrefundisrecommended").ToString();
                    txtMsg2.Visibility = Visibility.Collapsed;
                    i++;
                    if(i > 1)
                    {
                        nodeModelOne.Str1 = nodeModelOne.Str1.Insert(0, "1.");
                        nodeModelTwo.Str1 = nodeModelTwo.Str1.Insert(0, "2.");
                    }

                }
                else
                {
                    nodeModelTwo.Str3 = string.Format(Application.Current.TryFindResource("str_pleasegoto0tomanuallyrefundtoguest").ToString(), Msgs[0]);
                    i++;
                    if (i > 1)
                    {
                        nodeModelOne.Str1 = nodeModelOne.Str1.Insert(0, "1.");
                        nodeModelTwo.Str1 = nodeModelTwo.Str1.Insert(0, "2.");
                    }
                    else
                    {
                        // The invoice block is hidden here, so block two stands alone and the
                        // empty third block is hidden.
                        txtMsg3.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                // Several names are split into two groups joined with "/": o2 holds credit-account
                // and instant-charge consumption and o1 holds the rest. The separator is left off
                // only after the last item of the whole list, so [Cash, Card] gives o1 =
                // "Cash/Card".
                string o1 = "";
                string o2 = "";
                for (int i1 = 0; i1 < Msgs.Count; i1++)
                {
                    if (Msgs[i1] == Application.Current.TryFindResource("str_Creditaccountconsumption").ToString() || Msgs[i1] == Application.Current.TryFindResource("str_Instantchargeconsumption").ToString())
                    {
                        if (i1 == Msgs.Count - 1)
                        {
                            o2 += Msgs[i1];
                        }
                        else
                        {
                            o2 += string.Format("{0}/", Msgs[i1]);
                        }
                    }
                    else
                    {
                        if (i1 == Msgs.Count - 1)
                        {
                            o1 += Msgs[i1];
                        }
                        else
                        {
                            o1 += string.Format("{0}/", Msgs[i1]);
                        }
                    }
                }
                // Other payment names go to block two with a manual refund hint.
                if (!string.IsNullOrEmpty(o1))
                {
                    nodeModelTwo.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                    nodeModelTwo.Str2 = Application.Current.TryFindResource("str_Refundfailed").ToString();
                    nodeModelTwo.Str3 = string.Format(Application.Current.TryFindResource("str_pleasegoto0tomanuallyrefundtoguest").ToString(), o1);
                    i++;
                    if (i > 1)
                    {
                        nodeModelOne.Str1 = nodeModelOne.Str1.Insert(0, "1.");
                        nodeModelTwo.Str1 = nodeModelTwo.Str1.Insert(0, "2.");
                    }
                }
                // Credit-account and instant-charge names go to block three with a suggestion to
                // refund in cash.
                if (!string.IsNullOrEmpty(o2))
                {
                    nodeModelThree.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                    nodeModelThree.Str2 = string.Format(Application.Current.TryFindResource("str_0refundfailed").ToString(), o2);
                    nodeModelThree.Str3 = Application.Current.TryFindResource("str_cashrefundisrecommended").ToString();
                    i++;
                    if (i > 1)
                    {
                        // Number the shown blocks: with the invoice block hidden, block two comes
                        // first; otherwise block one gets "1." unless it already contains it.
                        if (InvoiceAtRed)
                        {
                            nodeModelTwo.Str1 = nodeModelTwo.Str1.Insert(0, "1.");
                        }
                        else if(!nodeModelOne.Str1.Contains("1."))
                        {
                            nodeModelOne.Str1 = nodeModelOne.Str1.Insert(0, "1.");
                        }
                        // With InvoiceAtRed false and both groups filled, i is 3, so the blocks
                        // read 1., 2. and 3. and img1 is hidden; with only two blocks shown, the
                        // third is numbered 2.
                        if (i > 2)
                        {
                            if (!nodeModelTwo.Str1.Contains("2."))
                            {
                                nodeModelTwo.Str1 = nodeModelTwo.Str1.Insert(0, "2.");
                            }
                            nodeModelThree.Str1 = nodeModelThree.Str1.Insert(0, "3.");
                            img1.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            nodeModelThree.Str1 = nodeModelThree.Str1.Insert(0, "2.");
                        }
                    }
                }
                
            }

            // Binding happens after all numbering, so each block receives its final strings.
            txtMsg1.DataContext = nodeModelOne;
            txtMsg2.DataContext = nodeModelTwo;
            txtMsg3.DataContext = nodeModelThree;

        }
    }
}
