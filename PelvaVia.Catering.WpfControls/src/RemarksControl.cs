/*
 * Lets the user pick remarks. A column of type buttons in gdRemarkType, paged four at a time under
 * a fixed All button, filters a 4-column grid of remark check boxes shown 18 per page. The
 * constructor stores the data and calls LoadRemarkType, which checks the All button; that button's
 * Checked handler calls LoadRemark(0, 0), so the first remark page appears without any input.
 * Ticking or clearing a box edits privateSelectedRemark, a list of names joined by '；', or
 * privateDengJiaoFlag for the remark with dnid 9999. Callers read those two public fields.
 */
namespace PelvaVia.Catering.WpfControls {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using PelvaVia.Catering.Models;
    /// <summary>
    /// 备注整合组件 的交互逻辑
    /// </summary>
    public partial class RemarksControl : UserControl {

        /// <summary>
        /// 备注类型索引
        /// </summary>
        private int pageRemarkType = 0;

        /// <summary>
        /// 备注类型选中索引
        /// </summary>
        private int pageIndexRemarkType = 0;

        /// <summary>
        /// 备注类型 当前页码 目前一页显示4个备注类型
        /// </summary>
        private int pageCountRemarkType = 0;

        /// <summary>
        /// 备注索引
        /// </summary>
        private int pageIndexRemark = 0;

        /// <summary>
        /// 备注 当前页码 目前一页显示18个备注
        /// </summary>
        private int pageCountRemark = 0;

        /// <summary>
        /// 等叫标志
        /// </summary>
        public int privateDengJiaoFlag = 0;

        /// <summary>
        /// 选中的备注
        /// </summary>
        public string privateSelectedRemark = "";

        /// <summary>
        /// 备注类型
        /// </summary>
        private List<dictionaryTypeClass> privateRemarkType = new List<dictionaryTypeClass>();

        /// <summary>
        /// 备注数据源
        /// </summary>
        private List<dictionary> privateReark = new List<dictionary>();

        /// <summary>
        /// 备注选择类型后
        /// </summary>
        private List<dictionary> TypeSelectReark = new List<dictionary>();

        /// <summary>
        /// Holds the last type button built by LoadRemarkType and is reset to null after each
        /// build; the buttons stay reachable through gdRemarkType.
        /// </summary>
        private RadioButton rad;

        /// <summary>
        /// Holds the last check box built by LoadRemark; the handlers work from the sender, not
        /// from this field.
        /// </summary>
        private CheckBox Chbox;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public RemarksControl(List<dictionaryTypeClass> remarkType, List<dictionary> remark, string SelectedRemark, int DengJiaoFlag) {
            InitializeComponent();
            // Stores references to the full lists so that paging and filtering can rebuild both
            // grids later.
            privateRemarkType = remarkType;
            privateReark = remark;
            // These two values seed the check states. LoadRemark ticks boxes whose names appear in
            // SelectedRemark, and it ticks the dnid 9999 box when DengJiaoFlag is 1.
            privateSelectedRemark = SelectedRemark;
            privateDengJiaoFlag = DengJiaoFlag;
            LoadRemarkType(remarkType, 0);
        }

        #region RemarkType

