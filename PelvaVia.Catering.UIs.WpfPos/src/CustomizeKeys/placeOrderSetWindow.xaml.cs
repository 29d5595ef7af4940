#pragma warning disable 1591

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys {
    
    
    public class placeOrderSetWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 24 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.placeOrderSetWindow placeOrderSetName;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.Grid gdplaceOrder;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.Label lbl1;
        
        #line default
        #line hidden
        
        
        #line 39 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.TextBlock lbl2;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.RadioButton rbDishesAl;
        
        #line default
        #line hidden
        
        
        #line 55 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.RadioButton rbMain;
        
        #line default
        #line hidden
        
        
        #line 66 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.RadioButton rbLogin;
        
        #line default
        #line hidden
        
        
        #line 78 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.Border bordertitleb;
        
        #line default
        #line hidden
        
        
        #line 90 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.Button btn_cancel;
        
        #line default
        #line hidden
        
        
        #line 101 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
        internal System.Windows.Controls.Button btn_ok;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        private int usermode;
        
        /// <summary>
        /// 构造方法
        /// </summary>
        public placeOrderSetWindow() {
            this.InitializeComponent();

            try {
                rbDishesAl.Checked += rbDishesAl_Checked;
                rbDishesAl.TouchDown += rbDishesAl_Checked;
                rbMain.Checked += rbDishesAl_Checked;
                rbMain.TouchDown += rbDishesAl_Checked;
                rbLogin.Checked += rbDishesAl_Checked;
                rbLogin.TouchDown += rbDishesAl_Checked;

                switch (Commons.Public.usermode)
                {
                    case 1:
                         rbDishesAl.IsChecked = true;
                        break;
                    case 2:
                        rbMain.IsChecked = true;
                        break;
                    case 3:
                        rbLogin.IsChecked = true;
                        break;
                    default:
                        break;
                }
            } catch (System.Exception) {
            }
        }

        private void rbDishesAl_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try {
                if (sender == this.rbDishesAl) {
                    usermode = 1;
                    rbDishesAl.IsChecked = true;
                    rbMain.IsChecked = false;
                    rbLogin.IsChecked = false;
                } else if(sender==this.rbMain){
                    usermode = 2;
                    rbDishesAl.IsChecked = false;
                    rbMain.IsChecked = true;
                    rbLogin.IsChecked = false;
                }else if (sender == this.rbLogin)
                {
                    usermode = 3;
                    rbDishesAl.IsChecked = false;
                    rbMain.IsChecked = false;
                    rbLogin.IsChecked = true;

                }
            } catch (System.Exception ex) {
                this.WriteLog("rbDishesAl_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdClse_MouseDown(System.Object sender, System.Windows.RoutedEventArgs e) {
            if (e != null) e.Handled = true;
            try {
                this.DialogResult = false;
                this.Close();
            } catch (System.Exception) {
            }
            Commons.WindowCommon.FlushMemory();
        }

        private void WriteLog(string content){
            SettleAccounts.Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Returntopageaftersettingtheorder").ToString(),content);
        }

        /// <summary>
        /// 页面关闭触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                lbl1 = null;
                lbl2 = null;
                rbDishesAl = null;
                rbMain = null;
                rbLogin = null;
            }
            catch (System.Exception)
            {

                
            }
        }

        private void Btn_cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try {
                this.DialogResult = false;
                this.Close();
            } catch (System.Exception ex) {
                this.WriteLog("Btn_cancel_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void Btn_ok_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try {
                Models.Common.ApiModel api = UIs.WpfPos.dishes.dishesApiClass.SendLanguage(PelvaVia.Catering.Commons.Public.LoginNo, this.usermode, int.Parse(PelvaVia.Catering.Commons.Public.LanguageId));
                string code = "";
                string msg = "";
                if (api != null) {
                    msg = api.msg;
                    code = api.code;
                }
                if (code == "0") {
                    try
                    {
                        if (this.usermode == 1)
                        {
                            Commons.Public.usermode = 1;
                        }
                        else if (this.usermode == 2)
                        {
                            Commons.Public.usermode = 2;
                        }
                        else if (this.usermode == 3)
                        {
                            Commons.Public.usermode = 3;
                        }

                        this.DialogResult = true;
                        this.Close();
                    }
                    catch (System.Exception)
                    {

                        
                    }
                    
                } else {
                    UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.gdplaceOrder, msg).show();
                }
            } catch (System.Exception ex) {
                this.WriteLog("Btn_ok_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PelvaVia.Catering.UIs.WpfPos;component/customizekeys/placeordersetwindow.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\..\CustomizeKeys\placeOrderSetWindow.xaml"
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
            this.placeOrderSetName = ((PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.placeOrderSetWindow)(target));
            this.placeOrderSetName.Unloaded += new System.Windows.RoutedEventHandler(this.Window_Unloaded);
            return;
            case 2:
            this.gdplaceOrder = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.lbl1 = ((System.Windows.Controls.Label)(target));
            return;
            case 4:
            this.lbl2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.rbDishesAl = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 6:
            this.rbMain = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 7:
            this.rbLogin = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 8:
            this.bordertitleb = ((System.Windows.Controls.Border)(target));
            return;
            case 9:
            this.btn_cancel = ((System.Windows.Controls.Button)(target));
            this.btn_cancel.Click += new System.Windows.RoutedEventHandler(this.Btn_cancel_Click);
            this.btn_cancel.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Btn_cancel_Click);
            return;
            case 10:
            this.btn_ok = ((System.Windows.Controls.Button)(target));
            this.btn_ok.Click += new System.Windows.RoutedEventHandler(this.Btn_ok_Click);
            this.btn_ok.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Btn_ok_Click);
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
