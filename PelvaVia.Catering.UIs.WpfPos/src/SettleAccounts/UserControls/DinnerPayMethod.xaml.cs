/*
 * Builds a 2 by 4 grid of payment buttons for dine-in checkout and turns clicks into events for
 * the host. When the control loads, LoadPayment picks its source by Public.PaymentOrderOnOffBool.
 * With it on, grouped payment types are sorted by configuration and paged seven at a time by
 * BindPaymentType. With it off, a flat list of methods is laid out once by Bind. RadioButtonClick
 * raises PaymentClick when a button's Tag is a payment and PaymentTypeClick otherwise. The confirm
 * button also raises PaymentClick, and onLoadedPayment runs after the lists are filled.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Payment;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.WpfControls;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public partial class DinnerPayMethod : UserControl
    {

        /// <summary>
        /// Flat payment methods used when grouping is off; LoadPayment fills it and Bind lays it
        /// out.
        /// </summary>
        public List<payment> paylist = new List<payment>();
        /// <summary>
        /// Grouped payment types used when grouping is on; BindPaymentType pages through it.
        /// </summary>
        public List<PaymentModel> paymentList = new List<PaymentModel>();
        /// <summary>
        /// The 1-based current page of paymentList. maxPage is the page count BindPaymentType last
        /// computed, and PageButton_Click cycles pageIndex from 1 to maxPage.
        /// </summary>
        public int pageIndex = 1;
        public int maxPage = 1;

        public DinnerPayMethod()
        {
            InitializeComponent();
            if (Public.isFullKeyboard)
            {
                btnOK.Content = Application.Current.TryFindResource("str_Confirmcheckout").ToString() + "\r\nEnter";
            }
            else
            {
              
                btnOK.Content = Application.Current.TryFindResource("str_Confirmcheckout").ToString();
            }

            btnOK.Tag = 0;
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
        }


        /// <summary>
        /// UserControl_Loaded calls this after LoadPayment, so a subscriber finds paylist or
        /// paymentList already filled.
        /// </summary>
        public delegate void OnLoadedPayment();
        public OnLoadedPayment onLoadedPayment;


        public delegate void CellClickHandler(object sender, EventArgs e);
        /// <summary>
        /// 支付方式选择后触发的方法
        /// </summary>
        public event CellClickHandler PaymentClick;
        public event CellClickHandler PaymentTypeClick;

        /// <summary>
        /// Shared by the Click and TouchDown events of every method or type button. Handled is set
        /// so that handlers further along the route are not run.
        /// </summary>
        private void RadioButtonClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // A payment Tag means a concrete method, including the MOREPAY button, whose Tag is a
            // payment of pmtype -1. Any other Tag, such as a PaymentModel holding several methods,
            // raises PaymentTypeClick instead.
            if ((sender as RadioButton).Tag.GetType() == typeof(payment))
            {
                if (PaymentClick != null)
                {
                    PaymentClick(sender, new EventArgs());
                }
            }
            else
            {
                if (PaymentTypeClick != null)
                {
                    PaymentTypeClick(sender, new EventArgs());
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadPayment();
            if (onLoadedPayment != null)
            {
                onLoadedPayment();
            }
        }

        /// <summary>
        /// The confirm button is passed as sender. Its Tag is the int 0 set in the constructor,
        /// which lets subscribers tell it apart from a method button.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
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





        /// <summary>
        /// Lays paylist into the 2 by 4 grid, one payment per cell in row-major order. Leftover
        /// cells get blank buttons with no handlers. Exceptions are caught and dropped, so a
        /// failure can leave the grid partly built.
        /// </summary>
        private void Bind()
        {
            try
            {
                RadioButton rb;
                int index = 0;
                for (int r = 0; r < 2; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        if (paylist.Count() > index)
                        {
                            if (paylist[index].pmtype == 2)
                            {
                                continue;
                            }
                            rb = new RadioButton();
                            rb.Content = paylist[index].pmname;
                            rb.Tag = paylist[index];
                            rb.Style = (Style)FindResource("DinnerPayMethodStyle");
                            rb.Click += new RoutedEventHandler(RadioButtonClick);
                            rb.TouchDown += new EventHandler<TouchEventArgs>(RadioButtonClick);
                            index++;
                        }
                        else
                        {
                            rb = new RadioButton();
                            rb.Style = (Style)FindResource("DinnerPayMethodStyle");
                        }
                        // Every cell draws a top and left border. Only the last column adds a
                        // right border and only the second row adds a bottom border, so
                        // neighbouring cells share one line.
                        if (r == 0)
                        {
                            if (c == 3)
                            {
                                rb.BorderThickness = new Thickness(1, 1, 1, 0);
                            }
                            else
                            {
                                rb.BorderThickness = new Thickness(1, 1, 0, 0);
                            }
                        }
                        else
                        {
                            if (c == 3)
                            {
                                rb.BorderThickness = new Thickness(1, 1, 1, 1);
                            }
                            else
                            {
                                rb.BorderThickness = new Thickness(1, 1, 0, 1);
                            }

                        }
                        grid1.Children.Add(rb);
                        Grid.SetColumn(rb, c);
                        Grid.SetRow(rb, r);
                    }
                }
                // More than eight methods do not fit. The eighth child, at row 1 column 3, is
                // swapped for a MOREPAY button, so 11 methods show as the first seven plus
                // MOREPAY.
                if(paylist.Count>8)
                {
                    grid1.Children.RemoveAt(7);
                    RadioButton rby = new RadioButton();
                    rby.Name = "MOREPAY";
                    rby.Content = "▪ ▪ ▪";
                    rby.FontSize = 16;
                    rby.Style = (Style)FindResource("DinnerPayMethodStyle");
                    rby.BorderThickness = new Thickness(1, 1, 1, 1);
                    rby.Click += new RoutedEventHandler(RadioButtonClick);
                    rby.TouchDown += new EventHandler<TouchEventArgs>(RadioButtonClick);
                    // Because MOREPAY has a payment Tag with pmtype -1, it goes through
                    // PaymentClick, where subscribers can recognise it by that pmtype or by its
                    // registered name.
                    rby.Tag = new payment { pmtype = -1 };
                    grid1.Children.Add(rby);
                    grid1.RegisterName("MOREPAY", rby);
                    Grid.SetColumn(rby, 3);
                    Grid.SetRow(rby, 1);
                }

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 绑定支付类型
        /// </summary>
        public void BindPaymentType(int pageIndex)
        {
            try
            {
                // The page count is entries over seven, rounded up, because the eighth cell is
                // kept for the page button. For example, 15 types give 2 full pages plus 1, so
                // maxPage is 3 and page 3 shows only the 15th type.
                maxPage = paymentList.Count % 7 == 0 ? paymentList.Count / 7 : paymentList.Count / 7 + 1;
                //获取当前页展示的数据
                List<PaymentModel> pList = paymentList.Skip(7 * (pageIndex - 1)).Take(7).ToList();
                grid1.Children.Clear();
                int index = 0;
                for (int r = 0; r < 2; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        // Index 7 is reached only at the last cell, where a page button takes the
                        // eighth slot. The break ends that row, which is also the last one.
                        if (index == 7)
                        {
                            Button btnPage = new Button();
                            btnPage.Tag = "1";
                            btnPage.Style = (Style)FindResource("BtnDinnerPayment");
                            btnPage.BorderThickness = new Thickness(1, 1, 1, 1);
                            btnPage.Click += new RoutedEventHandler(PageButton_Click);
                            btnPage.TouchDown += new EventHandler<TouchEventArgs>(PageButton_Click);
                            grid1.Children.Add(btnPage);
                            Grid.SetColumn(btnPage, 3);
                            Grid.SetRow(btnPage, 1);
                            break;
                        }

                        if (index >= pList.Count)
                        {
                            RadioButton radioBtn = new RadioButton();
                            radioBtn.Style = (Style)FindResource("DinnerPayMethodStyle");
                            //是否展示左侧边框
                            if (r == 0)
                            {
                                if (c == 3)
                                {
                                    radioBtn.BorderThickness = new Thickness(1, 1, 1, 0);
                                }
                                else
                                {
                                    radioBtn.BorderThickness = new Thickness(1, 1, 0, 0);
                                }
                            }
                            else
                            {
                                if (c == 3)
                                {
                                    radioBtn.BorderThickness = new Thickness(1, 1, 1, 1);
                                }
                                else
                                {
                                    radioBtn.BorderThickness = new Thickness(1, 1, 0, 1);
                                }

                            }

                            grid1.Children.Add(radioBtn);
                            Grid.SetColumn(radioBtn, c);
                            Grid.SetRow(radioBtn, r);

                            // Blank cells advance index only after the first page. So page 1 with
                            // fewer than seven types gets no page button. A later, partly filled
                            // page still reaches index 7 and shows the button, letting the user
                            // cycle back to page 1.
                            if (pageIndex - 1 != 0)
                            {
                                index++;
                            }
                        }
                        else {
                            RadioButton rb;
                            rb = new RadioButton();
                            rb.Content = pList[index].PaymentTypeName;
                            // A type with a single method is tagged with that method itself, so
                            // RadioButtonClick can route it as a direct method choice rather than
                            // as a type.
                            if (pList[index].PaymentList.Count == 1)
                            {
                                rb.Tag = pList[index].PaymentList[0];
                            }
                            else
                            {
                                rb.Tag = pList[index];
                            }
                            rb.Style = (Style)FindResource("DinnerPayMethodStyle");

                            //是否展示左侧边框
                            if (r == 0)
                            {
                                if (c == 3)
                                {
                                    rb.BorderThickness = new Thickness(1, 1, 1, 0);
                                }
                                else
                                {
                                    rb.BorderThickness = new Thickness(1, 1, 0, 0);
                                }
                            }
                            else
                            {
                                if (c == 3)
                                {
                                    rb.BorderThickness = new Thickness(1, 1, 1, 1);
                                }
                                else
                                {
                                    rb.BorderThickness = new Thickness(1, 1, 0, 1);
                                }

                            }
                            rb.Click += new RoutedEventHandler(RadioButtonClick);
                            rb.TouchDown += new EventHandler<TouchEventArgs>(RadioButtonClick);
                            grid1.Children.Add(rb);
                            Grid.SetColumn(rb, c);
                            Grid.SetRow(rb, r);
                            index++;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves to the next page and wraps after maxPage; with maxPage 3 the pages go 1, 2, 3, 1.
        /// </summary>
        private void PageButton_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                pageIndex++;
                if (pageIndex > maxPage)
                {
                    pageIndex = 1;
                }
                BindPaymentType(pageIndex);
            }
            catch (Exception ex)
            {

            }
        }



        #region 加载Payment
        private void LoadPayment()
        {
            if(Public.PaymentOrderOnOffBool)
            {
                List<PaymentModel> paymentTypes = new PaymentService().GetPaymentList(true, true);
                if (paymentTypes != null)
                {
                    // Top-level type 2 is dropped. The methods under top-level type 3 are filtered
                    // through PaymentHelper.ChecklistPay before they are counted.
                    paymentTypes.RemoveAll(s => s.PaymentTypeId == 2 && s.PaymentParentTypeId == 0);
                    var pm = paymentTypes.Where(s => s.PaymentTypeId == 3 && s.PaymentParentTypeId == 0).FirstOrDefault();
                    if (pm != null)
                        pm.PaymentList = PaymentHelper.ChecklistPay(pm.PaymentList, true);

                    //剔除没有支付方式的类型，只有1个支付方式的类型使用该支付方式名称
                    List<PaymentModel> newList = new List<PaymentModel>();
                    // Types with no methods are collected here and removed after the loop, because
                    // removing from paymentTypes while iterating it would throw. A type with
                    // exactly one method takes that method's name, except top-level type 3, which
                    // keeps its own name.
                    foreach (var item in paymentTypes)
                    {
                        if (item.PaymentList.Count == 0)
                        {
                            newList.Add(item);
                        }else if(item.PaymentList.Count == 1) {
                            if (!(item.PaymentTypeId == 3 && item.PaymentParentTypeId == 0))
                                item.PaymentTypeName = item.PaymentList[0].pmname;
                        }
                    }

                    foreach (var item in newList)
                    {
                        paymentTypes.Remove(item);
                    }

                    //根据排序
                    int idx = 0;
                    // PaymentTypeOrder is a comma-separated list. Each entry is either "typeId"
                    // for a top-level type or "typeId-parentId". Matching types move to the front
                    // in list order, entries with no match use no slot, and unlisted types keep
                    // their relative order after them. With "3,5-1,9" and no type 9, type 3 comes
                    // first and type 5 under parent 1 second. The setting must exist and every
                    // number in it must parse as an integer.
                    foreach (string item in ConfigurationManager.AppSettings["PaymentTypeOrder"].ToString().Split(','))
                    {
                        PaymentModel model = null;
                        string[] tempbuff = item.Split('-');
                        if (tempbuff.Length == 1)
                            model = paymentTypes.Where(s => s.PaymentTypeId == int.Parse(item) && s.PaymentParentTypeId == 0).FirstOrDefault();
                        else if (tempbuff.Length == 2)
                            model = paymentTypes.Where(s => s.PaymentTypeId == int.Parse(tempbuff[0]) && s.PaymentParentTypeId == int.Parse(tempbuff[1])).FirstOrDefault();

                        if (model != null)
                        {
                            paymentTypes.Remove(model);
                            paymentTypes.Insert(idx++, model);
                        }
                    }
                    paymentList.AddRange(paymentTypes);
                    this.BindPaymentType(pageIndex);
                }
            }
            else{
                string message, status;
                paylist.AddRange(Api.GetPaymentList(out message, out status, false));

                //剔除限制渠道之外的支付方式
                paylist = paylist.Where(s => s.usechannel == null || s.usechannel.Contains(",1,")).ToList();
                PaymentHelper.ChecklistPay(paylist, true);

                // Methods of pmtype 2 are removed here, so they never reach Bind.
                paylist.RemoveAll(p => p.pmtype == 2);
                Bind();
            }
        }
        #endregion
    }
}
