/*
 * Shows a dialog for adding or editing one printerdevice record and hands the result back through
 * the OnSuccessed event. The constructor stores the record, and Window_Loaded fills text boxes,
 * the baud-rate combo box and four on/off images from it. It also builds radio-button groups
 * inside stack panels, where each button's Tag holds the int that field should take. Port-mode
 * buttons route through RdbTmp_Click, which swaps which inputs are visible. BtnOk_Click validates
 * the inputs and reads each group's checked Tag through setprinterdeviceOnsuccess into a new
 * printerdevice, which it raises before closing; BtnCancel_Click raises null instead.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PrinterSettingsControl
{
    /// <summary>
    /// printAddOrEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class printAddOrEditWindow : Window
    {
        /// <summary>
        /// Subscribers receive the newly built record when OK succeeds, or null when the user
        /// cancels.
        /// </summary>
        public delegate void OnSuccessHandler(printerdevice printerdeviceTmp);
        /// <summary>
        /// Both button handlers invoke this directly just before closing, so a subscriber is
        /// expected to be attached before the window is shown.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Label未选时的颜色
        /// </summary>
        private Color color666464 = (Color)ColorConverter.ConvertFromString("#666464");
        /// <summary>
        /// Label选中时的颜色
        /// </summary>
        private Color color1fae92 = (Color)ColorConverter.ConvertFromString("#1fae92");
        /// <summary>
        /// 实例化
        /// </summary>
        public printerdevice printerdevice = new printerdevice();

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="printerdeviceTmp"></param>
        public printAddOrEditWindow(printerdevice printerdeviceTmp)
        {
            InitializeComponent();
            // The window reads this object but does not write to it: Window_Loaded prefills the
            // controls from it, and BtnOk_Click takes only pdguid from it into the fresh record it
            // builds.
            this.printerdevice = printerdeviceTmp;
        }

        #region 按钮

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not keep routing up to parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Passing null tells subscribers the dialog ended without a new record.
                OnSuccessed(null);
                // WPF allows DialogResult only on a window opened with ShowDialog; otherwise the
                // assignment throws, the catch below logs it, and the window stays open.
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                // The exception message and stack trace are written under the localized
                // printer-settings log category.
                WriteLog("BtnCancel_Click:出错" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 确认按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not keep routing up to parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Checks run in a fixed order: code, name, port by mode, then service IP. The
                // first failure shows a toast, moves focus to the offending box and returns, so
                // OnSuccessed is not raised.
                if (string.IsNullOrEmpty(txtpdno.Text))
                {
                    // The toast text is two localized resources joined, the generic "please input"
                    // prompt followed by the field's label.
                    ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_Pleaseinput").ToString() + Application.Current.TryFindResource("str_Printercode").ToString()).show();
                    txtpdnoFocus();
                    return;
                }
                if (string.IsNullOrEmpty(txtpdname.Text))
                {
                    ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_Pleaseinput").ToString() + Application.Current.TryFindResource("str_Printernames").ToString()).show();
                    txtpdnameFocus();
                    return;
                }
                // The port-mode group's checked Tag picks the port check. If no button is checked
                // the helper returns 0, no case matches, and the port text is not validated.
                switch (setprinterdeviceOnsuccess(spPortmode))
                {
                    case 1:
                        {
                            // Serial mode only requires "com" somewhere in the trimmed,
                            // lower-cased text, so "COM3" passes and so does any text containing
                            // those letters.
                            if (!txtPort.Text.Trim().ToLower().Contains("com"))
                            {
                                ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_Pleaseinput").ToString() + Application.Current.TryFindResource("str_Portnumber").ToString()).show();
                                txtPortFocus();
                                return;
                            }
                            break;
                        }
                    case 2:
                        {
                            // NetworkUtil.GetValidIP signals an invalid address with the string
                            // "-1".
                            if (NetworkUtil.GetValidIP(txtPort.Text.Trim()) == "-1")
                            {
                                ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_PleaseenterthecorrectIPaddress").ToString()).show();
                                txtPortFocus();
                                return;
                            }
                            break;
                        }
                    case 3:
                        {
                            // Parallel mode only requires "lpt" somewhere in the trimmed,
                            // lower-cased text.
                            if (!txtPort.Text.Trim().ToLower().Contains("lpt"))
                            {
                                ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_Pleaseinput").ToString() + Application.Current.TryFindResource("str_Portnumber").ToString()).show();
                                txtPortFocus();
                                return;
                            }
                            break;
                        }
                    case 4:
                        {
                            // Driver mode has no port input (its box is collapsed), so the port is
                            // forced to "-", and that value is what gets saved below.
                            txtPort.Text = "-";
                            break;
                        }
                }
                // This empty test does not trim; whitespace-only text passes here and is then
                // judged by GetValidIP in its untrimmed form.
                if (string.IsNullOrEmpty(txtPrintserviceIPaddress.Text))
                {
                    ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_Pleaseinput").ToString() + Application.Current.TryFindResource("str_PrintserviceIPaddress").ToString()).show();
                    txtPrintserviceIPaddressFocus();
                    return;
                }
                if (NetworkUtil.GetValidIP(txtPrintserviceIPaddress.Text) == "-1")
                {
                    ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_PleaseenterthecorrectIPaddress").ToString()).show();
                    txtPrintserviceIPaddressFocus();
                    return;
                }
                // A new object is filled instead of editing the one passed in. pdguid is carried
                // over only when present, so an edit keeps its identity and an add leaves pdguid
                // as a new printerdevice has it.
                printerdevice printerdeviceTmp = new printerdevice();
                if (!string.IsNullOrEmpty(printerdevice.pdguid))
                {
                    printerdeviceTmp.pdguid = printerdevice.pdguid;
                }
                printerdeviceTmp.pdno = txtpdno.Text.Trim();
                printerdeviceTmp.pdname = txtpdname.Text.Trim();
                // Each group value is the checked button's Tag. A group with nothing checked
                // yields 0, which is also a real tag in some groups (thermal printer, Gprinter).
                printerdeviceTmp.pdtype = setprinterdeviceOnsuccess(spPrintertype);
                printerdeviceTmp.printbrand = setprinterdeviceOnsuccess(spPrinterbrand);
                printerdeviceTmp.porttype = setprinterdeviceOnsuccess(spPortmode);
                // Lower-casing stores "COM3" as "com3" and "LPT1" as "lpt1".
                printerdeviceTmp.port = txtPort.Text.ToLower().Trim();
                // The baud rate is parsed from the selected item's text in every port mode,
                // including modes where the combo box is hidden. With no selection, reading
                // Content throws and the catch logs it, so nothing is raised.
                printerdeviceTmp.baudrate = int.Parse(((ComboBoxItem)comboBox.SelectedItem).Content.ToString());
                printerdeviceTmp.papertype = setprinterdeviceOnsuccess(spPapertype);
                printerdeviceTmp.zhitaiflag = setprinterdeviceOnsuccess(spCheckinlistprintingmode);
                printerdeviceTmp.computerip = txtPrintserviceIPaddress.Text.Trim();
                // The image Tags hold "0" or "1" strings written by the setimg helpers; they
                // become the int flags stored on the record.
                printerdeviceTmp.yujie_printbackdishes = int.Parse(imgPrePrintReturnfood.Tag.ToString());
                printerdeviceTmp.yujie_printcategorysub = int.Parse(imgPrePrintCourseType.Tag.ToString());
                printerdeviceTmp.jiezhang_printbackdishes = int.Parse(imgCheckoutReturnfood.Tag.ToString());
                printerdeviceTmp.jiezhang_printcategorysub = int.Parse(imgCheckoutPrintCourseType.Tag.ToString());
                // Subscribers get the record before DialogResult closes the dialog.
                OnSuccessed(printerdeviceTmp);
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                WriteLog("BtnOk_Click:出错" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 数据处理

        /// <summary>
        /// Walks the panel's children in order and returns the Tag of the first checked
        /// RadioButton, or 0 if none is checked. Example: brand panel with the Sprite button
        /// checked returns 1. The unboxing cast works because spPrintertypeAdd stores Tags as boxed
        /// ints.
        /// </summary>
        private int setprinterdeviceOnsuccess(StackPanel StackPanelTmp)
        {
            int result = 0;
            foreach (var item in StackPanelTmp.Children)
            {
                if (item != null && item is RadioButton)
                {
                    bool? ischecked = ((RadioButton)item).IsChecked;
                    if (ischecked == true)
                    {
                        // Tags are boxed ints, so this cast must be to int exactly; a Tag of
                        // another type would throw.
                        result = (int)((RadioButton)item).Tag;
                        break;
                    }
                }
            }
            return result;
        }

        #endregion

        #region 窗体加载、关闭

        /// <summary>
        /// Order matters here: the brand panel is filled before the port-mode buttons, because
        /// applying driver mode through RdbTmp_Click walks spPrinterbrand and checks its last
        /// button.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // setContent appends the localized colon to each label.
                lblpdno.Content = setContent(Application.Current.TryFindResource("str_Printercode").ToString());
                lblpdname.Content = setContent(Application.Current.TryFindResource("str_Printernames").ToString());
                lblPrintertype.Content = setContent(Application.Current.TryFindResource("str_Printertype").ToString());
                lblPrinterbrand.Content = setContent(Application.Current.TryFindResource("str_Printerbrand").ToString());
                lblPortmode.Content = setContent(Application.Current.TryFindResource("str_Portmode").ToString());
                lblPapertype.Content = setContent(Application.Current.TryFindResource("str_Papertype").ToString());
                lblIPaddress.Content = setContent(Application.Current.TryFindResource("str_PrintserviceIPaddress").ToString());
                lblCheckinlistprintingmode.Content = setContent(Application.Current.TryFindResource("str_Checkinlistprintingmode").ToString());

                txtpdno.Text = string.IsNullOrEmpty(printerdevice.pdno) ? "" : printerdevice.pdno.Trim();
                txtpdname.Text = string.IsNullOrEmpty(printerdevice.pdname) ? "" : printerdevice.pdname.Trim();

                // Printer type uses tags 0 and 2. A stored pdtype with any other value leaves both
                // unchecked, and OK would then save 0.
                spPrintertype.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_Thermalprinter").ToString(), 0, printerdevice.pdtype == 0 ? true : false));
                spPrintertype.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_Needleprinter").ToString(), 2, printerdevice.pdtype == 2 ? true : false));

                // Brand buttons are added in tag order 5, 0, 1, 3, 6. The last child, "other" with
                // tag 6, is the one driver mode keeps checked.
                spPrinterbrand.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_currency").ToString(), 5, printerdevice.printbrand == 5 ? true : false));
                spPrinterbrand.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_Gprinter").ToString(), 0, printerdevice.printbrand == 0 ? true : false));
                spPrinterbrand.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_Sprite").ToString(), 1, printerdevice.printbrand == 1 ? true : false));
                spPrinterbrand.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_Ordinary").ToString(), 3, printerdevice.printbrand == 3 ? true : false));
                spPrinterbrand.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_other").ToString(), 6, printerdevice.printbrand == 6 ? true : false));

                // Port-mode buttons are the only radio buttons wired to RdbTmp_Click, for both
                // mouse clicks and touch.
                RadioButton rdbTmp1 = new RadioButton();
                rdbTmp1 = spPrintertypeAdd(Application.Current.TryFindResource("str_Networkport").ToString(), 2, printerdevice.porttype == 2 ? true : false);
                rdbTmp1.Click += RdbTmp_Click;
                rdbTmp1.TouchDown += RdbTmp_Click;
                spPortmode.Children.Add(rdbTmp1);
                RadioButton rdbTmp = new RadioButton();
                rdbTmp = spPrintertypeAdd(Application.Current.TryFindResource("str_Serialport").ToString(), 1, printerdevice.porttype == 1 ? true : false);
                rdbTmp.Click += RdbTmp_Click;
                rdbTmp.TouchDown += RdbTmp_Click;
                spPortmode.Children.Add(rdbTmp);
                rdbTmp = new RadioButton();
                rdbTmp = spPrintertypeAdd(Application.Current.TryFindResource("str_Parallelport").ToString(), 3, printerdevice.porttype == 3 ? true : false);
                rdbTmp.Click += RdbTmp_Click;
                rdbTmp.TouchDown += RdbTmp_Click;
                spPortmode.Children.Add(rdbTmp);

                rdbTmp = new RadioButton();
                rdbTmp = spPrintertypeAdd(Application.Current.TryFindResource("str_driveport").ToString(), 4, printerdevice.porttype == 4 ? true : false);
                rdbTmp.Click += RdbTmp_Click;
                rdbTmp.TouchDown += RdbTmp_Click;
                spPortmode.Children.Add(rdbTmp);
                // Once all four port buttons exist, the handler is run once for the stored mode so
                // the visible inputs match it. e is null here, which the handler tolerates. If
                // porttype is not 1 to 4, nothing is checked and the XAML layout stays as
                // declared.
                foreach (var item in spPortmode.Children)
                {
                    if (item != null && item is RadioButton)
                    {
                        bool? ischecked = ((RadioButton)item).IsChecked;
                        if (ischecked == true)
                        {
                            RdbTmp_Click((RadioButton)item, null);
                            break;
                        }
                    }
                }

                // Prefilled after the port-mode layout is applied; RdbTmp_Click changes visibility
                // but not this text.
                txtPort.Text = string.IsNullOrEmpty(printerdevice.port) ? "" : printerdevice.port.Trim();
                // Each listed baud rate selects the combo item at the matching index. A value not
                // listed leaves the current selection unchanged.
                switch (printerdevice.baudrate)
                {
                    case 9600:
                        comboBox.SelectedIndex = 0;
                        break;
                    case 19200:
                        comboBox.SelectedIndex = 1;
                        break;
                    case 4800:
                        comboBox.SelectedIndex = 2;
                        break;
                    case 7200:
                        comboBox.SelectedIndex = 3;
                        break;
                    case 14400:
                        comboBox.SelectedIndex = 4;
                        break;
                    case 38400:
                        comboBox.SelectedIndex = 5;
                        break;
                    case 75600:
                        comboBox.SelectedIndex = 6;
                        break;
                    case 115200:
                        comboBox.SelectedIndex = 7;
                        break;
                    case 128000:
                        comboBox.SelectedIndex = 8;
                        break;
                }
                // Paper-width buttons use the width itself as the Tag, so papertype 58 checks the
                // "58" button.
                spPapertype.Children.Add(spPrintertypeAdd("80", 80, printerdevice.papertype == 80 ? true : false));
                spPapertype.Children.Add(spPrintertypeAdd("75", 75, printerdevice.papertype == 75 ? true : false));
                spPapertype.Children.Add(spPrintertypeAdd("58", 58, printerdevice.papertype == 58 ? true : false));

                // Check-in list printing mode uses tags 1 and 2; a stored 0 checks neither.
                spCheckinlistprintingmode.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_Hitandgo").ToString(), 1, printerdevice.zhitaiflag == 1 ? true : false));
                spCheckinlistprintingmode.Children.Add(spPrintertypeAdd(Application.Current.TryFindResource("str_Manualprinting").ToString(), 2, printerdevice.zhitaiflag == 2 ? true : false));
                txtPrintserviceIPaddress.Text = string.IsNullOrEmpty(printerdevice.computerip) ? "" : printerdevice.computerip.Trim();
                // Stored flags are turned into strings. Any value other than 1 shows the off image
                // but keeps its own text as Tag; e.g. 2 becomes Tag "2", and a later click turns
                // it into "0".
                setimgPrePrintCourseType(printerdevice.yujie_printcategorysub.ToString());
                setimgPrePrintReturnfood(printerdevice.yujie_printbackdishes.ToString());
                setimgCheckoutPrintCourseType(printerdevice.jiezhang_printcategorysub.ToString());
                setimgCheckoutReturnfood(printerdevice.jiezhang_printbackdishes.ToString());
                // Only a new record, one with no pdguid, gets focus placed on the code box at
                // load.
                if (string.IsNullOrEmpty(printerdevice.pdguid))
                {
                    txtpdnoFocus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("Window_Loaded:出错" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 打印机编码获取焦点
        /// </summary>
        private void txtpdnoFocus()
        {
            // Queuing at Background priority defers the focus change until pending layout and
            // input work is done. SelectAll lets the user's typing replace the existing text.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                Keyboard.Focus(txtpdno);
                txtpdno.SelectAll();
            }));
        }

        /// <summary>
        /// 打印机名称获取焦点
        /// </summary>
        private void txtpdnameFocus()
        {
            // Deferred focus and select-all, as for the code box, so the name can be retyped
            // directly.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                Keyboard.Focus(txtpdname);
                txtpdname.SelectAll();
            }));
        }

        /// <summary>
        /// 打印服务器IP地址获取焦点
        /// </summary>
        private void txtPrintserviceIPaddressFocus()
        {
            // Deferred focus and select-all for the print-service IP box after a failed check.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                Keyboard.Focus(txtPrintserviceIPaddress);
                txtPrintserviceIPaddress.SelectAll();
            }));
        }

        /// <summary>
        /// 端口或IP地址获取焦点
        /// </summary>
        private void txtPortFocus()
        {
            // Deferred focus and select-all for the shared port/IP box after a failed port check
            // or a mode change.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                Keyboard.Focus(txtPort);
                txtPort.SelectAll();
            }));
        }

        /// <summary>
        /// 根据端口类型设置控件样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdbTmp_Click(object sender, RoutedEventArgs e)
        {
            // e is null when Window_Loaded calls this directly to apply the stored mode.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The Tag is unboxed to int, so this relies on the button having been built by
                // spPrintertypeAdd.
                if (sender != null && ((RadioButton)sender).Tag != null)
                {
                    switch ((int)((RadioButton)sender).Tag)
                    {
                        // Serial mode is the only one that shows the baud-rate combo box.
                        case 1:
                            lblPortmodeName.Content = setContent(Application.Current.TryFindResource("str_COMportandbaudrate").ToString());
                            comboBox.Visibility = Visibility.Visible;
                            setControlProperties();
                            break;
                        case 2:
                            lblPortmodeName.Content = setContent(Application.Current.TryFindResource("str_IPaddress").ToString());
                            // Hidden keeps the combo box's layout space, unlike the Collapsed used
                            // in driver mode, so the row does not shift.
                            comboBox.Visibility = Visibility.Hidden;
                            setControlProperties();
                            break;
                        case 3:
                            lblPortmodeName.Content = setContent(Application.Current.TryFindResource("str_LPTport").ToString());
                            comboBox.Visibility = Visibility.Hidden;
                            setControlProperties();
                            break;
                        // Driver mode collapses the port box, combo, port label and printer-type
                        // row and shows Lblpdname. Every brand button except the last is unchecked
                        // and collapsed, and the last is checked.
                        case 4:
                            txtPort.Visibility = Visibility.Collapsed;
                            comboBox.Visibility = Visibility.Collapsed;
                            lblPortmodeName.Visibility = Visibility.Collapsed;
                            lblPrintertype.Visibility = Visibility.Collapsed;
                            spPrintertype.Visibility = Visibility.Collapsed;
                            Lblpdname.Visibility = Visibility.Visible;
                            for (int i = 0; i < spPrinterbrand.Children.Count; i++)
                            {
                                RadioButton rdbTmp = spPrinterbrand.Children[i] as RadioButton;
                                if (rdbTmp != null)
                                {
                                    if (i < spPrinterbrand.Children.Count - 1)
                                    {
                                        rdbTmp.IsChecked = false;
                                        rdbTmp.Visibility = Visibility.Collapsed;
                                    }
                                    else
                                    {
                                        // Switching back to another mode restores visibility in
                                        // setControlProperties but does not change IsChecked, so
                                        // this last brand stays selected.
                                        rdbTmp.IsChecked = true;
                                    }
                                }
                            }
                            break;
                    }
                    // Runs after any recognized or unrecognized tag, placing focus in the port/IP
                    // box.
                    txtPortFocus();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reverses the visibility changes made for driver mode: it shows the printer-type row,
        /// port box and port label, hides Lblpdname and reveals every collapsed brand button. It
        /// does not touch the combo box, which each caller sets itself.
        /// </summary>
        private void setControlProperties()
        {
            lblPrintertype.Visibility = Visibility.Visible;
            spPrintertype.Visibility = Visibility.Visible;
            Lblpdname.Visibility = Visibility.Collapsed;
            txtPort.Visibility = Visibility.Visible;
            lblPortmodeName.Visibility = Visibility.Visible;
            for (int i = 0; i < spPrinterbrand.Children.Count; i++)
            {
                RadioButton rdbTmp = spPrinterbrand.Children[i] as RadioButton;
                if (rdbTmp != null && rdbTmp.Visibility != Visibility.Visible)
                {
                    rdbTmp.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 设置标签
        /// </summary>
        /// <param name="ContentTmp"></param>
        private string setContent(string ContentTmp)
        {
            // Appends the localized colon resource to a label text, e.g. the printer-code label
            // plus colon.
            return ContentTmp + Application.Current.TryFindResource("str_colon").ToString();
        }

        /// <summary>
        /// 创建RadioButton
        /// </summary>
        private RadioButton spPrintertypeAdd(string ContentTmp, int TagTmp, bool IsCheckedTmp)
        {
            // No GroupName is set; WPF groups RadioButtons by parent when GroupName is absent, so
            // each stack panel acts as its own exclusive group. If the rb_style lookup throws, the
            // catch returns the button without its margin and IsChecked.
            RadioButton rdbTmp = new RadioButton();
            try
            {
                rdbTmp.Content = ContentTmp;
                // The Tag is stored as a boxed int, which setprinterdeviceOnsuccess and
                // RdbTmp_Click unbox with (int).
                rdbTmp.Tag = TagTmp;
                rdbTmp.FontSize = 16;
                rdbTmp.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
                rdbTmp.Style = (Style)FindResource("rb_style");
                rdbTmp.Margin = new Thickness(10, 0, 10, 0);
                rdbTmp.IsChecked = IsCheckedTmp;
            }
            catch (Exception)
            {
            }
            return rdbTmp;
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the main grid's children when the window unloads; any failure is
                // ignored.
                gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 日志

        private void WriteLog(string content)
        {
            // Log entries go to WebUtils under the localized printer-settings title as their
            // category.
            WebUtils.WriteLog(Application.Current.TryFindResource("str_Printersettings").ToString(), content);
        }

        #endregion

        #region 打印机编码验证

        /// <summary>
        /// 打印机编码输入框值变化  txtpdno
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txtpdno_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any non-empty text that Patterns.IsNumberNoSign rejects is wiped entirely, e.g.
                // "12a" becomes "". Setting Text to "" raises this handler again, and the empty
                // text passes.
                if (!string.IsNullOrEmpty(txtpdno.Text.ToString().Trim()) && !Patterns.IsNumberNoSign(txtpdno.Text.ToString().Trim()))
                {
                    ToastControlsClass.makeText(gdMain, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                    txtpdno.Text = "";
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 打印机设置和单据设置切换

        /// <summary>
        /// Shows the printer-settings panel and gives its tab label the selected color for text and
        /// border, with the document tab in the unselected color.
        /// </summary>
        private void LblPrintSet_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                gdPrintSet.Visibility = Visibility.Visible;
                gdDocumentSet.Visibility = Visibility.Collapsed;
                lblPrintSet.Foreground = new SolidColorBrush(color1fae92);
                lblPrintSet.BorderBrush = new SolidColorBrush(color1fae92);
                lblDocumentSet.Foreground = new SolidColorBrush(color666464);
                lblDocumentSet.BorderBrush = new SolidColorBrush(color666464);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirror of the handler above: shows the document-settings panel and swaps which tab label
        /// gets the selected color.
        /// </summary>
        private void LblDocumentSet_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                gdPrintSet.Visibility = Visibility.Collapsed;
                gdDocumentSet.Visibility = Visibility.Visible;
                lblPrintSet.Foreground = new SolidColorBrush(color666464);
                lblPrintSet.BorderBrush = new SolidColorBrush(color666464);
                lblDocumentSet.Foreground = new SolidColorBrush(color1fae92);
                lblDocumentSet.BorderBrush = new SolidColorBrush(color1fae92);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 单据设置里的单据打印方式的图片切换

        /// <summary>
        /// A Tag of "0" turns the flag on; any other Tag, including non-"1" values loaded from the
        /// record, turns it off.
        /// </summary>
        private void ImgCheckoutReturnfood_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if ((string)imgCheckoutReturnfood.Tag == "0")
                {
                    setimgCheckoutReturnfood("1");
                }
                else
                {
                    setimgCheckoutReturnfood("0");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same on/off toggle as above, applied to the checkout course-type image.
        /// </summary>
        private void ImgCheckoutPrintCourseType_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if ((string)imgCheckoutPrintCourseType.Tag == "0")
                {
                    setimgCheckoutPrintCourseType("1");
                }
                else
                {
                    setimgCheckoutPrintCourseType("0");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same on/off toggle, applied to the pre-print returned-food image.
        /// </summary>
        private void ImgPrePrintReturnfood_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if ((string)imgPrePrintReturnfood.Tag == "0")
                {
                    setimgPrePrintReturnfood("1");
                }
                else
                {
                    setimgPrePrintReturnfood("0");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same on/off toggle, applied to the pre-print course-type image.
        /// </summary>
        private void ImgPrePrintCourseType_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if ((string)imgPrePrintCourseType.Tag == "0")
                {
                    setimgPrePrintCourseType("1");
                }
                else
                {
                    setimgPrePrintCourseType("0");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 预结单的备注
        /// </summary>
        /// <param name="TagTmp"></param>
        private void setimgPrePrintCourseType(string TagTmp)
        {
            // Only "1" shows the on image. The Tag is stored exactly as passed, since BtnOk_Click
            // parses it with int.Parse.
            if (TagTmp == "1")
            {
                imgPrePrintCourseType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                imgPrePrintCourseType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            imgPrePrintCourseType.Tag = TagTmp;
        }

        /// <summary>
        /// 预结单的退菜
        /// </summary>
        /// <param name="TagTmp"></param>
        private void setimgPrePrintReturnfood(string TagTmp)
        {
            // Only "1" shows the on image; the Tag keeps the passed text for BtnOk_Click to parse.
            if (TagTmp == "1")
            {
                imgPrePrintReturnfood.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                imgPrePrintReturnfood.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            imgPrePrintReturnfood.Tag = TagTmp;
        }

        /// <summary>
        /// 结账单备注
        /// </summary>
        /// <param name="TagTmp"></param>
        private void setimgCheckoutPrintCourseType(string TagTmp)
        {
            // Only "1" shows the on image; the Tag keeps the passed text for BtnOk_Click to parse.
            if (TagTmp == "1")
            {
                imgCheckoutPrintCourseType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                imgCheckoutPrintCourseType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            imgCheckoutPrintCourseType.Tag = TagTmp;
        }

        /// <summary>
        /// 结账单退菜
        /// </summary>
        /// <param name="TagTmp"></param>
        private void setimgCheckoutReturnfood(string TagTmp)
        {
            // Only "1" shows the on image; the Tag keeps the passed text for BtnOk_Click to parse.
            if (TagTmp == "1")
            {
                imgCheckoutReturnfood.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                imgCheckoutReturnfood.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            imgCheckoutReturnfood.Tag = TagTmp;
        }

        #endregion
    }
}
