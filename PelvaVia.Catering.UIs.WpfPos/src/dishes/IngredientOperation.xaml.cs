/*
 * Dialog for one topping on a table's order: it lets the operator mark the topping as a gift,
 * cancel an existing gift, or set a discount on it, and then sends the request through
 * DishesOperateService. After the first render, Window_ContentRendered opens one of the two tabs
 * itself. If the user lacks the privilege, an AuthorizationWindow is shown; the approving user is
 * kept in AuthorizationReturnsCls and AuthorizationFlag is set to 1. Reason tiles on each tab are
 * paged 15 at a time, with a "∨" tile that cycles the pages, and the chosen reason text is kept in
 * xzly or zkly so the choice survives a repaint. queding_Click reads whichever tab is visible,
 * validates the input, fills grantUser from the authorizer or the logged-in user, and closes the
 * window. A numeric keypad and an optional popup keyboard edit the text box that last took focus.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// 配料操作
    /// </summary>
    public partial class IngredientOperation : Window
    {
        /// <summary>
        /// The topping being operated on. Its isfree, discount, dandiscountflag, reason, count and
        /// btid drive the UI state and the request fields.
        /// </summary>
        public Toppings toppings = null;
        /// <summary>
        /// Result of the last AuthorizationWindow, stored whether or not it succeeded. Its
        /// accreditNo becomes grantUser whenever AuthorizationFlag is 1, so it must be non-null by
        /// then.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsCls = null;
        /// <summary>
        /// 0 means the logged-in user acts on their own privilege; 1 means another user authorized
        /// the operation and is reported as grantUser.
        /// </summary>
        private int AuthorizationFlag = 0;
        /// <summary>
        /// Set to false only when Window_ContentRendered opens a tab for a user without the
        /// matching privilege. A declined authorization then closes the whole dialog instead of
        /// just leaving the tab unopened.
        /// </summary>
        private bool hasprivalge = true;
        /// <summary>
        /// The text box that last took focus in a keypad-bound field; the calculator handlers edit
        /// this box.
        /// </summary>
        private TextBox se;
        /// <summary>
        /// Page counters for the gift reason grid (ZS) and the discount reason grid. The index
        /// wraps to 0 after the last page.
        /// </summary>
        private int pageCountZS;
        private int pageIndexZS;
        private int pageCountDiscountReason;
        private int pageIndexDiscountReason;
        private DishesOperateService dishesOperateService = new DishesOperateService();
        /// <summary>
        /// Text of the selected gift reason tile, or "" when none is selected; used to re-highlight
        /// the tile after paging.
        /// </summary>
        private string xzly = "";
        /// <summary>
        /// Text of the selected discount reason tile, or "" when none is selected.
        /// </summary>
        private string zkly = "";

        /// <summary>
        /// Menu entry the topping belongs to; givenoauthorize == 1 on it lets a gift skip the
        /// privilege and authorization check.
        /// </summary>
        MenuClass menuClass;
        /// <summary>
        /// tablenoTmp is stored in FormTitleNo.Tag and later passed to every AuthorizationWindow as
        /// the table number.
        /// </summary>
        public IngredientOperation(Toppings model, string tablenoTmp, MenuClass MenuClsTmp)
        {
            menuClass = MenuClsTmp;
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.toppings = model;
            // The localized title is a format string whose placeholder receives the topping name.
            FormTitleNo.Content = string.Format(Application.Current.TryFindResource("str_IngredientOperation").ToString(), toppings.tpname);
            FormTitleNo.Tag = tablenoTmp;

            // A topping that is already a gift gets no discount tab, so only the gift
            // (cancel-gift) path remains.
            if (toppings.isfree == 1)
            {
                txtbZk.Visibility = Visibility.Collapsed;
            }
            else
            {
                txtbZk.Visibility = Visibility.Visible;
            }

            // Looks up the custom-reason setting whose Item1 is 0. The gift reason box is hidden
            // only when that entry exists and its Item2 is 0; when the list or the entry is
            // missing, the box stays visible.
            var empReasonZS = Public.IsOpentCustomReasonList?.Where(s => s.Item1 == 0)?.FirstOrDefault();
            if (empReasonZS!=null && empReasonZS.Item2 == 0)
            {
                bdReasonZS.Visibility = Visibility.Collapsed;
            }
            else
            {
                bdReasonZS.Visibility = Visibility.Visible;
            }

            // When reasons are not required, the reason boxes and tile grids of both tabs are
            // hidden. This overrides the visibility chosen just above.
            if (!Public.IsRequiredReason)
            {
                bdReasonZS.Visibility = Visibility.Hidden;
                WPgdZs.Visibility = Visibility.Hidden;
                txtDiscountReason.Visibility = Visibility.Hidden;
                line.Visibility = Visibility.Hidden;
                discountReason.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 初始化 WrapPanel
        /// </summary>
        private void LoadGridGiveRemarkControl(List<PelvaVia.Catering.Models.dictionary> JsonModellist)
        {
            // Rebuilds the gift reason grid for page pageIndexZS. Each page shows 15 tiles: the
            // 4x4 loop leaves the last cell (row 3, column 3) free, and a pager tile is added when
            // there is more than one page.
            WPgdZs.Children.Clear();

            RemarkClass remarkclass = null;
            int moYiZhaoZhiDanListCount = JsonModellist.Count;
            if (moYiZhaoZhiDanListCount > 0)
            {
                // Ceiling division by 15. For example, 32 reasons gives 32 % 15 = 2, so 32 / 15 +
                // 1 = 3 pages, and 30 reasons gives exactly 2.
                pageCountZS = (moYiZhaoZhiDanListCount % 15) == 0 ? moYiZhaoZhiDanListCount / 15 : moYiZhaoZhiDanListCount / 15 + 1;
                //新布局
                for (int row = 0; row < 4; row++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        // Maps the grid cell to a list index. On page 1, row 2, column 1 gives
                        // 2*4+1 + 15 = 24. Cells past the end of the list stay empty on the last
                        // page.
                        if ((row * 4 + k) + (pageIndexZS * 15) >= moYiZhaoZhiDanListCount) continue;
                        // Stops before the 16th cell, so a page holds at most 15 reasons.
                        if (row == 3 && k == 3) break;

                        remarkclass = new RemarkClass();
                        remarkclass.remarkid = JsonModellist[(row * 4 + k) + (pageIndexZS * 15)].dnid;
                        remarkclass.remarkname = JsonModellist[(row * 4 + k) + (pageIndexZS * 15)].dnname;
                        ContentViewControl ctrGiveRemarkcon = new ContentViewControl(160, 50, remarkclass.remarkname, 18, "#333333");
                        ctrGiveRemarkcon.Tag = remarkclass;
                        ctrGiveRemarkcon.MouseLeftButtonDown += new MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                        ctrGiveRemarkcon.TouchDown += new EventHandler<TouchEventArgs>(ctrGiveRemarkcon_MouseDown);
                        ctrGiveRemarkcon.Margin = new Thickness(5, 0, 0, 5);
                        // Re-highlights the reason chosen earlier, so the selection stays visible
                        // after the grid is rebuilt for another page.
                        if (xzly == remarkclass.remarkname)
                        {
                            _AppCode.Control.ContentViewControlService.CheckGreen(ctrGiveRemarkcon);
                        }
                        WPgdZs.Children.Add(ctrGiveRemarkcon);
                        Grid.SetColumn(ctrGiveRemarkcon, k);
                        Grid.SetRow(ctrGiveRemarkcon, row);
                    }
                }

                // The pager tile is a CuiQiControl rather than a ContentViewControl. The click
                // handler tells the two apart by type, and the selection loops in this window skip
                // it.
                if (pageCountZS > 1)
                {
                    remarkclass = new RemarkClass();
                    remarkclass.remarkid =0;
                    remarkclass.remarkname = "∨";

                    CuiQiControl ctrGiveRemarkcon = new CuiQiControl(remarkclass);
                    ctrGiveRemarkcon.remarkclass = remarkclass;
                    ctrGiveRemarkcon.MouseLeftButtonDown += new MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                    ctrGiveRemarkcon.TouchDown += new EventHandler<TouchEventArgs>(ctrGiveRemarkcon_MouseDown);
                    ctrGiveRemarkcon.Tag = -1;
                    Border bdDiscountReason = ctrGiveRemarkcon.FindName("bdCuiQi") as Border;
                    bdDiscountReason.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                    ctrGiveRemarkcon.Margin = new Thickness(5, 0, 0, 5);
                    WPgdZs.Children.Add(ctrGiveRemarkcon);
                    Grid.SetColumn(ctrGiveRemarkcon, 4);
                    Grid.SetRow(ctrGiveRemarkcon, 4);
                }
            }

        }

        /// <summary>
        /// 事件:赠菜详情
        /// </summary>
        private void ctrGiveRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shared by mouse and touch events; e is marked handled so the press does not also
                // reach the parent elements.
                if (e!=null)
                {
                    e.Handled = true;
                }
                // Pager tile: moves to the next page, or back to 0 after the last. With 3 pages
                // the sequence is 0, 1, 2, 0. The list is then reloaded and the grid redrawn.
                if (sender.GetType() == typeof(CuiQiControl))
                {
                    if ((pageIndexZS + 1) < pageCountZS)
                    {
                        pageIndexZS = pageIndexZS + 1;
                    }
                    else
                    {
                        pageIndexZS = 0;
                    }
                    var moYiZhaoZhiDanList = BasicsStaticInformationClass.GiveRemarkList(false);
                    LoadGridGiveRemarkControl(moYiZhaoZhiDanList);
                    return;
                }

                ContentViewControl _this = sender as ContentViewControl;
                if (_this != null)
                {

                    // Clears the shared dishesEditorFromcls.remark whenever a reason tile is
                    // pressed.
                    dishesEditorFromcls.remark = "";
                    // The tile's state is read before every tile is unchecked. This makes the
                    // tiles single-select and lets a second press on the selected tile deselect
                    // it.
                    bool wasChecked = false;
                    if (_AppCode.Control.ContentViewControlService.IsChecked(_this))
                    {
                        wasChecked = true;
                    }

                    for (int i = 0; i < this.WPgdZs.Children.Count; i++)
                    {
                        if (WPgdZs.Children[i].GetType() != typeof(ContentViewControl))
                        {
                            continue;
                        }

                        _AppCode.Control.ContentViewControlService.UnCheck(WPgdZs.Children[i] as ContentViewControl);
                    }

                    // The pressed tile was already selected, so it is left unchecked and the
                    // stored gift reason is cleared.
                    if (wasChecked)
                    {
                        xzly = "";
                        return;
                    }

                    _AppCode.Control.ContentViewControlService.CheckGreen(_this);
                    xzly = _this.ContentValue;
                }
            }
            catch (Exception ex)
            {
                // Any exception is only written to the log; the dialog stays open.
                WebUtils.WriteLog("IngredientOperation", "ctrGiveRemarkcon_MouseDown错误:"+ex.Message+ex.StackTrace+ex.Source);
            }
        }

        /// <summary>
        /// 折扣原因 LoadDiscountReason
        /// </summary>
        private void LoadDiscountReason(List<PelvaVia.Catering.Models.dictionary> discountReasonlist)
        {
            // Same paging layout as the gift grid (15 tiles per page plus a "∨" pager tile), built
            // from the discount reason list.
            discountReason.Children.Clear();

            DiscountReasonClass discountReasoncls = null;
            var tableList = setRequestsClass.tableInfoList;
            int moYiZhaoZhiDanListCount = discountReasonlist.Count;
            if (discountReasonlist.Count > 0)
            {
                // Ceiling division by 15; for example, 16 reasons gives 2 pages.
                pageCountDiscountReason = (moYiZhaoZhiDanListCount % 15) == 0 ? moYiZhaoZhiDanListCount / 15 : moYiZhaoZhiDanListCount / 15 + 1;
                //新布局
                for (int row = 0; row < 4; row++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        if ((row * 4 + k) + (pageIndexDiscountReason * 15) >= moYiZhaoZhiDanListCount) continue;
                        if (row == 3 && k == 3) break;

                        discountReasoncls = new DiscountReasonClass();
                        discountReasoncls.discountreason = discountReasonlist[(row * 4 + k) + (pageIndexDiscountReason * 15)].dnname;
                        ContentViewControl ctrDiscountReason = new ContentViewControl(160, 50, discountReasoncls.discountreason, 18, "#333333");
                        ctrDiscountReason.Tag = discountReasoncls;
                        ctrDiscountReason.MouseLeftButtonDown += new MouseButtonEventHandler(ctrDiscountReason_MouseDown);
                        ctrDiscountReason.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(ctrDiscountReason_MouseDown);

                        // A reason already stored on the topping is highlighted. When the topping
                        // has no reason, the tile matching the choice made in this dialog (zkly)
                        // is highlighted instead.
                        if (toppings.reason == discountReasoncls.discountreason)
                        {
                            _AppCode.Control.ContentViewControlService.CheckGreen(ctrDiscountReason);
                        }

                        if (string.IsNullOrEmpty(toppings.reason) && zkly == discountReasoncls.discountreason )
                        {
                            _AppCode.Control.ContentViewControlService.CheckGreen(ctrDiscountReason);
                        }
                        discountReason.Children.Add(ctrDiscountReason);
                        Grid.SetColumn(ctrDiscountReason, k);
                        Grid.SetRow(ctrDiscountReason, row);
                    }
                }

                // The pager tile is a DiscountReasonControlNew, which the click handler recognizes
                // by its type.
                if (pageCountDiscountReason > 1)
                {
                    discountReasoncls = new DiscountReasonClass();
                    discountReasoncls.discountreason = "∨";

                    DiscountReasonControlNew ctrDiscountReason = new DiscountReasonControlNew(discountReasoncls);
                    ctrDiscountReason.discountReasonclass = discountReasoncls;
                    ctrDiscountReason.MouseLeftButtonDown += new MouseButtonEventHandler(ctrDiscountReason_MouseDown);
                    ctrDiscountReason.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(ctrDiscountReason_MouseDown);
                    ctrDiscountReason.Tag = -1;
                    Border bdDiscountReason = ctrDiscountReason.FindName("bdDiscountReason") as Border;
                    bdDiscountReason.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                    discountReason.Children.Add(ctrDiscountReason);
                    Grid.SetColumn(ctrDiscountReason, 4);
                    Grid.SetRow(ctrDiscountReason, 4);
                }
            }

        }

        /// <summary>
        /// 事件:折扣原因
        /// </summary>
        private void ctrDiscountReason_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // Pager tile: advances pageIndexDiscountReason with wrap-around and redraws the grid
            // from the static discount reason list. Unlike the gift handler, this handler has no
            // try/catch.
            if (sender.GetType() == typeof(DiscountReasonControlNew))
            {
                if ((pageIndexDiscountReason + 1) < pageCountDiscountReason)
                {
                    pageIndexDiscountReason = pageIndexDiscountReason + 1;
                }
                else
                {
                    pageIndexDiscountReason = 0;
                }
                var discountReasonlist = BasicsStaticInformationClass.DiscountRemarkList;
                LoadDiscountReason(discountReasonlist);
                return;
            }
            // Single-select toggle, as in the gift handler. The pressed tile's previous state
            // decides between selecting it and clearing zkly.
            var _this = sender as ContentViewControl;
            if (_this != null)
            {
                dishesEditorFromcls.remark = "";
                bool wasChecked = false;
                if (_AppCode.Control.ContentViewControlService.IsChecked(_this))
                {
                    wasChecked = true;
                }
                for (int i = 0; i < this.discountReason.Children.Count; i++)
                {
                    if (discountReason.Children[i].GetType() != typeof(ContentViewControl))
                    {
                        continue;
                    }

                    _AppCode.Control.ContentViewControlService.UnCheck(discountReason.Children[i] as ContentViewControl);
                }

                if (wasChecked)
                {
                    zkly = "";
                    return;
                }
                  
                _AppCode.Control.ContentViewControlService.CheckGreen(_this);
                zkly = _this.ContentValue;
            }
        }

        /// <summary>
        /// 菜品赠送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZs_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // Opens the gift tab. It drops any earlier authorization, fills the name and count
            // fields, and loads the first visible page of gift reasons.
            AuthorizationReturnsCls = null;
            txtbZSName.Text = toppings.tpname;
            txtbZSCount.Text = toppings.count.ToString();
            var moYiZhaoZhiDanList = BasicsStaticInformationClass.GiveRemarkList(false);
            LoadGridGiveRemarkControl(moYiZhaoZhiDanList);

            // For a topping that is not yet a gift, the tab opens directly when the menu item
            // needs no authorization or the user holds "Give". Otherwise an authorizer must
            // approve, and AuthorizationFlag then becomes 1. An existing gift opens straight into
            // cancel mode.
            if (toppings.isfree == 0)
            {
                //赠菜效验授权
                if (menuClass.givenoauthorize == 1 || APICommons.ValidatePrivilege("Give"))
                {
                    AuthorizationFlag = 0;
                    DisplayTabPic(1, sender);
                }
                else
                {
                    if (Authorizations(1, FormTitleNo.Tag.ToString(), toppings.btid, "Give", 1))//赠菜
                    {
                        AuthorizationFlag = 1;
                        DisplayTabPic(1, sender);
                    }
                    else
                    {
                        // A declined authorization closes the dialog with DialogResult true only
                        // when the tab was opened automatically for an unprivileged user. A manual
                        // click just leaves the tab unopened.
                        if (!hasprivalge)
                        {
                            this.DialogResult = true;
                            ClearWrapPanel();
                            this.Close();
                        }
                        return;
                    }
                }
            }
            else
            {
                AuthorizationFlag = 0;
                DisplayTabPic(1, sender);
            }
        }

        /// <summary>
        /// 菜品折扣
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbZk_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // Opens the discount tab. The discount field starts from the topping's current
            // discount when it is already discounted, otherwise from 100.
            AuthorizationReturnsCls = null;
            txtbCuknames.Text = toppings.tpname;
            if (toppings.dandiscountflag == 1)//单品是否折扣菜(0:否1:是)
            {
                txtbTckCou.Text = toppings.discount.ToString();
            }
            else
            {
                txtbTckCou.Text = "100";
            }

            LoadDiscountReason(BasicsStaticInformationClass.DiscountRemarkList);
            // Holding the SingleDishesDiscount privilege opens the tab at once. Otherwise an
            // authorizer is required, and a decline closes the dialog only when hasprivalge is
            // false.
            if (APICommons.ValidatePrivilege("SingleDishesDiscount"))
            {
                hasprivalge = true;
                AuthorizationFlag = 0;
                DisplayTabPic(2, sender);
            }
            else
            {
                if (Authorizations(1, FormTitleNo.Tag.ToString(), toppings.btid, "SingleDishesDiscount", 1))//单品折扣
                {
                    AuthorizationFlag = 1;
                    DisplayTabPic(2, sender);
                }
                else
                {                
                    if (!hasprivalge)
                    {
                        this.DialogResult = true;
                        ClearWrapPanel();
                        this.Close();
                    }
                    return;
                }
            }
        }

        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Shows the AuthorizationWindow modally over this window and returns its dialog
            // result.
            string authTitle = Application.Current.TryFindResource("str_Authorizedoperation").ToString();
            PublicForms.AuthorizationWindow authorization = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, authTitle);
            authorization.Owner = this;
            authorization.ShowInTaskbar = false;
            authorization.Background.Opacity = 0.7;
            // ShowDialog blocks until the authorization window closes.
            var bResult = authorization.ShowDialog().Value;
            // Stored even when authorization failed. Callers rely on AuthorizationFlag to decide
            // whether accreditNo is read.
            AuthorizationReturnsCls = authorization.AuthorizationRequestsCls;
            return bResult;
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // Cancel path: resets the shared checkout click flags, returns DialogResult false, and
            // empties both reason grids before closing. queding_Click also uses this when the gift
            // amount check fails.
            setBillintclickedVoid();
            this.DialogResult = false;
            ClearWrapPanel();
            this.Close();
        }

        /// <summary>
        /// 判断是否选择了折扣原因
        /// </summary>
        /// <param name="isCheck"></param>
        private void CheckGetDiscountReason(out bool isCheck)
        {
            // Sets isCheck to true as soon as any ContentViewControl tile in the discount grid is
            // selected; the pager tile is skipped by its type.
            isCheck = false;
            for (int i = 1; i <= discountReason.Children.Count; i++)
            {
                if (discountReason.Children[i - 1].GetType() != typeof(ContentViewControl))
                {
                    continue;
                }
                var ctrDiscountReasonTmp = discountReason.Children[i - 1] as ContentViewControl;
                if (_AppCode.Control.ContentViewControlService.IsChecked(ctrDiscountReasonTmp))
                {
                    isCheck = true;
                    return;
                }

                isCheck = false;
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }

            #region..

            // The visible tab decides the operation: the gift grid means give or cancel gift, the
            // discount grid means discount. If neither is visible, the window just closes with
            // true.
            if (this.gdZs.Visibility == Visibility.Visible)
            {
                //请给提示赠送标识
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 3;
                DishesOperationRemarkFromcls.DishesOperationremarkZeng = "";

                // Appends the selected gift reason tile; the toggle logic allows at most one.
                for (int i = 1; i <= WPgdZs.Children.Count; i++)
                {
                    if (WPgdZs.Children[i - 1].GetType() != typeof(ContentViewControl))
                    {
                        continue;
                    }

                    ContentViewControl ctr = WPgdZs.Children[i - 1] as ContentViewControl;
                    if (_AppCode.Control.ContentViewControlService.IsChecked(ctr))
                    {
                        DishesOperationRemarkFromcls.DishesOperationremarkZeng += ctr.ContentValue;
                    }               
                }
                // The reason box shows a localized placeholder when empty, so text equal to that
                // placeholder is not treated as a typed reason.
                string strInfo = Application.Current.TryFindResource("str_IngredientGift").ToString();
                if (txtbZSReason.Text.Trim() != strInfo)
                {
                    DishesOperationRemarkFromcls.DishesOperationremarkZeng += txtbZSReason.Text.Trim();
                }

                // The gift always covers the topping's full count: czcount is 0, isAll is 0 and
                // freetype is 1.
                GiveRemarkRequestsClass giveParam = new GiveRemarkRequestsClass();
                giveParam.billdetailedId = toppings.btid;
                giveParam.freeUser = Public.LoginNo;
                giveParam.count = toppings.count;
                giveParam.czcount = 0;
                giveParam.isAll = 0;
                giveParam.freetype= 1;
                // When another user authorized the gift, that user is reported as grantUser;
                // otherwise the logged-in user is.
                if (AuthorizationFlag == 1)
                {
                    giveParam.grantUser = AuthorizationReturnsCls.accreditNo;
                }
                else
                {
                    giveParam.grantUser = Public.LoginNo;
                }
                // CancelFree is visible only for a topping that is already a gift (see
                // DisplayTabPic). That case sends freeFlag 0 to cancel the gift; any other case
                // sends 1 to give it.
                if (this.CancelFree.Visibility == Visibility.Visible)
                {
                    giveParam.freeFlag = 0;
                }
                else
                {
                    giveParam.freeFlag = 1;
                    // An empty combined reason blocks the gift only when reasons are required; the
                    // dialog stays open.
                    if (DishesOperationRemarkFromcls.DishesOperationremarkZeng == "" && Public.IsRequiredReason)
                    {
                        Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Nochoosethereasonofgiftgiving").ToString()).show();
                        return;
                    }
                    //边界判断
                    MenuClass menuClass = new MenuClass();
                    // The local menuClass hides the field of the same name. It wraps only this
                    // topping so the gift amount check can compare it with every dish on the first
                    // table's order.
                    menuClass.toppingsList = new List<Toppings>();
                    menuClass.toppingsList.Add(toppings);
                    List<MenuClass> menuClassList = new List<MenuClass>();
                    foreach (var item in setRequestsClass.tableInfoList[0].orderDishesList)
                    {
                        menuClassList.Add(dishesApiClass.getMenuByTableMenuListItemToMenuClass(item));
                    }
                    AuthorizationRequestsClass authorizationRequestsCls = null;
                    // The amount check receives whether the user was already authorized. It may
                    // run its own authorization, whose approver then replaces grantUser. A false
                    // result cancels the whole dialog.
                    if (PublicClass.CheckTheAmountOfGiveControl(menuClass, menuClassList, 0, 0, AuthorizationFlag == 1 ? true : false, true, out authorizationRequestsCls))
                    {
                        if (authorizationRequestsCls != null)
                        {
                            giveParam.grantUser = authorizationRequestsCls.accreditNo;
                        }

                    }
                    else
                    {
                        quxiao_Click(null, null);
                        return;
                    }
                }

                // When no reason was chosen or typed, Public.DefaultReason is sent instead.
                giveParam.remark = string.IsNullOrEmpty(DishesOperationRemarkFromcls.DishesOperationremarkZeng) ? Public.DefaultReason : DishesOperationRemarkFromcls.DishesOperationremarkZeng;

                ApiModel apiModel = dishesOperateService.GetFreeDishes(giveParam, true);
                // A null response or any code other than "0" shows the message and returns,
                // keeping the dialog open.
                if (apiModel?.code != "0")
                {
                    SimpleReminder simpleReminder = new SimpleReminder(apiModel?.msg, 2);
                    simpleReminder.ShowDialog();
                    return;
                }

            }
            else if (this.gdZk.Visibility == Visibility.Visible)
            {
                //请给提示折扣标识
                DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag = 5;


                // The discount text must be non-empty, numeric by Patterns.IsNumber, and within 0
                // to 100. Each failure shows a toast and keeps the dialog open.
                if (string.IsNullOrEmpty(txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Pleaseenterdiscount").ToString()).show();
                    return;
                }

                if (!Patterns.IsNumber(txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformatforthediscount").ToString()).show();
                    return;
                }

                if (Convert.ToDecimal(txtbTckCou.Text.ToString().Trim()) < 0 || Convert.ToDecimal(txtbTckCou.Text.ToString().Trim()) > 100)
                {
                    Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100").ToString()).show();
                    return;
                }

                #region --判断折扣得限制
                // Enforces the discount limits. Public.maxdiscount is the lowest value the user
                // may enter alone, and Public.AuthorizationMaxdiscount is the lowest an authorizer
                // may allow.
                bool isCheck = false;
                // The user was already authorized when the tab opened. A value below the
                // authorizer's limit needs a reason (if reasons are required) and goes through
                // CheckAuthorizationMaxdiscount.
                if (AuthorizationFlag == 1)//判断权限变量
                {
                    ///授权的调用
                    if (Convert.ToDouble(txtbTckCou.Text.ToString().Trim()) < Public.AuthorizationMaxdiscount)
                    {
                        CheckGetDiscountReason(out isCheck);
                        if (!isCheck && Public.IsRequiredReason)
                        {
                            Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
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
                    // Example: with maxdiscount 80 and AuthorizationMaxdiscount 50, entering 60 is
                    // below 80, so an authorizer is asked. 60 is not below 50, so the discount
                    // passes and the authorizer becomes grantUser. Entering 90 needs no
                    // authorization.
                    if (Convert.ToDouble(txtbTckCou.Text.ToString().Trim()) < Public.maxdiscount)
                    {
                        CheckGetDiscountReason(out isCheck);
                        if (!isCheck && Public.IsRequiredReason)
                        {
                            Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
                            return;
                        }

                        if (!CheckAuthorizationMaxdiscount())
                        {
                            return;
                        }
                        // From here on the request is sent as authorized, so
                        // AuthorizationReturnsCls.accreditNo is used below.
                        AuthorizationFlag = 1;
                    }
                }
                #endregion
                // dicounttype 1 marks a single-dish discount. The value is parsed again with
                // double.Parse after the decimal checks above.
                discountDishesRequestsClass discountReqDishesCls = new discountDishesRequestsClass();
                discountReqDishesCls.discount = double.Parse(txtbTckCou.Text);
                discountReqDishesCls.billdetailedId = toppings.btid;
                discountReqDishesCls.dicounttype = 1;
                discountReqDishesCls.freeUser = Public.LoginNo;
                if (AuthorizationFlag == 1)
                {
                    discountReqDishesCls.grantUser = AuthorizationReturnsCls.accreditNo;
                }
                else
                {
                    discountReqDishesCls.grantUser = Public.LoginNo;
                }

                // A reason is looked for only when the discount is below 100; a value of 100 means
                // no reduction and needs no reason.
                bool checkDiscountReason = false;

                //判断是否100%，如果有反映原因,开启必须才允许判断
                if (discountReqDishesCls.discount < 100)
                {
                    // Takes the first selected reason tile and stops there.
                    for (int i = 1; i <= discountReason.Children.Count; i++)
                    {
                        if (discountReason.Children[i - 1].GetType() != typeof(ContentViewControl))
                        {
                            continue;
                        }
                        ContentViewControl ctr = discountReason.Children[i - 1] as ContentViewControl; 
                        if (_AppCode.Control.ContentViewControlService.IsChecked(ctr))
                        {
                            discountReqDishesCls.discountreason = ctr.ContentValue;
                            checkDiscountReason = true;
                            break;
                        }
                        checkDiscountReason = false;
                    }
                    if (!checkDiscountReason && Public.IsRequiredReason)
                    {
                        Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Pleasechoosethereasonfordiscount").ToString()).show();
                        return;
                    }
                }

             
                // Falls back to the default reason when no tile was chosen, including the case
                // where the value is 100.
                if (string.IsNullOrEmpty(discountReqDishesCls.discountreason))
                {
                    discountReqDishesCls.discountreason = Public.DefaultReason;
                }

                ApiModel apiModel = dishesOperateService.GetDiscountDishes(discountReqDishesCls, true);

                // Unlike the gift branch, a failed discount response only shows the message. The
                // code still continues, calls AuthorizationInit and closes with DialogResult true.
                if (apiModel?.code != "0")
                {
                    SimpleReminder simpleReminder = new SimpleReminder(apiModel?.msg, 2);
                    simpleReminder.ShowDialog();
                }

                Public.AuthorizationInit();
            }          
            #endregion
       
            // Both successful branches and the no-tab case end here. The reason grids are emptied
            // before the window closes.
            this.DialogResult = true;
            ClearWrapPanel();
            this.Close();
        }

        private bool CheckAuthorizationMaxdiscount()
        {
            // Asks for authorization and rejects the value when it is still below
            // AuthorizationMaxdiscount, showing that limit in the toast. A declined authorization
            // also returns false, and AuthorizationReturnsCls is replaced either way.
            if (Authorizations(1, FormTitleNo.Tag.ToString(), toppings.btid, "SingleDishesDiscount", 1))//单品折扣
            {
                if (Convert.ToDouble(txtbTckCou.Text.ToString().Trim()) < Public.AuthorizationMaxdiscount)
                {
                    Toast.makeText(gdIngredientOperation, string.Format(Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost").ToString(), Public.AuthorizationMaxdiscount)).show();
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        private void openMaiZengFreeHandle(string dishesNameStr)
        {
            // Opens MaiZengFreeHandleWindow modally with this window as owner.
            MaiZengFreeHandleWindow mf = new MaiZengFreeHandleWindow(true, dishesNameStr, 0);
            mf.ShowDialog(this);
        }

        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            // Keypad input goes to se, the text box that last took focus. Nothing happens before a
            // keypad field has been focused.
            if (se == null) return;
            int index = 0;
            string strNum = e.Num;
            if (string.IsNullOrEmpty(strNum)) return;
            CalculatorKeyType keyType = e.KeyType;
            switch (keyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    {
                        // Replaces the current selection at the caret with the key text. For
                        // example, "12" with the caret at 1 and key "5" becomes "152" with the
                        // caret at 2.
                        index = se.SelectionStart;
                        se.Text = se.Text.Substring(0, index) + strNum + se.Text.Substring(index + se.SelectedText.Length);
                        // The "00" key inserts two characters, so the caret moves two places.
                        if (strNum.Equals("00")) index += 2;
                        else index += 1;
                        se.Focus();
                        se.Select(index, 0);
                        break;
                    }
                case CalculatorKeyType.Delete:
                    {
                        index = se.SelectionStart;
                        // With a selection, only the selection is removed. Otherwise the character
                        // before the caret is removed: "152" with the caret at 2 becomes "12" with
                        // the caret at 1.
                        int indexStart = se.SelectedText.Length > 0 ? index : index - 1;
                        // Nothing is deleted with the caret at position 0 and no selection, which
                        // keeps indexStart from becoming -1.
                        if (index != 0 || se.SelectedText.Length > 0)
                        {
                            se.Text = se.Text.Substring(0, indexStart) + se.Text.Substring(index + se.SelectedText.Length);
                            se.Focus();
                            se.Select(indexStart, 0);
                        }
                        break;
                    }
                case CalculatorKeyType.DeleteAll:
                    {
                        se.Text = "";
                        break;
                    }
                case CalculatorKeyType.OK:
                    {
                        // OK only moves focus to the confirm button after the text parses as a
                        // number; it does not submit.
                        if (!CheckNum(se.Text)) return;
                        queding.Focus(); 
                        break;
                    }
            }
        }

        private void txtbTcCou_GotFocus(object sender, RoutedEventArgs e)
        {
            se = sender as TextBox;
            // The count fields use calculator11 and every other keypad field uses calculator12.
            // Neither is shown when the full keyboard setting is on.
            if (se.Name == "txtbTcCou" || se.Name == "txtbTcCouCz" || se.Name == "txtbZSCount" || se.Name == "txtbZSCountCz")
            {
                if (Public.isFullKeyboard)
                {
                    calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    calculator11.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (Public.isFullKeyboard)
                {
                    calculator12.Visibility = Visibility.Hidden;
                }
                else
                {
                    calculator12.Visibility = Visibility.Visible;
                }
            }
            // Selecting all lets the first key typed replace the whole value.
            se.SelectAll();
            // While the box has focus, the PreviewMouseDown handler added in LostFocus is removed,
            // so clicks can place the caret normally again.
            se.PreviewMouseDown -= new MouseButtonEventHandler(txtbTcCou_PreviewMouseDown);
        }

        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            // Invalid text keeps the keypad open. Otherwise focus moves to confirm and the keypad
            // that raised the event collapses.
            if (!CheckNum(se.Text)) return;
            queding.Focus();
            (sender as Calculator1).Visibility = Visibility.Collapsed;
        }

        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            // Both keypads close only when the current text is numeric.
            if (!CheckNum(se.Text)) return;
            this.calculator12.Visibility = Visibility.Hidden;
            this.calculator11.Visibility = Visibility.Hidden;
            queding.Focus();
        }

        private bool CheckNum(string strNum)
        {

            // The check reads se.Text, the focused keypad field, and shows a toast when it is not
            // a float.
            if (!Patterns.IsFloat(se.Text))
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.gdIngredientOperation, Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                return false;
            }
            return true;
        }

        private void txt_focus_GotFocus(object sender, RoutedEventArgs e)
        {
            // Moving focus to the hidden txt_focus element hides both keypads; DisplayTabPic uses
            // this to reset the keypads when a tab is switched.
            this.calculator12.Visibility = Visibility.Hidden;
            this.calculator11.Visibility = Visibility.Hidden;
        }

        private void txtbTcCou_LostFocus(object sender, RoutedEventArgs e)
        {
            // Hides the keypad that belongs to this field.
            se = sender as TextBox;
            if (se.Name == "txtbZSCount" || se.Name == "txtbZSCountCz")
            {
                calculator11.Visibility = Visibility.Hidden;
            }
            else
            {
                calculator12.Visibility = Visibility.Hidden;
            }
            // While the box is unfocused, a mouse press is handled and only focuses the box.
            // GotFocus then selects all, and the click does not move the caret and clear that
            // selection.
            se.PreviewMouseDown += new MouseButtonEventHandler(txtbTcCou_PreviewMouseDown);
        }

        private void txtbTcCou_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text that is not a number is blocked by marking the event handled, and a toast
            // is shown.
            if (!Patterns.IsNumber(e.Text))
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.gdIngredientOperation, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                if (e!=null)
                {
                    e.Handled = true;
                }
            }
        }

        private void txtbTckCou_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Checks the discount live, only while the discount tab is visible and the field is
            // not empty.
            if (this.gdZk.Visibility == Visibility.Visible && !string.IsNullOrEmpty(txtbTckCou.Text.ToString().Trim()))
            {
                if (!Patterns.IsFloat(txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100andmustbeaninteger").ToString()).show();
                    // Non-float text is replaced by 100. That assignment raises TextChanged again,
                    // and "100" passes both checks.
                    txtbTckCou.Text = "100";
                    return;
                }

                // An out-of-range value only shows a toast and stays in the field; queding_Click
                // rejects it later.
                if (Convert.ToDecimal(txtbTckCou.Text.ToString().Trim()) < 0 || Convert.ToDecimal(txtbTckCou.Text.ToString().Trim()) > 100)
                {
                    Toast.makeText(gdIngredientOperation, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100").ToString()).show();
                }
            }
        }

        private void txtbTcCou_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // Handling the press keeps the TextBox's own mouse logic from running, so focusing is
            // the only effect.
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        private void DisplayTabPic(int clickType, object sender)
        {
            try
            {
                // Focusing txt_focus and hiding both keypads closes any keypad left open by the
                // other tab.
                this.txt_focus.Focus();
                this.calculator12.Visibility = Visibility.Hidden;
                this.calculator11.Visibility = Visibility.Hidden;
                BrushConverter brushConverter = new BrushConverter();
                // When a tab header Border is the sender, it is styled as selected (white, no
                // bottom border). Visible sibling headers in the same StackPanel, except bdKong,
                // are reset to grey with full borders.
                Border border = sender as Border;
                if (border != null)
                {
                    border.Background = (Brush)brushConverter.ConvertFromString("White");
                    border.BorderThickness = new Thickness(1, 1, 1, 0);
                    StackPanel panel = border.Parent as StackPanel;
                    for (int i = 0; i < panel.Children.Count; i++)
                    {
                        Border bord = panel.Children[i] as Border;
                        if (bord != null)
                        {
                            if (bord.Name != "bdKong" && bord.Visibility == Visibility.Visible)
                            {
                                if (bord != border)
                                {
                                    bord.Background = (Brush)brushConverter.ConvertFromString("#f2f2f2");
                                    bord.BorderThickness = new Thickness(1, 1, 1, 1);
                                }
                            }
                        }
                    }
                }
                // clickType 1 shows the gift grid and 2 shows the discount grid; any other value
                // changes only the header styling.
                switch (clickType)
                {
                    case 1:
                        this.gdZs.Visibility = Visibility.Visible;
                        this.gdZk.Visibility = Visibility.Collapsed;
                        // An existing gift turns the gift tab into a cancel confirmation. The
                        // CancelFree prompt becomes visible, and queding_Click checks it to send
                        // freeFlag 0.
                        if (toppings.isfree == 1)
                        {
                            txtbZk.Visibility = Visibility.Collapsed;
                            SkZSPanel.Visibility = Visibility.Hidden;
                            bdReasonZS.Visibility = Visibility.Hidden;
                            WPgdZs.Visibility = Visibility.Collapsed;
                            this.CancelFree.Visibility = Visibility.Visible;
                            this.CancelFree.Text = Application.Current.TryFindResource("str_Areyousureyouwanttocancelyourgift").ToString();
                        }
                        break;
                    // Focuses the discount field and selects its text, so typing replaces the
                    // prefilled value.
                    case 2:
                        this.gdZs.Visibility = Visibility.Collapsed;
                        this.gdZk.Visibility = Visibility.Visible;
                        txtbTckCou.Focus();
                        txtbTckCou.Select(0, txtbTckCou.Text.Length);
                        break;
                }
            }
            catch (System.Exception)
            {
            }

        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // After the first render, a tab opens automatically. The gift tab comes first if the
            // user holds "Give", then the discount tab if the user holds "SingleDishesDiscount".
            if (this.txtbZs.Visibility == Visibility.Visible)
            {
                if (APICommons.ValidatePrivilege("Give"))
                {
                    hasprivalge = true;
                    txtbZs_MouseDown(txtbZs, null);
                    return;
                }
            }

            if (txtbZk.Visibility == Visibility.Visible)
            {
                if (APICommons.ValidatePrivilege("SingleDishesDiscount"))
                {
                    hasprivalge = true;
                    txtbZk_MouseDown(txtbZk, null);
                    return;
                }
            }

            // Neither privilege applies, so the first visible tab opens with hasprivalge false. A
            // declined authorization there closes the dialog.
            if (this.txtbZs.Visibility == Visibility.Visible)
            {
                hasprivalge = false;
                txtbZs_MouseDown(txtbZs, null);
                return;
            }

            if (txtbZk.Visibility == Visibility.Visible)
            {
                hasprivalge = false;
                txtbZk_MouseDown(txtbZk, null);
                return;
            }
            // Neither tab is visible, so there is nothing to do and the dialog closes with
            // DialogResult true.
            this.DialogResult = true;
            ClearWrapPanel();
            this.Close();
        }

        private void txtbQtBzx_GotFocus(object sender, RoutedEventArgs e)
        {
            // Uid records the keyboard mode on the box: "0" for the full keyboard, "1" for the
            // popup keyboard.
            TextBox tb = sender as TextBox;
            if (Public.isFullKeyboard)
            {
                tb.Uid = "0";
            }
            else
            {
                tb.Uid = "1";
            }
            // Clears the gift reason box on focus, removing the placeholder that Text_LostFocus
            // puts back when the box is left empty.
            txtbZSReason.Text = "";
        }

        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        private Brush brush1fae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
        private Popup popupKeyboards;
        private TextBox focusedTextBox;
        /// <summary>
        /// 打开键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {
            // With the full keyboard setting the popup is never created, so this returns before
            // touching popupKeyboards.
            if (Public.isFullKeyboard)
            {
                return;
            }
            // The popup is closed before it is re-targeted and reopened, so it moves under the new
            // text box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // The popup stays open on outside clicks only while the target box holds keyboard
            // focus.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        private void CloseKeyboards()
        {
            // popupKeyboards is null when Window_Loaded ran with the full keyboard setting, or
            // after the window unloads.
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        private void CreateKeyboards(TextBox textBox)
        {
            // The popup slides out below its target and hosts a KeyBoards control bound to the
            // given box. Its Close event hides the popup.
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            KeyBoards ucKeyBoards = new KeyBoards(textBox);
            ucKeyBoards.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = ucKeyBoards;
            // The popup is added to WindowShowDialog, so Window_Unloaded clears it along with the
            // other children.
            this.WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            // Raised by the popup keyboard's own close button.
            CloseKeyboards();
        }

        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // A mouse-up on a text box opens the popup keyboard under it, unless the popup is
            // missing or already open.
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
            // Leaving the gift reason box hides the popup and restores the localized placeholder
            // when nothing was typed.
            if (string.IsNullOrEmpty(txtbZSReason.Text.Trim()))
            {
                txtbZSReason.Text = Application.Current.TryFindResource("str_IngredientGift").ToString();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The popup keyboard is created only in popup mode and is first bound to the gift
            // reason box.
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(this.txtbZSReason);
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops references to the popup, the last focused box and the brushes, and empties
                // WindowShowDialog. Exceptions here are ignored.
                this.popupKeyboards = null;
                this.focusedTextBox = null;
                this.brush999999 = null;
                this.brush1fae92 = null;
                this.WindowShowDialog.Children.Clear();
            }
            catch (System.Exception)
            {
            }

        }

        private static void setBillintclickedVoid()
        {
            // Resets the two static click flags on setBillintclicked; only the cancel path calls
            // this.
            setBillintclicked.is_clickedJZ = 0;
            setBillintclicked.is_clickedYJ = 0;
        }

        private void ClearWrapPanel()
        {
            // Each Close call in this window is preceded by this clear of both reason grids.
            this.WPgdZs.Children.Clear();
            this.discountReason.Children.Clear();
        }

        /// <summary>
        /// A touch on the discount field gives it focus directly; the handler below does the same
        /// for the gift reason box.
        /// </summary>
        private void TxtbTckCou_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbZSReason_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
   
    }
}
