/*
 * Runs a modal dialog for one ordered dish line, offering return, hurry, gift or gift cancel,
 * weighing, discount and price change as tabs. The constructor sets which tabs are visible from
 * the dish's flags. Window_ContentRendered then opens a first tab. Most tab handlers check a
 * privilege or ask a supervisor through Authorizations before calling DisplayTabPic to show their
 * panel. queding_Click reads which panel is visible, validates the typed values and records the
 * action type and remark in DishesOperationRemarkFromcls. It passes any request to
 * DishesOperateService, then closes. State shared across these calls includes the authorization
 * result, the chosen reason names, three reason-grid page indices, the text box the keypad edits
 * and a scale-reading counter.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using System.Data;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using Button = System.Windows.Controls.Button;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Image = System.Windows.Controls.Image;
using Window = System.Windows.Window;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesOperation.xaml 的交互逻辑
    /// </summary>
    public partial class DishesOperation : Window
    {
        /// <summary>
        /// The ordered dish this dialog acts on. Every action reads its counts, flags and ids, and
        /// it is not reloaded while the dialog is open.
        /// </summary>
        public MenuClass menuclass;


        /// <summary>
        /// 权限-true：有权限、false：无权限
        /// </summary>
        private bool hasprivalge = true;

        /// <summary>
        /// 菜品授权返回值
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsCls = null;

        /// <summary>
        /// 授权标志：0没授权；1授权
        /// </summary>
        private int AuthorizationFlag = 0;
        /// <summary>
        /// 台号+房间名称
        /// </summary>
        private string tablenames = "";

        /// <summary>
        /// The text box the on-screen keypad edits. The click, focus and lost-focus handlers of the
        /// count and weight boxes assign it. calculator1_NumClick returns early while it is null,
        /// and CheckNum, the keypad buttons and txtbTcCou_LostFocus read its Text or handlers
        /// directly.
        /// </summary>
        private TextBox se;

        /// <summary>
        /// 计重次数;
        /// </summary>
        private int weightDoubleFrequency;
        /// <summary>
        /// 灰色
        /// </summary>
        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        /// <summary>
        /// 绿色
        /// </summary>
        private Brush brush1fae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));


        //退菜原因分页总页数.
        private int pageCountUser = 0;
        //退菜原因分页当前页.
        private int pageIndexUser = 0;
        /// <summary>
        /// 折扣原因，总页数
        /// </summary>
        private int pageCountDiscountReason = 0;

        /// <summary>
        /// 折扣原因页码
        /// </summary>
        private int pageIndexDiscountReason = 0;
        //	赠送原因分页总页数.
        private int pageCountZS = 0;

        //	赠送原因分页当前页.
        private int pageIndexZS = 0;
        /// <summary>
        /// Every request this dialog sends goes through this one instance, and each call passes
        /// true as its second argument.
        /// </summary>
        private DishesOperateService dishesOperateService = new DishesOperateService();

        /// <summary>
        /// 来源增送
        /// </summary>
        private string zsly = "";
        /// <summary>
        /// 来源退菜
        /// </summary>
        private string tcly = "";
        /// <summary>
        /// 来源折扣
        /// </summary>
        private string zkly = "";

        /// <summary>
        /// 菜品类型:0：普通菜品；1. 套餐菜品
        /// </summary>
        private int dishesType = 0;

        #region 显示键盘

        /// <summary>
        /// Created in Window_Loaded only when Public.isFullKeyboard is false, so with the full
        /// keyboard it stays null. CloseKeyboards and TextBox_PreviewMouseUp check for null, and
        /// OpenKeyboards returns before touching it in that mode.
        /// </summary>
        private Popup popupKeyboards;
        /// <summary>
        /// Set to the box the pop-up keyboard was last opened for, and set back to null in
        /// Window_Unloaded.
        /// </summary>
        private TextBox focusedTextBox;

        #endregion

        /// <summary>
        /// Builds the dialog for one ordered dish. The constructor only decides which action tabs
        /// are shown. Window_ContentRendered later picks the tab that opens first, and it picks
        /// only among visible tabs, so a tab collapsed here can never be opened. tableno goes into
        /// FormTitleNo.Tag, and every request reads the table number from there.
        /// </summary>
        public DishesOperation(string tableno,string tablename, MenuClass alreadyOrderConCls, int dishesType = 0)
        {
            // A dishesType of 1 hides the weighing, gift and discount tabs at the end of this
            // constructor. In queding_Click it also makes a plain return send _packFlag 1 and
            // carry the package item id on its first line.
            this.dishesType = dishesType;
            // InitializeComponent creates every named control, so no control may be touched before
            // this call.
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // The dialog is as wide as the primary screen, and NoResize stops the user from
            // changing that.
            this.Width = SystemParameters.PrimaryScreenWidth;
            menuclass = alreadyOrderConCls;
            tablenames = tablename;
            // tableno must not be null, because the hurry, return and authorization code all call
            // ToString() on this Tag.
            FormTitleNo.Tag = tableno;
            // The title text comes from the str_Menuoperation0 resource with the dish name
            // inserted. TryFindResource returns null for a missing key, so that resource has to
            // exist or ToString() throws here.
            FormTitleNo.Content =
                string.Format(Application.Current.TryFindResource("str_Menuoperation0").ToString(),
                    this.menuclass.dishesname);
            // The send time is shown as 24-hour hours, minutes and seconds, for example 14:05:09.
            this.sendtime.Text = this.menuclass.sendtime.ToString("HH:mm:ss");

            #region 套餐控制
            // A package dish (packageFlag 1) hides both gift rows here. They are shown again below
            // only when one of its child dishes has toppings.
            if (menuclass.packageFlag == 1)
            {
                // Hidden, unlike Collapsed, keeps the space of both gift rows in the layout, so
                // the gift panel keeps its shape when they are shown again.
                this.SkZSPanel.Visibility = Visibility.Hidden;
                this.SkZSPanel2.Visibility = Visibility.Hidden;

            }
            else//如果是非套餐菜，控制是否计重菜
            {
                // Only isNoWeighing values 0 and 1 are handled. Any other value leaves the gift
                // weight label, box and unit as the XAML sets them.
                if (menuclass.isNoWeighing == 0)
                {
                    this.txtbZSCouCz.Visibility = Visibility.Hidden;
                    this.txtbZSCountCz.Visibility = Visibility.Hidden;
                    this.txtbZSCouCzUnit.Visibility = Visibility.Hidden;

                }
                else if (menuclass.isNoWeighing == 1)
                {
                    this.txtbZSCouCz.Visibility = Visibility.Visible;
                    this.txtbZSCountCz.Visibility = Visibility.Visible;
                    this.txtbZSCouCzUnit.Visibility = Visibility.Visible;
                }
            }

            #endregion

            // Price change and discount exclude each other. A dish that allows price change, is an
            // at-will package, or allows a name change shows the price tab instead of the discount
            // tab.
            if (this.menuclass.changpriceflag == 1 || this.menuclass.isatwillpack == 1 || this.menuclass.changnameFlag == 1)
            {
                // txtbZk is the discount tab and txtbXgjg the price tab, so exactly one of them is
                // visible when this block ends.
                this.txtbZk.Visibility = Visibility.Collapsed;
                this.txtbXgjg.Visibility = Visibility.Visible;

            }
            else
            {
                this.txtbXgjg.Visibility = Visibility.Collapsed;
                this.txtbZk.Visibility = Visibility.Visible;
            }

            // A special-offer dish never shows the discount tab, whichever of the two tabs the
            // previous check chose.
            if (menuclass.specialOffer == 1)
            {
                // Collapsing here can leave both the discount and price tabs hidden when the first
                // check chose discount.
                this.txtbZk.Visibility = Visibility.Collapsed;
            }

            #region 进行折扣时是否对配料一起折扣控制

            // The "with toppings" checkboxes for discount and gift appear only when toppings
            // exist. For a package dish that means toppings on any child line whose packageitemid
            // is this dish's billdetailedid.
            if (this.menuclass.toppingsList.Count > 0)
            {
                // The chained assignment sets the discount and gift checkboxes to Visible in one
                // statement, since the dish itself has toppings.
                this.chk_ZkIngredientDiscount.Visibility =
                this.chk_ZsIngredientDiscount.Visibility = Visibility.Visible;
            }
            else
            {
                if (this.menuclass.packageFlag == 1)
                {
                    // This reads setRequestsClass.tableInfoList[0]. The dialog assumes the current
                    // table is the first entry of that list, and an empty list throws here.
                    if (
                          setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.packageitemid ==
                         this.menuclass.billdetailedid).ToList().Where(oo => oo.toppings.Count > 0)
                         .Count() > 0)
                    {
                        // Only the discount checkbox is set here. The gift checkbox is shown
                        // below, together with the gift rows that were hidden above for packages.
                        this.chk_ZkIngredientDiscount.Visibility = Visibility.Visible;

                        //增送使用
                        this.SkZSPanel.Visibility = Visibility.Visible;
                        this.SkZSPanel2.Visibility = Visibility.Visible;
                        // For a package dish, only the "gift the toppings too" checkbox is used.
                        // The count and weight inputs stay hidden, because a package is gifted as
                        // a whole.
                        this.spZSPanel2_1.Visibility = Visibility.Hidden;
                        // The gift checkbox drives freetype 2 in queding_Click, so it is shown
                        // only when some child line has toppings that could be gifted with the
                        // package.
                        this.chk_ZsIngredientDiscount.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        // With no toppings the checkboxes are also unchecked, so a value left from
                        // XAML defaults can never send discount type 2 or free type 2.
                        this.chk_ZkIngredientDiscount.Visibility =
                            this.chk_ZsIngredientDiscount.Visibility = Visibility.Collapsed;
                        this.chk_ZkIngredientDiscount.IsChecked = false;
                        this.chk_ZsIngredientDiscount.IsChecked = false;
                        //为了不显示，去掉该行
                        Grid.SetRow(this.spTxtZheKou, 0);
                    }
                }
                else
                {
                    this.chk_ZkIngredientDiscount.Visibility =
                        this.chk_ZsIngredientDiscount.Visibility = Visibility.Collapsed;
                    this.chk_ZkIngredientDiscount.IsChecked = false;
                    this.chk_ZsIngredientDiscount.IsChecked = false;
                    //为了不显示，去掉该行
                    Grid.SetRow(this.spTxtZheKou, 0);
                }
            }

            #endregion

            // A gifted dish, or a spell dish with any gifted sub-line, may only have its gift
            // cancelled. Return, discount and price change are hidden. The gift tab stays only
            // when the line was not itself given because another dish was bought (byDishesId 0).
            if (this.menuclass.freeflag == 1|| CheckspellFoodDetailFree())
            {//赠菜不能进行 退/赠/折操作
                // Return, discount and price tabs are collapsed, so Window_ContentRendered can
                // only open gift, hurry or weighing for such a line.
                this.txtbTc.Visibility = Visibility.Collapsed;
                this.txtbZk.Visibility = Visibility.Collapsed;
                this.txtbXgjg.Visibility = Visibility.Collapsed;

                //赠菜中，如果被赠送对象为0
                if (this.menuclass.byDishesId == 0)
                {
                    // When byDishesId is 0, the line has no dish it was given for, so the gift tab
                    // stays and lets the user cancel the gift.
                    this.txtbZs.Visibility = Visibility.Visible;
                }
                else
                {
                    this.txtbZs.Visibility = Visibility.Collapsed;
                }
            }
            // A dish whose detailStatus is 1 cannot be hurried.
            if (this.menuclass.detailStatus == 1)
            {
                // With detailStatus 1 the hurry tab is collapsed. Window_ContentRendered then
                // starts its checks with the next tabs.
                this.txtbBz.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.txtbBz.Visibility = Visibility.Visible;
            }



            // The weighing tab and the return-weight inputs are shown only for dishes that are
            // weighed (isNoWeighing 1). queding_Click uses the visibility of txtbTcCouCz to decide
            // whether to check the weight at all.
            if (this.menuclass.isNoWeighing == 0)
            {
                // Collapsing the weighing tab also keeps Window_ContentRendered from opening it as
                // a fallback.
                this.txtbZl.Visibility = Visibility.Collapsed;
            }
            else
            {
                // txtbZl_MouseDown opens this tab straight away when the dish has no weight yet,
                // and needs no privilege in that case.
                this.txtbZl.Visibility = Visibility.Visible;

                // These three show the return weight label, box and unit. Their visibility is what
                // queding_Click tests before checking a return weight.
                this.txtbCouCz.Visibility = Visibility.Visible;
                this.txtbTcCouCz.Visibility = Visibility.Visible;
                this.txtbCouCzUnit.Visibility = Visibility.Visible;
            }
            // Marks that the return count includes dishes added to the package later.
            if (this.menuclass.packageFlag == 1 && this.menuclass.AlreadydishesFuFlag)
            {//套餐加菜的补打单，现在需要页面显示加菜的菜
                // txtExegesis is shown only for a package line with AlreadydishesFuFlag set.
                this.txtExegesis.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtExegesis.Visibility = Visibility.Collapsed;
            }


            #region 权益不允许使用操作

            // When a benefit rule covers this dish, gifting and discounting are hidden, whatever
            // the earlier checks decided.
            if (dishesApiClass.CheckBenefitRule(tableno, this.menuclass, setRequestsClass.tableInfoList[0].orderDishesList))
            {
                // CheckBenefitRule gets the table number, this dish and every line of the first
                // table entry. It runs after the gift checks, so its result wins over them.
                this.txtbZs.Visibility = Visibility.Collapsed;
                this.txtbZk.Visibility = Visibility.Collapsed;
            }


            #endregion

            // The free-text "other reason" row is hidden only when the entry with key 0 exists and
            // its value is 0. A missing list or a missing entry keeps the row visible.
            var isNoCustomReason = Public.IsOpentCustomReasonList?.Where(s => s.Item1 == 0)?.FirstOrDefault();

            if (isNoCustomReason != null && isNoCustomReason.Item2 == 0)
            {
                SPtxt.Visibility = Visibility.Collapsed;
            }
            else
            {
                SPtxt.Visibility = Visibility.Visible;
            }

            // An empty weigh unit is treated as 斤 everywhere in this dialog. The same default must
            // be kept in OpenDisplayTabPic4, the weighing check and txtbCzCoukg_TextChanged.
            this.txtbZSCouCzUnit.Text = new OperateService().GetUnit(string.IsNullOrEmpty(alreadyOrderConCls.weighdnname) ? "斤" : alreadyOrderConCls.weighdnname);
            // All three unit labels get the same GetUnit result. Each one uses a new
            // OperateService, so nothing is shared between the calls.
            this.txtbCouCzUnit.Text = new OperateService().GetUnit(string.IsNullOrEmpty(alreadyOrderConCls.weighdnname) ? "斤" : alreadyOrderConCls.weighdnname);
            this.txtbTczCouName.Text = new OperateService().GetUnit(string.IsNullOrEmpty(alreadyOrderConCls.weighdnname) ? "斤" : alreadyOrderConCls.weighdnname);

            //上菜按钮组合按钮界面控制操作按钮
            if (dishesType == 1)
            {
                // These tabs and the send-time row are collapsed after every earlier check, so
                // dishesType 1 overrides whatever those checks showed.
                this.txtbZl.Visibility = Visibility.Collapsed;
                this.txtbZs.Visibility = Visibility.Collapsed;
                this.txtbZk.Visibility = Visibility.Collapsed;
                this.textBlock3.Visibility = Visibility.Collapsed;
                this.sendtime.Visibility = Visibility.Collapsed;
                this.b1.Visibility = Visibility.Visible;
            }
            else
            {
                this.b1.Visibility = Visibility.Collapsed;
            }
        }



        /// <summary>
        /// 加载赠送原因
        /// </summary>
        /// <param name="JsonModellist">赠送原因集合</param>
        private void LoadGridGiveRemarkControl(List<dictionary> JsonModellist)
        {
            // The grid is cleared first, so every call redraws the current page from nothing. The
            // page position itself lives in pageIndexZS.
            WPgdZs.Children.Clear();
            RemarkClass remarkModel = null;
            // An empty list leaves the grid empty and does not reset pageCountZS, so the count
            // from an earlier call stays.
            int len = JsonModellist.Count;

            if (len > 0) //如果标签在范围内
            {
                // Ceiling division by 15 gives the page count.
                pageCountZS = (len % 15 == 0) ? (len / 15) : (len / 15 + 1);
                // Cells are numbered i*4+j across four rows of four. For example, with 20 reasons
                // on page 1, list items 15 to 19 fill row 0 and then row 1, column 0.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        // index is the list position of the first reason on this page: page 0
                        // starts at 0, page 2 at 30.
                        var index = pageIndexZS * 15;//4*4-1
                        // Past the end of the list nothing is drawn, so the last page leaves its
                        // trailing cells empty.
                        if (i * 4 + j + index < len)
                        {
                            // Cell (3,3) is the 16th cell, which the 15-per-page paging leaves
                            // empty. This break only ends the inner loop, and it is the last cell
                            // anyway.
                            if (i == 3 && j == 3)
                            {
                                break;
                            }


                            remarkModel = new RemarkClass();
                            // The tile's Tag keeps the id and the name of the reason. The
                            // selection logic below uses only the tile's ContentValue text.
                            remarkModel.remarkid = JsonModellist[i * 4 + j + pageIndexZS * 15].dnid;
                            remarkModel.remarkname = JsonModellist[i * 4 + j + pageIndexZS * 15].dnname;


                            ContentViewControl ctrGiveRemarkcon = new ContentViewControl(160, 50, remarkModel.remarkname, 18, "#333333");
                            ctrGiveRemarkcon.Tag = remarkModel;
                            // Mouse and touch both call the same handler, which marks the event
                            // handled so a touch is not handled twice.
                            ctrGiveRemarkcon.MouseLeftButtonDown += ctrGiveRemarkcon_MouseDown;
                            ctrGiveRemarkcon.TouchDown += ctrGiveRemarkcon_MouseDown;
                            ctrGiveRemarkcon.Margin = new Thickness(5, 0, 0, 5);

                            // After a repaint the reason chosen earlier, zsly, is shown as
                            // selected again, matched by name.
                            if (zsly == remarkModel.remarkname)
                            {
                                ContentViewControlService.CheckGreen(ctrGiveRemarkcon);
                            }

                            WPgdZs.Children.Add(ctrGiveRemarkcon);
                            // Column j and row i place the tile in the same cell that its list
                            // position counts.
                            Grid.SetColumn(ctrGiveRemarkcon, j);
                            Grid.SetRow(ctrGiveRemarkcon, i);
                        }
                    }
                }

                //创建翻页按钮
                if (pageCountZS > 1)
                {
                    // The page button gets its own RemarkClass with id 0 and the "∨" label. The
                    // handler never reads that model back.
                    remarkModel = new RemarkClass();
                    remarkModel.remarkid = 0;
                    remarkModel.remarkname = "∨";

                    // The page button is told apart from a reason by its type, CuiQiControl, in
                    // ctrGiveRemarkcon_MouseDown.
                    CuiQiControl control = new CuiQiControl(remarkModel);
                    control.remarkclass = remarkModel;

                    control.MouseLeftButtonDown += ctrGiveRemarkcon_MouseDown;
                    control.TouchDown += ctrGiveRemarkcon_MouseDown;

                    // A Tag of -1 sets the page button apart from reason tiles, whose Tag is a
                    // RemarkClass.
                    control.Tag = -1;//记住父级的labelid
                    // The page button is given the same grey that DisplayTabPic uses for inactive
                    // tabs, so it looks different from the reason tiles.
                    Border g2 = (control.FindName("bdCuiQi") as Border);
                    g2.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));

                    control.Margin = new Thickness(5, 0, 0, 5);
                    WPgdZs.Children.Add(control);
                    // Column and row 4 lie past the four defined rows and columns, and WPF clamps
                    // them to the last cell (3,3), the cell the loop leaves empty.
                    Grid.SetColumn(control, 4);
                    Grid.SetRow(control, 4);
                }
            }
        }

        /// <summary>
        /// 赠送原因菜品标签单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ctrGiveRemarkcon_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // Marked handled so the click does not reach parent elements.
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            // Any exception is written to the log and swallowed, so a failed repaint or selection
            // never closes the dialog.
            try
            {
                // GetType() equality matches only the exact CuiQiControl type, so every other
                // sender goes to the reason branch.
                if (sender.GetType() == typeof(CuiQiControl))
                {//点击翻页
                    // The page index wraps around. With 3 pages, a click on page 2 returns to page
                    // 0.
                    if ((pageIndexZS + 1) < pageCountZS)
                    {
                        pageIndexZS++;
                    }
                    else
                    {
                        this.pageIndexZS = 0;
                    }
                    // GiveRemarkList(false) must match the call in txtbZs_MouseDown, or paging
                    // would show a different list than the first page.
                    LoadGridGiveRemarkControl(BasicsStaticInformationClass.GiveRemarkList(false));
                }
                else//数据加载控件点击
                {
                    // A sender that is not a ContentViewControl fails the as-cast and is ignored.
                    ContentViewControl control = sender as ContentViewControl;
                    if (control != null)
                    {
                        // Picking a reason clears the shared free-text remark held in
                        // dishesEditorFromcls.
                        dishesEditorFromcls.remark = "";
                        bool isqx = false;//判断操作类型

                        // The selected state has to be read before the loop below clears every
                        // selection.
                        if (ContentViewControlService.IsChecked(control))//判断是否选中
                        {
                            isqx = true;
                        }
                        // Only ContentViewControl children are unchecked, so the page button keeps
                        // its look.
                        for (int i = 0; i < WPgdZs.Children.Count; i++)
                        {
                            if (WPgdZs.Children[i].GetType() == typeof(ContentViewControl))
                            {
                                ContentViewControlService.UnCheck(WPgdZs.Children[i] as ContentViewControl);
                            }
                        }
                        // One click toggles a single choice. Clicking the selected reason clears
                        // zsly and leaves nothing selected, and clicking another reason selects
                        // only that one.
                        if (isqx)
                        {
                            zsly = "";
                        }
                        else
                        {
                            ContentViewControlService.CheckGreen(control);
                            // zsly holds the reason text, which LoadGridGiveRemarkControl compares
                            // by name to re-mark the tile after paging.
                            zsly = control.ContentValue;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                WebUtils.WriteLog("dishesOperation", "ctrGiveRemarkcon_MouseDown错误:" + exp.Message + exp.StackTrace + exp.Source);
            }
        }

        /// <summary>
        /// 加载退菜原因
        /// </summary>
        /// <param name="JsonModellist">退菜原因集合</param>
        private void LoadGridBackRemarkControl(List<dictionary> JsonModellist)
        {
            // Redraws the return reasons from scratch. pageIndexUser keeps the page, so opening
            // the return tab again shows the last page viewed.
            backreason.Children.Clear();
            RemarkClass remarkModel = null;
            int len = JsonModellist.Count;

            if (len > 0) //如果标签在范围内
            {
                // Ceiling division by 15 again: 15 reasons give one page, 16 give two, and only
                // then is the page button added.
                pageCountUser = (len % 15 == 0) ? (len / 15) : (len / 15 + 1);
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        // With pageIndexUser 1, index is 15, so the first tile shows list item 15.
                        var index = pageIndexUser * 15;//4*4-1
                        if (i * 4 + j + index < len)
                        {
                            // Cell (3,3) is kept free for the page button, matching the
                            // 15-per-page count.
                            if (i == 3 && j == 3)
                            {
                                break;
                            }

                            remarkModel = new RemarkClass();
                            remarkModel.remarkid = JsonModellist[i * 4 + j + pageIndexUser * 15].dnid;
                            remarkModel.remarkname = JsonModellist[i * 4 + j + pageIndexUser * 15].dnname;


                            ContentViewControl ctrBackRemarkcon = new ContentViewControl(160, 50, remarkModel.remarkname, 18, "#333333");
                            ctrBackRemarkcon.Tag = remarkModel;
                            ctrBackRemarkcon.MouseLeftButtonDown += ctrBackRemarkcon_MouseDown;
                            ctrBackRemarkcon.TouchDown += ctrBackRemarkcon_MouseDown;
                            ctrBackRemarkcon.Margin = new Thickness(5, 0, 0, 5);
                            backreason.Children.Add(ctrBackRemarkcon);

                            // tcly is the return reason chosen earlier, so it shows as selected
                            // again after the page changes.
                            if (tcly == remarkModel.remarkname)
                            {
                                ContentViewControlService.CheckGreen(ctrBackRemarkcon);
                            }

                            Grid.SetColumn(ctrBackRemarkcon, j);
                            Grid.SetRow(ctrBackRemarkcon, i);
                        }
                    }
                }


                //创建翻页按钮
                if (pageCountUser > 1)
                {
                    remarkModel = new RemarkClass();
                    remarkModel.remarkid = 0;
                    remarkModel.remarkname = "∨";

                    // The page button is a CuiQiControl, which is how ctrBackRemarkcon_MouseDown
                    // tells it apart from a reason tile.
                    CuiQiControl control = new CuiQiControl(remarkModel);
                    control.remarkclass = remarkModel;

                    control.MouseLeftButtonDown += ctrBackRemarkcon_MouseDown;
                    control.TouchDown += ctrBackRemarkcon_MouseDown;

                    control.Tag = -1;//记住父级的labelid
                    Border g2 = (control.FindName("bdCuiQi") as Border);
                    g2.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));

                    control.Margin = new Thickness(5, 0, 0, 5);
                    backreason.Children.Add(control);
                    // Row and column 4 are clamped by the grid into the free cell (3,3), as with
                    // the gift grid.
                    Grid.SetColumn(control, 4);
                    Grid.SetRow(control, 4);
                }
            }
        }

        /// <summary>
        /// 退菜原因菜品标签单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ctrBackRemarkcon_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (e != null)//内部创建对象时，这个为null
                    e.Handled = true;//布膨胀
                if (sender.GetType() == typeof(CuiQiControl))
                {//点击翻页
                    // Paging wraps just like the gift grid: the last page goes back to page 0.
                    if ((pageIndexUser + 1) < pageCountUser)
                    {
                        pageIndexUser++;
                    }
                    else
                    {
                        this.pageIndexUser = 0;
                    }
                    // BackRemarkList is read as a property here, the same source txtbTc_MouseDown
                    // uses, so paging stays on the same list.
                    LoadGridBackRemarkControl(BasicsStaticInformationClass.BackRemarkList);
                }
                else//数据加载控件点击
                {
                    ContentViewControl control = sender as ContentViewControl;
                    if (control != null)
                    {
                        // Picking a return reason clears the shared free-text remark in
                        // dishesEditorFromcls, the same as the gift and discount handlers do.
                        dishesEditorFromcls.remark = "";

                        // Unlike the gift and discount grids, this has no toggle-off. Clicking the
                        // selected reason keeps it selected, so once chosen, a return reason can
                        // only be replaced, never cleared.
                        for (int i = 0; i < this.backreason.Children.Count; i++)
                        {
                            if (backreason.Children[i].GetType() == typeof(ContentViewControl))
                            {
                                ContentViewControlService.UnCheck(backreason.Children[i] as ContentViewControl);
                            }
                        }

                        ContentViewControlService.CheckGreen(control);
                        // tcly keeps the selected text for repaints. queding_Click builds the
                        // remark from the checked tiles, not from tcly.
                        tcly = control.ContentValue;
                    }
                }
            }
            catch (Exception exp)
            {
                WebUtils.WriteLog("dishesOperation", "ctrBackRemarkcon_MouseDown错误:" + exp.Message + exp.StackTrace + exp.Source);
            }
        }

        /// <summary>
        /// 加载折扣原因
        /// </summary>
        void LoadDiscountReason(List<dictionary> discountReasonlist)
        {
            // Redraws the discount reasons for pageIndexDiscountReason, which keeps its value
            // between openings of the discount tab.
            discountReason.Children.Clear();
            DiscountReasonClass discountReasonCls = null;
            int len = discountReasonlist.Count;

            if (len > 0) //如果标签在范围内
            {
                // Same paging as the other grids: 30 reasons give 2 pages, 31 give 3.
                pageCountDiscountReason = (len % 15 == 0) ? (len / 15) : (len / 15 + 1);

                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        var index = pageIndexDiscountReason * 15;//4*4-1

                        if (i * 4 + j + index < len)
                        {
                            if (i == 3 && j == 3)
                            {
                                break;
                            }

                            discountReasonCls = new DiscountReasonClass();
                            // Only the reason name is kept, because the discount request sends the
                            // name in discountreason.
                            discountReasonCls.discountreason = discountReasonlist[i * 4 + j + pageIndexDiscountReason * 15].dnname;

                            ContentViewControl ctrDiscountReasoncon = new ContentViewControl(160, 50, discountReasonCls.discountreason, 18, "#333333");

                            ctrDiscountReasoncon.Tag = discountReasonCls;
                            ctrDiscountReasoncon.MouseLeftButtonDown += ctrDiscountReason_MouseDown;
                            ctrDiscountReasoncon.TouchDown += ctrDiscountReason_MouseDown;

                            // A discount of 100 means no discount, so a stored reason on a
                            // full-price dish is not shown.
                            if (!string.IsNullOrEmpty(this.menuclass.dandiscountreason) && this.menuclass.discount != 100 && discountReasonCls.discountreason == this.menuclass.dandiscountreason)
                            {
                                ContentViewControlService.CheckGreen(ctrDiscountReasoncon);
                            }
                            // This second check runs only when the dish has no stored reason. A
                            // dish with a stored reason re-marks only that stored one.
                            if (string.IsNullOrEmpty(this.menuclass.dandiscountreason) && zkly == discountReasonCls.discountreason)
                            {
                                ContentViewControlService.CheckGreen(ctrDiscountReasoncon);
                            }

                            // The tile is added before its grid cell is set, the same as in the
                            // other two grids.
                            discountReason.Children.Add(ctrDiscountReasoncon);
                            Grid.SetColumn(ctrDiscountReasoncon, j);
                            Grid.SetRow(ctrDiscountReasoncon, i);
                        }
                    }
                }

                if (pageCountDiscountReason > 1)
                {
                    //创建翻页按钮
                    discountReasonCls = new DiscountReasonClass();
                    discountReasonCls.discountreason = "∨";
                    // The discount page button is a DiscountReasonControlNew.
                    // ctrDiscountReason_MouseDown tells it apart from a reason by that type.
                    DiscountReasonControlNew control = new DiscountReasonControlNew(discountReasonCls);
                    // The page button's model carries the "∨" label, and the handler never reads
                    // it.
                    control.discountReasonclass = discountReasonCls;

                    control.MouseLeftButtonDown += ctrDiscountReason_MouseDown;
                    control.TouchDown += ctrDiscountReason_MouseDown;

                    // A Tag of -1 marks the page button. Reason tiles carry a DiscountReasonClass
                    // in their Tag.
                    control.Tag = -1;//记住父级的labelid

                    Border g2 = (control.FindName("bdDiscountReason") as Border);
                    g2.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));

                    discountReason.Children.Add(control);
                    // Column and row 4 are clamped into the empty cell (3,3) beside the last
                    // reason.
                    Grid.SetColumn(control, 4);
                    Grid.SetRow(control, 4);

                }
            }
        }

        /// <summary>
        /// Discount reason click. Paging wraps to the first page. A reason click toggles the single
        /// choice, like the gift reasons.
        /// </summary>
        void ctrDiscountReason_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // This handler has no try block, unlike the gift and return handlers, so an exception
            // here is not logged.
            if (sender.GetType() == typeof(DiscountReasonControlNew))
            {//点击翻页
                // With 2 pages, a click on page 1 goes back to page 0.
                if ((pageIndexDiscountReason + 1) < pageCountDiscountReason)
                {
                    pageIndexDiscountReason++;
                }
                else
                {
                    this.pageIndexDiscountReason = 0;
                }

                LoadDiscountReason(BasicsStaticInformationClass.DiscountRemarkList);
            }
            else
            {
                ContentViewControl control = sender as ContentViewControl;
                if (control != null)
                {
                    // Picking a reason clears the shared free-text remark, as in the other reason
                    // handlers.
                    dishesEditorFromcls.remark = "";
                    bool isqx = false;//判断操作类型

                    // The selected state is read before the loop below unchecks every tile,
                    // because after that it can no longer be told.
                    if (ContentViewControlService.IsChecked(control))//判断是否选中
                    {
                        isqx = true;
                    }
                    for (int i = 0; i < discountReason.Children.Count; i++)
                    {
                        if (discountReason.Children[i].GetType() == typeof(ContentViewControl))
                        {
                            ContentViewControlService.UnCheck(discountReason.Children[i] as ContentViewControl);
                        }
                    }
                    if (isqx)
                    {
                        zkly = "";
                        // Clicking the selected reason clears zkly and returns at once, leaving no
                        // reason selected.
                        return;
                    }

                    ContentViewControlService.CheckGreen(control);
                    zkly = control.ContentValue;
                }
            }

        }

        #region 退菜，估清，赠送，折扣，修改价格

        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTc_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            #region 权限控制

            // The result of an earlier authorization is dropped, so one can never carry over to
            // another action.
            AuthorizationReturnsCls = null;

            // The dish number goes into the name box's Tag, next to the dish name shown as text.
            this.txtbName.Text = this.menuclass.dishesname;
            this.txtbName.Tag = this.menuclass.dishesNo;
            // The offered count is count plus TuiCount. For example, count 3 and TuiCount 1 give
            // 4, and the return box starts at that full amount.
            this.txtbDjCou.Text = (this.menuclass.count + this.menuclass.TuiCount).ToString();
            this.txtbTcCou.Text = (this.menuclass.count + this.menuclass.TuiCount).ToString();
            // The weight box starts at the full weight, so an untouched weighed return satisfies
            // the "count and weight both whole" rule.
            this.txtbTcCouCz.Text = this.menuclass.czCount.ToString();
            this.txtbUnit.Text = this.menuclass.dnname;
            this.txtbUnit1.Text = this.menuclass.dnname;
            // The reason grid is rebuilt every time the return tab is opened, so a reason picked
            // earlier is re-marked by tcly.
            this.LoadGridBackRemarkControl(BasicsStaticInformationClass.BackRemarkList);
            // printFlags 0 checks the ReturnDishesing privilege. Any other value checks
            // PreReturnDishesing, which has no returnnoauthorize bypass.
            if (this.menuclass.printFlags == 0)
            {
                // returnnoauthorize 1 opens the tab with no privilege check or authorization.
                if (this.menuclass.returnnoauthorize == 1 || APICommons.ValidatePrivilege("ReturnDishesing"))
                {
                    AuthorizationFlag = 0;
                    this.DisplayTabPic(1, sender);
                }
                else if (this.menuclass.returnnoauthorize == 0 && !APICommons.ValidatePrivilege("ReturnDishesing"))
                {
                    // Both type arguments are 1 here, matching the other per-dish authorizations
                    // in this dialog. A successful result fills AuthorizationReturnsCls, whose
                    // accreditNo becomes the grant user.
                    bool isareas = Authorizations(1, FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "ReturnDishesing", 1);
                    if (isareas)
                    {
                        AuthorizationFlag = 1;
                        this.DisplayTabPic(1, sender);
                    }
                    else
                    {
                        // A refused authorization closes the dialog with DialogResult true and
                        // sends nothing. Only quxiao_Click closes with false.
                        DialogResult = true;
                        this.ClearWrapPanel();
                        this.Close();
                    }
                }
                else
                {
                    // This branch is reached only when returnnoauthorize has a value other than 0
                    // or 1.
                    if (!hasprivalge)
                    {
                        // hasprivalge is false only when Window_ContentRendered opened this tab as
                        // a fallback, so closing here ends a dialog the user could not use.
                        DialogResult = true;
                        this.ClearWrapPanel();
                        this.Close();
                    }
                }
            }
            else
            {
                // Here the privilege alone decides, and returnnoauthorize is not consulted.
                if (APICommons.ValidatePrivilege("PreReturnDishesing"))
                {
                    AuthorizationFlag = 0;
                    this.DisplayTabPic(1, sender);
                }
                else
                {
                    // Supervisor authorization is requested under PreReturnDishesing rather than
                    // ReturnDishesing.
                    bool isareas = Authorizations(1, FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "PreReturnDishesing", 1);
                    if (isareas)
                    {
                        AuthorizationFlag = 1;
                        this.DisplayTabPic(1, sender);
                    }
                    else
                    {
                        if (!hasprivalge)
                        {
                            DialogResult = true;
                            this.WPgdZs.Children.Clear();
                            this.backreason.Children.Clear();
                            this.Close();
                        }
                        else
                        {
                            DialogResult = true;
                            this.WPgdZs.Children.Clear();
                            this.backreason.Children.Clear();
                            this.Close();
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// 催菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbBz_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            // The hurry tab needs no authorization, so any earlier authorization result is just
            // dropped.
            AuthorizationReturnsCls = null;
            // With no table name the prompt shows only the table number. Otherwise the name
            // follows the number directly, so table "12" and name "VIP" give "12VIP".
            if (tablenames == "")
            {
                this.txtbCuic.Text =
                   string.Format(Application.Current.TryFindResource("str_Urge0of1").ToString(), this.FormTitleNo.Tag.ToString().Trim(), this.menuclass.dishesname);
            }
            else
            {
                this.txtbCuic.Text = string.Format(Application.Current.TryFindResource("str_Urge0of1").ToString(), this.FormTitleNo.Tag.ToString().Trim() + this.tablenames, this.menuclass.dishesname);

            }
            // Hurry has only the privilege check, with no supervisor path.
            if (APICommons.ValidatePrivilege("Reminder"))
            {
                AuthorizationFlag = 0;
                this.DisplayTabPic(2, sender);
            }
            else
            {
                // Without the privilege every panel is hidden and the dialog stays open with only
                // the toast. gdCc is set to Hidden, not Collapsed, and Window_ContentRendered's
                // last branch collapses it afterwards.
                this.gdTc.Visibility = Visibility.Collapsed;
                this.gdCc.Visibility = Visibility.Hidden;
                this.gdZs.Visibility = Visibility.Collapsed;

                this.gdZl.Visibility = Visibility.Collapsed;
                this.gdZk.Visibility = Visibility.Collapsed;
                this.gdXgjg.Visibility = Visibility.Collapsed;
                // This toast is shown on GrdMsgShow, while every other message in this dialog uses
                // gdDishesOperation.
                Toast.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Youdonthaveauthoritytourgedish").ToString()).show();
            }
        }

        /// <summary>
        /// 赠送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZs_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀

            #region 权限控制
            // With isfreegift 0, only the gdBkzs panel is shown through case 99. No fields are
            // filled and no authorization is asked.
            if (menuclass.isfreegift == 0)
            {
                DisplayTabPic(99, sender);
                return;
            }

            // The result of an earlier authorization is dropped, so only an authorization made for
            // this gift can set the grant user.
            AuthorizationReturnsCls = null;

            this.txtbZSName.Text = this.menuclass.dishesname;
            this.txtbZSName.Tag = this.menuclass.dishesNo;
            // The gift count starts at count plus TuiCount, the same figure used for a full
            // return.
            this.txtbZSDjCou.Text = (this.menuclass.count + this.menuclass.TuiCount).ToString();
            this.txtbZSCount.Text = (this.menuclass.count + this.menuclass.TuiCount).ToString();
            this.txtbZSCountCz.Text = this.menuclass.czCount.ToString();
            this.txtbZSUnit.Text = this.menuclass.dnname;
            this.txtbZSUnit1.Text = this.menuclass.dnname;
            // The gift grid is rebuilt on each opening, and zsly re-marks the reason picked
            // before.
            this.LoadGridGiveRemarkControl(BasicsStaticInformationClass.GiveRemarkList(false));
            // freeflag 0 is a new gift and needs the privilege. A line that is already free goes
            // to the else branch, which cancels the gift without authorization.
            if (this.menuclass.freeflag == 0)
            {
                // When reasons are not required, both the reason grid and the free-text row are
                // hidden.
                if (!Public.IsRequiredReason)
                {
                    this.WPgdZs.Visibility = this.SPtxt.Visibility = Visibility.Collapsed;
                }
                // givenoauthorize 1 skips the privilege check just as returnnoauthorize does for
                // returns.
                if (this.menuclass.givenoauthorize == 1 || APICommons.ValidatePrivilege("Give"))
                {
                    AuthorizationFlag = 0;
                    this.DisplayTabPic(3, sender);
                }
                else if (Authorizations(1, FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "Give", 1))
                {
                    AuthorizationFlag = 1;
                    this.DisplayTabPic(3, sender);
                }
                else if (!hasprivalge)
                {
                    // When authorization is refused but hasprivalge is true, none of these
                    // branches runs, so the gift tab is not shown and the dialog stays on its
                    // current panel.
                    DialogResult = true;
                    this.ClearWrapPanel();
                    this.Close();
                }
            }
            else
            {
                // Cancelling a gift sets AuthorizationFlag 0, so the logged-in user becomes the
                // grant user.
                AuthorizationFlag = 0;
                this.DisplayTabPic(3, sender);
            }
            #endregion
        }

        /// <summary>
        /// 最小重量计量的菜品称重重量操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZl_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            //当菜品重量是0，不需要权限进入称重
            if (this.menuclass.czCount == 0)
            {
                // A dish with no weight yet is weighed without the editWight privilege, and
                // Window_ContentRendered relies on this for freshly ordered weighed dishes.
                OpenDisplayTabPic4(sender);
                return;
            }

            // Changing an existing weight needs editWight or a supervisor authorization.
            if (APICommons.ValidatePrivilege("editWight"))
            {
                OpenDisplayTabPic4(sender);
            }
            else
            {
                if (Authorizations(1, FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "editWight", 1))
                {
                    OpenDisplayTabPic4(sender);
                }
                else
                {
                    // A refused weight authorization also resets the checkout click flags before
                    // closing, which the other refusals do not do.
                    setBillintclickedVoid();
                    this.DialogResult = true;
                    this.ClearWrapPanel();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Shows the dish's weight twice. One box shows it converted into the scale unit, which
        /// defaults to 千克 when no scale is set up. The other shows it in the dish's own unit, which
        /// defaults to 斤.
        /// </summary>
        private void OpenDisplayTabPic4(object sender)
        {
            // Weighing always counts as done by the logged-in user, even after an authorization.
            AuthorizationFlag = 0;
            // The scale unit comes from the first configured scale. With no scale list, or an
            // empty one, it falls back to 千克.
            string czunit = Public.gElectronicScaleCls == null || Public.gElectronicScaleCls.Count == 0 ? "千克" : Public.gElectronicScaleCls[0].weighdnname;
            // The weight is formatted with three decimals before conversion, matching the
            // three-decimal limit of IsMoney3 on the weight boxes.
            txtbCzCoukg.Text = new OperateService().WeightConvert(string.IsNullOrEmpty(this.menuclass.weighdnname) ? "斤" : this.menuclass.weighdnname, string.IsNullOrEmpty(czunit) ? "千克" : czunit, this.menuclass.czCount.ToString("f3"));
            // The dish-unit box gets czCount with the default number format, so 1.5 shows as "1.5"
            // and not with three fixed decimals.
            this.txtbTczCou.Text = this.menuclass.czCount.ToString();
            this.txtbCuinames.Text = this.menuclass.dishesname;
            // DisplayTabPic case 4 then subscribes to the scale and sets which weight box is
            // editable.
            this.DisplayTabPic(4, sender);
        }

        /// <summary>
        /// 折扣
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZk_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀

            #region 权限控制
            // Any earlier authorization is dropped, so the discount's grant user comes only from
            // this opening or from CheckAuthorizationMaxdiscount.
            AuthorizationReturnsCls = null;
            this.txtbCuknames.Text = this.menuclass.dishesname;
            // The discount box starts at the dish's current discount, where 100 is full price.
            this.txtbTckCou.Text = this.menuclass.discount.ToString();

            // The reason grid is loaded only when reasons are required. Otherwise it stays empty,
            // and CheckGetDiscountReason finds nothing checked.
            if (Public.IsRequiredReason)
            {
                LoadDiscountReason(BasicsStaticInformationClass.DiscountRemarkList);
            }
            else
            {
                this.spDiscountReason.Visibility = Visibility.Collapsed;
            }

            if (APICommons.ValidatePrivilege("SingleDishesDiscount"))
            {
                // Having the privilege sets hasprivalge true, so a later refused authorization
                // would not close the dialog.
                this.hasprivalge = true;
                AuthorizationFlag = 0;
                this.DisplayTabPic(5, sender);
            }
            else if (this.Authorizations(1, FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "SingleDishesDiscount", 1))
            {
                // An authorized discount sets AuthorizationFlag 1. queding_Click then checks the
                // typed discount against Public.AuthorizationMaxdiscount instead of
                // Public.maxdiscount.
                AuthorizationFlag = 1;
                this.DisplayTabPic(5, sender);
            }
            else if (!this.hasprivalge)
            {
                // A refused authorization closes the dialog only when this tab was opened as a
                // fallback, with hasprivalge false.
                this.DialogResult = true;
                this.ClearWrapPanel();
                this.Close();
            }
            #endregion
        }

        /// <summary>
        /// 修改价格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbXgjg_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀

            #region 权限控制

            this.txtbCuinamess.Text = this.menuclass.dishesname;
            // The price is shown with two decimals, so 12.5 appears as "12.50", matching the
            // two-decimal limit of IsMoney2 on the price box.
            this.txtbPrice.Text = this.menuclass.price.ToString("F2");

            // Unlike the other tabs, this handler does not drop AuthorizationReturnsCls first.
            // AuthorizationFlag is still set fresh in each branch.
            if (APICommons.ValidatePrivilege("ModifiedDishesPrice"))
            {
                this.hasprivalge = true;
                AuthorizationFlag = 0;
                this.DisplayTabPic(6, sender);
            }
            else if (this.Authorizations(1, FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "ModifiedDishesPrice", 1))
            {
                AuthorizationFlag = 1;
                this.DisplayTabPic(6, sender);
            }
            else if (!this.hasprivalge)
            {
                this.DialogResult = true;
                this.ClearWrapPanel();
                this.Close();
            }
            #endregion
        }

        /// <summary>
        /// 授权操作
        /// </summary>
        /// <param name="iAccreditType">授权类型:0:单点菜;1:订单即结单</param>
        /// <param name="tablenos">餐厅台位</param>
        /// <param name="ibillbackdetailed">billdetailed,orderno当时ID</param>
        /// <param name="privilegeno"></param>
        /// <param name="iAccreditbillType">授权类型:0:单张账单授权；1：账单班次授权</param>
        /// <returns></returns>
        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Both type parameters are passed through unchanged, and the window title comes from
            // the str_Authorizedoperation resource.
            PublicForms.AuthorizationWindow AuthorizationWindowfrm =
              new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            // Owner keeps the authorization window above this dialog, and ShowInTaskbar false
            // keeps it off the taskbar.
            AuthorizationWindowfrm.Owner = this;
            AuthorizationWindowfrm.ShowInTaskbar = false;
            // This sets the opacity of the window's own background brush, so the dialog behind
            // stays partly visible.
            AuthorizationWindowfrm.Background.Opacity = 0.7;
            // ShowDialog returns a nullable bool. .Value throws if the window closes without
            // setting DialogResult.
            bool isareas = AuthorizationWindowfrm.ShowDialog().Value;
            // AuthorizationRequestsCls is read even after a refusal. Callers only read accreditNo
            // when AuthorizationFlag is 1, which is set only after success.
            AuthorizationReturnsCls = AuthorizationWindowfrm.AuthorizationRequestsCls;
            return isareas;
        }

        /// <summary>
        /// Cancel resets the checkout flags, then closes with DialogResult false. It is also called
        /// with null arguments after a refused gift check.
        /// </summary>
        private void quxiao_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            // The checkout click flags are cleared before closing, so checkout buttons elsewhere
            // act again after a cancel.
            setBillintclickedVoid();

            this.DialogResult = false;
            // The generated reason tiles are removed before the window closes, the same as in
            // every other closing path.
            this.ClearWrapPanel();
            this.Close();
        }

        /// <summary>
        /// 检验折扣原因
        /// </summary>
        /// <param name="isCheck"></param>
        void CheckGetDiscountReason(out bool isCheck)
        {
            // isCheck stays false when the grid has no tiles, for example when reasons are not
            // required and the grid was never loaded.
            isCheck = false;
            // The loop runs from 1 and reads index i-1, so it visits children 0 to Count-1 and
            // stops at the first checked tile.
            for (int i = 1; i <= discountReason.Children.Count; i++)
            {
                if (discountReason.Children[i - 1].GetType() == typeof(ContentViewControl))
                {
                    if (ContentViewControlService.IsChecked(discountReason.Children[i - 1] as ContentViewControl))
                    {
                        isCheck = true;
                        break;
                    }
                    else
                    {
                        isCheck = false;
                    }
                }
            }
        }

        /// <summary>
        /// Confirm. The visible tab decides the action: return, gift, hurry, weigh, discount or
        /// price. Each branch writes its type into
        /// DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag, then checks the input and
        /// sends one request. A failed check returns and leaves the dialog open. Every branch that
        /// finishes falls through to the shared close with DialogResult true. A part return of a
        /// package dish is the exception: it closes early and only passes the count back.
        /// </summary>
        private void queding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            // Each branch tests one panel's visibility. DisplayTabPic shows only one panel at a
            // time, so at most one branch runs.
            if (this.gdTc.Visibility == Visibility.Visible)
            {
                //set菜品操作函数类型
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 1;

                //set菜品操作授权人工号
                if (this.AuthorizationFlag == 1)
                {
                    // The grant user is the supervisor when one authorized this dialog, otherwise
                    // the logged-in user. The same rule is used for every request below.
                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = this.AuthorizationReturnsCls.accreditNo;
                }
                else
                {
                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = Public.LoginNo;
                }

                // An empty return count shows a toast and leaves the dialog open, with nothing
                // changed.
                if (string.IsNullOrEmpty(this.txtbTcCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseenterthenumberofwithdrawals")).show();
                    return;
                }
                // A count that fails IsNumber is reset to the full ordered count before returning.
                if (!Patterns.IsNumber(this.txtbTcCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofwithdrawals")).show();
                    // The reset puts back the full count, so pressing confirm again would return
                    // the whole line.
                    this.txtbTcCou.Text = this.txtbDjCou.Text;

                    return;
                }
                // Decimal compare, so a return count with a fraction is checked exactly against
                // the ordered count.
                if (System.Convert.ToDecimal(this.txtbTcCou.Text) > System.Convert.ToDecimal(this.txtbDjCou.Text))
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Thenumberofwithdrawalsismorethanthenumberofordereddishes")).show();
                    this.txtbTcCou.Text = this.txtbDjCou.Text;

                    return;
                }

                //称重菜验证条件
                if (this.txtbTcCouCz.Visibility == Visibility.Visible && string.IsNullOrEmpty(this.txtbTcCouCz.Text.ToString().Trim()))
                {
                    // A visible but empty weight box stops here, before Convert.ToDecimal below
                    // could fail on it.
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseentertheweightofthewithdrawal")).show();
                    return;
                }
                //数量退完,完全退,如果已点菜品重量小，则为0
                if (this.txtbTcCouCz.Visibility == Visibility.Visible && System.Convert.ToDecimal(this.menuclass.czCount) != 0)
                {
                    // Count and weight must both be full or both partial. For example, with 4
                    // ordered and weight 2.0, a return of weight 2.0 with count 3 is rejected and
                    // the count is reset to 4.
                    if (System.Convert.ToDecimal(this.txtbTcCouCz.Text) == System.Convert.ToDecimal(this.menuclass.czCount)
                      && System.Convert.ToDecimal(this.txtbTcCou.Text) != System.Convert.ToDecimal(this.txtbDjCou.Text))
                    {
                        Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Thewithdrawalamountofweightandquantitymustbewhole")).show();
                        this.txtbTcCou.Text = this.txtbDjCou.Text;
                        return;
                    }

                    //质量退完，完全退
                    if (System.Convert.ToDecimal(this.txtbTcCou.Text) == System.Convert.ToDecimal(this.txtbDjCou.Text)
                        && System.Convert.ToDecimal(this.txtbTcCouCz.Text) != System.Convert.ToDecimal(this.menuclass.czCount))
                    {
                        // The opposite case: count 4 of 4 with weight 1.5 of 2.0 is rejected too,
                        // and again only the count box is reset.
                        Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Thewithdrawalamountofweightandquantitymustbewhole")).show();
                        this.txtbTcCou.Text = this.txtbDjCou.Text;
                        return;
                    }
                }


                // Calling the change handlers with null runs their checks once more on the final
                // text, because a value set from code may not have passed them.
                this.txtbTcCou_TextChanged(null, null);
                // Both handlers read their boxes directly and ignore the null arguments. A
                // correction they make changes the text that is parsed below.
                this.txtbTcCouCz_TextChanged(null, null);
                // The remark is rebuilt from the tiles on every confirm, so a failed earlier
                // attempt leaves nothing behind.
                DishesOperationRemarkFromcls.DishesOperationremarkback = "";
                // Each selected return reason is joined into the remark with no separator.
                for (int i = 1; i <= backreason.Children.Count; i++)
                {
                    if (backreason.Children[i - 1].GetType() == typeof(ContentViewControl))
                    {
                        ContentViewControl c = backreason.Children[i - 1] as ContentViewControl;
                        if (ContentViewControlService.IsChecked(c))
                        {
                            DishesOperationRemarkFromcls.DishesOperationremarkback += c.ContentValue;
                        }
                    }
                }
                // A count of 0 is rejected before the missing-reason check, so a zero count with
                // no reason shows the count message.
                if (double.Parse(this.txtbTcCou.Text) == 0)
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseenterthenumberofwithdrawals")).show();
                    return;
                }

                else if (DishesOperationRemarkFromcls.DishesOperationremarkback == "")
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Nochoosethereasonofdishwithdraw")).show();
                    return;
                }
                else if (menuclass.packageFlag != 1 || menuclass.packageFlag == 1 && System.Convert.ToDecimal(this.txtbTcCou.Text) == System.Convert.ToDecimal(this.txtbDjCou.Text))
                {
                    // Non-package returns and full returns of a package are sent from here. A flag
                    // of 0 tells the caller that no count is being handed back.
                    DishesOperationRemarkFromcls.DishesOperationremarkbackAllCountFlag = 0;//是否是本单的退菜,非整单退菜

                    // One request holds all return lines. The buy-and-get-free code below may add
                    // lines for free dishes to it.
                    backDishesRequestsClass backDishesRequestsCls = new backDishesRequestsClass();
                    List<backDishes> backDishesList = new List<backDishes>();
                    backDishes backDishesCls = null;
                    backDishes packBackDishesCls = null;


                    // A spell dish returns every sub-line with its own stored count and weight,
                    // whatever count was typed.
                    if (menuclass.spellfoodDetailList != null && menuclass.spellfoodDetailList.Count > 0)
                    {
                        // Every sub-line returns its whole stored count and weight, so for a spell
                        // dish the typed count only needs to pass the checks above.
                        foreach (var item in menuclass.spellfoodDetailList)
                        {
                            backDishesList.Add(new backDishes()
                            {
                                billdetailedid = item.billdetailedid,
                                dishesNo = item.dishesNo,
                                count = item.count,
                                czcount = item.czCount,
                                remark = DishesOperationRemarkFromcls.DishesOperationremarkback,
                                packageitemid = ""
                            });
                        }
                        // _packFlag 1 is set for spell dishes as well as packages.
                        backDishesRequestsCls._packFlag = 1;//是否是套餐
                    }
                    else
                    {
                        // A plain line returns the typed count and weight under its own
                        // billdetailedid.
                        backDishesCls = new backDishes();
                        backDishesCls.billdetailedid = this.menuclass.billdetailedid;
                        backDishesCls.dishesNo = this.menuclass.dishesNo;
                        // Counts are rounded to four decimals, so 1.23456 is sent as 1.2346.
                        backDishesCls.count = Math.Round(double.Parse(this.txtbTcCou.Text), 4);
                        // The weight box is parsed even when it is hidden. txtbTc_MouseDown filled
                        // it with czCount, which is "0" for a dish with no weight.
                        backDishesCls.czcount = Math.Round(double.Parse(this.txtbTcCouCz.Text), 4);
                        backDishesCls.remark = DishesOperationRemarkFromcls.DishesOperationremarkback;
                        backDishesCls.packageitemid = "";
                        backDishesList.Add(backDishesCls);

                        //是否需要对套餐子菜，一起退菜。
                        if (menuclass.packageFlag == 1 && System.Convert.ToDecimal(this.txtbTcCou.Text) != System.Convert.ToDecimal(this.txtbDjCou.Text))
                        {
                            //找到所有退菜明细的子菜信息
                            foreach (var item in setRequestsClass.tableInfoList[0].orderDishesList.Where(w => w.packageitemid == menuclass.billdetailedid && w.count > 0).ToList())
                            {
                                packBackDishesCls = new backDishes();
                                packBackDishesCls.billdetailedid = item.billdetailedid;

                                //退子菜，
                                packBackDishesCls.count = (item.count / double.Parse(this.txtbDjCou.Text)) * double.Parse(this.txtbTcCou.Text);
                                packBackDishesCls.dishesNo = item.dishesno;
                                packBackDishesCls.packageitemid = "";
                                packBackDishesCls.remark = DishesOperationRemarkFromcls.DishesOperationremarkback;//退菜原因
                                backDishesList.Add(packBackDishesCls);
                            }
                            backDishesRequestsCls._packFlag = 1;//是否是套餐
                        }
                        else if (dishesType == 1)//如果是套餐，套餐退
                        {
                            // A dish opened from the serve-dish combined button is sent with
                            // _packFlag 1 even though only one line is returned.
                            backDishesRequestsCls._packFlag = 1;
                        }
                        else
                        {
                            // Any other single-line return is sent with _packFlag 0.
                            backDishesRequestsCls._packFlag = 0;//是否是套餐
                        }
                    }


                    // The table number comes from FormTitleNo.Tag, which the constructor set.
                    backDishesRequestsCls.tableNo = this.FormTitleNo.Tag.ToString();
                    backDishesRequestsCls.backDishesList = backDishesList;
                    // isAll 0 sends a return of the listed lines only, not of the whole bill.
                    backDishesRequestsCls.isAll = 0;//是否是整单退菜
                    // "0" is the print server id sent with the request.
                    backDishesRequestsCls.ptid = "0";//打印服务器
                    // backUser is always the logged-in user. Only grantUser changes after an
                    // authorization.
                    backDishesRequestsCls.backUser = Public.LoginNo;//退菜者
                    // The grant user is written both to the request and to
                    // DishesOperationRemarkFromcls, so the caller sees the same user that was
                    // sent.
                    if (this.AuthorizationFlag == 1)
                    {
                        backDishesRequestsCls.grantUser = this.AuthorizationReturnsCls.accreditNo;//授权者
                        DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = this.AuthorizationReturnsCls.accreditNo;

                    }
                    else
                    {
                        backDishesRequestsCls.grantUser = Public.LoginNo;//授权者
                                                                         //修改菜品函数需要的工号
                        DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = Public.LoginNo;
                    }



                    #region 如果有买赠优惠

                    // Buy-and-get-free handling applies only when the dish is not a special offer
                    // (specialOffer 0). freeDishesCls holds the lines given for buying this dish,
                    // newest first.
                    if (menuclass.specialOffer == 0)
                    {

                        //没有退菜前赠菜数量
                        List<getMenuByTableMenuListItem> freeDishesCls = setRequestsClass.tableInfoList[0].orderDishesList.Where
                             (w => w.freeflag == 1 && w.byDishesId == menuclass.dishesId).OrderByDescending(ww => ww.sendtime).ToList();


                        // If this dish has no free lines, only the return is sent.
                        if (freeDishesCls.Count <= 0)
                        {
                            // CheckSpellfood returning 1 sends the return through BackSpellfood,
                            // which rebuilds the line list from the spell sub-lines.
                            if (BasicsStaticInformationClass.CheckSpellfood(menuclass) == 1)
                            {
                                BackSpellfood(backDishesRequestsCls);
                            }
                            else
                            {
                                if (dishesType == 1)
                                {
                                    // When opened from the serve-dish combined button, the first
                                    // return line keeps the package item id.
                                    backDishesRequestsCls.backDishesList[0].packageitemid = menuclass.packageitemid;
                                }
                                // GetBackDishes sends the return request.
                                dishesOperateService.GetBackDishes(backDishesRequestsCls, true);
                            }
                        }
                        else
                        {
                            //赠菜资料
                            BeneFitClass mz = setRequestsClass.benefitList.Where(o => o.dishesId == menuclass.dishesId).FirstOrDefault();
                            // With no benefit rule for this dish, the free lines are left alone
                            // and only the return is sent, through the else branch below.
                            if (mz != null)
                            {
                                //退菜后赠菜规则应赠数量
                                double freeCount = 0;
                                // Despite its name, czFreeCount adds up the counts of the free
                                // lines, not weights.
                                double czFreeCount = 0;

                                string dishesName = string.Empty;
                                // toppings counts the toppings across all free lines, and the
                                // choice window shows that number.
                                int toppings = 0;
                                //退菜后本次菜品非赠菜数量
                                List<getMenuByTableMenuListItem> menuCls = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesid == menuclass.dishesId && o.freeflag == 0 && o.discountflag == 0 && o.discount == 100 && o.specialOffer == 0 && o.ismealmark == 0 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid) && o.sourcetableno == this.FormTitleNo.Tag.ToString().Trim()).ToList();
                                // Only plain paid lines of this dish on this table count toward
                                // the rule. Free, discounted, special-offer and meal-marked lines
                                // are left out.
                                if (menuCls != null)
                                {
                                    foreach (var item in menuCls)
                                    {
                                        // freeCount first holds the paid count before the return.
                                        // The return count is subtracted further down.
                                        freeCount += item.count;
                                    }
                                }

                                if (freeDishesCls != null)
                                {
                                    foreach (var item in freeDishesCls)
                                    {
                                        // After the loop, dishesName is the name of the last free
                                        // line in the list, which is the oldest one.
                                        dishesName = null;
                                        dishesName = item.dishesname;
                                        toppings += item.toppings.Count;
                                        czFreeCount += item.count;
                                    }
                                }

                                // Example: 4 paid and 2 free with a rule count of 2. Returning 1
                                // gives freeCount 3, earned floor(3/2) = 1, so 1 free dish is now
                                // surplus.
                                freeCount = freeCount - Math.Round(double.Parse(this.txtbTcCou.Text), 4);
                                // Divides by mz.count. A rule count of 0 would give infinity here
                                // rather than an exception.
                                double earnedFreeCount = Math.Floor(freeCount / mz.count);
                                // When earned free dishes still cover every free line, nothing is
                                // asked and only the return is sent.
                                if (earnedFreeCount < czFreeCount)
                                {

                                    // Asks how to handle the surplus free dishes. dishhandletype 0
                                    // stops with nothing sent and the dialog left open. 1 returns
                                    // the free dishes along with this one. 2 cancels their free
                                    // status.
                                    openMaiZengFreeHandle(dishesName, toppings);
                                    if (dishhandletypeClass.dishhandletype == 0)
                                    {
                                        return;
                                    }

                                    // One dishhandleClass combines the return request and the
                                    // free-status changes, so they reach the server in one
                                    // GetDishHandle call.
                                    dishhandleClass reqcls = new dishhandleClass();
                                    reqcls.freeDishesReqList = new List<GiveRemarkRequestsClass>();
                                    // yituicount holds how much of the surplus earlier, smaller
                                    // free lines have already covered.
                                    double yituicount = 0;
                                    // The surplus, czFreeCount - earnedFreeCount, is taken from the newest
                                    // free lines first. yituicount adds up the lines used so far.
                                    // The line that covers the rest sends the request and ends the
                                    // loop.
                                    foreach (var item in freeDishesCls)
                                    {
                                        // In the example, the surplus is 2 - 1 - 0 = 1, and the
                                        // newest free line with count 1 covers it, so this branch
                                        // runs.
                                        if (item.count >= czFreeCount - earnedFreeCount - yituicount)
                                        {
                                            if (dishhandletypeClass.dishhandletype == 1)
                                            {
                                                //退菜
                                                packBackDishesCls = new backDishes();
                                                packBackDishesCls.billdetailedid = item.billdetailedid;
                                                // Only the remaining surplus is returned from this
                                                // line, not its whole count.
                                                packBackDishesCls.count = czFreeCount - earnedFreeCount - yituicount;
                                                packBackDishesCls.dishesNo = item.dishesno;
                                                packBackDishesCls.packageitemid = "";//套餐使用
                                                packBackDishesCls.remark = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString();//退菜原因
                                                backDishesRequestsCls.backDishesList.Add(packBackDishesCls);
                                                // The combined request carries the return of this
                                                // dish plus the surplus free part.
                                                reqcls.backDishesReq = backDishesRequestsCls;//退菜

                                                GiveRemarkRequestsClass giveRemarkModel = new GiveRemarkRequestsClass();
                                                giveRemarkModel.billdetailedId = item.billdetailedid;
                                                giveRemarkModel.freeUser = Public.LoginNo;//赠菜者
                                                if (AuthorizationFlag == 1)
                                                {
                                                    giveRemarkModel.grantUser = this.AuthorizationReturnsCls.accreditNo;//授权工号
                                                }
                                                else
                                                {
                                                    giveRemarkModel.grantUser = Public.LoginNo;//授权工号
                                                }
                                                giveRemarkModel.freeFlag = 0;//赠菜标志
                                                giveRemarkModel.count = czFreeCount - earnedFreeCount - yituicount;
                                                giveRemarkModel.isAll = 0;//是否是整单赠
                                                giveRemarkModel.freetype = 0;//增送类型-0：赠送；1：取消，送菜 2：取消赠菜
                                                // freetype 0 with freeFlag 0 means only the free
                                                // status is removed on this path.
                                                reqcls.freeDishesReqList.Add(giveRemarkModel);//只有一个菜取消赠菜，所以这里只有一个
                                                // No transfer is part of this request.
                                                reqcls.transferDishesReq = null;

                                                if (reqcls.freeDishesReqList.Count == 0)
                                                {
                                                    reqcls.freeDishesReqList = null;
                                                }
                                                // Sent once, and the break ends the loop, so free
                                                // lines older than this one are not touched.
                                                dishesOperateService.GetDishHandle(reqcls, true);
                                                break;
                                            }
                                            else if (dishhandletypeClass.dishhandletype == 2)
                                            {
                                                // Choice 2 keeps the free dishes but removes their
                                                // free status for the surplus count, and still sends
                                                // this dish's return in the same request.
                                                GiveRemarkRequestsClass giveRemarkModel = new GiveRemarkRequestsClass();
                                                giveRemarkModel.billdetailedId = item.billdetailedid;
                                                giveRemarkModel.freeUser = Public.LoginNo;//赠菜者
                                                if (AuthorizationFlag == 1)
                                                {
                                                    giveRemarkModel.grantUser = this.AuthorizationReturnsCls.accreditNo;//授权工号
                                                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = this.AuthorizationReturnsCls.accreditNo;//授权工号
                                                }
                                                else
                                                {
                                                    giveRemarkModel.grantUser = Public.LoginNo;//授权工号
                                                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = Public.LoginNo;//授权工号
                                                }
                                                giveRemarkModel.freeFlag = 0;//赠菜标志
                                                // The surplus count is the same worked figure as in
                                                // the return case, 1 in the example.
                                                giveRemarkModel.count = czFreeCount - earnedFreeCount - yituicount;
                                                giveRemarkModel.isAll = 0;//是否是整单赠
                                                giveRemarkModel.freetype = 2;//增送类型-0：赠送；1：取消，送菜 2：取消赠菜
                                                //拼菜一起操作
                                                if (BasicsStaticInformationClass.CheckSpellfood(menuclass) == 1)
                                                {
                                                    // One request object is added per spell
                                                    // sub-line, each a copy of the model above that
                                                    // carries its own sub-line's billdetailedId.
                                                    for (int iSpell = 0; iSpell < menuclass.spellfoodDetailList.Count; iSpell++)
                                                    {
                                                        GiveRemarkRequestsClass spellModel = new GiveRemarkRequestsClass();
                                                        spellModel.billdetailedId = menuclass.spellfoodDetailList[iSpell].billdetailedid;
                                                        spellModel.freeUser = giveRemarkModel.freeUser;
                                                        spellModel.grantUser = giveRemarkModel.grantUser;
                                                        spellModel.freeFlag = giveRemarkModel.freeFlag;
                                                        spellModel.count = giveRemarkModel.count;
                                                        spellModel.isAll = giveRemarkModel.isAll;
                                                        spellModel.freetype = giveRemarkModel.freetype;
                                                        reqcls.freeDishesReqList.Add(spellModel);
                                                    }
                                                }
                                                else
                                                {
                                                    reqcls.freeDishesReqList.Add(giveRemarkModel);
                                                }
                                                // The return of this dish goes in the same request
                                                // as the free-status change.
                                                reqcls.backDishesReq = backDishesRequestsCls;
                                                reqcls.transferDishesReq = null;

                                                if (reqcls.freeDishesReqList.Count == 0)
                                                {
                                                    reqcls.freeDishesReqList = null;
                                                }
                                                // Sent once, and the break leaves the older free
                                                // lines unchanged.
                                                dishesOperateService.GetDishHandle(reqcls, true);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // A line smaller than what is left is used whole. The
                                            // request is sent only when a later line covers the
                                            // rest. If no line covers it, nothing is sent, yet the
                                            // dialog still closes.
                                            yituicount += item.count;
                                            if (dishhandletypeClass.dishhandletype == 1)
                                            {
                                                //退菜
                                                packBackDishesCls = new backDishes();
                                                packBackDishesCls.billdetailedid = item.billdetailedid;
                                                // A line smaller than the remaining surplus is
                                                // returned in full. For example, with surplus 3, a
                                                // line of count 1 is used whole and yituicount
                                                // becomes 1.
                                                packBackDishesCls.count = item.count;
                                                packBackDishesCls.dishesNo = item.dishesno;
                                                packBackDishesCls.packageitemid = "";

                                                packBackDishesCls.remark = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString();//退菜原因
                                                backDishesRequestsCls.backDishesList.Add(packBackDishesCls);

                                                // The request is only being built here. It is sent
                                                // when a later line covers the rest.
                                                reqcls.backDishesReq = backDishesRequestsCls;//退菜

                                                GiveRemarkRequestsClass giveRemarkModel = new GiveRemarkRequestsClass();
                                                giveRemarkModel.billdetailedId = item.billdetailedid;
                                                giveRemarkModel.freeUser = Public.LoginNo;//赠菜者
                                                if (AuthorizationFlag == 1)

                                                {
                                                    giveRemarkModel.grantUser = this.AuthorizationReturnsCls.accreditNo;//授权工号
                                                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = this.AuthorizationReturnsCls.accreditNo;
                                                }
                                                else
                                                {
                                                    giveRemarkModel.grantUser = Public.LoginNo;//授权工号
                                                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = Public.LoginNo;

                                                }
                                                giveRemarkModel.freeFlag = 0;//赠菜标志
                                                // The whole line's count is used, matching the
                                                // return line added above.
                                                giveRemarkModel.count = item.count;
                                                giveRemarkModel.isAll = 0;//是否是整单赠
                                                reqcls.freeDishesReqList.Add(giveRemarkModel);//只有一个菜取消赠菜，所以这里只有一个
                                                reqcls.transferDishesReq = null;

                                            }
                                            else if (dishhandletypeClass.dishhandletype == 2)
                                            {
                                                GiveRemarkRequestsClass giveRemarkModel = new GiveRemarkRequestsClass();
                                                giveRemarkModel.billdetailedId = item.billdetailedid;
                                                giveRemarkModel.freeUser = Public.LoginNo;//赠菜者
                                                if (AuthorizationFlag == 1)

                                                {
                                                    giveRemarkModel.grantUser = this.AuthorizationReturnsCls.accreditNo;//授权工号
                                                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = this.AuthorizationReturnsCls.accreditNo;

                                                }
                                                else
                                                {
                                                    giveRemarkModel.grantUser = Public.LoginNo;//授权工号
                                                    DishesOperationRemarkFromcls.DishesOperationremarkgrantUser = Public.LoginNo;

                                                }


                                                giveRemarkModel.freeFlag = 0;//赠菜标志
                                                // As with the return, a line smaller than the
                                                // remaining surplus has its full count used.
                                                giveRemarkModel.count = item.count;
                                                giveRemarkModel.isAll = 0;//是否是整单赠
                                                reqcls.freeDishesReqList.Add(giveRemarkModel);//只有一个菜取消赠菜，所以这里只有一个
                                                reqcls.backDishesReq = backDishesRequestsCls;
                                                reqcls.transferDishesReq = null;

                                            }

                                        }
                                    }

                                }
                                else
                                {
                                    // Earned free dishes still cover the free lines, so only the
                                    // return is sent.
                                    dishesOperateService.GetBackDishes(backDishesRequestsCls, true);
                                }
                            }
                            else
                            {
                                // No benefit rule was found, so the return goes out alone.
                                dishesOperateService.GetBackDishes(backDishesRequestsCls, true);
                            }
                        }
                    }
                    #endregion
                    else if (BasicsStaticInformationClass.CheckSpellfood(menuclass) == 1)
                    {
                        // A spell dish with a non-zero specialOffer skips the buy-and-get-free
                        // handling and returns its sub-lines.
                        BackSpellfood(backDishesRequestsCls);
                    }
                    else
                    {
                        // A non-spell dish with a non-zero specialOffer sends the plain return.
                        dishesOperateService.GetBackDishes(backDishesRequestsCls, true);
                    }
                }
                else
                {
                    // The typed count is handed to the caller through
                    // DishesOperationremarkbackAllCountFlag, and no request is sent here.
                    DishesOperationRemarkFromcls.DishesOperationremarkbackAllCountFlag = Convert.ToDouble(this.txtbTcCou.Text);//是否是本单的退菜,非整单退菜

                    // This partial package return closes with DialogResult true, and the caller
                    // reads the count from DishesOperationremarkbackAllCountFlag.
                    this.DialogResult = true;
                    this.ClearWrapPanel();
                    this.Close();
                    return;
                }
            }
            else if (this.gdZs.Visibility == Visibility.Visible)
            {
                // Dishes with specialOffer 2 may not be gifted. A reminder is shown and the dialog
                // stays open.
                if (menuclass.specialOffer == 2)
                {
                    new SimpleReminder(string.Format(Application.Current.FindResource("m_202205161417").ToString(), Application.Current.FindResource("str_Gift").ToString()), 2).ShowDialog();
                    return;
                }
                // An empty count box counts as 0. The weight box must hold a number here.
                if (string.IsNullOrEmpty(this.txtbZSCount.Text.Trim()) || double.Parse(this.txtbZSCount.Text) == 0)
                {
                    // An empty count or a count of 0 stops the gift, and the dialog stays open.
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Thenumberofgiftsis0pleasereenter")).show();
                    return;
                }
                else if (menuclass.czCount != 0 && double.Parse(this.txtbZSCountCz.Text) == 0)
                {
                    // The weight check applies only to dishes with a weight, since czCount 0 skips
                    // it.
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Thegiftweightis0pleasereenter")).show();
                    return;
                }

                // For a weighed gift, count and weight must cover the full line together or
                // neither may, the same rule as for returns.
                if (this.txtbZSCouCz.Visibility == Visibility.Visible && System.Convert.ToDecimal(this.menuclass.czCount) != 0)
                {

                    // Example: ordered 2 with weight 1.0. A gift of weight 1.0 and count 1 is
                    // rejected, and the count box is reset to 2.
                    if (System.Convert.ToDecimal(this.txtbZSCountCz.Text) == System.Convert.ToDecimal(this.menuclass.czCount) &&
                        System.Convert.ToDecimal(this.txtbZSCount.Text) != System.Convert.ToDecimal(this.txtbZSDjCou.Text))
                    {
                        Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Theweightofthegiftmustbewholeasquantity")).show();
                        // The count box is corrected to the full count, so confirming again gifts
                        // the whole line.
                        this.txtbZSCount.Text = this.txtbZSDjCou.Text;
                        return;
                    }
                    else if (System.Convert.ToDecimal(this.txtbZSCount.Text) == System.Convert.ToDecimal(this.txtbZSDjCou.Text) &&
                        System.Convert.ToDecimal(this.txtbZSCountCz.Text) != System.Convert.ToDecimal(this.menuclass.czCount))
                    {
                        Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Theamountofthegiftmustbewholeasweight")).show();
                        // In the opposite case the weight box is corrected instead, to the full
                        // weight.
                        this.txtbZSCountCz.Text = this.menuclass.czCount.ToString();
                        return;

                    }
                }



                //set菜品操作函数类型
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 3;
                // The gift remark is rebuilt on every confirm.
                DishesOperationRemarkFromcls.DishesOperationremarkZeng = "";
                // The selected gift reasons and the free text are joined into one remark with no
                // separator.
                for (int i = 1; i <= WPgdZs.Children.Count; i++)
                {
                    if (WPgdZs.Children[i - 1].GetType() == typeof(ContentViewControl))
                    {
                        ContentViewControl c = WPgdZs.Children[i - 1] as ContentViewControl;
                        if (ContentViewControlService.IsChecked(c))
                        {
                            DishesOperationRemarkFromcls.DishesOperationremarkZeng += c.ContentValue;
                        }
                    }
                }
                // The free text is added after the selected reasons with no separator. Reason "A"
                // and text "B" give "AB".
                DishesOperationRemarkFromcls.DishesOperationremarkZeng += this.txtRemark.Text.Trim();

                // The request is built for this dish's line. A spell dish later copies its fields
                // into one request per sub-line.
                GiveRemarkRequestsClass giveRemarkModel = new GiveRemarkRequestsClass();
                giveRemarkModel.billdetailedId = this.menuclass.billdetailedid;
                giveRemarkModel.freeUser = Public.LoginNo;//赠菜者
                if (AuthorizationFlag == 1)
                {
                    giveRemarkModel.grantUser = this.AuthorizationReturnsCls.accreditNo;//授权工号
                }
                else
                {
                    giveRemarkModel.grantUser = Public.LoginNo;//授权工号
                }

                // When CancelFree is visible, this removes the free status. Checking "with
                // toppings" gives free type 2, otherwise 0. A new gift sets freeFlag 1 and then
                // checks the gift amount.
                if (this.CancelFree.Visibility == Visibility.Visible)
                {
                    // freeFlag 0 cancels the free status. No reason or amount check is needed for
                    // a cancel.
                    giveRemarkModel.freeFlag = 0;//赠菜标志
                    if (chk_CancelFree.IsChecked.Value)
                    {
                        giveRemarkModel.freetype = 2;//增送类型-0：赠送；1：取消，送菜 2：取消赠菜
                    }
                    else
                    {
                        giveRemarkModel.freetype = 0;//增送类型-0：赠送；1：取消，送菜 2：取消赠菜
                    }
                }
                else
                {
                    // freeFlag 1 asks for a new gift, and this branch also runs the reason and
                    // amount checks.
                    giveRemarkModel.freeFlag = 1;//赠菜标志
                    // The reason is required only when Public.IsRequiredReason is true. Otherwise
                    // an empty remark is replaced by Public.DefaultReason below.
                    if (DishesOperationRemarkFromcls.DishesOperationremarkZeng == "" && Public.IsRequiredReason)
                    {
                        Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Nochoosethereasonofgiftgiving")).show();
                        return;
                    }
                    //检验赠送数量
                    List<MenuClass> listConttinctMenu = new List<MenuClass>();

                    // Every line of the first table entry is converted to MenuClass, so the amount
                    // check sees the whole table.
                    foreach (var item in setRequestsClass.tableInfoList[0].orderDishesList)
                    {
                        listConttinctMenu.Add(dishesApiClass.getMenuByTableMenuListItemToMenuClass(item));
                    }

                    AuthorizationRequestsClass authorizationReqParam = null;
                    // The amount check may ask for its own authorization. If it fails, the whole
                    // dialog is cancelled as if Cancel was pressed.
                    if (!PublicClass.CheckTheAmountOfGiveControl(menuclass, listConttinctMenu, double.Parse(this.txtbZSCount.Text), double.Parse(this.txtbZSCountCz.Text), AuthorizationFlag == 1 ? true : false, chk_ZsIngredientDiscount.IsChecked.Value, out authorizationReqParam))
                    {
                        //如果赠菜失败，直接弹出取消赠菜页面
                        quxiao_Click(null, null);
                        // quxiao_Click has already closed the window by this point. The return
                        // only stops this handler.
                        return;
                    }
                    // An authorization made by the amount check replaces the grant user.
                    if (authorizationReqParam != null)
                    {
                        // The grant user from the amount check replaces the one set above from
                        // AuthorizationFlag.
                        giveRemarkModel.grantUser = authorizationReqParam.accreditNo;//授权工号
                    }

                    if (chk_ZsIngredientDiscount.IsChecked.Value)
                    {
                        giveRemarkModel.freetype = 2;
                    }
                    else
                    {
                        giveRemarkModel.freetype = 0;//增送类型-0：赠送；1：取消，送菜 2：取消赠菜
                    }

                }
                // An empty reason is sent as Public.DefaultReason.
                giveRemarkModel.remark = DishesOperationRemarkFromcls.DishesOperationremarkZeng == "" ? Public.DefaultReason : DishesOperationRemarkFromcls.DishesOperationremarkZeng;//赠菜原因
                // The count and weight are parsed again from the boxes, after the checks above.
                giveRemarkModel.count = double.Parse(this.txtbZSCount.Text);
                giveRemarkModel.czcount = double.Parse(this.txtbZSCountCz.Text);
                // A gift of the full ordered count is marked as a whole gift, isAll 1.
                if (double.Parse(this.txtbZSCount.Text) == double.Parse(this.txtbZSDjCou.Text))
                {
                    // Example: ordered 3 and gift 3 gives isAll 1, while a gift of 2 gives isAll
                    // 0.
                    giveRemarkModel.isAll = 1;//是否是整单赠
                }
                else
                {
                    giveRemarkModel.isAll = 0;//是否是整单赠
                }


                // A spell dish sends one gift entry per sub-line, each with that sub-line's stored
                // count and weight. Flags, users and reason are copied from the model built above.
                if (BasicsStaticInformationClass.CheckSpellfood(menuclass) == 1)
                {
                    // For a spell dish, GetDishHandle is used instead of GetFreeDishes, so the
                    // sub-line entries go out together.
                    dishhandleClass reqcls = new dishhandleClass();
                    reqcls.freeDishesReqList = new List<GiveRemarkRequestsClass>();
                    for (int iSpell = 0; iSpell < menuclass.spellfoodDetailList.Count; iSpell++)
                    {
                        GiveRemarkRequestsClass temp = new GiveRemarkRequestsClass();
                        // Each sub-line sends its own stored count and weight, whatever was typed.
                        temp.count = menuclass.spellfoodDetailList[iSpell].count;//赠菜数量
                        temp.czcount = menuclass.spellfoodDetailList[iSpell].czCount;//赠菜质量
                        // fatherrcid is copied from the sub-line along with its billdetailedid.
                        temp.fatherrcid = menuclass.spellfoodDetailList[iSpell].fatherrcid;
                        temp.freeFlag = giveRemarkModel.freeFlag;//赠菜：1赠菜，0不是赠菜
                        temp.freetype = giveRemarkModel.freetype;//赠菜：类型-0：赠送；1：取消，送菜 2：取消赠菜
                        temp.freeUser = giveRemarkModel.freeUser;//赠菜者
                        temp.grantUser = giveRemarkModel.grantUser;//授权人
                        temp.isAll = giveRemarkModel.isAll;//是否是整单赠菜
                        temp.remark = giveRemarkModel.remark;//赠菜原因
                        temp.billdetailedId = menuclass.spellfoodDetailList[iSpell].billdetailedid;
                        reqcls.freeDishesReqList.Add(temp);
                    }

                    // No return and no transfer are part of a gift request.
                    reqcls.backDishesReq = null;
                    reqcls.transferDishesReq = null;
                    dishesOperateService.GetDishHandle(reqcls, true);
                }
                else
                {
                    // A single non-spell line is sent through GetFreeDishes.
                    dishesOperateService.GetFreeDishes(giveRemarkModel, true);
                }

            }
            else if (this.gdCc.Visibility == Visibility.Visible)
            {
                //set菜品操作函数类型
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 2;



                // The hurry needs no input. It has no checks and always falls through to the
                // close.
                ReminderDishesRequestsClass reminderDishesRequestsCls = new ReminderDishesRequestsClass();
                List<string> billdetailedList = new List<string>();
                // A spell dish hurries each of its sub-lines, and any other dish hurries its own
                // line.
                if (BasicsStaticInformationClass.CheckSpellfood(menuclass) == 1)
                {
                    for (int iSpell = 0; iSpell < menuclass.spellfoodDetailList.Count; iSpell++)
                    {
                        billdetailedList.Add(menuclass.spellfoodDetailList[iSpell].billdetailedid);
                    }
                }
                else
                {
                    billdetailedList.Add(this.menuclass.billdetailedid);
                }

                reminderDishesRequestsCls.list = billdetailedList;
                // The table number and the logged-in user go with the list of lines.
                reminderDishesRequestsCls.tableNo = this.FormTitleNo.Tag.ToString();
                reminderDishesRequestsCls.epNo = Public.LoginNo;
                // Type 4 is sent with every hurry request from this dialog.
                reminderDishesRequestsCls.type = 4;

                // GetHurryDishes sends the hurry request.
                dishesOperateService.GetHurryDishes(reminderDishesRequestsCls, true);

            }
            else if (this.gdZl.Visibility == Visibility.Visible)
            {
                //set菜品操作函数类型
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 4;
                // An empty weight box is set to "0" and confirm stops there.
                if (string.IsNullOrEmpty(this.txtbTczCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseentertheweight")).show();
                    this.txtbTczCou.Text = "0";
                    return;
                }
                // A weight that fails IsNumber is also reset to "0".
                if (!Patterns.IsNumber(this.txtbTczCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseenterthecorrectformatfortheweight")).show();
                    this.txtbTczCou.Text = "0";
                    return;
                }

                // The weight limit is in the dish's unit: 500000 for 斤 or no unit, 1000 for 千克.
                // Any other unit keeps 1000000.
                var number = 1000000;
                if (string.IsNullOrEmpty(this.menuclass.weighdnname))
                {
                    // 1000000 / 2 = 500000 for a dish with no unit, the same as for 斤.
                    number = number / 2;
                }
                else if (this.menuclass.weighdnname == "斤")
                {
                    number = number / 2;
                }
                else if (this.menuclass.weighdnname == "千克")
                {
                    // 1000000 / 1000 = 1000 for 千克.
                    number = number / 1000;
                }

                //验证电子称是否是计重了
                if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1 && weightDoubleFrequency < 1)
                {
                    // With the scale on, confirm does nothing until
                    // ServiceWindow_DoGetWeightWorkEvent has counted at least one reading. No
                    // message is shown.
                    return;
                }

                // The int limit is compared as a decimal. For 斤, a weight of 500000.5 is rejected
                // and the box goes back to "0".
                if (number < Convert.ToDecimal(this.txtbTczCou.Text.ToString().Trim()))
                {
                    // The limit and its unit are put into the message, for example 500000 followed
                    // by 斤.
                    Toast.makeText(this.gdDishesOperation, string.Format((string)Application.Current.TryFindResource("str_Theweightcannotexceed1000")
                        , number + (string.IsNullOrEmpty(this.menuclass.weighdnname) ? "斤" : this.menuclass.weighdnname))).show();
                    this.txtbTczCou.Text = "0";
                    return;
                }

                // Zero and negative weights are rejected, so a weight can never be cleared from
                // this tab.
                if (Convert.ToDecimal(this.txtbTczCou.Text.ToString().Trim()) <= 0)
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Theweightmustbemorethan0")).show();
                    this.txtbTczCou.Text = "0";
                    return;
                }

                // A weight equal to the current one sends no request, but the dialog still closes.
                if (double.Parse(this.txtbTczCou.Text) != this.menuclass.czCount)
                {
                    weighingDishesRequestsClass weighingDishesRequestsCls = new weighingDishesRequestsClass();
                    weighingDishesRequestsCls.billdetailedId = this.menuclass.billdetailedid;
                    // The weight is sent in the dish's own unit, taken from txtbTczCou.
                    weighingDishesRequestsCls.czCount = double.Parse(txtbTczCou.Text);
                    dishesOperateService.GetWeighingDishes(weighingDishesRequestsCls, true);
                }
            }
            else if (this.gdZk.Visibility == Visibility.Visible)
            {
                // Dishes with specialOffer 2 may not be discounted.
                if (menuclass.specialOffer == 2)
                {
                    new SimpleReminder(string.Format(Application.Current.FindResource("m_202205161417").ToString(), Application.Current.FindResource("discount_2").ToString()), 2).ShowDialog();
                    return;
                }

                //set菜品操作函数类型
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 5;
                // An empty discount stops confirm and shows a toast.
                if (string.IsNullOrEmpty(this.txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseenterdiscount")).show();
                    return;
                }
                if (!Patterns.IsNumber(this.txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseenterthecorrectformatforthediscount")).show();
                    return;
                }
                // Only 0 to 100 is accepted. txtbTckCou_TextChanged only warns about out-of-range
                // values, so they are rejected here.
                if (Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) < 0 ||
                    Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) > 100)
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Thediscountshouldbebetween0100")).show();
                    return;
                }


                //如果是授权者折扣，最低折扣判定为授权人的最低折扣
                if (this.AuthorizationFlag == 1)
                {
                    // Example: with AuthorizationMaxdiscount 80, a typed 70 first needs a reason
                    // when reasons are required. CheckAuthorizationMaxdiscount then asks for
                    // authorization again and rejects 70 because it is below 80.
                    if (Convert.ToDouble(this.txtbTckCou.Text.ToString().Trim()) < Public.AuthorizationMaxdiscount)
                    {
                        bool isGetDis = false;
                        CheckGetDiscountReason(out isGetDis);

                        if (!isGetDis && Public.IsRequiredReason)
                        {
                            Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount")).show();
                            return;
                        }
                        if (!CheckAuthorizationMaxdiscount())
                        {
                            return;
                        }
                    }


                }
                else
                {
                    // Example: with maxdiscount 90 and AuthorizationMaxdiscount 80, a typed 85 is
                    // below the user's own limit. It needs a reason and an authorization, and
                    // passes because 85 is not below 80.
                    if (Convert.ToDouble(this.txtbTckCou.Text.ToString().Trim()) < Public.maxdiscount)
                    {
                        bool isGetDis = false;
                        CheckGetDiscountReason(out isGetDis);

                        if (!isGetDis && Public.IsRequiredReason)
                        {
                            Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount")).show();
                            return;
                        }
                        if (!CheckAuthorizationMaxdiscount())
                        {
                            return;
                        }
                        // A successful authorization here makes the supervisor the grant user of
                        // the request below.
                        AuthorizationFlag = 1;
                    }
                }

                discountDishesRequestsClass discountDishesRequestsCls = new discountDishesRequestsClass();
                // The discount is sent as typed, for example 85 for 85 percent of the price.
                discountDishesRequestsCls.discount = double.Parse(this.txtbTckCou.Text);
                discountDishesRequestsCls.billdetailedId = this.menuclass.billdetailedid;
                discountDishesRequestsCls.freeUser = Public.LoginNo;//折扣者
                if (this.AuthorizationFlag == 1)
                {
                    discountDishesRequestsCls.grantUser = this.AuthorizationReturnsCls.accreditNo;//授权者
                }
                else
                {
                    discountDishesRequestsCls.grantUser = Public.LoginNo;//授权工号
                }
                // Discount type 2 also discounts the toppings, and 0 discounts the dish only.
                if (chk_ZkIngredientDiscount.IsChecked.Value)
                {
                    // The checkbox was unchecked in the constructor whenever no toppings exist, so
                    // type 2 is only sent for a dish that has toppings.
                    discountDishesRequestsCls.dicounttype = 2;//折扣类型-0：折扣；2：配料一起折扣
                }
                else
                {
                    discountDishesRequestsCls.dicounttype = 0;//折扣类型-0：折扣；2：配料一起折扣
                }


                // This holds whether a selected tile was found. It starts false, so with no tiles
                // the reason check depends only on IsRequiredReason.
                bool isCheckoKDiscountReasonShowNew = false;


                // A reason is read only for a real discount below 100. The first selected reason
                // is used.
                if (discountDishesRequestsCls.discount < 100)
                {
                    // The first checked reason tile wins. The single-choice handler lets only one
                    // be checked anyway.
                    for (int i = 1; i <= this.discountReason.Children.Count; i++)
                    {
                        if (discountReason.Children[i - 1].GetType() == typeof(ContentViewControl))
                        {
                            ContentViewControl c = discountReason.Children[i - 1] as ContentViewControl;
                            if (ContentViewControlService.IsChecked(c))
                            {
                                discountDishesRequestsCls.discountreason = c.ContentValue;
                                isCheckoKDiscountReasonShowNew = true;
                                break;
                            }
                            else
                            {
                                isCheckoKDiscountReasonShowNew = false;
                            }
                        }
                    }

                    if (!isCheckoKDiscountReasonShowNew && Public.IsRequiredReason)
                    {
                        Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount")).show();
                        return;
                    }
                }

                // A discount of 100, or one below 100 with no reason picked while reasons are not
                // required, is sent with Public.DefaultReason.
                if (string.IsNullOrEmpty(discountDishesRequestsCls.discountreason))
                {
                    discountDishesRequestsCls.discountreason = Public.DefaultReason;
                }

                // GetDiscountDishes sends the discount.
                dishesOperateService.GetDiscountDishes(discountDishesRequestsCls, true);
                // Resets the authorization state kept in Public after a discount is sent.
                Public.AuthorizationInit();
            }
            else if (this.gdXgjg.Visibility == Visibility.Visible)
            {
                // Dishes with specialOffer 2 may not have their price changed. The reminder leaves
                // the dialog open.
                if (menuclass.specialOffer == 2)
                {
                    new SimpleReminder(string.Format(Application.Current.FindResource("m_202205161417").ToString(), Application.Current.FindResource("str_Modifytheprice").ToString()), 2).ShowDialog();
                    return;
                }

                // Only an empty price box is stopped here. txtbTckCou_TextChanged has already
                // limited its format.
                if (this.txtbPrice.Text.ToString().Trim().Length == 0)
                {
                    Toast.makeText(this.gdDishesOperation, (string)Application.Current.TryFindResource("str_Pleaseentertheprice")).show();
                    return;
                }
                //set菜品操作函数类型
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 6;
                // The price request carries the line id, the new price, the logged-in user and the
                // grant user.
                changePriceRequestsClass changePriceRequestsCls = new changePriceRequestsClass();
                changePriceRequestsCls.billdetailedid = this.menuclass.billdetailedid;
                // The price box only takes two-decimal numbers, but double.Parse still throws on a
                // lone ".".
                changePriceRequestsCls.price = double.Parse(this.txtbPrice.Text);
                // createuser is always the logged-in user. acceptuser becomes the supervisor after
                // an authorization.
                changePriceRequestsCls.createuser = Public.LoginNo;//进行操作者
                if (AuthorizationFlag == 1)
                {
                    changePriceRequestsCls.acceptuser = this.AuthorizationReturnsCls.accreditNo;//授权者
                }
                else
                {
                    changePriceRequestsCls.acceptuser = Public.LoginNo;//授权工号
                }

                // GetChangePrice sends the new price.
                dishesOperateService.GetChangePrice(changePriceRequestsCls, true);
            }

            // Each branch that did not return ends here. A weight equal to the current one also
            // closes, even though nothing was sent.
            this.DialogResult = true;
            this.ClearWrapPanel();
            this.Close();
        }

        //拼菜退
        private void BackSpellfood(backDishesRequestsClass backDishesRequestsCls)
        {
            // The list built in queding_Click is replaced by copies of the spell sub-lines, so the
            // typed count is not used.
            List<backDishes> backDishesList = new List<backDishes>();
            dishhandleClass reqcls = new dishhandleClass();

            for (int iSpell = 0; iSpell < menuclass.spellfoodDetailList.Count; iSpell++)
            {
                backDishes temp = new backDishes();
                temp.count = menuclass.spellfoodDetailList[iSpell].count;
                temp.czcount = menuclass.spellfoodDetailList[iSpell].czCount;
                temp.dishesNo = menuclass.spellfoodDetailList[iSpell].dishesNo;
                temp.fatherrcid = menuclass.spellfoodDetailList[iSpell].fatherrcid;
                temp.packageitemid = menuclass.spellfoodDetailList[iSpell].packageitemid;
                temp.packFlag = menuclass.spellfoodDetailList[iSpell].packageFlag;
                // Each sub-line keeps its own stored remark, so the return reason chosen in the
                // dialog is not sent for spell dishes.
                temp.remark = menuclass.spellfoodDetailList[iSpell].remark;
                temp.rpdid = menuclass.spellfoodDetailList[iSpell].rpdid;
                temp.billdetailedid = menuclass.spellfoodDetailList[iSpell].billdetailedid;
                backDishesList.Add(temp);
            }

            // The request keeps the table, users and flags set by the caller, and only its line
            // list changes.
            backDishesRequestsCls.backDishesList = backDishesList;
            reqcls.backDishesReq = backDishesRequestsCls;
            reqcls.transferDishesReq = null;
            // Only the return part is sent, with no gift entries and no transfer.
            reqcls.freeDishesReqList = null;
            // GetDishHandle sends the combined request with only its return part filled.
            dishesOperateService.GetDishHandle(reqcls, true);
        }

        /// <summary>
        /// 折扣率判断，需授权，且不能低于授权人的最低折扣
        /// </summary>
        /// <returns></returns>
        bool CheckAuthorizationMaxdiscount()
        {
            // This always opens a new authorization window, even when the dialog was already
            // authorized, and the new result replaces AuthorizationReturnsCls.
            if (this.Authorizations(1, FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "SingleDishesDiscount", 1))
            {
                // Example: with AuthorizationMaxdiscount 80, a typed 75 fails even after a
                // successful authorization, and a toast shows the 80 limit.
                if (Convert.ToDouble(this.txtbTckCou.Text.ToString().Trim()) < Public.AuthorizationMaxdiscount)
                {
                    Toast.makeText(this.gdDishesOperation,
                        string.Format((string)Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost"),
                        Public.AuthorizationMaxdiscount)).show();
                    return false;
                }
            }
            else
            {
                // A refused authorization returns false, and queding_Click then stops without a
                // message.
                return false;
            }
            // True only after a successful authorization with a discount at or above the
            // supervisor's limit.
            return true;
        }

        /// <summary>
        /// Modal choice window. It stores the choice in dishhandletypeClass.dishhandletype, and the
        /// return branch reads it right after.
        /// </summary>
        private void openMaiZengFreeHandle(string dishesNameStr, int maiZengDishesToppingsCount)
        {
            // The window gets the name of a free dish and the number of toppings on the free
            // lines.
            MaiZengFreeHandleWindow msgFrom = new MaiZengFreeHandleWindow(true, dishesNameStr, maiZengDishesToppingsCount);//提交前验证
            // ShowDialog(this) blocks until the choice is made, so dishhandletype is set before
            // the caller reads it.
            msgFrom.ShowDialog(this);
        }
        #endregion        

        #region 键盘样式输键
        /// <summary>
        /// 键盘触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            // With no target box yet, keypad presses do nothing.
            if (se == null)
            {
                return;
            }
            int index = 0;
            string s = e.Num;

            // A key with empty text does nothing, whatever its type.
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:

                    // The key text replaces the selection at the caret. Example: "12" with the
                    // caret at 1 and key "5" gives "152", caret 2. The "00" key moves the caret
                    // two places.
                    index = se.SelectionStart;
                    se.Text = se.Text.Substring(0, index) + s + se.Text.Substring(index + se.SelectedText.Length);
                    if (s.Equals("00"))
                    {
                        index = index + 2;
                    }
                    else
                    {
                        index = index + 1;
                    }
                    se.Focus();
                    se.Select(index, 0);
                    break;
                case CalculatorKeyType.Delete:

                    index = se.SelectionStart;
                    // Delete removes the selection, or else the character before the caret. "152"
                    // with the caret at 2 gives "12", caret 1. At position 0 with no selection it
                    // does nothing.
                    int start = se.SelectedText.Length > 0 ? index : index - 1;
                    if (index != 0 || se.SelectedText.Length > 0)
                    {
                        se.Text = se.Text.Substring(0, start) + se.Text.Substring(index + se.SelectedText.Length);
                        se.Focus();
                        se.Select(start, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    // DeleteAll empties the box. That runs the box's TextChanged handler on an
                    // empty string.
                    se.Text = "";
                    break;
                case CalculatorKeyType.OK:
                    // OK only moves focus to the confirm button when the text is a number. It does
                    // not press that button.
                    if (this.CheckNum(se.Text))
                    {
                        queding.Focus();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Click or touch on a count or weight box. It remembers the box as the keypad target and
        /// places the keypad next to it. The gift count box without the toppings checkbox gets its
        /// own offset.
        /// </summary>
        private void txtbTcCou_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            // The sender becomes the keypad target, so later key presses edit this box.
            se = sender as TextBox;
            se.Focus();
            // The four return and gift count and weight boxes get a keypad placed beside them, and
            // any other box gets one placed above.
            if (se.Name == "txtbTcCou" || se.Name == "txtbTcCouCz" || se.Name == "txtbZSCount" || se.Name == "txtbZSCountCz")
            {
                if (se.Name == "txtbZSCount" && chk_ZsIngredientDiscount.Visibility == Visibility.Collapsed)
                {
                    // Without the gift toppings checkbox, the gift count box sits elsewhere, so
                    // the keypad is shifted to stay next to it.
                    calculator11.Margin = new Thickness(0, 150, 235, 0);
                }
                else
                {
                    calculator11.Margin = new Thickness(-300, 150, 20, 0);
                }

                calculator11.Visibility = Visibility.Visible;
            }
            else
            {
                calculator11.Margin = new Thickness(0, -35, 0, -180);
                calculator11.Visibility = Visibility.Visible;
            }
        }

        //获得焦点选择全内容
        private void txtbTcCou_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            se = sender as TextBox;
            if (se.Name == "txtbTcCou" || se.Name == "txtbTcCouCz" || se.Name == "txtbZSCount" || se.Name == "txtbZSCountCz")
            {
                // With the full keyboard setting, the numeric keypad stays hidden for every box.
                if (Public.isFullKeyboard)
                {
                    calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    if (se.Name == "txtbZSCount" && chk_ZsIngredientDiscount.Visibility == Visibility.Collapsed)
                    {
                        calculator11.Margin = new Thickness(0, 150, 235, 0);
                    }
                    else
                    {
                        calculator11.Margin = new Thickness(-300, 150, 20, 0);
                    }

                    calculator11.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (Public.isFullKeyboard)
                {
                    calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    calculator11.Margin = new Thickness(0, -35, 0, -180);
                    calculator11.Visibility = Visibility.Visible;
                }
            }
            // All text is selected, so the first key typed replaces the old value.
            se.SelectAll();
            // Removing the handler that txtbTcCou_LostFocus added lets later clicks place the
            // caret normally while the box has focus.
            se.PreviewMouseDown -= this.txtbTcCou_PreviewMouseDown;
        }

        //点击确定按钮
        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            // Invalid text keeps the keypad open, and CheckNum shows a toast.
            if (!this.CheckNum(se.Text))
            {
                return;
            }
            // Valid text moves focus to confirm and collapses the keypad.
            queding.Focus();
            (sender as Calculator1).Visibility = Visibility.Collapsed;
        }

        //点击关闭
        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            // Like the submit button, closing is refused while the text is not a number.
            if (!this.CheckNum(se.Text))
            {
                return;
            }
            // Here the keypad is Hidden rather than Collapsed, unlike the submit button.
            calculator11.Visibility = Visibility.Hidden;
            queding.Focus();
        }

        /// <summary>
        /// 验证格式是否正确
        /// </summary>
        /// <param name="strNum"></param>
        /// <returns></returns>
        private bool CheckNum(string strNum)
        {
            // This checks se.Text, not strNum. Every caller passes se.Text, so the two are the
            // same.
            if (!Patterns.IsFloat(se.Text))
            {
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                return false;
            }
            return true;
        }
        #endregion

        #region 全键盘操作事件
        private void txt_focus_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focusing the hidden txt_focus box hides the keypad. DisplayTabPic uses it for that
            // when switching tabs.
            calculator11.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Hides the keypad and blocks the mouse again. The next click only focuses the box, and
        /// GotFocus then selects all the text.
        /// </summary>
        private void txtbTcCou_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // se is the box last set by a click or focus handler, which is the one losing focus.
            calculator11.Visibility = Visibility.Hidden;
            se.PreviewMouseDown += this.txtbTcCou_PreviewMouseDown;
        }

        /// <summary>
        /// 文本控件，退菜数量发生变化操作
        /// 退菜数量不能大于点菜数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTcCou_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The checks apply only to non-empty text. An empty box is left alone, and confirm
            // reports it.
            if (!string.IsNullOrEmpty(this.txtbTcCou.Text.ToString().Trim()))
            {
                // Text that fails IsNumberNoSign is cleared, which runs this handler again on the
                // empty text.
                if (!Patterns.IsNumberNoSign(this.txtbTcCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofwithdrawals").ToString()).show();
                    this.txtbTcCou.Text = "";
                    return;
                }
                else if (menuclass.packageFlag == 1 &&  //判断的只有套餐是否是整数
                            !Patterns.IsInt(this.txtbTcCou.Text.ToString().Trim()) && this.txtbTcCou.Text.Length >= 1)
                {
                    // For a package only whole counts are allowed. The last character is dropped,
                    // so "2." becomes "2", and setting Text runs this handler again.
                    this.txtbTcCou.Text = this.txtbTcCou.Text.ToString().Remove(this.txtbTcCou.Text.Length - 1);
                    this.txtbTcCou.Select(this.txtbTcCou.Text.Length, 0);
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumberofwithdrawalsmustbeaninteger").ToString()).show();
                    return;
                }
                else if (menuclass.toppingsList.Count > 0)//如果是带配料菜品，只能是整数
                {
                    // Dishes with toppings also take only whole counts, with the same trimming.
                    if (!Patterns.IsInt(this.txtbTcCou.Text.ToString().Trim()) && this.txtbTcCou.Text.Length >= 1)
                    {
                        this.txtbTcCou.Text = this.txtbTcCou.Text.ToString().Remove(this.txtbTcCou.Text.Length - 1);
                        this.txtbTcCou.Select(this.txtbTcCou.Text.Length, 0);
                        Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_NoDecimalInputIsAllowedForDishesWithIngredient").ToString()).show();
                        return;
                    }
                }
                else if (!ValidateUtil.IsMoney2(this.txtbTcCou.Text.ToString().Trim()) && this.txtbTcCou.Text.Length >= 1)
                {
                    // Other dishes are limited to two decimals. "1.234" is trimmed to "1.23", and
                    // the caret moves to the end.
                    this.txtbTcCou.Text = this.txtbTcCou.Text.ToString().Remove(this.txtbTcCou.Text.Length - 1);
                    this.txtbTcCou.Select(this.txtbTcCou.Text.Length, 0);
                }
            }
            if (this.txtbTcCou.Text != "")
            {
                // A lone "." cannot be parsed as a number, so the box is reset to the ordered
                // count.
                if (this.txtbTcCou.Text == ".")
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofwithdrawals").ToString()).show();
                    this.txtbTcCou.Text = this.txtbDjCou.Text;
                    return;
                }
                // A count above the ordered count is reset to the ordered count. Example: with 4
                // ordered, typing 5 shows 4.
                if (Convert.ToDecimal(this.txtbTcCou.Text) > Convert.ToDecimal(this.txtbDjCou.Text))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumberofwithdrawalsismorethanthenumberofordereddishes").ToString()).show();
                    this.txtbTcCou.Text = this.txtbDjCou.Text;
                    return;
                }
            }
        }

        //输入的文字格式判定
        private void txtbTcCou_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed chunk must pass IsNumber. A rejected chunk is not inserted, and a toast
            // is shown.
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 文本控件，称重重量格式校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTczCou_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Only non-empty text is checked, so an empty weight box waits for confirm to report
            // it.
            if (!string.IsNullOrEmpty(this.txtbTczCou.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumber(this.txtbTczCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformatfortheweight").ToString()).show();
                    // There is no return after the reset, so the IsMoney3 check below also runs on
                    // "0".
                    this.txtbTczCou.Text = "0";
                }
                // Weights keep at most three decimals. "1.2345" is trimmed to "1.234".
                if (!ValidateUtil.IsMoney3(this.txtbTczCou.Text.ToString().Trim()) && this.txtbTczCou.Text.Length >= 1)
                {
                    this.txtbTczCou.Text = this.txtbTczCou.Text.ToString().Remove(this.txtbTczCou.Text.Length - 1);
                    this.txtbTczCou.Select(this.txtbTczCou.Text.Length, 0);
                }
            }
        }


        /// <summary>
        /// 文本控件，折扣（0-100）及修改价格的格式校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTckCou_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // This handler checks both the discount box and the price box. Each part runs only
            // while its own panel is visible.
            if (this.gdZk.Visibility == Visibility.Visible && !string.IsNullOrEmpty(this.txtbTckCou.Text.ToString().Trim()))
            {
                if (!Patterns.IsFloat(this.txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100andmustbeaninteger").ToString()).show();
                    // A discount that is not a number is reset to 100, meaning no discount.
                    this.txtbTckCou.Text = "100";
                }
                else if (Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) < 0 ||
                    Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) > 100)
                {
                    // An out-of-range discount only shows a warning here. queding_Click rejects it
                    // on confirm.
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100").ToString()).show();
                }
            }
            if (this.gdXgjg.Visibility == Visibility.Visible && !string.IsNullOrEmpty(this.txtbPrice.Text.ToString().Trim()))
            {
                // A price that fails IsNumberNoSign is cleared, and Handled is set when the
                // handler runs as an event.
                if (!Patterns.IsNumberNoSign(this.txtbPrice.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thequantityformatisincorrect").ToString()).show();
                    this.txtbPrice.Text = "";
                    if (e != null)//内部创建对象时，这个为null
                        e.Handled = true;//布膨胀
                }
                // Prices keep two decimals. "12.345" becomes "12.34", and Math.Max stops Remove
                // from getting a negative index.
                if (!ValidateUtil.IsMoney2(this.txtbPrice.Text.ToString().Trim()) && this.txtbPrice.Text.Length >= 1)
                {
                    this.txtbPrice.Text = this.txtbPrice.Text.ToString().Trim().Remove(Math.Max(this.txtbPrice.Text.Trim().Length - 1, 0));
                    this.txtbPrice.Select(this.txtbPrice.Text.Length, 0);
                }
            }
        }
        /// <summary>
        /// 修改退菜称重数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTcCouCz_MouseLeftButtonDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀
            // It behaves the same as txtbTcCou_MouseDown: the sender becomes the keypad target and
            // the keypad is placed by box name.
            se = sender as TextBox;
            se.Focus();
            if (se.Name == "txtbTcCou" || se.Name == "txtbTcCouCz" || se.Name == "txtbZSCount" || se.Name == "txtbZSCountCz")
            {
                if (se.Name == "txtbZSCount" && chk_ZsIngredientDiscount.Visibility == Visibility.Collapsed)
                {
                    calculator11.Margin = new Thickness(0, 150, 235, 0);
                }
                else
                {
                    calculator11.Margin = new Thickness(-300, 150, 20, 0);
                }

                calculator11.Visibility = Visibility.Visible;
            }
            else
            {
                calculator11.Margin = new Thickness(0, -35, 0, -180);
                calculator11.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 退菜称重获得焦点，全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTcCouCz_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //此处注意，数字键盘获取焦点选全文字
            se = sender as TextBox;
            // Selecting all here means the first keypad digit replaces the old weight.
            se.SelectAll();
            // Removes the click-to-focus handler while the box has focus, so clicks place the
            // caret normally.
            se.PreviewMouseDown -= this.txtbTcCou_PreviewMouseDown;

            if (se.Name == "txtbTcCou" || se.Name == "txtbTcCouCz" || se.Name == "txtbZSCount" || se.Name == "txtbZSCountCz")
            {
                if (Public.isFullKeyboard)
                {
                    calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    if (se.Name == "txtbZSCount" && chk_ZsIngredientDiscount.Visibility == Visibility.Collapsed)
                    {
                        calculator11.Margin = new Thickness(0, 150, 235, 0);
                    }
                    else
                    {
                        calculator11.Margin = new Thickness(-300, 150, 20, 0);
                    }

                    calculator11.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (Public.isFullKeyboard)
                {
                    calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    calculator11.Margin = new Thickness(0, -35, 0, -180);
                    calculator11.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 退菜称重失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTcCouCz_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            calculator11.Visibility = Visibility.Hidden;
            // The sender becomes se again before the handler is added, so the right box gets it
            // back.
            se = sender as TextBox;
            se.PreviewMouseDown += this.txtbTcCou_PreviewMouseDown;
        }

        /// <summary>
        /// 退菜称重数量文本控件，校验格式，且不能大于点菜重量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTcCouCz_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Empty text skips the format checks. The empty case is handled by confirm.
            if (!string.IsNullOrEmpty(this.txtbTcCouCz.Text.ToString().Trim()))
            {
                // A weight that is not a number is reset to the full ordered weight.
                if (!Patterns.IsNumber(this.txtbTcCouCz.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectweightofthewithdrawal").ToString()).show();
                    this.txtbTcCouCz.Text = this.menuclass.czCount.ToString();
                    return;
                }
                else if (!ValidateUtil.IsMoney3(this.txtbTcCouCz.Text.ToString().Trim()) && this.txtbTcCouCz.Text.Length >= 1)
                {
                    // At most three decimals are kept. The handler returns after trimming, since
                    // setting Text runs it again.
                    this.txtbTcCouCz.Text = this.txtbTcCouCz.Text.ToString().Trim().Remove(Math.Max(this.txtbTcCouCz.Text.Trim().Length - 1, 0));
                    this.txtbTcCouCz.Select(this.txtbTcCouCz.Text.Length, 0);
                    return;
                }
            }
            //数量退完,完全退
            if (this.txtbTcCouCz.Text != "" && this.txtbTcCouCz.Text != "." && Convert.ToDecimal(this.txtbTcCouCz.Text) > Convert.ToDecimal(this.menuclass.czCount))
            {
                // A return weight above the ordered weight is reset to the full weight.
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Theweightofthewithdrawalismorethantheweightoftheordered").ToString()).show();
                this.txtbTcCouCz.Text = this.menuclass.czCount.ToString();
                return;
            }
        }
        //输入的文字格式判定
        private void txtbTcCouCz_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed chunk must pass IsNumber before it reaches the box.
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                if (e != null)//内部创建对象时，这个为null
                    e.Handled = true;//布膨胀;
            }
        }

        /// <summary>
        /// 点击文本框时只获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbTcCou_PreviewMouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // While this handler is attached, a click only focuses the box and does not place the
            // caret.
            if (e != null)//内部创建对象时，这个为null
                e.Handled = true;//布膨胀;

            var txt = sender as TextBox;
            // Focus runs the GotFocus handler, which selects all and removes this handler again.
            txt.Focus();

        }

        #endregion
        /// <summary>
        /// Shows one action panel and marks its tab button as active. The active tab gets a white
        /// background and no bottom border, and the other visible tabs go back to grey. Moving
        /// focus to the zero-size txt_focus box first hides the keypad. Exceptions are swallowed,
        /// so a failure here leaves the panels as they were.
        /// </summary>
        private void DisplayTabPic(int clickType, object sender)
        {
            try
            {
                // Moving focus away first hides the keypad and runs the LostFocus handlers of the
                // box being left.
                txt_focus.Focus();
                calculator11.Visibility = Visibility.Hidden;

                BrushConverter brushConverter = new BrushConverter();
                // When the sender is not a Border, the tab highlight is not changed and only the
                // panels switch.
                Border showbder = sender as Border;
                if (showbder != null)
                {
                    showbder.Background = (Brush)brushConverter.ConvertFromString("White");
                    showbder.BorderThickness = new Thickness(1, 1, 1, 0);
                    // The tab buttons share a StackPanel parent, so every sibling Border is styled
                    // as inactive.
                    StackPanel spbtn = showbder.Parent as StackPanel;

                    for (int i = 0; i < spbtn.Children.Count; i++)
                    {
                        Border bdTmp = spbtn.Children[i] as Border;
                        if (bdTmp != null && bdTmp.Visibility == Visibility.Visible)
                        {
                            if (bdTmp != showbder)
                            {
                                bdTmp.Background = (Brush)brushConverter.ConvertFromString("#f2f2f2");
                                bdTmp.BorderThickness = new Thickness(1, 1, 1, 1);
                            }
                        }
                    }
                }

                #region 切换底层操作菜单内容

                // gdBkzs is collapsed before every switch, and only case 99 shows it again.
                gdBkzs.Visibility = Visibility.Collapsed;
                switch (clickType)
                {
                    case 1://退菜                        
                        this.gdCc.Visibility = Visibility.Collapsed;
                        this.gdTc.Visibility = Visibility.Visible;
                        this.gdZs.Visibility = Visibility.Collapsed;

                        this.gdZl.Visibility = Visibility.Collapsed;
                        this.gdZk.Visibility = Visibility.Collapsed;
                        this.gdXgjg.Visibility = Visibility.Collapsed;
                        // Selecting the whole count lets the first key typed replace it.
                        this.txtbTcCou.Select(0, this.txtbTcCou.Text.Length);

                        break;
                    case 2://催菜
                        this.gdTc.Visibility = Visibility.Collapsed;                        
                        this.gdCc.Visibility = Visibility.Visible;
                        this.gdZs.Visibility = Visibility.Collapsed;

                        this.gdZl.Visibility = Visibility.Collapsed;
                        this.gdZk.Visibility = Visibility.Collapsed;
                        this.gdXgjg.Visibility = Visibility.Collapsed;

                        break;
                    case 3://赠送
                        this.gdTc.Visibility = Visibility.Collapsed;
                        this.gdZs.Visibility = Visibility.Visible;
                        this.gdCc.Visibility = Visibility.Collapsed;

                        this.gdZl.Visibility = Visibility.Collapsed;
                        this.gdZk.Visibility = Visibility.Collapsed;
                        this.gdXgjg.Visibility = Visibility.Collapsed;

                        // In the gift tab, a gifted dish shows only the cancel prompt. The
                        // toppings checkbox appears when the dish, or a package child, has
                        // toppings.
                        if (this.menuclass.freeflag == 1||CheckspellFoodDetailFree())
                        {
                            // For a gifted line the count rows, reasons and free text are hidden.
                            // Only the cancel prompt remains.
                            this.SkZSPanel.Visibility = this.SkZSPanel2.Visibility = Visibility.Hidden;
                            this.WPgdZs.Visibility = Visibility.Collapsed;
                            this.SPtxt.Visibility = Visibility.Collapsed;
                            // queding_Click checks CancelFree's visibility to choose between
                            // cancelling a gift and making a new one.
                            this.CancelFree.Visibility = Visibility.Visible;

                            this.CancelFree.Text = (string)Application.Current.TryFindResource("str_Areyousureyouwanttocancelyourgift");

                            // A plain dish shows the cancel-with-toppings checkbox when it has
                            // toppings. A package checks its child lines instead.
                            if (this.menuclass.packageFlag == 0)
                            {
                                //show-true:显示checkbox；false：隐藏checkbox
                                if (this.menuclass.toppingsList.Count > 0)
                                {
                                    this.chk_CancelFree.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.chk_CancelFree.Visibility = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                if (
                            setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.packageitemid ==
                           this.menuclass.billdetailedid).ToList().Where(oo => oo.toppings.Count > 0)
                           .Count() > 0)
                                {
                                    // When a child line has toppings, the checkbox lets the cancel
                                    // use freetype 2.
                                    this.chk_CancelFree.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.chk_CancelFree.Visibility = Visibility.Collapsed;
                                }
                            }

                        }

                        break;
                    case 4://称重
                        // Subscribes to the scale each time this tab opens. The handler is removed
                        // first, so only one stays attached for Window_Unloaded to remove.
                        if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1)
                        {
                            // The handler is removed and then added, so several openings of the
                            // weighing tab still leave only one subscription.
                            PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent -= ServiceWindow_DoGetWeightWorkEvent;
                            PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent += ServiceWindow_DoGetWeightWorkEvent;
                        }
                        this.gdTc.Visibility = Visibility.Collapsed;
                        this.gdZs.Visibility = Visibility.Collapsed;
                        // Every panel but gdZl is collapsed.
                        this.gdCc.Visibility = Visibility.Collapsed; this.gdZl.Visibility = Visibility.Visible; this.gdZk.Visibility = Visibility.Collapsed;
                        this.gdXgjg.Visibility = Visibility.Collapsed;
                        // With the scale on, the weight box becomes read-only and its input
                        // handlers are removed, so only the scale sets it through txtbCzCoukg.
                        // Without the scale the handlers are added again. Each time this runs
                        // without the scale, another copy is attached.
                        if (this.menuclass.isNoWeighing == 1)
                        {
                            // With the scale on, the dish-unit box shows the converted scale
                            // reading and cannot be edited.
                            if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1)
                            {
                                // panelCzkg holds the scale-unit box that the scale fills. Its
                                // TextChanged handler writes txtbTczCou.
                                this.panelCzkg.Visibility = Visibility.Visible;
                                if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0)
                                {
                                    // The scale unit label falls back to 千克, the same default
                                    // OpenDisplayTabPic4 uses.
                                    txtbCzCoukgName.Text = new OperateService().GetUnit(string.IsNullOrEmpty(Public.gElectronicScaleCls[0].weighdnname) ? "千克" : Public.gElectronicScaleCls[0].weighdnname);
                                }
                                txtbCuizname.Text = Application.Current.TryFindResource("str_Statisticalweight").ToString();
                                txtbTczCou.Width = 110;
                                // Read-only and not focusable, so neither the keypad nor typing
                                // can change the weight.
                                txtbTczCou.IsReadOnly = true;
                                txtbTczCou.Focusable = false;
                                txtbTczCou.BorderThickness = new Thickness(0d, 0d, 0d, 0d);
                                // Removing these handlers stops the keypad and the format check
                                // from acting on the scale-driven box.
                                txtbTczCou.GotFocus -= this.txtbTcCou_GotFocus;
                                txtbTczCou.TextChanged -= this.txtbTczCou_TextChanged;
                                txtbTczCou.LostFocus -= this.txtbTcCou_LostFocus;
                                this.panelCz.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                // Without the scale the scale-unit panel is hidden and the weight
                                // is typed into txtbTczCou.
                                this.panelCzkg.Visibility = Visibility.Collapsed;
                                txtbCuizname.Text = Application.Current.TryFindResource("str_Weight").ToString();
                                txtbTczCou.Width = 130;
                                txtbTczCou.IsReadOnly = false;
                                txtbTczCou.Focusable = true;
                                txtbTczCou.BorderThickness = new Thickness(0d, 0d, 0d, 1d);
                                // These handlers make the box work like the other keypad boxes.
                                txtbTczCou.GotFocus += this.txtbTcCou_GotFocus;
                                txtbTczCou.TextChanged += this.txtbTczCou_TextChanged;
                                txtbTczCou.LostFocus += this.txtbTcCou_LostFocus;
                                this.panelCz.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            // A dish that is not weighed shows no weight row.
                            this.panelCz.Visibility = Visibility.Collapsed;
                        }

                        if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1)
                        {
                            // Focus goes to the scale-unit box, where readings or typed values
                            // arrive.
                            txtbCzCoukg.Focus();
                            txtbCzCoukg.Select(0, txtbCzCoukg.Text.Length);
                        }
                        else
                        {
                            txtbTczCou.Focus();
                            txtbTczCou.Select(0, txtbTczCou.Text.Length);
                        }

                        break;
                    case 5://折扣
                        this.gdTc.Visibility = Visibility.Collapsed;
                        this.gdZs.Visibility = Visibility.Collapsed;
                        this.gdCc.Visibility = Visibility.Collapsed;
                        this.gdZl.Visibility = Visibility.Collapsed;
                        this.gdZk.Visibility = Visibility.Visible;
                        this.gdXgjg.Visibility = Visibility.Collapsed;
                        // Focus and full selection let the first key replace the discount.
                        this.txtbTckCou.Focus();
                        this.txtbTckCou.Select(0, this.txtbTckCou.Text.Length);

                        break;
                    case 6://修改价格
                        this.gdTc.Visibility = Visibility.Collapsed;
                        this.gdZs.Visibility = Visibility.Collapsed;
                        this.gdCc.Visibility = Visibility.Collapsed;
                        this.gdZl.Visibility = Visibility.Collapsed;
                        this.gdZk.Visibility = Visibility.Collapsed;
                        this.gdXgjg.Visibility = Visibility.Visible;
                        // The whole price is selected so it can be typed over.
                        this.txtbPrice.Focus();
                        this.txtbPrice.Select(0, this.txtbPrice.Text.Length);

                        break;
                    // Case 99 shows only gdBkzs, the panel txtbZs_MouseDown opens when isfreegift
                    // is 0.
                    case 99:
                        this.gdTc.Visibility = Visibility.Collapsed;
                        this.gdZs.Visibility = Visibility.Collapsed;
                        this.gdCc.Visibility = Visibility.Collapsed;
                        this.gdZl.Visibility = Visibility.Collapsed;
                        this.gdZk.Visibility = Visibility.Collapsed;
                        this.gdXgjg.Visibility = Visibility.Collapsed;
                        this.gdBkzs.Visibility = Visibility.Visible;
                        break;
                }

                #endregion
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// 验证拼菜子菜中是否有赠菜
        /// </summary>
        /// <returns></returns>
        private bool CheckspellFoodDetailFree()
        {
            // spellfoodDetailList must not be null, since the constructor calls this for every
            // dish.
            bool willcsfree = false;
            // Returns true as soon as one sub-line has freeflag 1. An empty list gives false.
            for (int i = 0; i < menuclass.spellfoodDetailList.Count; i++)
            {
                if (this.menuclass.spellfoodDetailList[i].freeflag == 1)
                {
                    willcsfree = true;
                    break;
                }
            }
            return willcsfree;
        }

        /// <summary>
        /// Opens a first tab once the window is shown. Tabs the user has the right for come first,
        /// in this order: hurry, return, gift, weigh, discount. A weighed dish with no weight yet
        /// goes straight to weighing. Next come tabs needing authorization, with hasprivalge false:
        /// if authorization is refused, the tab handler closes the dialog.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Hurry comes first when its tab is visible and the user has the Reminder privilege.
            if (this.txtbBz.Visibility == Visibility.Visible && APICommons.ValidatePrivilege("Reminder"))
            {
                this.hasprivalge = true;
                // A weighed dish with weight 0 opens weighing instead, which needs no privilege at
                // that weight.
                if (this.menuclass.isNoWeighing == 1 && this.menuclass.czCount == 0)
                {
                    this.txtbZl_MouseDown(this.txtbZl, null);
                    return;
                }
                // Otherwise the hurry tab opens, and hasprivalge true keeps later refusals from
                // closing the dialog.
                this.txtbBz_MouseDown(this.txtbBz, null);

            }
            else if (this.txtbTc.Visibility == Visibility.Visible && APICommons.ValidatePrivilege("ReturnDishesing") && menuclass.printFlags != 0 && APICommons.ValidatePrivilege("PreReturnDishesing"))
            {
                // Return opens first only with both return privileges and printFlags not 0, which
                // is the case where txtbTc_MouseDown checks PreReturnDishesing.
                this.hasprivalge = true;
                this.txtbTc_MouseDown(this.txtbTc, null);
            }
            else if (this.txtbZs.Visibility == Visibility.Visible && APICommons.ValidatePrivilege("Give"))
            {
                this.hasprivalge = true;
                this.txtbZs_MouseDown(this.txtbZs, null);
            }
            else if (this.txtbZl.Visibility == Visibility.Visible)
            {
                // Weighing is chosen here without a privilege check. txtbZl_MouseDown asks for
                // authorization itself and closes when it is refused.
                this.txtbZl_MouseDown(this.txtbZl, null);
            }
            else if (this.txtbZk.Visibility == Visibility.Visible && APICommons.ValidatePrivilege("SingleDishesDiscount"))
            {
                this.hasprivalge = true;
                this.txtbZk_MouseDown(this.txtbZk, null);
            }
            else if (this.txtbBz.Visibility == Visibility.Visible)
            {
                // hasprivalge false lets the tab handler close the dialog if the user can do
                // nothing there.
                this.hasprivalge = false;
                this.txtbBz_MouseDown(this.txtbBz, null);
            }
            else if (this.txtbTc.Visibility == Visibility.Visible)
            {
                this.hasprivalge = false;
                this.txtbTc_MouseDown(this.txtbTc, null);
            }
            else if (this.txtbZs.Visibility == Visibility.Visible)
            {
                this.hasprivalge = false;
                this.txtbZs_MouseDown(this.txtbZs, null);
            }
            else if (this.txtbZk.Visibility == Visibility.Visible)
            {
                this.hasprivalge = false;
                this.txtbZk_MouseDown(this.txtbZk, null);
            }
            else if (this.gdXgjg.Visibility == Visibility.Visible)
            {
                this.hasprivalge = false;
                this.txtbXgjg_MouseDown(this.txtbXgjg, null);
            }
            else
            {
                // Hurry stays hidden here only when the user has no right, and then the dialog
                // closes.
                if (this.gdCc.Visibility != Visibility.Visible)
                {
                    // With hasprivalge false, txtbBz_MouseDown shows the no-privilege toast and
                    // hides the panels.
                    this.hasprivalge = false;
                    this.txtbBz_MouseDown(this.txtbBz, null);
                    // gdCc is collapsed after the call, so the dialog stays open with only the
                    // toast.
                    this.gdCc.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // Closing with DialogResult true sends nothing.
                    DialogResult = true;
                    this.ClearWrapPanel();
                    this.Close();
                }

            }
        }

        #region 显示键盘

        /// <summary>
        /// 其他备注GotFocus事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbQtBzx_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // The remark box's Uid is set to "0" under the full keyboard and to "1" otherwise.
            var txtBox = sender as TextBox;

            if (Public.isFullKeyboard)
            {
                txtBox.Uid = "0";
            }
            else
            {
                txtBox.Uid = "1";
            }
        }

        /// <summary>
        /// 打开键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {
            // With the full keyboard the pop-up is never created, so this returns before touching
            // it.
            if (Public.isFullKeyboard)
            {
                return;
            }
            // Closing first lets the pop-up reopen at the new target box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // StaysOpen depends on whether the box already has keyboard focus, so a click outside
            // closes the pop-up when it does not.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void CloseKeyboards()
        {
            // With the full keyboard there is no pop-up to close.
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Creates the keyboard popup for the remark box. The popup is attached to the outer grid,
        /// so Window_Unloaded clears it with the other children.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            // The pop-up opens below its target and slides in, and AllowsTransparency lets its
            // background be see-through.
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // KeyBoards gets the remark box here, so its keys type into that box.
            KeyBoards keyboards = new KeyBoards(textBox);
            keyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboards;
            // Adding the pop-up to WindowShowDialog ties it to this window. Window_Unloaded clears
            // that grid.
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            // The keyboard's own close button goes through CloseKeyboards, which respects the
            // full-keyboard setting.
            CloseKeyboards();
        }

        /// <summary>
        /// 单击文本聚焦事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // The pop-up opens only when it exists and is closed, so repeated clicks do not reopen
            // it.
            if (!Public.isFullKeyboard)
                if (popupKeyboards != null && popupKeyboards.IsOpen == false)
                {
                    OpenKeyboards(sender as TextBox);
                }
        }

        /// <summary>
        /// 文本失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus closes the pop-up.
            CloseKeyboards();
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The pop-up keyboard for the remark box is built only when the full keyboard is off.
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(txtRemark);
            }


        }

        /// <summary>
        /// 判断菜品重量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbCzCoukg_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Empty text sets the dish-unit weight to "0" in the else branch below.
            if (!string.IsNullOrEmpty(this.txtbCzCoukg.Text.ToString().Trim()))
            {
                // Non-numeric text is cleared, which runs this handler again and sets the weight
                // to "0".
                if (!Patterns.IsNumberNoSign(this.txtbCzCoukg.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectweight").ToString()).show();
                    this.txtbCzCoukg.Text = "";
                    return;
                }
                else if (!ValidateUtil.IsMoney3(this.txtbCzCoukg.Text.ToString().Trim()) && this.txtbCzCoukg.Text.Length >= 1)
                {
                    // Three decimals at most. The handler returns after trimming, since the change
                    // runs it again.
                    this.txtbCzCoukg.Text = this.txtbCzCoukg.Text.ToString().Trim().Remove(Math.Max(this.txtbCzCoukg.Text.Trim().Length - 1, 0));
                    this.txtbCzCoukg.Select(this.txtbCzCoukg.Text.Length, 0);
                    return;
                }

                // The scale unit is found the same way as in OpenDisplayTabPic4, so the conversion
                // here reverses that one.
                string czunit = Public.gElectronicScaleCls == null || Public.gElectronicScaleCls.Count == 0 ? "千克" : Public.gElectronicScaleCls[0].weighdnname;
                // The value is converted from the scale unit back to the dish unit and written to
                // txtbTczCou, which queding_Click reads and sends.
                this.txtbTczCou.Text = new OperateService().WeightConvert(string.IsNullOrEmpty(czunit) ? "千克" : czunit, string.IsNullOrEmpty(this.menuclass.weighdnname) ? "斤" : this.menuclass.weighdnname, this.txtbCzCoukg.Text);
            }
            else
            {
                // An empty scale box means weight 0. Confirm then rejects it as not above 0.
                this.txtbTczCou.Text = "0";
            }
        }

        /// <summary>
        /// 电子称接口返回事件
        /// </summary>
        /// <param name="data"></param>
        private void ServiceWindow_DoGetWeightWorkEvent(string[] data)
        {
            // BeginInvoke queues the update on the window's dispatcher, the thread that owns the
            // text boxes.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                // When data[0] is "0", any message in data[1] is shown and the weight is set to 0.
                if (data[0] == "0")
                {
                    if (!string.IsNullOrEmpty(data[1]))
                    {
                        PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(this.gdDishesOperation, data[1]).show();
                    }
                    this.txtbCzCoukg.Text = "0";
                }
                else
                {
                    if (!string.IsNullOrEmpty(data[1]))
                    {
                        // The reading replaces the scale box text, and its TextChanged handler
                        // converts it into the dish unit.
                        this.txtbCzCoukg.Text = data[1];
                        // Each reading adds one to the counter. queding_Click needs it to be at
                        // least 1 before weighing can be confirmed.
                        weightDoubleFrequency++;
                        // data[2] must parse as a bool. "True" sets the counter to 100.
                        if (bool.Parse(data[2]))
                        {
                            weightDoubleFrequency = 100;
                        }
                        // The counter goes from 200 to 201 and is then reset to 1, so it never
                        // overflows and stays at least 1.
                        if (weightDoubleFrequency > 200)
                        {
                            weightDoubleFrequency = 1;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// 判断赠送菜品数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZSCount_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Empty text skips the checks, and confirm reports the empty count.
            if (!string.IsNullOrEmpty(this.txtbZSCount.Text.ToString().Trim()))
            {
                // A gift count that fails IsNumberNoSign is cleared.
                if (!Patterns.IsNumberNoSign(this.txtbZSCount.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofgiftdishes").ToString()).show();
                    this.txtbZSCount.Text = "";
                    return;
                }
                else if (menuclass.toppingsList.Count > 0)//如果是带配料菜品，只能是整数
                {
                    // Dishes with toppings take whole gift counts only. The last character is
                    // dropped, so "1." becomes "1".
                    if (!Patterns.IsInt(this.txtbZSCount.Text.ToString().Trim()) && this.txtbZSCount.Text.Length >= 1)
                    {
                        this.txtbZSCount.Text = this.txtbZSCount.Text.ToString().Remove(this.txtbZSCount.Text.Length - 1);
                        this.txtbZSCount.Select(this.txtbZSCount.Text.Length, 0);
                        Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_NoDecimalInputIsAllowedForDishesWithIngredient").ToString()).show();
                        return;
                    }
                }
                else if (!ValidateUtil.IsMoney2(this.txtbZSCount.Text.ToString().Trim()) && this.txtbZSCount.Text.Length >= 1)
                {
                    // Other dishes keep two decimals, so "1.005" becomes "1.00".
                    this.txtbZSCount.Text = this.txtbZSCount.Text.ToString().Trim().Remove(Math.Max(this.txtbZSCount.Text.Trim().Length - 1, 0));
                    this.txtbZSCount.Select(this.txtbZSCount.Text.Length, 0);
                    return;
                }
            }
            if (this.txtbZSCount.Text != "")
            {
                // A lone "." is reset to the ordered count.
                if (this.txtbZSCount.Text == ".")
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofgiftdishes").ToString()).show();
                    this.txtbZSCount.Text = this.txtbZSDjCou.Text;
                    return;
                }

                // A gift count above the ordered count is reset to the ordered count.
                if (Convert.ToDecimal(this.txtbZSCount.Text) > Convert.ToDecimal(this.txtbZSDjCou.Text))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumberofgiftsismorethanthenumberofordereddishes").ToString()).show();
                    this.txtbZSCount.Text = this.txtbZSDjCou.Text;
                    return;
                }
            }

        }

        /// <summary>
        /// 判断赠送称重菜品数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZSCountCz_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Empty text skips the format checks. Confirm then fails to parse it.
            if (!string.IsNullOrEmpty(this.txtbZSCountCz.Text.ToString().Trim()))
            {
                // A gift weight that is not a number is reset to the full ordered weight.
                if (!Patterns.IsNumber(this.txtbZSCountCz.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectgiftweight").ToString()).show();
                    this.txtbZSCountCz.Text = this.menuclass.czCount.ToString();
                    return;
                }
                else if (!ValidateUtil.IsMoney3(this.txtbZSCountCz.Text.ToString().Trim()) && this.txtbZSCountCz.Text.Length >= 1)
                {
                    // At most three decimals are kept. The handler returns after trimming, since
                    // the change runs it again.
                    this.txtbZSCountCz.Text = this.txtbZSCountCz.Text.ToString().Trim().Remove(Math.Max(this.txtbZSCountCz.Text.Trim().Length - 1, 0));
                    this.txtbZSCountCz.Select(this.txtbZSCountCz.Text.Length, 0);
                    return;
                }
            }

            //赠送重量不能大于点菜重量
            if (this.txtbZSCountCz.Text != "" && this.txtbZSCountCz.Text != "." && Convert.ToDecimal(this.txtbZSCountCz.Text) > Convert.ToDecimal(this.menuclass.czCount))
            {
                // A gift weight above the ordered weight is reset to the full weight.
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Theweightofthegiftismorethantheweightoftheordered").ToString()).show();
                this.txtbZSCountCz.Text = this.menuclass.czCount.ToString();
                return;
            }
        }
        /// <summary>
        /// Removes the scale handler added when the weighing tab opened. Exceptions are swallowed,
        /// so closing never fails here.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // This matches the condition DisplayTabPic uses to subscribe, so a subscription is
                // always removed on unload. Removing one that was never added does nothing.
                if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1)
                {
                    PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent -= ServiceWindow_DoGetWeightWorkEvent;
                }
                // The fields are cleared so nothing in this window still points at the pop-up or
                // the last keyboard target.
                popupKeyboards = null;
                focusedTextBox = null;
                brush999999 = null;
                brush1fae92 = null;
                // Clearing the outer grid also removes the pop-up keyboard that CreateKeyboards
                // added to it.
                WindowShowDialog.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the checkout click flags in setBillintclicked.
        /// </summary>
        private static void setBillintclickedVoid()
        {
            // Both checkout click flags go back to 0. quxiao_Click and a refused weighing
            // authorization call this.
            setBillintclicked.is_clickedJZ = 0;
            setBillintclicked.is_clickedYJ = 0;
        }

        /// <summary>
        /// Clears the three generated reason grids before closing.
        /// </summary>
        private void ClearWrapPanel()
        {
            // Only the tiles created by the three grid loaders are removed, and the page indices
            // keep their values.
            this.WPgdZs.Children.Clear();
            this.backreason.Children.Clear();
            this.discountReason.Children.Clear();
        }

        /// <summary>
        /// Touch moves focus to the box. Any behaviour on focus comes from the box's GotFocus
        /// handler.
        /// </summary>
        private void TxtbCzCoukg_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Touch moves focus to the price box, as it does for the other two boxes.
        /// </summary>
        private void TxtbPrice_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Touch moves focus to the remark box.
        /// </summary>
        private void TxtRemark_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
