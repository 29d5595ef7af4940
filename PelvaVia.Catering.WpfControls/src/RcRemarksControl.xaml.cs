/*
 * Lets the user pick remarks for a dish category. The constructor seeds the selection from a
 * '；'-separated list of remark names and loads the category's remark groups as radio buttons: up
 * to four fit on one page, and beyond that they are paged three at a time with a paging button.
 * Checking a group button makes it the current group and fills a 4 by 4 grid with up to 14 of its
 * remarks per page, plus paging arrows. Selections live in CheckRemarksTmp, which maps each chosen
 * Remarks to its group id and is read whenever a page is rebuilt. The rbHold toggle sets
 * privateDengJiaoFlag.
 */
using System.Collections.Generic;
using System;
using PelvaVia.Catering.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;
using PelvaVia.Catering.Service;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using System.Windows.Threading;

namespace PelvaVia.Catering.WpfControls
{
    public partial class RcRemarksControl : UserControl
    {
        /// <summary>
        /// pageRemarkType is the zero-based page of group buttons, stepped with wrap-around by
        /// Rad_Click. pageCountRemarkType is recomputed on every LoadRemarkType call.
        /// </summary>
        private int pageRemarkType;
        private int pageCountRemarkType;
        /// <summary>
        /// pageIndexRemark is the zero-based page of remark check boxes and is reset to 0 by
        /// RadRemarkType_Checked. LoadRemark recomputes pageCountRemark, and the arrow handlers
        /// wrap the page between 0 and count - 1.
        /// </summary>
        private int pageIndexRemark;
        private int pageCountRemark;

        /// <summary>
        /// Holds the group whose button is checked. Its groupid and selectflag decide which remarks
        /// load and how Chbox_Checked records a choice.
        /// </summary>
        private Remarkgroups privateRemarkgroups = new Remarkgroups();

        /// <summary>
        /// Holds 1 while rbHold is checked and 0 otherwise. It starts from the constructor argument
        /// and is left untouched on unload, so it can still be read afterwards.
        /// </summary>
        public int privateDengJiaoFlag;

        /// <summary>
        /// The category whose remarkgroups feed the control. The constructor replaces this default
        /// with the first element of the list it receives.
        /// </summary>
        public reportcategory dishSecend = new reportcategory();

        /// <summary>
        /// checarkbox备注
        /// </summary>
        public Dictionary<Remarks, int> CheckRemarksTmp = new Dictionary<Remarks, int>();

        /// <summary>
        /// RadioaButton备注
        /// </summary>
        private List<Remarks> privateReark = new List<Remarks>();

