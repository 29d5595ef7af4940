/*
 * Loads the report view from its XAML resource, hands each named element to a field, and then
 * routes presses on rows of three grids to their handlers. RowAction_Down starts at the element
 * that was hit and walks up toward the grid, calling the handler for the first ancestor whose name
 * matches. Connect only sets the load flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain's view: OmpReportMainView.xaml, whose named elements go to the fields declared in OmpReportMain.ElementsAndEvents.cs.
    /// </summary>
    public partial class OmpReportMain
    {
        /// <summary>
        /// This flag is set before the view loads, so a second call to InitializeComponent returns
        /// without loading the view again.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Loads the view once and hands each named element to its field.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Grid root = (Grid)Application.LoadComponent(new Uri("/PelvaVia.Catering.UIs.WpfPos;component/reports/ompreportmainview.xaml", UriKind.Relative));
            this.Content = root;
            this.GrdMain = root;
            this.gd_desc = (Grid)root.FindName("gd_desc");
            this.windowTitleControl1 = (WindowTitleControl)root.FindName("windowTitleControl1");
            this.gd_zdcx = (Grid)root.FindName("gd_zdcx");
            this.gd_yyrb = (Grid)root.FindName("gd_yyrb");
            this.gd_cpxs = (Grid)root.FindName("gd_cpxs");
            this.gd_cpsdxs = (Grid)root.FindName("gd_cpsdxs");
            this.gd_tctj = (Grid)root.FindName("gd_tctj");
            this.gd_zctj = (Grid)root.FindName("gd_zctj");
            this.bd_hyczjl = (Border)root.FindName("bd_hyczjl");
            this.gd_hyczjl = (Grid)root.FindName("gd_hyczjl");
            this.bd_djbgjl = (Border)root.FindName("bd_djbgjl");
            this.gd_djbgjl = (Grid)root.FindName("gd_djbgjl");
            this.bd_plq = (Border)root.FindName("bd_plq");
            this.gd_plq = (Grid)root.FindName("gd_plq");
            this.txt_focus = (TextBox)root.FindName("txt_focus");
            this.gd_right = (Grid)root.FindName("gd_right");
            this.sv_zdcx = (ScrollViewer)root.FindName("sv_zdcx");
            this.sp_zdcx = (StackPanel)root.FindName("sp_zdcx");
            this.sp_time_zdcx = (StackPanel)root.FindName("sp_time_zdcx");
            this.rb_notBill_zdcx = (RadioButton)root.FindName("rb_notBill_zdcx");
            this.rb_alreadyBill_zdcx = (RadioButton)root.FindName("rb_alreadyBill_zdcx");
            this.rb_history_zdcx = (RadioButton)root.FindName("rb_history_zdcx");
            this.sp_zdcxtime = (StackPanel)root.FindName("sp_zdcxtime");
            this.lbl_zdcxTimeStart = (Label)root.FindName("lbl_zdcxTimeStart");
            this.lbl_zdcxTimeEnd = (Label)root.FindName("lbl_zdcxTimeEnd");
            this.sp_zdxcpt = (StackPanel)root.FindName("sp_zdxcpt");
            this.wp_zdxcpt = (WrapPanel)root.FindName("wp_zdxcpt");
            this.sp_businesstype = (StackPanel)root.FindName("sp_businesstype");
            this.wp_businesstype = (WrapPanel)root.FindName("wp_businesstype");
            this.sp_billsoure = (StackPanel)root.FindName("sp_billsoure");
            this.wp_billsoure = (WrapPanel)root.FindName("wp_billsoure");
            this.sp_payment = (StackPanel)root.FindName("sp_payment");
            this.wp_payment = (WrapPanel)root.FindName("wp_payment");
            this.sp_zdcxbl = (StackPanel)root.FindName("sp_zdcxbl");
            this.wp_zdcxbl = (WrapPanel)root.FindName("wp_zdcxbl");
            this.sp_meal = (StackPanel)root.FindName("sp_meal");
            this.rb_meal_1 = (RadioButton)root.FindName("rb_meal_1");
            this.rb_meal_2 = (RadioButton)root.FindName("rb_meal_2");
            this.rb_meal_3 = (RadioButton)root.FindName("rb_meal_3");
            this.txt_tableno = (TextBox)root.FindName("txt_tableno");
            this.txt_vipno = (TextBox)root.FindName("txt_vipno");
            this.txt_billno = (TextBox)root.FindName("txt_billno");
            this.cal_report = (PelvaVia.Catering.WpfControls.CalCltReport)root.FindName("cal_report");
            this.sv_yyrb = (ScrollViewer)root.FindName("sv_yyrb");
            this.sp_yyrb = (StackPanel)root.FindName("sp_yyrb");
            this.rb_todayYyrb = (RadioButton)root.FindName("rb_todayYyrb");
            this.rb_historyYyrb = (RadioButton)root.FindName("rb_historyYyrb");
            this.sp_yyrbTime = (StackPanel)root.FindName("sp_yyrbTime");
            this.lbl_yyrbTimeStart = (Label)root.FindName("lbl_yyrbTimeStart");
            this.lbl_yyrbTimeEnd = (Label)root.FindName("lbl_yyrbTimeEnd");
            this.sp_yyrbbusinesstype = (StackPanel)root.FindName("sp_yyrbbusinesstype");
            this.wp_yyrbbusinesstype = (WrapPanel)root.FindName("wp_yyrbbusinesstype");
            this.sp_yyrbbl = (StackPanel)root.FindName("sp_yyrbbl");
            this.wp_yyrbbl = (WrapPanel)root.FindName("wp_yyrbbl");
            this.wp_yyrbst = (WrapPanel)root.FindName("wp_yyrbst");
            this.rbClassType = (RadioButton)root.FindName("rbClassType");
            this.rbMealSection = (RadioButton)root.FindName("rbMealSection");
            this.spMealPeriod = (StackPanel)root.FindName("spMealPeriod");
            this.wp_yyrbpt = (WrapPanel)root.FindName("wp_yyrbpt");
            this.spClassType = (StackPanel)root.FindName("spClassType");
            this.wp_yyrbct = (WrapPanel)root.FindName("wp_yyrbct");
            this.cb_shss = (CheckBox)root.FindName("cb_shss");
            this.sv_cpxs = (ScrollViewer)root.FindName("sv_cpxs");
            this.sp_cpxs = (StackPanel)root.FindName("sp_cpxs");
            this.rb_Wj = (RadioButton)root.FindName("rb_Wj");
            this.rb_Yj = (RadioButton)root.FindName("rb_Yj");
            this.sp_cpxsTime = (StackPanel)root.FindName("sp_cpxsTime");
            this.lbl_cpxsTimeStart = (Label)root.FindName("lbl_cpxsTimeStart");
            this.lbl_cpxsTimeEnd = (Label)root.FindName("lbl_cpxsTimeEnd");
            this.sp_cpxsbusinesstype = (StackPanel)root.FindName("sp_cpxsbusinesstype");
            this.wp_cpxsbusinesstype = (WrapPanel)root.FindName("wp_cpxsbusinesstype");
            this.sp_cpxsbl = (StackPanel)root.FindName("sp_cpxsbl");
            this.wp_cpxsbl = (WrapPanel)root.FindName("wp_cpxsbl");
            this.wp_cpxsdept = (WrapPanel)root.FindName("wp_cpxsdept");
            this.sp_cpxsSearch = (StackPanel)root.FindName("sp_cpxsSearch");
            this.wp_cpxsst = (WrapPanel)root.FindName("wp_cpxsst");
            this.rb_cpxsct = (RadioButton)root.FindName("rb_cpxsct");
            this.rb_cpxspt = (RadioButton)root.FindName("rb_cpxspt");
            this.sp_cpxspt = (StackPanel)root.FindName("sp_cpxspt");
            this.wp_cpxspt = (WrapPanel)root.FindName("wp_cpxspt");
            this.sp_cpxsct = (StackPanel)root.FindName("sp_cpxsct");
            this.wp_cpxsct = (WrapPanel)root.FindName("wp_cpxsct");
            this.txt_cpxsDishes = (TextBox)root.FindName("txt_cpxsDishes");
            this.lst_cpxsDishes = (ListBox)root.FindName("lst_cpxsDishes");
            this.cpxs_tjfs = (StackPanel)root.FindName("cpxs_tjfs");
            this.cb_ispractice = (CheckBox)root.FindName("cb_ispractice");
            this.cb_isrecommend = (CheckBox)root.FindName("cb_isrecommend");
            this.cpxs_tctj = (StackPanel)root.FindName("cpxs_tctj");
            this.rb_ispackageflagDet = (RadioButton)root.FindName("rb_ispackageflagDet");
            this.rb_ispackageflag = (RadioButton)root.FindName("rb_ispackageflag");
            this.cpxs_pltj = (StackPanel)root.FindName("cpxs_pltj");
            this.rb_isToppingflagDet = (RadioButton)root.FindName("rb_isToppingflagDet");
            this.rb_isToppingflag = (RadioButton)root.FindName("rb_isToppingflag");
            this.wp_topType = (WrapPanel)root.FindName("wp_topType");
            this.sp_secondType = (StackPanel)root.FindName("sp_secondType");
            this.wp_secondType = (WrapPanel)root.FindName("wp_secondType");
            this.cb_allSecond = (CheckBox)root.FindName("cb_allSecond");
            this.spShopShow = (StackPanel)root.FindName("spShopShow");
            this.wp_ShopShow = (WrapPanel)root.FindName("wp_ShopShow");
            this.spPractice = (StackPanel)root.FindName("spPractice");
            this.wp_Practice = (WrapPanel)root.FindName("wp_Practice");
            this.sv_cpsdxs = (ScrollViewer)root.FindName("sv_cpsdxs");
            this.cpsdxs_timeStart = (Label)root.FindName("cpsdxs_timeStart");
            this.cpsdxs_timeEnd = (Label)root.FindName("cpsdxs_timeEnd");
            this.cpsdxs_hourStart = (ComboBox)root.FindName("cpsdxs_hourStart");
            this.cpsdxs_hourEnd = (ComboBox)root.FindName("cpsdxs_hourEnd");
            this.cpsdxs_ywlx = (WrapPanel)root.FindName("cpsdxs_ywlx");
            this.cpsdxs_topType = (WrapPanel)root.FindName("cpsdxs_topType");
            this.cpsdxs_secondType = (WrapPanel)root.FindName("cpsdxs_secondType");
            this.cpsdxs_allSecond = (CheckBox)root.FindName("cpsdxs_allSecond");
            this.cpsdxs_ShopShow = (WrapPanel)root.FindName("cpsdxs_ShopShow");
            this.cpsdxs_3 = (WrapPanel)root.FindName("cpsdxs_3");
            this.cpsdxs_4 = (WrapPanel)root.FindName("cpsdxs_4");
            this.sv_tctj = (ScrollViewer)root.FindName("sv_tctj");
            this.sp_tctj = (StackPanel)root.FindName("sp_tctj");
            this.rb_todayTcmx = (RadioButton)root.FindName("rb_todayTcmx");
            this.rb_historyTcmx = (RadioButton)root.FindName("rb_historyTcmx");
            this.sp_tctjTime = (StackPanel)root.FindName("sp_tctjTime");
            this.lbl_tctjTimeStart = (Label)root.FindName("lbl_tctjTimeStart");
            this.lbl_tctjTimeEnd = (Label)root.FindName("lbl_tctjTimeEnd");
            this.rbTC_isToppingflagDet = (RadioButton)root.FindName("rbTC_isToppingflagDet");
            this.rbTC_isToppingflag = (RadioButton)root.FindName("rbTC_isToppingflag");
            this.tccx_czy = (StackPanel)root.FindName("tccx_czy");
            this.wp_tctjep = (WrapPanel)root.FindName("wp_tctjep");
            this.wp_tcreason = (WrapPanel)root.FindName("wp_tcreason");
            this.txt_tcmxDishes = (TextBox)root.FindName("txt_tcmxDishes");
            this.lst_tcmxDishes = (ListBox)root.FindName("lst_tcmxDishes");
            this.sv_zctj = (ScrollViewer)root.FindName("sv_zctj");
            this.sp_zctj = (StackPanel)root.FindName("sp_zctj");
            this.rb_todayZcmx = (RadioButton)root.FindName("rb_todayZcmx");
            this.rb_historyZcmx = (RadioButton)root.FindName("rb_historyZcmx");
            this.sp_zctjTime = (StackPanel)root.FindName("sp_zctjTime");
            this.lbl_zctjTimeStart = (Label)root.FindName("lbl_zctjTimeStart");
            this.lbl_zctjTimeEnd = (Label)root.FindName("lbl_zctjTimeEnd");
            this.wp_zctjep = (WrapPanel)root.FindName("wp_zctjep");
            this.wp_zcreason = (WrapPanel)root.FindName("wp_zcreason");
            this.txt_zcmxDishes = (TextBox)root.FindName("txt_zcmxDishes");
            this.lst_zcmxDishes = (ListBox)root.FindName("lst_zcmxDishes");
            this.sv_hyczjl = (ScrollViewer)root.FindName("sv_hyczjl");
            this.sp_hyczjl = (StackPanel)root.FindName("sp_hyczjl");
            this.rb_todayRecord = (RadioButton)root.FindName("rb_todayRecord");
            this.rb_AllRecord = (RadioButton)root.FindName("rb_AllRecord");
            this.sp_hycztime = (StackPanel)root.FindName("sp_hycztime");
            this.lbl_hyczTimeStart = (Label)root.FindName("lbl_hyczTimeStart");
            this.lbl_hyczTimeEnd = (Label)root.FindName("lbl_hyczTimeEnd");
            this.wp_rechargeType = (WrapPanel)root.FindName("wp_rechargeType");
            this.rad_all = (RadioButton)root.FindName("rad_all");
            this.sp_hyczczy = (StackPanel)root.FindName("sp_hyczczy");
            this.wp_hyczczy = (WrapPanel)root.FindName("wp_hyczczy");
            this.sp_hyczpayment = (StackPanel)root.FindName("sp_hyczpayment");
            this.wp_hyczpayment = (WrapPanel)root.FindName("wp_hyczpayment");
            this.txthycz_cardno = (TextBox)root.FindName("txthycz_cardno");
            this.sv_djbgjl = (ScrollViewer)root.FindName("sv_djbgjl");
            this.sp_djbgjl = (StackPanel)root.FindName("sp_djbgjl");
            this.rb_todayChange = (RadioButton)root.FindName("rb_todayChange");
            this.rb_AllChange = (RadioButton)root.FindName("rb_AllChange");
            this.sp_djbgtime = (StackPanel)root.FindName("sp_djbgtime");
            this.lbl_djbgTimeStart = (Label)root.FindName("lbl_djbgTimeStart");
            this.lbl_djbgTimeEnd = (Label)root.FindName("lbl_djbgTimeEnd");
            this.sp_djbgczy = (StackPanel)root.FindName("sp_djbgczy");
            this.wp_djbgczy = (WrapPanel)root.FindName("wp_djbgczy");
            this.sp_djbgpayment = (StackPanel)root.FindName("sp_djbgpayment");
            this.wp_djbgpayment = (WrapPanel)root.FindName("wp_djbgpayment");
            this.txtdjbg_cardno = (TextBox)root.FindName("txtdjbg_cardno");
            this.sv_dyrz = (ScrollViewer)root.FindName("sv_dyrz");
            this.sp_dyrz = (StackPanel)root.FindName("sp_dyrz");
            this.wp_dyrzPrint = (WrapPanel)root.FindName("wp_dyrzPrint");
            this.wp_dyrzDocumentType = (WrapPanel)root.FindName("wp_dyrzDocumentType");
            this.cmb_dyrzStartHour = (ComboBox)root.FindName("cmb_dyrzStartHour");
            this.cmb_dyrzStartMinute = (ComboBox)root.FindName("cmb_dyrzStartMinute");
            this.cmb_dyrzEndHour = (ComboBox)root.FindName("cmb_dyrzEndHour");
            this.cmb_dyrzEndMinute = (ComboBox)root.FindName("cmb_dyrzEndMinute");
            this.lbl_clear = (Label)root.FindName("lbl_clear");
            this.lbl_query = (Label)root.FindName("lbl_query");
            this.gd_reportData = (Grid)root.FindName("gd_reportData");
            this.GrdTitle = (Grid)root.FindName("GrdTitle");
            this.img_back = (Image)root.FindName("img_back");
            this.lbl_desc = (TextBlock)root.FindName("lbl_desc");
            this.sp_print = (StackPanel)root.FindName("sp_print");
            this.img_print = (Image)root.FindName("img_print");
            this.lbl_tjmx = (Label)root.FindName("lbl_tjmx");
            this.sp_by = (StackPanel)root.FindName("sp_by");
            this.btn_byyj = (RadioButton)root.FindName("btn_byyj");
            this.btn_byjz = (RadioButton)root.FindName("btn_byjz");
            this.Btn_byInvoice = (RadioButton)root.FindName("Btn_byInvoice");
            this.bd_zdcx = (Border)root.FindName("bd_zdcx");
            this.dg_zdcx = (DataGrid)root.FindName("dg_zdcx");
            this.dgtc_payment = (DataGridTextColumn)root.FindName("dgtc_payment");
            this.dgtc_paytime = (DataGridTextColumn)root.FindName("dgtc_paytime");
            this.dgtc_invoice = (DataGridTextColumn)root.FindName("dgtc_invoice");
            this.bd_yyrb = (Border)root.FindName("bd_yyrb");
            this.dg_yyrb = (DataGrid)root.FindName("dg_yyrb");
            this.bd_cpxs = (Border)root.FindName("bd_cpxs");
            this.dg_cpxs = (DataGrid)root.FindName("dg_cpxs");
            this.dgtc_hjXs = (DataGridTextColumn)root.FindName("dgtc_hjXs");
            this.dgtc_countXs = (DataGridTextColumn)root.FindName("dgtc_countXs");
            this.dgtc_avg = (DataGridTextColumn)root.FindName("dgtc_avg");
            this.dgtc_priceXs = (DataGridTextColumn)root.FindName("dgtc_priceXs");
            this.bd_cpsdxs = (Border)root.FindName("bd_cpsdxs");
            this.dg_cpsdxs = (DataGrid)root.FindName("dg_cpsdxs");
            this.bd_tcmx = (Border)root.FindName("bd_tcmx");
            this.dg_tcmx = (DataGrid)root.FindName("dg_tcmx");
            this.dgtc_tcCount = (DataGridTextColumn)root.FindName("dgtc_tcCount");
            this.dgtc_tcAmount = (DataGridTextColumn)root.FindName("dgtc_tcAmount");
            this.bd_zcmx = (Border)root.FindName("bd_zcmx");
            this.dg_zcmx = (DataGrid)root.FindName("dg_zcmx");
            this.dgtc_zcCount = (DataGridTextColumn)root.FindName("dgtc_zcCount");
            this.dgtc_zcAmount = (DataGridTextColumn)root.FindName("dgtc_zcAmount");
            this.bd_tctj = (Border)root.FindName("bd_tctj");
            this.dg_tctj = (DataGrid)root.FindName("dg_tctj");
            this.dgtc_hjTc = (DataGridTextColumn)root.FindName("dgtc_hjTc");
            this.dgtc_countTc = (DataGridTextColumn)root.FindName("dgtc_countTc");
            this.dgtc_priceTc = (DataGridTextColumn)root.FindName("dgtc_priceTc");
            this.bd_zctj = (Border)root.FindName("bd_zctj");
            this.dg_zctj = (DataGrid)root.FindName("dg_zctj");
            this.dgtc_hjZc = (DataGridTextColumn)root.FindName("dgtc_hjZc");
            this.dgtc_countZc = (DataGridTextColumn)root.FindName("dgtc_countZc");
            this.dgtc_priceZc = (DataGridTextColumn)root.FindName("dgtc_priceZc");
            this.bd_zdmx = (Border)root.FindName("bd_zdmx");
            this.sp_zdmx = (StackPanel)root.FindName("sp_zdmx");
            this.bd_zdmxPanel = (StackPanel)root.FindName("bd_zdmxPanel");
            this.dg_zdmx = (DataGridForZdmx)root.FindName("dg_zdmx");
            this.bd_zdmx_omp = (Border)root.FindName("bd_zdmx_omp");
            this.sp_zdmx_omp = (StackPanel)root.FindName("sp_zdmx_omp");
            this.dg_zdmx_omp = (DataGrid)root.FindName("dg_zdmx_omp");
            this.bd_hycz = (Border)root.FindName("bd_hycz");
            this.dg_hycz = (DataGrid)root.FindName("dg_hycz");
            this.bd_djbg = (Border)root.FindName("bd_djbg");
            this.dg_djbg = (DataGrid)root.FindName("dg_djbg");
            this.bd_dyrz = (Border)root.FindName("bd_dyrz");
            this.dg_dyrz = (DataGrid)root.FindName("dg_dyrz");
            this.GrdBottom = (Grid)root.FindName("GrdBottom");
            this.sp_hj = (StackPanel)root.FindName("sp_hj");
            this.img_up = (Image)root.FindName("img_up");
            this.lbl_pageShow = (Label)root.FindName("lbl_pageShow");
            this.img_down = (Image)root.FindName("img_down");
            AttachRowEvents();
        }

        /// <summary>
        /// The row actions of dg_hycz, dg_djbg and dg_dyrz sit in cell templates, which a view loaded without a class never
        /// connects (IStyleConnector.Connect in OmpReportMain.StyleConnector.cs): each grid hands a press on a row element
        /// to the handler Connect names for it, found by the element's name in the view (the member number's copy
        /// image, ImgCopy, to ImgCopy_MouseDown; the taxpayer id's, ImgCopyNsrsbh, to ImgCopyNsrsbh_MouseDown).
        /// </summary>
        private void AttachRowEvents()
        {
            foreach (DataGrid dg in new[] { dg_hycz, dg_djbg, dg_dyrz })
            {
                dg.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(RowAction_Down));
                // Touch and mouse presses share one handler because both event argument types
                // derive from RoutedEventArgs.
                dg.AddHandler(UIElement.PreviewTouchDownEvent, new EventHandler<TouchEventArgs>(RowAction_Down));
            }
        }

        private void RowAction_Down(object sender, RoutedEventArgs e)
        {
            DependencyObject d = e.OriginalSource as DependencyObject;
            // The walk stops at the grid itself, so elements outside the grid are never matched.
            while (d != null && d != sender)
            {
                FrameworkElement fe = d as FrameworkElement;
                if (fe != null)
                {
                    // For example, a press on a TextBlock inside a label named LblRePrint climbs
                    // to that label and calls LblRePrint_MouseDown with the label as sender. The
                    // return ends the walk there.
                    switch (fe.Name)
                    {
                        case "LblRePrint": LblRePrint_MouseDown(fe, e); return;
                        case "LblReInvoicePrint": LblReInvoicePrint_MouseLeftButtonUp(fe, e); return;
                        case "PrintDishesInfo": PrintDishesInfo_MouseDown(fe, e); return;
                        case "Reprint": Reprint_MouseDown(fe, e); return;
                        case "ImgCopy": ImgCopy_MouseDown(fe, e); return;
                        case "ImgCopyNsrsbh": ImgCopyNsrsbh_MouseDown(fe, e); return;
                    }
                }
                // VisualTreeHelper.GetParent throws for non-Visual objects such as a Run, so those
                // use the logical tree instead.
                d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
        }

        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
