/*
 * A modal WPF dialog for editing one dish on an order: its name when renaming is allowed, its
 * price, its quantity, its weight for weighed dishes, and its remarks. The constructor fills the
 * basic tab and defers building the remark panel to the dispatcher. It also starts a thread-pool
 * fetch of temporary prices, which txtbCuknames_LostFocus later uses to prefill the price when the
 * typed name matches an entry. On confirm, the inputs are validated and written to the static
 * objects dishesChangNameEditFromcls and dishesEditorFromcls, and DialogResult is set to true;
 * delete sets statusflag to 1 and closes through the cancel path. An on-screen calculator, a popup
 * keyboard and an electronic-scale event feed text into the boxes, and Window_Loaded and
 * Window_Unloaded subscribe to and release the scale event.
 */
using PelvaVia.Catering.Commons;

using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PelvaVia.Catering.Service.Operate;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// Interaction logic for DishesChangnameEditor.xaml
    /// </summary>
    public partial class DishesChangNameEditor
    {
        /// <summary>
        /// The dish being edited. Window_Unloaded sets it to null, so no handler that reads it may
        /// run after unload.
        /// </summary>
        private DishesClass dishesClass;
        /// <summary>
        /// Built by LoadGridRemarkControl and registered in gdBz under the name "RemarkCtl", which
        /// is how queding_Click finds it again.
        /// </summary>
        private RemarksControl Remark;
        /// <summary>
        /// Quantity passed in by the caller. It prefills txtbCous only when the dish's price can be
        /// changed; otherwise the quantity starts at "1".
        /// </summary>
        private double DishesCounti = 1;
        /// <summary>
        /// A value of 1 seeds the remark panel from dishesEditorFromcls and clears that saved
        /// remark on confirm; any other value starts the remarks blank.
        /// </summary>
        private int showRemark;

        /// <summary>
        /// 获取菜品详情
        /// </summary>
        /// <param name="dishesClass"></param>
        public DishesChangNameEditor(DishesClass dishesClass, double DishesCountiTmp = 1, int isVisibleDeleteBtn = 0, int showRemark = 0)
        {
            // Must run first, because every named control used below is created by the XAML.
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            this.showRemark = showRemark;

            // Hidden, unlike Collapsed, keeps the button's layout space, so the other buttons do
            // not shift.
            if (isVisibleDeleteBtn == 1)
            {
                deleteBtn.Visibility = Visibility.Hidden;
            }
            this.dishesClass = dishesClass;

            // The resource key must exist: TryFindResource returns null for a missing key, and
            // ToString would then throw inside the constructor.
            FormTitleName.Content = dishesClass.dishesName + Application.Current.TryFindResource("str_Edit").ToString();//菜品详情
            DishesCounti = DishesCountiTmp;
            // Calls the basic-tab handler directly so the basic tab is active and the name, price
            // and quantity boxes are filled before the window is shown; the handler accepts a null
            // event argument.
            txtbJcxx_MouseDown(txtbJcxx, null);
            // Deferred at Render priority, so the remark data from dishesApiClass is fetched and
            // the control is built after the constructor returns, still on the UI thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesWindow(DishesEditorLoadRemark));
            // Runs tmpDishesPrice_Load on a pool thread with the dish number as its state. Until
            // it finishes, TmpDishesPriceReturnsList stays empty, so leaving the name box prefills
            // nothing.
            ThreadPool.QueueUserWorkItem(tmpDishesPrice_Load, dishesClass.dishesNo);

            // Only hides the free-text remark box; queding_Click still copies its text into
            // remarkTemp.
            if (Public.IsOpenCustomRemarks == 0)
            {
                txtbQtBzx.Visibility = Visibility.Collapsed;
            }
            // The displayed unit is the dish's own weight unit name, or "斤" when that is empty,
            // passed through GetUnit.
            txtbCzCouName.Text = new OperateService().GetUnit(string.IsNullOrEmpty(dishesClass.weighdnname) ? "斤" : dishesClass.weighdnname);
        }

        /// <summary>
        /// Dispatcher.BeginInvoke needs a concrete delegate instance, so DishesEditorLoadRemark is
        /// wrapped in this parameterless type.
        /// </summary>
        private delegate void delegateDishesWindow();
        #region 备注
        void DishesEditorLoadRemark()
        {
            LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList());
        }
        void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist)
        {
            // With showRemark 1, the control starts from the previously saved remark text and
            // status; otherwise it starts from "" and 0.
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, showRemark == 1 ? dishesEditorFromcls.remark : "", showRemark == 1 ? dishesEditorFromcls.dishesstatus : 0);
            // Controls added from code are not in the XAML name scope; registering the name lets
            // gdBz.FindName("RemarkCtl") find it on confirm. This runs once per window, from the
            // constructor's deferred call.
            gdBz.RegisterName("RemarkCtl", Remark);
            gdBz.Children.Add(Remark);
            if (showRemark == 1)
            {
                txtbQtBzx.Text = dishesEditorFromcls.remarkTemp;
            }
        }
        /// <summary>
        /// Toggles one remark tile. Any click that comes from a RemarkControl also clears remark
        /// and remarkTemp on dishesEditorFromcls, whether or not a border is found.
        /// </summary>
        private void ctrRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            RemarkControl remarkControl = sender as RemarkControl;
            if (remarkControl != null)
            {
                Border bdRemark = remarkControl.FindName("bdRemark") as Border;
                dishesEditorFromcls.remark = "";
                dishesEditorFromcls.remarkTemp = "";
                if (bdRemark != null)
                {
                    // Tag holds the tile's selection state as 0 or 1 and must parse as an int. Tag
                    // 0 becomes selected (green border, 2 px, Tag 1); any other value returns to
                    // grey, 1 px, Tag 0.
                    if (int.Parse(remarkControl.Tag.ToString()) == 0)
                    {
                        bdRemark.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        bdRemark.BorderThickness = new Thickness(2, 2, 2, 2);
                        remarkControl.Tag = 1;
                    }
                    else
                    {
                        bdRemark.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                        bdRemark.BorderThickness = new Thickness(1, 1, 1, 1);
                        remarkControl.Tag = 0;
                    }
                }
            }
        }
        #endregion
        private void txtbJcxx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txtBorderBackground(sender);
            //菜品名称菜品详情时用
            if (dishesClass.dishesChangnameFlag == 0)
            {
                txtbCuknames.Text = dishesClass.dishesName;
                // When the name can't be changed, the name is reset from the dish every time the
                // basic tab is shown, and so is the first price when it can't be edited either.
                // Otherwise earlier edits are kept, because the fields below are filled only when empty.
                if (dishesClass.dishesChangpriceFlag == 0 && dishesClass.isatwillpack == 0)
                {
                    txtbTckCou.Text = dishesClass.dishesdns[0].price.ToString("F2");
                }
            }
            // Fills the quantity only while the box is empty, so repeated tab switches keep what
            // was typed. For example, a changeable-price dish opened with DishesCountiTmp 2.5
            // shows "2.5"; any other dish shows "1".
            if (txtbCous.Text == "")
            {
                if (dishesClass.dishesChangpriceFlag == 1)
                {
                    txtbCous.Text = DishesCounti.ToString();
                }
                else
                {
                    txtbCous.Text = "1";
                }
            }
            if (txtbTckCou.Text == "")
            {
                // The first entry of dishesdns supplies the default price, so the dish must carry
                // at least one entry or this indexing throws.
                txtbTckCou.Text = dishesClass.dishesdns[0].price.ToString("F2");
            }
            // The price is read-only only when neither dishesChangpriceFlag nor isatwillpack is 1.
            // When it is editable it takes focus with its text selected, so the first typed key
            // replaces it.
            if (dishesClass.dishesChangpriceFlag == 0 && dishesClass.isatwillpack == 0)
            {
                txtbTckCou.IsReadOnly = true;
                txtbTckCou.BorderThickness = new Thickness(0, 0, 0, 0);
            }
            else
            {
                txtbTckCou.IsReadOnly = false;
                txtbTckCou.BorderThickness = new Thickness(0, 0, 0, 1);
                txtbTckCou.Focus();
                txtbTckCou.SelectAll();
            }
            // A renameable dish unlocks the name and also forces the price to be editable, even
            // when dishesChangpriceFlag is 0.
            if (dishesClass.dishesChangnameFlag == 0)
            {
                txtbCuknames.IsReadOnly = true;
                txtbCuknames.BorderThickness = new Thickness(0, 0, 0, 0);
            }
            else
            {
                txtbCuknames.IsReadOnly = false;
                txtbCuknames.BorderThickness = new Thickness(0, 0, 0, 1);
                txtbTckCou.IsReadOnly = false;
                txtbTckCou.BorderThickness = new Thickness(0, 0, 0, 1);
            }
            //菜品不是称 ， 隐藏称菜面板
            if (dishesClass.dishesWeighing == 1)
            {
                // With a scale, txtbCzCou becomes a display that txtbCzCoukg_TextChanged fills
                // with the converted reading, so its calculator and manual-entry handlers are
                // removed. Without a scale, they are attached and the box is typed into directly.
                // Removing a handler that was never attached does nothing.
                if (Public.IsOpenElectronicScale)
                {
                    panelCzkg.Visibility = Visibility.Visible;
                    //设置
                    if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0) 
                    {
                        // The scale-side unit label comes from the first configured scale, with
                        // "千克" when that scale has no unit name.
                        txtbCzCoukgName.Text = new OperateService().GetUnit(string.IsNullOrEmpty(Public.gElectronicScaleCls[0].weighdnname) ? "千克" : Public.gElectronicScaleCls[0].weighdnname);
                    }
                    txtbCz.Text = Application.Current.TryFindResource("str_Statisticalweight").ToString();
                    txtbCzCou.Width = 90;
                    txtbCzCou.IsReadOnly = true;
                    txtbCzCou.Focusable = false;
                    txtbCzCou.BorderThickness = new Thickness(0, 0, 0, 0);
                    txtbCzCou.GotFocus -= new RoutedEventHandler(txtbCous_GotFocus);
                    txtbCzCou.TextChanged -= new TextChangedEventHandler(txtbCzCou_TextChanged);
                    txtbCzCou.TouchDown -= new EventHandler<TouchEventArgs>(TxtbCous_TouchDown);
                    panelCz.Visibility = Visibility.Visible;
                }
                else
                {
                    panelCzkg.Visibility = Visibility.Collapsed;
                    txtbCz.Text = Application.Current.TryFindResource("str_Weight").ToString();
                    txtbCzCou.Width = 130;
                    txtbCzCou.IsReadOnly = false;
                    txtbCzCou.Focusable = true;
                    txtbCzCou.BorderThickness = new Thickness(0, 0, 0, 1);
                    txtbCzCou.GotFocus += new RoutedEventHandler(txtbCous_GotFocus);
                    txtbCzCou.TextChanged += new TextChangedEventHandler(txtbCzCou_TextChanged);
                    txtbCzCou.TouchDown += new EventHandler<TouchEventArgs>(TxtbCous_TouchDown);
                    panelCz.Visibility = Visibility.Visible;
                }
                // Only the first visit, with an empty weight, sets the weight to 1.000 and queues
                // focus. Background priority lets the focus move run after this handler, so it
                // overrides the txtbTckCou.Focus call above. With a scale the reading box gets
                // focus; otherwise the weight box does.
                if (txtbCzCou.Text == "")
                {
                    txtbCzCou.Text = 1.ToString("F3");
                    if (Public.IsOpenElectronicScale && dishesClass.dishesWeighing == 1)
                    {
                        txtbCzCoukg.Text = "1";
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                        {
                            System.Windows.Input.Keyboard.Focus(txtbCzCoukg);
                            txtbCzCoukg.SelectAll();
                        }));
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                        {
                            System.Windows.Input.Keyboard.Focus(txtbCzCou);
                            txtbCzCou.SelectAll();
                        }));
                    }
                }
            }
            else
            {
                panelCz.Visibility = Visibility.Collapsed;

            }
            // The basic grid is shown and the remark grid collapsed; txtbBz_MouseDown does the
            // reverse.
            gdJc.Visibility = Visibility.Visible;
            gdBz.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Styles the tab strip. The clicked Border turns white with an open bottom edge, and every
        /// other visible Border in the same parent gets a grey fill and a full border. The Border's
        /// parent must be a StackPanel, or the cast throws; a sender that is not a Border changes
        /// nothing.
        /// </summary>
        private static void txtBorderBackground(object sender)
        {
            BrushConverter brushConverter = new BrushConverter();
            if (sender is Border)
            {
                Border border = sender as Border;
                border.Background = (Brush)brushConverter.ConvertFromString("White");
                border.BorderThickness = new Thickness(1, 1, 1, 0);
                StackPanel stackPanel = (StackPanel)border.Parent;
                for (int i = 0; i < stackPanel.Children.Count; i++)
                {
                    if (stackPanel.Children[i] is Border)
                    {
                        Border stackChild = (Border)stackPanel.Children[i];
                        if (stackChild.Visibility == Visibility.Visible && stackChild != border)
                        {
                            stackChild.Background = (Brush)brushConverter.ConvertFromString("#f2f2f2");
                            stackChild.BorderThickness = new Thickness(1, 1, 1, 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Moving focus to txt_focus takes keyboard focus away from the edit boxes before the
        /// remark grid is shown.
        /// </summary>
        private void txtbBz_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txtBorderBackground(sender);
            txt_focus.Focus();
            gdJc.Visibility = Visibility.Collapsed;
            gdBz.Visibility = Visibility.Visible;
            gdJc.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            DialogResult = false;
            Close();
        }
        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                #region 回收菜品备注
                // The remark loop below appends to dishesEditorFromcls.remark whenever it is not
                // empty, so clearing it here makes the rebuilt remark replace the seeded one
                // instead of extending it.
                if (showRemark == 1)
                {
                    dishesEditorFromcls.dishesstatus = 0;
                    dishesEditorFromcls.remark = "";
                    dishesEditorFromcls.remarkTemp = "";
                }
                #endregion
                if (dishesClass.dishesChangnameFlag == 1 || dishesClass.dishesChangpriceFlag == 1)
                {
                    if (txtbCuknames.IsFocused == true)
                    {
                        txtbTckCou.Focus();
                        txtbTckCou.SelectAll();
                        return;
                    }
                    else if (txtbTckCou.IsFocused == true)
                    {
                        txtbCous.Focus();
                        txtbCous.SelectAll();
                        return;
                    }
                }
                // When statusflag is 1, the value deleteBtn_Click sets, nothing is validated or
                // saved and the dialog returns true.
                if (dishesChangNameEditFromcls.statusflag != 1)
                {

                    // Checks run in this order: the quantity is a float, the name is not empty,
                    // the name has at most 24 characters, the price is not empty, the price is
                    // below 100000, the price is a float, the quantity is not zero, the quantity
                    // is below 9999, and then the weight limit. The first failure shows a toast
                    // and returns with the dialog open.
                    if (Patterns.IsFloat(txtbCous.Text.ToString()))
                    {

                        if (txtbCuknames.Text == "")
                        {
                            Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Youhavententeredthedishname").ToString()).show();
                            return;
                        }
                        else if (txtbCuknames.Text.Length > 24)
                        {
                            Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thenameofthedishisupto7characters").ToString()).show();
                            return;
                        }
                        else if (string.IsNullOrEmpty(txtbTckCou.Text.ToString().Trim()))
                        {
                            Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thepricecannotbeempty").ToString()).show();
                            txtbTckCou.Focus();
                            return;
                        }
                        else if (Convert.ToDecimal(100000) <= Convert.ToDecimal(txtbTckCou.Text.ToString().Trim()))
                        {
                            Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thepricecantbemorethan100000").ToString()).show();
                            txtbTckCou.Focus();
                            return;
                        }
                        else if (!Patterns.IsFloat(txtbTckCou.Text.ToString().Trim()))
                        {
                            Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thepriceformatisincorrect").ToString()).show();
                            txtbTckCou.Focus();
                            return;
                        }
                        else if (double.Parse(txtbCous.Text) == 0)
                        {
                            Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thequantitycannotbe0").ToString()).show();
                            txtbCous.Focus();
                            return;
                        }
                        else if (double.Parse(txtbCous.Text) >= 9999)
                        {
                            Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thenumbercannotbemorethan9999").ToString()).show();
                            txtbCous.Focus();
                            return;
                        }
                        else if (dishesClass.dishesWeighing == 1)
                        {
                            if (txtbCzCou.Text=="")
                            {
                                // A blank weight counts as 0. Writing the text also raises
                                // txtbCzCou_TextChanged when that handler is attached.
                                txtbCzCou.Text = "0";
                            }
                            // The weight limit starts at 1000000 in the dish's unit. An empty unit
                            // or "斤" halves it to 500000, "千克" divides it to 1000, and any other
                            // unit name keeps 1000000. For example, a "千克" dish weighed at 1200 is
                            // rejected, with 1000 and the unit formatted into the message.
                            int weightmax = 1000000;
                            if (string.IsNullOrEmpty(dishesClass.weighdnname))
                            {
                                weightmax = weightmax / 2;
                            }
                            else if (dishesClass.weighdnname == "斤")
                            {
                                weightmax = weightmax / 2;
                            }
                            else if (dishesClass.weighdnname == "千克")
                            {
                                weightmax = weightmax / 1000;
                            }
                            if (double.Parse(txtbCzCou.Text) > weightmax)
                            {
                                Toast.makeText(gdDishesChangName, string.Format(Application.Current.TryFindResource("str_Theweightcannotexceed1000").ToString(), weightmax+ (string.IsNullOrEmpty(dishesClass.weighdnname) ? "斤" : dishesClass.weighdnname))).show();
                                return;
                            }
                        }
                        // The name is copied every time. Price and quantity go to
                        // dishesEditorFromcls when the price is changeable or isatwillpack is 1,
                        // and to dishesChangNameEditFromcls when the dish is renameable; a dish
                        // with both flags writes to both objects.
                        dishesChangNameEditFromcls.DisheschangName = txtbCuknames.Text;
                        if (dishesClass.dishesChangpriceFlag == 1 || dishesClass.isatwillpack == 1)
                        {
                            dishesEditorFromcls.DisheschangPrice = double.Parse(txtbTckCou.Text);
                            dishesEditorFromcls.count = double.Parse(txtbCous.Text);
                        }
                        if (dishesClass.dishesChangnameFlag == 1)
                        {
                            dishesChangNameEditFromcls.DisheschangPrice = double.Parse(txtbTckCou.Text);
                            dishesChangNameEditFromcls.count = double.Parse(txtbCous.Text);
                        }
                        // A weight text that is blank after trimming is stored as czcount 0; any
                        // other text is parsed, even for a dish whose weight panel is collapsed.
                        if (string.IsNullOrEmpty(txtbCzCou.Text.Trim()))
                        {
                            dishesChangNameEditFromcls.czcount = 0;
                        }
                        else
                        {
                            dishesChangNameEditFromcls.czcount = double.Parse(txtbCzCou.Text);
                        }
                        #region 备注
                        //备注
                        RemarksControl ctrRemarkcon = gdBz.FindName("RemarkCtl") as RemarksControl;
                        // The control is null when the deferred remark loader has not run yet;
                        // then dishesstatus and the selected remarks are left as they were.
                        if (ctrRemarkcon != null)
                        {
                            if (ctrRemarkcon.privateDengJiaoFlag == 1)
                            {
                                dishesChangNameEditFromcls.dishesstatus = 1;
                            }
                            else
                            {
                                dishesChangNameEditFromcls.dishesstatus = 0;
                            }
                            // Selected remarks arrive as one string joined by the full-width '；'.
                            // Each part is appended with the same separator, so from "" a
                            // selection "A；B" gives "A", then "A；B". When remark was not cleared
                            // above, the parts follow its existing text.
                            string[] str = ctrRemarkcon.privateSelectedRemark.Split('；');
                            for (int i = 0; i < str.Length; i++)
                            {
                                if (dishesEditorFromcls.remark == "")
                                {
                                    dishesEditorFromcls.remark = str[i].ToString();
                                }
                                else
                                {
                                    dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + str[i].ToString();
                                }
                            }
                        }
                        // The free-text remark is kept apart from the selected remarks and is
                        // saved even when its box is collapsed.
                        dishesEditorFromcls.remarkTemp = txtbQtBzx.Text;
                        #endregion

                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Pleasefillinthecorrectquantity").ToString()).show();
                        txtbCous.Focus();
                        return;
                    }
                }
                else
                {
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Parse failures from any step above end here. Owner is set to this window so the
                // box stays on top of the dialog and is not listed in the taskbar.
                MsgBox mbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thesettingitemformatisincorrect").ToString(), MsgBoxButton.OK, MsgBoxImage.Error);
                mbox.Owner = this;
                mbox.ShowInTaskbar = false;
                mbox.ShowDialog();
            }
        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            txt_focus.Focus();
            dishesChangNameEditFromcls.statusflag = 1;
            quxiao_Click(null, null);
        }
        /// <summary>
        /// The TextBox that the calculator edits, set by txtbCous_GotFocus. It is null until a box
        /// wired to that handler gets focus, and it is cleared on unload.
        /// </summary>
        TextBox se;
        /// <summary>
        /// Selects all text so the first key replaces it. It also removes the click-to-focus hook
        /// that txtbTckCou_LostFocus adds, so clicks inside a focused box place the caret normally,
        /// and it shows the calculator.
        /// </summary>
        private void txtbCous_GotFocus(object sender, RoutedEventArgs e)
        {
            se = sender as TextBox;
            se.SelectAll();
            se.PreviewMouseDown -= new MouseButtonEventHandler(txtbCous_PreviewMouseDown);
            calculator11.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Edits se at the caret and replaces any selection. For example, with text "12", the caret
        /// at 1 and key "5", the text becomes "152" with the caret at 2; the key "00" moves the
        /// caret by 2.
        /// </summary>
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (se == null)
            {
                return;
            }
            string clickNum = e.Num;
            if (string.IsNullOrEmpty(clickNum))
            {
                return;
            }
            int cursorIndex;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    cursorIndex = se.SelectionStart;
                    se.Text = se.Text.Substring(0, cursorIndex) + clickNum + se.Text.Substring(cursorIndex + se.SelectedText.Length);
                    if (clickNum.Equals("00"))
                    {
                        cursorIndex = cursorIndex + 2;
                    }
                    else
                    {
                        cursorIndex++;
                    }
                    se.Focus();
                    se.Select(cursorIndex, 0);
                    break;
                case CalculatorKeyType.Delete:
                    cursorIndex = se.SelectionStart;
                    // With a selection, the selection is removed and the caret stays at its start.
                    // Without one, the character before the caret is removed: "152" with the caret
                    // at 2 becomes "12" with the caret at 1. At caret 0 with no selection nothing
                    // changes.
                    int cursorIndexTemp = se.SelectedText.Length > 0 ? cursorIndex : cursorIndex - 1;
                    if (cursorIndex > 0 || se.SelectedText.Length > 0)
                    {
                        se.Text = se.Text.Substring(0, cursorIndexTemp) + se.Text.Substring(cursorIndex + se.SelectedText.Length);

                        se.Focus();
                        se.Select(cursorIndexTemp, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    // Clearing the text raises the box's TextChanged handlers, and each of them
                    // treats an empty text as valid.
                    se.Text = "";
                    break;
                // OK only moves focus to the confirm button when the text is a number; it does not
                // submit.
                case CalculatorKeyType.OK:
                    if (CheckNum(se.Text))
                    {
                        //确认
                        queding.Focus();
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Submit hides the calculator (Collapsed) only when se holds a number. Confirm gets focus
        /// only for dishes that cannot be renamed, which leaves focus stepping to renameable
        /// dishes.
        /// </summary>
        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            if (CheckNum(se.Text))
            {
                if (dishesClass.dishesChangnameFlag == 0)
                {
                    queding.Focus();
                }
                calculator11.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Same check as submit, but the calculator is hidden with Hidden, which keeps its layout
        /// space.
        /// </summary>
        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            if (CheckNum(se.Text))
            {
                calculator11.Visibility = Visibility.Hidden;
                if (dishesClass.dishesChangnameFlag == 0)
                {
                    queding.Focus();
                }
            }
        }
        /// <summary>
        /// Validates the text of se with Patterns.IsNumber and shows a toast when the check fails.
        /// </summary>
        private bool CheckNum(string strNum)
        {
            if (!Patterns.IsNumber(se.Text))
            {
                Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Filters the price as it changes. Text that fails IsNumberNoSign empties the box. Text
        /// that fails IsMoney2 loses its last character, and the caret moves to the end. Each write
        /// raises this handler again, so trimming repeats until the text passes or is empty.
        /// </summary>
        private void txtbTckCou_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtbTckCou.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumberNoSign(txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thepriceformatisincorrect").ToString()).show();
                    txtbTckCou.Text = "";
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else if (!ValidateUtil.IsMoney2(txtbTckCou.Text.ToString().Trim()) && txtbTckCou.Text.Length >= 1)
                {
                    txtbTckCou.Text = txtbTckCou.Text.ToString().Trim().Remove(Math.Max(txtbTckCou.Text.Trim().Length - 1, 0));
                    txtbTckCou.Select(txtbTckCou.Text.Length, 0);
                    return;
                }
            }
        }
        /// <summary>
        /// The same live filter as for the price, applied to the quantity with the same two checks.
        /// </summary>
        private void txtbCous_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtbCous.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumberNoSign(txtbCous.Text.ToString().Trim()))
                {
                    Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Thequantityformatisincorrect").ToString()).show();
                    txtbCous.Text = "";
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else if (!ValidateUtil.IsMoney2(txtbCous.Text.ToString().Trim()) && txtbCous.Text.Length >= 1)
                {
                    txtbCous.Text = txtbCous.Text.ToString().Trim().Remove(Math.Max(txtbCous.Text.Trim().Length - 1, 0));
                    txtbCous.Select(txtbCous.Text.Length, 0);
                    return;
                }
            }
        }
        /// <summary>
        /// Rejects typed input that fails Patterns.IsNumber before it reaches the box, so only the
        /// calculator and the TextChanged filter can bring in other characters.
        /// </summary>
        private void txtbTckCou_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// After the box loses focus, a click on it is swallowed by txtbCous_PreviewMouseDown and
        /// only focuses it, so GotFocus's select-all is not undone by caret placement. GotFocus
        /// removes the hook again, and the calculator is hidden.
        /// </summary>
        private void txtbTckCou_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).PreviewMouseDown += new MouseButtonEventHandler(txtbCous_PreviewMouseDown);
            this.calculator11.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Marking the mouse event handled keeps the click from placing the caret; the explicit
        /// Focus call then raises GotFocus.
        /// </summary>
        private void txtbCous_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Tags the free-text box through Uid by keyboard mode: "0" when Public.isFullKeyboard is
        /// true, "1" otherwise.
        /// </summary>
        private void txtbQtBzx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (Public.isFullKeyboard)
            {
                txt.Uid = "0";
            }
            else
            {
                txt.Uid = "1";
            }
        }








        /// <summary>
        /// Runs on a pool thread. The shared status flag is 0 while loading, 2 after a failure and
        /// 1 after success. A null service result leaves Code at "", which takes the failure path
        /// with an empty message. Dispatcher.Invoke blocks this thread until the error box is
        /// closed.
        /// </summary>
        public void tmpDishesPrice_Load(object tablenoObj)
        {
            string dishesno = (string)tablenoObj;
            setDishesMenuThreadPool.settmpDishesPrice_ThreadPool = 0;

            tmpDishesPriceRequestsClass tmpDishesPriceRequest = new tmpDishesPriceRequestsClass();
            tmpDishesPriceRequest.dishesno = dishesno;

            string Msg = "";
            string Code = "";
            getTmpDishesPriceReturnsModel tmpDishesPriceReturns = new DishesQueryService().GetTmpDishesPrice(tmpDishesPriceRequest,true);
            if (tmpDishesPriceReturns != null)
            {
                Msg = tmpDishesPriceReturns.msg;
                Code = tmpDishesPriceReturns.code;
            }
            if (Code != "0")
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    MsgBox mbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Msg, MsgBoxButton.OK, MsgBoxImage.Error);
                    mbox.Owner = this;
                    mbox.ShowInTaskbar = false;
                    mbox.ShowDialog();
                }));

                setDishesMenuThreadPool.settmpDishesPrice_ThreadPool = 2;
            }
            else
            {
                TmpDishesPriceReturnsList = tmpDishesPriceReturns.list;
                setDishesMenuThreadPool.settmpDishesPrice_ThreadPool = 1;
            }
        }
        /// <summary>
        /// Written by the pool thread in tmpDishesPrice_Load and read on the UI thread when the
        /// name box loses focus; it starts empty and is reset to empty on unload.
        /// </summary>
        List<getTmpDishesPriceReturnsClass> TmpDishesPriceReturnsList = new List<getTmpDishesPriceReturnsClass>();
        /// <summary>
        /// Closes the popup keyboard, then looks for the first temporary price whose name equals
        /// the trimmed name and copies its price into the price box. That write passes through
        /// txtbTckCou_TextChanged. Dispatcher.Invoke from the UI thread runs the action at once.
        /// </summary>
        private void txtbCuknames_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
            TextBox txtbCukname = sender as TextBox;
            this.Dispatcher.Invoke(new Action(delegate
            {
                getTmpDishesPriceReturnsClass tmpDishesPrice = TmpDishesPriceReturnsList.Where(o => o.dishesname == txtbCukname.Text.Trim()).FirstOrDefault();
                if (tmpDishesPrice != null)
                {
                    txtbTckCou.Text = tmpDishesPrice.price.ToString();
                }
            }));
        }
        #region 键盘相关

        /// <summary>
        /// Created lazily by CreateKeyboards and hosted in WindowShowDialog.
        /// </summary>
        private Popup popupKeyboards;

        private TextBox focusedTextBox;

        /// <summary>
        /// Focuses the box first. Unless the full keyboard is in use, a missing or closed popup is
        /// rebuilt, because KeyBoards is constructed for one target TextBox, and it is then opened
        /// under the clicked box.
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards == null || !popupKeyboards.IsOpen)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
        }

        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // Closing before retargeting makes the new PlacementTarget take effect when the popup
            // reopens. StaysOpen is true only while the box has keyboard focus.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        private void CloseKeyboards()
        {
            // Does nothing in full-keyboard mode or before the popup has been created.
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // The keyboard's own close event routes to CloseKeyboards, so closing from the
            // keyboard and losing focus take the same path.
            KeyBoards keyboards = new KeyBoards(textBox);
            keyboards.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = keyboards;
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        #endregion
        /// <summary>
        /// Scale reading bookkeeping: the counter rises with each non-empty reading, jumps to 100
        /// when the scale's third field is true and wraps to 1 above 200.
        /// </summary>
        string weightDoubleOld = "";
        int weightDoubleFrequency = 0;
        /// <summary>
        /// Removes the handler from the static scale event under the same condition Window_Loaded
        /// used to attach it, so the event source no longer calls into this window. It then drops
        /// the references and clears the hosted children; any exception here is ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Public.IsOpenElectronicScale && dishesClass.dishesWeighing == 1)
                {
                    PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent -= new Pelvavia.Catering.Infrastructure.Packages.ElectronicScale.ElectronicScaleClass._DoGetWeightWorkEvent(ServiceWindow_DoGetWeightWorkEvent);
                }
                dishesClass = null;
                TmpDishesPriceReturnsList = new List<getTmpDishesPriceReturnsClass>();
                se = null;
                Remark = null;
                gdBz.Children.Clear();
                popupKeyboards = null;
                focusedTextBox = null;
                WindowShowDialog.Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The same live filter as for the price, but with IsMoney3 instead of IsMoney2 for the
        /// manually entered weight.
        /// </summary>
        private void txtbCzCou_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtbCzCou.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumberNoSign(txtbCzCou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Pleaseenterthecorrectweight").ToString()).show();
                    txtbCzCou.Text = "";
                    return;
                }
                else if (!ValidateUtil.IsMoney3(txtbCzCou.Text.ToString().Trim()) && txtbCzCou.Text.Length >= 1)
                {
                    txtbCzCou.Text = txtbCzCou.Text.ToString().Trim().Remove(Math.Max(txtbCzCou.Text.Trim().Length - 1, 0));
                    txtbCzCou.Select(txtbCzCou.Text.Length, 0);
                    return;
                }
            }
        }

        /// <summary>
        /// Filters the scale reading like the other boxes, then converts it from the scale's unit
        /// (default "千克") to the dish's unit (default "斤") and writes the result into txtbCzCou. An
        /// empty reading sets the weight to "0", which also follows when an invalid reading is
        /// wiped, because that write raises this handler again.
        /// </summary>
        private void txtbCzCoukg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtbCzCoukg.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumberNoSign(txtbCzCoukg.Text.ToString().Trim()))
                {
                    Toast.makeText(gdDishesChangName, Application.Current.TryFindResource("str_Pleaseenterthecorrectweight").ToString()).show();
                    txtbCzCoukg.Text = "";
                    return;
                }
                else if (!ValidateUtil.IsMoney3(txtbCzCoukg.Text.ToString().Trim()) && txtbCzCoukg.Text.Length >= 1)
                {
                    txtbCzCoukg.Text = txtbCzCoukg.Text.ToString().Trim().Remove(Math.Max(txtbCzCoukg.Text.Trim().Length - 1, 0));
                    txtbCzCoukg.Select(txtbCzCoukg.Text.Length, 0);
                    return;
                }
                txtbCzCou.Text = new OperateService().WeightConvert((Public.gElectronicScaleCls == null || Public.gElectronicScaleCls.Count == 0 || string.IsNullOrEmpty(Public.gElectronicScaleCls[0].weighdnname)) ? "千克" : Public.gElectronicScaleCls[0].weighdnname, string.IsNullOrEmpty(dishesClass.weighdnname) ? "斤" : dishesClass.weighdnname, txtbCzCoukg.Text);
            }
            else
            {
                txtbCzCou.Text = "0";
            }
        }

        /// <summary>
        /// Attaches to the scale event under the condition Window_Unloaded uses to detach. A
        /// renameable dish starts in the name box with the popup keyboard; otherwise, when
        /// ChineseFoodPopupModifyDishesCount is on and the price is changeable, it starts in the
        /// quantity box.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Public.IsOpenElectronicScale && dishesClass.dishesWeighing == 1)
            {
                PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent += new Pelvavia.Catering.Infrastructure.Packages.ElectronicScale.ElectronicScaleClass._DoGetWeightWorkEvent(ServiceWindow_DoGetWeightWorkEvent);
            }
            if (dishesClass.dishesChangnameFlag == 1)
            {
                txtbCuknames.Focus();
                txtbCuknames.SelectAll();
                TextBox_PreviewMouseUp(txtbCuknames, null);
            }
            else if (Public.ChineseFoodPopupModifyDishesCount && dishesClass.dishesChangpriceFlag == 1)
            {
                txtbCous.Focus();
                txtbCous.SelectAll();
            }

        }
        /// <summary>
        /// The scale may raise this on another thread, so the update is queued to the dispatcher.
        /// If the first field is "0", the message in the second field is shown and the reading is
        /// set to 0. Otherwise the second field is the reading, and the third field must parse as a
        /// bool.
        /// </summary>
        private void ServiceWindow_DoGetWeightWorkEvent(string[] data)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (data[0] == "0")
                {
                    if (!string.IsNullOrEmpty(data[1]))
                    {
                        Toast.makeText(gdDishesChangName, data[1]).show();
                    }
                    txtbCzCoukg.Text = "0";
                }
                else
                {

                    if (!string.IsNullOrEmpty(data[1]))
                    {
                        txtbCzCoukg.Text = data[1];
                        weightDoubleFrequency++;
                        if (bool.Parse(data[2]))
                        {
                            weightDoubleFrequency = 100;
                        }
                        if (weightDoubleFrequency > 200)
                        {
                            weightDoubleFrequency = 1;
                        }
                    }
                }
            }));
        }
        /// <summary>
        /// Gives keyboard focus to the scale-reading box and selects its text, the same steps the
        /// basic tab queues at Background priority.
        /// </summary>
        void alo()
        {
            System.Windows.Input.Keyboard.Focus(txtbCzCoukg);
            txtbCzCoukg.SelectAll();
        }
        /// <summary>
        /// The same focus-and-select steps for the manual weight box.
        /// </summary>
        void alp()
        {
            System.Windows.Input.Keyboard.Focus(txtbCzCou);
            txtbCzCou.SelectAll();
        }
        /// <summary>
        /// Touch input focuses the box directly, so touch reaches the same GotFocus behaviour as a
        /// mouse click; the five handlers below do the same for their boxes.
        /// </summary>
        private void TxtbTckCou_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbCous_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbCzCoukg_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbCzCou_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbCuknames_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
