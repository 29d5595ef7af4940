/*
 * Payment method picker used during settlement. When the control loads, LoadPayment runs on a
 * background thread through the delegate's BeginInvoke. It fetches the payment list from Api,
 * merges pmid 1 and pmid 2 into one mobile-payment entry and drops pmtype 2 entries. It then
 * marshals to the UI thread to build the label grid in Bind, and fires onLoadedPayment afterwards.
 * Clicking a label raises SubmitClick when its text contains the Confirm resource string, and
 * CellClick otherwise, with the label as sender so listeners can read the payment from its Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// PayMethod.xaml 的交互逻辑
    /// </summary>
    public partial class PayMethod : UserControl
    {
        /// <summary>
        /// Raised for a payment label or for the OK button; the sender is the clicked element.
        /// </summary>
        public event CellClickHandler CellClick;

        public event SubmitClickHandler SubmitClick;

        public PayMethod.OnLoadedPayment onLoadedPayment;

        /// <summary>
        /// Filled by LoadPayment on a worker thread and set to null on unload, so readers can find
        /// it null.
        /// </summary>
        public List<PelvaVia.Catering.Models.payment> paylist;
        /// <summary>
        /// 默认付款方式
        /// </summary>
        public PelvaVia.Catering.Models.payment DefaultPayment;
        public PayMethod()
        {
            InitializeComponent();
        }

        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Label lb = sender as Label;
            if (lb != null)
            {
                // A label whose text contains the Confirm resource anywhere counts as the submit
                // button.
                if (lb.Content.ToString().IndexOf(Application.Current.TryFindResource("str_Confirm").ToString()) > -1)
                {
                    if (SubmitClick != null)
                        SubmitClick(this, new EventArgs());
                }
                else
                {
                    if (CellClick != null)
                    {
                        CellClick(lb, new EventArgs());
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BeginLoadPayment();
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                btnOK.Tag = "Enter";
            }
            else
            {
                btnOK.Tag = "";
            }
        }

        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Label lb = sender as Label;
            if (lb != null)
            {
                if (lb.Tag.ToString() == "okok")
                {
                }
            }
        }
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (CellClick != null)
            {
                // The OK button raises CellClick, not SubmitClick, with the button as sender.
                CellClick(sender, new EventArgs());
            }
        }

        #region 绑定

        void Bind()
        {
            int paylistCount = 0;
            // Fills a 2 by 4 grid row by row and takes payments in list order, so at most eight
            // are placed.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (paylist.Count() > paylistCount && paylist[paylistCount].pmtype != 2)
                    {
                        var label = new Label();
                        label.Content = paylist[paylistCount].pmname;
                        label.Tag = paylist[paylistCount];
                        label.Style = (Style)FindResource("payGridLabel");
                      
                            // Every cell gets a left and top border, but only column 3 gets a
                            // right border and only row 1 a bottom border, so neighbouring cells
                            // never draw a line twice; for example, row 0, column 3 gets 1,1,1,0.
                            if (i == 0)
                            {
                                if (j == 3)
                                {
                                    label.BorderThickness = new Thickness(1, 1, 1, 0);
                                }
                                else
                                {
                                    label.BorderThickness = new Thickness(1, 1, 0, 0);
                                }
                            }
                            else
                            {
                                if (j == 3)
                                {
                                    label.BorderThickness = new Thickness(1, 1, 1, 1);
                                }
                                else
                                {
                                    label.BorderThickness = new Thickness(1, 1, 0, 1);
                                }
                            }
                        label.MouseLeftButtonUp += new MouseButtonEventHandler(Label_MouseLeftButtonDown);

                        grid1.Children.Add(label);
                        Grid.SetColumn(label, j);
                        Grid.SetRow(label, i);
                        paylistCount += 1;
                    }
                }
            }
            // With more than eight payments, one grid child is removed and a "▪ ▪ ▪" label takes
            // row 1, column 3; its Tag is a payment with pmtype -1, and it is registered as
            // MOREPAY so it can be found by name.
            if (paylist.Count > 8)
            {
                grid1.Children.RemoveAt(16);
                Label lb = new Label();
                lb.Name = "MOREPAY";
                lb.Content = "▪ ▪ ▪";
                lb.FontSize = 16;
                lb.Style = (Style)FindResource("payGridLabel");


                lb.BorderThickness = new Thickness(1, 1, 1, 1);

                lb.MouseLeftButtonUp += new MouseButtonEventHandler(Label_MouseLeftButtonDown);
                lb.Tag = new PelvaVia.Catering.Models.payment { pmtype = -1 };
                grid1.Children.Add(lb);
                grid1.RegisterName("MOREPAY", lb);
                Grid.SetColumn(lb, 3);
                Grid.SetRow(lb, 1);
            }
            // DefaultPayment becomes the first listed payment; an empty list leaves it unchanged.
            if (paylist.Count > 0)
            {
                DefaultPayment = paylist[0];
            }
        }

        #endregion

        #region 异步加载付款方式

        public delegate void CellClickHandler(object sender, EventArgs e);
        public delegate void SubmitClickHandler(object sender, EventArgs e);
        public delegate void LoadPaymentHandler();
        public delegate void OnLoadedPayment();
        void BeginLoadPayment()
        {
            LoadPaymentHandler handler = LoadPayment;
            // The handler is passed as the async state so that EndLoadPayment can recover it and
            // call EndInvoke, which completes the call and rethrows any exception from
            // LoadPayment.
            handler.BeginInvoke(EndLoadPayment, handler);
        }

        void EndLoadPayment(IAsyncResult ar)
        {
            LoadPaymentHandler handler = (LoadPaymentHandler)ar.AsyncState;
            handler.EndInvoke(ar);
        }

        void LoadPayment()
        {
            // paylist is replaced by the new list before the fetch, and payments refers to the
            // same list, so later edits show through paylist.
            var payments = paylist = new List<PelvaVia.Catering.Models.payment>();
            string code, message;
            payments.AddRange(Api.GetPaymentList(out code, out message));

            var wx = payments.Where(o => o.pmid == 1).FirstOrDefault();
            var ali = payments.Where(o => o.pmid == 2).FirstOrDefault();
            // If both pmid 1 and pmid 2 exist, the pmid 2 entry is removed and the pmid 1 entry is
            // renamed; if only one exists, that one is renamed. Either way a single mobile-payment
            // entry with pmnamesp YDZF remains.
            if (wx != null && ali != null)
            {
                //微信和支付宝都开通
                payments.Remove(ali);
                wx.pmname = Application.Current.TryFindResource("str_Mobilepayment").ToString();//"移动支付";
                wx.pmnamesp = "YDZF";
            }
            else if (wx != null)
            {
                //仅开通微信
                wx.pmname = Application.Current.TryFindResource("str_Mobilepayment").ToString();//"移动支付";
                wx.pmnamesp = "YDZF";
            }
            else if (ali != null)
            {
                //仅开通支付宝
                ali.pmname = Application.Current.TryFindResource("str_Mobilepayment").ToString();//"移动支付";
                ali.pmnamesp = "YDZF";
            }

            payments.RemoveAll(p => p.pmtype == 2); //移除混合支付
            // Dispatcher.Invoke blocks until Bind has run on the UI thread; the null check covers
            // the control having been unloaded in the meantime.
            Dispatcher.Invoke(new Action(() =>
            {
                if (grid1 == null || paylist == null)
                    return;
                Bind();
            }));
            // Runs on the worker thread, after the grid is built.
            if (onLoadedPayment != null && paylist != null)
                onLoadedPayment();
        }
        #endregion

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing grid1 and paylist makes a LoadPayment that finishes later skip both
                // Bind and the onLoadedPayment callback.
                btnOK = null;
                grid1 = null;
                paylist = null;
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Event data holding a PayMethodTyppe that can only be set through the constructor.
    /// </summary>
    public class PayMethodClickEventArgs : EventArgs
    {
        PayMethodTyppe _payethodType;
        public PayMethodTyppe PayethodType
        {
            get { return _payethodType; }
        }
        public PayMethodClickEventArgs(object sender, PayMethodTyppe payMethodType)
        {
            _payethodType = payMethodType;
        }
    }
}
