/*
 * Shows a modal dialog for batch dish remarks. One tab edits remarks for the whole order and
 * another edits portion-size remarks that apply only to the report categories picked in a paged
 * strip. The constructor seeds the whole-order tab from the static BatchRemarkFromcls fields. The
 * OK and portion-cancel buttons write their results back to those fields and close with
 * DialogResult true, while the cancel button closes with false and writes nothing. Category
 * selections live in rcidList as rcid strings, so they survive while the strip is rebuilt page by
 * page. Free-text boxes open a popup keyboard under the tapped box unless Public.isFullKeyboard is
 * set.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// BatchRemark.xaml 的交互逻辑
    /// </summary>
    public partial class BatchRemark : Window
    {
        /// <summary>
        /// Zero-based page of the category strip, advanced by the "&gt;" control and wrapping back
        /// to 0.
        /// </summary>
        private int index = 0;//菜品分类当前标识
        /// <summary>
        /// Number of four-item pages, recomputed on each strip rebuild as the ceiling of the
        /// category count divided by 4.
        /// </summary>
        private int pageCount;//菜品分类总页数
        private RadioButton rbnPayMent;
        /// <summary>
        /// Holds the category control created most recently. Each one is rebuilt on every page
        /// change.
        /// </summary>
        private RemarkControl ReportCategorycon;//菜品备注分类控件
        private RemarkClass remarkclass;
        /// <summary>
        /// After LoadGridRemarkControl runs, this holds the second control it creates, the
        /// portion-size one, because the first assignment is overwritten.
        /// </summary>
        private RemarksControl Remark;//菜品备注控件
        /// <summary>
        /// 备注分类集合
        /// </summary>
        private List<OrderReportcategoryClassList> jsonModellist;
        /// <summary>
        /// Created on the first text-box click and used by OpenKeyboards and CloseKeyboards, so
        /// both must tolerate its absence.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup popupKeyboards;
        private System.Windows.Controls.TextBox focusedTextBox;
        /// <summary>
        /// Selection colours shared by the remark and category click handlers. Window_Unloaded sets
        /// both brushes to null.
        /// </summary>
        private Brush brush1fae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        /// <summary>
        /// rcid strings of the selected categories, on every page. queding_Click and
        /// Cancelremark_Click turn these into ReportCategoryFidList entries.
        /// </summary>
        private List<string> rcidList = new List<string>();
        /// <summary>
        /// JsonModellist may be null, which removes the portion tab. allRemarkFlag keeps remark
        /// entries whose dnid is 9999, which are otherwise filtered out. inputBool shows or hides
        /// the whole-order free-text box.
        /// </summary>
        public BatchRemark(List<OrderReportcategoryClassList> JsonModellist, bool allRemarkFlag,bool inputBool)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;

            // Normalises a null whole-order remark to "" before it is passed as the initial
            // selection of the remark control.
            if (BatchRemarkFromcls.batchremarkZheng == null)
            {
                BatchRemarkFromcls.batchremarkZheng = "";
            }
            if (allRemarkFlag)
            {
                LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), BatchRemarkFromcls.batchremarkZheng, BatchRemarkFromcls.batchremarkZhengTemp, BatchRemarkFromcls.batchdishesstatusZheng);
            }
            else
            {
                LoadGridRemarkControl(dishesApiClass.RemarkTypeList(),dishesApiClass.RemarkList().Where(o=>o.dnid != 9999).ToList(), BatchRemarkFromcls.batchremarkZheng, BatchRemarkFromcls.batchremarkZhengTemp, BatchRemarkFromcls.batchdishesstatusZheng);
            }
            // With no category list, the portion tab is hidden and its handlers detached. The
            // whole-order tab's border and line1 are widened to 515 so that tab fills the header
            // alone.
            if (JsonModellist == null)
            {
                // Removing a newly built delegate works because delegate equality compares target
                // and method, so the handler attached in markup is detached.
                txtbZdbz.MouseLeftButtonDown -= new MouseButtonEventHandler(txtbZdbz_MouseDown);
                txtbZdbz.TouchDown -= new EventHandler<TouchEventArgs>(txtbZdbz_MouseDown);

                txtbClbz.MouseLeftButtonDown -= new MouseButtonEventHandler(txtbClbz_MouseDown);
                txtbClbz.TouchDown -= new EventHandler<TouchEventArgs>(txtbClbz_MouseDown);

                txtbClbz.Visibility = Visibility.Collapsed;
                txtbZdbz.BorderThickness = new Thickness(1, 1, 1, 0);
                line1.Width = 515;
                line1.X2 = 515;
            }
            else
            {
                LoadGridReportCategoryControl(JsonModellist);
            }
            if(inputBool)
            {
                txtbQtBzx.Visibility = Visibility.Visible;
            }
            else
            {
                txtbQtBzx.Visibility = Visibility.Hidden;
            }
            // This check runs after the inputBool check, so a value of 0 collapses both free-text
            // boxes whatever inputBool was.
            if (Public.IsOpenCustomRemarks==0)
            {
                txtbQtBzx.Visibility = Visibility.Collapsed;
                txtbQtBzxxs.Visibility=Visibility.Collapsed;
            }

            // LoadGridReportCategoryControl above reads its parameter, but paging and the button
            // handlers later read this field.
            this.jsonModellist = JsonModellist;
        }
        /// <summary>
        /// 制单标注点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZdbz_MouseDown(object sender, RoutedEventArgs e)
        {
            // The handler takes RoutedEventArgs so the same method can serve both
            // MouseLeftButtonDown and TouchDown.
            if (e != null) { e.Handled = true; }
            // Moves keyboard focus to txt_focus, away from any free-text box, before the panels
            // switch.
            txt_focus.Focus();
            txtBorderBackground(sender);

            gdClbz.Visibility = Visibility.Collapsed;
            gdZdbz.Visibility = Visibility.Visible;

            // The portion-only cancel button is hidden on the whole-order tab and shown again by
            // txtbClbz_MouseDown.
            Cancelremark.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 菜量标注点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbClbz_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            txt_focus.Focus();

            txtBorderBackground(sender);


            // Shows the portion-size remark grid in place of the whole-order one and reveals
            // Cancelremark, which clears only portion data.
            gdZdbz.Visibility = Visibility.Collapsed;
            gdClbz.Visibility = Visibility.Visible;

            Cancelremark.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 边框按钮切换背景颜色及边框宽度
        /// </summary>
        /// <param name="sender"></param>
        private void txtBorderBackground(object sender)
        {
            BrushConverter bc = new BrushConverter();

            // The active tab turns white and loses its bottom border so it joins the panel below.
            // Every other visible Border in the parent StackPanel goes grey with a full border,
            // and collapsed tabs keep their look.
            Border bder = sender as Border;
            if (bder != null)
            {
                bder.Background = (Brush)bc.ConvertFromString("White");
                bder.BorderThickness = new Thickness(1, 1, 1, 0);
                var bdp = bder.Parent as StackPanel;
                for (int i = 0; i < bdp.Children.Count; i++)
                {
                    Border bdtemp = bdp.Children[i] as Border;
                    if (bdtemp != null && bdtemp.Visibility == Visibility.Visible && bdtemp != bder)
                    {
                        bdtemp.Background = (Brush)bc.ConvertFromString("#f2f2f2");
                        bdtemp.BorderThickness = new Thickness(1, 1, 1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// 绑定菜品备注列表
        /// </summary>
        private void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag)
        {
            // Two remark controls are built. The whole-order one is preloaded with the saved
            // remarks and status flag, and the portion one starts empty with status 0.
            // queding_Click finds them again through these registered names.
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks, statusFlag);
            gdZdbz.RegisterName("RemarkCtl", Remark);
            gdZdbz.Children.Add(Remark);

            // The second name is registered through gdZdbz, but the control is placed in grdClbz.
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, "", 0);
            gdZdbz.RegisterName("RemarkCtlCeiLei", Remark);
            grdClbz.Children.Add(Remark);

            // Restores the saved whole-order free text, so reopening the dialog shows the previous
            // entry.
            txtbQtBzx.Text = remarktemps;
        }
        /// <summary>
        /// 菜品备注控件单击事件，用于对菜品备注的选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {


            if (e != null) { e.Handled = true; }

            // Toggles a remark tile. Tag 0 means unselected and gets a 2px green border, then Tag
            // becomes 1. Tag 1 reverts to a 1px grey border and Tag 0. Tag must hold an integer
            // for int.Parse.
            RemarkControl rc = sender as RemarkControl;
            if (rc != null)
            {
                Border bder = rc.FindName("bdRemark") as Border;
                // Every click clears dishesEditorFromcls.remark, whichever way the tile is
                // toggled.
                dishesEditorFromcls.remark = "";
                if (bder != null)
                {

                    if (int.Parse(rc.Tag.ToString()) == 0)
                    {
                        bder.BorderBrush = brush1fae92;
                        bder.BorderThickness = new Thickness(2, 2, 2, 2);
                        rc.Tag = 1;
                    }
                    else
                    {
                        bder.BorderBrush = brush999999;
                        bder.BorderThickness = new Thickness(1, 1, 1, 1);
                        rc.Tag = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 菜量备注控件单击事件，用于对菜品备注的选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrClReamrkcon_MouseDown(object sender, RoutedEventArgs e)
        {


            if (e != null) { e.Handled = true; }

            // Same toggle as ctrRemarkcon_MouseDown, for portion remark tiles: Tag 0/1 with green
            // 2px versus grey 1px borders.
            RemarkControl rc = sender as RemarkControl;
            if (rc != null)
            {
                Border bder = rc.FindName("bdRemark") as Border;
                dishesEditorFromcls.remark = "";
                if (bder != null)
                {

                    if (int.Parse(rc.Tag.ToString()) == 0)
                    {
                        bder.BorderBrush = brush1fae92;
                        bder.BorderThickness = new Thickness(2, 2, 2, 2);
                        rc.Tag = 1;
                    }
                    else
                    {
                        bder.BorderBrush = brush999999;
                        bder.BorderThickness = new Thickness(1, 1, 1, 1);
                        rc.Tag = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 菜品备注分类列表
        /// </summary>
        private void LoadGridReportCategoryControl(List<OrderReportcategoryClassList> JsonModellist)
        {

            // Rebuilds the visible page from scratch, so on-screen selection is restored only from
            // rcidList, not from the old controls.
            gdWPReportCL.Children.Clear();
            int reportsize = JsonModellist.Count;//菜品备注分类集合条数
            if (reportsize > 0)
            {
                gdWPReportCL.Children.Clear();
                // Ceiling division by page size 4. For example, 9 categories gives 9 % 4 = 1, so 9
                // / 4 + 1 = 3 pages.
                pageCount = (reportsize % 4) == 0 ? (reportsize / 4) : (reportsize / 4 + 1);//菜品分类总页数
                for (int i = 0; i < 4; i++)
                {
                    // Slot i of page index maps to item i + index*4. With 9 items on page 2, slot
                    // 0 shows item 8 and slots 1 to 3 stay empty.
                    if (i + index * 4 < reportsize)
                    {
                        remarkclass = new RemarkClass();
                        remarkclass.remarkid = JsonModellist[i + index * 4].fatherid;
                        remarkclass.remarkname = JsonModellist[i + index * 4].fathername;
                        ReportCategorycon = new RemarkControl(remarkclass);
                        ReportCategorycon.remarkclass = remarkclass;
                        ReportCategorycon.MouseLeftButtonDown += ReportCategorycon_MouseDown;
                        ReportCategorycon.TouchDown += ReportCategorycon_MouseDown;
                        string strrcid = JsonModellist[i + index * 4].rcid.ToString();
                        bool rcidflag = false;
                        for (int i1 = 0; i1 < rcidList.Count; i1++)
                        {
                            if (strrcid == rcidList[i1])
                            {
                                rcidflag = true;
                                break;
                            }
                        }
                        // A category already in rcidList is drawn selected with Tag 1, so
                        // ReportCategorycon_MouseDown treats the next click as a deselect.
                        if (rcidflag)
                        {
                            Border bder = ReportCategorycon.FindName("bdRemark") as Border;
                            bder.Background = brush1fae92;
                            TextBlock txt = bder.FindName("txtRemarkName") as TextBlock;
                            txt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                            ReportCategorycon.Tag = 1;
                        }
                        else
                        {
                            ReportCategorycon.Tag = 0;
                        }
                        // Uid carries the rcid that the click handler adds to or removes from
                        // rcidList.
                        ReportCategorycon.Uid = strrcid;
                        gdWPReportCL.Children.Add(ReportCategorycon);
                        Grid.SetColumn(ReportCategorycon, i);
                    }
                }


                // The ">" paging control appears only when there is more than one page. It sits in
                // column 5, and its Tag -1 marks it for rbnPayMent_Click.
                if (pageCount > 1)
                {
                    remarkclass = new RemarkClass();
                    remarkclass.remarkid = 0;
                    remarkclass.remarkname = ">";
                    ReportCategorycon = new RemarkControl(remarkclass);
                    ReportCategorycon.remarkclass = remarkclass;
                    ReportCategorycon.MouseLeftButtonDown += rbnPayMent_Click;
                    ReportCategorycon.TouchDown += rbnPayMent_Click;
                    ReportCategorycon.Tag = -1;
                    gdWPReportCL.Children.Add(ReportCategorycon);
                    Grid.SetColumn(ReportCategorycon, 5);

                }
                gdWPReportCL.Visibility = Visibility.Visible;
            }
            else
            {
                // An empty category list hides the strip and leaves pageCount and index unchanged.
                gdWPReportCL.Visibility = Visibility.Collapsed;
            }
        }
        private void rbnPayMent_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            var controls = sender as RemarkControl;
            if (controls != null)
            {
                // Only the Tag -1 paging control reacts. It cycles pages, so with pageCount 3 the
                // index goes 0, 1, 2, then back to 0.
                if (Convert.ToInt32(controls.Tag) == -1)   //分类切换
                {
                    try
                    {
                        if (index + 1 < pageCount)
                        {
                            index = index + 1;
                        }
                        else
                        {
                            index = 0;
                        }
                        LoadGridReportCategoryControl(jsonModellist);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// 菜品备注分类单击事件，用于对菜品备注分类的选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportCategorycon_MouseDown(object sender, RoutedEventArgs e)
        {

            if (e != null) { e.Handled = true; }

            RemarkControl rc = sender as RemarkControl;
            if (rc != null)
            {
                Border bder = rc.FindName("bdRemark") as Border;
                dishesEditorFromcls.remark = "";
                if (bder != null)
                {
                    // Selecting sets a green background, white text and Tag 1, and adds the rcid
                    // to rcidList. Deselecting restores grey and black, sets Tag 0 and removes the
                    // rcid. Tag and list membership therefore stay in step across page rebuilds.
                    string strrcid = rc.Uid;
                    TextBlock txt = bder.FindName("txtRemarkName") as TextBlock;
                    if (int.Parse(rc.Tag.ToString()) == 0)
                    {
                        bder.Background = brush1fae92;
                        txt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                        rc.Tag = 1;
                        rcidList.Add(strrcid);
                    }
                    else
                    {
                        bder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                        txt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
                        bder.BorderThickness = new Thickness(1, 1, 1, 1);
                        rc.Tag = 0;
                        if (rcidList.Count > 0)
                        {
                            rcidList.Remove(strrcid);
                        }
                    }                   

                }
            }
        }
        /// <summary>
        /// 批量备注取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Closes with false and leaves the BatchRemarkFromcls fields unchanged.
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// 批量备注确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // All static outputs are reset before they are rebuilt from the controls, so the saved
            // free text is replaced rather than appended to.
            BatchRemarkFromcls.batchremarkZheng = "";
            BatchRemarkFromcls.batchremarkZhengTemp = "";
            BatchRemarkFromcls.ReportCategoryFidList = new List<ReportCategoryFidcls>();

            BatchRemarkFromcls.batchdishesstatusCl = 0;
            BatchRemarkFromcls.batchremarkCL = "";
            BatchRemarkFromcls.batchremarkCLTemp = "";
            RemarksControl rc = gdZdbz.FindName("RemarkCtl") as RemarksControl;
            if (rc != null)
            {
                // A flag value of 1 on the remark control becomes status 1, and any other value
                // becomes 0.
                if (rc.privateDengJiaoFlag == 1)
                {
                    BatchRemarkFromcls.batchdishesstatusZheng = 1;
                }
                else
                {
                    BatchRemarkFromcls.batchdishesstatusZheng = 0;
                }

                // Splits on the full-width semicolon and rejoins with it. Leading empty segments
                // are dropped because the separator is added only once the result is non-empty:
                // "；A；B" becomes "A；B".
                string[] arrremark = rc.privateSelectedRemark.Split('；');
                for (int i3 = 0; i3 < arrremark.Length; i3++)
                {
                    if (BatchRemarkFromcls.batchremarkZheng == "")
                    {
                        BatchRemarkFromcls.batchremarkZheng = BatchRemarkFromcls.batchremarkZheng + arrremark[i3].ToString();
                    }
                    else
                    {
                        BatchRemarkFromcls.batchremarkZheng = BatchRemarkFromcls.batchremarkZheng + "；" + arrremark[i3].ToString();
                    }
                }
            }
            BatchRemarkFromcls.batchremarkZhengTemp = BatchRemarkFromcls.batchremarkZhengTemp + txtbQtBzx.Text;

            // Every category in the list is checked against rcidList, so a category selected on
            // any page is added to ReportCategoryFidList.
            for (int i = 0; jsonModellist != null && i < jsonModellist.Count; i++)
            {
                ReportCategoryFidcls rcs = new ReportCategoryFidcls();
                string strrcid = jsonModellist[i].rcid.ToString();
                for (int k = 0; k < rcidList.Count; k++)
                {
                    if (strrcid == rcidList[k])
                    {
                        rcs.reportcategoryfid = jsonModellist[i].fatherid;
                        BatchRemarkFromcls.ReportCategoryFidList.Add(rcs);

                    }
                }

            }
            // Portion remarks use the same flag mapping and the same split-and-rejoin as the
            // whole-order remarks above.
            var rc2 = grdClbz.FindName("RemarkCtlCeiLei") as RemarksControl;
            if (rc2 != null)
            {
                if (rc2.privateDengJiaoFlag == 1)
                {
                    BatchRemarkFromcls.batchdishesstatusCl = 1;
                }
                else
                {
                    BatchRemarkFromcls.batchdishesstatusCl = 0;
                }

                string[] arrremarkCL = rc2.privateSelectedRemark.Split('；');
                for (int i4 = 0; i4 < arrremarkCL.Length; i4++)
                {
                    if (BatchRemarkFromcls.batchremarkCL == "")
                    {
                        BatchRemarkFromcls.batchremarkCL = BatchRemarkFromcls.batchremarkCL + arrremarkCL[i4].ToString();
                    }
                    else
                    {
                        BatchRemarkFromcls.batchremarkCL = BatchRemarkFromcls.batchremarkCL + "；" + arrremarkCL[i4].ToString();
                    }
                }
            }
            BatchRemarkFromcls.batchremarkCLTemp = BatchRemarkFromcls.batchremarkCLTemp + txtbQtBzxxs.Text;
            // Any portion content (remark text, free text or status 1) requires at least one
            // selected category. Otherwise a toast appears and the window stays open with the
            // static fields already overwritten. Whole-order remarks alone need no category.
            if (BatchRemarkFromcls.batchremarkCL != "" || BatchRemarkFromcls.batchremarkCLTemp != "" || BatchRemarkFromcls.batchdishesstatusCl == 1)
            {
                if (BatchRemarkFromcls.ReportCategoryFidList.Count == 0)
                {
                    Toast.makeText(gdBatchRemark, System.Windows.Application.Current.TryFindResource("str_Nodishesselected").ToString()).show();
                    return;
                }
            }
            this.DialogResult = true;
            this.Close();
        }

        private void Cancelremark_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // This clears all quantity-note content but keeps the categories selected on any
            // page (rcidList). The caller receives DialogResult true with categories and
            // empty quantity notes. At least one category is still required.
            BatchRemarkFromcls.ReportCategoryFidList = new List<ReportCategoryFidcls>();
            // Only portion values are reset. The whole-order static fields keep their prior
            // values, and nothing is read from RemarkCtl here.
            BatchRemarkFromcls.batchremarkCL = "";
            BatchRemarkFromcls.batchremarkCLTemp = "";
            BatchRemarkFromcls.batchdishesstatusCl = 0;

            for (int i = 0; jsonModellist != null && i < jsonModellist.Count; i++)
            {
                ReportCategoryFidcls rcs = new ReportCategoryFidcls();

                // Builds the same category list as queding_Click, one entry per listed category
                // whose rcid is in rcidList.
                if (rcidList.Contains(jsonModellist[i].rcid.ToString()))
                {
                    rcs.reportcategoryfid = jsonModellist[i].fatherid;
                    BatchRemarkFromcls.ReportCategoryFidList.Add(rcs);
                }
            }


            if (BatchRemarkFromcls.ReportCategoryFidList.Count == 0)
            {
                Toast.makeText(gdBatchRemark, System.Windows.Application.Current.TryFindResource("str_Nodishesselected").ToString()).show();
                return;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void txtbQtBzxxs_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the keyboard mode on the focused box's Uid: "0" for full keyboard and "1"
            // for the popup.
            var txb = sender as TextBox;
            if (Public.isFullKeyboard)
            {
                txb.Uid = "0";
            }
            else
            {
                txb.Uid = "1";
            }
        }

        private void OpenKeyboards(System.Windows.Controls.TextBox tb)
        {
            // In full-keyboard mode no popup is used. Otherwise popupKeyboards must already exist,
            // which TextBox_PreviewMouseUp ensures by calling CreateKeyboards first.
            if (Public.isFullKeyboard)
                return;

            // The popup is closed before it is retargeted and reopened, so it shows below the text
            // box just tapped.
            this.popupKeyboards.IsOpen = false;
            this.popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            this.popupKeyboards.IsOpen = true;

            // The popup stays open only while the box has keyboard focus. Otherwise a click
            // outside it closes the popup.
            this.popupKeyboards.StaysOpen = tb.IsKeyboardFocused;

        }

        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard)
                return;

            // The popup exists only after the first text-box click, hence the null check.
            if (this.popupKeyboards != null)
            {
                this.popupKeyboards.IsOpen = false;
            }
        }
        /// <summary>
        /// Each call builds a new Popup holding a KeyBoards bound to textBox. It slides down below
        /// its target, and its Close event is routed to CloseKeyboards.
        /// </summary>
        private void CreateKeyboards(System.Windows.Controls.TextBox textBox)
        {
            this.popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            this.popupKeyboards.AllowsTransparency = true;
            this.popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            this.popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            this.popupKeyboards.IsOpen = false;
            var pck = new PelvaVia.Catering.WpfControls.KeyBoards(textBox);
            pck.Close += new PelvaVia.Catering.WpfControls.KeyBoards.CloseHandler(KeyBoards_Close);
            this.popupKeyboards.Child = pck;
            //遮罩打开后，会自动设置窗口的IsEnabled等于false。如果不加这句，PopupRoot将无法获得焦点，键盘仍然无法使用。
            this.WindowShowDialog.Children.Add(this.popupKeyboards);
        }

        void KeyBoards_Close()
        {
            //关闭遮罩，在以下情况下会自动关闭：
            //（1）点击键盘的关闭按钮
            //（2）键盘事件是Enter
            this.CloseKeyboards();
        }

        /// <summary>
        /// Focus is taken even in full-keyboard mode. The popup is created only when none exists or
        /// the current one is closed, and an open one is reused and just repositioned.
        /// </summary>
        void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            //点击TextBox就打开遮罩，有两点需要说明：
            //（1）点击TextBox，其实质上是获得了焦点；TouchDown不会触发焦点事件，因此需要响应MouseUp事件；
            //（2）将TextBox的MouseDown事件设置为Handled能够让它获得焦点，显示输入光标，但却无法实现移动光标的功能，因此不能屏蔽掉。
            (sender as TextBox).Focus();

            if (Public.isFullKeyboard)
            {
                return;
            }

            if (this.popupKeyboards == null || !popupKeyboards.IsOpen)
            {
                CreateKeyboards(sender as TextBox);
            }
            this.OpenKeyboards(sender as TextBox);
        }

        /// <summary>
        /// Leaving a free-text box hides the popup keyboard. This does nothing in full-keyboard
        /// mode.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            this.CloseKeyboards();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Empties the panels, the category strip and WindowShowDialog, which holds every popup
            // created, and drops cached references. Exceptions during teardown are swallowed.
            try
            {
                this.gdWPReportCL.Children.Clear();
                this.ReportCategorycon = null;
                this.remarkclass = null;
                this.Remark = null;
                this.gdZdbz.Children.Clear();
                this.grdClbz.Children.Clear();
                this.popupKeyboards = null;
                this.focusedTextBox = null;
                this.brush1fae92 = null;
                this.brush999999 = null;
                this.WindowShowDialog.Children.Clear();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// A touch on the whole-order free-text box gives it keyboard focus directly.
        /// </summary>
        void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e)
        {
            ((TextBox)sender).Focus();
        }

        /// <summary>
        /// A touch on the portion free-text box gives it keyboard focus in the same way.
        /// </summary>
        void TxtbQtBzxxs_TouchDown(object sender, TouchEventArgs e)
        {
            ((TextBox)sender).Focus();
        }
    }
}
