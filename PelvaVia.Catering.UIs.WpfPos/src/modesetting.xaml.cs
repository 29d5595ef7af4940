/*
 * Runs the POS settings dialog. The constructor copies global flags from Public and
 * getfromWindowFlagClass into private bools and on/off images, then queues LoadLoc to build one
 * checkbox per business location. Several panels share the window (spMain, gdCallingDevice,
 * gdCallingDeviceHelp, gdSpLoc, gdLanguage, zhezhao), and the click handlers switch which ones are
 * visible. Each toggle, language or keyboard-mode choice is written at once to a global and to the
 * exe's appSettings. The language and mode pickers share WPLanguaeList and its paging state.
 * btn_ok saves the chosen locations as a space-separated id string, where empty means all.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using MsgBox = PelvaVia.Catering.UIs.WpfPos.MsgBox;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class ModeSetting : Window
    {
        /// <summary>
        /// Private copies of the global flags. Each toggle handler flips its bool, swaps the image
        /// to match, then writes the bool back to the global and to the config file, so the bool
        /// and the image must change together.
        /// </summary>
        private bool FullKeyBoardBool,FupingBool, WXRemindingBool, AutoCORemindingBool,TakeOutFoodVoiceBool;


        /// <summary>
        /// Holds only the last checkbox LoadLoc created. The full set lives in WPLoc.Children,
        /// which btn_ok and checkBoxIschecked walk.
        /// </summary>
        private CheckBox Loc_CheckBox = null;

        /// <summary>
        /// The box the on-screen calculator edits. It is set to txtTableNo on first calculator use
        /// or when txtTableNo gets focus.
        /// </summary>
        private TextBox tbname = null;
        /// <summary>
        /// Used by btnbinding_Click to bind a table number to the first configured device.
        /// </summary>
        CallingDeviceClass CallingDeviceCls = new CallingDeviceClass();

        /// <summary>
        /// Vertical offset in pixels passed to scroWrap. The up/down handlers move it in steps of
        /// 180, one page of the list, and gdLanguageOrFullKey resets it to 0 together with pageNum.
        /// </summary>
        private double OffsetHeightForDishe = 0;
        /// <summary>
        /// One-based page shown in lblPage. It must stay between 1 and pageCount for the up/down
        /// guards to hold.
        /// </summary>
        private int pageNum = 1;
        /// <summary>
        /// Number of 180-pixel pages in WPLanguaeList. It is computed only when the language list
        /// is built.
        /// </summary>
        private int pageCount = 0;

        private WebUtils webutils = new WebUtils();
        private IDictionary<String, String> paramsMap = new Dictionary<String, String>();
        public ModeSetting()
        {
            // Must run first, so that every named element used below exists.
            InitializeComponent();
            // 设置背景色透明度
            this.Background.Opacity = 0.7;

            // Closing fires on button release over the image, not on press.
            this.imgClose.MouseLeftButtonUp += new MouseButtonEventHandler(this.ImgClose_MouseDown);

            // The key handler acts only in full-keyboard mode; see ModeSetting_KeyDown.
            this.KeyDown += new KeyEventHandler(this.ModeSetting_KeyDown);
            // The language row and its separator are shown only when multilingual equals exactly
            // 1; any other value hides both.
            if (Public.multilingual == 1)
            {  //开启
                spLanguage.Visibility = Visibility.Visible;
                languageline.Visibility = Visibility.Visible;
            }
            else
            {
                spLanguage.Visibility = Visibility.Collapsed;
                languageline.Visibility = Visibility.Collapsed;
            }
            #region 添加数据
            // Each block below mirrors one global flag into its private bool and shows the
            // matching label or on/off image. All four toggle images use the same on.png/off.png
            // pair.
            if (Public.isFullKeyboard)
            {
              
                FullKeyBoardBool = true;
                txtblding1.Text = Application.Current.TryFindResource("str_Keyboardmode").ToString();
            }
            else
            {
                FullKeyBoardBool = false;
                txtblding1.Text = Application.Current.TryFindResource("str_Touchscreenmode").ToString();
            }

            if (getfromWindowFlagClass.FuPingOpenFlag)
            {
                FupingBool = true;
                imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));

            }
            else
            {
                FupingBool = false;
                imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            if (Public.isAutoCOReminding)
            {
                AutoCORemindingBool = true;
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));

            }
            else
            {
                AutoCORemindingBool = false;
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            if (Public.isWXReminding)
            {
                WXRemindingBool = true;
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                WXRemindingBool = false;
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            if (Public.isTakeOutFoodVoice)
            {
                TakeOutFoodVoiceBool = true;
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));

            }
            else
            {
                TakeOutFoodVoiceBool = false;
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            #endregion

            // txtblding7 holds the current language name. The language picker later compares each
            // entry's name against this text to mark the current one.
            txtblding7.Text = Public.LanguageName;
            if (Public.isFullKeyboard)
            {
                txtblding1.Text = Application.Current.TryFindResource("str_Keyboardmode").ToString();
            }
            else
            {
                txtblding1.Text = Application.Current.TryFindResource("str_Touchscreenmode").ToString();
            }
             // Runs LoadLoc at Background priority, after work the dispatcher ranks higher,
             // passing the static location list as its argument. A null list makes LoadLoc throw
             // at Count, and its catch logs the error.
             grdMain.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadLocDelegate(LoadLoc), BasicsStaticInformationClass.businesslocList);
         }

        /// <summary>
        /// Signature matching LoadLoc, so that BeginInvoke can pass the list through.
        /// </summary>
        private delegate void LoadLocDelegate(List<businessloc> JsonModellist);
        /// <summary>
        /// Builds the location checkboxes from a space-separated list of selected ids. Example: a
        /// setting of "3 7" gives ids ["3","7"], leaves AllcheckBox unchecked and checks only the
        /// boxes whose Tag is 3 or 7. An empty or null setting checks everything.
        /// </summary>
        private void LoadLoc(List<businessloc> JsonModellist)
        {
            try
            {   
                string[] ids;
                // A value made only of spaces is not treated as empty here. Split returns empty
                // entries, so ids.Length is non-zero and AllcheckBox is left unchecked.
                if (Public.GetSelectLocs != "" && Public.GetSelectLocs != null)
                {
                    ids = Public.GetSelectLocs.Split(' ');
                }
                else
                {
                    ids = new string[] { };
                }
                // Split always returns at least one element, so Length is 0 only when the setting
                // was empty or null.
                if (ids.Length == 0)
                {
                    AllcheckBox.IsChecked = true;
                }
                else
                {
                    AllcheckBox.IsChecked = false;
                }

                int count = JsonModellist.Count;
                if (count > 0)
                {                  
                    // Each location becomes one checkbox. Content shows blname and Tag holds blid;
                    // btn_ok later reads Tag back as the saved id.
                    foreach (businessloc model in JsonModellist)
                    {
                        Loc_CheckBox = new CheckBox();
                        Loc_CheckBox.Content = model.blname;
                        Loc_CheckBox.Tag = model.blid;
                        Loc_CheckBox.FontSize = 20;
                        // FindResource throws if the style cannot be found; the catch below logs
                        // that and stops adding boxes.
                        Loc_CheckBox.Style = (Style)this.FindResource("cb_modeset");
                        Loc_CheckBox.Margin = new Thickness(0, 15, 20, 0);
                        // The Click event fires for user clicks, not for setting IsChecked in
                        // code, so checkBoxIschecked does not trigger this handler.
                        Loc_CheckBox.Click += new RoutedEventHandler(Loc_CheckBox_Click);
                       
                        if (ids.Length == 0)
                        {
                            Loc_CheckBox.IsChecked = true;
                        }
                        else if (ids.Contains(Loc_CheckBox.Tag.ToString()))
                        {
                           
                            Loc_CheckBox.IsChecked = true;
                        }
                        WPLoc.Children.Add(Loc_CheckBox);


                    }
                }
                

            }
            catch (Exception ex)
            {
                // Any failure while building is logged under the str_Setting category, and the
                // boxes added before it remain.
                Api.WriteLog(Application.Current.TryFindResource("str_Setting").ToString(), "LoadLoc出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Unchecking any single location also unchecks AllcheckBox. Checking every box by hand
        /// does not re-check it; btn_ok detects that case through allbo instead.
        /// </summary>
        void Loc_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var loc_checkbox = sender as CheckBox;
            if (!(bool)loc_checkbox.IsChecked)
            {
                if ((bool)AllcheckBox.IsChecked)
                {
                    AllcheckBox.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Escape closes the window only in full-keyboard mode. The close handler is passed nulls
        /// because it does not use its arguments.
        /// </summary>
        private void ModeSetting_KeyDown(object sender, KeyEventArgs e)
        {     
            if (Public.isFullKeyboard&&e.Key == Key.Escape)
            {
                this.ImgClose_MouseDown(null, null);
            }
           
        }

        //关闭页面
        private void ImgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // Sets the shared refresh flag only when multilingual is on. The toggles and the
            // language and mode choices were already saved when clicked, so DialogResult false
            // does not undo them.
            if (Public.multilingual == 1) { Public.RefreshBool = 1; }
            // Setting DialogResult is only valid for a window shown with ShowDialog; WPF throws
            // InvalidOperationException otherwise.
            DialogResult = false;
            
            this.Close();
        }
        //关闭页面
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the location checkboxes and drops references to the named elements. Every
            // exception is caught and ignored, so unloading never raises errors.
            try
            {
                WPLoc.Children.Clear();
                this.imgClose = null;
                this.lblTitle = null;
                this.lbl1 = null;
                this.lbl2 = null;
                this.lbl3 = null;
                this.lbl4 = null;
                this.lbl5 = null;
                this.lbl6 = null;
                this.spFullKeyboard = null;
                this.spFuping = null;
                this.spMain = null;
                this.spWXReminding = null;
                this.spAutoCOReminding = null;
                this.spLoc = null;
                this.spTakeOutFood = null;
                this.Loc_CheckBox = null;
                this.btn_cancel = null;
                this.btn_ok = null;
                this.grdMain = null;
                this.AllcheckBox = null;
                this.tbname = null;
                this.label1 = null;
                this.txtTableNo = null;
                this.btnbinding = null;
                this.imgbingdingHelp = null;
                this.txtbindingHelp = null;

                this.imgbingdingHelp1 = null;
                this.txtbindingHelp0 = null;
                this.txtbindingHelp1 = null;
                this.txtbindingHelp2 = null;
                this.txtbindingHelp3 = null;
                this.txtbindingHelp4 = null;
                this.btnbindingHelp = null;
                this.CallingDeviceCls = null;
                this.calculator1 = null;
                grdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns to the main panel and restores the title. Checkbox changes made in the location
        /// panel stay in the UI but are not saved until btn_ok.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {

            spMain.Visibility = Visibility.Visible;
            gdCallingDevice.Visibility = Visibility.Collapsed;
            gdCallingDeviceHelp.Visibility = Visibility.Collapsed;
            gdSpLoc.Visibility = Visibility.Collapsed;
            gdLanguage.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
            lblTitle.Content = Application.Current.TryFindResource("str_Setting").ToString();
        }

        /// <summary>
        /// Builds the id string for the location setting. Example: with Tags 1, 2 and 3 and only 1
        /// and 3 checked, ids is "1 3" and allbo is false. With all three checked by hand, ids is
        /// "1 2 3" but allbo stays true, so "" is saved.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            #region 保存显示营业区
            bool allbo = true;
            string ids = "";
            // When AllcheckBox is checked the loop is skipped, ids stays "" and allbo stays true,
            // so the saved value means all locations.
            if (!(bool)AllcheckBox.IsChecked)
            {

                for (int i = 0; i < WPLoc.Children.Count; i++)
                {
                    CheckBox checkBox = new CheckBox();
                 
                        checkBox = WPLoc.Children[i] as CheckBox;
                    if (checkBox != null)
                    {
                        // The first child is added without a leading space and later ones with
                        // one. If the first is unchecked and the second, Tag 2, is checked, ids is
                        // " 2", and Trim removes the space before saving.
                        if (i == 0)
                        {
                            if ((bool)checkBox.IsChecked)
                            {
                                ids = ids + checkBox.Tag.ToString();
                            }
                            else
                            {
                                allbo = false;
                            }
                        }
                        else
                        {
                            if ((bool)checkBox.IsChecked)
                            {
                                ids = ids + " " + checkBox.Tag.ToString();
                            }
                            else
                            {
                                allbo = false;
                            }
                        }
                    }
                }
            }
            // Nothing checked while AllcheckBox is off shows a toast and returns, keeping the
            // window open with nothing saved.
            if (ids.Trim().Length == 0)
            {
                if (!(bool)AllcheckBox.IsChecked)
                {
                    Toast.makeText(grdMain, Application.Current.TryFindResource("str_Pleaseselectatleastoneoperatingdistrict").ToString()).show();
                    return;
                }
            }
            // allbo stays true only if no box was found unchecked. The full set is then stored as
            // "", matching how LoadLoc reads an empty setting.
            if (allbo)
            {
                ids = "";
            }
            // Flags other code to refresh, then stores the trimmed ids both in the global and in
            // the config file.
            Public.RefreshBool = 1;
            Public.GetSelectLocs = ids.Trim();
            // The getSelectLoc key must already exist in appSettings. RefreshSection makes later
            // ConfigurationManager.AppSettings reads return the saved value instead of a cached
            // one.
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            cfg.AppSettings.Settings["getSelectLoc"].Value = ids.Trim();
            cfg.Save();
            ConfigurationManager.RefreshSection("appSettings");
            #endregion

            // Tells the ShowDialog caller that the settings were accepted, and closes.
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Copies AllcheckBox's new state to every location box. Because those changes are made in
        /// code, Loc_CheckBox_Click does not run for them.
        /// </summary>
        private void AllcheckBox_Click(object sender, RoutedEventArgs e)
        {
            var allcheckbox = sender as CheckBox;
            if (allcheckbox.IsChecked == true)
            {
                checkBoxIschecked(true);
            }
            else
            {
                checkBoxIschecked(false);
            }
        }
        /// <summary>
        /// Skips any child of WPLoc that is not a CheckBox.
        /// </summary>
        private void checkBoxIschecked(bool boolflag)
        {
            CheckBox checkBox = new CheckBox();
            for (int i = 0; i < WPLoc.Children.Count; i++)
            {
                checkBox = WPLoc.Children[i] as CheckBox;
                if (checkBox != null)
                {
                    checkBox.IsChecked = boolflag;
                }
            }
            checkBox = null;
        }
        /// <summary>
        /// Switches to the calling-device binding panel and sets its title. Any exception is
        /// ignored.
        /// </summary>
        private void txtblding0_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                
                spMain.Visibility = Visibility.Collapsed;
                gdCallingDevice.Visibility = Visibility.Visible;
                gdCallingDeviceHelp.Visibility = Visibility.Collapsed;
                gdLanguage.Visibility = Visibility.Collapsed;
                zhezhao.Visibility = Visibility.Collapsed;
                lblTitle.Content = Application.Current.TryFindResource("str_CallRingBindingTable").ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Edits tbname at the caret, but only while txtTableNo has focus; otherwise keys do
        /// nothing. Example: text "12" with the caret at 1 and key "5" gives "152" with the caret
        /// at 2. Key "00" instead gives "1002" with the caret at 3.
        /// </summary>
        private void Calculator1_NumClick(object sender, CalculatorArgs e)
        {

            
            // tbname is always txtTableNo here, so the focus checks below and the edits target the
            // same box.
            if (tbname == null)
            {
                tbname = txtTableNo;
            }

            int index;
            string keyValue;
            #region 账户更新虚拟键盘
            keyValue = e.Num;
            // An empty Num ends the handler before the switch, so even Delete and DeleteAll do
            // nothing without a value.
            if (string.IsNullOrEmpty(keyValue))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    if (txtTableNo.IsFocused)
                    {
                        // Replaces the current selection, if any, with the key value.
                        index = tbname.SelectionStart;
                        tbname.Text = tbname.Text.Substring(0, index) + keyValue +
                                      tbname.Text.Substring(index + tbname.SelectedText.Length);
                        // "00" moves the caret two places; every other key value moves it one.
                        if (keyValue == "00")
                        {
                            index = index + 2;
                        }
                        else
                        {
                            index++;
                        }
                        // Focus and Select put the caret just after the inserted text. Changing
                        // Text also raises txtTableNo_TextChanged, which checks the format.
                        tbname.Focus();
                        tbname.Select(index, 0);
                        return;
                    }
                    break;
                case CalculatorKeyType.Delete:
                    if (txtTableNo.IsFocused)
                    {
                        index = tbname.SelectionStart;
                        // With a selection, Delete removes the selection; otherwise it removes the
                        // character before the caret. Example: "152" with the caret at 2 gives
                        // start 1, text "12" and the caret at 1.
                        int start = tbname.SelectedText.Length > 0 ? index : index - 1;
                        // At caret 0 with no selection nothing is removed, which avoids a start of
                        // -1.
                        if (index != 0 || tbname.SelectedText.Length > 0)
                        {
                            tbname.Text = tbname.Text.Substring(0, start) +
                                          tbname.Text.Substring(index + tbname.SelectedText.Length);

                            tbname.Focus();
                            tbname.Select(start, 0);
                        }
                        return;
                    }
                    break;
                case CalculatorKeyType.Blank:
                case CalculatorKeyType.Hide:
                    break;
                
                // Clears the whole box, not just the selection.
                case CalculatorKeyType.DeleteAll:
                    if (txtTableNo.IsFocused)
                    {
                       
                        txtTableNo.Clear();
                        
                    }
                    break;
            }
            #endregion
            
        }




        private void txtTableNo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Routes calculator input to this box and selects all of it, so the next key replaces the
        /// old table number.
        /// </summary>
        private void txtTableNo_GotFocus(object sender, RoutedEventArgs e)
        {
            tbname = txtTableNo;
            var textBox = sender as TextBox;
            textBox.SelectAll();
            textBox.PreviewMouseDown -= new MouseButtonEventHandler(txtTableNo_PreviewMouseDown);
        }

        /// <summary>
        /// Non-blank text that Patterns.IsNumber rejects shows a toast on every change. The text
        /// itself is kept as entered.
        /// </summary>
        private void txtTableNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtTableNo.Text.Trim())&&!Patterns.IsNumber(txtTableNo.Text.ToString().Trim()))
            {
                Toast.makeText(grdMain, Application.Current.TryFindResource("str_Theenteredtablenumberisnotinthecorrectformat").ToString()).show();
              
            }
        }

        private void txtTableNo_LostFocus(object sender, RoutedEventArgs e)
        {
            var txtTableNo = sender as TextBox;
            txtTableNo.PreviewMouseDown += new MouseButtonEventHandler(txtTableNo_PreviewMouseDown);
        }

        /// <summary>
        /// Needs at least one device in getCallingDeviceCls and binds the trimmed table number to
        /// the first one only. Blank input shows a toast and returns.
        /// </summary>
        private void btnbinding_Click(object sender, RoutedEventArgs e)
        {
            try { 
                if (BasicsStaticInformationClass.getCallingDeviceCls.Count > 0)
                {
                    if (txtTableNo.Text.Trim().Length==0)
                    {
                        Toast.makeText(grdMain, Application.Current.TryFindResource("str_Pleaseenterthetablenumber").ToString()).show();
                        return;
                    }
                    string errMsg="";
                   // CallingTableNo reports failure through errMsg; an empty errMsg after the call
                   // counts as success.
                   CallingDeviceCls.CallingTableNo(BasicsStaticInformationClass.getCallingDeviceCls[0],txtTableNo.Text.Trim(), ref errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        // The toasts are queued on the dispatcher instead of shown inline.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(grdMain, errMsg).show();
                        }));
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(grdMain, Application.Current.TryFindResource("str_Bindingsuccess").ToString()).show();
                        }));
                    }
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Toast.makeText(grdMain, "未设置呼叫器设备").show();
                    }));
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the binding instructions panel in place of the binding panel and changes the title
        /// to match.
        /// </summary>
        private void txtbindingHelp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            gdCallingDeviceHelp.Visibility = Visibility.Visible;
            spMain.Visibility = Visibility.Collapsed;
            gdCallingDevice.Visibility = Visibility.Collapsed;
            gdLanguage.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
            lblTitle.Content =   Application.Current.TryFindResource("str_Bindingoperationinstructions").ToString() ;
        }

        /// <summary>
        /// Goes back from the instructions to the binding panel. Focusing txtTableNo selects its
        /// text through GotFocus, ready for calculator input.
        /// </summary>
        private void btnbindingHelp_Click(object sender, RoutedEventArgs e)
        {
            gdCallingDeviceHelp.Visibility = Visibility.Collapsed;
            spMain.Visibility = Visibility.Collapsed;
            gdCallingDevice.Visibility = Visibility.Visible;
            gdLanguage.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
            txtTableNo.Focus();
            lblTitle.Content = Application.Current.TryFindResource("str_CallRingBindingTable").ToString() ;
        }

        /// <summary>
        /// Shows the location checkbox panel. Its title is a fixed string, not a resource lookup.
        /// </summary>
        private void txtblding5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            spMain.Visibility = Visibility.Collapsed;
            gdCallingDevice.Visibility = Visibility.Collapsed;
            gdCallingDeviceHelp.Visibility = Visibility.Collapsed;
            gdLanguage.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
            gdSpLoc.Visibility = Visibility.Visible;

            lblTitle.Content = "POS显示营业区设置";
        }

        /// <summary>
        /// Fetches the language list from the server on the UI thread. Adds one LanguageControl per
        /// entry, keeping the entry in Tag for LanguageCtl_MouseLeftButtonUp. It then marks the
        /// current language and sets up paging in pages of three.
        /// </summary>
        private void txtblding7_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                List<GetLanguageInfo> JsonModellist = GetLanguageList();
                // An empty list, whether from a server error or an exception in GetLanguageList,
                // shows a toast and opens nothing.
                if (JsonModellist.Count > 0)
                {
                    // Clears the list and resets paging first, so opening the picker again does
                    // not duplicate entries.
                    gdLanguageOrFullKey();
                    LanguageControl languageControl;
                    for (var i = 0; i < JsonModellist.Count; i++)
                    {
                        languageControl = new LanguageControl(JsonModellist[i].langname, true, false);
                        languageControl.Tag = JsonModellist[i];
                        languageControl.MouseLeftButtonUp += new MouseButtonEventHandler(LanguageCtl_MouseLeftButtonUp);
                        this.WPLanguaeList.Children.Add(languageControl);
                    }
                    //判断是否展示上下页
                    int count = WPLanguaeList.Children.Count;
                    // Paging controls appear only when there are more than three entries, one
                    // page.
                    if (count > 3)
                    {
                        //显示上下页
                        spPage.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        //隐藏上下页
                        spPage.Visibility = Visibility.Collapsed;
                    }

                    // Ceiling division. Example: 7 entries gives 7/3 = 2 with a remainder, so
                    // pageCount is 3. Height then becomes 540, so the 180-pixel steps of the
                    // up/down handlers can reach the last page.
                    pageCount = count % 3 == 0 ? count / 3 : count / 3 + 1;
                    this.WPLanguaeList.Height = 180 * pageCount;
                    foreach (LanguageControl control in this.WPLanguaeList.Children)
                    {
                        // The entry whose LanguagesName text equals the current label gets the
                        // highlight colour and its tick image shown.
                        TextBlock textBlock = control.FindName("LanguagesName") as TextBlock;
                        if (textBlock != null && textBlock.Text.ToString() == txtblding7.Text.ToString())
                        {
                            textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                            Image img = control.FindName("imgGou") as Image;
                            if (img != null)
                            {
                                img.Visibility = Visibility.Visible;
                            }
                        }
                    }
                    //滚动条回到顶部
                    scroWrap.ScrollToHome();
                   
                    // Starts at the first page, e.g. "1/3".
                    lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                }
                else
                {
                    Toast.makeText(grdMain, Application.Current.TryFindResource("str_TrySynchronize").ToString()).show();
                    return;
                }


            }
            catch (Exception ex)
            {
                // Failures are logged through WriteLog under its fixed category.
                WriteLog("txtblding7_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 语言切换
        /// </summary>
        private void gdLanguageOrFullKey() {
            // Shows the overlay and the shared list panel over the main panel and hides the other
            // sub-panels. It then resets the paging state that up/down rely on, so both the
            // language and keyboard-mode pickers start from an empty list on page 1.
            zhezhao.Visibility = Visibility.Visible;
            gdLanguage.Visibility = Visibility.Visible;
            gdLanguage.Opacity = 0.7;
            spMain.Visibility = Visibility.Visible;
            gdCallingDevice.Visibility = Visibility.Collapsed;
            gdCallingDeviceHelp.Visibility = Visibility.Collapsed;
            gdSpLoc.Visibility = Visibility.Collapsed;
            //回到第一页
            pageNum = 1;
            OffsetHeightForDishe = 0;
            this.WPLanguaeList.Children.Clear();
        }
        /// <summary>
        /// Posts "language.base" and parses the reply from errMsg as JSON with code, msg and list
        /// fields. Only code "0" yields entries. Any other code is logged and an empty list is
        /// returned, and so is any exception, such as a reply that is not JSON.
        /// </summary>
        private List<GetLanguageInfo> GetLanguageList()
        {
            string errMsg = string.Empty;
            List<GetLanguageInfo> JsonModellist = new List<GetLanguageInfo>();
            try
            {
                #region 获取语言列表信息
                dishesApiClass.WebPostOut(null, "language.base", 0, out errMsg);
                JObject jo = (JObject)JsonConvert.DeserializeObject(errMsg);
                string msg = jo["msg"].ToString();
                string code = jo["code"].ToString();
                if (code == "0")
                {
                    string listJson = jo["list"].ToString();
                    JsonModellist = Classloc.DeserializeJsonToList<GetLanguageInfo>(listJson);
                }
                else
                {
                    WriteLog("language.base出错:" + errMsg);
                }
                #endregion
            }
            catch (Exception ex)
            {
                WriteLog("language.base出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
            return JsonModellist;
        }
        /// <summary>
        /// Writes to Api.WriteLog under one fixed category, used by the language code here.
        /// </summary>
        private void WriteLog(string content)
        {

            Api.WriteLog("同步", content);
        }
        /// <summary>
        /// Hides the picker, then runs the server call in a Task while the UI thread waits on
        /// Result. On code "0" it loads the chosen language and returns
        /// "modeLabel&amp;languageName", which is split to refresh both labels. Any other code
        /// returns "" and leaves the labels unchanged.
        /// </summary>
        private void LanguageCtl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var languageControl = sender as LanguageControl;
            string msg = "";
            string code = "";
            string languagename = "";
            string txtblding = "";
            if (languageControl != null)
            { try
                {
                    GetLanguageInfo getLanguageInfo = languageControl.Tag as GetLanguageInfo;
                    zhezhao.Visibility = Visibility.Collapsed;
                    gdLanguage.Visibility = Visibility.Collapsed;
                    Task<string> t2 = new Task<string>(() =>
                    {
                        var result = dishesApiClass.SendLanguage(Public.LoginNo, Public.usermode, getLanguageInfo.languageid);
                        msg = result.msg;
                        code = result.code;
                        if (code == "0")
                        {

                            languagename = getLanguageInfo.langname;
                            // LoadLanguage receives the name, the id as text, and the language and
                            // country values from the selected entry.
                            BasicsStaticInformationClass.LoadLanguage(getLanguageInfo.langname, getLanguageInfo.languageid.ToString(), getLanguageInfo.language, getLanguageInfo.country);
                            if (Public.isFullKeyboard)
                            {
                                // The label is looked up after LoadLanguage, so it comes from
                                // whatever resources that call has put in place.
                                txtblding = Application.Current.TryFindResource("str_Keyboardmode").ToString();
                            }
                            else
                            {
                                txtblding = Application.Current.TryFindResource("str_Touchscreenmode").ToString();
                            }
                            return txtblding + "&" + languagename;

                        }
                        else
                        {
                            MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                            msgBox.Owner = this;
                            msgBox.ShowInTaskbar = false;
                            msgBox.ShowDialog();
                            return "";
                        }
                    });
                    t2.Start();
                    // Result blocks until the task ends. An exception inside the task comes out
                    // here wrapped in an AggregateException, which the catch below logs.
                    if (t2.Result != "")
                    {
                        string[] str = t2.Result.Split('&');
                        txtblding7.Text = str[1];
                        txtblding1.Text = str[0];
                    }
                    t2.Dispose();
                }
                catch(Exception ex) {
                    WriteLog("user.modeSetting出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Flips the flag, swaps the image, and stores "True" or "False" under fupingOpened. Unlike
        /// the other three toggles, every exception here is caught and ignored.
        /// </summary>
        private void imgFuPing_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (FupingBool)
                {
                    imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                    FupingBool = false;
                }
                else
                {
                    imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                    FupingBool = true;
                }
                getfromWindowFlagClass.FuPingOpenFlag = FupingBool;
                Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                cfg.AppSettings.Settings["fupingOpened"].Value = FupingBool.ToString();
                cfg.Save();
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 微信提醒
        /// </summary>       
        private void imgWXReminding_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Flips the flag, updates the image and Public.isWXReminding, and stores the bool's
            // text under WXReminding in appSettings. That key must already exist.
            if (WXRemindingBool)
            {
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                WXRemindingBool = false;
            }
            else
            {
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                WXRemindingBool = true;
            }
            Public.isWXReminding = WXRemindingBool;
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            cfg.AppSettings.Settings["WXReminding"].Value = WXRemindingBool.ToString();
            cfg.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// 自动结账提醒
        /// </summary>       
        private void imgAutoCOReminding_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as the other toggles, stored under the AutoCheckOutReminding key.
            if (AutoCORemindingBool)
            {
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                AutoCORemindingBool = false;
            }
            else
            {
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                AutoCORemindingBool = true;
            }
            Public.isAutoCOReminding = AutoCORemindingBool;
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            cfg.AppSettings.Settings["AutoCheckOutReminding"].Value = AutoCORemindingBool.ToString();
            cfg.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }
        /// <summary>
        /// 外卖语音提醒
        /// </summary>      
        private void imgTakeOutFood_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as the other toggles, stored under the TakeOutFoodVoice key.
            if (TakeOutFoodVoiceBool)
            {
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                TakeOutFoodVoiceBool = false;
            }
            else
            {
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                TakeOutFoodVoiceBool = true;
            }
            Public.isTakeOutFoodVoice = TakeOutFoodVoiceBool;
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            cfg.AppSettings.Settings["TakeOutFoodVoice"].Value = TakeOutFoodVoiceBool.ToString();
            cfg.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Fills the shared list with two entries: touchscreen with Tag false and keyboard with Tag
        /// true. The third constructor argument is true only on the entry matching the current
        /// mode.
        /// </summary>
        private void txtblding1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            gdLanguageOrFullKey();
            if (Public.isFullKeyboard)
            {
                LanguageControl languageControl = new LanguageControl(Application.Current.TryFindResource("str_Touchscreenmode").ToString(), true, false);
                languageControl.MouseLeftButtonUp += new MouseButtonEventHandler(LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                languageControl.Tag = false;
                this.WPLanguaeList.Children.Add(languageControl);
                languageControl = new LanguageControl(Application.Current.TryFindResource("str_Keyboardmode").ToString(), false, true);
                languageControl.MouseLeftButtonUp += new MouseButtonEventHandler(LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                languageControl.Tag = true;
                this.WPLanguaeList.Children.Add(languageControl);
            }
            else
            {
                LanguageControl languageControl = new LanguageControl(Application.Current.TryFindResource("str_Touchscreenmode").ToString(), true, true);
                languageControl.MouseLeftButtonUp += new MouseButtonEventHandler(LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                languageControl.Tag = false;
                this.WPLanguaeList.Children.Add(languageControl);
                languageControl = new LanguageControl(Application.Current.TryFindResource("str_Keyboardmode").ToString(), false, false);
                languageControl.MouseLeftButtonUp += new MouseButtonEventHandler(LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                languageControl.Tag = true;
                this.WPLanguaeList.Children.Add(languageControl);
            }
            //滚动条回到顶部
            scroWrap.ScrollToHome();
            // Two entries fit in 120 pixels, so paging stays hidden. pageCount is not recomputed
            // here.
            this.WPLanguaeList.Height = 120;

            if (WPLanguaeList.Children.Count>3)
            {
                spPage.Visibility = Visibility.Visible;
            }
            else
            {
                spPage.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The bool in Tag picks the mode, and the label takes the entry's LanguagesName text. The
        /// choice is saved under fullKeyboard. ModeSetting_KeyDown reads Public.isFullKeyboard, so
        /// Escape handling changes at once.
        /// </summary>
        private void LanguageCtlFullKeyBoard_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LanguageControl languageControl = sender as LanguageControl;
            if (languageControl != null)
            {
                if ((bool)languageControl.Tag)
                {
                    FullKeyBoardBool = true;
                }
                else
                {
                    FullKeyBoardBool = false;
                }

                var textBlock = languageControl.FindName("LanguagesName") as TextBlock;
                if (textBlock != null)
                {
                    txtblding1.Text = textBlock.Text.ToString();
                }
                zhezhao.Visibility = Visibility.Collapsed;
                gdLanguage.Visibility = Visibility.Collapsed;
                Public.isFullKeyboard = FullKeyBoardBool;
                Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                cfg.AppSettings.Settings["fullKeyboard"].Value = FullKeyBoardBool.ToString();
                cfg.Save();
                ConfigurationManager.RefreshSection("appSettings");
            }

        }

        /// <summary>
        /// Moves up one 180-pixel page unless already at offset 0. Example: page 3 at offset 360
        /// goes to page 2 at offset 180.
        /// </summary>
        private void up_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", UriKind.Relative));
                if (OffsetHeightForDishe <= 0)
                {
                    return;
                }

                pageNum--;
                lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);

                OffsetHeightForDishe = OffsetHeightForDishe - 180;
                scroWrap.ScrollToVerticalOffset(OffsetHeightForDishe);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves down one page unless the offset has reached ScrollableHeight or pageNum is the
        /// last page. Example: with pageCount 3, presses go 0 to 180 to 360, and a fourth press
        /// stops at the pageNum check.
        /// </summary>
        private void down_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", UriKind.Relative));
                if (OffsetHeightForDishe >= scroWrap.ScrollableHeight)
                {
                    return;
                }
                if (pageNum >= pageCount)
                {
                    return;
                }
                //pageNum < pageCount表示没有到达最终页
                pageNum++;
                lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);

                OffsetHeightForDishe = OffsetHeightForDishe + 180;
                scroWrap.ScrollToVerticalOffset(OffsetHeightForDishe);
            }
            catch (Exception)
            {
            }
        }
    }
}
