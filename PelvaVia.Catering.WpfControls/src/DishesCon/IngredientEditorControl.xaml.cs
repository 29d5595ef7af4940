/*
 * Lets the user pick a dish's toppings with mouse or touch, through a paged column of
 * topping-group buttons and a paged grid of tiles for the chosen group, and keeps the picks in
 * tList. On load it first cuts the passed-in selections down by menucClass.count and then builds
 * the group column. Checking a group button rebuilds the tile grid, which marks tiles already in
 * tList and disables tiles listed with flag -2 in setRequestsClass.toppingselloffsList. Tile
 * clicks and the plus and minus buttons change tList and the tile visuals together, and they keep
 * each group's selectflag and selectcount rules by giving up the earliest pick when a group is
 * full. The handlers share state through the toppinggroups field, controlList and the page
 * counters, and unloading sets the lists to null.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.WpfControls.DishesCon
{
    /// <summary>
    /// IngredientEditorControl.xaml 的交互逻辑
    /// </summary>
    public partial class IngredientEditorControl : UserControl
    {
        /// <summary>
        /// Tiles for the toppings of the group on screen, in the order of the group's toppings
        /// list. Every LoadIngredient call rebuilds it, and the click handlers search it by tpid to
        /// update another tile's counter or border. Placeholder tiles are never added, so every Tag
        /// in this list is a Toppings.
        /// </summary>
        private List<IngredientListControl> controlList = new List<IngredientListControl>();
        /// <summary>
        /// 备注类型
        /// </summary>
        private List<Toppinggroups> tgroupsList = new List<Toppinggroups>();
        /// <summary>
        /// 备注
        /// </summary>
        public List<Toppings> tList = new List<Toppings>();
   
        /// <summary>
        /// 初始化备注类型页码
        /// </summary>
        private int pageType = 0;
        /// <summary>
        /// 初始化备注类型备注页码
        /// </summary>
        private int pageIndexType = 0;
        /// <summary>
        /// 备注类型总页数
        /// </summary>
        private int pageCountType = 0;
        /// <summary>
        /// 初始化备注页码
        /// </summary>
        private int pageIndex = 0;
        /// <summary>
        /// 备注总页数
        /// </summary>
        private int pageCountIngredient = 0;
        /// <summary>
        /// Temporary reference used while LoadIngredientType builds the group buttons. It is set to
        /// null once they are placed, and after that the buttons are reached only through
        /// gdIngredientType and event senders.
        /// </summary>
        private RadioButton rad;
        /// <summary>
        /// Temporary reference reused for each tile and placeholder that LoadIngredient creates.
        /// The lasting references to real tiles are kept in controlList.
        /// </summary>
        IngredientListControl ingredientListControl;

        /// <summary>
        /// Supplies count, the divisor the Loaded handler uses to scale tList, and toppingsList,
        /// which must be empty for default toppings to be preselected. Only the three-argument
        /// constructor sets it.
        /// </summary>
        private MenuClass menucClass;
        /// <summary>
        /// Group whose tiles are on screen. RadIngredientType_Checked sets it, and the paging and
        /// click handlers read its groupid, selectflag and selectcount. The empty instance it
        /// starts with is replaced as soon as the first group button is checked.
        /// </summary>
        Toppinggroups toppinggroups = new Toppinggroups();
        /// <summary>
        /// Only loads the XAML, so groups, selections and menucClass keep their defaults. The
        /// Loaded handler indexes tgroupsList[0], so a working picker needs the three-argument
        /// constructor.
        /// </summary>
        public IngredientEditorControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores references to the caller's lists, not copies, so until the Loaded handler
        /// replaces tList the caller and this control share one selection list. tgroupsList needs
        /// at least one group for loading to succeed.
        /// </summary>
        public IngredientEditorControl(List<Toppinggroups> toppinggroupsList, List<Toppings> toppingsList,MenuClass menuclass)
        {
            InitializeComponent();
            this.menucClass= menuclass;
            tgroupsList = toppinggroupsList;
            tList = toppingsList;
        }

        /// <summary>
        /// 页面加入完毕事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_loaded(object sender, RoutedEventArgs e)
        {
            // Scales the incoming selections by menucClass.count: each distinct tpid keeps its
            // number of occurrences divided by count. An empty tList skips this step and keeps the
            // same list object.
            if (tList.Count>0)
            {
                // Holds the tpid handled last. Because it starts at 0, an entry whose tpid is 0
                // fails the first test and is not carried over.
                int tpid = 0;
                List<Toppings> perDishToppings = new List<Toppings>();
                foreach (var ToppingsTmp in tList)
                {
                    // Each tpid is handled once, the first time it appears in tList.
                    if (ToppingsTmp.tpid!=tpid && !perDishToppings.Any(t => t.tpid == ToppingsTmp.tpid))
                    {
                        // Integer division drops the remainder. With count 2, a tpid seen 5 times
                        // keeps 2 copies and a tpid seen once keeps none. A count of 0 throws
                        // DivideByZeroException, and nothing here catches it.
                        int i = tList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count / Convert.ToInt32(menucClass.count);
                        for (int j = 0; j < i; j++)
                        {
                            // Adds the first entry found for this tpid i times, so later entries
                            // with the same tpid are not kept as separate objects.
                            perDishToppings.Add(ToppingsTmp);
                        }
                        tpid = ToppingsTmp.tpid;
                    }
                }
                // Clear empties the list object the caller passed in. The field then points to the
                // new list, so from here on the caller's list and tList are different objects.
                tList.Clear();
                tList=perDishToppings;
            }
            // LoadIngredientType checks the first group button. That button's Checked handler sets
            // toppinggroups and builds the tile grid from this group's selections, and it appends
            // default toppings to tList when the group has none.
            LoadIngredientType(tgroupsList, 0);
            // Builds the same group's grid a second time, now with the whole tList as the choice
            // list. After the nested call has added any defaults, this pass shows them as chosen
            // with their counts. An empty tgroupsList throws here because index 0 does not exist.
            LoadIngredient(tgroupsList[0], tList);
        }
        /// <summary>
        /// 加载备注类型
        /// </summary>
        /// <param name="toppinggroupsList">备注类型数据</param>
        ///  <param name="page_Index">页码</param>
        private void LoadIngredientType(List<Toppinggroups> toppinggroupsList,int page_Index)
        {
            try
            {
               
                if (toppinggroupsList != null)
                {
                    int groupCount = toppinggroupsList.Count;//备注类型总数量
                    // Six buttons fit on a page: 13 groups give 13 / 6 + 1 = 3 pages, and 12
                    // groups give exactly 2.
                    pageCountType = groupCount % 6 == 0 ? groupCount / 6 : groupCount / 6 + 1;//备注类型总页数
                    // Rebuilding from scratch also throws away the previous page's buttons and the
                    // next image that was just pressed.
                    gdIngredientType.Children.Clear();
                    // Rows 0 to 5 hold this page's buttons. On page 2 of 13 groups, i = 0 shows
                    // group 12, and i = 1 reaches the bound and stops.
                    for (int i = 0; i < 6; i++)
                    {
                        if ((i + page_Index * 6) >= groupCount)
                        {
                            break;
                        }
                        rad = new RadioButton();
                        rad.Content = toppinggroupsList[i + page_Index * 6].remarktypename;
                        // The Tag holds the Toppinggroups object itself, which
                        // RadIngredientType_Checked reads back to switch groups.
                        rad.Tag = toppinggroupsList[(i + page_Index * 6)];
                        // The rad_RemarkType style must be found from this control. Otherwise
                        // FindResource throws, and the empty catch below swallows the error and
                        // leaves the column partly built.
                        rad.Style = (System.Windows.Style)this.FindResource("rad_RemarkType");
                        rad.Checked += new RoutedEventHandler(RadIngredientType_Checked);
                        // Touch goes to the same handler as Checked. A touched button may not be
                        // checked yet, so the handler sets IsChecked itself.
                        rad.TouchDown += RadIngredientType_Checked;
                        rad.Margin = new Thickness(0, 0, 5, 0);
                        Grid.SetRow(rad, i);
                        gdIngredientType.Children.Add(rad);
                    }
                    // The next image appears only when there is more than one page. It sits in row
                    // 6 under the six button rows, and pressing it on the last page wraps back to
                    // page 0.
                    if (pageCountType > 1)
                    {
                        Image imgNext = new Image { Width = 100 };
                        imgNext.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext.png", UriKind.Relative));
                        imgNext.MouseLeftButtonDown += new MouseButtonEventHandler(ImgNext_MouseDown);
                        imgNext.TouchDown += ImgNext_MouseDown;
                        imgNext.MouseUp += new MouseButtonEventHandler(ImgNext_MouseUp);
                        imgNext.Margin = new Thickness(0, 0, 5, 0);
                        Grid.SetRow(imgNext, 6);
                        gdIngredientType.Children.Add(imgNext);  
                    }
                    rad = null;
                    //触发选中事件
                    var firstGroupButton = gdIngredientType.Children[0] as RadioButton;
                    if (firstGroupButton != null)
                    {
                        firstGroupButton.IsChecked = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 备注类型被选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadIngredientType_Checked(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled keeps the same mouse or touch input from reaching
            // handlers on the enclosing elements. Every handler below starts the same way.
            if (e!=null)
            {
                e.Handled = true;
            }
            var myradio = sender as RadioButton;
            if (myradio!=null)
            {
                // On the touch path the button may still be unchecked. Setting IsChecked then
                // raises Checked, so this handler runs once nested and builds the grid before this
                // outer call builds it again.
                myradio.IsChecked = true;
                string strChoice = "";
                string strSingle = "";
                pageIndexType = (myradio.Tag as Toppinggroups).groupid;
                // A newly chosen group always starts on its first tile page.
                pageIndex = 0;
                toppinggroups = myradio.Tag as Toppinggroups;
                // selectflag chooses the header wording. 0 shows the mandatory label with a
                // message formatted from selectcount, 1 shows the mandatory and single-choice
                // labels, and 2 shows the optional label with no second part. Any other value
                // leaves both parts empty. Each resource key must exist, because calling ToString
                // on a null lookup result throws.
                if (toppinggroups.selectflag == 0)
                {
                    strChoice = System.Windows.Application.Current.TryFindResource("str_Mandatory").ToString();
                    strSingle = string.Format(System.Windows.Application.Current.TryFindResource("str_IngredientMsgChoice").ToString(), toppinggroups.selectcount);
                }
                if (toppinggroups.selectflag == 1)
                {
                    strChoice = System.Windows.Application.Current.TryFindResource("str_Mandatory").ToString();
                    strSingle = System.Windows.Application.Current.TryFindResource("str_Singleelection").ToString();
                }
                if (toppinggroups.selectflag == 2)
                {
                    strChoice = System.Windows.Application.Current.TryFindResource("str_Nonessentialelection").ToString();
                    strSingle = "";
                }

                // The message is filled with the group name, the choice label and the count or
                // single-choice text, in that order.
                this.txtmsg.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_IngredientMsg").ToString(), toppinggroups.remarktypename, strChoice, strSingle);

                // A selection belongs to this group when its remarkid equals the group's groupid.
                // ToList builds a separate list, so pruning it in LoadIngredient does not by
                // itself change tList.
                List<Toppings> choiceList = tList.Where(t => t.remarkid == toppinggroups.groupid).ToList();//已选择的备注
                LoadIngredient(toppinggroups, choiceList);
            }
        }

        /// <summary>
        /// 备注类型下一页鼠标弹起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgNext_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // Restores the normal picture after a mouse press. Touch has no matching release
            // handler, but the press handler rebuilds the column with a fresh image anyway.
            Uri img = new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(img);
        }

        /// <summary>
        /// 备注类型下一页鼠标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgNext_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // The pressed picture lasts only a moment, because LoadIngredientType below clears the
            // column and creates a new next image.
            Uri img2 = new Uri("/PelvaVia.Catering.Images;component/RemarkTypeNext-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(img2);
            // Cycles through the group pages: with 3 pages, pageType goes 0, 1, 2 and then back to
            // 0.
            if (pageType + 1 < pageCountType)
            {
                pageType++;
            }
            else
            {
                pageType = 0;
            }
            LoadIngredientType(tgroupsList, pageType);
        }

        /// <summary>
        /// 加载备注
        /// </summary>
        /// <param name="toppinggroups">备注数据</param>
        /// <param name="choiceList">已选中的备注</param>
        private void LoadIngredient(Toppinggroups toppinggroups, List<Toppings> choiceList)
        {
            try
            {
                // The grid and controlList are rebuilt from scratch on every call, including
                // paging. Tile state that is not recorded in choiceList or tList is lost each
                // time.
                gdIngredient.Children.Clear();
                controlList.Clear();
                List<Toppings> toppingsList = toppinggroups.toppings;
                if (toppingsList != null)
                {
                    for (int i = 0; i < toppingsList.Count; i++)
                    {
                        // Each tile's border and its minus and plus buttons carry the Toppings in
                        // their Tag, so the handlers know which topping was pressed. The minus and
                        // plus buttons are found through the counter panel's name scope.
                        ingredientListControl = new IngredientListControl(toppingsList[i]);
                        ingredientListControl.Tag = toppingsList[i];
                        Border bd = ingredientListControl.FindName("bdIngredient") as Border;
                        bd.MouseLeftButtonDown += new MouseButtonEventHandler(bdIngredient_MouseLeftButtonDown);
                        bd.TouchDown += bdIngredient_MouseLeftButtonDown;
                        bd.Tag = toppingsList[i];
                        StackPanel sp = ingredientListControl.FindName("SPcount") as StackPanel;
                        TextBlock txtJian = sp.FindName("txtbJian") as TextBlock;
                        if (txtJian != null)
                        {
                            txtJian.Tag = toppingsList[i];
                            txtJian.MouseLeftButtonDown += new MouseButtonEventHandler(jian_MouseLeftButtonDown);
                            txtJian.TouchDown += jian_MouseLeftButtonDown;
                        }
                        TextBlock txtJa = sp.FindName("txtbJia") as TextBlock;
                        if (txtJa != null)
                        {
                            txtJa.Tag = toppingsList[i];
                            txtJa.MouseLeftButtonDown += new MouseButtonEventHandler(jia_MouseLeftButtonDown);
                            txtJa.TouchDown += jia_MouseLeftButtonDown;
                        }
                        // An empty choice list means nothing is recorded for the current check, so
                        // default toppings are applied instead of existing picks.
                        if (choiceList.Count == 0)
                        {
                            // Defaults apply only while menucClass.toppingsList is empty. Each
                            // default is appended to tList, and that is what makes the next
                            // build's choice list non-empty.
                            if (toppingsList[i].toppingflag == 1&&this.menucClass.toppingsList.Count==0)//toppingflag 1 默认选中
                            {
                                if (toppinggroups.selectflag == 0 || (toppinggroups.selectflag == 2 && toppinggroups.selectcount != 1))//selectflag 0 必须选择  1 单选  2 非必选
                                {
                                    sp.Visibility = System.Windows.Visibility.Visible;
                                    bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                    // Counts this group's toppings that share the tile's tpid,
                                    // usually 1. If that already equals selectcount, for example
                                    // in a mandatory group limited to 1, the plus button is
                                    // grayed.
                                    if (toppingsList.Where(t => t.tpid == toppingsList[i].tpid).ToList().Count == toppinggroups.selectcount)
                                    {
                                        txtJa.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                    }
                                }
                                this.tList.Add(toppingsList[i]);
                            }
                            else
                            {
                                // Tiles that are not defaults get the unselected border and a
                                // hidden counter.
                                bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                sp.Visibility = System.Windows.Visibility.Hidden;
                            }
                        }
                        else
                        {
                            // Marks the tile once for each choice entry with the same tpid. The
                            // counter shows how many entries share that tpid, so with tpid 7
                            // listed twice and selectcount 2 it reads 2 and the plus is grayed.
                            // Single-choice groups, and optional groups limited to one, get only
                            // the highlighted border.
                            for (int j = 0; j < choiceList.Count; j++)
                            {
                                if (toppingsList[i].tpid == choiceList[j].tpid)
                                {
                                    bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                    if (toppinggroups.selectflag == 0||(toppinggroups.selectflag==2&&toppinggroups.selectcount!=1))
                                    {
                                        sp.Visibility = System.Windows.Visibility.Visible;
                                        TextBlock txtbEcou = sp.FindName("txtbEcou") as TextBlock;
                                        int choiceCount = choiceList.Where(t => t.tpid == choiceList[j].tpid).ToList().Count;
                                        txtbEcou.Text = choiceCount.ToString();
                                        if (choiceCount == toppinggroups.selectcount)
                                        {
                                            txtJa.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                        }
                                    }
                                }
                            }
                        }
                        this.controlList.Add(ingredientListControl);
                    }
                }
                //判断是否是估清备注
                bool gq = false;
                // Sell-off entries shared through setRequestsClass. When the list is empty the
                // pass below is skipped, and the tiles keep the look set in the first loop.
                List<Toppingselloffs> data = setRequestsClass.toppingselloffsList;

                if (data.Count > 0)
                {
                    // For each tile, the inner loop leaves gq true only when it finds an entry
                    // with this tpid and guqingflag -2. Every entry that does not match resets gq
                    // to false, and a match breaks out of the loop.
                    for (int j = 0; j < controlList.Count; j++)
                    {
                        Toppings temp = (Toppings)controlList[j].Tag;
                        Border bd = controlList[j].FindName("bdIngredient") as Border;//整个备注边框
                        Grid grd = controlList[j].FindName("spIngredient") as Grid;//备注文本边框
                        TextBlock txt = controlList[j].FindName("dishesGuqing") as TextBlock;
                        StackPanel SPcount = controlList[j].FindName("SPcount") as StackPanel;//备注右下角添加数量框
                        for (int k = 0; k < data.Count; k++)
                        {
                            if (data[k].tpid == temp.tpid && data[k].guqingflag == -2)//如果备注ID相同且开关是-2的话
                            {
                                // The disabled tile gets a dark background, and its border
                                // handlers are removed so click and touch no longer select it. Its
                                // counter is hidden, which also takes the plus and minus buttons
                                // out of reach, and its dishesGuqing text is shown.
                                bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
                                bd.MouseLeftButtonDown -= bdIngredient_MouseLeftButtonDown;
                                bd.TouchDown -= bdIngredient_MouseLeftButtonDown;//鼠标点击事件

                                grd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                                grd.Background.Opacity = 0.5;
                                txt.Visibility = Visibility.Visible;
                                SPcount.Visibility = Visibility.Hidden;
                                gq = true;

                                //访问已选择的备注 如果已选择的是估清备注那么移除
                                if (choiceList.Count > 0)
                                {
                                    for (int m = 0; m < choiceList.Count; m++)
                                    {
                                        if (temp.tpid == choiceList[m].tpid)
                                        {
                                            choiceList.RemoveAll(t => t.tpid == temp.tpid);
                                            tList.RemoveAll(t => t.tpid == temp.tpid);
                                            break;
                                        }
                                    }
                                }
                                break;
                            }
                            else
                            {
                                gq = false;
                            }
                         }
                        if (!gq)
                        {
                            // The text area turns white only for tiles whose topping belongs to
                            // the current group. The dishesGuqing text is hidden on every tile
                            // that stays available.
                            if (temp.remarkid == toppinggroups.groupid)
                            {
                                grd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                            }
                            txt.Visibility = Visibility.Hidden;
                        }
                    }
                } 

                int toppingCount = toppingsList.Count;//备注总数量
                // Eight tiles fit on a page: 17 toppings give 17 / 8 + 1 = 3 pages.
                pageCountIngredient = toppingCount % 8 == 0 ? toppingCount / 8 : toppingCount / 8 + 1;//备注总页数
                //每页加载8个备注内容
                if (toppingCount > 0)
                {
                    int jj;
                    // Fills a 3 by 3 block using index jj = i * 3 + j + pageIndex * 8. On page 1,
                    // cell (0,0) shows topping 8 and cell (2,1) shows topping 15. Cell (2,2) would
                    // hold the next page's first topping, so when that topping exists the loop
                    // breaks instead of placing it. Otherwise the cell gets a placeholder like
                    // every other empty cell.
                    for (int i = 0; i < 3; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            jj = i * 3 + j + pageIndex*8;
                            if (jj < toppingCount)
                            {
                                if (i == 2 && j == 2)
                                {
                                    break;
                                }
                                Grid.SetRow(controlList[jj],i);
                                Grid.SetColumn(controlList[jj],j);
                                gdIngredient.Children.Add(controlList[jj]);
                            }
                            else
                            {
                                // Empty cells get a blank tile whose Tag and border Tag are the
                                // empty string, which the selection handler's check rejects. No
                                // handlers are attached, and the blank tile is not added to
                                // controlList.
                                ingredientListControl = new IngredientListControl(null);//备注控件正常引导
                                ingredientListControl.Tag ="";
                                Border bd = ingredientListControl.FindName("bdIngredient") as Border;
                                bd.Tag = "";
                                Grid.SetRow(ingredientListControl, i);
                                Grid.SetColumn(ingredientListControl, j);
                                gdIngredient.Children.Add(ingredientListControl);
                            }
                        }
                    }
                    // With more than one page, the ∨ label in cell (3,3) moves to the next tile
                    // page. Otherwise a blank tile fills that cell.
                    if (pageCountIngredient > 1)
                    {
                        Label img = new Label();
                        img.Content = "∨";
                        img.FontSize = 26;
                        img.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        img.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                        img.VerticalAlignment = VerticalAlignment.Top;
                        img.HorizontalContentAlignment = HorizontalAlignment.Center;
                        img.VerticalContentAlignment =VerticalAlignment.Center;
                        img.Height = 50;
                        img.Margin = new Thickness(5, 5, 5, 5);
                        img.BorderThickness = new Thickness(1, 1, 1, 1);
                        img.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                        img.MouseLeftButtonDown += new MouseButtonEventHandler(imIngredient_MouseLeftButtonDown);
                        img.TouchDown += imIngredient_MouseLeftButtonDown;
                        Grid.SetColumn(img, 3);
                        Grid.SetRow(img, 3);
                        gdIngredient.Children.Add(img);
                    }
                    else
                    {
                        ingredientListControl = new IngredientListControl(null);//备注控件正常引导
                        ingredientListControl.Tag = "";
                        Border bd = ingredientListControl.FindName("bdIngredient") as Border;
                        bd.Tag = "";
                        
                        Grid.SetRow(ingredientListControl, 3);
                        Grid.SetColumn(ingredientListControl, 3);
                        gdIngredient.Children.Add(ingredientListControl);
                    }
                }
            }
            catch (Exception)
            {
                // Unlike the other methods here, this one rethrows. A null toppings list, which
                // fails at toppingsList.Count, or a missing named element reaches the caller, and
                // only some callers catch it.
                throw;
            }
        }

        /// <summary>
        /// 备注下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imIngredient_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            try
            {
                // Wraps to the first page after the last one: with 3 pages, pageIndex runs 0, 1, 2
                // and then 0.
                if (pageIndex + 1 < pageCountIngredient)
                {
                    pageIndex++;
                }
                else
                {
                    pageIndex = 0;
                }
                // Passes the whole tList, not just this group's picks. Tiles match choices by
                // tpid, so entries from other groups do not mark tiles here, but a non-empty tList
                // skips the default-topping step.
                LoadIngredient(toppinggroups, tList);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 备注选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bdIngredient_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled=true;
            }
            try
            {
                Border bd = sender as Border;
                // Placeholder borders carry an empty-string Tag and are ignored. A null Tag would
                // throw on ToString, and the catch would swallow it.
                if (bd != null && bd.Tag.ToString() != "")
                {
                    Toppings model = (Toppings)bd.Tag;
                    // For groups that are not single choice, a click on a tile whose counter is
                    // hidden adds one pick. A click while the counter is visible does nothing; the
                    // plus and minus buttons change the count instead.
                    if (toppinggroups.selectflag != 1)
                    {
                        // The counter panel is found through the name scope of the border's parent
                        // StackPanel. If the border's parent is not a StackPanel, the lookup
                        // throws and the click is ignored.
                        StackPanel sp = ((bd.Parent) as StackPanel).FindName("SPcount") as StackPanel;
                        if ((sp.Visibility) != System.Windows.Visibility.Visible)
                        {
                            //选择的状态
                            if (toppinggroups.selectflag == 0 || (toppinggroups.selectflag == 2 && toppinggroups.selectcount!=1))
                            {
                                sp.Visibility = System.Windows.Visibility.Visible;
                            }
                            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                            if (tList.Count > 0)
                            {
                                // Collects this group's current picks, matched on remarkid, in
                                // tList order, so lTopping[0] is the earliest pick.
                                List<Toppings> lTopping = new List<Toppings>();
                                for (int j = 0; j < tList.Count; j++)
                                {
                                    if (model.remarkid == tList[j].remarkid)
                                    {
                                        lTopping.Add(tList[j]);
                                    }
                                }
                                if (lTopping.Count > 0)
                                {
                                    // This branch covers selectflag 0 and any value other than 1
                                    // and 2. Optional groups go to the else branch, which gives up
                                    // a pick only when selectcount is positive, so a selectcount
                                    // of 0 there means no limit.
                                    if (toppinggroups.selectflag != 2)
                                    {
                                        // If one more pick would exceed selectcount, the earliest
                                        // pick gives up one unit. For example, with selectcount 2
                                        // and tList holding A then B, clicking C lowers A's
                                        // counter or clears A's tile, removes one A entry, and
                                        // then C is added.
                                        if (lTopping.Count + 1 > toppinggroups.selectcount)
                                        {
                                            for (int i = 0; i < controlList.Count; i++)
                                            {
                                                Toppings temp = (Toppings)controlList[i].Tag;
                                                if (lTopping[0].tpid == temp.tpid)
                                                {
                                                    TextBlock txtJian = controlList[i].FindName("txtbEcou") as TextBlock;
                                                    int count = Convert.ToInt32(txtJian.Text);
                                                    // At a count of 1 the earlier tile is fully
                                                    // deselected, and its border is reached through the
                                                    // counter panel's name scope. Otherwise its counter
                                                    // drops by one and its plus button returns to the
                                                    // colour used for selected borders, since that tile
                                                    // is below the limit again.
                                                    if (count - 1 == 0)
                                                    {
                                                        StackPanel sp2 = controlList[i].FindName("SPcount") as StackPanel;
                                                        sp2.Visibility = System.Windows.Visibility.Hidden;
                                                        Border uc2_bd = sp2.FindName("bdIngredient") as Border;
                                                        uc2_bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                                        
                                                    }
                                                    else
                                                    {
                                                        TextBlock txtbjia = controlList[i].FindName("txtbJia") as TextBlock;
                                                        txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                        txtJian.Text = (count - 1).ToString();
                                                    }
                                                    break;
                                                }
                                            }
                                            tList.Remove(lTopping[0]);//删除已选择的备注
                                        }
                                    }
                                    else
                                    {
                                        if (toppinggroups.selectcount > 0)
                                        {
                                            if (lTopping.Count + 1 > toppinggroups.selectcount)
                                            {
                                                for (int i = 0; i < controlList.Count; i++)
                                                {
                                                    Toppings temp = (Toppings)controlList[i].Tag;
                                                    if (lTopping[0].tpid == temp.tpid)
                                                    {
                                                        TextBlock txtJian = controlList[i].FindName("txtbEcou") as TextBlock;
                                                        int count = Convert.ToInt32(txtJian.Text);
                                                        if (count - 1 == 0)
                                                        {
                                                            StackPanel sp2 = controlList[i].FindName("SPcount") as StackPanel;
                                                            sp2.Visibility = System.Windows.Visibility.Hidden;
                                                            Border uc2_bd = sp2.FindName("bdIngredient") as Border;
                                                            uc2_bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                                            
                                                        }
                                                        else
                                                        {
                                                            TextBlock txtbjia = controlList[i].FindName("txtbJia") as TextBlock;
                                                            txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                            txtJian.Text = (count - 1).ToString();
                                                        }
                                                        break;
                                                    }
                                                }
                                                tList.Remove(lTopping[0]);//删除已选择的备注
                                            }
                                        }
                                    }
                                }
                            }
                            tList.Add(model);//增加备注
                        }
                    }
                    else
                    {
                        // Single-choice path. Finds this group's current pick, or keeps a blank
                        // Toppings if there is none. If the current pick is a different topping,
                        // its tile loses the highlight and the clicked topping replaces it in
                        // tList. Clicking the tile that is already chosen only highlights it
                        // again.
                        Toppings topp = new Toppings();
                        for (int j = 0; j < tList.Count; j++)
                        {
                            if (model.remarkid == tList[j].remarkid)
                            {
                                topp =tList[j];
                                break;
                            }
                        }
                        if (model.tpid != topp.tpid)
                        {
                            for (int i = 0; i < controlList.Count; i++)
                            {
                                Toppings temp = (Toppings)controlList[i].Tag;
                                if (topp.tpid == temp.tpid)
                                {
                                    Border uc2_bd = controlList[i].FindName("bdIngredient") as Border;
                                    uc2_bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                    break;
                                }
                            }
                            tList.Remove(topp);
                            tList.Add(model);
                        }
                        bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 备注数量减去点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jian_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            try
            {
                // Walks up from the minus button. spt is the panel that holds it and is hidden
                // when the count reaches zero, and sp is that panel's parent, whose name scope
                // holds the tile border.
                TextBlock txtJian = sender as TextBlock;
                StackPanel spt = (txtJian.Parent) as StackPanel;
                StackPanel sp = (spt.Parent) as StackPanel;
                TextBlock txtJia = spt.FindName("txtbJia") as TextBlock;
                TextBlock txtJ = spt.FindName("txtbEcou") as TextBlock;
                if (txtJ != null)
                {
                    int count = Convert.ToInt32(txtJ.Text);
                    // Going from 1 to 0 deselects the tile by resetting its border and hiding the
                    // counter. Any higher count drops by one and gives the plus button back its
                    // active colour, because the group is below its limit again.
                    if (count - 1 == 0)
                    {
                        Border ucGrid = sp.FindName("bdIngredient") as Border;
                        ucGrid.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                        spt.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                        txtJ.Text = (count - 1).ToString();
                    }
                    // Removes only the first entry in tList with this tpid, one entry for each
                    // press.
                    if (tList.Count > 0)
                    {
                        Toppings model = (Toppings)txtJian.Tag;
                        for (int i = 0; i < tList.Count; i++)
                        {
                            if (model.tpid == tList[i].tpid)
                            {
                                tList.Remove(tList[i]);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 备注右下角点击加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jia_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            try
            {
                // isSelect stays true only while every pick in the current group has the pressed
                // tile's tpid, and lTopping collects those picks in tList order. Plus does nothing
                // when the group has no picks, and single-choice groups (selectflag 1) have no
                // branch here.
                bool isSelect = true;
                IngredientListControl ilControl = new IngredientListControl();
                List<Toppings> lTopping = new List<Toppings>();
                TextBlock txtJia = sender as TextBlock;
                StackPanel sss = txtJia.Parent as StackPanel;
                TextBlock txtJ = sss.FindName("txtbEcou") as TextBlock;
                if (txtJ != null)
                {
                    int count = Convert.ToInt32(txtJ.Text);
                    Toppings model = (Toppings)txtJia.Tag;
                    if (tList.Count > 0)
                    {
                        for (int j = 0; j < tList.Count; j++)
                        {
                            if (toppinggroups.groupid == tList[j].remarkid)
                            {
                                lTopping.Add(tList[j]);
                                if (model.tpid != tList[j].tpid)
                                {
                                    isSelect = false;
                                }
                            }
                        }
                        if (lTopping.Count > 0)
                        {
                            if (toppinggroups.selectflag == 0)//选择的状态
                            {
                                if (isSelect)
                                {
                                    // Only this topping is chosen in the group, so its count
                                    // simply rises up to selectcount. At the limit the plus button
                                    // turns gray and further presses are ignored.
                                    if (count + 1 <= toppinggroups.selectcount)
                                    {
                                        if (count + 1 == toppinggroups.selectcount)
                                        {
                                            txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                        }
                                        txtJ.Text = (count + 1).ToString();
                                        tList.Add(model);
                                    }
                                }
                                else
                                {
                                    // Other toppings share the group and the group is full, so one
                                    // unit of another topping is given up first. If the earliest
                                    // pick is another topping, it loses one; if the earliest pick
                                    // is this topping, the first other topping in lTopping loses
                                    // one. Example: with selectcount 3 and group entries A, B, B,
                                    // pressing plus on B removes A, and B's counter becomes 3 and
                                    // turns gray.
                                    if (lTopping.Count + 1 > toppinggroups.selectcount)
                                    {
                                        for (int j = 0; j < controlList.Count; j++)
                                        {
                                            Toppings temp = (Toppings)controlList[j].Tag;
                                            if (lTopping[0].tpid == temp.tpid)
                                            {
                                                if (lTopping[0].tpid != model.tpid)
                                                {
                                                    if (Convert.ToInt32(txtJ.Text) + 1 == toppinggroups.selectcount)
                                                    {
                                                        txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                                    }
                                                    tList.Remove(lTopping[0]);
                                                    TextBlock txtJian = controlList[j].FindName("txtbEcou") as TextBlock;
                                                    TextBlock txtbjia = controlList[j].FindName("txtbJia") as TextBlock;
                                                    int otherCount = Convert.ToInt32(txtJian.Text);
                                                    if (otherCount - 1 == 0)
                                                    {
                                                        StackPanel sp2 = controlList[j].FindName("SPcount") as StackPanel;
                                                        sp2.Visibility = System.Windows.Visibility.Hidden;
                                                        Border uc2_bd = sp2.FindName("bdIngredient") as Border;
                                                        uc2_bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                                        
                                                    }
                                                    else
                                                    {
                                                        txtJian.Text = (otherCount - 1).ToString();
                                                        txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                    }
                                                    break;
                                                }
                                                else
                                                {
                                                    Toppings topp = lTopping.Where(t => t.tpid != model.tpid).First();
                                                    tList.Remove(topp);
                                                    for (int i = 0; i < controlList.Count; i++)
                                                    {
                                                        Toppings temp2 = (Toppings)controlList[i].Tag;
                                                        if (topp.tpid == temp2.tpid)
                                                        {
                                                            TextBlock txtJian2 = controlList[i].FindName("txtbEcou") as TextBlock;
                                                            int otherCount = Convert.ToInt32(txtJian2.Text);
                                                            if (otherCount - 1 == 0)
                                                            {
                                                                StackPanel sp3 = controlList[i].FindName("SPcount") as StackPanel;
                                                                sp3.Visibility = System.Windows.Visibility.Hidden;
                                                                Border uc2_bd = sp3.FindName("bdIngredient") as Border;
                                                                uc2_bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                                                
                                                            }
                                                            else
                                                            {
                                                                txtJian2.Text = (otherCount - 1).ToString();
                                                            }
                                                            break;
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        txtJ.Text = (count + 1).ToString();
                                        if (Convert.ToInt32(txtJ.Text) == toppinggroups.selectcount)
                                        {
                                            txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                        }
                                    }
                                    else
                                    {
                                        txtJ.Text = (count + 1).ToString();
                                        if (Convert.ToInt32(txtJ.Text) == toppinggroups.selectcount)
                                        {
                                            txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                        }
                                    }
                                    // The pressed topping is appended whether or not another pick
                                    // was given up.
                                    tList.Add(model);
                                }
                            }
                            else if (toppinggroups.selectflag == 2)//选择的状态
                            {
                                // Optional groups follow the same rules when selectcount is above
                                // 1. With a selectcount of 1 or less, the count rises and an entry
                                // is added with no limit check.
                                if (toppinggroups.selectcount > 1)
                                {
                                    if (isSelect)
                                    {
                                        if (count + 1 <= toppinggroups.selectcount)
                                        {
                                            if (count + 1 == toppinggroups.selectcount)
                                            {
                                                txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                            }
                                            txtJ.Text = (count + 1).ToString();
                                            tList.Add(model);
                                        }
                                    }
                                    else
                                    {
                                        if (lTopping.Count + 1 > toppinggroups.selectcount)
                                        {
                                            for (int j = 0; j < controlList.Count; j++)
                                            {
                                                Toppings temp = (Toppings)controlList[j].Tag;
                                                if (lTopping[0].tpid == temp.tpid)
                                                {
                                                    if (lTopping[0].tpid != model.tpid)
                                                    {
                                                        if (Convert.ToInt32(txtJ.Text) + 1 == toppinggroups.selectcount)
                                                        {
                                                            txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                                        }
                                                        tList.Remove(lTopping[0]);
                                                        TextBlock txtJian = controlList[j].FindName("txtbEcou") as TextBlock;
                                                        TextBlock txtbjia = controlList[j].FindName("txtbJia") as TextBlock;
                                                        int otherCount = Convert.ToInt32(txtJian.Text);
                                                        if (otherCount - 1 == 0)
                                                        {
                                                            StackPanel sp2 = controlList[j].FindName("SPcount") as StackPanel;
                                                            sp2.Visibility = System.Windows.Visibility.Hidden;
                                                            Border uc2_bd = sp2.FindName("bdIngredient") as Border;
                                                            uc2_bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                                            
                                                        }
                                                        else
                                                        {
                                                            txtJian.Text = (otherCount - 1).ToString();
                                                            txtbjia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                                        }
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        Toppings topp = lTopping.Where(t => t.tpid != model.tpid).First();
                                                        tList.Remove(topp);
                                                        for (int i = 0; i < controlList.Count; i++)
                                                        {
                                                            Toppings temp2 = (Toppings)controlList[i].Tag;
                                                            if (topp.tpid == temp2.tpid)
                                                            {
                                                                TextBlock txtJian2 = controlList[i].FindName("txtbEcou") as TextBlock;
                                                                int otherCount = Convert.ToInt32(txtJian2.Text);
                                                                if (otherCount - 1 == 0)
                                                                {
                                                                    StackPanel sp3 = controlList[i].FindName("SPcount") as StackPanel;
                                                                    sp3.Visibility = System.Windows.Visibility.Hidden;
                                                                    Border uc2_bd = sp3.FindName("bdIngredient") as Border;
                                                                    uc2_bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dcdcdc"));
                                                                   
                                                                }
                                                                else
                                                                {
                                                                    txtJian2.Text = (otherCount - 1).ToString();
                                                                }
                                                                break;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                            txtJ.Text = (count + 1).ToString();
                                            if (Convert.ToInt32(txtJ.Text) == toppinggroups.selectcount)
                                            {
                                                txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                            }
                                        }
                                        else
                                        {
                                            txtJ.Text = (count + 1).ToString();
                                            if (Convert.ToInt32(txtJ.Text) == toppinggroups.selectcount)
                                            {
                                                txtJia.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                                            }
                                        }
                                        tList.Add(model);
                                    }
                                }
                                else
                                {
                                    txtJ.Text = (count + 1).ToString();
                                    tList.Add(model);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

       
        /// <summary>
        /// Sets the lists to null and clears both grids when the control leaves the visual tree.
        /// After this tList is null, so the chosen toppings must be read from it before unloading,
        /// and a second Loaded on the same instance fails at tList.Count.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            controlList = null;
            tgroupsList = null;
            tList= null;
            rad = null;
            gdIngredientType.Children.Clear();
            gdIngredient.Children.Clear();
        }
    }
}
