/*
 * A window for picking a discount reason. It adds one radio button for each entry in
 * BasicsStaticInformationClass.DiscountRemarkList and records the text of the checked button. On
 * OK it raises OnSuccessed with that text, then closes. With no choice made, OK shows a toast and
 * the window stays open.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// PreDiscountReason.xaml 的交互逻辑
    /// </summary>
    public partial class PreDiscountReason : Window
    {
        public delegate void OnSuccessHandler(string reason);
        /// <summary>
        /// 选择折扣原因成功事件
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        public PreDiscountReason()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
          
            // The window is as wide as the primary screen.
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;

            LoadDiscountReason();
            // This runs only when at least one reason was loaded.
            if (WpReason.Children.Count > 0)
            {
                (WpReason.Children[0] as RadioButton).Focus();
            }

        }

        /// <summary>
        /// Stays empty until a button is checked; BtnOK_Click treats empty as no choice.
        /// </summary>
        private string disreason = "";

        private void LoadDiscountReason() {
            var dictionarys = BasicsStaticInformationClass.DiscountRemarkList;
            RadioButton rb;
            foreach (var item in dictionarys) {
                // Content is the entry's dnname, which becomes the reason text.
                rb = new RadioButton
                {
                    Content = item.dnname,
                    Style = (Style)FindResource("RadioButton5"),
                    Tag="reason"
                };
                rb.Checked += Rad_Checked;
                // A button that gains focus is checked, and the check then sets disreason through
                // Rad_Checked.
                rb.GotFocus += Rad_GotFocus;
                WpReason.Children.Add(rb);
            }
        }

        /// <summary>
        /// 原因按钮获得焦点时选中该按钮
        /// </summary>
        private void Rad_GotFocus(object sender, RoutedEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            rad.IsChecked = true;
        }
        /// <summary>
        /// 原因按钮选中时记录折扣原因
        /// </summary>
        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            disreason = rad.Content.ToString();
        }


 
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without raising OnSuccessed.
            this.Close();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(disreason))
            {
                // The toast is shown in GrdMsgshow, and the return keeps the window open.
                Toast.makeText(GrdMsgshow,
                    System.Windows.Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
                return;
            }
            OnSuccessed(disreason);
            this.Close();
        }
    }
}
