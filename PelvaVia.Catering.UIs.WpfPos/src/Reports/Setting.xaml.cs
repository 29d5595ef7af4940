/*
 * A window as wide as the primary screen for editing one percentage per payment method. On
 * construction it fetches the list from the service and, when the code is "0", builds one row per
 * method: a name, an editable box registered under "txt" plus the method id, and a percent sign.
 * Focusing a box makes it the target of an on-screen calculator whose keys insert or delete at the
 * caret. OK parses every box, sends the list back, shows a result toast and closes.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.ABAccount;
using PelvaVia.Catering.WpfControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// Setting.xaml 的交互逻辑
    /// </summary>
    public partial class Setting : Window
    {
        /// <summary>
        /// The same service instance serves both the load and the save.
        /// </summary>
        ABAccountService aBAccountService = new ABAccountService();
        /// <summary>
        /// Stays null until a load returns code "0"; btn_ok_Click walks it to know which boxes to
        /// read.
        /// </summary>
        private List<getPaymentPercentReturns> paymentList;//支付方式显示
        /// <summary>
        /// Holds the last focused percent box; while it is null the calculator ignores keys.
        /// </summary>
        private TextBox txt_input;

        public Setting()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.getPaymentPercent();
        }

        private void getPaymentPercent()
        {
            // Defaults to "" so a null response counts as failure.
            string code = "";
            GetPaymentPercentReturnsModel model = aBAccountService.GetPaymenttypePercent(true);
            if (model != null)
            {
                string msg = model.msg;
                code = model.code;
            }
            // Any code other than "0" leaves the panel unbuilt and paymentList null.
            if (code == "0")
            {
                this.paymentList = model.list;
                Loadpayment(paymentList);
            }
        }

        private void Loadpayment(List<getPaymentPercentReturns> paymentList)
        {
            // Rows are rebuilt from scratch on each load.
            this.wPayment.Children.Clear();
            foreach (getPaymentPercentReturns apm in paymentList)
            {
                Grid grid = new Grid();
                grid.Width = 275;
                grid.Height = 40;
                TextBlock nameLabel = new TextBlock();
                nameLabel.Text = apm.pmtypename;
                nameLabel.FontSize = 18;
                nameLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
                nameLabel.VerticalAlignment = VerticalAlignment.Center;
                nameLabel.Margin = new Thickness(20,0,0,0);
                TextBox percentBox = new TextBox();
                percentBox.Name = "txt" + apm.pmtypeid;
                percentBox.Text = apm.pmtypepercent.ToString();
                percentBox.FontSize = 18;
                percentBox.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
                percentBox.VerticalAlignment = VerticalAlignment.Center;
                percentBox.HorizontalAlignment = HorizontalAlignment.Right;
                percentBox.Width = 70;
                percentBox.TextAlignment = TextAlignment.Center;
                percentBox.Margin = new Thickness(0, 0, 50, 0);
                percentBox.GotFocus += Txt_GotFocus;
                TextBlock percentSign = new TextBlock();
                percentSign.Text = "%";
                percentSign.FontSize = 18;
                percentSign.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
                percentSign.VerticalAlignment = VerticalAlignment.Center;
                percentSign.HorizontalAlignment = HorizontalAlignment.Right;
                percentSign.Margin = new Thickness(0,0,20,0);
                grid.Children.Add(nameLabel);
                grid.Children.Add(percentBox);
                grid.Children.Add(percentSign);
                // Registering the name lets btn_ok_Click find each box through wPayment.FindName
                // using the same "txt" plus id key.
                this.wPayment.RegisterName(percentBox.Name, percentBox);
                this.wPayment.Children.Add(grid);
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Close();
        }

        /// <summary>
        /// Saves one entry per loaded method, in load order. A single empty or non-numeric box aborts
        /// the whole save and leaves the window open. Otherwise the window closes whether the save succeeded
        /// or failed.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            addPaymentPercentRequest request = new addPaymentPercentRequest();
            List<addPaymentPercent> payList = new List<addPaymentPercent>();
            // Without a loaded list, nothing is sent and the window just closes.
            if (paymentList == null)
            {
                Close();
                return;
            }
            foreach (getPaymentPercentReturns apm in paymentList)
            {
                addPaymentPercent payr = new addPaymentPercent();
                payr.pmtypeid = apm.pmtypeid;
                TextBox txt = this.wPayment.FindName("txt" + apm.pmtypeid) as TextBox;
                double percent;
                // TryParse rejects both empty and non-numeric text; for example "12.5" gives 12.5,
                // while "abc" shows the toast and aborts.
                if(txt.Text == "" || !double.TryParse(txt.Text, out percent))
                {
                    Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Theratiocannotbeempty").ToString()).show();
                    return;
                }
                payr.pmtypepercent = percent;
                payList.Add(payr);
            }
            request.list = payList;
            string code = "";
            // The request holds one entry per method, in load order; a null response leaves code
            // "" and shows the failure toast.
            ApiModel model = aBAccountService.GetAddPaymenttypePercent(request, true);
            if (model != null)
            {
                string msg = model.msg;
                code = model.code;
            }
            if (code == "0")
            {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Setupsuccessfully").ToString()).show();
            }
            else {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Setupfailed").ToString()).show();
            }
            Close();
        }

        private void Txt_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txt_input = sender as TextBox;
        }

        //静态计算机
        private void calreport_NumClick(object sender, CalculatorArgs e)
        {
            if (this.txt_input != null)
            {
                var keyNum = e.Num;
                // Key presses with empty text are ignored.
                if (string.IsNullOrEmpty(keyNum)) return;
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num://数字
                    case CalculatorKeyType.Point://小数点
                        {
                            // The key text replaces any selection at the caret. Example: text
                            // "12", caret at 1, no selection, key "5" gives "1" + "5" + "2" =
                            // "152".
                            int index = this.txt_input.SelectionStart;
                            this.txt_input.Text = this.txt_input.Text.Substring(0, index) + keyNum + this.txt_input.Text.Substring(index + this.txt_input.SelectedText.Length);
                            // The caret advances by 2 for the "00" key and by 1 for every other
                            // key, so the other keys are treated as one character each; in the
                            // example the caret moves to 2.
                            if (keyNum == "00")
                            {
                                index = index + 2;
                            }
                            else
                            {
                                index = index + 1;
                            }
                            this.txt_input.Focus();
                            this.txt_input.Select(index, 0);
                        }
                        break;
                    case CalculatorKeyType.Delete://退格
                        {
                            int index = this.txt_input.SelectionStart;
                            // With a selection, the selection is removed and the caret stays at
                            // its start; otherwise the character before the caret is removed.
                            // Example: "152" with the caret at 2 gives "12" with the caret at 1.
                            int index1 = this.txt_input.SelectedText.Length > 0 ? index : index - 1;
                            // At caret 0 with no selection there is nothing before the caret, so
                            // nothing changes.
                            if (index != 0 || this.txt_input.SelectedText.Length > 0)
                            {
                                this.txt_input.Text = this.txt_input.Text.Substring(0, index1) + this.txt_input.Text.Substring(index + this.txt_input.SelectedText.Length);
                                this.txt_input.Focus();
                                this.txt_input.Select(index1, 0);
                            }
                        }
                        break;
                    // DeleteAll and OK leave the box unchanged.
                    case CalculatorKeyType.DeleteAll:
                    case CalculatorKeyType.OK:
                        return;
                }
            }
        }
    }

}