        /// <summary>
        /// 加载备注类型 -页码索引为0
        /// </summary>
        private void LoadRemarkType(List<dictionaryTypeClass> remarkTypes, int page_Index) {
            // Shows up to 4 types per page below a fixed "All" button in row 0. The next-page
            // image sits in row 5 only when there is more than one page. Example: 9 types give 3
            // pages, and page 2 shows only remarkTypes[8].
            try {
                if (remarkTypes != null) {
                    int listType = remarkTypes.Count;
                    pageCountRemarkType = (listType % 4 == 0) ? listType / 4 : (listType / 4) + 1;
                    // Clearing first means each call replaces the whole type column, including the
                    // previous All button and next image.
                    this.gdRemarkType.Children.Clear();
                    //[全部]按钮
                    RadioButton radAll = new RadioButton();
                    radAll.Content = Application.Current.TryFindResource("str_All").ToString();
                    radAll.Tag = "0";
                    radAll.Style = (Style)this.FindResource("rad_RemarkType");
                    radAll.Checked += new RoutedEventHandler(RadRemarkType_Checked);
                    radAll.TouchDown += new EventHandler<TouchEventArgs>(RadRemarkType_Checked);
                    // This is set after the Checked handler is attached, so it raises
                    // RadRemarkType_Checked and reloads remarks for All at page 0. Moving to
                    // another type page therefore also resets the filter to All.
                    radAll.IsChecked = true;
                    Grid.SetRow(radAll, 0);
                    this.gdRemarkType.Children.Insert(0, radAll);

                    Image imgNext = null;
                    //备注类型选项
                    for (int i = 1; i < 5; i++) {
                        // Maps slot i (1 to 4) on page page_Index to remarkTypes index i-1+4*page_Index,
                        // and stops at the end of the list.
                        if (i + page_Index * 4 - 1 >= listType) {
                            break;
                        }
                        rad = new RadioButton();
                        rad.Content = remarkTypes[i + page_Index * 4 - 1].remarktypename;
                        rad.Tag = remarkTypes[i + page_Index * 4 - 1].remarkid;
                        rad.Style = (Style)this.FindResource("rad_RemarkType");
                        rad.Checked += new RoutedEventHandler(RadRemarkType_Checked);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(RadRemarkType_Checked);
                        Grid.SetRow(rad, i);
                        this.gdRemarkType.Children.Add(rad);
                    }
                    if (pageCountRemarkType > 1) {
                        imgNext = new Image() { Width = 100 };
                        imgNext.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext.png", UriKind.Relative));
                        imgNext.MouseLeftButtonDown += new MouseButtonEventHandler(ImgNext_MouseDown);
                        imgNext.TouchDown += new EventHandler<TouchEventArgs>(ImgNext_MouseDown);
                        imgNext.MouseUp += new MouseButtonEventHandler(ImgNext_MouseUp);
                        Grid.SetRow(imgNext, 5);
                        this.gdRemarkType.Children.Add(imgNext);
                    }

                    rad = null;
                    radAll = null;
                    imgNext = null;
                }
            }
            catch (Exception ex) {
            }
        }

        private void ImgNext_MouseUp(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            // Restores the normal next-page image after the pressed image set in
            // ImgNext_MouseDown.
            Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);
        }

