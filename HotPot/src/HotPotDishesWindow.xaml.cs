/*
 * Runs a WPF plugin dialog in which the user fills a "spellfood" set by choosing a required total
 * number of portions from a paged grid of candidate dishes. The host hands over the set through
 * Register(params object[]). On Loaded, the window pulls categories and remarks from
 * HotPotService, computes paging and fills grdPackDetailFuDishes with tiles. A tile click passes
 * through IsMaxCount and the unit, topping and remark dialogs, then grdOrderAdd merges the dish
 * into an existing gdOrder row or appends a new PackageOrderControl. CalculationPrice recomputes
 * the totals after each change. The dialog callbacks share the choice fields toppingsChoiceList,
 * remaksChoiceList, remarkTemporary and DengJiaoFlag, which setToppingAndRemark must consume
 * before NewToppingGroup resets them. queding_Click checks the total and the required remark
 * groups before it writes the result and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.WpfControls;
using System.ComponentModel.Composition;
using System.Linq;
using PelvaVia.Catering.Models.DishesModel;
using System.Windows.Documents;
using PelvaVia.Catering.WpfControls.DishesCon;
using PelvaVia.Catering.WpfControls.PackageDishes;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms;
using System.Windows.Media.Effects;
using System.Diagnostics;
namespace HotPot
{
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "HotPot")]
    [ExportMetadata("PluginType", "HotPotType")]
    [ExportMetadata("Version", "1.0.0")]
    /// <summary>
    /// HotPotDishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HotPotDishesWindow : Window, IPlugger
    {
        /// <summary>
        /// Host reference stored by Register(IPluginHost) and set back to null by Unregister; the
        /// window never reads it itself.
        /// </summary>
        public IPluginHost _host;
        /// <summary>
        /// The window itself is the content the host receives, so no separate view object is
        /// created.
        /// </summary>
        public ContentControl GetContentControl()
        {
            return this;
        }

        /// <summary>
        /// 参数：host：插件主机
        /// 功能：注册插件（插件启动入口）
        /// </summary>
        /// <param name="host"></param>
        public void Register(IPluginHost host)
        {
            // Registration only stores the host; the data this dialog needs arrives through the
            // params overload below.
            _host = host;
        }

        /// <summary>
        /// 功能：注销插件（插件关闭入口）
        /// </summary>
        public void Unregister()
        {
            // Unregister returns at once when no host is stored, so the cleanup runs only once per
            // Register call.
            if (_host == null) return;
            //执行清理操作
            DataContext = null;
            _host = null;
        }

        public string Command { get; set; }

        public List<PluginCommand> Commands { get; private set; }

        public void Execute(string cmd)
        {
        }

        /// <summary>
        /// obj[0] must be a Spellfood: the `as` cast yields null for anything else, and the Loaded
        /// handler dereferences spellfood at once, so this overload has to be called with a
        /// Spellfood before the window is shown; an empty array throws IndexOutOfRangeException.
        /// </summary>
        public void Register(params object[] obj)
        {
            //获得菜品
            spellfood = obj[0] as Spellfood;
        }

        /// <summary>
        /// Both string properties start with the same values as the ExportMetadata attributes on
        /// the class.
        /// </summary>
        public string PluggerName { get; set; } = "HotPot";

        public string PluginType { get; set; } = "HotPotType";

        #region 属性初始化
        /// <summary>
        /// 备注列表
        /// </summary>
        List<dictionary> remarkList = new List<dictionary>();

        /// <summary>
        /// 备注分类列表
        /// </summary>
        List<dictionaryTypeClass> remarkTypeList = new List<dictionaryTypeClass>();

        /// <summary>
        /// 菜类列表(2.0)
        /// </summary>
        List<reportcategory> reportcategoryLists_V2 = new List<reportcategory>();

        /// <summary>
        /// 存储当前备注类
        /// </summary>
        DishesClass dishesClass = new DishesClass()
        {
            remark = "",
            TaoCanRemark = "",
            detailStatus = 0
        };

        /// <summary>
        /// 明细对象tmp
        /// </summary>
        List<int> PackDetailIDTmpList = new List<int>();

        /// <summary>
        ///套餐内包含菜（已点）
        /// </summary>
        List<getDishesPackReturnsClass> PackDetailList = new List<getDishesPackReturnsClass>();

        /// <summary>
        /// 灰色画笔
        /// </summary>
        Color colorLightGray = (Color)ColorConverter.ConvertFromString("LightGray");

        /// <summary>
        /// c6c6c6
        /// </summary>
        Color colorc6c6c6 = (Color)ColorConverter.ConvertFromString("#c6c6c6");

        Color colorWhite = (Color)ColorConverter.ConvertFromString("White");

        Color color0f8a72 = (Color)ColorConverter.ConvertFromString("#0f8a72");

        Color color666666 = (Color)ColorConverter.ConvertFromString("#666666");
        Color colord9edf7 = (Color)ColorConverter.ConvertFromString("#d9edf7");
        Color brushblack = (Color)ColorConverter.ConvertFromString("black");

        /// <summary>
        /// f2f2f2
        /// </summary>
        Color colorf2f2f2 = (Color)ColorConverter.ConvertFromString("#f2f2f2");

        /// <summary>
        /// 查询包含菜品集合
        /// </summary>
        List<getDishesPackReturnsClass> searchDishesInfoList = new List<getDishesPackReturnsClass>();

        /// <summary>
        /// 针对当前农历套餐菜单
        /// </summary>
        List<getDishesPackReturnsClass> PackDetailTmpList = new List<getDishesPackReturnsClass>();

        /// <summary>
        /// 口味单位修改
        /// </summary>
        List<MenuDishesPrice> unitChoiceList = new List<MenuDishesPrice>();

        /// <summary>
        /// 备注
        /// </summary>
        List<Remarks> remaksChoiceList = new List<Remarks>();
        /// <summary>
        /// 备注临时字符串
        /// </summary>
        string remarkTemporary = "";

        /// <summary>
        /// 配料
        /// </summary>
        List<Toppings> toppingsChoiceList = new List<Toppings>();

        /// <summary>
        /// 口味
        /// </summary>
        List<disheprice> DPracticeTmpList = new List<disheprice>();

        /// <summary>
        /// 加菜弹出Tmp
        /// </summary>
        List<MenuClass> gdOrderDCMenuClassList = new List<MenuClass>();

        /// <summary>
        /// 已点套餐已点弹出Tmp
        /// </summary>
        List<MenuClass> gdAlreadyOrderMenuClassList = new List<MenuClass>();

        /// <summary>
        /// Set-level MenuClass instance created with the window.
        /// </summary>
        MenuClass PackageDetailBackMenuCls = new MenuClass();

        /// <summary>
        /// The set being filled; it supplies the candidate dishes (spellfooddetaildishes), the
        /// required total (spellfoodcount) and the name, and on confirm it receives price, remark
        /// and status.
        /// </summary>
        Spellfood spellfood;

        /// <summary>
        /// Categories whose rcid matches the dish currently being handled; recomputed before every
        /// dialog and passed to TopPingGroupsWindow.
        /// </summary>
        List<reportcategory> dishSecendList;

        /// <summary>
        /// Status value returned by the remark dialogs; setToppingAndRemark copies it into
        /// detailStatus and NewToppingGroup resets it to 0.
        /// </summary>
        int DengJiaoFlag;
        #endregion



        /// <summary>
        /// Paging state for the candidate grid: pageIndex is the zero-based page shown, pageSize
        /// the dishes per page, and pageCount the number of pages.
        /// </summary>
        int pageIndex;
        int pageCount;
        int pageSize;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HotPotDishesWindow()
        {
            
            // InitializeComponent must run first because every named element used below comes from
            // the XAML.
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // The dialog takes the full primary screen width and cannot be resized.
            this.Width = SystemParameters.PrimaryScreenWidth;

            // Data loading waits for Loaded so that Register(params object[]) has already supplied
            // spellfood and the grid's row and column definitions exist.
            this.Loaded += delegate
            {
                reportcategoryLists_V2 = new HotPotService().reportcategory_Load_V2();
                // Argument 3 selects which remarks HotPotService loads; Item1 is the remark list
                // and Item2 the remark type list, both later passed to TopPingGroupsWindow.
                var keyvAlue = new HotPotService().RemarkLoad(3);
                remarkList = keyvAlue.Item1;
                remarkTypeList = keyvAlue.Item2;
           
                // The rule text combines two localized resources, filling in the number of
                // candidate dishes and the required portion total; queding_Click shows the same
                // text when the total is wrong.
                txtBkFuType.Text = Application.Current.TryFindResource("str_Clickrule").ToString() + String.Format(Application.Current.TryFindResource("str_Required0kindschoose1").ToString(), spellfood.spellfooddetaildishes.Count.ToString(), spellfood.spellfoodcount.ToString());
                lblDishesName.Content = spellfood.spellfoodname;

                pageIndex = 0;
                // The last grid cell holds the "more" button, so a page holds one dish fewer than
                // the number of cells; for example, 3 rows x 4 columns gives 11. The grid needs at
                // least two cells, or the next line divides by zero.
                pageSize = grdPackDetailFuDishes.RowDefinitions.Count * grdPackDetailFuDishes.ColumnDefinitions.Count-1;
                // Ceiling division: 25 dishes with pageSize 11 gives 25 % 11 = 3, so 25 / 11 + 1 =
                // 3 pages, while 22 dishes give exactly 2. An empty dish list gives 0 pages, and
                // BindDetails then shows only blank tiles.
                pageCount = spellfood.spellfooddetaildishes.Count % pageSize == 0 ? spellfood.spellfooddetaildishes.Count / pageSize : spellfood.spellfooddetaildishes.Count / pageSize + 1;

                BindDetails();
                // Set only after the first bind, so later page changes skip RegisterName;
                // registering an already used name in the same scope throws.
                isReg = true;
            };
        }
        /// <summary>
        /// Fills every cell of the current page: a dish tile where a dish exists, a blank tile
        /// where the page runs short, and the paging button in the bottom-right cell.
        /// </summary>
        void BindDetails()
        {
            // Wraps around after the last page; with 3 pages, the clicks go 0, 1, 2 and back to 0.
            // It also catches pageCount 0, keeping the index at 0.
            if (pageIndex >= pageCount)
            {
                pageIndex = 0;
            }
            // Skip and Take give fewer than pageSize entries on the last page; with 25 dishes and
            // size 11, page 2 gets 3.
            List<SpellfoodDetail> spellfoodDetail = spellfood.spellfooddetaildishes.Skip(pageIndex * pageSize).Take(pageSize).ToList();
            for (int i = 0; i < grdPackDetailFuDishes.RowDefinitions.Count; i++)
            {
                for (int j = 0; j < grdPackDetailFuDishes.ColumnDefinitions.Count; j++)
                {
                    MenuClass menuClass = null;
                    // The index i * 4 + j is the row-major position for a four-column grid; with 4
                    // columns, row 1, column 2 shows page entry 6.
                    if (spellfoodDetail.Count > i * 4 + j)
                    {
                        menuClass = DishesMethodClass.DishesToMenuClass(spellfoodDetail[i * 4 + j].dishes);
                    }
                    else
                    {
                        // Blank placeholder, so that cells past the end of the page still get a
                        // tile and the borders stay continuous.
                        menuClass = new MenuClass()
                        {
                            dishesname = "",
                            orderPractices = new List<disheprice>()
                        };
                    }
                    // Bottom-right cell: the paging button takes the place of a dish here.
                    if (i == grdPackDetailFuDishes.RowDefinitions.Count - 1 && j == grdPackDetailFuDishes.ColumnDefinitions.Count - 1)
                    {

                        RadioButton button = new RadioButton();
                        button.Content = "∨";
                        button.FontSize = 30;
                        button.Style = (Style)this.FindResource("rabtn_hotpot");
                        button.BorderBrush = new SolidColorBrush(colorLightGray);
                        button.BorderThickness = new Thickness(0, 0, 1, 1);
                        // Click and TouchDown go to the same handler, which marks the event
                        // handled.
                        button.Click += new RoutedEventHandler(lbMoreClick);
                        button.TouchDown += new EventHandler<TouchEventArgs>(lbMoreClick);
                        grdPackDetailFuDishes.Children.Add(button);
                        Grid.SetColumn(button, j);
                        Grid.SetRow(button, i);
                    }
                    else
                    {
                        // Every other cell, filled or blank, goes through the shared tile builder.
                        LoadDishesDetails(menuClass, i, j);
                    }

                }
            }

        }
        /// <summary>
        /// 名称：lbMoreClick(object sender, RoutedEventArgs e)
        /// 功能：翻页显示更多菜品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lbMoreClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // A single page leaves nothing to page through, so the click is ignored.
            if (pageCount == 1)
            {
                return;
            }
            // BindDetails wraps the index back to 0 when it passes the last page.
            pageIndex++;
            BindDetails();
        }

        /// <summary>
        /// 功能：加载菜品套餐控件的详细信息
        /// </summary>
        private delegate void DelegateDishesCtlVoid(MenuClass dishesClaTmp, getDishesPackReturnsClass getDishesPackReturnsClsTmp, int prowi, int colnumberi);
        private delegate void DelegateDishesCtlVoidVisibleOrCollapsed(MenuClass dishesClaTmp, getDishesPackReturnsClass getDishesPackReturnsClsTmp, int prowi, int colnumberi, int currentPage, int c);
        /// <summary>
        /// Holds the most recently built tile; each call to LoadDishesDetails overwrites it.
        /// </summary>
        private PackDishesControls DishesCtl = null;
        /// <summary>
        /// Builds one tile at (prowi, colnumberi), wires its press events and draws its grid
        /// border.
        /// </summary>
        private void LoadDishesDetails(MenuClass MenuClsTmp, int prowi, int colnumberi)
        {
            try
            {
                DishesCtl = new PackDishesControls(0, 0);
                if (DishesCtl != null)
                {

                    if (!isReg)
                    {
                        // The name joins row and column digits with no separator, for example row
                        // 1, column 2 gives "12", so names stay distinct only while both indices
                        // are below ten.
                        grdPackDetailFuDishes.RegisterName("dishesKCCtlName" + prowi.ToString() + colnumberi.ToString(), DishesCtl);
                    }
                    // TabIndex carries the dish id of the tile; a blank tile gets its
                    // placeholder's value.
                    DishesCtl.TabIndex = MenuClsTmp.dishesId;
                    // Mouse and touch presses both go to the add handler, which marks the event
                    // handled so that one press is not handled twice up the tree.
                    DishesCtl.MouseLeftButtonDown += DishesCtl_MouseLeftButtonUp;
                    DishesCtl.TouchDown += DishesCtl_MouseLeftButtonUp;
                    DishesCtl.PackDishesControls_Load(MenuClsTmp, null);

                    // Borders are drawn so that adjacent tiles share single lines: each tile has a
                    // right and a bottom edge, only the first row adds a top edge and only the
                    // first column adds a left edge.
                    DishesCtl.BorderBrush = new SolidColorBrush(colorLightGray);
                    if (prowi == 0)
                    {
                        if (colnumberi == 0)
                        {
                            DishesCtl.BorderThickness = new Thickness(1, 1, 1, 1);
                        }
                        else
                        {
                            DishesCtl.BorderThickness = new Thickness(0, 1, 1, 1);
                        }
                    }
                    else
                    {
                        if (colnumberi == 0)
                        {
                            DishesCtl.BorderThickness = new Thickness(1, 0, 1, 1);
                        }
                        else
                        {
                            DishesCtl.BorderThickness = new Thickness(0, 0, 1, 1);
                        }
                    }
                    grdPackDetailFuDishes.Children.Add(DishesCtl);
                    Grid.SetColumn(DishesCtl, colnumberi);
                    Grid.SetRow(DishesCtl, prowi);
                }
            }
            catch (Exception ex)
            {
                // A failed tile is logged and left out; the remaining cells are still built.
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "grdPackDetailFuDishesAddVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 名称：quxiao_Click(object sender, RoutedEventArgs e)
        /// 功能：取消按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Setting DialogResult requires that the window was opened with ShowDialog, and it
            // reports cancellation to the caller; WindowShowDialog is emptied before closing.
            this.DialogResult = false;
            this.WindowShowDialog.Children.Clear();
            this.Close();
        }



        /// <summary>
        /// 名称：queding_Click(object sender, RoutedEventArgs e)
        /// 功能：确定按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Adds up the portion counts of all order rows; the cast requires every child of
            // gdOrder to be a PackageOrderControl, which is all grdOrderAdd adds.
            double spellfoodcount = 0;
            foreach (PackageOrderControl poc in gdOrder.Children)
            {
                spellfoodcount += poc.menuclass.count;
            }
            // The total must equal the required count exactly. With spellfoodcount 3, rows of 2
            // and 1 pass, while 2 and 2 or a single 2 show the rule toast and keep the window
            // open.
            if (spellfoodcount != spellfood.spellfoodcount)
            {
                ToastControlsClass.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Clickrule").ToString() + String.Format(Application.Current.TryFindResource("str_Required0kindschoose1").ToString(), spellfood.spellfooddetaildishes.Count.ToString(), spellfood.spellfoodcount.ToString())).show();
                return;
            }
            // A confirmed set always counts as one package.
            getDishesPackReturnsList.packageCount = 1;
            // The price is the base total that CalculationPrice wrote into txtbTckCou with two
            // decimals; add-on amounts shown in addPrice are not included.
            spellfood.price = double.Parse(txtbTckCou.Text.Trim());
            // The set-level remark, remark text and status come from dishesClass, which the remark
            // button edits.
            spellfood.remark = dishesClass.remark;
            spellfood.remarkTemp = dishesClass.remarkTemp;
            spellfood.detailStatus = dishesClass.detailStatus;

            getDishesPackReturnsList.spellfood = spellfood;
			// The result list holds the rows' own MenuClass objects, in the order they appear in
			// gdOrder.
			getDishesPackReturnsList.getDishesPackReturnList = new List<MenuClass>();
			foreach (PackageOrderControl poc in gdOrder.Children)
			{
				getDishesPackReturnsList.getDishesPackReturnList.Add(poc.menuclass);
			}

			#region 检查必点备注，口味
			// Required-remark check: every row with a positive count whose category has remark
			// groups must carry a remark from each group flagged as required.
			var tmpCatkReportcategoryLists = new List<reportcategory>();
			foreach (MenuClass MenuClsTmp in getDishesPackReturnsList.getDishesPackReturnList)
			{
				if (MenuClsTmp.count <= 0) continue;
				// Only categories with remark groups and the row's rcid qualify, and only the
				// first match ([0]) is checked below.
				tmpCatkReportcategoryLists = reportcategoryLists_V2.Where(t => t.remarkgroups.Count > 0 && t.rcid == MenuClsTmp.rcId).ToList();
				if (tmpCatkReportcategoryLists.Count <= 0) continue;

				// Remarks are stored joined with the full-width '；' that setToppingAndRemark uses,
				// so "A；B" splits into two names; a null remark gives an empty array.
				string[] dishRemark = (MenuClsTmp.remark == null ? "" : MenuClsTmp.remark).Split(new char[] { '；' }, StringSplitOptions.RemoveEmptyEntries);
				bool remarkHas = false;
				#region 当前菜品包含的备注组中，必点备注
                // selectflag values 0 and 1 both make a group required; a category whose groups
                // hold only other values skips the check.
                bool MustFlag = false;
                for (int j = 0; j < tmpCatkReportcategoryLists[0].remarkgroups.Count; j++)
                {
                    if (tmpCatkReportcategoryLists[0].remarkgroups[j].selectflag == 0 || tmpCatkReportcategoryLists[0].remarkgroups[j].selectflag == 1)
                    {
                        MustFlag = true;
                        break;
                    }
                }

                if (MustFlag)
                {
                    // The branches for flag 0 and flag 1 test the same thing: at least one of the
                    // row's remarks must equal, exactly, the dnname of a remark in that group.
                    for (int j = 0; j < tmpCatkReportcategoryLists[0].remarkgroups.Count; j++)
                    {
                        if (tmpCatkReportcategoryLists[0].remarkgroups[j].selectflag == 0)
                        {
                            if (dishRemark.Length > 0)
                            {
                                // Stops at the first match. For a group holding "Hot" and a row
                                // remark "Extra；Hot", dl 0 finds nothing and dl 1 matches, so the
                                // group passes.
                                for (int dl = 0; dl < dishRemark.Length; dl++)
                                {
                                    foreach (Remarks remarkTmp in tmpCatkReportcategoryLists[0].remarkgroups[j].remarks)
                                    {
                                        if (dishRemark[dl] == remarkTmp.dnname)
                                        {
                                            remarkHas = true;
                                            break;
                                        }
                                        else
                                        {
                                            remarkHas = false;
                                        }
                                    }
                                    if (remarkHas)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                remarkHas = false;
                            }
                            if (remarkHas) continue;

                            // The first unmet group aborts the confirm with a toast naming the
                            // dish and the group; the window stays open so the user can fix it.
                            ToastControlsClass.makeText(gdDishespackdetail, string.Format(Application.Current.TryFindResource("str_PleasechooseremarkDishes").ToString(), MenuClsTmp.dishesname, tmpCatkReportcategoryLists[0].remarkgroups[j].remarktypename)).show();
                            return;
                        }

                        if (tmpCatkReportcategoryLists[0].remarkgroups[j].selectflag == 1)
                        {
                            if (dishRemark.Length > 0)
                            {
                                for (int dl = 0; dl < dishRemark.Length; dl++)
                                {
                                    foreach (Remarks remarkTmp in tmpCatkReportcategoryLists[0].remarkgroups[j].remarks)
                                    {
                                        if (dishRemark[dl] == remarkTmp.dnname)
                                        {
                                            remarkHas = true;
                                            break;
                                        }
                                        else
                                        {
                                            remarkHas = false;
                                        }
                                    }
                                    if (remarkHas)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                remarkHas = false;
                            }
                            if (!remarkHas)
                            {
                                ToastControlsClass.makeText(gdDishespackdetail, string.Format(Application.Current.TryFindResource("str_PleasechooseremarkDishes").ToString(), MenuClsTmp.dishesname, tmpCatkReportcategoryLists[0].remarkgroups[j].remarktypename)).show();
                                return;
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion

            // Reached only when the total and every required group pass.
            this.DialogResult = true;
			this.Close();

        }

        /// <summary>
        /// 名称：txtbBz_MouseDown
        /// 功能：备注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbBz_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Opens the remark dialog for the whole set (dishesClass), not for a single row.
            OpenPackRemarksVoid(dishesClass, true);
        }

        /// <summary>
        /// 功能：打开备注窗口
        /// </summary>
        /// <param name="dishesClsTmp"></param>
        /// <returns></returns>
        bool OpenPackRemarksVoid(DishesClass dishesClsTmp, bool allRemarkFlag)
        {
            // The popup keyboard is closed first so that it does not stay above the modal dialog.
            CloseKeyboards();
            PackRemarks dishesPackRemarksWindow = new PackRemarks(dishesClsTmp, allRemarkFlag,true) ;
            dishesPackRemarksWindow.Owner = this;
            dishesPackRemarksWindow.Background.Opacity = 0.7;
            dishesPackRemarksWindow.ShowInTaskbar = false;
            // ShowDialog blocks until the remark window closes; Owner and ShowInTaskbar keep it
            // tied to this window.
            bool rs = dishesPackRemarksWindow.ShowDialog().Value;
            // The returned remark, remark text and status are copied into dishesClass whether the
            // dialog returned true or false.
            dishesClass.remark = dishesPackRemarksWindow.ReturnRemark;
            dishesClass.remarkTemp = dishesPackRemarksWindow.ReturnRemarkTemp;
            dishesClass.detailStatus = dishesPackRemarksWindow.DengJiao;
            return rs;
        }

        /// <summary>
        /// 菜品备注
        /// </summary>
        /// <returns></returns>
        bool OpenPackRemarksWindowVoid(DishesClass dishesClsTmp, bool allRemarkFlag)
        {
            // Per-dish remark dialog; unlike OpenPackRemarksVoid, its results arrive through the
            // OnSuccessed callback into the shared choice fields.
            CloseKeyboards();
            PackRemarksWindow dishesPackRemarksWindow = new PackRemarksWindow(dishesClsTmp, allRemarkFlag);
            dishesPackRemarksWindow.Owner = this;
            dishesPackRemarksWindow.Background.Opacity = 0.7;
            dishesPackRemarksWindow.ShowInTaskbar = false;
            // The callback fills remaksChoiceList, DengJiaoFlag and remarkTemporary, which
            // setToppingAndRemark later writes into the dish.
            dishesPackRemarksWindow.OnSuccessed += (remarkList, remarksTmp, dengJiaosFlag) =>
            {
                remaksChoiceList = remarkList;
                DengJiaoFlag = dengJiaosFlag;
                remarkTemporary = remarksTmp;
            };
            // The caller uses the result to abandon the add or edit when the dialog is not
            // confirmed.
            return dishesPackRemarksWindow.ShowDialog().Value;
        }


        /// <summary>
        /// Rescales a row's toppings to a new portion count. PackageOrderCount is the new count, tb
        /// holds the old count, and PackageOrderStandardCount is 1 at every call site.
        /// </summary>
        private void setPackageOrderCtl(double PackageOrderCount, double PackageOrderStandardCount, PackageOrderControl PackageOrderCtlTmp, TextBox tb, StackPanel spToppings)
        {
            // The topping lines are rebuilt from scratch every time the quantity changes.
            spToppings.Children.Clear();

            // aa remembers the last tpid shown, so a run of adjacent entries with the same tpid
            // produces one line; a tpid that reappears after another one gets a second line.
            int aa = 0;

            foreach (Toppings ToppingsTmp in PackageOrderCtlTmp.menuclass.toppingsList)
            {
                if (ToppingsTmp.tpid != aa)
                {
                    // Per-line amount = new count x entries / old count. For example, 4 entries of
                    // one topping at an old count of 2 and a new count of 3 give 3 x (4 / 2) =
                    // 6.00, rounded to two decimals for display.
                    double dd = PackageOrderCtlTmp.menuclass.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                    dd = Math.Round(PackageOrderCount * (dd / (double.Parse(tb.Text) / PackageOrderStandardCount)), 2);

                    ToppingDetailControl ctr = new ToppingDetailControl(1, ToppingsTmp, PackageOrderCtlTmp.menuclass, dd);
                    spToppings.Children.Add(ctr);

                    aa = ToppingsTmp.tpid;
                }

            }
            // The list is copied before it is cleared, so the rebuild reads the old entries while
            // refilling the same list.
            List<Toppings> tlistTmp = new List<Toppings>();
            for (int i = 0; i < PackageOrderCtlTmp.menuclass.toppingsList.Count; i++)
            {
                tlistTmp.Add(PackageOrderCtlTmp.menuclass.toppingsList[i]);
            }
            PackageOrderCtlTmp.menuclass.toppingsList.Clear();
            int a = 0;
            for (int i = 0; i < tlistTmp.Count; i++)
            {
                if (tlistTmp[i].tpid != a)
                {
                    double zz = tlistTmp.Where(t => t.tpid == tlistTmp[i].tpid).ToList().Count;
                    // z is the scaled number of entries for this tpid, computed with the same
                    // formula as the display amount above.
                    double z = PackageOrderCount * (zz / (double.Parse(tb.Text) / PackageOrderStandardCount));
                    // Above 1, the loop runs while j < z, which gives the ceiling: z = 6 gives 6
                    // copies and z = 2.5 gives 3. A value of 1 or less keeps a single entry, so a
                    // topping is never dropped.
                    if (z > 1.0)
                    {
                        for (int j = 0; j < z; j++)
                        {
                            PackageOrderCtlTmp.menuclass.toppingsList.Add(tlistTmp[i]);
                        }
                    }
                    else
                    {
                        PackageOrderCtlTmp.menuclass.toppingsList.Add(tlistTmp[i]);
                    }
                    a = tlistTmp[i].tpid;
                }
            }

            // Re-sorted by order and then tpno, so the rebuilt list keeps a stable order for
            // display and for CalculationPrice.
            PackageOrderCtlTmp.menuclass.toppingsList = PackageOrderCtlTmp.menuclass.toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();

        }

        /// <summary>
        /// Shows the on-screen calculator just below the text box, shifted left by widthTmp, in the
        /// coordinates of gdDishespackdetail.
        /// </summary>
        void OpenCalculator(TextBox txtBoxTmp, double widthTmp)
        {
            CloseKeyboards();
            Point TmpStart = new Point(0, 0);
            Point TmpPoint = txtBoxTmp.TranslatePoint(TmpStart, gdDishespackdetail);
            double a = txtBoxTmp.ActualHeight;
            // When the calculator would run past the work area, it moves up by 319.2. For example,
            // Y 700 with a box height of 40 in a work area of 900 gives 1020 > 900, so Y becomes
            // 380.8.
            if (TmpPoint.Y + a + 280 > SystemParameters.WorkArea.Height)
            {
                TmpPoint.Y -= 319.2;
            }
            // The negative bottom margin lets the calculator extend beyond its container instead
            // of being squeezed.
            calculator11.Margin = new Thickness(TmpPoint.X - widthTmp, TmpPoint.Y + a, 0, -500);
            calculator11.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The text box the calculator currently edits; GotFocus and LostFocus set it, and the
        /// calculator handlers do nothing until it is set.
        /// </summary>
        private TextBox se;
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (se == null)
            {
                return;
            }
            var num = e.Num;
            if (string.IsNullOrEmpty(num))
            {
                return;
            }

            int numMouseCurs;
            var keyType = e.KeyType;
            switch (keyType)
            {
                case CalculatorKeyType.Num:
                    {
                        // Inserts the key at the caret, replacing any selection, and moves the
                        // caret past what was inserted: two places for the "00" key, one
                        // otherwise.
                        numMouseCurs = se.SelectionStart;
                        se.Text = se.Text.Substring(0, numMouseCurs) + num + se.Text.Substring(numMouseCurs + se.SelectedText.Length);
                        if (num.Equals("00"))
                            numMouseCurs += 2;
                        else
                            numMouseCurs += 1;

                        se.Focus();
                        se.Select(numMouseCurs, 0);
                        break;
                    }
                case CalculatorKeyType.Delete:
                    {
                        // Delete removes the selection, or else the character before the caret;
                        // with the caret at 0 and nothing selected, nothing happens. For example,
                        // "123" with the caret at 2 becomes "13" with the caret at 1.
                        numMouseCurs = se.SelectionStart;
                        int positionMouseCurs = se.SelectedText.Length > 0 ? numMouseCurs : numMouseCurs - 1;
                        if (!(numMouseCurs == 0 && se.SelectedText.Length <= 0))
                        {
                            se.Text = se.Text.Substring(0, positionMouseCurs) + se.Text.Substring(numMouseCurs + se.SelectedText.Length);
                            se.Focus();
                            se.Select(positionMouseCurs, 0);
                        }
                        break;
                    }
                case CalculatorKeyType.DeleteAll:
                    {
                        // Clearing raises TextChanged with empty text, which that handler ignores;
                        // LostFocus later restores "1".
                        se.Text = "";
                        break;
                    }
                case CalculatorKeyType.OK:
                    {
                        // OK only moves focus to the confirm button once the text is a valid
                        // number.
                        if (CheckNum(se.Text))
                        {
                            queding.Focus();
                        }
                        break;
                    }
                default:
                    break;
            }

        }


        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            // Submit hides the calculator only when the text is a valid number; otherwise CheckNum
            // shows a toast and the calculator stays open.
            if (CheckNum(se.Text))
            {
                queding.Focus();
                (sender as Calculator1).Visibility = Visibility.Hidden;
            }
        }

        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            // Closing also requires a valid number, so the calculator cannot be dismissed while
            // the text is invalid.
            if (CheckNum(se.Text))
            {
                calculator11.Visibility = Visibility.Collapsed;
                queding.Focus();
            }
        }

        /// <summary>
        /// 名称：CheckNum
        /// 功能：检查输入的格式是否为数值
        /// </summary>
        /// <param name="strNum"></param>
        /// <returns></returns>
        private bool CheckNum(string strNum)
        {
            // Validates the current target se.Text with Patterns.IsFloat and shows the number
            // toast on failure.
            if (!Patterns.IsFloat(se.Text))
            {
                ToastControlsClass.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                return false;
            }
            else
            {
                return true;
            }
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Scrolls the order list one page; the radio button is unchecked at once so that it
            // behaves like a push button.
            gdOrderSV.PageUp();
            ((RadioButton)sender).IsChecked = false;
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The same as btnUp_Click, scrolling one page down.
            gdOrderSV.PageDown();
            ((RadioButton)sender).IsChecked = false;
        }

        /// <summary>
        /// False until the first BindDetails finishes; it keeps LoadDishesDetails from registering
        /// tile names again when the page changes.
        /// </summary>
        bool isReg;

        /// <summary>
        /// 名称：DishesCtl_MouseLeftButtonUp
        /// 功能：菜品控件按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DishesCtl_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "套餐明细按下事件");
                // Refuses the add once the rows already hold spellfoodcount portions or more, or
                // when a count cannot be read.
                if (IsMaxCount())
                {
                    ToastControlsClass.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Thisgrouphasalreadymettheselectionrulesandisnotallowedtocontinueaddingdish").ToString()).show();
                    return;
                }
                // A tile press always adds one portion.
                DishesOrMnemonicDishesMouseDown(sender, 1);
                CalculationPrice();

            }
            catch (Exception ex)
            {
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "ctrDishes_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// 名称：DishesOrMnemonicDishesMouseDown
        /// 功能：菜品或助记点按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="DishesCounti"></param>
        void DishesOrMnemonicDishesMouseDown(object sender, double DishesCounti)
        {
            try
            {
                PackDishesControls ctrDishesTmp = sender as PackDishesControls;
                // Tiles with dishesId 0 are ignored, and a guqingflag of -2 marks a sold-out dish,
                // which gets a toast instead.
                if (ctrDishesTmp.menuclass.dishesId == 0) return;
                if (ctrDishesTmp.menuclass.guqingflag == -2)
                {
                    ToastControlsClass.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Thedishhasbeensoldoutpleasechooseotherdishes").ToString()).show(); return;
                }
                MenuClass MenuClsTmp = new MenuClass();

                // Works on a clone, so the dialogs below never change the tile's own MenuClass.
                MenuClsTmp = (MenuClass)ctrDishesTmp.menuclass.Clone();
                dishSecendList = reportcategoryLists_V2.Where(t => t.rcid == MenuClsTmp.rcId).ToList();
                // Dishes with topping groups use TopPingGroupsWindow, which also covers units,
                // practices and remarks; EditFlag 0 marks a new add, and cancelling abandons it.
                if (MenuClsTmp.tpids.Count > 0)
                {//点击配料的多规
                    if (!OpentopPingGroupsWindowVoid(MenuClsTmp, 0, DishesCounti)) return;
                }
                else
                {
                    // Clears choices left from an earlier dish before this dish's own dialogs fill
                    // them.
                    NewToppingGroup();
                    //口味弹窗
                    if ((MenuClsTmp.isduodanwei && MenuClsTmp.dishesPrices.Count > 1) || MenuClsTmp.orderPractices.Count > 1)
                    {
                        DishesUnitPracticeWindow dishesUnitPracticeWindow = new DishesUnitPracticeWindow(new DishesClass()
                        {
                            dishesRcid = MenuClsTmp.rcId,
                            dishesName = MenuClsTmp.dishesname,
                            dishesdns = MenuClsTmp.dishesPrices,
                            dishesDps = MenuClsTmp.orderPractices,
                            remark = MenuClsTmp.remark == null ? "" : MenuClsTmp.remark,
                            remarkTemp = MenuClsTmp.remarkTemp == null ? "" : MenuClsTmp.remarkTemp,
                            detailStatus = MenuClsTmp.detailStatus
                        },0);
                        dishesUnitPracticeWindow.ShowInTaskbar = false;
                        dishesUnitPracticeWindow.Background.Opacity = 0.7;
                        dishesUnitPracticeWindow.Owner = this;
                        // Anything other than a true result abandons the add.
                        if (dishesUnitPracticeWindow.ShowDialog() != true) return;

                        // A unit id of 0 means no unit came back, so the dish keeps its current
                        // unit and price.
                        if (dishesUnitPracticeWindow.ReturnDanWei.dnid != 0)
                        {
                            MenuClsTmp.dnId = dishesUnitPracticeWindow.ReturnDanWei.dnid;
                            MenuClsTmp.dnname = dishesUnitPracticeWindow.ReturnDanWei.dnname;
                            MenuClsTmp.dishesPrices = new List<MenuDishesPrice>() {
                            dishesUnitPracticeWindow.ReturnDanWei
                        };
                            MenuClsTmp.price = dishesUnitPracticeWindow.ReturnDanWei.price;
                        }

                        MenuClsTmp.orderPractices = dishesUnitPracticeWindow.CheckPractice;
                        MenuClsTmp.remark = dishesUnitPracticeWindow.ReturnRemark;
                        MenuClsTmp.remarkTemp = dishesUnitPracticeWindow.ReturnRemarkTemp;
                        MenuClsTmp.detailStatus = dishesUnitPracticeWindow.ReturnDengJiao;
                        // The returned remark string is split on '；' back into a list because
                        // setToppingAndRemark rebuilds the remark from remaksChoiceList; without
                        // this step, the remark chosen here would be lost.
                        remaksChoiceList = new List<Remarks>();
                        foreach (string tmp in dishesUnitPracticeWindow.ReturnRemark.Split('；'))
                        {
                            remaksChoiceList.Add(new Remarks()
                            {
                                dnname = tmp
                            });
                        }
                        remarkTemporary = dishesUnitPracticeWindow.ReturnRemarkTemp;
                        DengJiaoFlag = dishesUnitPracticeWindow.ReturnDengJiao;
                    }
                    else
                    {//备注
                        // Without units or practices to choose, the remark dialog opens only when
                        // the category has a remark group whose selectflag is not 2.
                        dishSecendList = reportcategoryLists_V2.Where(t => t.remarkgroups.Count > 0 && t.rcid == MenuClsTmp.rcId).ToList();
                        if (dishSecendList.Count > 0 && dishSecendList[0].remarkgroups.Where(o => o.selectflag != 2).Count() > 0)
                        {
                            DishesClass dishesClassTmp = new DishesClass();
                            dishesClassTmp.packageitemid = MenuClsTmp.packageitemid;
                            dishesClassTmp.remark = MenuClsTmp.remark;
                            dishesClassTmp.remarkTemp = MenuClsTmp.remarkTemp;
                            dishesClassTmp.TaoCanRemark = MenuClsTmp.TaoCanRemark;
                            dishesClassTmp.TaoCanRemarkTemp = MenuClsTmp.TaoCanRemarkTemp;
                            dishesClassTmp.dishesPackFlag = MenuClsTmp.packageFlag;
                            dishesClassTmp.dishesName = MenuClsTmp.dishesname;
                            dishesClassTmp.dishesNo = MenuClsTmp.dishesNo;
                            dishesClassTmp.dishesRcid = MenuClsTmp.rcId;
                            // Cancelling the remark dialog abandons the add.
                            if (!OpenPackRemarksWindowVoid(dishesClassTmp, true))
                            {
                                return;
                            }
                        }
                    }
                }
                //点完调出单位口味备注，需将附带属性转换到D中。
                setToppingAndRemark(MenuClsTmp, toppingsChoiceList, remarkTemporary);
                // On every path, the shared choices have been applied and reset before the dish is
                // added with DishesCounti portions and the tile's package data.
                grdOrderAdd(MenuClsTmp, DishesCounti, ctrDishesTmp.getDishesPackReturnsCls);
            }
            catch (Exception ex)
            {
                // Any failure in the dialogs or the add is logged, and no row is added or changed.
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "DishesOrMnemonicDishesMouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 功能：附带属性转换到MenuClsTmp中
        /// </summary>
        /// <param name="MenuClsTmp"></param>
        /// <param name="ToppingTmpList"></param>
        /// <param name="remarkTemporaryTmp"></param>
        void setToppingAndRemark(MenuClass MenuClsTmp, List<Toppings> ToppingTmpList, string remarkTemporaryTmp)
        {
            // Takes the topping list by reference; NewToppingGroup later replaces the field with a
            // new list instead of clearing it, so the dish keeps this one.
            MenuClsTmp.toppingsList = ToppingTmpList;
            MenuClsTmp.detailStatus = DengJiaoFlag;
            MenuClsTmp.remark = "";
            MenuClsTmp.remarkTemp = remarkTemporaryTmp;
            // The remark is rebuilt by joining the chosen names with '；': ["A", "B"] gives "A；B",
            // and an empty choice list gives "".
            if (remaksChoiceList.Count > 0)
            {
                for (int i = 0; i < remaksChoiceList.Count; i++)
                {
                    if (string.IsNullOrEmpty(MenuClsTmp.remark))
                    {
                        MenuClsTmp.remark += remaksChoiceList[i].dnname;
                    }
                    else
                    {
                        MenuClsTmp.remark += "；" + remaksChoiceList[i].dnname;
                    }
                }
            }
            else
            {
                MenuClsTmp.remark = "";
            }
            //备注口味之类信息置空，避免重复加入
            NewToppingGroup();
        }

        /// <summary>
        /// 名称：OpentopPingGroupsWindowVoid
        /// 功能：选择配料
        /// </summary>
        /// <param name="MenuClassTmp"></param>
        /// <param name="EditFlag"></param>
        /// <param name="DishesCounti"></param>
        /// <returns></returns>
        bool OpentopPingGroupsWindowVoid(MenuClass MenuClassTmp, int EditFlag, double DishesCounti)
        {
            CloseKeyboards();
            // Passes the dish's topping ids, the remark data loaded on Loaded, the practice
            // categories, dishSecendList and the dish's units and practices, so one dialog edits
            // everything.
            TopPingGroupsWindow tpgWindow = new TopPingGroupsWindow(new List<Toppings>(), MenuClassTmp.tpids, remarkList, remarkTypeList,
                new HotPotService().PracticeCategoryLoad(), 0, 1, dishSecendList, MenuClassTmp.dishesPrices, MenuClassTmp.orderPractices, MenuClassTmp.rcId, MenuClassTmp.dishesname, MenuClassTmp, true);
            tpgWindow.Owner = this;
            tpgWindow.ShowInTaskbar = false;
            tpgWindow.Background.Opacity = 0.7;
            tpgWindow.OnSuccessed += (unitList, practiceList, toppingsList, remaksList, remarkStrTmp, dengJiaoTmpFlag) =>
            {
                toppingsChoiceList = new List<Toppings>();
                //先配料做结算修正处理
                toppingsChoiceList = DishesMethodClass.setToppingListTmp(ToppingBLL.setListToppings(toppingsList, EditFlag == 0 ? 1 : DishesCounti, DishesCounti));
                ToppingClass.setEditToppingFreeflagOrDiscountVoid(MenuClassTmp, toppingsChoiceList);
                remaksChoiceList = remaksList;
                DengJiaoFlag = dengJiaoTmpFlag;
                remarkTemporary = remarkStrTmp;
                //以下添加口味，单位，备注等信息
                MenuClassTmp.orderPractices = practiceList;
                // When the dialog returns units, the first one supplies the unit, all price and
                // commission fields and the limit, and the dish becomes multi-unit; otherwise
                // every field keeps its value and isduodanwei becomes false.
                MenuClassTmp.dishesPrices = unitList.Count > 0 ? unitList : MenuClassTmp.dishesPrices;
                MenuClassTmp.isduodanwei = (unitList.Count > 0 ? true : false);
                MenuClassTmp.dnId = unitList.Count > 0 ? unitList[0].dnid : MenuClassTmp.dnId;
                MenuClassTmp.dnname = unitList.Count > 0 ? unitList[0].dnname : MenuClassTmp.dnname;
                MenuClassTmp.price = unitList.Count > 0 ? unitList[0].price : MenuClassTmp.price;
                MenuClassTmp.pricea = unitList.Count > 0 ? unitList[0].pricea : MenuClassTmp.pricea;
                MenuClassTmp.memberprice = unitList.Count > 0 ? unitList[0].memberprice : MenuClassTmp.memberprice;
                MenuClassTmp.ratedcost = unitList.Count > 0 ? unitList[0].radecost : MenuClassTmp.ratedcost;
                MenuClassTmp.orderPrice = unitList.Count > 0 ? unitList[0].ordercommission : MenuClassTmp.orderPrice;
                MenuClassTmp.specialOffer = unitList.Count > 0 ? unitList[0].specialOffer : MenuClassTmp.specialOffer;
                MenuClassTmp.chefPrice = unitList.Count > 0 ? unitList[0].cookcommission : MenuClassTmp.chefPrice;
                MenuClassTmp.deliveryPrice = unitList.Count > 0 ? unitList[0].deliverycommission : MenuClassTmp.deliveryPrice;
                MenuClassTmp.takeawayPrice = unitList.Count > 0 ? unitList[0].takeawaycommission : MenuClassTmp.takeawayPrice;
                MenuClassTmp.packing = unitList.Count > 0 ? unitList[0].packing : MenuClassTmp.packing;
                MenuClassTmp.limitnum = unitList.Count > 0 ? unitList[0].limitnum : MenuClassTmp.limitnum;
            };
            // The dialog result decides whether the caller continues; the callback has already
            // filled the shared choice fields.
            return tpgWindow.ShowDialog().Value;
        }

        /// <summary>
        /// 名称：NewToppingGroup()
        /// 功能：清空口味类
        /// </summary>
        void NewToppingGroup()
        {
            // Replaces the lists with new ones instead of clearing them, because
            // setToppingAndRemark may already have handed the old ones to a MenuClass.
            toppingsChoiceList = new List<Toppings>();
            remaksChoiceList = new List<Remarks>();
            DengJiaoFlag = 0;
            remarkTemporary = "";
        }
        /// <summary>
        /// 名称：grdOrderAdd
        /// 功能：新添加菜品
        /// </summary>
        /// <param name="diShesControlCls"></param>
        /// <param name="DishesCounti"></param>
        void grdOrderAdd(MenuClass diShesControlCls, double DishesCounti, getDishesPackReturnsClass getDishesPackReturnsClsTmp)
        {
            try
            {
                // Every added dish starts at a discount of 100 and with a non-null topping list,
                // which CalculationPrice and setPackageOrderCtl iterate.
                diShesControlCls.discount = 100;
                if (diShesControlCls.toppingsList == null)
                {
                    diShesControlCls.toppingsList = new List<Toppings>();
                }
                //加入套餐加载信息
                diShesControlCls.dishesPackageOnlyZhuCaiBool = PackDetailList.Where(o => o.pdtype == 2).Count() > 0;
                int AlreadyIscontriantOrderAdd = 0;
                dishSecendList = reportcategoryLists_V2.Where(t => t.rcid == diShesControlCls.rcId).ToList();

                // Rows are merged only when the dish's category is not in reportcategoryLists_V2;
                // dishes of a listed category always get a new row.
                if (dishSecendList.Count == 0)
                {
                    for (int i = 0; i < gdOrder.Children.Count; i++)
                    {
                        PackageOrderControl POContr = gdOrder.Children[i] as PackageOrderControl;
                        // A row matches only when dish number, unit, practices, toppings, package
                        // detail id, pricea, free flag, rpdid, remark and billdetailedid all
                        // agree, so dishes that differ in any of these stay on separate rows.
                        if (diShesControlCls.dishesNo == POContr.menuclass.dishesNo
                            && POContr.menuclass.dnId == diShesControlCls.dnId
                             && new HotPotService().CheckEntity(POContr.menuclass.orderPractices, diShesControlCls.orderPractices)
                            && new HotPotService().CheckEntityToppings(POContr.menuclass.toppingsList, diShesControlCls.toppingsList)
                             && (POContr.menuclass.packagedetailedid == diShesControlCls.packagedetailedid)
                            && (POContr.menuclass.pricea == diShesControlCls.pricea)
                            && POContr.menuclass.freeflag == diShesControlCls.freeflag
                            && POContr.menuclass.rpdid == diShesControlCls.rpdid
                             && new HotPotService().CheckEntityRemark(POContr.menuclass.remark, diShesControlCls.remark)
                              && new HotPotService().CheckEntityRemark(POContr.menuclass.billdetailedid, diShesControlCls.billdetailedid)
                            )
                        {
                            TextBox txtbEcou = POContr.FindName("txtbEcou") as TextBox;
                            if (txtbEcou != null)
                            {
                                // A merged count must stay below 10000: 9998 + 1 is allowed, while
                                // 9999 + 1 is refused with a toast.
                                if (double.Parse(txtbEcou.Text) + DishesCounti >= 10000)
                                {
                                    ToastControlsClass.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Maximumshare999").ToString()).show();
                                    return;
                                }
                                // The row's text and the model count are updated together, since
                                // CalculationPrice and IsMaxCount read the text box.
                                txtbEcou.Text = (double.Parse(txtbEcou.Text) + DishesCounti).ToString();
                                POContr.menuclass.count = double.Parse(txtbEcou.Text);
                            }
                            AlreadyIscontriantOrderAdd = 1;
                            break;
                        }
                    }
                }

                if (AlreadyIscontriantOrderAdd == 0)
                {
                    diShesControlCls.count = DishesCounti;
                    // No matching row was found, so a new row starts at the requested count.
                    PackageOrderControl packageOrderCtr = new PackageOrderControl(diShesControlCls, null);

                    //减
                    TextBlock txtbJian = packageOrderCtr.FindName("txtbJian") as TextBlock;
                    if (txtbJian != null)
                    {
                        // The minus and plus controls accept both mouse and touch presses.
                        txtbJian.MouseLeftButtonDown += new MouseButtonEventHandler(OrderEditTxtbJian_MouseLeftButtonUp);
                        txtbJian.TouchDown += new EventHandler<TouchEventArgs>(OrderEditTxtbJian_MouseLeftButtonUp);
                    }

                    //加
                    TextBlock txtbJia = packageOrderCtr.FindName("txtbJia") as TextBlock;
                    if (txtbJia != null)
                    {
                        txtbJia.MouseLeftButtonDown += new MouseButtonEventHandler(OrderEditTxtbJia_MouseLeftButtonUp);
                        txtbJia.TouchDown += new EventHandler<TouchEventArgs>(OrderEditTxtbJia_MouseLeftButtonUp);
                    }

                    //份
                    TextBox txtbEcou = packageOrderCtr.FindName("txtbEcou") as TextBox;
                    if (txtbEcou != null)
                    {
                        // The count box is disabled, so a row's quantity changes only through plus
                        // and minus.
                        txtbEcou.IsEnabled = false;
                    }

                    gdOrder.Children.Add(packageOrderCtr);
                }
                CalculationPrice();
                // Scrolls so that the changed or new row is visible.
                gdOrderSV.ScrollToBottom();
            }
            catch (Exception ex)
            {
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "grdOrderAdd出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /* 文字框事件  */
        #region 文字框事件

        private void OrderEdittxtbEcou_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving an empty count box puts back "1" and hides the calculator.
                se = sender as TextBox;
                if (string.IsNullOrEmpty(se.Text.ToString()))
                {
                    se.Text = "1";
                }
                calculator11.Visibility = Visibility.Collapsed;
                // Hooks PreviewMouseDown so that the next click refocuses the box; GotFocus
                // removes it again, which works with a new delegate instance because delegates
                // compare by target and method.
                se.PreviewMouseDown += new MouseButtonEventHandler(txtbEcou_PreviewMouseDown);
            }
            catch (Exception)
            {

            }
        }

        private void OrderEdittxtbEcou_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Setting OrderEditShow keeps the row click that may follow from opening the edit
                // dialog.
                OrderEditShow = true;
                TextBox txtbEcouTmp = sender as TextBox;
                if (!string.IsNullOrEmpty(txtbEcouTmp.Text.ToString().Trim()))
                {
                    // A valid count is applied and the method returns; an invalid one falls
                    // through and is reset to 1.
                    if (ChecktxtbEcouBool(txtbEcouTmp))
                    {
                        try
                        {
                            // Walks up from the text box through StackPanel and Grid to the row
                            // control; any other layout makes a cast return null, and the inner
                            // catch swallows the resulting exception.
                            PackageOrderControl packageOrderCtr = (((txtbEcouTmp.Parent as StackPanel).Parent as Grid).Parent as PackageOrderControl);
                            StackPanel spToppings = packageOrderCtr.FindName("spTopping") as StackPanel;
                            if ((PackageOrderControl)packageOrderCtr != null)
                            {
                                // IsMaxCount reads the text boxes, so the value just typed is
                                // already part of the total it checks.
                                if (IsMaxCount())
                                {
                                    ToastControlsClass.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Thisgrouphasalreadymettheselectionrulesandisnotallowedtocontinueaddingdish").ToString()).show(); return;
                                }

                                // The old count, formatted with two decimals, goes into a
                                // temporary TextBox because setPackageOrderCtl reads the old count
                                // from a text box; for example, old 2 and new 3 scale the toppings
                                // by 3/2.
                                TextBox textBoxStandarCount = new TextBox();
                                textBoxStandarCount.Text = packageOrderCtr.menuclass.count.ToString("F2");
                                setPackageOrderCtl(Convert.ToInt32(txtbEcouTmp.Text), 1, packageOrderCtr, textBoxStandarCount, spToppings);


                                // The model count follows the text only after the toppings are
                                // rescaled and the limit has passed.
                                packageOrderCtr.menuclass.count = double.Parse(txtbEcouTmp.Text);
                                CalculationPrice();
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return;
                    }
                    // Invalid input is replaced by 1 and selected; setting the text raises this
                    // handler again with "1".
                    settxtbEcouText(txtbEcouTmp);
                }
            }
            catch (Exception ex)
            {
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "OrderEdittxtbEcou_TextChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 文本框得到焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderEdittxtbEcou_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    OrderEditShow = true;
                    se = sender as TextBox;
                    // Focus and SelectAll are queued at Background priority so that they run after
                    // the current input event finishes; otherwise that event could undo the
                    // selection.
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                    {
                        Keyboard.Focus(se);
                        se.SelectAll();
                    }));
                    // With the full keyboard in use the calculator stays hidden; otherwise it
                    // opens beside the box, with an offset of six box widths minus 20.
                    if (Public.isFullKeyboard)
                    {
                        calculator11.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        OpenCalculator(se, (se.ActualWidth * 6 - 20));
                    }

                    se.PreviewMouseDown -= new MouseButtonEventHandler(txtbEcou_PreviewMouseDown);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 名称：OrderEdit_MouseLeftButtonUp
        /// 功能：菜品名左键点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OrderEdit_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // OrderEditShow is a one-shot guard set by the plus, minus and count-box handlers:
            // when it is set, this click only clears it instead of opening the edit dialog.
            if (!OrderEditShow)
            {
                PackageOrderControl packageOrderCtr = sender as PackageOrderControl;
                if ((PackageOrderControl)packageOrderCtr != null)
                {
                    // Only rows with an empty billdetailedid can be edited here.
                    if (string.IsNullOrEmpty(packageOrderCtr.menuclass.billdetailedid))
                    {
                        dishSecendList = reportcategoryLists_V2.Where(t => t.rcid == packageOrderCtr.menuclass.rcId).ToList();
                        if (packageOrderCtr.menuclass.tpids.Count > 0)
                        {
                            // Topping dishes are edited through the topping dialog with EditFlag
                            // 1; the choices are then re-applied, scaled to the row's current
                            // count, and the row control is refreshed.
                            if (!OpentopPingGroupsWindowVoid(packageOrderCtr.menuclass, 1, packageOrderCtr.menuclass.count)) return;
                            setToppingAndRemark(packageOrderCtr.menuclass, ToppingBLL.setListToppings(toppingsChoiceList, 1, packageOrderCtr.menuclass.count), remarkTemporary);
                            packageOrderCtr.setPakageOrderCtl(packageOrderCtr.menuclass);
                        }
                        else
                        {
                            if (!OpenPackRemarkSetOrderCtl(packageOrderCtr))
                            {
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                OrderEditShow = false;
            }
            // Prices are recomputed after every row click, including one that was only clearing
            // the guard.
            CalculationPrice();
        }

        /// <summary>
        /// Reopens the remark dialog for an existing row, prefilled from its MenuClass, and on
        /// confirm writes the remark and toppings back and refreshes the row; returns false when
        /// the dialog is cancelled.
        /// </summary>
        bool OpenPackRemarkSetOrderCtl(PackageOrderControl packageOrderCtr)
        {
            // Old choices are cleared first, so fields the dialog does not fill stay empty instead
            // of carrying over from another dish.
            NewToppingGroup();
            DishesClass dishesClassTmp = new DishesClass();
            dishesClassTmp.packageitemid = packageOrderCtr.menuclass.packageitemid;
            dishesClassTmp.remark = packageOrderCtr.menuclass.remark;
            dishesClassTmp.remarkTemp = packageOrderCtr.menuclass.remarkTemp;
            dishesClassTmp.TaoCanRemark = packageOrderCtr.menuclass.TaoCanRemark;
            dishesClassTmp.TaoCanRemarkTemp = packageOrderCtr.menuclass.TaoCanRemarkTemp;
            dishesClassTmp.dishesPackFlag = packageOrderCtr.menuclass.packageFlag;
            dishesClassTmp.dishesName = packageOrderCtr.menuclass.dishesname;
            dishesClassTmp.dishesNo = packageOrderCtr.menuclass.dishesNo;
            dishesClassTmp.dishesRcid = packageOrderCtr.menuclass.rcId;

            if (OpenPackRemarksWindowVoid(dishesClassTmp, true))
            {
                setToppingAndRemark(packageOrderCtr.menuclass, ToppingBLL.setListToppings(toppingsChoiceList, 1, packageOrderCtr.menuclass.count), remarkTemporary);
                packageOrderCtr.setPakageOrderCtl(packageOrderCtr.menuclass);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 名称：OrderEditTxtbJia_MouseLeftButtonUp
        /// 功能：加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OrderEditTxtbJia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                OrderEditShow = true;
                // Walks from the plus control up to its row through StackPanel and Grid; any other
                // layout makes a cast return null, and the resulting exception is logged.
                PackageOrderControl packageOrderCtr = (((((sender as TextBlock).Parent as StackPanel).Parent as Grid).Parent) as PackageOrderControl);
                TextBox txtbEcou = packageOrderCtr.FindName("txtbEcou") as TextBox;
                StackPanel spToppings = packageOrderCtr.FindName("spTopping") as StackPanel;

                if ((PackageOrderControl)packageOrderCtr != null)
                {
                    // Checks the 10000 limit before anything changes, so a refused press leaves
                    // the row as it was.
                    if (double.Parse(txtbEcou.Text) + 1 >= 10000)
                    {
                        ToastControlsClass.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Maximumshare999").ToString()).show(); return;
                    }

                    // Refuses the extra portion once the set already holds spellfoodcount
                    // portions.
                    if (IsMaxCount())
                    {
                        ToastControlsClass.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Thisgrouphasalreadymettheselectionrulesandisnotallowedtocontinueaddingdish").ToString()).show();return;
                    }

                    // Toppings are rescaled while txtbEcou still shows the old count, since
                    // setPackageOrderCtl reads the old count from it.
                    setPackageOrderCtl(double.Parse(txtbEcou.Text) + 1, 1, packageOrderCtr, txtbEcou, spToppings);

                    packageOrderCtr.menuclass.count += 1;
                    txtbEcou.Text = packageOrderCtr.menuclass.count.ToString();
                    CalculationPrice();
                }
            }
            catch (Exception ex)
            {
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "OrderEditTxtbJia_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 名称：OrderEditTxtbJian_MouseLeftButtonUp
        /// 功能：减
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OrderEditTxtbJian_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                OrderEditShow = true;
                PackageOrderControl packageOrderCtr = (((((sender as TextBlock).Parent as StackPanel).Parent as Grid).Parent) as PackageOrderControl);
                TextBox txtbEcou = packageOrderCtr.FindName("txtbEcou") as TextBox;
                StackPanel spToppings = packageOrderCtr.FindName("spTopping") as StackPanel;

                if ((PackageOrderControl)packageOrderCtr != null)
                {
                    // Going below one portion removes the row instead of leaving it at 0.
                    if (packageOrderCtr.menuclass.count - 1 < 1)
                    {
                        gdOrder.Children.Remove(packageOrderCtr);
                    }
                    else
                    {
                        // Rescales the toppings to the count minus one, reading the old count from
                        // the box before it changes.
                        setPackageOrderCtl(Convert.ToInt32(txtbEcou.Text) - 1, 1, packageOrderCtr, txtbEcou, spToppings);
                        packageOrderCtr.menuclass.count -= 1;
                        txtbEcou.Text = packageOrderCtr.menuclass.count.ToString();
                    }
                    CalculationPrice();
                }
            }
            catch (Exception ex)
            {
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "OrderEditTxtbJian_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 名称：CalculationPrice
        /// 功能：计算价格
        /// </summary>
        void CalculationPrice()
        {
            try
            {
                double DishesTotalPrice = 0;
                double addDishPrice = 0;
                // Base total = sum of pricea of the first unit x count; add-ons = every topping's
                // addprice plus each practice amount x count. For example, pricea 12.5, count 2
                // and a practice of 3 give 25.00 and 6.00.
                foreach (PackageOrderControl item in gdOrder.Children)
                {
                    if (item != null)
                    {
                        // Topping entries are added once each; the quantity shows in how many
                        // entries setPackageOrderCtl keeps in the list.
                        foreach (Toppings Tmp in item.menuclass.toppingsList)
                        {
                            addDishPrice += Tmp.addprice;
                        }
                        foreach (disheprice dpTmp in item.menuclass.orderPractices)
                        {
                            addDishPrice += dpTmp.practiceamount * int.Parse((item.FindName("txtbEcou") as TextBox).Text.Trim());
                        }
                        // Counts are read with int.Parse from the row text, so non-integer text
                        // throws; the catch logs it and both totals keep their previous values.
                        DishesTotalPrice += item.menuclass.dishesPrices[0].pricea * int.Parse((item.FindName("txtbEcou") as TextBox).Text.Trim());
                    }
                }
                // txtbTckCou holds the base total that queding_Click parses as the set price, and
                // addPrice shows the add-ons separately.
                txtbTckCou.Text = DishesTotalPrice.ToString("F2");
                addPrice.Text = addDishPrice.ToString("F2");
            }
            catch (Exception ex)
            {
                new HotPotService().WriteLog("DishesPackDetailsWindow:", "CalculationPrice出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 名称：ChecktxtbEcouBool
        /// 功能：检查菜品份数
        /// </summary>
        /// <param name="txtbEcouTmp"></param>
        /// <returns></returns>
        bool ChecktxtbEcouBool(TextBox txtbEcouTmp)
        {
            // Checks run in order: integer, number, one leading zero dropped, non-zero, below
            // 10000. Each failure shows its own toast and returns false.
            if (!Patterns.IsInt(txtbEcouTmp.Text.ToString().Trim()))
            {
                ToastControlsClass.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Thenumbermustbeaninteger").ToString()).show();
                return false;
            }
            if (!Patterns.IsNumber(txtbEcouTmp.Text.ToString().Trim()))
            {
                ToastControlsClass.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleasefillinthecorrectquantity").ToString()).show();
                return false;
            }
            // Drops a single leading zero, so "05" becomes "5"; changing the text raises
            // TextChanged again for the new value.
            if (txtbEcouTmp.Text.Trim()[0] == '0')
            {
                txtbEcouTmp.Text = txtbEcouTmp.Text.ToString().Trim().Remove(0, 1);
            }
            if (double.Parse(txtbEcouTmp.Text) == 0)
            {
                ToastControlsClass.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Thequantitycannotbe0").ToString()).show();
                return false;
            }
            // 10000 or more is refused, matching the limit used by the plus handler and by
            // grdOrderAdd.
            if (double.Parse(txtbEcouTmp.Text) >= 10000)
            {
                ToastControlsClass.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Maximumshare999").ToString()).show();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 名称：settxtbEcouText
        /// 功能：设置菜品份数为1
        /// </summary>
        /// <param name="txtBoxTmp"></param>
        void settxtbEcouText(TextBox txtBoxTmp)
        {
            // Resets an invalid count to 1 and selects it so that the next key replaces it.
            txtBoxTmp.Text = "1";
            txtBoxTmp.Focus();
            txtBoxTmp.SelectAll();
        }

        /// <summary>
        /// One-shot flag that suppresses the next row click; see OrderEdit_MouseLeftButtonUp.
        /// </summary>
        bool OrderEditShow;

        /// <summary>
        /// 名称：txtbEcou_PreviewMouseDown
        /// 功能：文本框预览按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtbEcou_PreviewMouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                PreviewMouseDownVoid(sender, e);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 名称：PreviewMouseDownVoid
        /// 功能：文本框选中状态以输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void PreviewMouseDownVoid(object sender, RoutedEventArgs e)
        {
            // Marks the press as handled so that the TextBox does not process it, then focuses the
            // box, which runs GotFocus and reopens the calculator.
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        #endregion


        /// <summary>
        /// Popup holding the on-screen keyboard; CreateKeyboards builds it, and OpenKeyboards needs
        /// it to exist first.
        /// </summary>
        Popup popupKeyboards;
        TextBox focusedTextBox;
        void OpenKeyboards(TextBox tb)
        {
            // The popup is skipped when the full keyboard setting is on.
            if (Public.isFullKeyboard) return;
            // Closing before reopening makes the popup place itself again for the new text box.
            popupKeyboards.IsOpen = false;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // The popup stays open on outside clicks only while the text box has keyboard focus.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        void CloseKeyboards()
        {
            // The null check lets the dialog openers call this before any keyboard has been
            // created.
            if (!Public.isFullKeyboard && popupKeyboards != null)
                popupKeyboards.IsOpen = false;
        }


        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.RelativePoint;
            popupKeyboards.PlacementTarget = keyboardHost;
            // Placed relative to keyboardHost and offset by its height, so the keyboard appears
            // just below the host.
            popupKeyboards.VerticalOffset = keyboardHost.ActualHeight;
            popupKeyboards.PopupAnimation = PopupAnimation.None;
            popupKeyboards.IsOpen = false;
            KeyBoards key = new KeyBoards(textBox);
            // The keyboard's own close event only closes the popup; the keyboard object is kept
            // for reuse.
            key.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = key;
            keyboardHost.Children.Add(popupKeyboards);

        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }


        /// <summary>
        /// 检查 这个聚合组 已经点的 菜品份数 如果达到 套餐设置的份数 则不允许点餐
        /// </summary>
        /// <returns></returns>
        private bool IsMaxCount()
        {
            try
            {
                // Sums the integer counts in every row's text box. With spellfoodcount 3, rows of
                // 2 and 1 give 3 >= 3, so adding is blocked.
                int i = 0;
                foreach (PackageOrderControl item in gdOrder.Children)
                {
                    TextBox txtbEcou = item.FindName("txtbEcou") as TextBox;

                    i += int.Parse(txtbEcou.Text.Trim());
                }

                if (i >= spellfood.spellfoodcount)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // A count box that cannot be parsed also blocks adding, since the method returns
                // true.
                return true;
            }
        }
    }

}
