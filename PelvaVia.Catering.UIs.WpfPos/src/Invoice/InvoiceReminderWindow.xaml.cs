#pragma warning disable 1591

namespace PelvaVia.Catering.UIs.WpfPos.Invoice {
    
    
    public class InvoiceReminderWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 30 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.Label t;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.Grid gdClse;
        
        #line default
        #line hidden
        
        
        #line 35 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.Image clse;
        
        #line default
        #line hidden
        
        
        #line 42 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.ColumnDefinition btnCancelCol;
        
        #line default
        #line hidden
        
        
        #line 43 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.ColumnDefinition btnOkCol;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.Border btnCancelBorder;
        
        #line default
        #line hidden
        
        
        #line 55 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.Button btnCancel;
        
        #line default
        #line hidden
        
        
        #line 68 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.Border btnOkBorder;
        
        #line default
        #line hidden
        
        
        #line 70 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
        internal System.Windows.Controls.Button btnOk;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public int returnState { get; set; }
        /// <summary>
        /// 构造方法
        /// </summary>
        public InvoiceReminderWindow()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            this.ShowInTaskbar = false;
        }

        private void BtnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.returnState = 0;
            this.Close();
        }

        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.returnState = 1;
            this.Close();
        }

        private void gdClse_MouseDown(object sender, System.Windows.RoutedEventArgs e) {
            if (e != null) e.Handled = true;
            this.returnState = 2;
            this.Close();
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
            System.Uri resourceLocater = new System.Uri("/PelvaVia.Catering.UIs.WpfPos;component/invoice/invoicereminderwindow.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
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
            this.t = ((System.Windows.Controls.Label)(target));
            return;
            case 2:
            this.gdClse = ((System.Windows.Controls.Grid)(target));
            
            #line 40 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
            this.gdClse.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.gdClse_MouseDown);
            
            #line default
            #line hidden
            
            #line 40 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
            this.gdClse.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.gdClse_MouseDown);
            
            #line default
            #line hidden
            return;
            case 3:
            this.clse = ((System.Windows.Controls.Image)(target));
            return;
            case 4:
            this.btnCancelCol = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 5:
            this.btnOkCol = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 6:
            this.btnCancelBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 7:
            this.btnCancel = ((System.Windows.Controls.Button)(target));
            
            #line 62 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
            this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.BtnCancel_Click);
            
            #line default
            #line hidden
            
            #line 62 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
            this.btnCancel.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.BtnCancel_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.btnOkBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 9:
            this.btnOk = ((System.Windows.Controls.Button)(target));
            
            #line 74 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
            this.btnOk.Click += new System.Windows.RoutedEventHandler(this.BtnOk_Click);
            
            #line default
            #line hidden
            
            #line 74 "..\..\..\..\Invoice\InvoiceReminderWindow.xaml"
            this.btnOk.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.BtnOk_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