        private void ImgNext_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }

            Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);

            // Advances the type page and wraps to 0 after the last one; with 3 pages the sequence
            // is 0, 1, 2, 0.
            if (pageRemarkType + 1 < pageCountRemarkType)
                pageRemarkType++;
            else
                pageRemarkType = 0;

            // Rebuilding the column discards this Image and creates a new one for the new page.
            LoadRemarkType(privateRemarkType, pageRemarkType);
        }

        private void RadRemarkType_Checked(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }

            RadioButton rb = sender as RadioButton;

            if (rb != null) {
                // For a touch, the button is checked here. If it was not yet checked, this raises
                // Checked and the handler runs again, repeating the same load.
                rb.IsChecked = true;
                // Tag is "0" for All or the type's remarkid, so this field holds a type id, not a
                // position, and LoadRemark uses it as the filter. A non-numeric Tag would make
                // Convert.ToInt32 throw.
                pageIndexRemarkType = Convert.ToInt32(rb.Tag.ToString());
                // A newly chosen type always starts at remark page 0.
                pageIndexRemark = 0;
                LoadRemark(pageIndexRemarkType, pageIndexRemark);
            }
        }

        /// <summary>
        /// 加载备注
        /// </summary>
        /// <param name="RemarkTypeId">备注类型ID（0为全部）</param>
        /// <param name="index">当前页数</param>
        private void LoadRemark(int RemarkTypeId, int index) {
            try {
                // Type 0 shows every remark; any other value keeps only remarks whose remarkid
                // equals it.
                if (RemarkTypeId == 0) {
                    TypeSelectReark = privateReark;
                }
                else {
                    TypeSelectReark = privateReark.Where(o => o.remarkid == RemarkTypeId).ToList();
                }
                this.gdRemarks.Children.Clear();
                // With an empty filtered list, the grid stays empty and pageCountRemark keeps its
                // previous value.
                if (TypeSelectReark != null && TypeSelectReark.Count > 0) {
                    int count = TypeSelectReark.Count;
                    // Ceiling division by 18: 40 remarks give 2 full pages plus one, so 3 pages.
                    pageCountRemark = (count % 18 == 0) ? count / 18 : (count / 18) + 1;
                    // Walks a 5-row by 4-column grid and puts item i*4+m+index*18 in row i, column
                    // m. For example, page 1, row 0, column 0 shows item 18.
                    for (int i = 0; i < 5; i++) {
                        for (int m = 0; m < 4; m++) {
                            if (i * 4 + m + index * 18 < count) {
                                // Stops row 4 at column 2, so each page holds 4*4+2 = 18 boxes and
                                // columns 2 and 3 of row 4 stay free for the up and next images.
                                if (i == 4 && m == 2) {
                                    break;
                                }

                                Chbox = new CheckBox();
                                Chbox.Content = TypeSelectReark[i * 4 + m + index * 18].dnname;
                                Chbox.Tag = TypeSelectReark[i * 4 + m + index * 18];
                                Chbox.Style = (Style)this.FindResource("cb_styleRemark");
                                Chbox.Checked += new RoutedEventHandler(Chbox_Checked);
                                Chbox.Unchecked += new RoutedEventHandler(Chbox_Unchecked);
                                Chbox.TouchDown += new EventHandler<TouchEventArgs>(Chbox_TouchDown);
                                // Handlers are attached before IsChecked is set, so ticking a box
                                // here runs Chbox_Checked. That leaves privateSelectedRemark
                                // unchanged, because the name is already in it.
                                if (TypeSelectReark[i * 4 + m + index * 18].dnid == 9999) {//等叫处理
                                    if (privateDengJiaoFlag == 1) {
                                        Chbox.IsChecked = true;
                                    }
                                    else {
                                        Chbox.IsChecked = false;
                                    }
                                }
                                if (privateSelectedRemark != "") {
                                    // A box is ticked when its text exactly equals one part: "A；B"
                                    // ticks the boxes named A and B.
                                    string[] splitString = privateSelectedRemark.Split('；');
                                    for (int j = 0; j < splitString.Length; j++) {
                                        if (Chbox.Content.ToString() == splitString[j].ToString()) {
                                            Chbox.IsChecked = true;
                                            break;
                                        }
                                    }
                                }
                                this.gdRemarks.Children.Add(Chbox);
                                Grid.SetColumn(Chbox, m);
                                Grid.SetRow(Chbox, i);
                            }
                        }
                    }
                    // Paging images are added only when there is more than one page, in row 4,
                    // columns 2 and 3.
                    if (pageCountRemark > 1) {
                        Image imgUp = new Image();
                        imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/RemarkUp.png", UriKind.Relative));
                        imgUp.MouseLeftButtonDown += ImgIpTable_MouseDown;
                        imgUp.TouchDown += ImgIpTable_MouseDown;
                        imgUp.Width = 133;
                        imgUp.Height = 50;
                        Grid.SetColumn(imgUp, 2);
                        Grid.SetRow(imgUp, 4);
                        this.gdRemarks.Children.Add(imgUp);

                        Image imgNext = new Image();
                        Uri uriDown = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
                        imgNext.Source = new BitmapImage(uriDown);
                        imgNext.MouseUp += ImgNextTable_MouseUp;
                        imgNext.MouseLeftButtonDown += ImgNextTable_MouseDown;
                        imgNext.TouchDown += ImgNextTable_MouseDown;
                        imgNext.Width = 133;
                        imgNext.Height = 50;
                        Grid.SetColumn(imgNext, 3);
                        Grid.SetRow(imgNext, 4);
                        this.gdRemarks.Children.Add(imgNext);
                    }
                }
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// 备注按钮触摸事件
        /// </summary>
        private void Chbox_TouchDown(object sender, TouchEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            try {
                CheckBox checkbtn = sender as CheckBox;
                if (checkbtn != null) {
                    if (checkbtn.IsChecked.Value) {
                        // Setting IsChecked already raises Unchecked or Checked, and the direct
                        // call runs the same handler again. The second run changes nothing,
                        // because both handlers test for the name before adding or removing it.
                        checkbtn.IsChecked = false;
                        Chbox_Unchecked(checkbtn, e);
                    }
                    else {
                        checkbtn.IsChecked = true;
                        Chbox_Checked(checkbtn, e);
                    }
                }
            }
            catch (Exception ex) {
            }
        }

        private void Chbox_Unchecked(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            CheckBox chk = sender as CheckBox;
            // The dnid 9999 remark only toggles privateDengJiaoFlag and is never added to or
            // removed from privateSelectedRemark.
            if ((chk.Tag as dictionary).dnid == 9999) {//等叫
                privateDengJiaoFlag = 0;
            }
            else {
                string[] parts = privateSelectedRemark.Split('；');
                if (parts.Contains((chk.Tag as dictionary).dnname)) {
                    // Rebuilds the string without every part equal to this name: "A；B；C" minus B
                    // gives "A；C", and removing the only name gives "".
                    privateSelectedRemark = string.Join("；", parts.Where(o => o != (chk.Tag as dictionary).dnname).ToArray());
                }
            }
        }

        private void Chbox_Checked(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            CheckBox chk = sender as CheckBox;
            if ((chk.Tag as dictionary).dnid == 9999) {//等叫
                privateDengJiaoFlag = 1;
            }
            else {
                // The first name is stored without a separator. Later names are appended after '；'
                // only if not already present, so "A" plus B gives "A；B".
                if (privateSelectedRemark == "") {
                    privateSelectedRemark += (chk.Tag as dictionary).dnname;
                }
                else if (!privateSelectedRemark.Split('；').Contains((chk.Tag as dictionary).dnname)) {
                    privateSelectedRemark = privateSelectedRemark + "；" + (chk.Tag as dictionary).dnname;
                }
            }
        }

        private void ImgIpTable_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            try {
                // Steps back one page and wraps from the first page to the last; with 3 pages,
                // page 0 goes to 2.
                pageIndexRemark--;
                if (pageIndexRemark < 0) {
                    pageIndexRemark = pageCountRemark - 1;
                }

                LoadRemark(pageIndexRemarkType, pageIndexRemark);
            }
            catch {
            }
        }

        private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }

            Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);

            try {
                // Advances one page and wraps from the last page to 0; with 3 pages the sequence
                // is 0, 1, 2, 0.
                if (pageIndexRemark + 1 < pageCountRemark) {
                    pageIndexRemark++;
                }
                else {
                    pageIndexRemark = 0;
                }
                LoadRemark(pageIndexRemarkType, pageIndexRemark);
            }
            catch (Exception) {
                throw;
            }
        }

        private void ImgNextTable_MouseUp(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }

            // Restores the normal next image when the press ends.
            Uri uri = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);
        }

        #endregion

        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            try {
                // Resets the lists and the selection string to "", so callers must read
                // privateSelectedRemark before the control unloads; privateDengJiaoFlag keeps its
                // value.
                privateRemarkType = new List<dictionaryTypeClass>();
                privateReark = new List<dictionary>();
                TypeSelectReark = new List<dictionary>();
                rad = null;
                Chbox = null;
                privateSelectedRemark = "";
                this.gdRemarkType.Children.Clear();
                this.gdRemarks.Children.Clear();
            }
            catch (Exception ex) {
            }
        }
    }
}
