/*
 * Runs a WPF settings window with two groups of settings. The first group edits eight dish-type,
 * dish-panel and note-panel layout numbers kept in the exe's appSettings, through an on-screen
 * keypad (cal_tableOpr) placed under whichever box has focus; Check validates the boxes and
 * BtnOk_Click writes them back. The second group drives FunctionControlDemo, a preview grid of
 * function keys, over three tabs: page, row and column counts, key style, and binding a function
 * to a key. FunctionControlDemo raises selection events that ClearM2, ClearM3 and SelectFunction
 * reflect here, while its State, txt_Input and selectFunctionData carry state between handlers.
 * BtnSave_Click and UpdateTemplate_Click call FunctionControlDemo.Save.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.UserOper;
using PelvaVia.Catering.WpfControls;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// CustomSettings.xaml 的交互逻辑
    /// </summary>
    public partial class CustomSettings : Window
    {
        #region Old
        /// <summary>
        /// Set by each of the eight GotFocus handlers to the box that last got focus, and read by
        /// cal_tableOpr_NumClick as the target of keypad input; it stays null until a box is
        /// focused for the first time.
        /// </summary>
        private TextBox txt_Input = null;
        /// <summary>
        /// The key chosen in the function tab, set only by SelectFunction and cleared by ClearM3;
        /// keyNameBtn, otherNameBtn and functionHandle return at once while it is null.
        /// </summary>
        private FunctionControlConfigDataViewModel selectFunctionData;
        public CustomSettings()
        {
            // Runs before Init and LoadInfo because both of them use named XAML elements such as
            // gd_function, tag17 and the eight text boxes.
            InitializeComponent();

            //增加餐桌控件布局设置
            Init();
            // Fills the eight layout boxes from appSettings and then attaches their GotFocus
            // handlers.
            LoadInfo();

            // The page, row and column counts are read from FunctionControlDemo after the first
            // render rather than in the constructor.
            ContentRendered += (s, e) =>
            {
                // Copies FunctionControlData's page, row and column counts into the three text
                // boxes, and the +/- handlers later parse them back.
                InitFunctionControl();
            };
            // The coordinates from FunctionControlDemo are zero-based and shown one-based, so
            // (0,2) reads 【1x3】. Only font sizes 20, 18 and 16 light a button; any other size
            // leaves the buttons as they were.
            FunctionControlDemo.FunctionSelect += (xy, fontSize, canSplit) =>
            {
                // In each handled case the chosen size button gets a #1fae92 border and text, and
                // the other two go back to a #dddddd border and black text, which matches the look
                // ClearM2 sets.
                switch (fontSize)
                {
                    case 20:
                        fontSize20.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        fontSize20.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        fontSize18.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                        fontSize18.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        fontSize16.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                        fontSize16.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        break;
                    case 18:
                        fontSize18.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        fontSize18.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        fontSize20.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                        fontSize20.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        fontSize16.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                        fontSize16.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        break;
                    case 16:
                        fontSize16.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        fontSize16.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        fontSize18.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                        fontSize18.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        fontSize20.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                        fontSize20.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        break;
                    default:
                        break;

                }
                // Split is only lit when the key can be split; it is never greyed here, because
                // ClearM2 already resets it before a new selection.
                if (canSplit)
                {
                    split.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                    split.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                }
                // Merge is greyed on every single-key selection; only FunctionMoreSelect lights
                // it.
                merge.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                merge.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                m2_selectFunction.Text = string.Format("【{0}x{1}】", xy.Item1 + 1, xy.Item2 + 1);
            };

            // A range selection lights only Merge and shows both corners, so (0,0)-(1,2) reads
            // 【1x1 - 2x3】.
            FunctionControlDemo.FunctionMoreSelect += (x, y) =>
            {
                merge.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                merge.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                split.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                split.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                m2_selectFunction.Text = string.Format("【{0}x{1} - {2}x{3}】", x.Item1 + 1, x.Item2 + 1, y.Item1 + 1, y.Item2 + 1);
            };

            // A chosen key fills the function panel through SelectFunction, which also stores it
            // in selectFunctionData.
            FunctionControlDemo.SelectOneFunction += SelectFunction;
            // Changing pages drops the selection, so both the style panel and the function panel
            // are reset.
            FunctionControlDemo.PageClickEvent += () =>
            {
                ClearM2();
                ClearM3();
            };

            // A cancelled selection resets only the style buttons; the function tab's chosen key
            // and its list are left as they were.
            FunctionControlDemo.FunctionCancelSelect += () =>
            {
                ClearM2();
            };
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Rows 17 to 20 of gd_function are the optional deposit and scale rows. Hidden deposit
            // borders first swap rows with the scale borders, so each hidden pair is taken off the
            // end of the row list. Only the row count shrinks; the hidden
            // borders stay as children but are collapsed, and WPF places any child whose row index
            // is past the end into the last row, where a collapsed border takes no space.
            if (Public.IsOpenDeposit == 0)
            {
                //隐藏押金相关设置
                gd_function.RowDefinitions.RemoveAt(gd_function.RowDefinitions.Count - 1);
                // Each RemoveAt takes the current last row, so two calls drop the last two rows
                // whatever their indexes are.
                gd_function.RowDefinitions.RemoveAt(gd_function.RowDefinitions.Count - 1);
                tag17.Visibility = Visibility.Collapsed;
                tag18.Visibility = Visibility.Collapsed;
                // The original rows of tag17 and tag18 are read before they are overwritten, so
                // the swap keeps them. If tag17 to tag20 sit in rows 17 to 20, tag19 and tag20
                // move to 17 and 18, and tag17 and tag18 go to 19 and 20, which the two RemoveAt
                // calls have just cut.
                int row17 = Grid.GetRow(tag17), row18 = Grid.GetRow(tag18);
                Grid.SetRow(tag17, Grid.GetRow(tag19));
                Grid.SetRow(tag18, Grid.GetRow(tag20));
                Grid.SetRow(tag19, row17);
                Grid.SetRow(tag20, row18);
            }

            // The scale rows are hidden unless the first configured scale has brand 1; a null or
            // empty scale list keeps them visible.
            if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0 && Public.gElectronicScaleCls[0].electronicscalebrand != 1)
            {
                //隐藏电子秤品牌为非查克云的设置
                gd_function.RowDefinitions.RemoveAt(gd_function.RowDefinitions.Count - 1);
                // When both this block and the deposit block run, four rows are removed and all of
                // tag17 to tag20 end up collapsed.
                gd_function.RowDefinitions.RemoveAt(gd_function.RowDefinitions.Count - 1);
                tag19.Visibility = Visibility.Collapsed;
                tag20.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 初始化功控
        /// </summary>
        private void InitFunctionControl()
        {
            // Called from ContentRendered and again by ChongZhi_Click after a reset, so the boxes
            // show whatever FunctionControlData holds at that moment.
            this.page.Text = FunctionControlDemo.FunctionControlData.page.ToString();
            this.row.Text = FunctionControlDemo.FunctionControlData.row.ToString();
            this.col.Text = FunctionControlDemo.FunctionControlData.col.ToString();
        }

        private void T1_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling to parent elements; the null check
            // lets the handler also be called directly with null, and the same guard opens most
            // handlers here.
            if (e != null) { e.Handled = true; }
            // The chosen tab gets a 3-pixel #1fae92 bottom border and coloured text; T2 does the
            // same for b2 and t2.
            b1.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            b1.BorderThickness = new Thickness(0, 0, 0, 3);
            t1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));

            b2.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            b2.BorderThickness = new Thickness(0);
            t2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));

            g1.Visibility = Visibility.Visible;
            // Hidden rather than Collapsed, so g2 still keeps its layout space while g1 shows.
            g2.Visibility = Visibility.Hidden;
        }

        private void T2_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            b2.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            b2.BorderThickness = new Thickness(0, 0, 0, 3);
            t2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));

            b1.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            b1.BorderThickness = new Thickness(0);
            t1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));

            g2.Visibility = Visibility.Visible;
            g1.Visibility = Visibility.Hidden;

            // The keypad belongs to the first tab, so it is closed when leaving that tab.
            this.cal_tableOpr.Visibility = Visibility.Collapsed;
        }

        private void LoadInfo()
        {
            // The AppSettings indexer gives null for a key that is missing from the config file.
            txtDishesTypeRows.Text = ConfigurationManager.AppSettings["KCDishesTypeRows"];
            txtDishesTypeColumns.Text = ConfigurationManager.AppSettings["KCDishesTypeColumns"];
            txtDishesTypeButtonHeight.Text = ConfigurationManager.AppSettings["KCDishesTypeButtonHeight"];
            txtDishesPanelRows.Text = ConfigurationManager.AppSettings["KCDishesPanelRows"];
            txtDishesPanelColumns.Text = ConfigurationManager.AppSettings["KCDishesPanelColumns"];
            txtNotePanelRows.Text = ConfigurationManager.AppSettings["KCNotePanelRows"];
            txtNotePanelColumns.Text = ConfigurationManager.AppSettings["KCNotePanelColumns"];
            txtNotePanelButtonHeight.Text = ConfigurationManager.AppSettings["KCNotePanelButtonHeight"];
            // Each box gets its own GotFocus handler; all of them store the box in txt_Input,
            // select its text and place the keypad below it.
            this.txtDishesTypeRows.GotFocus += txtDishesTypeRows_GotFocus;
            this.txtDishesTypeColumns.GotFocus += txtDishesTypeColumns_GotFocus;
            this.txtDishesTypeButtonHeight.GotFocus += txtDishesTypeButtonHeight_GotFocus;
            this.txtDishesPanelRows.GotFocus += txtDishesPanelRows_GotFocus;
            this.txtDishesPanelColumns.GotFocus += txtDishesPanelColumns_GotFocus;
            this.txtNotePanelRows.GotFocus += txtNotePanelRows_GotFocus;
            this.txtNotePanelColumns.GotFocus += txtNotePanelColumns_GotFocus;
            this.txtNotePanelButtonHeight.GotFocus += txtNotePanelButtonHeight_GotFocus;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <returns></returns>
        private bool Check()
        {
            // Each value must be a positive whole number with no leading zero: "" "0" "012" and
            // "-1" are rejected and "12" passes.
            Regex r1 = new Regex(@"^[1-9]\d*$");
            // All eight boxes must pass; one bad value fails the whole check, and then nothing is
            // written.
            if (!r1.IsMatch(txtDishesPanelRows.Text) || !r1.IsMatch(txtDishesPanelColumns.Text) || !r1.IsMatch(txtDishesTypeButtonHeight.Text) ||
                !r1.IsMatch(txtDishesTypeColumns.Text) || !r1.IsMatch(txtDishesTypeRows.Text) || !r1.IsMatch(txtNotePanelButtonHeight.Text) ||
                !r1.IsMatch(txtNotePanelColumns.Text) || !r1.IsMatch(txtNotePanelRows.Text)
            )
            {
                // The toast text is str_RegexNote formatted with the localized words for rows,
                // columns and button height, and it is shown over gdSets.
                Toast.makeText(gdSets, string.Format(Application.Current.TryFindResource("str_RegexNote").ToString(), Application.Current.TryFindResource("str_Rows").ToString(), Application.Current.TryFindResource("str_Columns").ToString(), Application.Current.TryFindResource("str_ButtonHeight").ToString())).show();
                return false;
            }

            return true;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // When Check fails it has already shown its toast, so this method just returns
                // with the window still open.
                if (Check())
                {
                    // Each key must already exist in the exe's appSettings: the indexer returns
                    // null for a missing key, the assignment then throws, and the catch below only
                    // logs it, so the window stays open.
                    Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    cfa.AppSettings.Settings["KCDishesTypeRows"].Value = this.txtDishesTypeRows.Text.ToString();
                    cfa.AppSettings.Settings["KCDishesTypeColumns"].Value = this.txtDishesTypeColumns.Text.ToString();
                    cfa.AppSettings.Settings["KCDishesTypeButtonHeight"].Value = this.txtDishesTypeButtonHeight.Text.ToString();
                    cfa.AppSettings.Settings["KCDishesPanelRows"].Value = this.txtDishesPanelRows.Text.ToString();
                    cfa.AppSettings.Settings["KCDishesPanelColumns"].Value = this.txtDishesPanelColumns.Text.ToString();
                    cfa.AppSettings.Settings["KCNotePanelRows"].Value = this.txtNotePanelRows.Text.ToString();
                    cfa.AppSettings.Settings["KCNotePanelColumns"].Value = this.txtNotePanelColumns.Text.ToString();
                    cfa.AppSettings.Settings["KCNotePanelButtonHeight"].Value = this.txtNotePanelButtonHeight.Text.ToString();
                    // Save writes the changed values into the exe's config file on disk.
                    cfa.Save();
                    // Without the refresh, ConfigurationManager.AppSettings would keep returning
                    // the cached values for the rest of the run.
                    ConfigurationManager.RefreshSection("appSettings");
                    // Closing comes only after both the save and the refresh have run, so an
                    // exception in either one leaves the window open.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // The source, inner exception, message and stack trace go only to the log; the
                // user sees no message.
                WriteLog("BtnOk_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes without touching appSettings, so anything typed into the eight boxes is dropped.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            this.Close();
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        public void WriteLog(string content)
        {
            // Every call is logged under the fixed "错误信息" category.
            Api.WriteLog("错误信息", content);
        }

        private void txtDishesTypeRows_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            // SelectAll makes the first keypad digit replace the whole value, because
            // cal_tableOpr_NumClick replaces the selected text.
            txt_Input.SelectAll();
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtDishesTypeRows_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                // The keypad is placed only when Public.isFullKeyboard is off; otherwise focus
                // changes nothing else here.
                Point relativePoint = new Point(0, 0);
                // TranslatePoint gives the box's top-left corner in gdSets coordinates, which the
                // margin below uses to put the keypad 60 units under the box.
                Point textboxLocation = txtDishesTypeRows.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtDishesTypeRows.ActualWidth;
                double height_textbox = txtDishesTypeRows.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                // For a box at (300, 100) that is 80 wide and 30 high, the keypad margin is left
                // 300 - 80 + 50 = 270 and top 100 + 30 + 60 = 190; the rows boxes add 50 to the
                // left, and the columns and height boxes do not.
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox + 50, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        /// <summary>
        /// Handling the preview event keeps the TextBox from placing the caret where the click was,
        /// so the SelectAll from GotFocus stays; Focus raises GotFocus only if the box is not
        /// already focused.
        /// </summary>
        private void txtDishesTypeRows_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void txtDishesTypeColumns_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            txt_Input.SelectAll();
            // Same flow as the rows box: record the box, select all, then place the keypad.
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtDishesTypeColumns_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                Point relativePoint = new Point(0, 0);
                Point textboxLocation = txtDishesTypeColumns.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtDishesTypeColumns.ActualWidth;
                double height_textbox = txtDishesTypeColumns.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                // Without the extra 50, the same example box gives a left margin of 300 - 80 =
                // 220.
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        private void txtDishesTypeColumns_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void txtDishesTypeButtonHeight_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            txt_Input.SelectAll();
            // Same flow as the other GotFocus handlers, placed for the dish-type button height
            // box.
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtDishesTypeButtonHeight_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                Point relativePoint = new Point(0, 0);
                Point textboxLocation = txtDishesTypeButtonHeight.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtDishesTypeButtonHeight.ActualWidth;
                double height_textbox = txtDishesTypeButtonHeight.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                // Placed with no extra left offset, like the columns boxes.
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        private void txtDishesTypeButtonHeight_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void txtDishesPanelRows_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            txt_Input.SelectAll();
            // Same flow as txtDishesTypeRows_GotFocus, for the dish-panel rows box.
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtDishesPanelRows_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                Point relativePoint = new Point(0, 0);
                Point textboxLocation = txtDishesPanelRows.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtDishesPanelRows.ActualWidth;
                double height_textbox = txtDishesPanelRows.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                // Like the other rows box, this adds 50 to the left margin.
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox + 50, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        private void txtDishesPanelRows_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void txtDishesPanelColumns_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            txt_Input.SelectAll();
            // Same flow for the dish-panel columns box.
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtDishesPanelColumns_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                Point relativePoint = new Point(0, 0);
                Point textboxLocation = txtDishesPanelColumns.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtDishesPanelColumns.ActualWidth;
                double height_textbox = txtDishesPanelColumns.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                // No extra left offset, matching the dish-type columns box.
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        private void txtDishesPanelColumns_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void txtNotePanelRows_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            txt_Input.SelectAll();
            // Same flow for the note-panel rows box.
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtNotePanelRows_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                Point relativePoint = new Point(0, 0);
                Point textboxLocation = txtNotePanelRows.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtNotePanelRows.ActualWidth;
                double height_textbox = txtNotePanelRows.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                // The third rows box, again with the extra 50 on the left.
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox + 50, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        private void txtNotePanelRows_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void txtNotePanelColumns_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            txt_Input.SelectAll();
            // Same flow for the note-panel columns box.
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtNotePanelColumns_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                Point relativePoint = new Point(0, 0);
                Point textboxLocation = txtNotePanelColumns.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtNotePanelColumns.ActualWidth;
                double height_textbox = txtNotePanelColumns.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        private void txtNotePanelColumns_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void txtNotePanelButtonHeight_GotFocus(object sender, RoutedEventArgs e)
        {
            //----------清除第二次你点击的操作 - --------
            txt_Input = sender as TextBox;
            txt_Input.SelectAll();
            // Same flow for the note-panel button height box, the last of the eight.
            txt_Input.PreviewMouseDown -= new MouseButtonEventHandler(txtNotePanelButtonHeight_PreviewMouseDown);
            //----------end ---------------
            if (!Public.isFullKeyboard)
            {
                Point relativePoint = new Point(0, 0);
                Point textboxLocation = txtNotePanelButtonHeight.TranslatePoint(relativePoint, gdSets);

                double width_textbox = txtNotePanelButtonHeight.ActualWidth;
                double height_textbox = txtNotePanelButtonHeight.ActualHeight;

                this.cal_tableOpr.Visibility = Visibility.Visible;
                // No extra left offset, like the other height box.
                this.cal_tableOpr.Margin = new Thickness(textboxLocation.X - width_textbox, textboxLocation.Y + height_textbox + 60, 0, -500);
            }
        }

        private void txtNotePanelButtonHeight_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            TextBox box = sender as TextBox;
            box.Focus();
        }

        #region 计算器开始

        private void cal_tableOpr_CloseClick(object sender, EventArgs e)
        {
            // Hidden here, and Collapsed in SubmitClick and T2_MouseLeftButtonUp; either way the
            // next GotFocus sets it back to Visible and moves it.
            this.cal_tableOpr.Visibility = Visibility.Hidden;
            // Moving focus to BtnOk takes it off the text box, so tapping the same box again
            // raises GotFocus and reopens the keypad.
            this.BtnOk.Focus();
        }

        private void cal_tableOpr_SubmitClick(object sender, EventArgs e)
        {
            // Same as closing, but the keypad is collapsed rather than hidden.
            this.BtnOk.Focus();
            // No validation runs here, because each key has already edited txt_Input directly; the
            // values are checked only by Check from BtnOk_Click.
            this.cal_tableOpr.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Keypad input goes to whichever box last got focus (txt_Input); with none focused the key
        /// is ignored.
        /// </summary>
        private void cal_tableOpr_NumClick(object sender, CalculatorArgs e)
        {
            // No box has had focus yet, so there is nowhere to put the key.
            if (txt_Input == null) return;

            int index;
            //点击的内容
            string num = e.Num;
            // A key with no text is ignored whatever its type.
            if (string.IsNullOrEmpty(num)) return;

            CalculatorKeyType keyType = e.KeyType;
            // Only Num and Delete keys change the text; any other key type falls through to
            // default and does nothing.
            switch (keyType)
            {
                case CalculatorKeyType.Num://数字键盘完整键
                    // The key replaces the selected text at the caret. For "12" with the caret at
                    // 1 and nothing selected, "3" gives "132" and the caret moves to 2; "00" moves
                    // it two places, because two characters were inserted.
                    index = txt_Input.SelectionStart;
                    txt_Input.Text = txt_Input.Text.Substring(0, index) + num + txt_Input.Text.Substring(index + txt_Input.SelectedText.Length);
                    if (num == "00")
                    {
                        index = index + 2;
                    }
                    else
                    {
                        index = index + 1;
                    }
                    // Focus comes back before Select so the caret shows in the box and the next
                    // key lands in the same place.
                    txt_Input.Focus();
                    txt_Input.Select(index, 0);
                    break;

                case CalculatorKeyType.Delete://数字键盘左侧删除
                    // With a selection, Delete removes only the selection; without one it removes
                    // the character before the caret. At caret 0 with nothing selected it does
                    // nothing, which keeps Substring from getting -1.
                    index = txt_Input.SelectionStart;
                    // For "123" with the caret at 2 and nothing selected, _index is 1 and the text
                    // becomes "1" + "3" = "13", with the caret left at 1; with "2" selected (start
                    // 1), _index stays 1 and the result is also "13".
                    int _index = txt_Input.SelectedText.Length > 0 ? index : index - 1;
                    if (index != 0 || txt_Input.SelectedText.Length > 0)
                    {
                        txt_Input.Text = txt_Input.Text.Substring(0, _index) + txt_Input.Text.Substring(index + txt_Input.SelectedText.Length);
                        txt_Input.Focus();
                        txt_Input.Select(_index, 0);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion 计算器结束

        #endregion Old

        #region New

        private void A1_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Tapping the tab already open does nothing, so the panel state is not reset.
            if (m1.Visibility == Visibility.Visible)
                return;
            a1.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            a1.Margin = new Thickness(0, 0, 0, -1);
            a11.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            a2.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eef1f5"));
            a2.Margin = new Thickness(0);
            a22.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9d9d9d"));
            a3.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eef1f5"));
            a3.Margin = new Thickness(0);
            a33.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9d9d9d"));
            m1.Visibility = Visibility.Visible;
            m2.Visibility = Visibility.Hidden;
            m3.Visibility = Visibility.Hidden;
            down1.Visibility = Visibility.Hidden;
            down2.Visibility = Visibility.Hidden;
            // State tells FunctionControlDemo which tab is active: 0 layout, 1 key style, 2 key
            // function. ChongZhi_Click relies on the same values.
            FunctionControlDemo.State = 0;
            // ClearLabelBorder on FunctionControlDemo is called on every tab change, before this
            // window resets its own panels.
            FunctionControlDemo.ClearLabelBorder();
            // The page, row and column counts are reloaded, so unapplied +/- changes are dropped
            // when coming back to this tab.
            this.page.Text = FunctionControlDemo.FunctionControlData.page.ToString();
            this.row.Text = FunctionControlDemo.FunctionControlData.row.ToString();
            this.col.Text = FunctionControlDemo.FunctionControlData.col.ToString();
            // Only the style panel is reset here; selectFunctionData stays set until ClearM3 runs
            // when the function tab is opened again.
            ClearM2();
        }

        private void A2_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            if (m2.Visibility == Visibility.Visible)
                return;
            a2.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            a2.Margin = new Thickness(0, 0, 0, -1);
            a22.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            a1.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eef1f5"));
            a1.Margin = new Thickness(0);
            a11.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9d9d9d"));
            a3.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eef1f5"));
            a3.Margin = new Thickness(0);
            a33.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9d9d9d"));
            m2.Visibility = Visibility.Visible;
            m1.Visibility = Visibility.Hidden;
            m3.Visibility = Visibility.Hidden;
            down1.Visibility = Visibility.Visible;
            down2.Visibility = Visibility.Hidden;
            // The counts boxes are not reloaded here, so they still show what they showed when the
            // layout tab was left.
            FunctionControlDemo.State = 1;
            FunctionControlDemo.ClearLabelBorder();
            ClearM2();
        }

        private void A3_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            if (m3.Visibility == Visibility.Visible)
                return;
            a3.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            a3.Margin = new Thickness(0, 0, 0, -1);
            a33.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            a2.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eef1f5"));
            a2.Margin = new Thickness(0);
            a22.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9d9d9d"));
            a1.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eef1f5"));
            a1.Margin = new Thickness(0);
            a11.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9d9d9d"));
            m3.Visibility = Visibility.Visible;
            m2.Visibility = Visibility.Hidden;
            m1.Visibility = Visibility.Hidden;
            down1.Visibility = Visibility.Hidden;
            down2.Visibility = Visibility.Visible;
            FunctionControlDemo.State = 2;
            FunctionControlDemo.ClearLabelBorder();
            // Entering the function tab always drops the earlier key choice and rebuilds the
            // function list in its unbound colours.
            ClearM3();
            // Other-language names are only offered when multilingual is on.
            if (Public.multilingual == 0)
            {
                //隐藏其他语言设置
                otherLanguage.Visibility = Visibility.Hidden;
            }
            else
            {
                //显示其他语言设置
                otherLanguage.Visibility = Visibility.Visible;
            }
        }

        private void PageUp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Page, row and column are each kept between 1 and 9; the text is always set from an
            // int here, so Parse gets digits.
            int pages = int.Parse(page.Text);
            if (pages > 1)
            {
                this.page.Text = (--pages).ToString();
            }
        }

        private void PageDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            int pages = int.Parse(page.Text);
            if (pages < 9)
            {
                // Down raises it: from 8 it goes to 9, and at 9 it stays at 9.
                this.page.Text = (++pages).ToString();
            }
        }

        private void ColUp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Column up and down keep the same 1 to 9 bounds as the page count.
            int cols = int.Parse(col.Text);
            if (cols > 1)
            {
                this.col.Text = (--cols).ToString();
            }
        }

        private void ColDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            int cols = int.Parse(col.Text);
            if (cols < 9)
            {
                this.col.Text = (++cols).ToString();
            }
        }

        private void RowUp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Row up and down use the same bounds again.
            int rows = int.Parse(row.Text);
            if (rows > 1)
            {
                this.row.Text = (--rows).ToString();
            }
        }

        private void RowDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            int rows = int.Parse(row.Text);
            if (rows < 9)
            {
                this.row.Text = (++rows).ToString();
            }
        }

        private void SetPanel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // The counts take effect in the preview only; they are written out by Save.
            FunctionControlDemo.SetPanel(int.Parse(this.page.Text), int.Parse(this.row.Text), int.Parse(this.col.Text));
            // The confirmation dialog opens modally, so the handler returns only after it closes.
            new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Setupsuccessfully").ToString(), 2).ShowDialog();
        }

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // The colour buttons share this handler, so the colour applied is the tapped label's
            // own background.
            var label = sender as Label;
            // Brush.ToString gives the colour in #AARRGGBB form, for example #FF1FAE92.
            FunctionControlDemo.SetBackground(label.Background.ToString());
            ClearM2();
        }

        private void FontSize20_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            var label = sender as Label;
            // The three size buttons share this handler; the size applied is the FontSize of the
            // label that was tapped.
            FunctionControlDemo.SetFontSize((int)label.FontSize);
            ClearM2();
        }

        private void Merge_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Merge and Split act on whatever FunctionControlDemo has selected; ClearM2 then
            // resets this window's style buttons and selection text.
            FunctionControlDemo.Merge();
            ClearM2();
        }

        private void Split_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            FunctionControlDemo.Split();
            ClearM2();
        }

        /// <summary>
        /// Changes only this window's controls: the selection text, the three size buttons, Merge
        /// and Split all go back to #dddddd borders and black text.
        /// </summary>
        private void ClearM2()
        {
            m2_selectFunction.Text = "";
            fontSize20.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            fontSize20.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            fontSize18.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            fontSize18.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            fontSize16.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            fontSize16.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            merge.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            merge.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            split.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            split.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
        }

        /// <summary>
        /// Each list row is a Border whose Tag names a function. Its Grid holds the number label
        /// [0], the name label [1], the key-position label [2] and a Border [3] wrapping the action
        /// label. These indexes must match the XAML.
        /// </summary>
        private void InitFunctionControlList()
        {
            // Every child of gd_function must be a Border with a Tag, the collapsed deposit and
            // scale rows included, or the casts below fail.
            foreach (var item in gd_function.Children)
            {
                Border temp = item as Border;
                temp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F5EFEE"));
                // A function already bound to a key shows its one-based position, is greyed out
                // and offers 解绑; an unbound one offers 绑定 on the red background.
                var t = FunctionControlDemo.FunctionControlData.data.Where(s => s.data == temp.Tag.ToString()).FirstOrDefault();
                if (t != null)
                {
                    (((temp.Child as Grid).Children[2]) as Label).Content = "【" + (t.row + 1) + "x" + (t.col + 1) + "】";

                    //当前绑定的功能，点击后不会出现选中效果，不予提示
                    (((temp.Child as Grid).Children[0]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    (((temp.Child as Grid).Children[1]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    (((temp.Child as Grid).Children[2]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F5EFEE"));

                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Content = "解绑";
                }
                else
                {
                    (((temp.Child as Grid).Children[2]) as Label).Content = "";
                    (((temp.Child as Grid).Children[0]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                    (((temp.Child as Grid).Children[1]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                    (((temp.Child as Grid).Children[2]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));

                    //把操作按钮修复为绑定按钮
                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Content = "绑定";
                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DD4F43"));
                }
            }
        }

        private void keyNameBtn_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Renaming needs a selected key that already has a function bound.
            if (this.selectFunctionData == null)
                return;
            // A name that is only spaces counts as empty and shows m_48.
            if (keyName.Text.Trim() == "")
            {
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_48").ToString(), 2).ShowDialog();
                return;
            }
            // A key with no bound function shows m_49 and keeps its name.
            if (string.IsNullOrEmpty(selectFunctionData.data))
            {
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_49").ToString(), 2).ShowDialog();
                return;
            }
            // Only the single visible name is set; otherName and the other language names are not
            // touched.
            FunctionControlDemo.SetViewName(keyName.Text.Trim());
            new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Setupsuccessfully").ToString(), 2).ShowDialog();
        }

        private void otherNameBtn_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            if (this.selectFunctionData == null)
                return;

            // The dialog starts from the selected key's names; the four names are applied only
            // when it returns true.
            OtherLanguageSettingWindow otherLanguageSettingWindow = new OtherLanguageSettingWindow(selectFunctionData);
            // Owner makes the dialog stay above this window.
            otherLanguageSettingWindow.Owner = this;
            if (otherLanguageSettingWindow.ShowDialog() == true)
            {
                // The four-name overload gets the trimmed zh_cn, zh_tw, en and other texts,
                // including empty ones.
                FunctionControlDemo.SetViewName(otherLanguageSettingWindow.zh_cn.Text.Trim(), otherLanguageSettingWindow.zh_tw.Text.Trim(), otherLanguageSettingWindow.en.Text.Trim(), otherLanguageSettingWindow.other.Text.Trim());
                string joinedNames = "";

                // Non-empty names are joined with "|" in zh_cn, zh_tw, en, other order, so "A",
                // "", "B", "" gives "A|B". The trailing "|" is cut when the last name is empty.
                if (otherLanguageSettingWindow.zh_cn.Text.Trim() != "")
                {
                    joinedNames = otherLanguageSettingWindow.zh_cn.Text.Trim() + "|";
                }
                if (otherLanguageSettingWindow.zh_tw.Text.Trim() != "")
                {
                    joinedNames += otherLanguageSettingWindow.zh_tw.Text.Trim() + "|";
                }
                if (otherLanguageSettingWindow.en.Text.Trim() != "")
                {
                    joinedNames += otherLanguageSettingWindow.en.Text.Trim() + "|";
                }
                if (otherLanguageSettingWindow.other.Text.Trim() != "")
                {
                    joinedNames += otherLanguageSettingWindow.other.Text.Trim();
                }

                // Names "A", "B", "", "" build "A|B|", and TrimEnd turns it into "A|B".
                otherName.Text = joinedNames.TrimEnd('|');
            }
        }

        /// <summary>
        /// Reached through the SelectOneFunction event and again from functionHandle after binding;
        /// it fills the function panel from data and redraws the list.
        /// </summary>
        private void SelectFunction(FunctionControlConfigDataViewModel data)
        {
            // The key position is zero-based in the data and shown one-based.
            this.m3_selectFunction.Text = string.Format("【{0}x{1}】", (data.row + 1), (data.col + 1));
            // The visible name shows in keyName, ready for keyNameBtn to change it.
            keyName.Text = data.viewName;
            string joinedNames = "";
            if (!string.IsNullOrEmpty(data.viewName_zh))
            {
                joinedNames = data.viewName_zh + "|";
            }
            if (!string.IsNullOrEmpty(data.viewName_cht))
            {
                joinedNames += data.viewName_cht + "|";
            }
            if (!string.IsNullOrEmpty(data.viewName_en))
            {
                joinedNames += data.viewName_en + "|";
            }
            if (!string.IsNullOrEmpty(data.viewName_other))
            {
                joinedNames += data.viewName_other;
            }
            // The same joining as otherNameBtn, but on the stored names, so empty or null names
            // are skipped and a trailing "|" is cut.
            otherName.Text = joinedNames.TrimEnd('|');
            // An empty data string means no function is bound: the normal list is shown and
            // anything can be bound.
            if (data.data == "")
            {
                InitFunctionControlList();
                // A key with nothing bound gets the standard list with every unbound row offering
                // 绑定.
                scroll.ScrollToTop();
            }
            else
            {
                // For a bound key every row is greyed, and the bound row swaps grid rows with the
                // one at row 0, so it shows first and lit, with the only active button, which
                // reads 解绑.
                Border BindFunctionListBorder = new Border();
                // Both Borders start as fresh detached Borders, so if no row matches data.data or
                // none sits at row 0, the SetRow calls below touch only these unused Borders.
                Border SelectTagBorder = new Border();
                int SelectTagBorderRow = 0;

                foreach (var item in gd_function.Children)
                {
                    Border temp = item as Border;
                    if (temp.Tag.ToString() == data.data)
                    {
                        BindFunctionListBorder = temp;
                        // The bound row's own grid row is remembered so that the row-0 border can
                        // take its place.
                        SelectTagBorderRow = Grid.GetRow(temp);
                    }
                    if (Grid.GetRow(temp) == 0)
                    {
                        // Whichever border holds row 0 right now is the one that will trade
                        // places.
                        SelectTagBorder = temp;
                    }

                    // Every row is first greyed, the bound one included; the bound row is lit
                    // again after the loop.
                    temp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F5EFEE"));
                    //当前绑定的功能，点击后不会出现选中效果，不予提示
                    (((temp.Child as Grid).Children[0]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    (((temp.Child as Grid).Children[1]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    (((temp.Child as Grid).Children[2]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9a9a9a"));
                    ((((temp.Child as Grid).Children[3]) as Border).Child as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F5EFEE"));
                }
                //修复绑定的功能列表位置
                Grid.SetRow(BindFunctionListBorder, 0);
                // If the bound row sat in row 5, it moves to row 0 and the former row-0 border
                // moves to 5. InitFunctionControlList never resets Grid.Row, so earlier swaps
                // carry into later list orders.
                Grid.SetRow(SelectTagBorder, SelectTagBorderRow);

                // #ECDD8D marks the bound row, against the #F5EFEE of the greyed rows.
                BindFunctionListBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ECDD8D"));

                (((BindFunctionListBorder.Child as Grid).Children[0]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                (((BindFunctionListBorder.Child as Grid).Children[1]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                (((BindFunctionListBorder.Child as Grid).Children[2]) as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                ((((BindFunctionListBorder.Child as Grid).Children[3]) as Border).Child as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                ((((BindFunctionListBorder.Child as Grid).Children[3]) as Border).Child as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DD4F43"));
                // Scrolling to the top brings the bound row into view at its new position 0.
                scroll.ScrollToTop();
            }
            // The selection is stored last, because InitFunctionControlList and the row swap above
            // do not depend on it while the bind and rename handlers do.
            selectFunctionData = data;
        }

        private void ClearM3()
        {
            // Clears the position, name and other-language texts so the panel shows no key.
            m3_selectFunction.Text = "";
            keyName.Text = "";
            otherName.Text = "";
            // With no selection, the bind, rename and language buttons do nothing until a key is
            // picked again.
            selectFunctionData = null;
            // The list is redrawn from FunctionControlData, so bound rows show their positions and
            // 解绑, and unbound rows show 绑定.
            InitFunctionControlList();
            scroll.ScrollToTop();
        }

        private void functionHandle_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // With no key chosen, taps on 绑定 or 解绑 are ignored.
            if (this.selectFunctionData == null)
                return;
            var label = sender as Label;
            // Only a red button reacts; greyed rows keep the F5EFEE background and are skipped.
            // The check needs the upper-case #AARRGGBB form.
            if (label.Background.ToString().ToUpper() == "#FFDD4F43")
            {
                // Which action runs depends on the label's text, not on which row it sits in.
                if (label.Content.ToString() == "绑定")
                {
                    // Label, then its Border, then the row Grid, then the row Border that carries
                    // the function Tag.
                    Border border = (((label.Parent as Border).Parent as Grid).Parent as Border);
                    // The bound function is the row's Tag, and it goes to the key
                    // FunctionControlDemo has selected.
                    FunctionControlDemo.BindFunction(border.Tag.ToString());
                    // Redrawing the list first puts the new binding into the row texts before
                    // SelectFunction reorders the rows.
                    InitFunctionControlList();
                    // Selecting again redraws the list so that the newly bound row moves to the
                    // top.
                    SelectFunction(selectFunctionData);
                }
                else if (label.Content.ToString() == "解绑")
                {
                    // Unbinding also empties keyName, but selectFunctionData and the shown
                    // position stay, so the same key can be bound again straight away.
                    FunctionControlDemo.UnBindFunction();
                    keyName.Text = "";
                    InitFunctionControlList();
                    // After unbinding, the list is shown in its standard order and colours.
                    scroll.ScrollToTop();
                }
            }
        }

        private void ChongZhi_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // After the reset, only the open tab's panel is refreshed, chosen by State.
            FunctionControlDemo.Reset();
            // State 0 reloads the counts, 1 resets the style buttons and 2 clears the key choice
            // and redraws the list.
            if (FunctionControlDemo.State == 0)
                InitFunctionControl();
            else if (FunctionControlDemo.State == 1)
                ClearM2();
            else if (FunctionControlDemo.State == 2)
                ClearM3();
            // The confirmation shows whatever the State was, including a State outside 0 to 2.
            new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Setupsuccessfully").ToString(), 2).ShowDialog();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // The window closes after saving, even though FunctionControlDemo.Save returns nothing
            // to check.
            FunctionControlDemo.Save();
            new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Setupsuccessfully").ToString(), 2).ShowDialog();
            // Closes once the confirmation dialog is dismissed.
            Close();
        }

        private void GetTemplate_Click(object sender, RoutedEventArgs e)
        {
            // The open panels are not refreshed after loading a template, unlike ChongZhi_Click
            // after a reset.
            if (e != null) { e.Handled = true; }
            // 1 means the template was loaded; any other value shows m_200.
            if (FunctionControlDemo.GetTemplate() == 1)
            {
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Setupsuccessfully").ToString(), 2).ShowDialog();
            }
            else
            {
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_200").ToString(), 2).ShowDialog();
            }
        }

        private void UpdateTemplate_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // The current layout is saved first, so the template is updated from what was just
            // saved. 1 is success, 2 and 0 show their own messages, and any other value shows
            // nothing.
            FunctionControlDemo.Save();
            // SavaTemplate returns an int code that picks the message below.
            var result = FunctionControlDemo.SavaTemplate();
            if (result == 1)
            {
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Setupsuccessfully").ToString(), 2).ShowDialog();
            }
            else if (result == 2)
            {
                // Code 2 shows m_202.
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_202").ToString(), 2).ShowDialog();
            }
            else if (result == 0)
            {
                // Code 0 shows m_201.
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_201").ToString(), 2).ShowDialog();
            }
        }

        /// <summary>
        /// Touch focuses the box so that its GotFocus handler runs and opens the keypad.
        /// </summary>
        private void TxtDishesTypeRows_TouchDown(object sender, TouchEventArgs e)
        {
            // The event is not marked handled, unlike the mouse handlers; Focus raises GotFocus
            // only when the box is not already focused, so tapping a focused box does not move the
            // keypad.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void TxtDishesTypeColumns_TouchDown(object sender, TouchEventArgs e)
        {
            // Same as the rows box, for the dish-type columns box.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void TxtDishesTypeButtonHeight_TouchDown(object sender, TouchEventArgs e)
        {
            // Same for the dish-type button height box.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void TxtDishesPanelRows_TouchDown(object sender, TouchEventArgs e)
        {
            // Same for the dish-panel rows box.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void TxtDishesPanelColumns_TouchDown(object sender, TouchEventArgs e)
        {
            // Same for the dish-panel columns box.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void TxtNotePanelRows_TouchDown(object sender, TouchEventArgs e)
        {
            // Same for the note-panel rows box.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void TxtNotePanelColumns_TouchDown(object sender, TouchEventArgs e)
        {
            // Same for the note-panel columns box.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        private void TxtNotePanelButtonHeight_TouchDown(object sender, TouchEventArgs e)
        {
            // Same for the note-panel button height box.
            TextBox box = sender as TextBox;
            box.Focus();
        }

        #endregion New
    }
}
