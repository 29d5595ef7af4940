/*
 * Runs a modal dialog that sets up a dish before ordering: a size (a choice is offered only when
 * the dish has more than one), cooking methods and remarks. The constructor builds the size radio
 * buttons and a PracticesControl. Through a Render-priority dispatcher call it then adds either a
 * category-specific RcRemarksControl or a general RemarksControl, and it opens whichever header
 * tab applies. The chosen size travels through ReturnDanWei and getFormReturnsCls.raddnTabIndex,
 * where -1 means no choice. queding_Click checks the size, the method group rules and the remark
 * group rules in that order, fills the public return properties and closes with DialogResult true;
 * quxiao_Click resets the index and closes with false.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;


namespace HotPot
{
    /// <summary>
    /// DishesUnitPracticeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesUnitPracticeWindow : Window
    {
        /// <summary>
        /// The dish being edited. Its sizes (dishesdns), methods (dishesDps), report category id,
        /// current remark text and status drive the sections of the dialog.
        /// </summary>
        private DishesClass dishesClass;    //编辑菜品数传量
        /// <summary>
        /// 0 shows the free-text remark panel, shows price on size buttons and sets
        /// onlyshowNotInRevAndOrder; 1 shows pricea and drops remark entries whose dnid is 9999.
        /// </summary>
        private int chineseOrFastFood;      //总单菜类型 1:快餐 0:中餐
        /// <summary>
        /// Used only as the loop variable for the size buttons built in the constructor; afterwards
        /// it refers to the last button created.
        /// </summary>
        private RadioButton raddn;
        /// <summary>
        /// Null until the first TextBox_PreviewMouseUp in on-screen keyboard mode, which is why
        /// CloseKeyboards checks for null.
        /// </summary>
        private Popup popupKeyboards;
        private TextBox focusedTextBox;

        /// <summary>
        /// Remark names joined with the full-width "；". queding_Click appends to whatever value the
        /// property already holds, and sets it to "" when no remark control is present.
        /// </summary>
        public string ReturnRemark { get; set; }

        /// <summary>
        /// Copied from CustomRemarkTextBox only when that text is not empty; otherwise it keeps any
        /// value the caller gave it.
        /// </summary>
        public string ReturnRemarkTemp { get; set; }

        /// <summary>
        /// Set to 1 when the remark control's privateDengJiaoFlag is 1, else 0; left unchanged when
        /// no remark control was added.
        /// </summary>
        public int ReturnDengJiao { get; set; }

        private List<dictionary> RemarkList = new List<dictionary>();
        private List<dictionaryTypeClass> RemarkTypeList = new List<dictionaryTypeClass>();
        /// <summary>
        /// Categories that match the dish's rcid and have remark groups make the dialog use the
        /// category-specific remark control instead of the general one.
        /// </summary>
        private List<reportcategory> reportcategoryLists_V2 = new List<reportcategory>();

        /// <summary>
        /// Replaced by the Tag of the chosen size button. For a dish with one size or none, it
        /// stays this empty default object.
        /// </summary>
        public MenuDishesPrice ReturnDanWei { get; set; } = new MenuDishesPrice();

        /// <summary>
        /// Filled in queding_Click as soon as the method checks pass, before the remark checks run.
        /// </summary>
        public List<disheprice> CheckPractice { get; set; } = new List<disheprice>();


        public DishesUnitPracticeWindow(DishesClass dishesClass, int ChineseOrFastFood)
        {
            //初始化
            InitializeComponent();

            // All report categories are loaded once; the dish's own category is picked from them
            // below to choose the remark control.
            reportcategoryLists_V2 = new HotPotService().reportcategory_Load_V2();           

            //载入备注(备注、备注类型)
            Tuple<List<dictionary>, List<dictionaryTypeClass>> remarkTuple = new HotPotService().RemarkLoad(3);
            // Entries and types from RemarkLoad(3) feed only the general RemarksControl path.
            RemarkList = remarkTuple.Item1;
            RemarkTypeList = remarkTuple.Item2;
            this.dishesClass = dishesClass;
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            wPUnit.Children.Clear();
            // Clears the size index, so queding_Click sees no size until a button is picked in
            // this dialog.
            getFormReturnsCls.raddnTabIndex = -1;


            //判断是否有第2分组
            List<reportcategory> dishSecendList = reportcategoryLists_V2.Where(t => t.remarkgroups.Count > 0 && t.rcid == dishesClass.dishesRcid).ToList();

            //首页标题
            FormTitleName.Content = string.Format(Application.Current.TryFindResource("str_SelectPractice").ToString(), dishesClass.dishesName);
            this.chineseOrFastFood = ChineseOrFastFood;
            if (chineseOrFastFood == 0)
            {
                CustomRemarkPanel.Visibility = Visibility.Visible;//其他备注仅中餐总单显示
            }
            else
            {
                CustomRemarkPanel.Visibility = Visibility.Collapsed;//其他备注仅中餐总单显示
            }
            #region 规格
            // Size buttons are built only for more than one size. A single size needs no choice,
            // and queding_Click asks for one only in this case.
            if (dishesClass.dishesdns.Count > 1)
            {
                this.lblUnit.Visibility = Visibility.Visible;
                for (int i = 0; i < dishesClass.dishesdns.Count; i++)
                {
                    CaseRadio CaseShow = new CaseRadio();
                    // Chinese mode shows price and fast food shows pricea, each with two decimals,
                    // so 12.5 shows as "12.50".
                    if (ChineseOrFastFood == 0)
                    {
                        CaseShow.LoadCase1(dishesClass.dishesdns[i].dnname, dishesClass.dishesdns[i].price.ToString("F2"), dishesClass.dishesdns[i].guqingflag);
                    }
                    else
                    {
                        CaseShow.LoadCase1(dishesClass.dishesdns[i].dnname, dishesClass.dishesdns[i].pricea.ToString("F2"), dishesClass.dishesdns[i].guqingflag);
                    }

                    raddn = new RadioButton();
                    raddn.Content = CaseShow;
                    // TabIndex carries the size's dnid, which raddn_Click copies into the size
                    // index; Tag carries the MenuDishesPrice returned as ReturnDanWei.
                    raddn.TabIndex = dishesClass.dishesdns[i].dnid;
                    raddn.Tag = dishesClass.dishesdns[i];
                    raddn.Style = (Style)this.FindResource("RadioButton");

                    // A guqingflag of -2 leaves the button without handlers, so click, touch,
                    // Enter or focus do not select it. raddn_Click also refuses it by the same
                    // test.
                    if (dishesClass.dishesdns[i].guqingflag != -2)
                    {
                        raddn.Click += raddn_Click;
                        raddn.TouchDown += raddn_Click;
                        raddn.PreviewKeyDown += raddn_PreviewKeyDown;
                        raddn.GotFocus += raddn_GotFocus;
                    }
                    else
                    {
                        raddn.Click -= raddn_Click;
                        raddn.TouchDown -= raddn_Click;
                        raddn.PreviewKeyDown -= raddn_PreviewKeyDown;
                        raddn.GotFocus -= raddn_GotFocus;
                    }

                    wPUnit.Children.Add(raddn);
                }
                // With sizes but no methods, the methods tab is collapsed and the size panel is
                // shown.
                if (dishesClass.dishesDps.Count == 0)
                {
                    SetbdPracticeCollapsed();
                    this.spUnit.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Without a size choice, the dialog opens on the methods tab if there is at least
                // one method, and on the remarks tab otherwise.
                this.bdUnit.Visibility = Visibility.Collapsed;
                this.spUnit.Visibility = Visibility.Hidden;
                // A dish with exactly one method also shows its tab, since queding_Click still
                // requires that method to be checked.
                if (dishesClass.dishesDps.Count >= 1)
                {
                    this.bdPractice.Visibility = Visibility.Visible;
                    // Called with a null event argument to make the methods tab active as if it
                    // were clicked; the tab handlers accept null.
                    bdPractice_MouseLeftButtonUp(bdPractice, null);
                    line1.Width = 500;
                    line1.X2 = 500;
                }
                else
                {
                    SetbdPracticeCollapsed();
                    // With no sizes and no methods, the remarks tab is the only one left and is
                    // activated the same way.
                    bdRemark_MouseLeftButtonUp(this.bdRemark, null);
                }

            }
            #endregion
            #region 做法
            if (dishesClass.dishesDps.Count >= 1)
            {
                // PracticeCategoryLoad is called again in queding_Click for the group rules. That
                // method expects this control to be the first child of spPractice.
                PracticesControl uc = new PracticesControl(new HotPotService().PracticeCategoryLoad(), dishesClass.dishesDps, new List<disheprice>());
                spPractice.Children.Add(uc);
            }
            #endregion
            #region 备注
            //菜品分组的备注
            CheckRcRemarkGroup(dishSecendList);
            #endregion
            //判断是否加载规格
            if (Public.isFullKeyboard && dishesClass.dishesdns.Count > 1)
            {
                // In full-keyboard mode the first size is focused and selected. If that size has
                // guqingflag -2, raddn_Click leaves it unchecked and the index stays -1.
                RadioButton rdValue = wPUnit.Children[0] as RadioButton;
                if (rdValue != null)
                {
                    rdValue.Focus();
                    raddn_Click(rdValue, null);
                }
            }
            // Only the text box is hidden here; its panel's visibility was already set from
            // chineseOrFastFood.
            if (Public.IsOpenCustomRemarks == 0)
            {
                CustomRemarkTextBox.Visibility = Visibility.Collapsed;
            }
        }

        // 将整个grid区域设置为不显示状态
        private void SetbdPracticeCollapsed()
        {
            bdPractice.Visibility = Visibility.Collapsed;
            spPractice.Visibility = Visibility.Hidden;
            // line1 is stretched to 500, the same width bdRemark_MouseLeftButtonUp uses when
            // neither other tab is visible.
            line1.Width = 500;
            line1.X2 = 500;
        }

        /// <summary>
        /// Delegate types let Dispatcher.BeginInvoke call the remark loaders with or without the
        /// category list.
        /// </summary>
        private delegate void delegateDishesRcWindow(List<reportcategory> dishSecendList);

        private delegate void delegateDishesWindow();

        /// <summary>
        /// Loading is queued at Render priority, so the remark control is added after the
        /// constructor returns. setTxtbQtBzx therefore also runs then and overwrites
        /// CustomRemarkTextBox.
        /// </summary>
        private void CheckRcRemarkGroup(List<reportcategory> dishSecendList)
        {
            if (dishSecendList.Count > 0)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new delegateDishesRcWindow(DishesEditorLoadRemarkRc), dishSecendList);
            }
            else
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new delegateDishesWindow(DishesEditorLoadRemark));
            }
        }

        #region 规格选择

        /// <summary>
        /// Focus alone selects a size: moving focus onto an enabled size button, for example with
        /// Tab, checks it and records it through raddn_Click.
        /// </summary>
        void raddn_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            RadioButton raDn = sender as RadioButton;
            raDn.Focus();
            raDn.IsChecked = true;
            raddn_Click(raDn, null);
        }

        /// <summary>
        /// Enter selects the focused size; other keys are not handled here.
        /// </summary>
        void raddn_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            RadioButton raDn = sender as RadioButton;
            if (e.Key == Key.Return)
            {
                raDn.IsChecked = true;
                raddn_Click(raDn, null);
            }
        }

        /// <summary>
        /// Shared by the click, touch, key and focus handlers and by direct calls with e null. A
        /// selectable size sets ReturnDanWei and the index to its TabIndex, for example dnid 7
        /// gives raddnTabIndex 7. A size with guqingflag -2 is unchecked and the index reset to -1,
        /// which queding_Click treats as no choice.
        /// </summary>
        void raddn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton c = sender as RadioButton;
            if (c != null)
            {
                if ((c.Tag as MenuDishesPrice).guqingflag != -2)
                {
                    c.IsChecked = true;
                    this.ReturnDanWei = c.Tag as MenuDishesPrice;
                    getFormReturnsCls.raddnTabIndex = int.Parse(c.TabIndex.ToString());
                }
                else
                {
                    c.IsChecked = false;
                    getFormReturnsCls.raddnTabIndex = -1;
                }
            }
        }

        #endregion

        /// <summary>
        /// 备注加载
        /// </summary>
        private void DishesEditorLoadRemark()
        {
            // Passes the dish's current remark text and status on to the control; remarkTemp goes
            // to the free-text box.
            LoadGridRemarkControl(this.RemarkTypeList, this.RemarkList, this.dishesClass.remark, dishesClass.remarkTemp, this.dishesClass.detailStatus);
        }

        /// <summary>
        /// 菜按不同二级分类加载不同的备注
        /// </summary>
        private void DishesEditorLoadRemarkRc(List<reportcategory> dishSecendListTmp)
        {
            LoadGridRemarkRcControl(dishSecendListTmp, this.dishesClass.remark, dishesClass.remarkTemp, this.dishesClass.detailStatus);
        }

        /// <summary>
        /// 备注加载模式
        /// </summary>
        /// <param name="remarks">已选中的备注</param>
        private void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            List<dictionary> dics = new List<dictionary>();
            RemarksControl uc;
            // In fast-food mode, entries whose dnid is 9999 are left out; in other modes the
            // loaded list itself is passed on.
            if (chineseOrFastFood == 1)
            {
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    if (JsonModellist[i].dnid != 9999)
                        dics.Add(JsonModellist[i]);
                }
            }
            else
            {
                dics = JsonModellist;
            }
            uc = new RemarksControl(JsonModelTypelist, dics, remarks, statusFlag);
            spRcRemark.Children.Add(uc);
            setTxtbQtBzx(remarktemps);
        }

        /// <summary>
        /// 菜按不同二级分类加载不同的备注
        /// </summary>
        private void LoadGridRemarkRcControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag)
        {
            bool onlyshowNotInRevAndOrder = false;

            // Only Chinese mode sets onlyshowNotInRevAndOrder, which goes on to the category
            // remark control.
            if (chineseOrFastFood == 0)
            {
                onlyshowNotInRevAndOrder = true;
            }

            RcRemarksControl uc = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, onlyshowNotInRevAndOrder);

            spRcRemark.Children.Add(uc);
            setTxtbQtBzx(remarktemps);
        }
        /// <summary>
        /// 更新其他已选备注框显示文本（后台）
        /// </summary>
        private void setTxtbQtBzx(string remarktemps)
        {
            CustomRemarkTextBox.Text = "";
            if (remarktemps != null && remarktemps != "")
            {
                // Splitting on "；" and appending the pieces drops the separators, so "A；B" is
                // shown as "AB". null or "" leaves the box empty.
                string[] arr = remarktemps.Split('；');
                for (int i = 0; i < arr.Length; i++)
                {
                    CustomRemarkTextBox.Text += arr[i];
                }
            }
            else
            {
                CustomRemarkTextBox.Text = "";
            }
        }

        /// <summary>
        /// Uid records the input mode on the box: "0" in full-keyboard mode, "1" when the on-screen
        /// keyboard is used.
        /// </summary>
        private void txtbQtBzx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox result = sender as TextBox;
            if (Public.isFullKeyboard)
            {
                result.Uid = "0";
            }
            else
            {
                result.Uid = "1";
            }
        }

        #region
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard) return;
            // Closing before retargeting lets the same popup move to another text box. StaysOpen
            // is true only while the box holds keyboard focus.
            popupKeyboards.IsOpen = false;

            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard && popupKeyboards != null)
                popupKeyboards.IsOpen = false;
        }

        void CreateKeyboards(TextBox textBox)
        {
            // A new Popup is created, holding a KeyBoards bound to textBox, and added to
            // WindowShowDialog; its Close event routes to CloseKeyboards.
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            KeyBoards s = new KeyBoards(textBox);
            s.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = (KeyBoards)s;

            this.WindowShowDialog.Children.Add(popupKeyboards);
        }
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        /// <summary>
        /// 弹出软键盘 
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (Public.isFullKeyboard == false)
            {
                // A new popup is built whenever none exists or the current one is closed, so the
                // keyboard is bound to the box just clicked.
                if (popupKeyboards == null || !popupKeyboards.IsOpen)
                    CreateKeyboards(sender as TextBox);

                OpenKeyboards(sender as TextBox);
            }
        }
        /// <summary>
        /// 失去焦点时收起软键盘
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        #endregion

        #region 取消确定按钮事件
        /// <summary>
        /// Resets the size index, empties the three panels and returns false to ShowDialog.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                getFormReturnsCls.raddnTabIndex = -1;
                wPUnit.Children.Clear();
                spPractice.Children.Clear();
                spRcRemark.Children.Clear();
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Validation stops at the first failed rule, shows a reminder and leaves the dialog open:
        /// size first, then methods, then remark groups. Any exception is caught and discarded,
        /// which also leaves the dialog open.
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                // The size check applies only when buttons were built, that is, for more than one
                // size.
                if (dishesClass.dishesdns.Count > 1 && getFormReturnsCls.raddnTabIndex == -1)
                {
                    SimpleReminder remider = new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleaseselectunit").ToString()), 3);
                    remider.ShowDialog();
                    return;
                }
                if (dishesClass.dishesDps.Count > 0)
                {
                    // Relies on the practice control being the first child of spPractice, as added
                    // in the constructor.
                    PracticesControl SelectAllControl = spPractice.Children[0] as PracticesControl;
                    if (SelectAllControl != null)
                    {
                        if (SelectAllControl.CheckpracticeTmp.Count == 0)
                        {
                            SimpleReminder remider = new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1").ToString()), 3);
                            remider.ShowDialog();
                            return;
                        }
                        int cnt = 0;
                        // Group rules apply only if some method has a nonzero groupid; otherwise
                        // one checked method is enough.
                        if (dishesClass.dishesDps.Where(oo => oo.groupid != 0).Count() > 0)
                        {
                            // Only categories whose groupid occurs among the dish's methods and
                            // whose choiceflag is 1 are enforced. Each CheckpracticeTmp entry
                            // holds the method as Key and its groupid as Value.
                            foreach (practiceCategoryClass practiceCategoryClsTmp in new HotPotService().PracticeCategoryLoad())
                            {
                                if (dishesClass.dishesDps.Where(oo => oo.groupid == practiceCategoryClsTmp.groupid).Count() > 0)
                                {
                                    cnt = 0;
                                    if (practiceCategoryClsTmp.choiceflag == 1)
                                    {
                                        // Both choicetype branches require at least one checked
                                        // method in the group. For example, if group 3 is required
                                        // and no checked entry has Value 3, cnt stays 0 and the
                                        // reminder names practicetypename.
                                        if (practiceCategoryClsTmp.choicetype == 0)
                                        {
                                            foreach (var v in SelectAllControl.CheckpracticeTmp)
                                            {
                                                if (v.Value == practiceCategoryClsTmp.groupid)
                                                {
                                                    cnt++;
                                                }
                                            }
                                            if (cnt >= 1) continue;
                                            else
                                            {
                                                SimpleReminder remider = new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit").ToString(), practiceCategoryClsTmp.practicetypename), 3);
                                                remider.ShowDialog();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            foreach (var v in SelectAllControl.CheckpracticeTmp)
                                            {
                                                if (v.Value == practiceCategoryClsTmp.groupid)
                                                {
                                                    cnt++;
                                                }
                                            }
                                            if (cnt < 1)
                                            {
                                                SimpleReminder remider = new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit").ToString(), practiceCategoryClsTmp.practicetypename), 3);
                                                remider.ShowDialog();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (SelectAllControl.CheckpracticeTmp.Count() < 1)
                        {
                            // Same message as the empty check above, which has already returned
                            // when nothing is checked.
                            SimpleReminder remider = new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1").ToString()), 3);
                            remider.ShowDialog();
                            return;
                        }
                    }
                    // The Key of each checked entry is added here, so CheckPractice already holds
                    // the methods if a remark rule then fails.
                    foreach (var v in SelectAllControl.CheckpracticeTmp)
                    {
                        CheckPractice.Add(v.Key);
                    }
                }
                // The remark control is added asynchronously by CheckRcRemarkGroup. When none is
                // present, ReturnRemark is set to "".
                if (spRcRemark.Children.Count > 0)
                {
                    RemarksControl RemarkAllControl = spRcRemark.Children[0] as RemarksControl;
                    RcRemarksControl RcRemarkAllControl = spRcRemark.Children[0] as RcRemarksControl;
                    // The category control is tried first; at most one of the two casts can
                    // succeed.
                    if (RcRemarkAllControl != null)
                    {
                        if (RcRemarkAllControl.privateDengJiaoFlag == 1)
                        {
                            ReturnDengJiao = 1;
                        }
                        else
                        {
                            ReturnDengJiao = 0;
                        }
                        int cnt = 0;
                        // selectflag 0 requires exactly selectcount choices in the group and
                        // selectflag 1 exactly one; other values are not checked. For example,
                        // selectcount 2 with one remark chosen gives cnt 1, which is not 2, so the
                        // reminder names remarktypename.
                        foreach (Remarkgroups rp in RcRemarkAllControl.dishSecend.remarkgroups)
                        {
                            cnt = 0;
                            if (rp.selectflag == 0)
                            {
                                foreach (var v in RcRemarkAllControl.CheckRemarksTmp)
                                {
                                    if (v.Value == rp.groupid)
                                    {
                                        cnt++;
                                    }
                                }
                                if (cnt == rp.selectcount) continue;
                                else
                                {
                                    SimpleReminder remider = new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), rp.remarktypename), 3);
                                    remider.ShowDialog();
                                    return;
                                }
                            }
                            else if (rp.selectflag == 1)
                            {
                                foreach (var v in RcRemarkAllControl.CheckRemarksTmp)
                                {
                                    if (v.Value == rp.groupid)
                                    {
                                        cnt++;
                                    }
                                }
                                if (cnt != 1)
                                {
                                    SimpleReminder remider = new SimpleReminder(string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), rp.remarktypename), 3);
                                    remider.ShowDialog();
                                    return;
                                }
                            }
                        }
                        foreach (var v in RcRemarkAllControl.CheckRemarksTmp)
                        {
                            // Names are joined with the full-width "；", which is the same
                            // separator setTxtbQtBzx splits on. ReturnRemark may start as null or
                            // "", and either way the first name is added without a separator.
                            if (string.IsNullOrEmpty(this.ReturnRemark))
                            {
                                this.ReturnRemark += v.Key.dnname;
                            }
                            else
                            {
                                this.ReturnRemark += "；" + v.Key.dnname;
                            }
                        }
                    }
                    else if (RemarkAllControl != null)
                    {
                        if (RemarkAllControl.privateDengJiaoFlag == 1)
                        {
                            ReturnDengJiao = 1;
                        }
                        else
                        {
                            ReturnDengJiao = 0;
                        }
                        // The general control gives one "；"-joined string, which is split and
                        // rejoined onto ReturnRemark. With ReturnRemark null, "A；B" gives "A；B";
                        // an empty selection gives arr [""] and ReturnRemark "".
                        string[] arr = RemarkAllControl.privateSelectedRemark.Split('；');
                        for (int i = 0; i < arr.Length; i++)
                        {
                            if (string.IsNullOrEmpty(ReturnRemark))
                            {
                                this.ReturnRemark += arr[i].ToString();
                            }
                            else
                            {
                                this.ReturnRemark += "；" + arr[i].ToString();
                            }
                        }
                    }
                }
                else
                {
                    this.ReturnRemark = "";
                }
                // The free text is returned as displayed; after setTxtbQtBzx it has no "；" unless
                // the user typed one.
                if (CustomRemarkTextBox.Text != "")
                {
                    ReturnRemarkTemp = CustomRemarkTextBox.Text;
                }
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 头部按钮事件
        /// <summary>
        /// Each tab handler highlights its own border, moves line1 and shows only its own panel;
        /// each accepts a null e for direct calls.
        /// </summary>
        private void bdUnit_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            BorderBackground(sender); line1.Width = 520; line1.X2 = 500;
            spUnit.Visibility = Visibility.Visible; spPractice.Visibility = Visibility.Hidden;
            RemarkGrid.Visibility = Visibility.Hidden;
        }

        private void bdPractice_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            BorderBackground(sender); line1.Width = 392; line1.X2 = 372;
            spUnit.Visibility = Visibility.Hidden; spPractice.Visibility = Visibility.Visible;
            RemarkGrid.Visibility = Visibility.Hidden;
        }

        private void bdRemark_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            BorderBackground(sender);
            // line1 is sized by how many header tabs are visible: 246 with all three, 392 and 372
            // with two, 500 with the remarks tab alone.
            if (this.bdPractice.Visibility == Visibility.Visible && this.bdUnit.Visibility == Visibility.Visible)
            {
                line1.Width = 246; line1.X2 = 246;
            }
            else if (this.bdPractice.Visibility == Visibility.Visible || this.bdUnit.Visibility == Visibility.Visible)
            {
                line1.Width = 392; line1.X2 = 372;
            }
            else
            {
                line1.Width = 500; line1.X2 = 500;
            }
            spUnit.Visibility = Visibility.Hidden; spPractice.Visibility = Visibility.Hidden;
            RemarkGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 边框非选中状态
        /// </summary>
        private void BorderBackground(object sender)
        {
            // The sender tab turns white with no bottom edge, and each other visible Border in the
            // same parent turns gray with a full edge. The sender's parent is expected to be a
            // StackPanel.
            BrushConverter bc = new BrushConverter();
            Border bd = sender as Border;
            if (bd != null)
            {
                bd.Background = (Brush)bc.ConvertFromString("White");
                bd.BorderThickness = new Thickness(1, 1, 1, 0);
                StackPanel sp = bd.Parent as StackPanel;
                for (int i = 0; i < sp.Children.Count; i++)
                {
                    Border child = sp.Children[i] as Border;
                    if (child != null && child.Visibility == Visibility.Visible && child != bd)
                    {
                        child.Background = (Brush)bc.ConvertFromString("#f2f2f2");
                        child.BorderThickness = new Thickness(1, 1, 1, 1);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// A touch gives the free-text box focus.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }


}
