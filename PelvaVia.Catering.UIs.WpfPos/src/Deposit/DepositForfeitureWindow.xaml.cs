#pragma warning disable 1591

namespace PelvaVia.Catering.UIs.WpfPos.Deposit {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public class DepositForfeitureWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 30 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
        internal System.Windows.Controls.Grid GrdCard;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
        internal System.Windows.Controls.Label LblTitle;
        
        #line default
        #line hidden
        
        
        #line 42 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
        internal System.Windows.Controls.Label lb;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
        internal System.Windows.Controls.TextBox txt_Input;
        
        #line default
        #line hidden
        
        
        #line 84 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
        internal System.Windows.Controls.Button BtnCancel;
        
        #line default
        #line hidden
        
        
        #line 92 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
        internal System.Windows.Controls.Button BtnOK;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        /// <summary>
        /// 金额
        /// </summary>
        public double Money { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public DepositForfeitureWindow() {
            this.InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            this.ShowInTaskbar = false;
            this.txt_Input.Focus();
            this.lb.Content = System.Windows.Application.Current.FindResource("m_202111171340").ToString() + ": ";
            
        }

        /// <summary>
        /// 金额输入框数字点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cal_tableOpr_NumClick(object sender, WpfControls.CalculatorArgs e)
        {
            if (this.txt_Input == null) { return; }
            string num = e.Num;
            if (string.IsNullOrEmpty(num)) { return; }
            int startnum = 0;
            switch (e.KeyType)
            {
                case WpfControls.CalculatorKeyType.Num:
                    if (this.txt_Input.Text.Trim().Length >= 8) { return; }
                    startnum = this.txt_Input.SelectionStart;
                    this.txt_Input.Text = this.txt_Input.Text.Substring(0, startnum) + num + this.txt_Input.Text.Substring(startnum + this.txt_Input.SelectedText.Length);
                    startnum = startnum + 1;
                    this.txt_Input.Focus();
                    this.txt_Input.Select(startnum, 0);
                    break;
                case WpfControls.CalculatorKeyType.Delete:
                    startnum = this.txt_Input.SelectionStart;
                    int selectnum = this.txt_Input.SelectedText.Length > 0 ? startnum : startnum - 1;
                    if (startnum == 0 && this.txt_Input.SelectedText.Length <= 0) { return; }
                    this.txt_Input.Text = this.txt_Input.Text.Substring(0, selectnum) + this.txt_Input.Text.Substring(startnum + this.txt_Input.SelectedText.Length);
                    this.txt_Input.Focus();
                    this.txt_Input.Select(selectnum, 0);
                    break;
                case WpfControls.CalculatorKeyType.DeleteAll:
                case WpfControls.CalculatorKeyType.OK:
                    break;
                case WpfControls.CalculatorKeyType.Point:
                    if (this.txt_Input.Text.Trim().Length == 0) { return; }
                    if (this.txt_Input.Text.Trim().IndexOf(".") > -1) { return; }
                    this.txt_Input.Text += num;
                    this.txt_Input.Focus();
                    this.txt_Input.Select(this.txt_Input.Text.Length, 0);
                    break;
                default:
                    break;
            }
        }


        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch
            {
            }
        }

        private void BtnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try {
                if (string.IsNullOrEmpty(this.txt_Input.Text.Trim()) || this.txt_Input.Text.Trim().IndexOf("-") > -1 || !Commons.Patterns.IsFloat(this.txt_Input.Text.Trim())) {
                    PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder simpleReminder = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(System.Windows.Application.Current.FindResource("str_Enterintegersgreaterthan0").ToString(), 2);
                    simpleReminder.ShowDialog();
                    this.txt_Input.Focus();
                    this.txt_Input.Select(this.txt_Input.Text.Trim().Length, 0);
                    return;
                }
                this.Money = double.Parse(this.txt_Input.Text.Trim());
                this.DialogResult = true;
                this.Close();
            } catch {
                
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PelvaVia.Catering.UIs.WpfPos;component/deposit/depositforfeiturewindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.GrdCard = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.LblTitle = ((System.Windows.Controls.Label)(target));
            return;
            case 3:
            this.lb = ((System.Windows.Controls.Label)(target));
            return;
            case 4:
            this.txt_Input = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            ((PelvaVia.Catering.WpfControls.CalcltForCharge)(target)).NumClick += new PelvaVia.Catering.WpfControls.CalcltForCharge.NumClickHandler(this.cal_tableOpr_NumClick);
            return;
            case 6:
            this.BtnCancel = ((System.Windows.Controls.Button)(target));
            
            #line 87 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
            this.BtnCancel.Click += new System.Windows.RoutedEventHandler(this.BtnCancel_Click);
            
            #line default
            #line hidden
            
            #line 87 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
            this.BtnCancel.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.BtnCancel_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            this.BtnOK = ((System.Windows.Controls.Button)(target));
            
            #line 95 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
            this.BtnOK.Click += new System.Windows.RoutedEventHandler(this.BtnOK_Click);
            
            #line default
            #line hidden
            
            #line 95 "..\..\..\..\Deposit\DepositForfeitureWindow.xaml"
            this.BtnOK.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.BtnOK_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
