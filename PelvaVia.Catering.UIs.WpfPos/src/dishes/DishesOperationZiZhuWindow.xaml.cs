/*
 * Runs a modal dialog that applies one of two operations to a single ordered dish: the gdZs
 * operation, which is gated by the "Give" privilege, or the gdZk discount, which is gated by
 * "SingleDishesDiscount". The constructor decides which of the two tab buttons to show from the
 * dish's flags and the table's benefit list. Window_ContentRendered then opens a tab on its own,
 * either directly or through an authorization dialog. Paged reason grids, a calculator pad and a
 * soft keyboard feed the entry fields. queding_Click validates the fields, builds a
 * BuffetMealmarkdishesEditRequestClass and hands it to DishesOperateService. The authorization
 * results, AuthorizationFlag, the selected reasons and the page indices are fields shared across
 * these handlers, so the order of calls matters.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesOperationZiZhuWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesOperationZiZhuWindow : Window
    {
        /// <summary>
        /// The dish being operated on. It is set once by the constructor and read by almost every
        /// handler. Window_Unloaded sets it to null, so no handler may run after unload.
        /// </summary>
        private MenuClass menuclass;

        /// <summary>
        /// The first authorization result since the last tab open. Authorizations fills it only
        /// while it is null, and both tab handlers reset it. The discount submit falls back to it
        /// when AuthorizationReturnsCls is null.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsOneCls;//授权返回类
        /// <summary>
        /// The result of the most recent authorization dialog. Each call to Authorizations
        /// overwrites it, and its accreditNo becomes grantepno when AuthorizationFlag is 1.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsCls;//授权返回类

        /// <summary>
        /// When this is 0, the request is granted under Public.LoginNo. When it is 1, the request
        /// is granted under the accreditNo from the authorization result. The tab handlers, the
        /// gift-limit check and CheckAuthorizationMaxdiscount all change it.
        /// </summary>
        private int AuthorizationFlag;

        /// <summary>
        /// The TextBox that the calculator pad edits. The focus, mouse and touch handlers of the
        /// count and rate boxes reassign it. calculator1_NumClick does nothing while it is null.
        /// </summary>
        private TextBox se;

        /// <summary>
        /// The tableno is stored in FormTitleNo.Tag, and later code reads the table number back
        /// from there, including the filter that follows in this constructor. The tab buttons start
        /// out visible and are only ever hidden here.
        /// </summary>
        public DishesOperationZiZhuWindow(string tableno, string tablename, MenuClass alreadyOrderConCls)
        {
            InitializeComponent();
            // The window is fixed-size and stretched to the full width of the primary screen.
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.menuclass = alreadyOrderConCls;
            this.FormTitleNo.Tag = tableno;            
            // The title comes from a localized format resource, with the dish name filled into its
            // placeholder.
            this.FormTitleNo.Content = string.Format(Application.Current.TryFindResource("str_Menuoperation0").ToString(), menuclass.dishesname);
            // A dish with freeflag 1 loses its discount tab, but its gdZs tab stays available.
            // DisplayTabPic later turns that tab into a confirm-cancel prompt for this case.
            if (menuclass.freeflag == 1)//免费
            {
                this.txtbZk.Visibility = Visibility.Collapsed;
                
            }
            if (menuclass.specialOffer == 1)//特价
            {
                this.txtbZk.Visibility = Visibility.Collapsed;
            }
            // The benefit limit is checked only for an undiscounted, non-free dish whose
            // sourcetableno is this table. A dish that fails this test keeps whatever the freeflag
            // and specialOffer checks left visible.
            if (menuclass.sourcetableno == tableno && menuclass.freeflag == 0 && menuclass.dandiscountflag == 0 && menuclass.discount == 100)//添加折扣数量判断
            {
                // These are the free lines that are bound to this dish through byDishesId. The
                // sort by sendtime does not change the sums taken below.
                List<getMenuByTableMenuListItem> listfree = setRequestsClass.tableInfoList[0].orderDishesList.Where(w => w.freeflag == 1 && w.byDishesId == menuclass.dishesId).OrderByDescending(ww => ww.sendtime).ToList();
                // When free lines exist but the dish has no entry in benefitList, both tabs are
                // hidden (the else branch below). With no free lines at all, nothing is hidden.
                if (listfree.Count > 0)
                {
                    //查看此服务费是否有折扣限制
                    BeneFitClass benifitCls = setRequestsClass.benefitList.Where(o => o.dishesId == menuclass.dishesId).FirstOrDefault();
                    if (benifitCls != null)//免服务费列表里
                    {
                        double dishesCount = 0;//有折扣数量
                        double feeCount = 0;//服务费总份数
                        // Only plain lines count here: same dish, not free, no discount flag, full
                        // price, not special offer, not a meal mark, no package or spell-food
                        // link, and from the same table. FormTitleNo.Tag must already hold tableno
                        // for this filter to work.
                        List<getMenuByTableMenuListItem> listdishes = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesid == menuclass.dishesId && o.freeflag == 0 && o.discountflag == 0 && o.discount == 100 && o.specialOffer == 0 && o.ismealmark == 0 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid) && o.sourcetableno == this.FormTitleNo.Tag.ToString().Trim()).ToList();
                        if (listdishes != null)
                        {
                            foreach (var dish in listdishes)
                            {
                                dishesCount += dish.count;
                            }
                        }
                        if (listfree != null)
                        {
                            foreach (var fee in listfree)
                            {
                                feeCount += fee.count;
                            }
                        }
                        // Each free line uses up benefitCls.count plain portions. Example: plain
                        // lines summing to 5, free lines summing to 2, and a benefit count of 2
                        // give 5 - 2*2 = 1 portion left.
                        dishesCount = dishesCount - feeCount * benifitCls.count;
                        // Continuing the example, a dish line with count 2 is greater than 1, so
                        // both the gdZs and gdZk tabs are hidden. A count of 1 keeps them.
                        if (menuclass.count > dishesCount)//如果菜品数量大于可以打折的数量，那么就不能打折，赠送
                        {
                            this.txtbZs.Visibility = Visibility.Collapsed;
                            this.txtbZk.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        this.txtbZs.Visibility = Visibility.Collapsed;
                        this.txtbZk.Visibility = Visibility.Collapsed;
                    }
                }
            }

            #region 控制底部下拉菜单是否显示
            // The entry with Item1 == 0 controls the bottom reason area. Only when that entry
            // exists and has Item2 == 0 is SPtxt collapsed. A null list or a missing entry leaves
            // it visible.
            Tuple<int, int> IsOpentCustomReasonData = Public.IsOpentCustomReasonList == null ? null : Public.IsOpentCustomReasonList.Where(s => s.Item1 == 0).FirstOrDefault();
            if (IsOpentCustomReasonData != null && IsOpentCustomReasonData.Item2 == 0)
            {
                this.SPtxt.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.SPtxt.Visibility = Visibility.Visible;
            }
            #endregion
        }


        /// <summary>
        /// Lays out one page of gift reasons in the WPgdZs grid, 15 per page. The nested 4x4 loop
        /// skips the last cell (row 3, column 3), so page p shows list indexes p*15 through
        /// p*15+14. Example: 20 reasons give pageCountZS 2, and page 1 shows indexes 15–19. An
        /// empty list only clears the grid and leaves the page count unchanged.
        /// </summary>
        private void LoadGridGiveRemarkControl(List<dictionary> JsonModellist)
        {
            // The grid is cleared first, so every call rebuilds it and drops the old click
            // subscriptions along with the old controls.
            this.WPgdZs.Children.Clear();


            RemarkClass Jsoncls = null;
            int count = JsonModellist.Count;
            if (count > 0)
            {
                // This is ceiling division: 15 gives 1 page and 16 gives 2.
                pageCountZS = count % 15 == 0 ? count / 15 : count / 15 + 1;
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (i * 4 + j + pageIndexZS * 15 < count)
                        {
                            // The break ends the inner loop at the last column, so it only skips
                            // cell (3,3).
                            if (i == 3 && j == 3)
                            {
                                break;
                            }
                            Jsoncls = new RemarkClass();
                            Jsoncls.remarkid = JsonModellist[i * 4 + j + pageIndexZS * 15].dnid;
                            Jsoncls.remarkname = JsonModellist[i * 4 + j + pageIndexZS * 15].dnname;
                            ContentViewControl ctrGiveRemarkcon = new ContentViewControl(160, 50,Jsoncls.remarkname,18,"#333333");
                            ctrGiveRemarkcon.Tag = Jsoncls;
                            ctrGiveRemarkcon.MouseLeftButtonDown += new MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                            ctrGiveRemarkcon.TouchDown += new EventHandler<TouchEventArgs>(ctrGiveRemarkcon_MouseDown);
                            ctrGiveRemarkcon.Margin = new Thickness(5, 0, 0, 5);

                            // A reason whose text matches the current xzly selection is shown
                            // checked again. This keeps the selection visible after paging.
                            if (this.xzly == Jsoncls.remarkname)
                            {
                                ContentViewControlService.CheckGreen(ctrGiveRemarkcon);
                            }
                            this.WPgdZs.Children.Add(ctrGiveRemarkcon);
                            Grid.SetColumn(ctrGiveRemarkcon, j);
                            Grid.SetRow(ctrGiveRemarkcon, i);
                        }
                    }
                }
                // A pager control is added only when there is more than one page. It is told apart
                // from the reason cells by its type and a Tag of -1.
                if (pageCountZS > 1)//放置一个下一页按钮
                {
                    Jsoncls = new RemarkClass();
                    Jsoncls.remarkid = 0;
                    Jsoncls.remarkname = "∨";
                    CuiQiControl ctrGiveRemarkcon1 = new CuiQiControl(Jsoncls);
                    ctrGiveRemarkcon1.remarkclass = Jsoncls;
                    ctrGiveRemarkcon1.MouseLeftButtonDown += new MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                    ctrGiveRemarkcon1.TouchDown += new EventHandler<TouchEventArgs>(ctrGiveRemarkcon_MouseDown);
                    ctrGiveRemarkcon1.Tag = -1;
                    var border = ctrGiveRemarkcon1.FindName("bdCuiQi") as Border;
                    border.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#f2f2f2"));
                    ctrGiveRemarkcon1.Margin = new Thickness(5, 0, 0, 5);
                    this.WPgdZs.Children.Add(ctrGiveRemarkcon1);
                    // The pager is placed at row 4, column 4, beyond the 4x4 block of reason
                    // cells.
                    Grid.SetColumn(ctrGiveRemarkcon1, 4);
                    Grid.SetRow(ctrGiveRemarkcon1, 4);
                }
            }
        }

        /// <summary>
        /// Serves both mouse and touch. It marks the event handled so a touch does not also raise
        /// the promoted mouse event. A pager click moves to the next page, wrapping after the last
        /// one, and rebuilds the grid. A reason click toggles a single selection. Exceptions are
        /// logged and swallowed.
        /// </summary>
        private void ctrGiveRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (sender.GetType() == typeof(CuiQiControl))
                {
                    if (Convert.ToInt32((sender as CuiQiControl).Tag) == -1)
                    {
                        // Example: with 3 pages the index goes 0, 1, 2, and then back to 0.
                        if (pageIndexZS + 1 < pageCountZS)
                        {
                            pageIndexZS++;
                        }
                        else
                        {
                            pageIndexZS = 0;
                        }
                        LoadGridGiveRemarkControl(BasicsStaticInformationClass.GiveRemarkList(false));
                    }
                }
                else if (sender as ContentViewControl != null)
                {
                    ContentViewControl ctr = sender as ContentViewControl;
                    // Any selection change clears dishesEditorFromcls.remark.
                    dishesEditorFromcls.remark = "";
                    // Whether the clicked cell was checked is read before every cell is unchecked,
                    // so clicking the selected reason clears xzly instead of selecting it again.
                    bool isChecked = false;
                    if (ContentViewControlService.IsChecked(ctr))
                    {
                        isChecked = true;
                    }
                    for (int i = 0; i < WPgdZs.Children.Count; i++)
                    {
                        if (WPgdZs.Children[i].GetType() == typeof(ContentViewControl))
                        {
                            ContentViewControlService.UnCheck(WPgdZs.Children[i] as ContentViewControl);
                        }
                    }
                    if (isChecked)
                    {
                        xzly = "";
                    }
                    else
                    {
                        ContentViewControlService.CheckGreen(ctr);
                        xzly = ctr.ContentValue;
                    }

                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("DishesOperationZiZhuWindow", "ctrGiveRemarkcon_MouseDown错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }

        /// <summary>
        /// Lays out one page of discount reasons with the same 15-per-page scheme as the gift grid,
        /// using pageIndexDiscountReason. An empty list only clears the grid.
        /// </summary>
        private void LoadDiscountReason(List<dictionary> discountReasonlist)
        {
            discountReason.Children.Clear();
            DiscountReasonClass Jsoncls = null;
            int count = discountReasonlist.Count;
            if (count > 0)
            {
                pageCountDiscountReason = count % 15 == 0 ? count / 15 : count / 15 + 1;
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (i * 4 + j + pageIndexDiscountReason * 15 < count)
                        {
                            if (i == 3 && j == 3)
                            {
                                break;
                            }
                            Jsoncls = new DiscountReasonClass();
                            Jsoncls.discountreason = discountReasonlist[i * 4 + j + pageIndexDiscountReason * 15].dnname;
                            ContentViewControl ctrDiscountReason = new ContentViewControl(160, 50, Jsoncls.discountreason,18,"#333333");
                            ctrDiscountReason.Tag = Jsoncls;
                            ctrDiscountReason.MouseLeftButtonDown += new MouseButtonEventHandler(ctrDiscountReason_MouseDown);
                            ctrDiscountReason.TouchDown += new EventHandler<TouchEventArgs>(ctrDiscountReason_MouseDown);
                            // A reason stored on the dish is pre-selected only when the dish is
                            // actually discounted (discount not 100). When the dish has no stored
                            // reason, the in-window choice zkly is used instead. A stored reason
                            // on a 100 discount selects nothing.
                            if (!string.IsNullOrEmpty(menuclass.dandiscountreason) && menuclass.discount != 100)
                            {
                                if (Jsoncls.discountreason == menuclass.dandiscountreason)
                                {
                                    ContentViewControlService.CheckGreen(ctrDiscountReason);
                                }
                            }
                            if (string.IsNullOrEmpty(menuclass.dandiscountreason) && this.zkly == Jsoncls.discountreason)
                            {
                                ContentViewControlService.CheckGreen(ctrDiscountReason);
                            }

                            this.discountReason.Children.Add(ctrDiscountReason);
                            Grid.SetColumn(ctrDiscountReason, j);
                            Grid.SetRow(ctrDiscountReason, i);
                        }
                    }
                }
                // The pager is recognized later by its type, DiscountReasonControlZiZhu, and not
                // by its Tag.
                if (pageCountDiscountReason > 1)//放置一个下一页按钮
                {
                    Jsoncls = new DiscountReasonClass();
                    Jsoncls.discountreason = "∨";
                    DiscountReasonControlZiZhu ctrDiscountReason = new DiscountReasonControlZiZhu(Jsoncls);
                    ctrDiscountReason.discountReasonclass = Jsoncls;
                    ctrDiscountReason.MouseLeftButtonDown += new MouseButtonEventHandler(ctrDiscountReason_MouseDown);
                    ctrDiscountReason.TouchDown += new EventHandler<TouchEventArgs>(ctrDiscountReason_MouseDown);
                    ctrDiscountReason.Tag = -1;
                    var border = ctrDiscountReason.FindName("bdDiscountReason") as Border;
                    border.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#f2f2f2"));
                    this.discountReason.Children.Add(ctrDiscountReason);
                    Grid.SetColumn(ctrDiscountReason, 4);
                    Grid.SetRow(ctrDiscountReason, 4);
                }
            }
        }

        /// <summary>
        /// Unlike the gift handler, this one has no try/catch. Otherwise it follows the same logic:
        /// a pager click wraps the page index and rebuilds the grid, and a reason click toggles a
        /// single selection held in zkly.
        /// </summary>
        private void ctrDiscountReason_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (sender.GetType() == typeof(DiscountReasonControlZiZhu))
            {
                if (pageIndexDiscountReason + 1 < pageCountDiscountReason)
                {
                    pageIndexDiscountReason++;
                }
                else
                {
                    pageIndexDiscountReason = 0;
                }
                LoadDiscountReason(BasicsStaticInformationClass.DiscountRemarkList);
            }
            else if (sender as ContentViewControl != null)
            {
                ContentViewControl ctr = sender as ContentViewControl;

                // Whether the clicked cell was checked is captured before all cells are cleared,
                // so a second click on the selected reason leaves none selected and zkly empty.
                dishesEditorFromcls.remark = "";
                bool isChecked = false;
                if (ContentViewControlService.IsChecked(ctr))
                {
                    isChecked = true;
                }
                for (int i = 0; i < discountReason.Children.Count; i++)
                {
                    if (discountReason.Children[i].GetType() == typeof(ContentViewControl))
                    {
                        ContentViewControlService.UnCheck(discountReason.Children[i] as ContentViewControl);
                    }
                }
                if (isChecked)
                {
                    this.zkly = "";
                }
                else
                {
                    ContentViewControlService.CheckGreen(ctr);
                    this.zkly = ctr.ContentValue;
                }
            }
        }
        /// <summary>
        /// Opens the gdZs tab. It clears earlier authorization results, fills the fields from
        /// menuclass and loads the gift reasons, then decides whether an authorization dialog is
        /// needed. The fields are filled before the privilege check so they are ready when the tab
        /// shows.
        /// </summary>
        private
       void txtbZs_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            AuthorizationReturnsCls = null;
            AuthorizationReturnsOneCls = null;
            this.txtbZSName.Text = menuclass.dishesname;
            this.txtbZSName.Tag = menuclass.dishesNo;
            // The starting amount is count + TuiCount. txtbZSDjCou holds that ceiling for the
            // gift-count validation in txtbZSCount_TextChanged.
            this.txtbZSDjCou.Text = (menuclass.count + menuclass.TuiCount).ToString();
            this.txtbZSCount.Text = (menuclass.count + menuclass.TuiCount).ToString();
            this.txtbZkCount.Text = (menuclass.count + menuclass.TuiCount).ToString();
            this.txtbZSUnit.Text = menuclass.dnname;
            this.txtbZSUnit1.Text = menuclass.dnname;
            this.txtbZSUnit2.Text = menuclass.dnname;
            // The Tag keeps the dish's current discount, which queding_Click sends as olddiscount.
            this.txtbZSCount.Tag = menuclass.discount;

            LoadGridGiveRemarkControl(BasicsStaticInformationClass.GiveRemarkList(false));

            // A free dish opens with AuthorizationFlag 0 and no privilege check. Its tab becomes
            // the cancel prompt.
            if (menuclass.freeflag == 0)//非免费
            {
                // The dish-level givenoauthorize flag or the "Give" privilege skips authorization.
                // Otherwise a successful dialog sets AuthorizationFlag 1.
                if (menuclass.givenoauthorize == 1 || APICommons.ValidatePrivilege("Give"))
                {
                    AuthorizationFlag = 0;
                    DisplayTabPic(3, sender);
                }
                else
                {
                    //该界面有授权信息的情况下，需要授权界面认证成功之后才显示
                    if (this.Authorizations(1, this.FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "Give", 1))
                    {
                        AuthorizationFlag = 1;
                        DisplayTabPic(3, sender);
                    }
                    else
                    {
                        // A failed authorization closes the window only when hasprivalge is false,
                        // which is the case when Window_ContentRendered found no privilege. When
                        // hasprivalge is true the window stays open on its current tab.
                        if (!hasprivalge)
                        {
                            DialogResult = true;
                            WPgdZs.Children.Clear();
                            Close();
                        }
                    }
                }
            }
            else
            {
                AuthorizationFlag = 0;
                DisplayTabPic(3, sender);
            }
        }

        /// <summary>
        /// Opens the gdZk tab. It resets authorization results, fills the name and the current rate
        /// (also kept in the Tag for olddiscount) and loads the discount reasons. It then opens the
        /// tab directly with the "SingleDishesDiscount" privilege, or asks for authorization.
        /// </summary>
        private void txtbZk_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            AuthorizationReturnsCls = null;
            AuthorizationReturnsOneCls = null;

            this.txtbCuknames.Text = menuclass.dishesname;
            this.txtbTckCou.Text = menuclass.discount.ToString();
            this.txtbTckCou.Tag = menuclass.discount;
            // Assigning the count raises txtbZkCount_TextChanged, which caps the value at
            // menuclass.count. Example: count 3 with TuiCount 1 puts 4 here, which is replaced by
            // 3 with a toast.
            this.txtbZkCount.Text = (menuclass.count + menuclass.TuiCount).ToString();

            LoadDiscountReason(BasicsStaticInformationClass.DiscountRemarkList);

            if (APICommons.ValidatePrivilege("SingleDishesDiscount"))
            {
                // Having the privilege also sets hasprivalge, so a later authorization failure
                // (for example in CheckAuthorizationMaxdiscount) no longer closes the window.
                hasprivalge = true;//有单菜品折扣权限
                AuthorizationFlag = 0;
                DisplayTabPic(5, sender);
            }
            else
            {
                if (this.Authorizations(1, this.FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "SingleDishesDiscount", 1))
                {
                    AuthorizationFlag = 1;
                    DisplayTabPic(5, sender);
                }
                else
                {
                    if (!hasprivalge)
                    {
                        DialogResult = true;
                        WPgdZs.Children.Clear();
                        Close();
                    }
                }
            }
        }


        /// <summary>
        /// Reports through isCheck whether any discount reason cell on the current page is checked.
        /// Pager controls are skipped by the type test. It is false when the grid is empty or no
        /// cell is checked.
        /// </summary>
        private void CheckGetDiscountReason(out bool isCheck)
        {
            isCheck = false;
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
        /// Shows the modal AuthorizationWindow and returns its dialog result. Whatever the outcome,
        /// the window's AuthorizationRequestsCls replaces AuthorizationReturnsCls.
        /// AuthorizationReturnsOneCls is filled only if it is still null.
        /// </summary>
        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            PublicForms.AuthorizationWindow authorizationWindow = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            authorizationWindow.Owner = this;
            authorizationWindow.ShowInTaskbar = false;
            authorizationWindow.Background.Opacity = 0.7;
            bool authorized = authorizationWindow.ShowDialog().Value;
            this.AuthorizationReturnsCls = authorizationWindow.AuthorizationRequestsCls;
            if (AuthorizationReturnsOneCls == null)
            {
                AuthorizationReturnsOneCls = AuthorizationReturnsCls;
            }
            return authorized;
        }

        private DishesOperateService dishesOperateService = new DishesOperateService();
        /// <summary>
        /// Text of the selected discount reason. It is empty when none is selected and is matched
        /// by name when a reason page is rebuilt.
        /// </summary>
        private string zkly = "";
        /// <summary>
        /// Text of the selected gift reason. It is empty when none is selected and is used the same
        /// way for the gift grid.
        /// </summary>
        private string xzly = "";

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // queding_Click also calls this, with null arguments, when the gift amount check
            // fails. The caller then sees false.
            DialogResult = false;
            WPgdZs.Children.Clear();
            Close();
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                BuffetMealmarkdishesEditRequestClass buffetMealmarkdishesEditRequestCls = new BuffetMealmarkdishesEditRequestClass();
                buffetMealmarkdishesEditRequestCls.tableno = this.FormTitleNo.Tag.ToString();//C#String类型，默认值是Null
                buffetMealmarkdishesEditRequestCls.epno = Public.LoginNo;
                buffetMealmarkdishesEditRequestCls.crowid = menuclass.dishesId;
                buffetMealmarkdishesEditRequestCls.specialoffer = menuclass.specialOffer;
                #region 赠送
                if (this.gdZs.Visibility == Visibility.Visible)//赠送
                {
                    // The gift reason is all checked reason texts joined without separators,
                    // followed by the trimmed free-text remark. It is rebuilt from empty on every
                    // submit.
                    DishesOperationRemarkFromcls.DishesOperationremarkZeng = "";
                    for (int i = 1; i <= WPgdZs.Children.Count; i++)
                    {
                        if (WPgdZs.Children[i - 1].GetType() == typeof(ContentViewControl))
                        {
                            var giveRemarkControl = WPgdZs.Children[i - 1] as ContentViewControl;
                            if (ContentViewControlService.IsChecked(giveRemarkControl))
                            {
                                DishesOperationRemarkFromcls.DishesOperationremarkZeng += giveRemarkControl.ContentValue;
                            }
                        }
                    }
                    DishesOperationRemarkFromcls.DishesOperationremarkZeng += this.txtRemark.Text.Trim();
                    if (this.txtbZSCount.Text.Trim().Length == 0)
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthenumberofgifts").ToString()).show();
                        return;
                    }
                    else if (double.Parse(this.txtbZSCount.Text) == 0)
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Thenumberofgiftsis0pleasereenter").ToString()).show();
                        return;
                    }
                    else if (!Patterns.IsInt(this.txtbZSCount.Text.Trim()))
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Thenumbermustbeaninteger").ToString()).show();
                        return;
                    }
                    else
                    {
                        // CancelFree is visible only for a free dish (see DisplayTabPic). In that
                        // case the request has operationstatus 0 and needs no reason. Otherwise it
                        // has operationstatus 1 and needs a non-empty reason, either a checked
                        // reason or typed text.
                        if (this.CancelFree.Visibility == Visibility.Visible)//免费撤销
                        {
                            buffetMealmarkdishesEditRequestCls.operationstatus = 0;
                        }
                        else
                        {
                            buffetMealmarkdishesEditRequestCls.operationstatus = 1;
                            if (DishesOperationRemarkFromcls.DishesOperationremarkZeng == "")//非撤销，必须选择原因
                            {
                                Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Nochoosethereasonofgiftgiving").ToString()).show();
                                return;
                            }
                        }

                        List<MenuClass> allMenuClassList = new List<MenuClass>();

                        // The whole table order is converted to MenuClass so the amount check can
                        // compare this gift against every line.
                        foreach (var item in setRequestsClass.tableInfoList[0].orderDishesList)
                        {
                            allMenuClassList.Add(dishesApiClass.getMenuByTableMenuListItemToMenuClass(item));
                        }
                        //查看赠送数量 是否超出菜品订单数量 或者赠送总金额加服务费总额超出限赠总额（如果修改了菜品数量，那么这里会报错）
                        AuthorizationRequestsClass authorizRequCls;
                        // A false result closes the window through quxiao_Click. The authorization
                        // argument is true only when the tab was opened under AuthorizationFlag 1.
                        if (!PublicClass.CheckTheAmountOfGiveControl(menuclass, allMenuClassList, double.Parse(this.txtbZSCount.Text.ToString().Trim()), 0, AuthorizationFlag == 1 ? true : false,true,out authorizRequCls, 0, 0))
                        {
                            quxiao_Click(null, null);
                            return;
                        }
                        // A non-null authorization from the amount check switches the request to
                        // that authorizer and creates the result holder when no dialog has run
                        // yet.
                        if (authorizRequCls != null)
                        {
                            AuthorizationFlag = 1;//赠送需要授权，那么修改成赠送数量超出后的状态
                            //授权返回的编号赋值
                            if (this.AuthorizationReturnsCls == null)
                            {
                                this.AuthorizationReturnsCls = new AuthorizationRequestsClass();
                            }
                            this.AuthorizationReturnsCls.accreditNo = authorizRequCls.accreditNo;
                        }

                        if (AuthorizationFlag == 1)//如果是授权
                        {
                            buffetMealmarkdishesEditRequestCls.grantepno = AuthorizationReturnsCls.accreditNo;
                        }
                        else
                        {
                            buffetMealmarkdishesEditRequestCls.grantepno = Public.LoginNo;
                        }

                        buffetMealmarkdishesEditRequestCls.reason = DishesOperationRemarkFromcls.DishesOperationremarkZeng;
                        // int.Parse is reached only after Patterns.IsInt has accepted the text.
                        buffetMealmarkdishesEditRequestCls.num = int.Parse(this.txtbZSCount.Text.ToString().Trim());
                        // The discount field is fixed at 100 for this operation. The previous rate
                        // goes in olddiscount.
                        buffetMealmarkdishesEditRequestCls.discount = 100;
                        #region 经常送的菜品设置
                        buffetMealmarkdishesEditRequestCls.olddiscount = double.Parse(this.txtbZSCount.Tag.ToString().Trim());
                        #endregion
                        dishesOperateService.GetBuffetMealmarkdishesEdit(buffetMealmarkdishesEditRequestCls, true);
                    }
                }
                #endregion
                #region 折扣
                else if (this.gdZk.Visibility == Visibility.Visible)//折扣
                {
                    // The discount checks run in this order: count not empty, count not zero, count
                    // whole, rate not empty, rate numeric, rate within 0–100. The first failure
                    // shows a toast and keeps the dialog open.
                    if (this.txtbZkCount.Text.Trim().Length == 0)
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthenumberofdiscounts").ToString()).show();
                        return;
                    }
                    else if (double.Parse(this.txtbZkCount.Text) == 0)
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Thenumberofdiscountsis0pleasereenter").ToString()).show();
                        return;
                    }
                    else if (!Patterns.IsInt(this.txtbZkCount.Text.Trim()))
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Thenumbermustbeaninteger").ToString()).show();
                        return;
                    }
                    else if (string.IsNullOrEmpty(this.txtbTckCou.Text.ToString().Trim()))
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterdiscount").ToString()).show();
                        return;
                    }
                    else if (!Patterns.IsNumber(this.txtbTckCou.Text.ToString().Trim()))
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformatforthediscount").ToString()).show();
                        return;
                    }
                    else if (Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) < 0 || Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) > 100)
                    {
                        Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100").ToString()).show();
                        return;
                    }
                    // Which threshold applies depends on who is granting. Under an authorizer the
                    // rate is compared with Public.AuthorizationMaxdiscount, and under the
                    // logged-in user with Public.maxdiscount. A rate below the threshold needs a
                    // checked reason and then a further authorization through
                    // CheckAuthorizationMaxdiscount.
                    if (AuthorizationFlag == 1)
                    {
                        if (Convert.ToDouble(this.txtbTckCou.Text.ToString().Trim()) < Public.AuthorizationMaxdiscount)
                        {
                            bool hasCheckDiscountReason = false;
                            CheckGetDiscountReason(out hasCheckDiscountReason);
                            if (!hasCheckDiscountReason)
                            {
                                Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
                                return;
                            }
                            else
                            {
                                if (!CheckAuthorizationMaxdiscount())
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // When CheckAuthorizationMaxdiscount succeeds it sets AuthorizationFlag to 1.
                    // Example with assumed limits maxdiscount 80 and AuthorizationMaxdiscount 60:
                    // a rate of 70 under flag 0 is below 80, so after authorization 70 is not
                    // below 60 and the request goes out under the authorizer. A rate of 50 is
                    // reset to 100 and blocks the submit.
                    if (AuthorizationFlag == 0)
                    {
                        if (Convert.ToDouble(this.txtbTckCou.Text.ToString().Trim()) < Public.maxdiscount)
                        {
                            bool hasCheckDiscountReason = false;
                            CheckGetDiscountReason(out hasCheckDiscountReason);
                            if (!hasCheckDiscountReason)
                            {
                                Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
                                return;
                            }
                            else
                            {
                                if (!CheckAuthorizationMaxdiscount())
                                {
                                    return;
                                }
                            }
                        }
                    }

                    if (AuthorizationFlag == 1)
                    {
                        // The latest authorization result is preferred. The first result since the
                        // tab opened is the fallback when AuthorizationReturnsCls is null.
                        if (AuthorizationReturnsCls != null)
                        {
                            buffetMealmarkdishesEditRequestCls.grantepno = AuthorizationReturnsCls.accreditNo;
                        }
                        else
                        {
                            buffetMealmarkdishesEditRequestCls.grantepno = AuthorizationReturnsOneCls.accreditNo;
                        }

                    }
                    else
                    {
                        buffetMealmarkdishesEditRequestCls.grantepno = Public.LoginNo;
                    }

                    // operationstatus 2 marks this as the discount request, as opposed to 0 and 1
                    // for the gdZs path.
                    buffetMealmarkdishesEditRequestCls.operationstatus = 2;

                    buffetMealmarkdishesEditRequestCls.num = int.Parse(this.txtbZkCount.Text.ToString().Trim());
                    buffetMealmarkdishesEditRequestCls.discount = double.Parse(this.txtbTckCou.Text.ToString().Trim());
                    #region 经常送的菜品设置
                    // txtbTckCou.Tag still holds the rate the dish had when the tab opened.
                    buffetMealmarkdishesEditRequestCls.olddiscount = double.Parse(this.txtbTckCou.Tag.ToString().Trim());
                    #endregion
                    //折扣原因需要传什么
                    bool isCheck = false;
                    // Only a real discount (rate below 100) carries a reason. The first checked
                    // reason on the current grid page is sent. A rate of exactly 100 sends no
                    // reason.
                    if (buffetMealmarkdishesEditRequestCls.discount < 100)
                    {
                        for (int i = 1; i <= discountReason.Children.Count; i++)
                        {
                            if (discountReason.Children[i - 1].GetType() == typeof(ContentViewControl))
                            {
                                var discountReasonControl = discountReason.Children[i - 1] as ContentViewControl;
                                if (ContentViewControlService.IsChecked(discountReasonControl))
                                {
                                    buffetMealmarkdishesEditRequestCls.reason = discountReasonControl.ContentValue;
                                    isCheck = true;
                                    break;
                                }
                                else
                                {
                                    isCheck = false;
                                }
                            }
                        }
                        if (!isCheck)
                        {
                            Toast.makeText(gdDishesOperation, Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
                            return;
                        }
                    }
                    dishesOperateService.GetBuffetMealmarkdishesEdit(buffetMealmarkdishesEditRequestCls, true);
                    // Shared authorization state is reset only after a discount submit.
                    Public.AuthorizationInit();
                }
                #endregion
                DialogResult = true;
                WPgdZs.Children.Clear();
                Close();
            }
            catch (Exception)
            {
                WPgdZs.Children.Clear();
                Close();
            }
        }

        /// <summary>
        /// Asks for authorization again and checks the rate against the authorizer's limit. A
        /// failed dialog, or a rate still below Public.AuthorizationMaxdiscount, resets the rate
        /// box to "100" and returns false. Only success raises AuthorizationFlag to 1.
        /// </summary>
        private bool CheckAuthorizationMaxdiscount()
        {
            if (this.Authorizations(1, this.FormTitleNo.Tag.ToString(), menuclass.billdetailedid, "SingleDishesDiscount", 1))
            {
                if (Convert.ToDouble(this.txtbTckCou.Text.ToString().Trim()) < Public.AuthorizationMaxdiscount)
                {
                    this.txtbTckCou.Text = "100";
                    Toast.makeText(this.gdDishesOperation, string.Format(Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost").ToString(), Public.AuthorizationMaxdiscount)).show();
                    return false;
                }
            }
            else
            {
                this.txtbTckCou.Text = "100";
                return false;
            }
            AuthorizationFlag = 1;
            return true;
        }

        /// <summary>
        /// Opens MaiZengFreeHandleWindow modally over this window for the given dish name, passing
        /// true and 0 as its other arguments.
        /// </summary>
        private void openMaiZengFreeHandle(string dishesNameStr)
        {
            MaiZengFreeHandleWindow window = new MaiZengFreeHandleWindow(true, dishesNameStr, 0);
            window.ShowDialog(this);
        }

        /// <summary>
        /// Applies a calculator key to se. Digits, point and "00" replace the selection at the
        /// caret. Example: "12" with the caret at 1 and key "5" becomes "152" with the caret at 2.
        /// An empty key or a null se is ignored.
        /// </summary>
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (this.se == null) return;
            string num = e.Num;
            if (string.IsNullOrEmpty(num)) return;
            var keyType = e.KeyType;
            switch (keyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    int start1 = this.se.SelectionStart;
                    this.se.Text = this.se.Text.Substring(0, start1) + num + this.se.Text.Substring(start1 + this.se.SelectedText.Length);
                    // The caret moves past both characters of "00". Every other key inserts one
                    // character.
                    if (num.Equals("00"))
                    {
                        start1 += 2;
                    }
                    else
                    {
                        start1 += 1;
                    }
                    this.se.Focus();
                    this.se.Select(start1, 0);
                    break;
                // With a selection, only the selection is removed. Otherwise the character before
                // the caret is removed. Example: "152" with the caret at 2 gives "12" with the
                // caret at 1. At position 0 with no selection nothing changes.
                case CalculatorKeyType.Delete:
                    int ii = this.se.SelectionStart;
                    int start = this.se.SelectedText.Length > 0 ? ii : ii - 1;
                    if (ii == 0 && this.se.SelectedText.Length <= 0)
                    {
                        break;
                    }
                    this.se.Text = this.se.Text.Substring(0, start) + this.se.Text.Substring(ii + this.se.SelectedText.Length);
                    this.se.Focus();
                    this.se.Select(start, 0);
                    break;
                case CalculatorKeyType.DeleteAll:
                    this.se.Text = "";
                    break;
                // OK accepts only text that Patterns.IsFloat accepts. Moving focus to queding
                // triggers the LostFocus handlers that hide the calculator.
                case CalculatorKeyType.OK:
                    if (!this.CheckNum(this.se.Text))
                    {
                        return;
                    }
                    this.queding.Focus();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// A count or rate box gets the on-screen calculator unless the full keyboard mode is on.
        /// The whole text is selected so the next input replaces it.
        /// </summary>
        private void txtbTcCou_GotFocus(object sender, RoutedEventArgs e)
        {
            this.se = sender as TextBox;
            if (se.Name == "txtbZSCount" || se.Name == "txtbZkCount" || se.Name == "txtbTckCou")
            {
                if (Public.isFullKeyboard)
                {
                    this.calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.calculator11.Visibility = Visibility.Visible;
                }
            }

            this.se.SelectAll();
            // While the box has focus, its PreviewMouseDown intercept is removed so clicks place
            // the caret normally. LostFocus adds it back so the next click only focuses the box
            // and selects all.
            this.se.PreviewMouseDown -= txtbTcCou_PreviewMouseDown;
        }

        /// <summary>
        /// The pad stays visible and focus stays put until se holds a valid number.
        /// </summary>
        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            if (!this.CheckNum(this.se.Text))
            {
                return;
            }
            this.queding.Focus();
            (sender as Calculator1).Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A click on one of the three numeric boxes shows the calculator regardless of keyboard
        /// mode and points se at the clicked box.
        /// </summary>
        private void txtbTcCou_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.se = sender as TextBox;
            if (se.Name == "txtbZSCount" || se.Name == "txtbZkCount" || se.Name == "txtbTckCou")
            {
                this.calculator11.Visibility = Visibility.Visible;
            }
        }

        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            // Like submit, closing is refused while se's text is not a valid number, so the pad
            // cannot be dismissed with bad input.
            if (!this.CheckNum(this.se.Text))
            {
                return;
            }
            this.calculator11.Visibility = Visibility.Hidden;
            this.queding.Focus();
        }

        /// <summary>
        /// Validation reads se's current text with Patterns.IsFloat. On failure it shows a toast
        /// and returns false, and callers then keep focus and the calculator as they are.
        /// </summary>
        private bool CheckNum(string strNum)
        {
            if (!Patterns.IsFloat(this.se.Text))
            {
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                return false;
            }

            return true;
        }

        /// <summary>
        /// txt_focus is where DisplayTabPic parks focus. Focusing it always hides the calculator.
        /// </summary>
        private void txt_focus_GotFocus(object sender, RoutedEventArgs e)
        {
            this.calculator11.Visibility = Visibility.Hidden;
        }

        private void txtbTcCou_LostFocus(object sender, RoutedEventArgs e)
        {
            this.se = sender as TextBox;
            if (se.Name == "txtbZSCount" || se.Name == "txtbZkCount" || se.Name == "txtbTckCou")
            {
                this.calculator11.Visibility = Visibility.Hidden;
            }
            // Re-adding the intercept makes the next mouse press on this box only give it focus,
            // which runs the select-all in GotFocus.
            this.se.PreviewMouseDown += txtbTcCou_PreviewMouseDown;
        }

        /// <summary>
        /// Each typed piece of text must pass Patterns.IsNumber on its own. Rejected input is
        /// dropped with a toast before it reaches the box.
        /// </summary>
        private void txtbTcCou_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Live check of the rate box, active only while gdZk is visible and the box is not empty.
        /// Text that is not a number is reset to "100". An out-of-range number only shows a toast
        /// and stays, leaving queding_Click's range check to block it.
        /// </summary>
        private void txtbTckCou_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (this.gdZk.Visibility == Visibility.Visible && !string.IsNullOrEmpty(this.txtbTckCou.Text.ToString().Trim()))
            {
                if (!Patterns.IsFloat(this.txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100andmustbeaninteger").ToString()).show();
                    this.txtbTckCou.Text = "100";
                    return;
                }
                else if (Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) < 0 || Convert.ToDecimal(this.txtbTckCou.Text.ToString().Trim()) > 100)
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100").ToString()).show();
                    return;
                }
            }
        }

        private void txtbTcCouCz_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.se = sender as TextBox;
            if (se.Name == "txtbZSCount" || se.Name == "txtbZkCount" || se.Name == "txtbTckCou")
            {
                this.calculator11.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Same as the MouseLeftButtonDown variant: it points se at the box and shows the
        /// calculator for the three numeric boxes.
        /// </summary>
        private void txtbTcCouCz_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.se = sender as TextBox;
            if (se.Name == "txtbZSCount" || se.Name == "txtbZkCount" || se.Name == "txtbTckCou")
            {
                this.calculator11.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same as txtbTcCou_GotFocus but selects the text before deciding whether the calculator
        /// is shown.
        /// </summary>
        private void txtbTcCouCz_GotFocus(object sender, RoutedEventArgs e)
        {
            this.se = sender as TextBox;
            this.se.SelectAll();
            this.se.PreviewMouseDown -= txtbTcCou_PreviewMouseDown;
            if (se.Name == "txtbZSCount" || se.Name == "txtbZkCount" || se.Name == "txtbTckCou")
            {
                if (Public.isFullKeyboard)
                {
                    this.calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.calculator11.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The name test runs before se is reassigned, so it checks the box se pointed to last
        /// rather than sender.
        /// </summary>
        private void txtbTcCouCz_LostFocus(object sender, RoutedEventArgs e)
        {
            if (se.Name == "txtbZSCount" || se.Name == "txtbZkCount" || se.Name == "txtbTckCou")
            {
                this.calculator11.Visibility = Visibility.Hidden;
            }
            this.se = sender as TextBox;
            this.se.PreviewMouseDown += txtbTcCou_PreviewMouseDown;
        }

        private void txtbTcCouCz_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Patterns.IsNumber(e.Text))
            {
                Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Swallows the press so the caret is not placed by the click, then focuses the box, which
        /// makes its GotFocus select all text.
        /// </summary>
        private void txtbTcCou_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Shows one tab: 3 for gdZs and 5 for gdZk. It first parks focus on txt_focus and hides
        /// the calculator. A sender that is a Border is styled as the selected tab (white, open at
        /// the bottom) and its visible sibling Borders as unselected. Exceptions are swallowed, so
        /// a failure leaves the tab partly switched.
        /// </summary>
        private void DisplayTabPic(int clickType, object sender)
        {
            try
            {
                txt_focus.Focus();
                this.calculator11.Visibility = Visibility.Hidden;
                BrushConverter brushConvert = new BrushConverter();

                var border = sender as Border;
                if (border != null)
                {
                    border.Background = (Brush)brushConvert.ConvertFromString("White");
                    border.BorderThickness = new Thickness(1, 1, 1, 0);
                    var stackpanel = border.Parent as StackPanel;
                    for (int i = 0; i < stackpanel.Children.Count; i++)
                    {

                        var bdr = stackpanel.Children[i] as Border;
                        if (bdr != null)
                        {
                            if (bdr.Visibility == Visibility.Visible && bdr != border)
                            {
                                bdr.Background = (Brush)brushConvert.ConvertFromString("#f2f2f2");
                                bdr.BorderThickness = new Thickness(1, 1, 1, 1);
                            }
                        }
                    }
                }
                switch (clickType)
                {
                    case 3:
                        gdZs.Visibility = Visibility.Visible;
                        gdZk.Visibility = Visibility.Collapsed;

                        // For a free dish the gift controls and reason area are hidden and
                        // CancelFree shows a confirm text. Its visibility is what makes
                        // queding_Click send operationstatus 0.
                        if (menuclass.freeflag == 1)//免费
                        {
                            SkZSPanel.Visibility = Visibility.Hidden;
                            WPgdZs.Visibility = Visibility.Collapsed;
                            SPtxt.Visibility = Visibility.Collapsed;
                            CancelFree.Visibility = Visibility.Visible;
                            CancelFree.Text = Application.Current.TryFindResource("str_Areyousureyouwanttocancelyourgift").ToString();
                        }
                        break;
                    case 5:
                        gdZs.Visibility = Visibility.Collapsed;
                        gdZk.Visibility = Visibility.Visible;
                        // Focus goes to the discount count with its text selected, so typing or
                        // the pad replaces it.
                        txtbZkCount.Focus();
                        this.txtbZkCount.Select(0, this.txtbZkCount.Text.Length);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// True means a privilege was found when the window opened. While it is false, a failed or
        /// cancelled authorization in a tab handler closes the whole window.
        /// </summary>
        bool hasprivalge = true;
        /// <summary>
        /// Picks the opening tab once the window has rendered, so the authorization dialog can have
        /// this window as its owner. The gdZs tab with privilege comes first, then the discount tab
        /// with privilege, then gdZs and then the discount tab under authorization. With neither
        /// tab visible the window closes with true.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //如果赠送显示，那么优先查看赠送单品赠送权限
            //如果有，那么直接进入界面；如果没有，那么优先打开授权界面

            //如果赠送不显示，查看折扣是否存在
            //如果存在，那么查看单菜品折扣权限
            //如果有，那么直接进入界面；如果没有，那么优先打开授权界面
            if (this.txtbZs.Visibility == Visibility.Visible && APICommons.ValidatePrivilege("Give"))
            {
                hasprivalge = true;
                txtbZs_MouseDown(txtbZs, null);
            }
            else if (this.txtbZk.Visibility == Visibility.Visible && APICommons.ValidatePrivilege("SingleDishesDiscount"))
            {
                hasprivalge = true;
                txtbZk_MouseDown(txtbZk, null);
            }
            else if (this.txtbZs.Visibility == Visibility.Visible)//赠送优先
            {
                //需要授权
                hasprivalge = false;
                txtbZs_MouseDown(txtbZs, null);
            }
            else if (this.txtbZk.Visibility == Visibility.Visible)
            {
                //需要授权
                hasprivalge = false;
                txtbZk_MouseDown(txtbZk, null);

            }
            else
            {
                DialogResult = true;
                WPgdZs.Children.Clear();
                Close();
            }
        }

        /// <summary>
        /// The Uid records the keyboard mode for this box: "0" in full keyboard mode and "1"
        /// otherwise.
        /// </summary>
        private void txtbQtBzx_GotFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (Public.isFullKeyboard)
            {
                tb.Uid = "0";
            }
            else
            {
                tb.Uid = "1";
            }
        }

        private Popup popupKeyboards;
        private TextBox focusedTextBox;

        /// <summary>
        /// Closing before setting PlacementTarget makes the popup re-place itself under the new
        /// box. StaysOpen follows whether the box has keyboard focus at that moment.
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
            // popupKeyboards is null in full keyboard mode because Window_Loaded creates it only
            // otherwise, so the null test keeps this callable from any handler.
            if (!Public.isFullKeyboard && popupKeyboards != null)
                popupKeyboards.IsOpen = false;
        }

        /// <summary>
        /// Builds the slide-down popup that holds a KeyBoards instance bound to the given box. It
        /// is added to WindowShowDialog so it lives in the window's tree until Window_Unloaded
        /// clears it. Its close event routes to CloseKeyboards.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;        // 设置键盘挨着输入框并且紧贴按钮这一边 
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;   // 弹出动画
            popupKeyboards.IsOpen = false;

            KeyBoards keyboard = new KeyBoards(textBox);
            keyboard.Close += new KeyBoards.CloseHandler(KeyBoards_Close); // 注册键盘关闭事件
            popupKeyboards.Child = keyboard;
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// The box is focused first so OpenKeyboards sees IsKeyboardFocused as true and the popup
        /// stays open. It opens only when the popup exists and is not already showing.
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null && !popupKeyboards.IsOpen)
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The soft keyboard is created only outside full keyboard mode and only for txtRemark.
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(txtRemark); // 创建软键盘和绑定TextBox
            }
        }

        /// <summary>
        /// Live filter for the gdZs count. Empty text is allowed. Text rejected by
        /// Patterns.IsNumberNoSign is cleared. Text rejected by ValidateUtil.IsMoney2 loses its
        /// last character, and each removal raises this handler again until the text passes or
        /// becomes empty.
        /// </summary>
        private void txtbZSCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtbZSCount.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumberNoSign(this.txtbZSCount.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofgifts").ToString()).show();
                    this.txtbZSCount.Text = "";
                    return;
                }
                else if (!ValidateUtil.IsMoney2(this.txtbZSCount.Text.ToString().Trim()) && this.txtbZSCount.Text.Length >= 1)
                {
                    this.txtbZSCount.Text = this.txtbZSCount.Text.ToString().Trim().Remove(Math.Max(this.txtbZSCount.Text.Trim().Length - 1, 0));
                    this.txtbZSCount.Select(this.txtbZSCount.Text.Length, 0);
                    return;
                }
            }
            if (this.txtbZSCount.Text != "")
            {
                // A lone "." resets to the allowed maximum in txtbZSDjCou.
                if (this.txtbZSCount.Text == ".")
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofgifts").ToString()).show();
                    this.txtbZSCount.Text = this.txtbZSDjCou.Text;
                }
                else if (!Patterns.IsFloat(this.txtbZSCount.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumbermustbeaninteger").ToString()).show();
                    this.txtbZSCount.Text = menuclass.count.ToString();
                }
                else if (Convert.ToDecimal(this.txtbZSCount.Text) > Convert.ToDecimal(this.txtbZSDjCou.Text))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumberofgiftsisgreaterthanthenumberoforders").ToString()).show();
                    this.txtbZSCount.Text = this.txtbZSDjCou.Text;
                }
            }
        }

        private Brush brush999999 = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#999999"));
        private Brush brush1fae92 = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#1fae92"));

        /// <summary>
        /// The page indices stay in place between rebuilds. Only the pager handlers change them,
        /// and they wrap to 0 after the last page.
        /// </summary>
        private int pageCountDiscountReason = 0;  //总页数
        private int pageIndexDiscountReason = 0;   //当前页数

        private int pageCountZS = 0;  //总页数
        private int pageIndexZS = 0;   //当前页数
        /// <summary>
        /// Drops the window's references and clears the grids that hold reason controls and the
        /// keyboard popup. Errors here are ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                popupKeyboards = null;
                focusedTextBox = null;
                brush999999 = null;
                brush1fae92 = null;
                WPgdZs.Children.Clear();
                menuclass =null;
                WindowShowDialog.Children.Clear();//键盘清空
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Live filter for the discount count, working like the gdZs count filter but with
        /// menuclass.count as the upper bound instead of count + TuiCount.
        /// </summary>
        private void txtbZkCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtbZkCount.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumberNoSign(this.txtbZkCount.Text.ToString().Trim()))
                {

                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_PleaseenterthecorrectNum").ToString()).show();
                    this.txtbZkCount.Text = "";
                    return;
                }
                else if (!ValidateUtil.IsMoney2(this.txtbZkCount.Text.ToString().Trim()) && this.txtbZkCount.Text.Length >= 1)
                {
                    this.txtbZkCount.Text = this.txtbZkCount.Text.ToString().Trim().Remove(Math.Max(this.txtbZkCount.Text.Trim().Length - 1, 0));
                    this.txtbZkCount.Select(this.txtbZkCount.Text.Length, 0);
                    return;
                }
            }
            if (this.txtbZkCount.Text != "")
            {
                // A lone "." resets to txtbZSDjCou's text (count + TuiCount). The cap check on the
                // next change then applies menuclass.count.
                if (this.txtbZkCount.Text == ".")
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumbermustbeaninteger").ToString()).show();
                    this.txtbZkCount.Text = this.txtbZSDjCou.Text;
                }
                else if (!Patterns.IsFloat(this.txtbZkCount.Text.ToString().Trim()))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumbermustbeaninteger").ToString()).show();
                    this.txtbZkCount.Text = menuclass.count.ToString();
                }
                else if (Convert.ToDecimal(this.txtbZkCount.Text) > Convert.ToDecimal(menuclass.count))
                {
                    Toast.makeText(this.gdDishesOperation, Application.Current.TryFindResource("str_Thenumberofdiscountsisgreaterthanthenumberoforders").ToString()).show();
                    this.txtbZkCount.Text = menuclass.count.ToString();
                }
            }
        }


        /// <summary>
        /// A touch gives the box focus so the focus handlers (select-all, calculator) run the same
        /// way they do for a mouse.
        /// </summary>
        private void TxtbZkCount_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbTckCou_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtRemark_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
