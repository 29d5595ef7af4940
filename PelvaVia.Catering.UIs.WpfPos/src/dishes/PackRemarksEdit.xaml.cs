/*
 * Edits one dish's toppings, practices and remarks in a full-screen-width window, then reports the
 * results through the OnSuccessed event, the public checkDishePriceList field and the shared
 * holders dishesEditorFromcls and BatchRemarkFromcls. The constructor chooses which of three tabs
 * can be shown (txtbBz, txtbPL, txtbZf). It fills each tab's panel and registers one remark
 * control under the name "RemarkCtl". queding_Click reads those same panels back in a fixed order:
 * toppings, then practices, then remarks. It returns early and leaves the window open at the first
 * failed selection rule. When the full keyboard is off, a popup keyboard is attached to the
 * free-text remark box.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// PackRemarksEdit.xaml 的交互逻辑
    /// </summary>
    public partial class PackRemarksEdit : Window
    {
        #region 属性
        //回调
        public delegate void OnSuccessHandler(List<Toppings> toppingsList);
        /// <summary>
        /// Raised with the topping list: sorted and possibly validated on confirm, empty on cancel,
        /// on skipped cases and on any exception. Subscribers may therefore receive it more than
        /// once per window.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// Signature for the deferred Dispatcher.BeginInvoke call to DishesEditorLoadRemark made in
        /// the constructor.
        /// </summary>
        private delegate void delegateDishesRcRemarkWindow(List<reportcategory> dishSecendList, bool DengJiaoVisibilityBool);

        /// <summary>
        /// Stays null when Public.isFullKeyboard is true at load, so every keyboard method checks
        /// the flag or null first.
        /// </summary>
        private Popup popupKeyboards = null;
        private TextBox focusedTextBox = null;

        /// <summary>
        /// Result read by the caller after confirm: either the price entries chosen in the practice
        /// control, or the whole dishePriceList when there is at most one entry.
        /// </summary>
        public List<disheprice> checkDishePriceList = new List<disheprice>();

        /// <summary>
        /// Price entries passed to the constructor. More than one entry means the practice tab is
        /// built and must be validated on confirm.
        /// </summary>
        private List<disheprice> dishePriceList = new List<disheprice>();
        /// <summary>
        /// Only its Count is used later. A non-empty list, together with changnameFlag 0, turns on
        /// topping-group validation in queding_Click.
        /// </summary>
        private List<reportcategory> dishSecendList = new List<reportcategory>();
        /// <summary>
        /// Filled on confirm from the ingredient control's tList, then sorted and passed to
        /// OnSuccessed.
        /// </summary>
        private List<Toppings> toppingsListTmp = new List<Toppings>();

        /// <summary>
        /// Topping groups with selectflag and selectcount rules. It stays empty unless the
        /// constructor loaded the ingredient control, and then no group rule is checked.
        /// </summary>
        private List<Toppinggroups> tgList = new List<Toppinggroups>();

        MenuClass MenuCls;
        RemarksControl Remark;
        #endregion

        /// <summary>
        /// allRemarkFlag chooses the full remark list (and passes true for the grouped control's
        /// last flag); otherwise entries with dnid 9999 are filtered out. disheprices decides
        /// whether the practice tab exists.
        /// </summary>
        public PackRemarksEdit(MenuClass MenuClsTmp, bool allRemarkFlag, List<disheprice> disheprices)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            dishePriceList = disheprices;
            MenuCls = MenuClsTmp;

            FormTitleName.Content = MenuClsTmp.dishesname + Application.Current.TryFindResource("str_Edit").ToString();
            // Calling the tab handler with a null event args selects the remark tab as the
            // starting tab; the handler checks for null before setting Handled.
            txtbBz_MouseLeftButtonUp(txtbBz, null);

            dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, MenuClsTmp.rcId, MenuClsTmp.tpids);

            // The toppings tab is shown only when getToppingBool accepts tpids and
            // TaoCanDetailBiaoZhunCount is null or passes Patterns.IsInt. Every other case hides
            // txtbPL and widens spLine by 100.
            if (DishesMethodClass.getToppingBool(MenuClsTmp.tpids))
            {
                if (MenuClsTmp.TaoCanDetailBiaoZhunCount == null || Patterns.IsInt(MenuClsTmp.TaoCanDetailBiaoZhunCount.ToString()))
                {
                    txtbPL.Visibility = Visibility.Visible;

                    List<Toppings> toppingsList = new List<Toppings>();
                    Toppings cp = new Toppings();
                    // With a null toppingsList, the tab stays visible but gdPL stays empty and
                    // tgList stays empty, so confirm skips the group checks.
                    if (MenuClsTmp.toppingsList != null)
                    {
                        foreach (var item in MenuClsTmp.toppingsList)
                        {
                            cp = new Toppings();
                            cp = item;
                            toppingsList.Add(cp);
                        }

                        tgList = BasicsStaticInformationClass.GetToppinggroupsList(MenuClsTmp);
                        LoadGridDishesIngredientControl(tgList, toppingsList);
                    }
                }
                else
                {
                    txtbPL.Visibility = Visibility.Hidden;
                    spLine.Width += 100;
                }
            }
            else
            {
                txtbPL.Visibility = Visibility.Hidden;
                spLine.Width += 100;
            }

            // Normalising null to "" matters later: queding_Click tests TaoCanRemark == "" to
            // decide whether to prefix the '；' separator. A null value would fail that test and
            // produce a leading '；', e.g. "；a".
            if (BatchRemarkFromcls.TaoCanRemark == null)
            {
                BatchRemarkFromcls.TaoCanRemark = "";
            }
            if (BatchRemarkFromcls.TaoCanRemarkTemp == null)
            {
                BatchRemarkFromcls.TaoCanRemarkTemp = "";
            }

            // With packageFlag 0, the dish's own remark groups from getDishRemark take priority
            // and load the grouped RcRemarksControl. The flat RemarksControl is loaded only when
            // that list is empty. Any other packageFlag always gets the flat control.
            if (MenuCls.packageFlag == 0)
            {
                List<reportcategory> DishRemarkgroups = dishesApiClass.getDishRemark(MenuCls.rcId, MenuCls.tpids);
                if (allRemarkFlag)
                {
                    if (DishRemarkgroups.Count > 0)
                    {
                        // Deferred at Render priority, so the grouped control is added after the
                        // constructor returns. It reads its remark values from MenuCls rather than
                        // from the arguments.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), DishRemarkgroups, true);
                    }
                    else
                    {
                        LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), MenuClsTmp.remark, MenuClsTmp.remarkTemp, MenuClsTmp.detailStatus);
                    }
                }
                else
                {
                    if (DishRemarkgroups.Count > 0)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), DishRemarkgroups, false);
                    }
                    else
                    {
                        LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(), MenuClsTmp.remark, MenuClsTmp.remarkTemp, MenuClsTmp.detailStatus);
                    }
                }
            }
            else
            {
                if (allRemarkFlag)
                {
                    // In all-remark mode for packaged items, the starting values come from the
                    // shared BatchRemarkFromcls fields instead of the item's own TaoCanRemark
                    // fields.
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), BatchRemarkFromcls.TaoCanRemark, BatchRemarkFromcls.TaoCanRemarkTemp, dishesEditorFromcls.dishesstatus);
                }
                else
                {
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(), MenuClsTmp.TaoCanRemark, MenuClsTmp.TaoCanRemarkTemp, dishesEditorFromcls.dishesstatus);
                }
            }
            if (Public.IsOpenCustomRemarks == 0)
            {
                txtbQtBzx.Visibility = Visibility.Hidden;
            }

            // The practice control is built only for more than one price entry. queding_Click
            // relies on the same test before casting spPractice.Children[0].
            if ((disheprices != null) && (disheprices.Count > 1))
            {
                PracticesControl practice = new PracticesControl(BasicsStaticInformationClass.getpracticeCategoryCls, disheprices, MenuClsTmp.orderPractices);
                spPractice.Children.Add(practice);
            }
            else
            {
                txtbZf.Visibility = Visibility.Hidden;
            }
        }

        #region 加载备注
        /// <summary>
        /// Callback target of the dispatcher call. It takes the remark text, temp remark and status
        /// from MenuCls.
        /// </summary>
        private void DishesEditorLoadRemark(List<reportcategory> dishSecendListTmp, bool DengJiaoVisibilityBool)
        {
            LoadGridRemarkControl(dishSecendListTmp, MenuCls.remark, MenuCls.remarkTemp, MenuCls.detailStatus, DengJiaoVisibilityBool);
        }
        /// <summary>
        /// Grouped-remark variant. remarktemps does not go to the control; it only fills the
        /// free-text box. Only one of the two overloads runs per window, so the name "RemarkCtl" is
        /// registered once.
        /// </summary>
        private void LoadGridRemarkControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag, bool DengJiaoVisibilityBool)
        {
            RcRemarksControl remarkControlCls = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, DengJiaoVisibilityBool);
            grdBz.RegisterName("RemarkCtl", remarkControlCls);
            grdBz.Children.Add(remarkControlCls);
            setTxtbQtBzx(remarktemps);
        }
        /// <summary>
        /// Flat-remark variant. It keeps the control in Remark as well as registering it under
        /// "RemarkCtl", which queding_Click looks up by name.
        /// </summary>
        private void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks, statusFlag);
            grdBz.RegisterName("RemarkCtl", Remark);
            grdBz.Children.Add(Remark);
            setTxtbQtBzx(remarktemps);
        }
        /// <summary>
        /// Splits on the full-width '；' and appends the pieces with nothing between them. For
        /// example, "no ice；less salt" is shown as "no iceless salt". Null or "" leaves the box
        /// empty.
        /// </summary>
        private void setTxtbQtBzx(string remarktemps)
        {
            txtbQtBzx.Text = "";
            if ((remarktemps != "") && (remarktemps != null))
            {
                string[] arry = remarktemps.Split('；');
                for (int i = 0; i < arry.Length; i++)
                {
                    txtbQtBzx.Text += arry[i];
                }
            }
            else
            {
                txtbQtBzx.Text = "";
            }
        }

        #endregion

        /// <summary>
        /// Cancel always raises OnSuccessed with an empty list before closing. Setting DialogResult
        /// throws in WPF when the window was not opened with ShowDialog; the catch then raises the
        /// callback again and closes without a result.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                OnSuccessed(new List<Toppings>());
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                OnSuccessed(new List<Toppings>());
                this.Close();
            }
        }

        /// <summary>
        /// Three phases run in order: toppings, practices, remarks. Any validation failure shows a
        /// Toast and returns, leaving the window open. Only full success sets DialogResult true.
        /// Any exception sends an empty topping list and closes.
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                #region 配料对齐
                // Topping handling runs only when the item count passes Patterns.IsInt and
                // TaoCanDetailBiaoZhunCount is null or passes it too. Otherwise subscribers get an
                // empty list.
                if (Patterns.IsInt(MenuCls.count.ToString()))
                {
                    if (MenuCls.TaoCanDetailBiaoZhunCount == null || Patterns.IsInt(MenuCls.TaoCanDetailBiaoZhunCount.ToString()))
                    {
                        // The ingredient control, when present, is always gdPL's only child,
                        // because LoadGridDishesIngredientControl clears gdPL before adding it.
                        if (gdPL.Children.Count > 0)
                        {
                            IngredientEditorControl ingredientCtl = gdPL.Children[0] as IngredientEditorControl;
                            if (ingredientCtl != null)
                            {
                                toppingsListTmp = ingredientCtl.tList;
                            }
                        }

                        if ((MenuCls.changnameFlag == 0) && (dishSecendList.Count > 0))
                        {
                            var hasSelected = false;
                            var hasItem = false;
                            // Only groups with selectflag 0 or 1 carry a rule. If no group has
                            // one, the selection is accepted as it is.
                            for (int i = 0; i < tgList.Count; i++)
                            {
                                if (tgList[i].selectflag == 0 || tgList[i].selectflag == 1)
                                {
                                    hasItem = true;
                                    break;
                                }
                            }

                            if (hasItem)
                            {
                                for (int i = 0; i < tgList.Count; i++)
                                {
                                    // selectflag 0 needs exactly selectcount toppings whose
                                    // remarkid equals the groupid. Example: with selectcount 2,
                                    // two matching toppings pass and one or three fail. A group
                                    // with no matching topping also fails.
                                    if (tgList[i].selectflag == 0)
                                    {
                                        for (int j = 0; j < toppingsListTmp.Count; j++)
                                        {
                                            if (toppingsListTmp[j].remarkid == tgList[i].groupid)
                                            {
                                                if (toppingsListTmp.Where(t => t.remarkid == toppingsListTmp[j].remarkid).ToList().Count == tgList[i].selectcount)
                                                {
                                                    hasSelected = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    hasSelected = false;
                                                }
                                            }
                                            else
                                            {
                                                hasSelected = false;
                                            }
                                        }
                                        if (!hasSelected)
                                        {
                                            // Only the first failing group is reported; the break
                                            // leaves the group loop and the return below keeps the
                                            // window open.
                                            Toast.makeText(grdMain, string.Format(Application.Current.TryFindResource("str_Pleasechooseingredient").ToString(), tgList[i].remarktypename)).show();
                                            break;
                                        }
                                    }
                                    else if (tgList[i].selectflag == 1)
                                    {
                                        for (int j = 0; j < toppingsListTmp.Count; j++)
                                        {
                                            if (toppingsListTmp[j].remarkid == tgList[i].groupid)
                                            {
                                                hasSelected = true;
                                                break;
                                            }
                                            else
                                            {
                                                hasSelected = false;
                                            }
                                        }
                                        if (!hasSelected)
                                        {
                                            Toast.makeText(grdMain, string.Format(Application.Current.TryFindResource("str_Pleasechooseingredient").ToString(), tgList[i].remarktypename)).show();
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                hasSelected = true;
                            }

                            if (!hasSelected)
                            {
                                return;
                            }
                            else
                            {
                                // Sorted by order, then by tpno, so subscribers get a stable
                                // sequence whatever order the control produced.
                                toppingsListTmp = toppingsListTmp.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
                                // OnSuccessed is raised here, before the practice and remark
                                // checks. A later return still leaves the window open after
                                // subscribers have the toppings.
                                OnSuccessed(toppingsListTmp);
                            }
                        }
                        else if ((MenuCls.changnameFlag == 1) && (toppingsListTmp.Count > 0))
                        {
                            toppingsListTmp = toppingsListTmp.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
                            OnSuccessed(toppingsListTmp);
                        }
                        else
                        {
                            OnSuccessed(new List<Toppings>());
                        }
                    }
                    else
                    {
                        OnSuccessed(new List<Toppings>());
                    }
                }
                else
                {
                    OnSuccessed(new List<Toppings>());
                }
                #endregion

                #region 做法
                if (dishePriceList != null && dishePriceList.Count > 1)
                {
                    // Entries in CheckpracticeTmp pair a chosen disheprice (Key) with its group id
                    // (Value). The group counts below are taken from the Values.
                    PracticesControl practiceCtl = spPractice.Children[0] as PracticesControl;
                    if (practiceCtl != null)
                    {
                        // With several prices, at least one practice must be chosen whatever the
                        // group rules say.
                        if (practiceCtl.CheckpracticeTmp.Count == 0)
                        {
                            Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1").ToString())).show();
                            return;
                        }
                        else
                        {
                            int practicecount = 0;
                            // Group rules apply only when some price entry has a non-zero groupid.
                            // Then each practice category whose groupid matches one of this dish's
                            // prices is checked. Categories whose choiceflag is not 1 are not
                            // checked.
                            if (dishePriceList.Where(oo => oo.groupid != 0).Count() > 0)
                            {
                                foreach (var item in BasicsStaticInformationClass.getpracticeCategoryCls)
                                {
                                    if (dishePriceList.Where(oo => oo.groupid == item.groupid).Count() > 0)
                                    {
                                        practicecount = 0;
                                        if (item.choiceflag == 1)
                                        {
                                            // choicetype 0 requires at least one chosen practice
                                            // in the group, with no upper limit.
                                            if (item.choicetype == 0)
                                            {
                                                foreach (var kv in practiceCtl.CheckpracticeTmp)
                                                {
                                                    if (kv.Value == item.groupid)
                                                    {
                                                        practicecount++;
                                                    }
                                                }
                                                if (practicecount < 1)
                                                {
                                                    Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit").ToString(), item.practicetypename)).show();
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                foreach (var kv in practiceCtl.CheckpracticeTmp)
                                                {
                                                    if (kv.Value == item.groupid)
                                                    {
                                                        practicecount++;
                                                    }
                                                }
                                                if (practicecount < 1)
                                                {
                                                    Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit").ToString(), item.practicetypename)).show();
                                                    return;
                                                }
                                                else
                                                {
                                                    // A selectcount of 0 means no upper limit. Example:
                                                    // selectcount 2 with three chosen entries in the
                                                    // group shows the "not allowed to exceed" Toast with
                                                    // the name and 2.
                                                    if (item.selectcount > 0)
                                                    {
                                                        if (practicecount > item.selectcount)
                                                        {
                                                            Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("Practiceisnotallowedtoexceed").ToString(), item.practicetypename, item.selectcount)).show();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (practiceCtl.CheckpracticeTmp.Count() < 1)
                                {
                                    Toast.makeText(spPractice, string.Format(Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1").ToString())).show();
                                    return;
                                }
                            }
                        }
                    }

                    // The keys of CheckpracticeTmp are the chosen price entries. They are added
                    // to a fresh checkDishePriceList.
                    checkDishePriceList = new List<disheprice>();
                    foreach (var item in practiceCtl.CheckpracticeTmp)
                    {
                        checkDishePriceList.Add(item.Key);
                    }
                }
                else
                {
                    // With at most one price entry, the result is the same list instance passed to
                    // the constructor, or a new empty list when it was null.
                    checkDishePriceList = (dishePriceList == null) ? new List<disheprice>() : dishePriceList;
                }
                #endregion

                #region 备注
                // The shared remark holders are reset before being rebuilt. A validation return
                // below leaves them in this reset state.
                dishesEditorFromcls.remark = "";
                dishesEditorFromcls.remarkTemp = "";
                dishesEditorFromcls.dishesstatus = 0;
                // Both casts use the one registered name; the constructor loaded only one control
                // type, so at most one of these is non-null.
                RemarksControl remarkCtl = grdBz.FindName("RemarkCtl") as RemarksControl;
                RcRemarksControl remarkRcCtl = grdBz.FindName("RemarkCtl") as RcRemarksControl;
                if (remarkCtl != null)
                {
                    // For packaged items the results go to BatchRemarkFromcls instead of
                    // dishesEditorFromcls.remark, so those holders are cleared first.
                    if (MenuCls.packageFlag == 1)
                    {
                        BatchRemarkFromcls.TaoCanRemark = "";
                        BatchRemarkFromcls.TaoCanRemarkTemp = "";
                    }
                    if (remarkCtl != null)
                    {
                        // A privateDengJiaoFlag of 1 becomes dishesstatus 1; every other value
                        // gives 0.
                        if (remarkCtl.privateDengJiaoFlag == 1)
                        {
                            dishesEditorFromcls.dishesstatus = 1;
                        }
                        else
                        {
                            dishesEditorFromcls.dishesstatus = 0;
                        }
                        // Splits the selection on '；' and rejoins it with '；', with no separator
                        // before the first piece. For example "a；b" builds "a", then "a；b". An
                        // empty selection splits into one empty piece and leaves the target "".
                        string[] arry = remarkCtl.privateSelectedRemark.Split('；');
                        for (int j = 0; j < arry.Length; j++)
                        {
                            if (MenuCls.packageFlag == 1)
                            {
                                if (BatchRemarkFromcls.TaoCanRemark == "")
                                {
                                    BatchRemarkFromcls.TaoCanRemark += arry[j].ToString();
                                }
                                else
                                {
                                    BatchRemarkFromcls.TaoCanRemark = BatchRemarkFromcls.TaoCanRemark + "；" + arry[j].ToString();
                                }
                            }
                            else
                            {
                                if (dishesEditorFromcls.remark == "")
                                {
                                    dishesEditorFromcls.remark += arry[j].ToString();
                                }
                                else
                                {
                                    dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + arry[j].ToString();
                                }
                            }
                        }
                    }
                }
                else if (remarkRcCtl != null)
                {
                    if (remarkRcCtl.privateDengJiaoFlag == 1)
                    {
                        dishesEditorFromcls.dishesstatus = 1;
                    }
                    else
                    {
                        dishesEditorFromcls.dishesstatus = 0;
                    }

                    // Checks each remark group of the grouped control. selectflag 0 needs exactly
                    // selectcount checked remarks with that groupid; selectflag 1 needs exactly
                    // one. Other flags are not checked. Example: selectcount 2 with one or three
                    // checked shows the Toast.
                    int yesCount = 0;
                    foreach (var item in remarkRcCtl.dishSecend.remarkgroups)
                    {
                        yesCount = 0;
                        if (item.selectflag == 0)
                        {
                            foreach (var kv in remarkRcCtl.CheckRemarksTmp)
                            {
                                if (kv.Value == item.groupid)
                                {
                                    yesCount += 1;
                                }
                            }

                            if (yesCount != item.selectcount)
                            {
                                Toast.makeText(grdBz, string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), item.remarktypename)).show();
                                return;
                            }
                        }
                        else if (item.selectflag == 1)
                        {
                            foreach (var kv in remarkRcCtl.CheckRemarksTmp)
                            {
                                if (kv.Value == item.groupid)
                                {
                                    yesCount += 1;
                                }
                            }

                            if (yesCount != 1)
                            {
                                Toast.makeText(grdBz, string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), item.remarktypename)).show();
                                return;
                            }
                        }
                    }

                    // The remark text is built from each checked remark's dnname, joined with '；'
                    // in the order the keys come out.
                    foreach (var item in remarkRcCtl.CheckRemarksTmp.Keys)
                    {
                        if (dishesEditorFromcls.remark == "")
                        {
                            dishesEditorFromcls.remark += item.dnname;
                        }
                        else
                        {
                            dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + item.dnname;
                        }
                    }

                }

                // The free text is appended, not assigned. remarkTemp was emptied above. For
                // packageFlag 1 the flat control is always the one loaded, so TaoCanRemarkTemp was
                // emptied above as well.
                if (MenuCls.packageFlag == 1)
                {
                    BatchRemarkFromcls.TaoCanRemarkTemp += txtbQtBzx.Text;
                }
                else
                {
                    dishesEditorFromcls.remarkTemp += txtbQtBzx.Text;
                }
                #endregion

                // Reaching this point means every check passed; the caller reads
                // checkDishePriceList and the shared remark holders after the window closes.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                OnSuccessed(new List<Toppings>());
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With the full keyboard enabled, no popup is created, and the other keyboard methods
            // return early or find popupKeyboards null.
            if (Public.isFullKeyboard == false)
            {
                CreateKeyboards(txtbQtBzx);
            }
        }

        /// <summary>
        /// Focuses the box first. The popup opens only when it exists and is not already open, so
        /// repeated taps do not re-open it.
        /// </summary>
        private void TextBox_MouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (Public.isFullKeyboard == false)
            {
                if (popupKeyboards != null)
                {
                    if (!popupKeyboards.IsOpen)
                    {
                        OpenKeyboards(sender as TextBox);
                    }
                }
            }
        }

        /// <summary>
        /// Closing before changing PlacementTarget lets the popup reopen positioned under tb.
        /// StaysOpen follows tb's keyboard focus: in WPF, when it is false, a click outside closes
        /// the popup.
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard == false)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// The KeyBoards content is bound to the box passed in, here txtbQtBzx. Its Close event
        /// routes to CloseKeyboards. The popup is hosted in gdBz, so hiding that panel also hides
        /// the keyboard.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            KeyBoards kb = new KeyBoards(textBox);
            kb.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = kb;
            gdBz.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// Drops the references and clears both grids when the window unloads; any exception during
        /// this cleanup is ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuCls = null;
                Remark = null;
                grdBz.Children.Clear();
                popupKeyboards = null;
                focusedTextBox = null;
                gdBz.Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        #region 切换来显示界面
        /// <summary>
        /// Also called directly from the constructor with a null event args to select the remark
        /// tab at start.
        /// </summary>
        private void txtbBz_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txtBorderBackground(sender);
            CheckVisibility(sender);
        }
        private void txtbPL_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txtBorderBackground(sender);
            CheckVisibility(sender);
        }

        /// <summary>
        /// Closes any open keyboard, then draws the sender Border as the active tab: white, with no
        /// bottom edge. Every other visible Border in the same StackPanel gets #f2f2f2 and a full
        /// edge. The sender's parent must be a StackPanel.
        /// </summary>
        private void txtBorderBackground(object sender)
        {
            CloseKeyboards();
            BrushConverter brushConverter = new BrushConverter();
            Border bd = sender as Border;
            if (bd != null)
            {
                bd.Background = (Brush)brushConverter.ConvertFromString("White");
                bd.BorderThickness = new Thickness(1, 1, 1, 0);
                StackPanel sp = bd.Parent as StackPanel;
                for (int i = 0; i < sp.Children.Count; i++)
                {
                    Border bdtmp = sp.Children[i] as Border;
                    if (bdtmp != null)
                    {
                        if ((bdtmp.Visibility == Visibility.Visible) && (bdtmp != bd))
                        {
                            bdtmp.Background = (Brush)brushConverter.ConvertFromString("#f2f2f2");
                            bdtmp.BorderThickness = new Thickness(1, 1, 1, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows exactly one panel from the sender Border's name: txtbBz shows gdBz, txtbZf shows
        /// spPractice, txtbPL shows gdPL. A Border with any other name leaves the panels unchanged.
        /// </summary>
        private void CheckVisibility(object sender)
        {
            Border bdtmp = sender as Border;
            if (bdtmp.Name == "txtbBz")
            {
                spPractice.Visibility = Visibility.Hidden;
                gdPL.Visibility = Visibility.Hidden;
                gdBz.Visibility = Visibility.Visible;
            }
            else if (bdtmp.Name == "txtbZf")
            {
                gdPL.Visibility = Visibility.Hidden;
                gdBz.Visibility = Visibility.Hidden;
                spPractice.Visibility = Visibility.Visible;
            }
            else if (bdtmp.Name == "txtbPL")
            {
                spPractice.Visibility = Visibility.Hidden;
                gdBz.Visibility = Visibility.Hidden;
                gdPL.Visibility = Visibility.Visible;
            }
        }
        #endregion

        //加入选配料
        private void LoadGridDishesIngredientControl(List<Toppinggroups> toppinggroupsList, List<Toppings> toppingsList)
        {
            // Clearing gdPL keeps this control as the only child, which queding_Click reads as
            // Children[0].
            IngredientEditorControl ingredientCtl = new IngredientEditorControl(toppinggroupsList, toppingsList, MenuCls);
            gdPL.Children.Clear();
            gdPL.Children.Add(ingredientCtl);
        }

        /// <summary>
        /// Same tab handling as the other tab handlers; the panel it reveals depends on the sender
        /// Border's name in CheckVisibility.
        /// </summary>
        private void bdPractice_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txtBorderBackground(sender);
            CheckVisibility(sender);
        }

        /// <summary>
        /// Touch only moves focus; unlike TextBox_MouseUp it does not open the popup keyboard.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
