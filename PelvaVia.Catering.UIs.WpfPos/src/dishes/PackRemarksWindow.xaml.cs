/*
 * Shows a dialog where the operator picks remarks for a dish, types an optional custom remark and
 * sets a wait-to-call flag, then hands all three back through OnSuccessed. The constructor asks
 * dishesApiClass for the dish's reportcategory remark list. If that list is non-empty, it queues
 * the building of an RcRemarksControl; otherwise it builds a RemarksControl right away from the
 * general remark types and remarks. Either control is registered in grdBz under the name
 * "RemarkCtl", and queding_Click finds it by that name to read the selection. An on-screen
 * keyboard popup serves the custom remark box unless full keyboard mode is on.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Public = PelvaVia.Catering.Commons.Public;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// 打包点菜备注选择
    /// </summary>
    public partial class PackRemarksWindow : Window
    {
        /// <summary>
        /// Receives the chosen remarks, the custom remark text and the wait flag, which
        /// queding_Click sets to 0 or 1.
        /// </summary>
        public delegate void OnSuccessHandler(List<Remarks> remaksList, string remarkTmps,int dengJiaoFlag);
        /// <summary>
        /// Has the same signature as DishesEditorLoadRemark, so that method can be queued through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void delegateDishesRcRemarkWindow(List<reportcategory> dishSecendList, bool DengJiaoVisibilityBool);
        public event OnSuccessHandler OnSuccessed;
        Popup popupKeyboards = null;//软键盘弹窗
        System.Windows.Controls.TextBox focusedTextBox = null;//软键盘弹出时，当前焦点文本框
        DishesClass DishesCls = null;//菜品点菜对象
        private RemarksControl Remark = null;//菜品普通备注
        /// <summary>
        /// Filled on each confirm and passed to OnSuccessed; it is never read after that.
        /// </summary>
        private List<Remarks> remarkOutList = new List<Remarks>();//返回的备注加打包项目namelist
        private int dengJiaoOutFlag = 0;//返回的等叫标识 0：无 1：普通等叫
                                        // 是否查询所有备注（在确定不加入购物车前备注用）
        public PackRemarksWindow(DishesClass dishesClass, bool allRemarkFlag)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;//禁止窗体大小调整
            Width = SystemParameters.PrimaryScreenWidth;//让主窗口占满屏幕宽度
            DishesCls = dishesClass;
            FormTitleName.Content = dishesClass.dishesName + Application.Current.TryFindResource("str_Notes").ToString();
            // In the general remark path, true keeps every remark and false drops those with dnid
            // 9999. In the report-category path, the flag is passed on as DengJiaoVisibilityBool.
            if (allRemarkFlag)
            {//当不是菜品备注窗体的时候，例如加入购物车前编辑备注
                List<reportcategory> dishSecendListTmp = dishesApiClass.getDishRemark(DishesCls.dishesRcid, DishesCls.tpids);
                if (dishSecendListTmp.Count > 0)
                {//此时返回菜品备注集合的数量大于0，设计方案改变
                    // Queued at Render priority, so the control is built after the constructor
                    // returns rather than inside it.
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, true);
                }
                else
                {
                    // The dish's null remark becomes an empty string inside the second
                    // LoadGridRemarkControl overload.
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
                }

            }
            else
            {
                List<reportcategory> dishSecendListTmp = dishesApiClass.getDishRemark(DishesCls.dishesRcid, DishesCls.tpids);
                if (dishSecendListTmp.Count > 0)
                {//此时返回菜品备注集合的数量大于0，设计方案改变
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp, false);
                }
                else
                {
                    // Same as the all-remarks branch, except that entries whose dnid is 9999 are
                    // removed first.
                    LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(), dishesClass.remark, dishesClass.remarkTemp, dishesClass.detailStatus);
                }
            }
            // When custom remarks are switched off, the box is hidden, but its preloaded text is
            // still returned on confirm.
            if (Public.IsOpenCustomRemarks == 0)
                this.txtbQtBzx.Visibility = Visibility.Collapsed;

        }
        /// <summary>
        /// Unpacks the queued arguments and takes the current remarks and status from the
        /// DishesClass passed to the constructor.
        /// </summary>
        private void DishesEditorLoadRemark(List<reportcategory> dishSecendListTmp, bool DengJiaoVisibilityBool)
        {
            LoadGridRemarkControl(dishSecendListTmp, DishesCls.remark, DishesCls.remarkTemp, DishesCls.detailStatus, DengJiaoVisibilityBool);
        }

        /// <summary>
        /// Uses the report-category control. The registered name "RemarkCtl" is shared with the
        /// other overload, and WPF's RegisterName throws if the name is already taken, so each
        /// window can load only one control.
        /// </summary>
        private void LoadGridRemarkControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag, bool DengJiaoVisibilityBool)
        {
            RcRemarksControl remarkControl = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, DengJiaoVisibilityBool);
            grdBz.RegisterName("RemarkCtl", remarkControl);
            grdBz.Children.Add(remarkControl);
            setTxtbQtBzx(remarktemps);
        }
        private void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            // A null remark string is turned into an empty string here; the report-category
            // overload passes remarks through unchanged.
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks == null ? "" : remarks, statusFlag);
            grdBz.RegisterName("RemarkCtl", Remark);
            grdBz.Children.Add(Remark);
            setTxtbQtBzx(remarktemps);//加载自定义备注
        }
        /// <summary>
        /// Copies any temporary remarks saved on the dish into the custom remark box, so they are
        /// kept even when their regular remark is no longer offered.
        /// </summary>
        private void setTxtbQtBzx(string remarktemps)
        {
            txtbQtBzx.Text = "";
            if (remarktemps != "" && remarktemps != null)
            {//此时表示有菜品加入购物车后 的临时备注，需要加入到自定义备注处，因备注如果禁用会抹掉，所以需要做自定义备注内容添加操作。
                // The pieces are joined back with no separator, so "A；B" becomes "AB" in the box.
                string[] remarkstr = remarktemps.Split('；');
                for (int i = 0; i < remarkstr.Length; i++)
                {
                    this.txtbQtBzx.Text += remarkstr[i];
                }
            }
            else
                this.txtbQtBzx.Text = "";
        }
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//消除Home首页的冒泡
            }
            try
            {
                // Cancelling still raises the event, with an empty list, empty text and flag 0, so
                // the caller receives cleared values.
                OnSuccessed(new List<Remarks>(), "", 0);//退出前，加入默认memo
                // WPF throws when DialogResult is set on a window not shown with ShowDialog; the
                // catch then just closes it.
                this.DialogResult = false;
                Close();
            }
            catch (Exception)
            {
                Close();
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//消除Home首页的冒泡
            }
            try
            {
                // Reset on every confirm so nothing is left over from an earlier attempt that
                // stopped at validation.
                remarkOutList = new List<Remarks>();//加载前先重新初始化备注集合再传递出去
                dengJiaoOutFlag = 0;//加载前先重新初始化等叫标识
                //获取userconrol的备注值，返回给点菜界面
                RemarksControl remarkCtl = grdBz.FindName("RemarkCtl") as RemarksControl;
                // Only one control is registered under "RemarkCtl", so at most one of the two
                // casts succeeds.
                RcRemarksControl rcRemarkCtl = grdBz.FindName("RemarkCtl") as RcRemarksControl;
                if (remarkCtl != null)
                {//现有模式风格
                    #region //普通
                    if (remarkCtl != null)
                    {
                        // Any flag value other than 1 is treated as 0.
                        if (remarkCtl.privateDengJiaoFlag == 1)
                        {
                            dengJiaoOutFlag = 1;
                        }
                        else
                        {
                            dengJiaoOutFlag = 0;
                        }
                        // Each piece split on the full-width semicolon becomes a Remarks with only
                        // dnname set; for example, "A；B" gives two entries.
                        string[] remarkstr = remarkCtl.privateSelectedRemark.Split('；');//菜品备注
                        for (int i = 0; i < remarkstr.Length; i++)
                        {
                            remarkOutList.Add(new Remarks() { dnname = remarkstr[i] });
                        }
                    }
                    #endregion
                }
                else if (rcRemarkCtl != null)
                {
                    #region //套菜 非套菜
                    if (rcRemarkCtl.privateDengJiaoFlag == 1)
                    {
                        dengJiaoOutFlag = 1;
                    }
                    else
                    {
                        dengJiaoOutFlag = 0;
                    }
                    // Reset for each group; it counts the CheckRemarksTmp entries whose Value
                    // equals the group's id.
                    int groupFlagCount = 0;//计数器 计算某个类型做了选择确定
                    foreach (var remarkGroup in rcRemarkCtl.dishSecend.remarkgroups)
                    {
                        groupFlagCount = 0;
                        // A group with selectflag 0 needs exactly selectcount picks. For example,
                        // with selectcount 2 and one pick, a toast names the group and the window
                        // stays open.
                        if (remarkGroup.selectflag == 0)
                        {
                            foreach (var item in rcRemarkCtl.CheckRemarksTmp)
                            {//筛选出当前key的类型集合，然后计算当前所传入的类型，key的键集合数量，这样就可以写死，选1还是选2
                                if (item.Value == remarkGroup.groupid)
                                {//存在，则计数器+1
                                    groupFlagCount++;
                                }
                            }
                            if (groupFlagCount == remarkGroup.selectcount)
                            {//全部做出选择
                                continue;
                            }
                            // The return keeps the window open, so the operator can fix the
                            // selection and confirm again.
                            Toast.makeText(grdBz, string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), remarkGroup.remarktypename)).show();
                            return;//不能提交，里面有未选中+备注的
                        }
                        else if (remarkGroup.selectflag == 1)
                        {//必须选中类型
                            foreach (var item in rcRemarkCtl.CheckRemarksTmp)
                            {//筛选出当前key的类型集合，然后计算当前所传入的类型，key的键集合数量，这样就可以写死，选1还是选2
                                if (item.Value == remarkGroup.groupid)
                                {//存在，则计数器+1
                                    groupFlagCount++;
                                }
                            }
                            if (groupFlagCount != 1)
                            {
                                Toast.makeText(grdBz, string.Format(Application.Current.TryFindResource("str_Pleaseselectremark").ToString(), remarkGroup.remarktypename)).show();
                                return;//必须选中，但用户还没选
                            }
                        }
                    }
                    // Runs only after every group has passed. Removing before adding keeps each
                    // key in the list once, even if an equal key appears again.
                    foreach (var item in rcRemarkCtl.CheckRemarksTmp)
                    {
                        remarkOutList.Remove(item.Key);
                        remarkOutList.Add(item.Key);
                    }
                    #endregion
                }
                // The custom text goes out as typed, whether or not the box is visible.
                OnSuccessed(remarkOutList, txtbQtBzx.Text, dengJiaoOutFlag);
                this.DialogResult = true;
                Close();
            }
            catch (Exception)
            {
                Close();
            }
        }
        /// <summary>
        /// The popup is created once, bound to txtbQtBzx, and only when full keyboard mode is off;
        /// without it, TextBox_MouseUp opens nothing.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(this.txtbQtBzx);
            }
        }
        private void TextBox_MouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                // Opens the keyboard only if the popup exists and is not already showing.
                if (popupKeyboards != null && popupKeyboards.IsOpen == false)
                    OpenKeyboards(sender as TextBox);
            }
        }

        //打开软键盘
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {//全键盘的情况，直接不处理
                return;
            }
            // Closing first lets the popup reopen under the newly clicked text box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // StaysOpen is true only while the box has keyboard focus; otherwise a click outside
            // the popup closes it.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        //关闭软键盘
        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            if (popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }
        //创建软键盘
        private void CreateKeyboards(TextBox textBox)
        {
            //创建Popup
            popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            PelvaVia.Catering.WpfControls.KeyBoards keyboards = new PelvaVia.Catering.WpfControls.KeyBoards(textBox);
            keyboards.Close += new PelvaVia.Catering.WpfControls.KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = keyboards;
            // The popup is placed in gdBz, not in grdBz, which holds the remark control.
            gdBz.Children.Add(popupKeyboards);
        }

        /// <summary>
        /// Wired to the keyboard's Close event in CreateKeyboards.
        /// </summary>
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        /// <summary>
        /// Drops references and clears both grids. Any exception during cleanup is swallowed, so
        /// unloading never fails.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DishesCls = null;
                Remark = null;
                grdBz.Children.Clear();
                popupKeyboards = null;
                focusedTextBox = null;
                gdBz.Children.Clear();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// A touch only focuses the box; unlike a mouse-up, it does not open the on-screen
        /// keyboard.
        /// </summary>
        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {

            (sender as TextBox).Focus();
        }
    }
}
