/*
 * Shows a paged list of practice categories as radio buttons and a paged grid of practice check
 * boxes for the chosen category, and records the picks in CheckpracticeTmp. The constructor keeps
 * only categories that have practices, adds a group 99999 entry when such practices exist, seeds
 * CheckpracticeTmp from the preselected practices and loads the first category page. Choosing a
 * category stores it in practiceCategoryClsClick and its groupid in pageIndexType; LoadPractice
 * and the check handlers read both. Checking a box adds or replaces entries according to the
 * category's single or multiple rule. Each page change clears and rebuilds its panel.
 */
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.WpfControls
{
    public partial class PracticesControl : UserControl
    {
        /// <summary>
        /// 备注类型
        /// </summary>
        private List<practiceCategoryClass> privatepracticeType = new List<practiceCategoryClass>();

        /// <summary>
        /// 备注集合
        /// </summary>
        private List<disheprice> privatepracticeList = new List<disheprice>();

        /// <summary>
        /// Practices of the shown category, refiltered from privatepracticeList on every
        /// LoadPractice call; its elements are the same instances as in privatepracticeList.
        /// </summary>
        private List<disheprice> TypeSelectPractice = new List<disheprice>();
        // 当前选中类型
        private practiceCategoryClass practiceCategoryClsClick = new practiceCategoryClass();

        /// <summary>
        /// Zero-based page of the category list, six categories per page; wraps back to 0 after the
        /// last page.
        /// </summary>
        int pageType = 0;
        /// <summary>
        /// Holds the groupid of the selected category, not a page number, or 99999 when there are
        /// no categories; LoadPractice filters on it.
        /// </summary>
        int pageIndexType = 0;
        /// <summary>
        /// Number of category pages, a ceiling over six.
        /// </summary>
        int pageCountType = 0;

        /// <summary>
        /// Zero-based page inside the current category, 14 practices per page; reset to 0 whenever
        /// a category is chosen.
        /// </summary>
        int pageIndex = 0;
        int pageCountPractice = 0;

        /// <summary>
        /// Scratch references to the last built button and box, reused inside the build loops.
        /// </summary>
        RadioButton rad = null;
        CheckBox raddp = null;

        /// <summary>
        /// 默认选择备注
        /// </summary>
        public Dictionary<disheprice, int> CheckpracticeTmp = new Dictionary<disheprice, int>();

        public PracticesControl(List<practiceCategoryClass> practiceType, List<disheprice> practiceList, List<disheprice> SelectedPractice)
        {
            InitializeComponent();

            privatepracticeType = new List<practiceCategoryClass>();

            // Categories are built only when some practice has a group other than 99999. If every
            // practice is in 99999, or the list is empty, the category panel stays empty and group
            // 99999 is shown directly.
            if (practiceList.Where(o => o.groupid != 99999).Count() > 0)
            {
                foreach (practiceCategoryClass practiceCategoryClsTmp in practiceType)
                {
                    // A category is kept only if at least one practice shares its groupid, so no
                    // empty category is shown; order follows practiceType.
                    if (practiceList.Where(oo => oo.groupid == practiceCategoryClsTmp.groupid).Count() > 0)
                    {
                        privatepracticeType.Add(practiceCategoryClsTmp);
                    }
                }
                if (practiceList.Where(o => o.groupid == 99999).Count() > 0)
                {
                    // Group 99999 is appended last with choiceflag 0, so Raddp_Checked treats its
                    // boxes as optional multi-select.
                    privatepracticeType.Add(new practiceCategoryClass()
                    {
                        practicetypename = Application.Current.TryFindResource("str_Other").ToString(),// "其他",
                        groupid = 99999,
                        choiceflag = 0,
                        choicetype = 1,
                    });
                }
            }
            else
            {
                gdPracticeTypeClear();
            }


            // The caller's list is kept by reference, so the practiceamount writes in LoadPractice
            // land on the caller's objects.
            privatepracticeList = practiceList;

            if (SelectedPractice.Count > 0)
            {
                disheprice dishepriceTmp = new disheprice(); ;
                foreach (disheprice PracticeTmp in SelectedPractice)
                {
                    // Preselected practices whose practiceid is absent from practiceList are
                    // dropped.
                    if (practiceList.Where(oo => oo.practiceid == PracticeTmp.practiceid).Count() > 0)
                    {
                        dishepriceTmp = new disheprice();
                        // The key is the instance from practiceList, not the caller's object,
                        // because LoadPractice restores check marks by reference comparison
                        // against these keys; the value is that practice's groupid. Add throws if
                        // SelectedPractice holds a practiceid twice.
                        dishepriceTmp = practiceList.Where(oo => oo.practiceid == PracticeTmp.practiceid).FirstOrDefault();
                        CheckpracticeTmp.Add(dishepriceTmp, dishepriceTmp.groupid);
                    }
                }
            }

            // Loading page 0 also checks and loads its first category.
            if (privatepracticeType.Count > 0)
            {
                //默认第一个类型
                this.LoadPracticeType(privatepracticeType, 0);
            }
            else
            {
                // With no categories, the grid shows group 99999 and practiceCategoryClsClick
                // stays the default object.
                pageIndexType = 99999;
                this.LoadPractice(practiceCategoryClsClick, pageIndexType, pageIndex);
            }


        }


        /// <summary>
        /// Builds up to six category radio buttons in rows 0 to 5 for page page_Index, plus a next
        /// image in row 6 when there is more than one page. Example: 13 categories give 13/6+1 = 3
        /// pages, and page 2 shows only index 12. Then the first child is checked and passed to
        /// RadPracticeType_Checked, so every page change selects and loads that page's first
        /// category. Exceptions are swallowed, including the out-of-range Children[0] on an empty
        /// list.
        /// </summary>
        private void LoadPracticeType(List<practiceCategoryClass> practiceTypes, int page_Index)
        {
            try
            {
                if (practiceTypes != null)
                {
                    int sumpage = practiceTypes.Count;

                    //计算总页数
                    pageCountType = sumpage % 6 == 0 ? sumpage / 6 : sumpage / 6 + 1;

                    gdPracticeTypeClear();
                    for (int i = 0; i < 6; i++)
                    {
                        // Stops at the end of a partial last page.
                        if (i + page_Index * 6 >= sumpage)
                            break;
                        rad = new RadioButton();
                        rad.Content = practiceTypes[i + page_Index * 6].practicetypename;
                        rad.Tag = practiceTypes[i + page_Index * 6];
                        rad.Style = this.FindResource("rad_RemarkType") as Style;
                        rad.Click += RadPracticeType_Checked;
                        // Touch uses the same handler as click; TouchEventArgs derives from
                        // RoutedEventArgs.
                        rad.TouchDown += RadPracticeType_Checked;
                        rad.Margin = new Thickness(0, 0, 5, 0);
                        Grid.SetRow(rad, i);
                        gdPracticeType.Children.Add(rad);
                    }

                    //当页数大于1页时，最后一行显示下一页切换按钮
                    if (pageCountType > 1)
                    {
                        Image imgNext = new Image() { Width = 100 };
                        imgNext.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext.png", UriKind.Relative));
                        imgNext.MouseLeftButtonDown += ImgNext_MouseDown;
                        imgNext.TouchDown += ImgNext_MouseDown;
                        imgNext.MouseUp += ImgNext_MouseUp;
                        imgNext.Margin = new Thickness(0, 0, 5, 0);
                        Grid.SetRow(imgNext, 6);
                        gdPracticeType.Children.Add(imgNext);
                    }

                    rad = null;
                    //自动选中第一个
                    RadioButton rb = gdPracticeType.Children[0] as RadioButton;
                    if (rb != null)
                    {
                        rb.IsChecked = true;
                        // Null args make the handler skip setting Handled.
                        RadPracticeType_Checked(rb, null);
                    }
                }
            }
            catch (Exception)
            { }
        }
        //消除类型布局
        private void gdPracticeTypeClear()
        {
            gdPracticeType.Children.Clear();
        }
        /// <summary>
        /// 加载类型数据
        /// </summary>
        private void RadPracticeType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Handles both click and touch on a category button, and the direct call from
            // LoadPracticeType.
            RadioButton rbClick = sender as RadioButton;

            if (rbClick != null)
            {
                rbClick.IsChecked = true;

                // The groupid becomes LoadPractice's filter key, and practice paging restarts at
                // the first page.
                pageIndexType = (rbClick.Tag as practiceCategoryClass).groupid;
                pageIndex = 0;
                practiceCategoryClsClick = rbClick.Tag as practiceCategoryClass;

                // Slots are name, required flag and choice mode. For a mandatory single-choice
                // category they get str_Mandatory and str_Singleelection; for an optional category
                // the third slot is an empty string.
                string strmsg = string.Format(Application.Current.TryFindResource("str_PracticesMsg").ToString(), practiceCategoryClsClick.practicetypename, practiceCategoryClsClick.choiceflag == 0 ? Application.Current.TryFindResource("str_Nonessentialelection").ToString() : Application.Current.TryFindResource("str_Mandatory").ToString(), practiceCategoryClsClick.choiceflag == 1 ? practiceCategoryClsClick.choicetype == 0 ? Application.Current.TryFindResource("str_Singleelection").ToString() : Application.Current.TryFindResource("str_Multiplechoices").ToString() : "");

                // The cap text appears only for mandatory multi-choice categories with a positive
                // selectcount.
                if (practiceCategoryClsClick.choiceflag == 1 && practiceCategoryClsClick.choicetype == 1 && practiceCategoryClsClick.selectcount > 0)
                {
                    strmsg += string.Format(Application.Current.TryFindResource("Selectcopiesatmost").ToString(), practiceCategoryClsClick.selectcount);
                }

                txtmsg.Text = strmsg;

                LoadPractice(practiceCategoryClsClick, pageIndexType, pageIndex);
            }
        }
        /// <summary>
        /// 类型布局切换下一页image鼠标弹起事件
        /// </summary>
        private void ImgNext_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Puts back the normal next image after the pressed image set on mouse down.
            Uri uriClearOn = new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uriClearOn);
        }
        /// <summary>
        /// 类型布局切换下一页image点击事件
        /// </summary>
        private void ImgNext_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Shows the pressed image until mouse up.
            Uri uriClearOn = new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uriClearOn);
            // Wraps around: with 3 pages, a press on page 2 goes back to page 0.
            if (pageType + 1 < pageCountType)
            {
                pageType = pageType + 1;
            }
            else
            {
                pageType = 0;
            }
            // Rebuilding replaces this image and selects the first category of the new page, which
            // also resets the practice grid.
            this.LoadPracticeType(privatepracticeType, pageType);

        }
        /// <summary>
        /// 跳转页面加载备注数据
        /// </summary>
        private void LoadPractice(practiceCategoryClass practiceCategoryCls, int RemarkTypeId, int index)
        {
            try
            {
                // Each page fills a 5 by 3 grid but skips row 4 column 2, leaving 14 cells. The
                // item index is i*3+j+index*14, so the first cell of page 1 shows item 14. The
                // page count is a ceiling over 14: 30 practices give 30/14+1 = 3 pages. Exceptions
                // are rethrown.
                TypeSelectPractice = privatepracticeList.Where(o => o.groupid == RemarkTypeId).ToList();
                // The grid is cleared even when the category has no practices, so an empty group
                // shows an empty grid.
                gdPractices.Children.Clear();
                if (TypeSelectPractice != null && TypeSelectPractice.Count > 0)
                {
                    int sumpage = TypeSelectPractice.Count;
                    //计算总页数
                    this.pageCountPractice = sumpage % 14 == 0 ? sumpage / 14 : sumpage / 14 + 1;
                    for (int i = 0; i < 5; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            if (i * 3 + j + index * 14 < sumpage)
                            {
                                CaseRadio csr = new CaseRadio();
                                // The last cell is left for paging, so a page holds at most 14
                                // practices.
                                if (i == 4 && j == 2)
                                {
                                    break;
                                }
                                csr.LoadCase1(TypeSelectPractice[i * 3 + j + index * 14].practicename, TypeSelectPractice[i * 3 + j + index * 14].price.ToString(), TypeSelectPractice[i * 3 + j + index * 14].guqingflag);
                                raddp = new CheckBox();
                                raddp.Content = csr;

                                //历史代码选择了备注提交时的位置备用
                                raddp.TabIndex = TypeSelectPractice[i * 3 + j + index * 14].practiceid;

                                // Resets practiceamount to price on each render, writing to the
                                // shared instance.
                                TypeSelectPractice[i * 3 + j + index * 14].practiceamount = TypeSelectPractice[i * 3 + j + index * 14].price;
                                // The Tag is the same instance as in privatepracticeList, which is
                                // what CheckpracticeTmp keys are compared with.
                                raddp.Tag = TypeSelectPractice[i * 3 + j + index * 14];
                                // Items with guqingflag -2 get no handlers, so checking them never
                                // changes CheckpracticeTmp.
                                if (TypeSelectPractice[i * 3 + j + index * 14].guqingflag != -2)
                                {
                                    raddp.Checked += Raddp_Checked;
                                    raddp.Unchecked += Raddp_Unchecked;
                                    raddp.TouchDown += Raddp_TouchDown;

                                }
                                else
                                {
                                    raddp.Checked -= Raddp_Checked;
                                    raddp.Unchecked -= Raddp_Unchecked;
                                    raddp.TouchDown -= Raddp_TouchDown;
                                }

                                //当Item为选中需要将Item设置为选中状态
                                if (CheckpracticeTmp.Count > 0)
                                {
                                    foreach (KeyValuePair<disheprice, int> kp in CheckpracticeTmp)
                                    {
                                        // Tag is typed object, so == compares references. Setting
                                        // IsChecked fires Raddp_Checked, which is already
                                        // attached; for a single-choice category that runs
                                        // Singleelection before this box is added to gdPractices.
                                        if (raddp.Tag == kp.Key)
                                        {
                                            raddp.IsChecked = true;
                                            break;
                                        }
                                    }
                                }


                                raddp.Style = this.FindResource("RadioButtonPractice") as Style;
                                raddp.VerticalAlignment = VerticalAlignment.Top;
                                // Boxes are widened when there is no category panel.
                                if (privatepracticeType.Count == 0)
                                {
                                    raddp.Width = 210;
                                }

                                gdPractices.Children.Add(raddp);
                                Grid.SetColumn(raddp, j);
                                Grid.SetRow(raddp, i);
                            }
                        }
                    }
                    //当页数大于1页时，最后一行显示下一页切换按钮
                    if (pageCountPractice > 1)
                    {
                        // The next-page box sits in row 4 column 3. Its Tag -1 casts to null as
                        // disheprice, so it never enters CheckpracticeTmp.
                        raddp = new CheckBox();
                        raddp.Content = "∨";
                        raddp.FontSize = 26;
                        raddp.Padding = new Thickness(70, 0, 0, 0);
                        raddp.Tag = -1;
                        // Checked and TouchDown both page forward; it has no Unchecked handler, so
                        // resetting it to false triggers nothing.
                        raddp.Checked += Raddp_Checked1;
                        raddp.TouchDown += Raddp_Checked1;
                        raddp.Style = this.FindResource("RadioButtonPractice") as Style;
                        raddp.VerticalAlignment = VerticalAlignment.Top;
                        Grid.SetColumn(raddp, 3);
                        Grid.SetRow(raddp, 4);
                        gdPractices.Children.Add(raddp);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// TouchDown选中备注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Raddp_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }


            try
            {
                // Touch is handled here, so the box is toggled by hand. Setting IsChecked also
                // fires Checked or Unchecked, so the handler then runs a second time through the
                // direct call. The repeat does no harm: raddpbIsCheckedTrue checks ContainsKey,
                // Remove ignores missing keys, and Singleelection removes the group's entries
                // before adding.
                CheckBox chk = sender as CheckBox;
                if (chk != null)
                {
                    if (chk.IsChecked.Value)
                    {
                        chk.IsChecked = false;
                        this.Raddp_Unchecked(chk, e);
                    }
                    else
                    {
                        chk.IsChecked = true;
                        this.Raddp_Checked(chk, e);
                    }
                }
            }
            catch (Exception)
            { }
        }
        private void Raddp_Checked2(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            (sender as CheckBox).IsChecked = false;
        }
        /// <summary>
        /// 切换备注类型下一页
        /// </summary>
        private void Raddp_Checked1(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                (sender as CheckBox).IsChecked = false;

                // Wraps: with 3 pages, page 2 goes back to page 0; LoadPractice then rebuilds the
                // grid with the same category.
                if (pageIndex + 1 < pageCountPractice)
                {
                    pageIndex = pageIndex + 1;
                }
                else
                {
                    pageIndex = 0;
                }
                LoadPractice(practiceCategoryClsClick, pageIndexType, pageIndex);
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void Raddp_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }


            CheckBox chk = sender as CheckBox;
            if (chk != null)
            {
                // Drops the practice whatever its group; Remove returns false when it was not
                // recorded.
                CheckpracticeTmp.Remove(chk.Tag as disheprice);

                chk.IsChecked = false;
            }
        }
        /// <summary>
        /// 备注前单选框选中备注时
        /// </summary>
        private void Raddp_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            CheckBox chk = sender as CheckBox;
            if (chk != null)
            {
                // Without categories every box is multi-select.
                if (privatepracticeType.Count == 0)
                {
                    raddpbIsCheckedTrue(chk);
                    return;
                }

                // Mandatory multi-choice adds alongside earlier picks.
                if (practiceCategoryClsClick.choiceflag == 1 && practiceCategoryClsClick.choicetype == 1)
                {
                    raddpbIsCheckedTrue(chk);
                    return;
                }

                // Mandatory single-choice replaces every pick of the current group.
                if (practiceCategoryClsClick.choiceflag == 1 && practiceCategoryClsClick.choicetype == 0)
                {


                    Singleelection(chk);
                    return;
                }
                // Optional categories fall through to multi-select.
                raddpbIsCheckedTrue(chk);
            }
        }
        /// <summary>
        /// Records the practice under the current category's groupid. The ContainsKey check lets
        /// repeated Checked calls pass without a duplicate-key exception.
        /// </summary>
        private void raddpbIsCheckedTrue(CheckBox raddpb)
        {
            raddpb.IsChecked = true;
            if (!CheckpracticeTmp.ContainsKey(raddpb.Tag as disheprice))
            {
                CheckpracticeTmp.Add(raddpb.Tag as disheprice, practiceCategoryClsClick.groupid);
            }
        }
        private void Singleelection(CheckBox raddpb)
        {
            // Iterates a ToList snapshot so entries can be removed during the loop. Every entry
            // stored under this group is removed, including picks from pages not on screen.
            foreach (KeyValuePair<disheprice, int> item in CheckpracticeTmp.ToList())
            {
                if (item.Value.Equals(practiceCategoryClsClick.groupid))
                {
                    CheckpracticeTmp.Remove(item.Key);
                }
            }
            // Unchecks every other box on the page, including the next-page box whose Tag casts to
            // null; their Unchecked handlers find the entries already gone.
            foreach (CheckBox raddpbtmp in gdPractices.Children)
            {
                if (raddpbtmp.Tag as disheprice != raddpb.Tag as disheprice)
                {
                    raddpbtmp.IsChecked = false;
                }
            }
            // Add cannot hit an existing key, because the first loop removed every entry of this
            // group, this practice included.
            CheckpracticeTmp.Add(raddpb.Tag as disheprice, practiceCategoryClsClick.groupid);
            raddpb.IsChecked = true;

        }

        /// <summary>
        /// 跳转页面数据加载
        /// </summary>
        private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Same paging as the next-page box, driven by an image with a pressed look.
            Uri uriClearOn = new Uri("/PelvaVia.Catering.Images;component/RemarkNext-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uriClearOn);

            try
            {
                // Wraps to page 0 after the last page, then reloads the current category.
                if (pageIndex + 1 < pageCountPractice)
                {
                    pageIndex = pageIndex + 1;
                }
                else
                {
                    pageIndex = 0;
                }
                LoadPractice(practiceCategoryClsClick, pageIndexType, pageIndex);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ImgNextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Puts back the normal image after the pressed one.
            Uri uriClearOn = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uriClearOn);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Releases lists and controls but leaves CheckpracticeTmp, so the owner can still
                // read the selections after unload.
                this.privatepracticeType = new List<practiceCategoryClass>();

                this.privatepracticeList = new List<disheprice>();

                this.TypeSelectPractice = new List<disheprice>();


                this.rad = null;
                this.raddp = null;


                this.gdPracticeType.Children.Clear();
                this.gdPractices.Children.Clear();
            }
            catch (Exception)
            { }

        }
    }
}
