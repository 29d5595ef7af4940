/*
 * Shows one recharge rule as a price label and a short gift summary built from a
 * ChargeRuleContent. The constructor renders the text once. Clicking raises Click with the rule
 * data as sender. Unloaded clears the data and the label references, and Loaded puts the data
 * back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// chargeRuleItem.xaml 的交互逻辑
    /// </summary>
    public partial class ChargeRuleItem : UserControl
    {
        /// <summary>
        /// Replaced by the constructor argument straight away, so the empty instance is only seen
        /// if construction fails before that assignment.
        /// </summary>
        private ChargeRuleContent contentData = new ChargeRuleContent();

        public ChargeRuleItem(ChargeRuleContent data)
        {
            InitializeComponent();

            contentData = data;
            // Unloaded sets contentData to null, so this handler puts the same rule back each time
            // the control is shown again.
            Loaded += (s, e) => contentData = data;
        
            LoadContent(data);
        }

        /// <summary>
        /// Amounts arrive in fen and are divided by 100 for display. Any exception, including a
        /// missing resource or a null data, is swallowed, so the labels keep whatever they already
        /// showed.
        /// </summary>
        private void LoadContent(ChargeRuleContent data)
        {
            try
            {
                //价格
                LblPrice.Content = (data.price_fen / 100D).ToString("f2") +
                    Application.Current.TryFindResource("str_Yuan").ToString();
                //赠送内容
                string giftContent = "";
                // A fixed money gift wins over the percentage. For example, price_fen 10000 with
                // gift_percent 0.1 gives 100 × 0.1 = 10, shown as "10.00".
                if (data.money_fen != 0)
                {
                    giftContent += string.Format(Application.Current.TryFindResource("str_Gift0yuan").ToString(),
                        (data.money_fen / 100D).ToString("f2"));
                }
                else if (data.gift_percent != 0)
                {
                    double giftValue = data.price_fen / 100D * data.gift_percent;
                    giftContent += string.Format(Application.Current.TryFindResource("str_Gift0yuan").ToString(),
                        giftValue.ToString("f2"));
                }
                // Fixed credit wins over credit_percent. Convert.ToInt32 rounds half to even, so
                // price_fen 5000 with credit_percent 0.5 gives 25 points. A result of 0 adds no
                // text.
                if (data.credit != 0)
                {
                    giftContent += string.Format(Application.Current.TryFindResource("str_Gift0points").ToString(),
                         data.credit);
                }
                else if (data.credit_percent != 0)
                {
                    int creditValue = Convert.ToInt32(data.price_fen / 100D * data.credit_percent);
                    if (creditValue > 0)
                    {
                        giftContent += string.Format(Application.Current.TryFindResource("str_Gift0points").ToString(),
                            creditValue);
                    }
                }
                //赠送菜品
                if (data.gift != null && data.gift.Count > 0)
                {
                    // Each gift item adds one formatted entry with its number, value and name, in
                    // list order.
                    foreach (ChargeRuleGift item in data.gift)
                    {
                        giftContent += string.Format(Application.Current.TryFindResource("str_Gift0piece1yuan2").ToString(),
                            item.number, item.value, item.name);
                    }
                }
                // Text longer than 18 characters keeps its first 17 and gets "…" (25 characters
                // become 18). Only shorter text has trailing '、' and then '；' trimmed.
                if (giftContent.Length > 18)
                {
                    giftContent = giftContent.Remove(17) + "…";
                }
                else
                {
                    giftContent = giftContent.TrimEnd('、');
                    giftContent = giftContent.TrimEnd('；');

                }
                TxbGift.Text = giftContent;

            }
            catch (Exception)
            {
            }
        }
      
        /// <summary>
        /// Handlers get the rule data as sender, not this control.
        /// </summary>
        public delegate void ClickHandler(object sender, RoutedEventArgs e);
        public event ClickHandler Click;
        private void UserControl_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it bubbling to parent elements.
                e.Handled = true;
            }
            if (Click != null)
            {
                // The sender passed to handlers is the rule data, not the control; after Unloaded
                // it is null until the control is loaded again.
                Click(contentData, e);
            }
        }
        /// <summary>
        /// Exceptions here are ignored.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops references on unload; the rule data is restored when the control is
                // loaded again, the labels are not.
                contentData = null;
                TxbGift = null;
                LblPrice = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
