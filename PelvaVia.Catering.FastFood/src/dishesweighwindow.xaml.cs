/*
 * A modal dialog that takes the weight of one weighed dish, typed on a numeric keypad or read from
 * an electronic scale, and shows the converted quantity with its price as the text changes. The
 * constructor decides once whether the special-offer price applies, and TxtCZcount_TextChanged
 * uses that decision to pick which prices to display. When the scale is enabled and the dish is
 * weighed, Loaded subscribes to the scale's weight event and Unloaded removes the handler again.
 * Confirming raises OnSuccessed with the amount converted to the dish's unit, and cancelling
 * raises it with 0, so a subscriber must be attached before either button is used.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using Pelvavia.Catering.Infrastructure.Packages.ElectronicScale;
using System.Collections.Generic;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// DishesWeighWindow.xaml 的交互逻辑
    /// </summary>
    public partial class dishesWeighWindow : Window
    {
        /// <summary>
        /// The dish being weighed, replaced by the constructor argument. Its weighdnname is the
        /// target unit (斤 when empty), and dishesdns[0] supplies the prices and the offer limit.
        /// </summary>
        DishesClass DishesClas = new DishesClass();

        /// <summary>
        /// Receives the quantity in the dish's unit; 0 means the dialog was cancelled.
        /// </summary>
        public delegate void OnSuccessHandler(double PriceNo);
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// Counts scale readings that carried a value. It is forced to 100 when the scale reports
        /// an unchanged weight and wraps back to 1 above 200. BtnOk_Click requires it to be at
        /// least 1 when the scale is in use.
        /// </summary>
        int weightDoubleFrequency;
        /// <summary>
        /// Unit price used for display when dishesChangpriceFlag is non-zero.
        /// </summary>
        double KeGaiJiaPriceTmp = 0.0d;
        /// <summary>
        /// True only when dishesChangpriceFlag is 0, the first dn is a special offer, and at least
        /// one whole unit remains under its limit.
        /// </summary>
        Boolean specialOfferBool;
        public dishesWeighWindow(DishesClass DishesCls, double KeGaiJiaPrice, List<MenuClass> gdOrderList)
        {
            InitializeComponent();
            this.DishesClas = DishesCls;
            this.KeGaiJiaPriceTmp = KeGaiJiaPrice;
            this.titleName.Content = string.Format(Application.Current.TryFindResource("str_InputWeight").ToString(), DishesClas.dishesName);
            TxtCZcount.Text = "";

            MsgRunNodeModel gdm = new MsgRunNodeModel();
            // Initial label text before any input: "0", the dish's unit (default 斤), " 0.00" and
            // the currency resource.
            gdm.Str1 = "0" + new OperateService().GetUnit(string.IsNullOrEmpty(DishesClas.weighdnname) ? "斤" : DishesClas.weighdnname) + " 0.00" + Application.Current.FindResource("str_Yuan").ToString() + "";
            gdm.Str2 = "";
            this.lblKgAmountYuan.DataContext = gdm;

            btnCancel.Click += new RoutedEventHandler(this.BtnCancel_Click);
            this.btnCancel.TouchDown += new EventHandler<TouchEventArgs>(this.BtnCancel_Click);

            btnOk.Click += new RoutedEventHandler(this.BtnOk_Click);
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(this.BtnOk_Click);

            double TemCzcount = 0;

            // Reads dishesdns[0] whenever dishesChangpriceFlag is 0, so the dish must have at
            // least one dn entry.
            if (DishesClas.dishesChangpriceFlag == 0 && DishesCls.dishesdns[0].specialOffer == 1)
            {
                //当前点餐中的数量和
                foreach (MenuClass menu in gdOrderList.Where(o => o.dishesNo == DishesCls.dishesNo && o.dnId == DishesCls.dishesdns[0].dnid && o.freeflag == 0 && o.byDishesId == 0 && o.specialOffer == 1 && o.mealmarkflag == 0))
                {
                    // Sums the counts of order lines with the same dish and dn, specialOffer 1,
                    // and freeflag, byDishesId and mealmarkflag all 0. Each step is rounded to 2
                    // decimals, so 0.5 + 0.25 gives exactly 0.75.
                    TemCzcount = Math.Round(TemCzcount + menu.count, 2, MidpointRounding.AwayFromZero);
                }

                // For example, with limitnum 3: after 2 already ordered, 1 remains and the offer
                // applies; after 2.5, only 0.5 remains and it does not.
                if (Math.Round(DishesCls.dishesdns[0].limitnum - TemCzcount, 2, MidpointRounding.AwayFromZero) >= 1)
                {
                    specialOfferBool = true;
                }
                else
                {
                    specialOfferBool = false;
                }
            }
            else
            {
                specialOfferBool = false;
            }

            TxtCZcount.Focus();

            if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0)
            {
                // Shows the first scale's unit, or 千克 when that scale has no unit name.
                lblkilogram.Content = new OperateService().GetUnit(string.IsNullOrEmpty(Public.gElectronicScaleCls[0].weighdnname) ? "千克" : Public.gElectronicScaleCls[0].weighdnname);
            }
        }

        /// <summary>
        /// Handles scale readings. data[0] is a status, data[1] is a message or the weight text,
        /// and data[2] is a boolean string. The work is posted to the dispatcher because the text
        /// box may only be changed on the UI thread.
        /// </summary>
        private void ServiceWindow_DoGetWeightWorkEvent(string[] data)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Status "0" is a failed reading: show its message if there is one and reset the
                // weight to "0".
                if (data[0] == "0")
                {
                    if (!string.IsNullOrEmpty(data[1]))
                    {
                        ToastControlsClass.makeText(mainWrap, data[1]).show();
                    }
                    TxtCZcount.Text = "0";
                    return;
                }
                if (!string.IsNullOrEmpty(data[1]))
                {
                    // Setting Text triggers TxtCZcount_TextChanged, which validates the value and
                    // recomputes the price label.
                    this.TxtCZcount.Text = data[1];
                    weightDoubleFrequency++;

                    //重量无变化 次数置为100
                    if (bool.Parse(data[2]))
                    {
                        weightDoubleFrequency = 100;
                    }
                    // Keeps the counter bounded and at least 1 once a reading has arrived, so
                    // confirming stays possible; for example 201 becomes 1.
                    if (weightDoubleFrequency > 200)
                        weightDoubleFrequency = 1;
                }
            }));
        }

        /// <summary>
        /// The close image follows the same path as Cancel, so the caller also receives 0.
        /// </summary>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            BtnCancel_Click(null, null);
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // With the scale active, confirming is silently ignored until the first reading has
            // arrived.
            if (Public.IsOpenElectronicScale && this.DishesClas.dishesWeighing == 1)
            {
                if (this.weightDoubleFrequency < 1)
                    return;
            }
            // Empty or zero input is rejected with a toast. double.Parse throws if the text is not
            // a number.
            if (this.TxtCZcount.Text.Trim().Length == 0 || double.Parse(this.TxtCZcount.Text) == 0)
            {
                this.TxtCZcount.Focus();
                ToastControlsClass.makeText(this.mainWrap, Application.Current.TryFindResource("str_Pleaseentertheweight").ToString()).show();
                return;
            }
            // The converted amount may not exceed this limit: 500000 for 斤 or no unit, 1000 for
            // 千克, and 1000000 for any other unit.
            int defaultNum = 1000000;
            if (string.IsNullOrEmpty(this.DishesClas.weighdnname))
            {
                defaultNum = defaultNum / 2;
            }
            else if (this.DishesClas.weighdnname == "斤")
            {
                defaultNum = defaultNum / 2;
            }
            else if (this.DishesClas.weighdnname == "千克")
            {
                defaultNum = defaultNum / 1000;
            }
            // The typed figure is read in the scale's unit: the first scale's unit name, or 千克
            // when there is no scale or the name is empty.
            string scaleUnit = Public.gElectronicScaleCls == null || Public.gElectronicScaleCls.Count == 0 ? "千克" : Public.gElectronicScaleCls[0].weighdnname;

            // Converts the text of txt_input, the box last focused or edited, from the scale unit
            // to the dish unit. The result is then checked against defaultNum in the dish unit.
            string amount_str = new OperateService().WeightConvert(string.IsNullOrEmpty(scaleUnit) ? "千克" : scaleUnit, string.IsNullOrEmpty(this.DishesClas.weighdnname) ? "斤" : this.DishesClas.weighdnname, txt_input.Text);
            if (double.Parse(amount_str) > defaultNum)
            {
                // The message shows the limit followed by the dish unit, for example "500000斤".
                ToastControlsClass.makeText(this.mainWrap, string.Format(Application.Current.TryFindResource("str_Theweightcannotexceed1000").ToString(), (defaultNum) + (string.IsNullOrEmpty(this.DishesClas.weighdnname) ? "斤" : this.DishesClas.weighdnname))).show();
                return;
            }
            else
            {
                // The event is raised before DialogResult is set. Setting DialogResult closes the
                // window and requires it to have been opened with ShowDialog.
                OnSuccessed(double.Parse(amount_str));
                this.DialogResult = true;
                this.Close();
            }

        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Cancel reports 0 to the subscriber before closing with DialogResult false.
            this.OnSuccessed(0);
            this.DialogResult = false;
            this.Close();
        }

        #region 数字键盘
        /// <summary>
        /// The text box the keypad edits. It is set on focus, text change and lost focus, and until
        /// then keypad clicks are ignored.
        /// </summary>
        TextBox txt_input = null;
        private void TxtMemberCardNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txt_input = sender as TextBox;
            // Runs at Background priority so the select-all happens after the pending focus and
            // input handling.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                Keyboard.Focus(this.txt_input);
                this.txt_input.Select(0, this.txt_input.Text.Length);
            }));
        }

        private void CalcltForXmd_NumClick(object sender, CalculatorArgs e)
        {
            if (this.txt_input == null)
            {
                return;
            }
            string num = e.Num;
            if (string.IsNullOrEmpty(num))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    int startIndex = this.txt_input.SelectionStart;
                    // Replaces the selection, or inserts at the caret, then moves the caret one
                    // place right. For example, "12" with the caret at 1 and key "5" becomes "152"
                    // with the caret at 2.
                    this.txt_input.Text = this.txt_input.Text.Substring(0, startIndex) + num + this.txt_input.Text.Substring(startIndex + this.txt_input.SelectedText.Length);
                    startIndex++;
                    this.txt_input.Focus();
                    this.txt_input.Select(startIndex, 0);
                    break;
                case CalculatorKeyType.Delete:
                    int pos = this.txt_input.SelectionStart;
                    // With a selection, the selection is removed; otherwise the character before
                    // the caret is removed. For example, "152" with the caret at 2 becomes "12"
                    // with the caret at 1. At position 0 with no selection nothing changes.
                    int removeStartIndex = this.txt_input.SelectedText.Length > 0 ? pos : pos - 1;
                    if (pos != 0 || this.txt_input.SelectedText.Length > 0)
                    {
                        this.txt_input.Text = this.txt_input.Text.Substring(0, removeStartIndex) + this.txt_input.Text.Substring(pos + this.txt_input.SelectedText.Length);
                        this.txt_input.Focus();
                        this.txt_input.Select(removeStartIndex, 0);
                    }
                    break;
            }
        }

        #endregion
        private void TxtCZcount_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.txt_input = sender as TextBox;
            // Keeps the caret at the end, so keypad inserts after this handler append.
            this.txt_input.SelectionStart = this.txt_input.Text.Length;

            if (!string.IsNullOrEmpty(this.txt_input.Text.ToString().Trim()))
            {
                // A non-numeric entry shows a toast and drops the last character. Setting Text
                // re-enters this handler, which repeats until the text is valid or empty; for
                // example "12a" becomes "12".
                if (!Patterns.IsNumberNoSign(this.txt_input.Text.ToString().Trim()))
                {
                    ToastControlsClass.makeText(this.mainWrap, Application.Current.TryFindResource("str_Pleaseenterthecorrectweight").ToString()).show();
                    this.txt_input.Text = this.txt_input.Text.ToString().Trim().Remove(Math.Max(txt_input.Text.Trim().Length - 1, 0));
                    return;
                }
                // A second format check from ValidateUtil. On failure the last character is
                // dropped without a message.
                if (!ValidateUtil.IsMoney3(this.txt_input.Text.ToString().Trim()) && this.txt_input.Text.Length >= 1)
                {
                    this.txt_input.Text = this.txt_input.Text.ToString().Trim().Remove(Math.Max(txt_input.Text.Trim().Length - 1, 0));
                    this.txt_input.Select(this.txt_input.Text.Length, 0);
                    return;
                }

                string scaleUnit = Public.gElectronicScaleCls == null || Public.gElectronicScaleCls.Count == 0 ? "千克" : Public.gElectronicScaleCls[0].weighdnname;

                string amount_str = new OperateService().WeightConvert(string.IsNullOrEmpty(scaleUnit) ? "千克" : scaleUnit, string.IsNullOrEmpty(this.DishesClas.weighdnname) ? "斤" : this.DishesClas.weighdnname, this.txt_input.Text);

                MsgRunNodeModel gdm = new MsgRunNodeModel();
                if (!specialOfferBool)
                {
                    // Shows the amount to 3 decimals with the dish unit, then amount × price to 2
                    // decimals. The price is pricea when dishesChangpriceFlag is 0, otherwise
                    // KeGaiJiaPriceTmp. For example, 1.5 × 12 shows "1.500斤18.00" followed by the
                    // currency resource.
                    gdm.Str1 = double.Parse(amount_str).ToString("F3") + new OperateService().GetUnit(string.IsNullOrEmpty(DishesClas.weighdnname) ? "斤" : DishesClas.weighdnname) + ((DishesClas.dishesChangpriceFlag == 0 ? DishesClas.dishesdns[0].pricea : KeGaiJiaPriceTmp) * double.Parse(amount_str)).ToString("F2") + Application.Current.FindResource("str_Yuan").ToString();
                    gdm.Str2 = "";
                }
                else
                {
                    // With the offer applied, Str1 uses the offer price and Str2 the pricea total.
                    // For example, 1.5 with price 10 and pricea 12 gives 15.00 and 18.00.
                    gdm.Str1 = double.Parse(amount_str).ToString("F3") + new OperateService().GetUnit(string.IsNullOrEmpty(DishesClas.weighdnname) ? "斤" : DishesClas.weighdnname) + (DishesClas.dishesdns[0].price * double.Parse(amount_str)).ToString("F2") + Application.Current.FindResource("str_Yuan").ToString();
                    gdm.Str2 = (DishesClas.dishesdns[0].pricea * double.Parse(amount_str)).ToString("F2") + Application.Current.TryFindResource("str_Yuan").ToString();
                }

                this.lblKgAmountYuan.DataContext = gdm;
            }
            else
            {
                MsgRunNodeModel gdm = new MsgRunNodeModel();
                // Empty text resets the label to the zero display used by the constructor.
                gdm.Str1 = "0" + new OperateService().GetUnit(string.IsNullOrEmpty(DishesClas.weighdnname) ? "斤" : DishesClas.weighdnname) + " 0.00" + Application.Current.FindResource("str_Yuan").ToString() + "";
                gdm.Str2 = "";
                this.lblKgAmountYuan.DataContext = gdm;
            }
        }

        private void TxtCZcount_LostFocus(object sender, RoutedEventArgs e)
        {
            this.txt_input = sender as TextBox;
        }
        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dishesWeighWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes under the same condition Unloaded checks, so adding and removing the
            // handler pair up while IsOpenElectronicScale and dishesWeighing stay unchanged.
            if (Public.IsOpenElectronicScale && this.DishesClas.dishesWeighing == 1)
            {
                PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent += this.ServiceWindow_DoGetWeightWorkEvent;
            }

        }
        /// <summary>
        /// 页面关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dishesWeighWin_Unloaded(object sender, RoutedEventArgs e)
        {
            // Any exception while unsubscribing is swallowed so closing the window continues.
            try
            {
                if (Public.IsOpenElectronicScale && this.DishesClas.dishesWeighing == 1)
                {
                    PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent -= this.ServiceWindow_DoGetWeightWorkEvent;
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Tapping the box focuses it, so the keypad targets it.
        /// </summary>
        private void TxtCZcount_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
