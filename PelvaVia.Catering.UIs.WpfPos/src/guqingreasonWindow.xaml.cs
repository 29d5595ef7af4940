/*
 * A modal sold-out settings dialog for one dish: the user picks which units of the dish to mark,
 * then a sold-out type, and then either checked reason tags or a limited-sale quantity. The
 * choices are not returned. They are written into GuQingReasonFromcls, and the outcome is
 * signalled through DialogResult. Units with flag -2 take a separate path: a privilege check,
 * optional authorization, a confirmation window, and then the dialog closes at once. The window
 * has two phases that share the confirm button. While the unit grid is visible, confirming only
 * moves to the type and reason panels, and a second confirm validates and closes. An on-screen
 * calculator writes into whichever text box last took focus.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// 孤清原因
    /// </summary>
    public partial class guQingReasonWindow : Window
    {
        #region 全局变量
        /// <summary>
        /// Target of the calculator keys; replaced by the focused box in
        /// txtXianLiangCount_GotFocus.
        /// </summary>
        private TextBox textbox = new TextBox();
        /// <summary>
        /// The dish passed to the constructor; its dishesNo is copied into the result whenever
        /// units are recorded.
        /// </summary>
        private DishesClass DishesClas = new DishesClass();
        /// <summary>
        /// Confirmation window for cancelling a sold-out unit; a new one is created on every call
        /// to OpenGuQingRelieveWindow.
        /// </summary>
        private GuQingRelieveWindow GuQingRelieveWin;
        /// <summary>
        /// Keeps the authorization details from the most recent Authorize dialog.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationRequestsClass;
        /// <summary>
        /// Set to 1 by chk_All_Checked and to 0 by CheckUnitAllChoice; chk_All_Unchecked clears the
        /// unit selections only while it is 1.
        /// </summary>
        private int cancelChioce;
        /// <summary>
        /// Border brushes for an unselected unit (grey, 1px) and a selected unit (green, 2px).
        /// </summary>
        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        private Brush brush1fae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
        #endregion

        /// <summary>
        /// TypeFlag decides which type buttons exist: 1 or 3 gives types 1–4, 2 gives types 1–3,
        /// any other value gives none. A nonzero TypeI opens the window with limited sale (type 4)
        /// preselected.
        /// </summary>
        public guQingReasonWindow(DishesClass DishesCls,int TypeI,int TypeFlag)
        {
            try
            {
                this.InitializeComponent();
                this.ResizeMode = ResizeMode.NoResize;

                // The dialog spans the full width of the primary screen; the height comes from the
                // XAML.
                this.Width = SystemParameters.PrimaryScreenWidth;

                DishesClas = DishesCls;

                // Starts with an empty unit list so ids from an earlier use of the shared result
                // object do not carry over.
                GuQingReasonFromcls.GuQingUnitid = new System.Collections.Generic.List<int>();

                ContentViewControl ctrRemark = null;
                // -1 means no type chosen yet, and queding_Click rejects that while type buttons
                // exist.
                GuQingReasonFromcls.GuQingType = -1;
                GuQingReasonFromcls.GuQingStateFlag = -1;
                // With several units the window opens on the unit grid, and the type and reason
                // panels stay hidden until units are confirmed.
                if (DishesCls.dishesdns.Count > 1)
                {
                    this.gdUnits.Visibility = Visibility.Visible;
                    this.grdGuQingType.Visibility = Visibility.Collapsed;
                    this.gdGuQingReasonW.Visibility = Visibility.Collapsed;
                    WPUnits.Children.Clear();
                    for (int i = 0; i < DishesCls.dishesdns.Count; i++)
                    {
                        CaseRadio DishesUnit = new CaseRadio();
                        DishesUnit.LoadCase4(DishesCls.dishesdns[i].dnname, DishesCls.dishesdns[i].price.ToString("F2"), DishesCls.dishesdns[i].guqingflag);
                        DishesUnit.MouseLeftButtonDown += new MouseButtonEventHandler(this.caseRadio_MouseDown);
                        DishesUnit.TouchDown += new EventHandler<TouchEventArgs>(this.caseRadio_MouseDown);
                        DishesUnit.DishesUnits = DishesCls.dishesdns[i];
                        // Tag is the selection state, 0 for unselected and 1 for selected, read by
                        // queding_Click and CheckUnitAllChoice.
                        DishesUnit.Tag = 0;
                        DishesUnit.Width = 150;

                        // The bdRemark border inside each CaseRadio is what gets restyled to show
                        // selection.
                        Border DCBdr = DishesUnit.FindName("bdRemark") as Border;
                        if (DCBdr != null)
                        {
                            DCBdr.Visibility = Visibility.Visible;
                        }
                        WPUnits.Children.Add(DishesUnit);
                        DishesUnit.Margin = new Thickness(10, 10, 0, 0);
                    }
                }
                else if (DishesCls.dishesdns.Count == 1)
                {
                    #region 单份菜
                    // With exactly one unit there is nothing to choose, so that unit is recorded
                    // at once and the type and reason panels are shown directly.
                    GuQingReasonFromcls.GuQingDishesid = DishesCls.dishesId;
                    GuQingReasonFromcls.GuQingDishesno = DishesCls.dishesNo;
                    GuQingReasonFromcls.GuQingUnitid.Add(DishesCls.dishesdns[0].dnid);
                    this.gdUnits.Visibility = Visibility.Hidden;
                    this.grdGuQingType.Visibility = Visibility.Visible;
                    this.gdGuQingReasonW.Visibility = Visibility.Visible;
                    #endregion
                }
                else
                {
                    // With no units only the dish is recorded, and GuQingUnitid stays empty.
                    GuQingReasonFromcls.GuQingDishesid = DishesCls.dishesId;
                    GuQingReasonFromcls.GuQingDishesno = DishesCls.dishesNo;
                    this.gdUnits.Visibility = Visibility.Hidden;
                    this.grdGuQingType.Visibility = Visibility.Visible;
                    this.gdGuQingReasonW.Visibility = Visibility.Visible;
                }

                // Each call adds a button whose TabIndex carries the type code, 1 to 4; code 4 is
                // limited sale.
                if (TypeFlag == 1 || TypeFlag == 3)
                {
                    this.GuQingType(1, System.Windows.Application.Current.TryFindResource("str_Currentmealsoldout").ToString());
                    this.GuQingType(2, System.Windows.Application.Current.TryFindResource("str_Dailymealsoldout").ToString());
                    this.GuQingType(3, System.Windows.Application.Current.TryFindResource("str_Longtermsoldout").ToString());
                    this.GuQingType(4, System.Windows.Application.Current.TryFindResource("str_Limitedsales").ToString());

                }
                else if (TypeFlag == 2)
                {
                    this.GuQingType(1, System.Windows.Application.Current.TryFindResource("str_Currentmealsoldout").ToString());
                    this.GuQingType(2, System.Windows.Application.Current.TryFindResource("str_Dailymealsoldout").ToString());
                    this.GuQingType(3, System.Windows.Application.Current.TryFindResource("str_Longtermsoldout").ToString());
                }

                WPGuQingBz.Children.Clear();
                FormTitleName.Content = "【" + DishesCls.dishesName + "】" + System.Windows.Application.Current.TryFindResource("str_Soldoutsetting").ToString();

                #region RemarkList
                // Each configured sold-out reason becomes a toggle button in WPGuQingBz, so
                // several reasons can be checked at once.
                System.Collections.Generic.List<dictionary> RemarkList = BasicsStaticInformationClass.GuQingRemarkList;
                int RemarkCount = RemarkList.Count;
                if (RemarkCount > 0)
                {
                    for (int i = 0; i < RemarkCount; i++)
                    {
                        RemarkClass RemarkCls = new RemarkClass();
                        RemarkCls.remarkid = RemarkList[i].dnid;
                        // The label and the text later joined into GuQingReason is the shortened
                        // name from bSubstring(…, 0, 12), not the full dnname.
                        RemarkCls.remarkname = bSubstringClass.bSubstring(RemarkList[i].dnname, 0, 12);
                        ctrRemark = new ContentViewControl(120, 50, RemarkCls.remarkname, 18, "#333333");
                        ctrRemark.Margin = new Thickness(10, 0, 0, 0);
                        // The RemarkClass is kept on Tag so queding_Click can read back the id and
                        // name of each checked button.
                        ctrRemark.Tag = RemarkCls;
                        ctrRemark.MouseLeftButtonDown += new MouseButtonEventHandler(ctrRemarkcon_MouseDown);
                        ctrRemark.TouchDown += new EventHandler<TouchEventArgs>(ctrRemarkcon_MouseDown);
                        this.WPGuQingBz.Children.Add(ctrRemark);
                        ctrRemark = null;
                        RemarkCls = null;
                    }
                }
                #endregion

                // Finds the type-4 button by its TabIndex. When TypeFlag is 2 no such button
                // exists, so nothing is preselected.
                if (TypeI != 0)
                {
                    for (int i = 0; i < this.gdGuQingType.Children.Count; i++)
                    {
                        ContentViewControl ctr = this.gdGuQingType.Children[i] as ContentViewControl;
                        if (ctr.TabIndex == 4)
                        {
                            GuQingReasonFromcls.GuQingType = 4;
                            // radGuQing_Click clears the quantity box and hides lblGQMsg. The
                            // prefilled quantity and the message must therefore be set after this
                            // call, not before.
                            radGuQing_Click(ctr, null);
                            // Reads the first unit. A flag of -3 shows its salenum; any other flag
                            // value is shown as the quantity itself. With an empty unit list this
                            // index throws and control goes to the catch below.
                            if (DishesCls.dishesdns[0].guqingflag == -3)
                            {
                                this.txtXianLiangCount.Text = DishesCls.dishesdns[0].salenum.ToString();
                            }
                            else
                            {
                                this.txtXianLiangCount.Text = DishesCls.dishesdns[0].guqingflag.ToString();
                            }
                            this.lblGQMsg.Visibility = Visibility.Visible;
                            break;
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Every failure in construction is only logged, so the window can still open
                // partly built.
                Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Soldoutinterface").ToString(), "guQingReasonWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        #region void方法
        /// <summary>
        /// Handles a tap or click on a unit. It first toggles the unit's selection, then acts on
        /// the unit's current sold-out flag. Flag -2 starts the cancel flow, flag -3 jumps straight
        /// to editing the limited quantity, and any other flag only changes the selection.
        /// </summary>
        void caseRadio_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CaseRadio DishesUnit = sender as CaseRadio;
                if (DishesUnit != null)
                {
                    Border DCBdr = DishesUnit.FindName("bdRemark") as Border;
                    if (DCBdr != null)
                    {
                        // Tag always holds 0 or 1 here, because only the constructor and the two
                        // dishesUnitTag helpers set it.
                        if (int.Parse(DishesUnit.Tag.ToString()) == 0)
                        {
                            dishesUnitTagChoice(DishesUnit, DCBdr);
                        }
                        else
                        {
                            dishesUnitTagVoid(DishesUnit, DCBdr);
                        }

                        if (DishesUnit.DishesUnits.guqingflag == -2)
                        {
                            // Users with the CancelGuQing privilege go straight to confirmation;
                            // others must pass the authorization dialog first, or the unit is
                            // deselected again.
                            bool isSuccess = APICommons.ValidatePrivilege("CancelGuQing");
                            if (isSuccess)
                            {
                                CancelGuQingVoid(DishesUnit, DCBdr);
                            }
                            else
                            {
                                if (Authorize(1, "", "", "CancelGuQing", 0))
                                {
                                    CancelGuQingVoid(DishesUnit, DCBdr);
                                }
                                else
                                {
                                    dishesUnitTagVoid(DishesUnit, DCBdr);
                                }
                                // Returning here skips CheckUnitAllChoice on the authorization
                                // path. If CancelGuQingVoid already closed the window, there is
                                // nothing left to update.
                                return;
                            }
                        }
                        else if (DishesUnit.DishesUnits.guqingflag == -3)
                        {
                            //限量菜取消
                            GuQingReasonFromcls.GuQingUnitid = new System.Collections.Generic.List<int>();
                            // For a -3 unit the result is reset to hold only this unit, with state
                            // flag -1, and the window switches to the type panel with limited sale
                            // preselected.
                            GuQingReasonFromcls.GuQingStateFlag = -1;
                            GuQingReasonFromcls.GuQingDishesid = DishesUnit.DishesUnits.dishesid;
                            GuQingReasonFromcls.GuQingDishesno = DishesClas.dishesNo;
                            GuQingReasonFromcls.GuQingUnitid.Add(DishesUnit.DishesUnits.dnid);
                            this.gdUnits.Visibility = Visibility.Hidden;
                            this.grdGuQingType.Visibility = Visibility.Visible;
                            this.gdGuQingReasonW.Visibility = Visibility.Visible;
                            for (int i = 0; i < this.gdGuQingType.Children.Count; i++)
                            {
                                ContentViewControl ctr = this.gdGuQingType.Children[i] as ContentViewControl;
                                if (ctr.TabIndex == 4)
                                {
                                    GuQingReasonFromcls.GuQingType = 4;
                                    // As in the constructor, the current salenum is written after
                                    // radGuQing_Click, because that call empties the box.
                                    radGuQing_Click(ctr, null);
                                    this.txtXianLiangCount.Text = DishesUnit.DishesUnits.salenum.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
                // Keeps the select-all box in step with the individual selections after every
                // change.
                CheckUnitAllChoice();
            }
            catch (Exception ee)
            {
                Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Soldoutinterface").ToString(), "caseRadio_MouseDown出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// After the confirmation window is accepted, records this single unit together with its
        /// current flag and type, then closes with DialogResult true. If it is declined, the unit
        /// is deselected and the dialog stays open.
        /// </summary>
        void CancelGuQingVoid(CaseRadio DishesUnit, Border DCBdr)
        {
            bool isok = this.OpenGuQingRelieveWindow(DishesUnit.DishesUnits.dnname);
            if (isok)
            {
                GuQingReasonFromcls.GuQingUnitid = new System.Collections.Generic.List<int>();
                // The state flag carries the unit's existing flag (-2 on this path) instead of -1,
                // so it differs from a new sold-out entry.
                GuQingReasonFromcls.GuQingStateFlag = DishesUnit.DishesUnits.guqingflag;
                GuQingReasonFromcls.GuQingDishesid = DishesUnit.DishesUnits.dishesid;
                GuQingReasonFromcls.GuQingDishesno = DishesClas.dishesNo;
                GuQingReasonFromcls.GuQingUnitid.Add(DishesUnit.DishesUnits.dnid);
                GuQingReasonFromcls.GuQingType = DishesUnit.DishesUnits.type;
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                dishesUnitTagVoid(DishesUnit, DCBdr);
            }
        }
        /// <summary>
        /// Shows the authorization dialog modally over this window and returns its accept or reject
        /// result. The details it collected are kept in AuthorizationRequestsClass.
        /// </summary>
        bool Authorize(int iAccreditType,string tablenos,string ibillbackdetailed,string privilegeno,int iAccreditbillType)
        {
            AuthorizationWindow AuthorizationWin = new AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, System.Windows.Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
            AuthorizationWin.Owner = this;

            AuthorizationWin.ShowInTaskbar = false;
            AuthorizationWin.Background.Opacity = 0.7;//弹出窗体背景透明度
            bool result = AuthorizationWin.ShowDialog().Value;

            AuthorizationRequestsClass = AuthorizationWin.AuthorizationRequestsCls;
            return result;
        }
        /// <summary>
        /// Marks the unit unselected: grey 1px border and Tag 0.
        /// </summary>
        void dishesUnitTagVoid(CaseRadio dishesUnit, Border DCBdr)
        {
            DCBdr.BorderBrush = brush999999;
            DCBdr.BorderThickness = new Thickness(1, 1, 1, 1);
            dishesUnit.Tag = 0;
        }
        /// <summary>
        /// Marks the unit selected: green 2px border and Tag 1.
        /// </summary>
        void dishesUnitTagChoice(CaseRadio dishesUnit, Border DCBdr)
        {
            DCBdr.BorderBrush = brush1fae92;
            DCBdr.BorderThickness = new Thickness(2, 2, 2, 2);
            dishesUnit.Tag = 1;
        }

        /// <summary>
        /// Returns true only when the confirmation window is accepted. Any exception while creating
        /// or showing it counts as declined.
        /// </summary>
        private bool OpenGuQingRelieveWindow(string DishesName)
        {
            try
            {
                GuQingRelieveWin = null;
                GuQingRelieveWin = new GuQingRelieveWindow(DishesName);
                this.GuQingRelieveWin.Background.Opacity = 0.7;
                this.GuQingRelieveWin.Owner = this;
                this.GuQingRelieveWin.ShowInTaskbar = false;

                return GuQingRelieveWin.ShowDialog().Value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Toggles one reason button between checked and unchecked, independently of the others.
        /// </summary>
        void ctrRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ContentViewControl ctrRemarkCon = sender as ContentViewControl;
                if (ctrRemarkCon != null)
                {
                    if (ContentViewControlService.IsChecked(ctrRemarkCon))
                    {
                        ContentViewControlService.UnCheck(ctrRemarkCon);
                    }
                    else
                    {
                        ContentViewControlService.CheckGreen(ctrRemarkCon);
                    }
                }
            }
            catch (Exception ee)
            {
                Api.WriteLog(Application.Current.TryFindResource("str_Soldoutinterface").ToString(), "ctrRemarkcon_MouseDown出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// Builds one type button. Its TabIndex is used as the type code, not for keyboard order,
        /// and radGuQing_Click reads it back.
        /// </summary>
        void GuQingType(int GQtype, string Names)
        {
            try
            {
                ContentViewControl ctrRemarkConxianzhi = new ContentViewControl(150, 49, Names, 19, "#333333");
                ctrRemarkConxianzhi.TabIndex = GQtype;
                ctrRemarkConxianzhi.Margin = new Thickness(10, 0, 0, 0);
                ctrRemarkConxianzhi.MouseLeftButtonDown += new MouseButtonEventHandler(radGuQing_Click);
                ctrRemarkConxianzhi.TouchDown += new EventHandler<TouchEventArgs>(radGuQing_Click);
                this.gdGuQingType.Children.Add(ctrRemarkConxianzhi);
            }
            catch (Exception ee)
            {
                Api.WriteLog(Application.Current.TryFindResource("str_Soldoutinterface").ToString(), "GuQingType出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// Puts the lower panel into reason mode: clears and hides the quantity input and its
        /// messages, and shows the reason buttons.
        /// </summary>
        void GuQingReasonVisible()
        {
            this.txtXianLiangCount.Text = "";
            this.lblGuQingtype.Content = Application.Current.TryFindResource("str_Pleasechoosereasonofsoldout").ToString();
            this.lblGQXianLiang.Visibility = Visibility.Collapsed;
            this.txtXianLiangCount.Visibility = Visibility.Collapsed;
            this.lblGQMsg.Visibility = Visibility.Collapsed;
            this.lblGQMsg1.Visibility = Visibility.Collapsed;
            SViewerBz.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Makes the type buttons behave like radio buttons and switches the lower panel between
        /// the quantity input (type 4) and the reason list (types 1–3). The constructor and
        /// caseRadio_MouseDown also call it directly with a null event.
        /// </summary>
        void radGuQing_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ContentViewControl ctr = sender as ContentViewControl;
                if (ctr != null)
                {
                    ContentViewControlService.CheckGreen(ctr);
                    // Buttons are matched by TabIndex, so every other type button is unchecked and
                    // only the clicked one stays green.
                    foreach (object rr in this.gdGuQingType.Children)
                    {
                        ContentViewControl contr = rr as ContentViewControl;
                        if (contr.TabIndex != ctr.TabIndex)
                        {
                            ContentViewControlService.UnCheck(contr);
                        }
                    }
                    GuQingReasonFromcls.GuQingType = int.Parse(ctr.TabIndex.ToString());
                    if (GuQingReasonFromcls.GuQingType == 4)
                    {
                        this.txtXianLiangCount.Text = "";
                        this.lblGuQingtype.Content = Application.Current.TryFindResource("str_Pleasesetthelimitpurchasequantity").ToString();
                        this.lblGQXianLiang.Visibility = Visibility.Visible;
                        this.txtXianLiangCount.Visibility = Visibility.Visible;
                        this.lblGQMsg.Visibility = Visibility.Collapsed;
                        // The message depends on GuQingTypeFlag in the shared result object, not
                        // on the constructor's TypeFlag. For any value other than 1 or 3,
                        // lblGQMsg1 keeps whatever text it already had.
                        if (GuQingReasonFromcls.GuQingTypeFlag == 1)
                        {
                            this.lblGQMsg1.Text = Application.Current.TryFindResource("str_DescriptionAttheendofthemealLimitedSalesdishesareautomaticallyrestoredtonormaldishes").ToString();
                        }
                        else if (GuQingReasonFromcls.GuQingTypeFlag == 3)
                        {
                            this.lblGQMsg1.Text = Application.Current.TryFindResource("str_DescriptionAttheendofthemealLimitedSalesdishesareautomaticallyrestoredtonormaldishesTp").ToString();
                        }
                        this.lblGQMsg1.Visibility = Visibility.Visible;
                        SViewerBz.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        GuQingReasonVisible();
                    }
                }
            }
            catch (Exception ee)
            {
                Api.WriteLog(Application.Current.TryFindResource("str_Soldoutinterface").ToString(), "radGuQing_Click出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// Cancel: clears the type, quantity, reason and units in the shared result so that nothing
        /// half-chosen is read later, then closes with DialogResult false. Any exception is
        /// swallowed.
        /// </summary>
        void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                GuQingReasonFromcls.GuQingType = -1;
                GuQingReasonFromcls.GuQingXianLiangCount = "";
                GuQingReasonFromcls.GuQingReason = "";
                GuQingReasonFromcls.GuQingUnitid = new System.Collections.Generic.List<int>();
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Confirm. It also runs from the calculator's submit key and from Enter in the quantity
        /// box, both with null arguments. In the unit phase it records the selected units and moves
        /// on without closing. In the type phase it validates and closes with DialogResult true.
        /// </summary>
        void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                GuQingReasonFromcls.GuQingReason = "";
                // The unit grid is visible only in the first phase, when the dish has several
                // units and no unit has been jumped to yet.
                if (this.gdUnits.Visibility == Visibility.Visible)
                {
                    GuQingReasonFromcls.GuQingUnitid = new System.Collections.Generic.List<int>();
                    for (int i = 0; i < this.WPUnits.Children.Count; i++)
                    {
                        CaseRadio DishesUnit = this.WPUnits.Children[i] as CaseRadio;
                        if (int.Parse(DishesUnit.Tag.ToString()) == 1)
                        {
                            // Every selected unit writes the dish id, so the value from the last
                            // selected unit is the one kept.
                            GuQingReasonFromcls.GuQingDishesid = DishesUnit.DishesUnits.dishesid;
                            GuQingReasonFromcls.GuQingDishesno = DishesClas.dishesNo;
                            GuQingReasonFromcls.GuQingUnitid.Add(DishesUnit.DishesUnits.dnid);
                        }
                    }
                    if (GuQingReasonFromcls.GuQingUnitid.Count > 0)
                    {
                        this.gdUnits.Visibility = Visibility.Hidden;
                        this.grdGuQingType.Visibility = Visibility.Visible;
                        this.gdGuQingReasonW.Visibility = Visibility.Visible;
                        for (int i = 0; i < this.gdGuQingType.Children.Count; i++)
                        {
                            ContentViewControl ctr = this.gdGuQingType.Children[i] as ContentViewControl;
                            // All type buttons are unchecked visually so the user picks again, and
                            // the lower panel is reset to reason mode.
                            ContentViewControlService.UnCheck(ctr);
                        }
                        GuQingReasonVisible();
                    }
                    else
                    {
                        Toast.makeText(gdUnits, Application.Current.TryFindResource("str_Unitofsoldoutdishisnotselected").ToString()).show();
                        return;
                    }
                    // Even on success the window stays open; the next confirm takes the else
                    // branch because the unit grid is now hidden.
                    return;
                }
                else
                {
                    // The type check applies only when type buttons exist. With none, GuQingType
                    // stays -1 and the reason path is used.
                    if (this.gdGuQingType.Children.Count > 0)
                    {
                        if (GuQingReasonFromcls.GuQingType == -1)
                        {
                            Toast.makeText(gdUnits, Application.Current.TryFindResource("str_Pleaseselectthemethodtosoldout").ToString()).show();
                            return;
                        }
                    }
                    if (GuQingReasonFromcls.GuQingType == 4)
                    {
                        // The quantity is copied as typed. txtXianLiangCount_TextChanged keeps it
                        // to at most five characters that pass Patterns.IsInt, and it may be
                        // empty.
                        GuQingReasonFromcls.GuQingXianLiangCount = this.txtXianLiangCount.Text;
                    }
                    else
                    {
                        for (int i = 1; i <= WPGuQingBz.Children.Count; i++)
                        {
                            ContentViewControl ctr = this.WPGuQingBz.Children[i - 1] as ContentViewControl;
                            if (ContentViewControlService.IsChecked(ctr))
                            {
                                // Checked reasons with remarkid 9999 are left out of the joined
                                // text.
                                if ((ctr.Tag as RemarkClass).remarkid != 9999)
                                {
                                    if (GuQingReasonFromcls.GuQingReason == "")
                                    {
                                        GuQingReasonFromcls.GuQingReason += (ctr.Tag as RemarkClass).remarkname;
                                    }
                                    else
                                    {
                                        // Names are joined with a full-width semicolon: checking
                                        // "A" then "B" gives "A；B", in the order the buttons
                                        // appear.
                                        GuQingReasonFromcls.GuQingReason = GuQingReasonFromcls.GuQingReason + "；" + (ctr.Tag as RemarkClass).remarkname;
                                    }
                                }
                            }
                        }

                        // At least one counted reason is required; checking only a 9999 reason
                        // still fails here.
                        if (GuQingReasonFromcls.GuQingReason == "")
                        {
                            Toast.makeText(gdUnits, Application.Current.TryFindResource("str_Reasonofsoldoutisnotselected").ToString()).show();
                            return;
                        }
                    }
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception ee)
            {
                Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Soldoutinterface").ToString(), "queding_Click出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// Drops references and child controls when the window unloads. Calculator events arriving
        /// after this would find cal_num and textbox null.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.textbox = null;
                this.cal_num = null;
                this.gdGuQingType.Children.Clear();
                this.WPGuQingBz.Children.Clear();
                this.WPUnits.Children.Clear();
                this.brush999999 = null;
                this.brush1fae92 = null;
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 计算器

        /// <summary>
        /// The focused box becomes the calculator's target. The on-screen keypad is hidden when
        /// Public.isFullKeyboard is set and shown otherwise.
        /// </summary>
        private void txtXianLiangCount_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                textbox = sender as TextBox;
                if (Public.isFullKeyboard)
                {
                    cal_num.Visibility = Visibility.Hidden;
                }
                else
                {
                    cal_num.Visibility = Visibility.Visible;
                }
                textbox.Focus();
                // SelectAll followed by Select(length, 0) leaves no selection and puts the caret
                // at the end, so keypad input appends.
                textbox.SelectAll();
                textbox.Select(textbox.Text.Length, 0);
            }
            catch (Exception ee)
            {
                Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Soldoutinterface").ToString(), "txtXianLiangCount_GotFocus出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// 数字、删除、清空 按钮 单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cal_num_NumClick(object sender, CalculatorArgs e)
        {
            // All edits work from the caret position and the current selection of the target box.
            int numnow;
            string num = e.Num;
            // Keys that send no text do nothing, including a DeleteAll that carries no text.
            if (string.IsNullOrEmpty(num)) { return; }
            CalculatorKeyType keyType = e.KeyType;
            switch (keyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point://输入小数点
                    numnow = textbox.SelectionStart;
                    // Replaces the selection with the key text. For example, "12" with the caret
                    // at 1 and key "5" becomes "152" with the caret at 2. The "00" key moves the
                    // caret by two instead of one.
                    textbox.Text = textbox.Text.Substring(0, numnow) + num + textbox.Text.Substring(numnow + textbox.SelectedText.Length);
                    if (num.Equals("00"))
                    {
                        numnow = numnow + 2;
                    }
                    else
                    {
                        numnow = numnow + 1;
                    }
                    textbox.Focus();
                    textbox.Select(numnow, 0);//光标返回到选择位置并按所输入字符的长度向后移动          
                    break;
                case CalculatorKeyType.Delete://删除
                    numnow = textbox.SelectionStart;
                    // With a selection, only the selection is removed and the caret stays at its
                    // start. Otherwise the character before the caret is removed: "152" with the
                    // caret at 2 becomes "12" with the caret at 1. With the caret at 0 and no
                    // selection nothing changes.
                    int cursor = textbox.SelectedText.Length > 0 ? numnow : numnow - 1;
                    if (numnow != 0 || textbox.SelectedText.Length > 0)
                    {
                        textbox.Text = textbox.Text.Substring(0, cursor) + textbox.Text.Substring(numnow + textbox.SelectedText.Length);
                        textbox.Focus();
                        textbox.Select(cursor, 0);//光标不动
                    }
                    break;
                case CalculatorKeyType.DeleteAll://清空
                    textbox.Text = "";
                    break;
                default:
                    break;
            }
        }
        private void cal_num_SubmitClick(object sender, EventArgs e)
        {
            // Submitting from the keypad runs the same validation as the confirm button.
            this.queding_Click(null, null);
        }

        #endregion

        private void txtXianLiangCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting txt.Text below raises this handler again, and the nested run sees either
            // empty text or text already cut to five characters.
            TextBox txt = sender as TextBox;
            string txtXianLiangCountT = txt.Text.ToString();
            if (!string.IsNullOrEmpty(txtXianLiangCountT))
            {
                // Text that Patterns.IsInt rejects is wiped completely, not trimmed, and a toast
                // asks for a valid number.
                if (!Patterns.IsInt(txtXianLiangCountT))
                {
                    txt.Text = "";
                    Toast.makeText(gdUnits, Application.Current.TryFindResource("str_PleaseenterthecorrectNum").ToString()).show();
                }
                // The length test uses the text from before any wipe. The inner Text.Length check
                // stops it from trimming a box that was just emptied.
                if (txtXianLiangCountT.Length > 5)
                {
                    if (txt.Text.Length >= 1)
                    {
                        // Removes the last character, so typing a sixth digit into "12345" gives
                        // "123456", which is cut back to "12345" with the caret at the end.
                        txt.Text = txt.Text.Trim().Remove(Math.Max(txt.Text.Trim().Length - 1, 0));
                        txt.Select(txt.Text.Length, 0);
                    }
                }
            }
        }

        private void txtXianLiangCount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the quantity box confirms, just like the keypad's submit key.
            if (e.Key == Key.Return)
            {
                this.cal_num_SubmitClick(null, null);
            }
        }

        private void chk_All_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Marks that select-all was applied, which allows a later uncheck to undo it.
                cancelChioce = 1;
                for (int i = 0; i < this.WPUnits.Children.Count; i++)
                {
                    CaseRadio DishesUnit = this.WPUnits.Children[i] as CaseRadio;
                    Border DCBdr = DishesUnit.FindName("bdRemark") as Border;
                    // Only units with flag -1 are selected in bulk. Units with other flags must be
                    // tapped one by one, because tapping also runs their cancel or
                    // limited-quantity flows.
                    if (DishesUnit.DishesUnits.guqingflag == -1)
                    {
                        dishesUnitTagChoice(DishesUnit, DCBdr);
                    }
                }
            }
            catch (Exception ee)
            {
                Api.WriteLog("chk_All_Checked出错:", ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        private void chk_All_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // When cancelChioce is 0, unchecking leaves the individual selections alone. That
                // case arises when CheckUnitAllChoice clears the box after one unit is deselected,
                // and the other units must stay selected.
                if (cancelChioce == 1)
                {
                    for (int i = 0; i < this.WPUnits.Children.Count; i++)
                    {
                        CaseRadio DishesUnit = this.WPUnits.Children[i] as CaseRadio;
                        Border DCBdr = DishesUnit.FindName("bdRemark") as Border;
                        if (DishesUnit.DishesUnits.guqingflag == -1)
                        {
                            dishesUnitTagVoid(DishesUnit, DCBdr);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Api.WriteLog("chk_All_Unchecked出错:", ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        void CheckUnitAllChoice()
        {
            // The box is checked when every unit with flag -1 has Tag 1. Units with other flags
            // are ignored, and an empty unit grid also counts as all selected.
            bool allSelected = true;
            // Cleared before IsChecked is set below, so an Unchecked handler raised by that
            // assignment does not deselect the remaining units.
            this.cancelChioce = 0;
            for (int i = 0; i < this.WPUnits.Children.Count; i++)
            {
                CaseRadio DishesUnit = this.WPUnits.Children[i] as CaseRadio;
                if (int.Parse(DishesUnit.Tag.ToString()) != 1)
                {
                    if (DishesUnit.DishesUnits.guqingflag == -1)
                    {
                        allSelected = false;
                        break;
                    }
                }
            }
            if (allSelected)
            {
                this.chk_All.IsChecked = true;
            }
            else
            {
                this.chk_All.IsChecked = false;
            }
        }

        private void Chk_All_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Touch input toggles the box by hand and calls the matching handler directly with
                // the touch event.
                CheckBox chk_All = sender as CheckBox;
                if (chk_All != null)
                {
                    if ((bool)chk_All.IsChecked)
                    {
                        chk_All.IsChecked = false;
                        this.chk_All_Unchecked(chk_All, e);
                    }
                    else
                    {
                        chk_All.IsChecked = true;
                        this.chk_All_Checked(chk_All, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tapping the quantity box focuses it, which runs txtXianLiangCount_GotFocus and brings up
        /// the keypad.
        /// </summary>
        private void TxtXianLiangCount_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
