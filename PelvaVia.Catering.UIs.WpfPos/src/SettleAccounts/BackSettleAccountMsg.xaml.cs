/*
 * Shows the notice that follows a reversed checkout whose follow-up steps did not all succeed, in
 * up to three text lines: a failed electronic invoice reversal, a failed manual refund, and a
 * failed refund to a credit-account or instant-charge balance. The constructor only stores the
 * names list and the invoice flag. Window_Loaded then sorts the names into the refund or balance
 * case and fills one message model per line. It hides some unused lines, numbers the shown ones
 * and sets each model as a text element's DataContext.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class BackSettleAccountMsg:Window
    {
        #region 字段
        /// <summary>
        /// Names passed in by the caller; each is compared with the localized credit-account and
        /// instant-charge names to choose between the balance notice and the manual refund notice.
        /// </summary>
        List<string> Msgs;
        /// <summary>
        /// When true the invoice notice is left out and txtMsg1 is collapsed; when false the
        /// invoice notice is filled and counts as the first numbered line.
        /// </summary>
        bool InvoiceAtRed;
        #endregion

        #region 构造
        public BackSettleAccountMsg(List<string> msgs,bool invoiceAtRed)
        {
            InitializeComponent();

            // In full keyboard mode the button is the default, so Enter closes the notice.
            if(Public.isFullKeyboard)
            {
                btn_know.IsDefault = true;
            }
            else
            {
                btn_know.IsDefault = false;
            }

            btn_know.Click += Btn_Know_Click;
            // TouchEventArgs derives from RoutedEventArgs, so one handler serves both click and
            // touch.
            btn_know.TouchDown += Btn_Know_Click;
            Msgs = msgs;
            InvoiceAtRed = invoiceAtRed;
            this.Background.Opacity = 0.6;
        }
        #endregion

        #region 事件
        private void Btn_Know_Click(object sender,RoutedEventArgs e)
        {
            #region 为了避免触发两次
            if(e!=null)
            {
                e.Handled = true;
            }
            #endregion
            Close();
        }

        /// <summary>
        /// Drops the window's references to its named elements once it is unloaded; any exception
        /// is ignored.
        /// </summary>
        private void Window_Unloaded(object sender,RoutedEventArgs e)
        {
            try
            {
                lbl_title = null;
                sp1 = null;
                img1 = null;

                btn_know = null;
            }
            catch(Exception)
            {
            }
        }

        private void Window_Loaded(object sender,RoutedEventArgs e)
        {
            MsgRunNodeModel invoiceNodeModel = new MsgRunNodeModel();
            MsgRunNodeModel refundMsgModel = new MsgRunNodeModel();
            MsgRunNodeModel balanceNodeMsgModel = new MsgRunNodeModel();

            // Counts the notices filled so far; once it passes 1, the filled lines get "1.", "2."
            // or "3." prefixes.
            int i = 0;

            if(!InvoiceAtRed)
            {
                invoiceNodeModel.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                invoiceNodeModel.Str2 = Application.Current.TryFindResource("str_Electronicreverseinvoicefailed").ToString();
                invoiceNodeModel.Str3 = Application.Current.TryFindResource("str_pleasegototheinvoiceBackEndmanuallyreverseelectronicinvoice").ToString();
                i++;
            }
            else
            {
                txtMsg1.Visibility = Visibility.Collapsed;
            }

            // A single name is handled directly; zero or several names go to the grouping loop
            // below, where an empty list fills neither group and adds nothing to the count.
            if(Msgs.Count==1)
            {
                refundMsgModel.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                refundMsgModel.Str2 = Application.Current.TryFindResource("str_Refundfailed").ToString();

                // A credit-account or instant-charge name gets the balance notice with a cash
                // refund hint, and the refund line txtMsg2 is collapsed.
                if(Msgs[0]==Application.Current.TryFindResource("str_Creditaccountconsumption").ToString()||Msgs[0]==Application.Current.TryFindResource("str_Instantchargeconsumption").ToString())
                {
                    balanceNodeMsgModel.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                    balanceNodeMsgModel.Str2 = string.Format(Application.Current.TryFindResource("str_0refundfailed").ToString(),Msgs[0]);
                    balanceNodeMsgModel.Str3 = Application.Current.TryFindResource("str_cashrefundisrecommended").ToString();

                    txtMsg2.Visibility = Visibility.Collapsed;
                    i++;

                    // With the invoice notice also counted i is 2, so the invoice line gets "1."
                    // and the refund model "2.".
                    if(i>1)
                    {
                        invoiceNodeModel.Str1 = invoiceNodeModel.Str1.Insert(0,"1.");
                        refundMsgModel.Str1 = refundMsgModel.Str1.Insert(0,"2.");
                    }
                }
                else
                {
                    // Any other name is put into the manual refund hint; for a name X the resource
                    // text is shown with X in place of {0}.
                    refundMsgModel.Str3 = string.Format(Application.Current.TryFindResource("str_pleasegoto0tomanuallyrefundtoguest").ToString(),Msgs[0]);
                    i++;

                    if(i>1)
                    {
                        invoiceNodeModel.Str1 = invoiceNodeModel.Str1.Insert(0,"1.");
                        refundMsgModel.Str1 = refundMsgModel.Str1.Insert(0,"2.");
                    }
                    else
                    {
                        // With only the refund notice counted, no numbering is added and the
                        // balance line txtMsg3 is hidden.
                        txtMsg3.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                string refundMsgStr = "";
                string balanceMsgStr = "";

                // Splits the names into a refund group and a balance group, each joined with "/";
                // the separator is left off only after the list's last entry.
                for(int j = 0;j<Msgs.Count;j++)
                {
                    if(Msgs[j]==Application.Current.TryFindResource("str_Creditaccountconsumption").ToString()||Msgs[j]==Application.Current.TryFindResource("str_Instantchargeconsumption").ToString())
                    {
                        if(j==Msgs.Count - 1)
                        {
                            balanceMsgStr += Msgs[j];
                        }
                        else
                        {
                            balanceMsgStr += $"{Msgs[j]}/";
                        }
                    }
                    else
                    {
                        if(j==Msgs.Count - 1)
                        {
                            refundMsgStr += Msgs[j];
                        }
                        else
                        {
                            refundMsgStr += $"{Msgs[j]}/";
                        }
                    }
                }

                if(!string.IsNullOrEmpty(refundMsgStr))
                {
                    refundMsgModel.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                    refundMsgModel.Str2 = Application.Current.TryFindResource("str_Refundfailed").ToString();
                    refundMsgModel.Str3 = string.Format(Application.Current.TryFindResource("str_pleasegoto0tomanuallyrefundtoguest").ToString(),refundMsgStr);

                    i++;

                    if(i>1)
                    {
                        invoiceNodeModel.Str1 = invoiceNodeModel.Str1.Insert(0,"1.");
                        refundMsgModel.Str1 = refundMsgModel.Str1.Insert(0,"2.");
                    }
                }

                if(!string.IsNullOrEmpty(balanceMsgStr))
                {
                    balanceNodeMsgModel.Str1 = Application.Current.TryFindResource("str_Checkoutreversedissuccessfulbut").ToString();
                    balanceNodeMsgModel.Str2 = string.Format(Application.Current.TryFindResource("str_0refundfailed").ToString(),balanceMsgStr);
                    balanceNodeMsgModel.Str3 = Application.Current.TryFindResource("str_cashrefundisrecommended").ToString();
                    i++;

                    // Here i is the number of filled notices, from 1 to 3; for example, invoice
                    // shown plus refund and balance groups both filled gives 3 and the prefixes 1,
                    // 2 and 3.
                    if(i>1)
                    {
                        // The Contains checks stop a second "1." or "2." from being prefixed when
                        // the refund step above already numbered these lines. The invoice Str1 is
                        // null when the invoice notice is absent, and the refund line is then "1.".
                        if(InvoiceAtRed)
                        {
                            refundMsgModel.Str1 = refundMsgModel.Str1.Insert(0,"1.");
                        }
                        else if(invoiceNodeModel.Str1!=null&&!invoiceNodeModel.Str1.Contains("1."))
                        {
                            invoiceNodeModel.Str1 = invoiceNodeModel.Str1.Insert(0,"1.");
                        }

                        // All three notices are filled: the balance line is third and img1 is
                        // collapsed.
                        if(i>2)
                        {
                            if(!refundMsgModel.Str1.Contains("2."))
                            {
                                refundMsgModel.Str1 = refundMsgModel.Str1.Insert(0,"2.");
                            }

                            balanceNodeMsgModel.Str1 = balanceNodeMsgModel.Str1.Insert(0,"3.");
                            img1.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            balanceNodeMsgModel.Str1 = balanceNodeMsgModel.Str1.Insert(0,"2.");
                        }
                    }
                }
            }

            #region 绑定数据
            // Each model goes to its text element as DataContext; a line not collapsed above shows
            // whatever its model holds.
            txtMsg1.DataContext = invoiceNodeModel;
            txtMsg2.DataContext = refundMsgModel;
            txtMsg3.DataContext = balanceNodeMsgModel;
            #endregion
        }
        #endregion
    }
}
