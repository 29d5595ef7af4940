/*
 * Runs a dialog where the operator picks a unit, practices and remarks for one dish before it is
 * ordered. The constructor builds one radio button per unit when the dish has more than one, adds
 * a PracticesControl when it has practices, and queues the remark control through the Dispatcher
 * so it is built after the constructor returns. Choosing a unit copies its price and commission
 * fields into static fields of getFormReturnsCls; a raddnTabIndex of -1 means no unit is picked.
 * Confirming checks the unit, the required practice groups and the remark groups, raises
 * OnSuccessed with the picked practices, and writes remark text and status into
 * dishesEditorFromcls; cancelling raises OnSuccessed with an empty list. The tab borders switch
 * which panel is shown, and a popup keyboard serves the free-text remark box unless
 * Public.isFullKeyboard is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.PosInfos;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesUnitPracticeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesUnitPracticeWindow : Window
    {
        #region 创建button事件
        /// <summary>
        /// Raised by queding_Click with the selected practices, or an empty list when the dish has
        /// none, and by quxiao_Click with an empty list. Both invoke it without a null check, so
        /// subscribe before the buttons can be used.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        public delegate void OnSuccessHandler(List<disheprice> PracticeTmpList);
        #endregion end

        private DishesClass dishesClass;
        /// <summary>
        /// Ordering mode. With 0 the other-remarks panel is shown, unit buttons show price, and the
        /// remark control may show its DengJiao option. With 1 unit buttons show pricea and dnid
        /// 9999 entries are dropped from the general remark list.
        /// </summary>
        private int chineseOrFastFood = 0;//0 chinese or 1 FastFood

        /// <summary>
        /// Reused for each unit button the constructor creates, so after construction it refers to
        /// the last button added.
        /// </summary>
        RadioButton raddn = null;
        RadioButton raddp = null;
        /// <summary>
        /// Created by CreateKeyboards and added to WindowShowDialog; it stays null in full-keyboard
        /// mode.
        /// </summary>
        Popup popupKeyboards = null;
        /// <summary>
        /// Records the text box the popup keyboard was last opened for.
        /// </summary>
        TextBox focusedTextBox = null;
        public DishesUnitPracticeWindow(DishesClass dishesClass, int ChineseOrFastFood, List<disheprice> disheprices = null)
        {
            InitializeComponent();
            this.dishesClass = dishesClass;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            this.Width = SystemParameters.PrimaryScreenWidth;

            wPUnit.Children.Clear();

            // Clears the static unit selection left by any earlier dialog, so queding_Click sees
            // -1 until a unit is picked in this window.
            getFormReturnsCls.raddnTabIndex = -1;

            // Remark categories for this dish's rcid and tpids. A non-empty result later selects
            // RcRemarksControl; an empty one selects the general RemarksControl.
            List<reportcategory> dishSecendListTmp = dishesApiClass.getDishRemark(dishesClass.dishesRcid, dishesClass.tpids);

            #region 线下点单界面加载
            FormTitleName.Content = string.Format(Application.Current.TryFindResource("str_SelectPractice").ToString(), dishesClass.dishesName);
            #endregion end
            this.chineseOrFastFood = ChineseOrFastFood;
            if (chineseOrFastFood == 0)
            {
                this.spQtBzx.Visibility = Visibility.Visible;
            }
            else
            {
                this.spQtBzx.Visibility = Visibility.Collapsed;
            }
            // A single-unit dish gets no unit buttons and no unit tab, and its selection stays -1.
            // queding_Click accepts that because it only demands a unit when there is more than
            // one.
            if (dishesClass.dishesdns.Count > 1)//如果该菜品单位信息个数大于1,挂载单位信息
            {
                lblUnit.Visibility = Visibility.Visible;
                for (int i = 0; i < dishesClass.dishesdns.Count; i++)
                {
                    CaseRadio dishesUnitCs = new CaseRadio();
                    if (ChineseOrFastFood == 0)
                    {
                        // The label shows price in mode 0 and pricea otherwise, always with two
                        // decimals.
                        dishesUnitCs.LoadCase1(dishesClass.dishesdns[i].dnname, dishesClass.dishesdns[i].price.ToString("F2"), dishesClass.dishesdns[i].guqingflag);
                    }
                    else
                    {
                        dishesUnitCs.LoadCase1(dishesClass.dishesdns[i].dnname, dishesClass.dishesdns[i].pricea.ToString("F2"), dishesClass.dishesdns[i].guqingflag);
                    }

                    raddn = new RadioButton();
                    raddn.Content = dishesUnitCs;
                    // TabIndex carries the unit's dnid, which raddn_Click copies into
                    // raddnTabIndex. Tag keeps the whole unit object so its price fields can be
                    // read later.
                    raddn.TabIndex = dishesClass.dishesdns[i].dnid;
                    raddn.Tag = dishesClass.dishesdns[i];
                    raddn.Style = (Style)this.FindResource("RadioButton");
                    // Units with guqingflag -2 get a button with no handlers, so clicking,
                    // touching, pressing Enter or focusing never selects them.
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

                // With several units but no practices, the practice tab is collapsed and the unit
                // panel is shown directly.
                if (dishesClass.dishesDps.Count == 0)
                {
                    this.bdPractice.Visibility = Visibility.Collapsed;
                    this.spPractice.Visibility = Visibility.Hidden;
                    this.line1.Width = 500;
                    this.line1.X2 = 500;
                    this.spUnit.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // With at most one unit the unit tab is collapsed. With two or more practices, the
                // practice tab handler is called with null args to style the tab as active and
                // show its panel. line1 is then set to 500, replacing the 392/372 that handler
                // sets.
                bdUnit.Visibility = Visibility.Collapsed;
                this.spUnit.Visibility = Visibility.Hidden;
                if (dishesClass.dishesDps.Count > 1)
                {
                    bdPractice.Visibility = Visibility.Visible;
                    bdPractice_MouseLeftButtonUp(bdPractice, null);
                    this.line1.Width = 500;
                    this.line1.X2 = 500;
                }
            }

            if (dishesClass.dishesDps.Count >= 1)//菜品做法信息大于等于1,挂载做法信息
            {
                // disheprices is passed to the control when non-empty; null or empty becomes a new
                // empty list. queding_Click reads the control back as spPractice.Children[0], so
                // it must be that panel's first child.
                PracticesControl practices = new PracticesControl(BasicsStaticInformationClass.getpracticeCategoryCls, dishesClass.dishesDps, disheprices == null || disheprices.Count == 0 ? new List<disheprice>() : disheprices);
                spPractice.Children.Add(practices);
            }

            // Both branches queue the loader at Render priority, so the remark control is added
            // only after the constructor finishes. Until then spRcRemark has no children, and
            // queding_Click would take the branch that clears dishesEditorFromcls.remark.
            CheckRcRemarkGroup(dishSecendListTmp);

            #region 默认选中第一个选项
            // In full-keyboard mode the first unit button gets focus and raddn_Click is run on it.
            // If that unit has guqingflag -2, raddnTabIndex stays -1 and confirming still asks for
            // a unit. For an enabled unit, focus also fires raddn_GotFocus, which repeats the same
            // selection.
            if (Public.isFullKeyboard && dishesClass.dishesdns.Count > 1)
            {
                RadioButton objges = wPUnit.Children[0] as RadioButton;
                if (objges != null)
                {
                    objges.Focus();
                    raddn_Click(objges, null);
                }
            }
            #endregion end

            // Collapsing only hides the box. setTxtbQtBzx still fills its Text, and queding_Click
            // still reads it.
            if (Public.IsOpenCustomRemarks == 0)
            {
                this.txtbQtBzx.Visibility = Visibility.Collapsed;
            }
        }

        private void CheckRcRemarkGroup(List<reportcategory> dishSecendList)
        {
            if (dishSecendList.Count > 0)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcWindow(DishesEditorLoadRemarkRc), dishSecendList);
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesWindow(DishesEditorLoadRemark));
            }
        }

        /// <summary>
        /// Delegate shapes for the two remark loaders, so they can be queued with
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void delegateDishesRcWindow(List<reportcategory> dishSecendList);//点菜备注

        /// <summary>
        /// Focusing a unit button checks it and runs the selection logic, so moving focus with the
        /// keyboard changes the chosen unit without a click.
        /// </summary>
        private void raddn_GotFocus(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            radioButton.Focus();
            radioButton.IsChecked = true;
            this.raddn_Click(radioButton, null);
        }

        /// <summary>
        /// Enter on a focused unit button selects it just as a click does.
        /// </summary>
        private void raddn_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            if (e.Key == Key.Return)
            {
                radioButton.IsChecked = true;
                this.raddn_Click(radioButton, null);
            }
        }

        /// <summary>
        /// Shared by Click, TouchDown, focus, Enter and the constructor. The last three pass null
        /// args, which is why e is checked before it is marked handled.
        /// </summary>
        private void raddn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            RadioButton radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                radioButton.IsChecked = true;
                // The cast assumes Tag is the MenuDishesPrice set in the constructor. For example,
                // a unit with dnid 12 sets raddnTabIndex to 12. A unit with guqingflag -2 leaves
                // it at -1, although its prices are still copied below.
                if ((radioButton.Tag as MenuDishesPrice).guqingflag != -2)
                    getFormReturnsCls.raddnTabIndex = int.Parse(radioButton.TabIndex.ToString());
                else
                    getFormReturnsCls.raddnTabIndex = -1;

                // Every price, commission, limit, cost and packing field of the picked unit goes
                // into static fields of getFormReturnsCls. The selection therefore lives outside
                // this window, and each pick overwrites the previous one.
                getFormReturnsCls.raddnprice = (radioButton.Tag as MenuDishesPrice).price;
                getFormReturnsCls.raddnpricea = (radioButton.Tag as MenuDishesPrice).pricea;
                getFormReturnsCls.raddnmemberprice = (radioButton.Tag as MenuDishesPrice).memberprice;
                getFormReturnsCls.raddnname = (radioButton.Tag as MenuDishesPrice).dnname;
                getFormReturnsCls.raddnSpecialOffer = (radioButton.Tag as MenuDishesPrice).specialOffer;
                getFormReturnsCls.raddnOrderPrice = (radioButton.Tag as MenuDishesPrice).ordercommission;
                getFormReturnsCls.raddnDeliveryPrice = (radioButton.Tag as MenuDishesPrice).deliverycommission;
                getFormReturnsCls.raddnChefPrice = (radioButton.Tag as MenuDishesPrice).cookcommission;
                getFormReturnsCls.raddnlimitnum = (radioButton.Tag as MenuDishesPrice).limitnum;
                getFormReturnsCls.raddnradecost = (radioButton.Tag as MenuDishesPrice).radecost;
                getFormReturnsCls.raddnpacking = (radioButton.Tag as MenuDishesPrice).packing;
            }
        }

        private delegate void delegateDishesWindow();
        //点菜备注，加载方法
        private void DishesEditorLoadRemark()
        {
            LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
        }

        /// <summary>
        /// Used when getDishRemark returned categories; it builds the category-based remark control
        /// from them.
        /// </summary>
        private void DishesEditorLoadRemarkRc(List<reportcategory> dishSecendListTmp)
        {
            LoadGridRemarkRcControl(dishSecendListTmp, dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
        }

        //加载GridRemarkControl
        private void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            List<dictionary> dictionaryList = new List<dictionary>();
            // Fast-food mode copies every entry except those with dnid 9999. Mode 0 passes the
            // original list object through unfiltered.
            if (chineseOrFastFood == 1)
            {
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    if (JsonModellist[i].dnid != 9999)
                    {
                        dictionaryList.Add(JsonModellist[i]);
                    }
                }
            }
            else
            {
                dictionaryList = JsonModellist;
            }

            // Added as spRcRemark's first child, where queding_Click looks for it.
            RemarksControl remarkwrap = new RemarksControl(JsonModelTypelist, dictionaryList, remarks, statusFlag);
            spRcRemark.Children.Add(remarkwrap);

            setTxtbQtBzx(remarktemps);
        }

        //加载RcRemarkControl
        private void LoadGridRemarkRcControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag)
        {
            // The DengJiao option is offered only in mode 0.
            bool showDengJiao = false;
            if (chineseOrFastFood == 0)
            {
                showDengJiao = true;
            }
            RcRemarksControl remarkwrap = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, showDengJiao);
            spRcRemark.Children.Add(remarkwrap);

            setTxtbQtBzx(remarktemps);
        }

        /// <summary>
        /// Shows the stored remarkTemp with its '；' separators removed, so 'a；b；c' becomes 'abc'.
        /// An empty string leaves the box empty.
        /// </summary>
        private void setTxtbQtBzx(string remarktemps)
        {
            //输入其他备注
            txtbQtBzx.Text = "";
            if (remarktemps != "")
            {
                string[] jdqsStrList = remarktemps.Split('；');
                for (int i = 0; i < jdqsStrList.Length; i++)
                {
                    txtbQtBzx.Text += jdqsStrList[i];
                }
            }
            else
            {
                txtbQtBzx.Text = "";
            }
        }
        #region 挂载虚拟键盘
        /// <summary>
        /// Sets the box's Uid to "0" in full-keyboard mode and to "1" otherwise.
        /// </summary>
        private void txtbQtBzx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (Public.isFullKeyboard)
            {
                tb.Uid = "0";
            }
            else
            {
                tb.Uid = "1";
            }
        }
        /// <summary>
        /// Closing then reopening moves the popup under tb. StaysOpen is true only while tb has
        /// keyboard focus, so otherwise a click elsewhere dismisses it.
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard) return;
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// Does nothing in full-keyboard mode or before any popup has been created.
        /// </summary>
        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard) return;
            if (popupKeyboards != null) popupKeyboards.IsOpen = false;
        }
        //创建虚拟键盘
        private void CreateKeyboards(TextBox textBox)
        {
            // Builds a sliding popup, placed below its target, that holds a KeyBoards bound to
            // textBox. The popup is attached to WindowShowDialog, and the keyboard's Close event
            // routes to CloseKeyboards.
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;

            KeyBoards keyBoards = new KeyBoards(textBox);

            keyBoards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyBoards;
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        //虚拟键盘关闭事件
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// A new popup bound to the tapped box is built whenever none exists or the current one is
        /// closed. An open popup keeps its existing KeyBoards and is only moved to the tapped box.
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
        /// <summary>
        /// Leaving a text box hides the popup keyboard.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }
        #endregion
        //取消选择
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                // Resets the static unit selection, gives OnSuccessed an empty practice list and
                // empties the three panels, then closes with DialogResult false. Any exception is
                // caught and ignored.
                getFormReturnsCls.raddnTabIndex = -1;
                OnSuccessed(new List<disheprice>());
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

        //确认选择
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                // A unit is required only when the dish has several. raddnTabIndex stays -1 until
                // raddn_Click picks an enabled unit.
                if (dishesClass.dishesdns.Count > 1 && getFormReturnsCls.raddnTabIndex == -1)
                {
                    SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleaseselectunit").ToString())).show();
                    return;
                }

                if (dishesClass.dishesDps.Count > 0)
                {
                    List<disheprice> PracticeTmpList = new List<disheprice>();
                    // Reads back the PracticesControl the constructor placed first in spPractice.
                    PracticesControl pra = spPractice.Children[0] as PracticesControl;

                    if (pra != null)
                    {
                        // CheckpracticeTmp holds one entry per picked practice. Key is the
                        // disheprice handed to the caller, and Value is the group id it belongs
                        // to.
                        if (pra.CheckpracticeTmp.Count == 0)//做法没有选择直接返回
                        {

                            SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1").ToString())).show();
                            return;
                        }
                        int practicePickCount = 0;
                        // Group rules apply only when some practice of this dish has a non-zero
                        // groupid. Each global practice category whose groupid appears among the
                        // dish's practices is then checked.
                        if (dishesClass.dishesDps.Where(oo => oo.groupid != 0).Count() > 0)//做法组大于0
                        {
                            foreach (var practiceCategoryClsTmp in BasicsStaticInformationClass.getpracticeCategoryCls)
                            {
                                if (dishesClass.dishesDps.Where(oo => oo.groupid == practiceCategoryClsTmp.groupid).Count() > 0)//判断该做法是否在菜品的做法列表里面存在
                                {
                                    practicePickCount = 0;
                                    // Only categories with choiceflag 1 are enforced; any other
                                    // category accepts any number of picks, including none.
                                    if (practiceCategoryClsTmp.choiceflag == 1)//1的话做法必选
                                    {
                                        // choicetype 0 needs at least one pick from the group, and
                                        // the count is not capped here. For example, picks in
                                        // groups 3, 3 and 5 give group 3 a count of 2, which
                                        // passes.
                                        if (practiceCategoryClsTmp.choicetype == 0)//单选
                                        {
                                            foreach (var checkedPractice in pra.CheckpracticeTmp)
                                            {
                                                if (checkedPractice.Value == practiceCategoryClsTmp.groupid)
                                                {
                                                    practicePickCount += 1;
                                                }
                                            }
                                            if (practicePickCount >= 1)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit").ToString(), practiceCategoryClsTmp.practicetypename)).show();
                                                return;
                                            }
                                        }
                                        else//多选
                                        {
                                            foreach (var checkedPractice in pra.CheckpracticeTmp)
                                            {
                                                if (checkedPractice.Value == practiceCategoryClsTmp.groupid)
                                                {
                                                    practicePickCount += 1;
                                                }
                                            }

                                            if (practicePickCount < 1)
                                            {
                                                SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit").ToString(), practiceCategoryClsTmp.practicetypename)).show();
                                                return;
                                            }
                                            else
                                            {
                                                // Other choice types also need at least one pick
                                                // and, when selectcount is positive, no more than
                                                // selectcount. With selectcount 2, three picks in
                                                // the group are refused with a toast naming the
                                                // category and the limit.
                                                if (practiceCategoryClsTmp.selectcount > 0)
                                                {
                                                    if (practicePickCount > practiceCategoryClsTmp.selectcount)
                                                    {
                                                        SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("Practiceisnotallowedtoexceed").ToString(), practiceCategoryClsTmp.practicetypename, practiceCategoryClsTmp.selectcount)).show();
                                                        return;
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        else if (pra.CheckpracticeTmp.Count() < 1)//做法没有分组
                        {
                            // Without grouped practices, the only rule is at least one pick
                            // overall.
                            SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1").ToString())).show();
                            return;
                        }
                    }

                    // Picks are gathered in CheckpracticeTmp order and handed to OnSuccessed
                    // before the remark rules below run. A remark failure therefore returns after
                    // the caller has already received the practice list.
                    foreach (var ppp in pra.CheckpracticeTmp)
                    {
                        PracticeTmpList.Add(ppp.Key);
                    }

                    OnSuccessed(PracticeTmpList);
                }
                else
                {
                    // A dish without practices reports an empty list.
                    OnSuccessed(new List<disheprice>());
                }

                #region 备注添加
                if (spRcRemark.Children.Count > 0)
                {
                    // Only one of these casts succeeds; which one decides how remark text and
                    // status are gathered.
                    var childCotrol = spRcRemark.Children[0] as RemarksControl;
                    var childAgen = spRcRemark.Children[0] as RcRemarksControl;
                    if (childAgen != null)
                    {
                        // A privateDengJiaoFlag of 1 sets dishesstatus to 1; any other value sets
                        // 0.
                        if (childAgen.privateDengJiaoFlag == 1)
                        {
                            dishesEditorFromcls.dishesstatus = 1;
                        }
                        else
                        {
                            dishesEditorFromcls.dishesstatus = 0;
                        }

                        int pickedCount = 0;
                        // Every remark group of dishSecend is checked. selectflag 0 demands
                        // exactly selectcount picks from the group, selectflag 1 demands exactly
                        // one, and other flags are not checked. For example, selectcount 2 with
                        // one pick shows the str_Pleaseselectremark toast and returns without
                        // closing.
                        foreach (Remarkgroups remarkGroup in childAgen.dishSecend.remarkgroups)
                        {
                            pickedCount = 0;
                            if (remarkGroup.selectflag == 0)
                            {
                                foreach (var checkedRemark in childAgen.CheckRemarksTmp)
                                {
                                    if (checkedRemark.Value == remarkGroup.groupid)
                                    {
                                        pickedCount++;
                                    }
                                }
                                if (pickedCount != remarkGroup.selectcount)
                                {
                                    SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), remarkGroup.remarktypename)).show();
                                    return;
                                }
                            }
                            else if (remarkGroup.selectflag == 1)
                            {
                                foreach (var checkedRemark in childAgen.CheckRemarksTmp)
                                {
                                    if (checkedRemark.Value == remarkGroup.groupid)
                                    {
                                        pickedCount++;
                                    }
                                }
                                if (pickedCount != 1)
                                {
                                    SettleAccounts.UserControls.Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), remarkGroup.remarktypename)).show();
                                    return;
                                }
                            }
                        }

                        // Picked remark names are appended to whatever dishesEditorFromcls.remark
                        // already holds, joined with '；'. Starting from '' with names A and B
                        // gives 'A；B'.
                        foreach (var checkedRemark in childAgen.CheckRemarksTmp)
                        {
                            if (dishesEditorFromcls.remark == "")
                            {
                                dishesEditorFromcls.remark += checkedRemark.Key.dnname;
                            }
                            else
                            {
                                dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + checkedRemark.Key.dnname;
                            }
                        }

                    }
                    else if (childCotrol != null)
                    {
                        if (childCotrol.privateDengJiaoFlag == 1)
                        {
                            dishesEditorFromcls.dishesstatus = 1;
                        }
                        else
                        {
                            dishesEditorFromcls.dishesstatus = 0;
                        }
                        // privateSelectedRemark is split on '；' and its pieces are appended the
                        // same way. An empty piece still adds a separator when remark is already
                        // non-empty, while an empty string added to an empty remark leaves it ''.
                        string[] dengStr = childCotrol.privateSelectedRemark.Split('；');
                        for (int i = 0; i < dengStr.Length; i++)
                        {
                            if (dishesEditorFromcls.remark == "")
                            {
                                dishesEditorFromcls.remark += dengStr[i].ToString();
                            }
                            else
                            {
                                dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + dengStr[i].ToString();
                            }
                        }
                    }
                }
                else
                {
                    // Without a remark control nothing was picked, so no earlier value in the
                    // shared dishesEditorFromcls carries into this dish.
                    dishesEditorFromcls.remark = "";//防止重复的
                }
                #endregion end
                // An empty box leaves remarkTemp as it was rather than clearing it.
                if (txtbQtBzx.Text != "")
                {
                    dishesEditorFromcls.remarkTemp = txtbQtBzx.Text;
                }
                // Reached only after every check passes. An exception anywhere above is caught and
                // ignored, and the window is left as it was.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        #region 单击切换导航的触发事件
        private void bdUnit_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The tab handlers accept null args because the constructor calls the practice tab
            // handler directly.
            if (e != null)
                e.Handled = true;

            // Unit tab: highlights its border, sets line1 Width 520 and X2 500, and shows only
            // spUnit.
            BorderBackground(sender as Border);
            this.line1.Width = 520;
            this.line1.X2 = 500;
            spUnit.Visibility = Visibility.Visible;
            spPractice.Visibility = Visibility.Hidden;
            gdBz.Visibility = Visibility.Hidden;
        }
        private void bdPractice_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // Practice tab: sets line1 to 392/372 and shows only spPractice.
            BorderBackground(sender as Border);
            this.line1.Width = 392;
            this.line1.X2 = 372;
            spUnit.Visibility = Visibility.Hidden;
            spPractice.Visibility = Visibility.Visible;
            gdBz.Visibility = Visibility.Hidden;
        }
        private void bdRemark_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            BorderBackground(sender as Border);
            // line1 gets 246 only when both the practice and unit tabs are visible; otherwise it
            // gets the same 392/372 as the practice tab.
            if (bdPractice.Visibility == Visibility.Visible && bdUnit.Visibility == Visibility.Visible)
            {
                this.line1.Width = 246;
                this.line1.X2 = 246;
            }
            else
            {
                this.line1.Width = 392;
                this.line1.X2 = 372;
            }
            spUnit.Visibility = Visibility.Hidden;
            spPractice.Visibility = Visibility.Hidden;
            gdBz.Visibility = Visibility.Visible;
        }

        private void BorderBackground(Border cborder)
        {
            // Marks cborder as the active tab with a white background and no bottom edge. A null
            // border changes nothing.
            BrushConverter brushConvert = new BrushConverter();
            if (cborder != null)
            {
                cborder.Background = (Brush)brushConvert.ConvertFromString("White");
                cborder.BorderThickness = new Thickness(1, 1, 1, 0);
                StackPanel sp = cborder.Parent as StackPanel;
                // Requires cborder's parent to be a StackPanel. Visible sibling borders are reset
                // to #f2f2f2 with a full border, while hidden or collapsed ones keep their current
                // look.
                for (int i = 0; i < sp.Children.Count; i++)
                {
                    Border cborderi = sp.Children[i] as Border;
                    if (cborderi != null && cborderi.Visibility == Visibility.Visible && cborderi != cborder)
                    {
                        cborderi.Background = (Brush)brushConvert.ConvertFromString("#f2f2f2");
                        cborderi.BorderThickness = new Thickness(1, 1, 1, 1);
                    }
                }
            }
        }
        #endregion end

        /// <summary>
        /// Touch input focuses the remark box directly.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