        /// <summary>
        /// 保存特定备注类型备注
        /// </summary>
        private List<Remarks> TypeSelectReark = new List<Remarks>();
        /// <summary>
        /// 备注构造函数
        /// </summary>
        /// <param name="SelectedRemark"></param>
        public RcRemarksControl(List<reportcategory> dishSecendListTmp,string SelectedRemark,int DengJiaoFlag,bool DengJiaoVisibilityBool)
        {
            // The list must hold at least one category. An empty list throws at index 0 and, like
            // any failure in this body, is caught and ignored, so nothing after the failing step
            // runs.
            try
            {
                InitializeComponent();

                this.dishSecend = dishSecendListTmp[0];

                privateDengJiaoFlag = DengJiaoFlag;
                if (privateDengJiaoFlag == 1)
                {
                    rbHold.IsChecked = true;
                }
                else
                {
                    rbHold.IsChecked = false;
                }

                if (DengJiaoVisibilityBool)
                { rbHold.Visibility = Visibility.Visible; }
                else
                { rbHold.Visibility = Visibility.Collapsed; }

                if (!string.IsNullOrEmpty(SelectedRemark))
                {
                    // Names are split on the full-width semicolon only: "A；B" gives two names,
                    // while an ASCII ';' stays inside a name. Each name is matched exactly against
                    // dnname across the groups in order and recorded under the groupid of the
                    // first group that holds it. Names with no match are dropped.
                    string[] ArrySelectedRemark = SelectedRemark.Split(new char[] { '；' });
                    bool remarkexist = false;
                    foreach (var item in ArrySelectedRemark)
                    {
                        remarkexist = false;
                        foreach (var remarkGroup in dishSecend.remarkgroups)
                        {
                            remarkexist = false;
                            foreach (var remarkModel in remarkGroup.remarks)
                            {
                                if (remarkModel.dnname == item)
                                {
                                    // A name listed twice maps to the same Remarks object, which
                                    // is stored once.
                                    CheckRemarksTmp[remarkModel] = remarkGroup.groupid;
                                    remarkexist = true;
                                    break;
                                }
                            }
                            if (remarkexist == true)
                            { break; }
                        }
                    }
                }
                // Loading group page 0 checks the first group button, which loads that group's
                // remarks, so the seeded selections show as checked on first display.
                LoadRemarkType(dishSecend.remarkgroups, 0);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Scratch references reused while building group buttons and check boxes; both are set to
        /// null on unload.
        /// </summary>
        RadioButton rad = null;
        CheckBox Chbox = null;
        #region 备注类型                                                                                                                                   
        /// <summary>
        /// Rebuilds gdRemarkType for page page_Index. Slot i shows group i + page_Index * 3, so
        /// page 1 of 5 groups shows groups 3 and 4 in rows 0 and 1. With a single page, up to four
        /// groups fill rows 0 to 3. A null list leaves the grid as it was.
        /// </summary>
        private void LoadRemarkType(List<Remarkgroups> remarkGroups, int page_Index)
        {
            try
            {
                if (remarkGroups != null)
                {
                    int remarkTypeCount = remarkGroups.Count;
                    // Up to four groups fit on one page. Beyond that, groups are paged three at a
                    // time, rounded up, leaving row 3 for the paging button: 9 groups give 3 pages.
                    this.pageCountRemarkType = (remarkTypeCount <= 4 ? 1
                            : remarkTypeCount % 3 == 0
                            ? remarkTypeCount / 3
                            : remarkTypeCount / 3 + 1);

                    this.gdRemarkType.Children.Clear();
                    for (int i = 0; i < (this.pageCountRemarkType > 1 ? 3 : 4); i++)
                    {

                        if (i + page_Index * 3 >= remarkTypeCount) break;
                        rad = new RadioButton();
                        rad.Content = remarkGroups[i + page_Index * 3].remarktypename;
                        rad.Tag = remarkGroups[i + page_Index * 3];
                        rad.Style = this.FindResource("rad_RcRemarkType") as Style;
                        // Checked and TouchDown both call the same handler, so a touch selects the
                        // group even though that handler marks the touch as handled.
                        rad.Checked += RadRemarkType_Checked;
                        rad.TouchDown += RadRemarkType_Checked;
                        Grid.SetRow(rad, i);
                        this.gdRemarkType.Children.Add(rad);
                    }
                    // With more than one page, the paging button takes row 3, which the group
                    // buttons then leave free. Its groupid of -1 matches no real group.
                    if (this.pageCountRemarkType > 1)
                    {
                        rad = new RadioButton();
                        rad.Content = "∨";
                        rad.FontSize = 18;
                        rad.Tag = new Remarkgroups { groupid = -1 };
                        rad.Style = this.FindResource("rad_RcRemarkType") as Style;
                        rad.Click += Rad_Click;
                        rad.TouchDown += Rad_Click;
                        Grid.SetRow(rad, 3);
                        this.gdRemarkType.Children.Add(rad);
                    }
                    // Checking the first button raises its Checked event. As a result, each page
                    // change selects that page's first group and reloads the remark grid for it.
                    if (this.gdRemarkType.Children.Count > 0)
                        (this.gdRemarkType.Children[0] as RadioButton).IsChecked = true;

                    rad = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Advances to the next group page and wraps after the last one: with 3 pages the page goes
        /// 0, 1, 2, 0. Marking a touch as handled keeps WPF from promoting it to mouse input, so
        /// one touch moves exactly one page.
        /// </summary>
        private void Rad_Click(object sender, RoutedEventArgs e)
        {
            if(e != null)
            { e.Handled = true; }

            if (pageRemarkType + 1 < pageCountRemarkType)
            {
                pageRemarkType++;
            }
            else
            {
                pageRemarkType = 0;
            }
            LoadRemarkType(dishSecend.remarkgroups, pageRemarkType);
        }

        /// <summary>
        /// 选中备注事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadRemarkType_Checked(object sender, RoutedEventArgs e)
        {
            // Reached from both Checked and TouchDown; setting IsChecked makes a touch select the
            // button the way a click would. The group becomes current, the remark page resets to
            // 0, and txtmsg shows str_RcRemarkMsg filled with the group name and a rule text
            // chosen by selectflag 0, 1 or 2. Any other selectflag clears the message.
            if (e != null)
            { e.Handled = true; }

            var rad = sender as RadioButton;
            if (rad != null)
            {
                rad.IsChecked = true;
                this.privateRemarkgroups = rad.Tag as Remarkgroups;
                this.privateReark = (rad.Tag as Remarkgroups).remarks;
                this.pageIndexRemark = 0;
                if ((rad.Tag as Remarkgroups).selectflag == 0)
                {
                    txtmsg.Text = string.Format(Application.Current.TryFindResource("str_RcRemarkMsg").ToString(), (rad.Tag as Remarkgroups).remarktypename, Application.Current.TryFindResource("str_Mustbeselectedmaybechosenmore").ToString()); //"必须选择，可选多个";
                }
                else if ((rad.Tag as Remarkgroups).selectflag == 1)
                {
                    txtmsg.Text = string.Format(Application.Current.TryFindResource("str_RcRemarkMsg").ToString(), (rad.Tag as Remarkgroups).remarktypename, Application.Current.TryFindResource("str_RequiredSelectionOnlySingleSelection").ToString()); //"必须选择，只可单选";
                }
                else if ((rad.Tag as Remarkgroups).selectflag == 2)
                {
                    txtmsg.Text = string.Format(Application.Current.TryFindResource("str_RcRemarkMsg").ToString(), (rad.Tag as Remarkgroups).remarktypename, Application.Current.TryFindResource("str_Freeelection").ToString()); //"自由选择";
                }
                else
                {
                    txtmsg.Text = "";
                }
                this.LoadRemark(privateRemarkgroups.groupid, pageIndexRemark);
            }
        }
        #endregion
        #region  备注                                                                                                                                      

        /// <summary>
        /// 加载备注
        /// </summary>
        /// <param name="RemarkTypeId"></param>
        /// <param name="index"></param>
        private void LoadRemark(int RemarkTypeId, int index)
        {
            try
            {

                // A groupid of 0 shows every remark of the group. Any other id keeps only remarks
                // whose remarkid equals it. An empty result leaves the grid empty, with no arrows.
                if (RemarkTypeId == 0)
                {
                    TypeSelectReark = privateReark;
                }
                else
                {
                    TypeSelectReark = (from o in privateReark where o.remarkid == RemarkTypeId select o).ToList();
                }
                this.gdRemarks.Children.Clear();
                if (TypeSelectReark != null && TypeSelectReark.Count > 0)
                {
                    int remarkCount = TypeSelectReark.Count;
                    // Each page holds 14 remarks and the count rounds up: 20 remarks give 2 pages,
                    // 28 give 2, and 29 give 3.
                    pageCountRemark = (remarkCount % 14 == 0 ? remarkCount / 14 : remarkCount / 14 + 1);
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            // Cells fill a 4 by 4 grid row by row, and item i*4+j+index*14 goes in
                            // row i, column j. Row 3 stops at column 2, leaving its last two cells
                            // for the arrows, which gives 14 per page. Page 1 of 20 remarks puts
                            // items 14 to 19 in row 0 and in row 1, columns 0 and 1.
                            if (i * 4 + j + index * 14 < remarkCount)
                            {
                                if (i == 3 && j == 2) { break; }
                                Chbox = new CheckBox();
                                Chbox.Content = TypeSelectReark[i * 4 + j + index * 14].dnname;
                                Chbox.Tag = TypeSelectReark[i * 4 + j + index * 14];
                                Chbox.Style = this.FindResource("cb_styleRemark") as Style;
                                // The handlers are attached before the pre-check below, so setting
                                // IsChecked there runs Chbox_Checked and applies the group's rule
                                // again. The remark's entry in CheckRemarksTmp is still present
                                // afterwards.
                                Chbox.Checked += Chbox_Checked;
                                Chbox.Unchecked += Chbox_Unchecked;
                                Chbox.TouchDown += Chbox_TouchDown;
                                if (CheckRemarksTmp.Count > 0)
                                {
                                    foreach (var item in CheckRemarksTmp)
                                    {
                                        // Tag and key are compared as references, so only the same
                                        // Remarks object counts. The break right after setting
                                        // IsChecked matters: the Checked handler can remove and
                                        // re-add the dictionary entry, and continuing the
                                        // enumeration after that would throw.
                                        if (Chbox.Tag == item.Key)
                                        {
                                            Chbox.IsChecked = true;
                                            break;
                                        }
                                    }
                                }
                                // Check boxes are added before the arrow images, and
                                // Singleelection relies on this order when it stops at the first
                                // Image.
                                this.gdRemarks.Children.Add(Chbox);
                                Grid.SetColumn(Chbox, j);
                                Grid.SetRow(Chbox, i);

                            }
                        }

                    }
                    // The arrows appear only when there is more than one page: previous in row 3,
                    // column 2 and next in row 3, column 3. Each responds to both mouse and touch.
                    if (pageCountRemark > 1)
                    {
                        System.Windows.Controls.Image img1 = new System.Windows.Controls.Image();
                        img1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/RemarkUp.png", UriKind.Relative));
                        img1.MouseLeftButtonDown += new MouseButtonEventHandler(ImgIpTable_MouseDown);
                        img1.TouchDown += new EventHandler<TouchEventArgs>(ImgIpTable_MouseDown);
                        img1.Width = 133;
                        img1.Height = 50;
                        Grid.SetColumn(img1, 2);
                        Grid.SetRow(img1, 3);
                        this.gdRemarks.Children.Add(img1);


                        System.Windows.Controls.Image img2 = new System.Windows.Controls.Image();
                        Uri img1UriSource = new Uri(
                           "/PelvaVia.Catering.Images;component/RemarkNext.png",

                                      UriKind.Relative
                                   );
                        img2.Source = new System.Windows.Media.Imaging.BitmapImage(img1UriSource);
                        // The next arrow switches to the RemarkNext-on image on button down and
                        // back to RemarkNext on MouseUp.
                        img2.MouseUp += new MouseButtonEventHandler(ImgNextTable_MouseUp);
                        img2.MouseLeftButtonDown += new MouseButtonEventHandler(ImgNextTable_MouseDown);
                        img2.TouchDown += new EventHandler<TouchEventArgs>(ImgNextTable_MouseDown);
                        img2.Width = 133;
                        img2.Height = 50;
                        Grid.SetColumn(img2, 3);
                        Grid.SetRow(img2, 3);
                        this.gdRemarks.Children.Add(img2);
                    }
                }
            } catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Toggles the box by hand, because the touch is marked as handled and is therefore not
        /// promoted to a click. Setting IsChecked raises Checked or Unchecked, and the handler is
        /// then called again directly. Both handlers tolerate the repeat: Remove ignores a missing
        /// key, and every add is either guarded or preceded by a removal.
        /// </summary>
        private void Chbox_TouchDown(object sender, TouchEventArgs e)
        {
            if(e != null)
            { e.Handled = true; }
            try
            {
                System.Windows.Controls.CheckBox chbox = sender as System.Windows.Controls.CheckBox;
                if (chbox != null)
                {
                    if (chbox.IsChecked.Value)
                    {
                        chbox.IsChecked = false;
                        Chbox_Unchecked(chbox, e);
                    }
                    else
                    {
                        chbox.IsChecked = true;
                        Chbox_Checked(chbox, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Drops the remark from the selection; Remove ignores a remark that CheckRemarksTmp does
        /// not hold.
        /// </summary>
        private void Chbox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            { e.Handled = true; }
            var checkTmp = sender as CheckBox;
            if (checkTmp != null)
            {
                CheckRemarksTmp.Remove(checkTmp.Tag as Remarks);
                checkTmp.IsChecked = false;
            }
        }

        /// <summary>
        /// 选中备注事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chbox_Checked(object sender, RoutedEventArgs e)
        {
            // A selectflag of 1 allows one remark per group; 0, 2 and any other value allow
            // several.
            if (e != null)
            { e.Handled = true; }

            CheckBox checkTmp = sender as CheckBox;
            if (privateRemarkgroups.selectflag == 0)//必须选择，可选多个
            {
                raddpbIsCheckedTrue(checkTmp);
                return;
            }
            if (privateRemarkgroups.selectflag == 1)//必须选择，只可单选
            {
                Singleelection(checkTmp);
                return;
            }
            raddpbIsCheckedTrue(checkTmp);
        }

        /// <summary>
        /// 必须选择，可选多个
        /// </summary>
        private void raddpbIsCheckedTrue(CheckBox checkTmp)
        {
            // The ContainsKey check stops repeated Checked events, such as the pre-check in
            // LoadRemark or a touch toggle, from adding the same key twice, which would throw.
            checkTmp.IsChecked = true;
            if (!CheckRemarksTmp.ContainsKey(checkTmp.Tag as Remarks))
                CheckRemarksTmp.Add(checkTmp.Tag as Remarks, privateRemarkgroups.groupid);

        }

        /// <summary>
        /// 必须选择，只可单选
        /// </summary>
        private void Singleelection(CheckBox checkTmp)
        {
            //删除之前的备注
            foreach (var item in CheckRemarksTmp.ToList<KeyValuePair<Remarks, int>>())
            {
                // Iterates over a copy because entries are removed during the loop. Every remark
                // of the current group is removed, including remarks on other pages, which show
                // unchecked once their page is rebuilt.
                if (item.Value.Equals(privateRemarkgroups.groupid))
                {
                    CheckRemarksTmp.Remove(item.Key);
                }
            }
            //当前页项去掉所有选择
            for (int i = 0; i < gdRemarks.Children.Count; i++)
            {
                // Children from the first Image onward are arrows, so the scan stops there.
                // Unchecking a box raises Unchecked, whose Remove does nothing because the group's
                // entries are already gone.
                if (gdRemarks.Children[i].GetType() == typeof(System.Windows.Controls.Image))
                {
                    break;
                }
                CheckBox checkBoxTmp = gdRemarks.Children[i] as CheckBox;
                if ((checkBoxTmp.Tag as Remarks) != (checkTmp.Tag as Remarks))
                {
                    checkBoxTmp.IsChecked = false;
                }
            }
            // Adding the chosen remark after the clear-out leaves exactly one entry with this
            // group's id.
            CheckRemarksTmp.Add(checkTmp.Tag as Remarks, privateRemarkgroups.groupid);
            checkTmp.IsChecked = true;
        }


        /// <summary>
        /// 上一页备注
        /// </summary>
        private void ImgIpTable_MouseDown(object sender, RoutedEventArgs e)
        {
            // Steps back one page and wraps to the last: with 3 pages, page 0 goes to 2.
            if (e != null)
            { e.Handled = true; }
            try
            {
                this.pageIndexRemark--;
                if (pageIndexRemark < 0)
                {
                    pageIndexRemark = this.pageCountRemark - 1;
                }
                LoadRemark(privateRemarkgroups.groupid, pageIndexRemark);
            } catch
            {
            }
        }
        /// <summary>
        /// 下一页备注
        /// </summary>
        private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            // Swaps in the RemarkNext-on image, then steps forward one page and wraps, so 2 pages
            // go 0, 1, 0. LoadRemark then rebuilds the grid with new arrow images.
            if (e != null)
            { e.Handled = true; }
            Uri img1UriSource =
               new Uri(
                  "/PelvaVia.Catering.Images;component/RemarkNext-on.png",
                  UriKind.Relative
               );
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(img1UriSource);
            try
            {
                if (this.pageIndexRemark + 1 < this.pageCountRemark)
                {
                    pageIndexRemark++;
                }
                else
                {
                    pageIndexRemark = 0;
                }
                LoadRemark(privateRemarkgroups.groupid, pageIndexRemark);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 下一页备注鼠标松开
        /// </summary>
        private void ImgNextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            // Restores the RemarkNext image. The sender is the Image this handler was attached to
            // in LoadRemark.
            if (e != null)
            { e.Handled = true; }
            Uri img1UriSource =
               new Uri(
                  "/PelvaVia.Catering.Images;component/RemarkNext.png",
                  UriKind.Relative
               );
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(img1UriSource);
        }
        #endregion

        /// <summary>
        /// 卸载备注窗体
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears both remark lists and both grids. CheckRemarksTmp, privateDengJiaoFlag and
            // the page counters keep their values.
            try
            {
                privateReark = new List<Remarks>();
                TypeSelectReark = new List<Remarks>();
                this.rad = null;
                this.Chbox = null;
                this.gdRemarkType.Children.Clear();
                this.gdRemarks.Children.Clear();
            } catch (Exception)
            {
            }
        }
        #region 等叫

        /// <summary>
        /// Together with rbHold_Unchecked, keeps privateDengJiaoFlag at 1 while rbHold is checked
        /// and at 0 otherwise.
        /// </summary>
        private void rbHold_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            { e.Handled = true; }
            privateDengJiaoFlag = 1;
        }

        private void rbHold_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            { e.Handled = true; }
            privateDengJiaoFlag = 0;
        }

        /// <summary>
        /// Uses the same toggle as Chbox_TouchDown and acts only when the sender is a CheckBox.
        /// Setting IsChecked raises the matching event, and the direct call that follows just
        /// writes the same flag again.
        /// </summary>
        private void RbHold_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            { e.Handled = true; }
            try
            {
                System.Windows.Controls.CheckBox chbox = sender as System.Windows.Controls.CheckBox;
                if (chbox != null)
                {
                    if (chbox.IsChecked.Value)
                    {
                        chbox.IsChecked = false;
                        rbHold_Unchecked(chbox, e);
                    }
                    else
                    {
                        chbox.IsChecked = true;
                        rbHold_Checked(chbox, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

    }
}
