/*
 * Edits the settings of an open table in a full-width dialog, and Public.choosedishesflag decides
 * which editor is used. At 0 it loads the table through TableService.ShowTableInfo and edits
 * guests, tables, waiter, message, tag and the optional tea and service fees. At 1 or 2 it loads
 * the bill through BuffetService.TablebillQuery and either edits a plain guest count or lets the
 * user pick a package and set a count per crowd. The constructor fills the controls,
 * ContentRendered then loads the package radio buttons, and Window_Loaded wires the waiter and
 * guest focus handlers. The handlers share the first bill row in buffettablebillqueryCls, the
 * checked package in GetBuffetstandardCls, the text box the on-screen calculator writes into, and
 * the result of the latest authorisation dialog. queding_Click validates the visible panel and
 * sends the matching request; a successful close raises OnSuccessed, sets DialogResult and, for
 * mode or package changes, sets ResultCode.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Buffet;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = System.Windows.Forms.MessageBox;
using Public = PelvaVia.Catering.Commons.Public;
using RadioButton = System.Windows.Controls.RadioButton;
using ValidateUtil = PelvaVia.Catering.Commons.ValidateUtil;
using Window = System.Windows.Window;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// TableOperation.xaml 的交互逻辑
    /// </summary>
    public partial class TableOperation : Window
    {
        /// <summary>
        /// The waiter list comes from the cached BasicsStaticInformationClass.userInfoList; search
        /// results are subsets of it.
        /// </summary>
        List<employees> listEmp = new List<employees>();
        /// <summary>
        /// Zero-based page of the package radio buttons, three per page. canbiao_MouseDown advances
        /// or wraps it and passes it to LoadBuffetstandard. It is still 0 when GetBuffetstandard
        /// first loads the packages, so the first page is shown first.
        /// </summary>
        private int CBpageIndex;
        /// <summary>
        /// Number of package pages, set by LoadBuffetstandard by ceiling division of the package
        /// count by three. canbiao_MouseDown compares CBpageIndex + 1 with it to decide whether to
        /// step forward or wrap to page 0.
        /// </summary>
        private int CBpageCount;
        /// <summary>
        /// Last package RadioButton built by LoadBuffetstandard. Rad_Checked works on its own local
        /// of the same name, taken from the sender.
        /// </summary>
        RadioButton rad;
        /// <summary>
        /// Package currently checked in the package panel, set by Rad_Checked and by
        /// LoadBuffetstandard when it meets the table's current package. The buffet confirm paths
        /// read its dishesid and dishesname, so it must be set before a buffet save or mode switch;
        /// it stays null until some package radio has been checked.
        /// </summary>
        GetBuffetstandardClass GetBuffetstandardCls;
        /// <summary>
        /// Supplies strTableNo for the table lookup and for every save and mode-change request sent
        /// from this dialog; Window_Unloaded clears it.
        /// </summary>
        private DeskClass deskClass;
        /// <summary>
        /// Signature of OnSuccessed. On the table path the handler receives the tea and service fee
        /// values parsed from the fee boxes, with 0 for a fee whose grid is hidden.
        /// </summary>
        public delegate void OnSuccessHandler(double teaFei, double serviceFei);
        /// <summary>
        /// Raised just before DialogResult is set on the closing paths of cancel, the table save,
        /// the buffet saves and the mode switches. It is invoked directly, so a subscriber has to
        /// be attached before the dialog can close through those paths.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Copied from the checkCount constructor argument. zeroPoint_Click reads it only on a
        /// buffet table with paid dishes, and when it is false it shows str_CheckPlaceOrder and
        /// leaves the mode as it is.
        /// </summary>
        bool check_count;
        //授权通过的工号
        string teaaccredit = Public.LoginNo;//授权工号默认为当前工号
        /// <summary>
        /// Employee number recorded for an edit of the fixed service fee. Txt_Service_GotFocus
        /// overwrites it after a successful authorisation when the unit label shows the str_Yuan
        /// text, and queding_Click sends it as serviceaccredit.
        /// </summary>
        string serviceaccredit = Public.LoginNo;
        /// <summary>
        /// Counterpart of serviceaccredit for the percentage service fee, chosen when the unit
        /// label shows "%"; queding_Click sends it as serviceproportionaccredit.
        /// </summary>
        string serviceproportionaccredit = Public.LoginNo;
        /// <summary>
        /// Holds whatever the last AuthorizationWindow returned. Authorize replaces it after every
        /// dialog, and callers read accreditNo from it straight after a successful Authorize,
        /// before any other authorisation can replace it.
        /// </summary>
        AuthorizationRequestsClass AuthorizationReturnsCls = new AuthorizationRequestsClass();
        /// <summary>
        /// Waiter id from the table lookup, used once in the constructor to preselect that waiter
        /// through SearchEmpById.
        /// </summary>
        int useepid = 0;
        /// <summary>
        /// Gates txtWaiter_TextChanged: 1 is set on the first GotFocus and never reset.
        /// </summary>
        int searchtype = 0;//搜索列表是否可用 0：不可用 1：可用
        /// <summary>
        /// epno of the waiter picked in lstbo_useep, set by lstbo_useep_MouseUp. txt_focus_GotFocus
        /// uses it to put the waiter back when txtWaiter has been left empty. It stays null until a
        /// waiter has been picked from the list in this dialog.
        /// </summary>
        public string useepno;
        /// <summary>
        /// Rows returned by TablebillQuery. The buffet code reads only element 0, for status,
        /// paynum, nopaynum, mealmarkid, membernum and the buffetpeoples crowd counts, so it must
        /// hold at least one row once the constructor has passed the lookup.
        /// </summary>
        List<buffettablebillqueryClass> buffettablebillqueryCls = new List<buffettablebillqueryClass>();
        /// <summary>
        /// Scratch row used while the constructor adds crowds that the package defines but the
        /// table does not yet have.
        /// </summary>
        buffetpeoplesqueryClass buffetpeoplesTmp = new buffetpeoplesqueryClass();
        /// <summary>
        /// Collects those added crowds during the merge; they are appended to buffetpeoples, and
        /// then the field is replaced with an empty list.
        /// </summary>
        List<buffetpeoplesqueryClass> buffetpeoplesListTmp = new List<buffetpeoplesqueryClass>();

        /// <summary>
        /// Target of KeyBoardForMember_KeyClick. It starts as a TextBox that is not part of the
        /// window, so key clicks before lingdianMemberNo has had focus edit that detached box and
        /// change nothing on screen.
        /// </summary>
        TextBox txtInput = new TextBox();
        /// <summary>
        /// Target of the cal_tableOpr calculator, set by the GotFocus handlers of txtMember,
        /// TxtTableNum, txt_tea and txt_service. It stays null until one of them has run, and the
        /// calculator's close and submit handlers choose their validation by its Name.
        /// </summary>
        TextBox txt_Input;
        /// <summary>
        /// Read by the caller after the dialog closes. It stays 0 on the table path and for buffet
        /// edits that keep both the mode and the package, and zeroPoint_Click sets it to -1 when
        /// the ModeSwitch dialog is declined.
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// Number of three-item pages in the crowd panel, set by LoadRenQun and used there to size
        /// WpRenqun.
        /// </summary>
        private int RQpageCount;
        /// <summary>
        /// Last CrowdEditControl created by LoadRenQun; the other methods read the crowd controls
        /// back from WpRenqun.Children and not from this field.
        /// </summary>
        private CrowdEditControl CrowdEditCtl;

        /// <summary>
        /// 1 when the table has a tea fee (value1 non-zero). queding_Click validates txt_tea and
        /// sends teaPrice only when it is 1.
        /// </summary>
        int editTeaFlag;
        /// <summary>
        /// Set together with editTeaFlag and used only to place the fee grids in their shared row.
        /// </summary>
        bool IsTeaShow;
        /// <summary>
        /// 1 when the table has a service fee (value3 non-zero). queding_Click validates
        /// txt_service and sends a service field only when it is 1.
        /// </summary>
        int editServiceFlag;
        /// <summary>
        /// Set together with editServiceFlag and used only for the fee row layout.
        /// </summary>
        bool IsServiceShow;

        /// <summary>
        /// Raw tableno argument, passed to GetBuffetstandardBool when the packages are checked. The
        /// save requests use deskClass.strTableNo instead.
        /// </summary>
        private string tableNumber = "";
        /// <summary>
        /// FromFlag is 1 when the table or buffet lookup fails or the constructor throws; the
        /// caller should not show the window then.
        /// </summary>
        public TableOperation(string tableno, string tablename, DeskClass deskClass, bool checkCount, int isopenDeposit, int deposittype, double depositamout,  int depositStatus, double deposit_amount, out int FromFlag)
        {
            try
            {
                // The deposit settings are stored first because gdRenqunAmount, which LoadRenQun
                // queues later, reads them to fill yajin.
                this.depositStatus = depositStatus;
                this.deposit_amount = deposit_amount;
                isOpenDeposit = isopenDeposit;
                depositType = deposittype;
                depositAmount = depositamout;
                tableNumber = tableno;
                // An out parameter has to be assigned before any return, so 0 is set here and the
                // failure paths below overwrite it with 1.
                FromFlag = 0;
                // InitializeComponent creates the named controls, so every control access below
                // has to come after it.
                InitializeComponent();
                ResizeMode = ResizeMode.NoResize;
                // The window spans the width of the primary screen and cannot be resized; its
                // height is left to the XAML.
                Width = SystemParameters.PrimaryScreenWidth;
                // The waiter list is loaded before the table data so that SearchEmpById, called
                // further down, can find the table's waiter in it.
                ApiGetEp();
                // The title format comes from one of two resource strings depending on whether
                // tablename is empty; only the str_01Tableoperation format is given the "-" +
                // tablename argument.
                if (string.IsNullOrEmpty(tablename))
                {
                    LblTitle.Content = string.Format(Application.Current.TryFindResource("str_01Tableoperation").ToString(), tableno, "-" + tablename);
                }
                else
                {
                    LblTitle.Content = string.Format(Application.Current.TryFindResource("str_0Tableoperation").ToString(), tableno);
                }
                this.deskClass = deskClass;
                check_count = checkCount;
                // 0 shows the table editor grd_parent, while 1 and 2 share the buffet editor
                // grd_parentRenQun. Any other value makes neither grid visible and loads no data.
                switch (Commons.Public.choosedishesflag)
                {
                    case 0:
                        grd_parent.Visibility = Visibility.Visible;
                        grd_parentRenQun.Visibility = Visibility.Hidden;
                        // The table lookup uses deskClass.strTableNo, while the buffet lookup
                        // below uses the tableno argument.
                        TableOperationRequestsClass tor = new TableOperationRequestsClass();
                        tor.tableno = deskClass.strTableNo;
                        ApiModel<getTableOpeationReturnsClass> responseService = new TableService().ShowTableInfo(tor, true);
                        // If the lookup fails, FromFlag 1 tells the caller not to show the dialog;
                        // the window is left half built.
                        if (responseService == null || responseService?.code != "0")
                        {
                            FromFlag = 1;
                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), responseService?.msg, MsgBoxButton.OK)
                            {
                                Topmost = true,
                                ShowInTaskbar = false,
                            }.ShowDialog();
                            return;
                        }
                        // Only the first row of the returned list is read. An empty list throws on
                        // [0], and the catch at the end of the constructor turns that into
                        // FromFlag 1.
                        List<getTableOpeationReturnsClass> operationInfos = responseService.list;
                        txtTagName.Content = operationInfos[0].orderTag;
                        // Concatenating with "" turns the numeric guest and table counts into text
                        // for the boxes.
                        txtMember.Text = operationInfos[0].member + "";
                        TxtTableNum.Text = operationInfos[0].tables + "";
                        txtOpenTime.Text = operationInfos[0].datetime;
                        txtTable.Text = operationInfos[0].group2;
                        txtMessage.Text = operationInfos[0].message;

                        // For a split table (number contains '-') with choosepayment 1, a guest or
                        // table count of 0 is locked so that it cannot be set on the sub-table.
                        if (Commons.Public.choosepayment == 1 && tableno.Contains('-'))
                        {
                            if (operationInfos[0].member == 0)
                            {
                                txtMember.IsReadOnly = true;
                            }
                            if (operationInfos[0].tables == 0)
                            {
                                TxtTableNum.IsReadOnly = true;
                            }
                        }

                        // value3 0 hides the service fee entirely, and editServiceFlag 0 then
                        // keeps queding_Click from reading txt_service at all.
                        if (operationInfos[0].value3 == 0)
                        {
                            editServiceFlag = 0;
                            grd_service.Visibility = Visibility.Collapsed;
                            IsServiceShow = false;
                        }
                        else
                        {
                            editServiceFlag = 1;
                            grd_service.Visibility = Visibility.Visible;
                            IsServiceShow = true;
                            tb_service.Text = operationInfos[0].serviceName + ":";
                            // Tag keeps value3, and queding_Click compares its text with "2" and
                            // "1" to choose servicePrice or serviceproportion. Any other non-zero
                            // value3 shows the fee but sends neither field.
                            txt_service.Tag = operationInfos[0].value3;
                            // value3 2 is a fixed fee in yuan, and any other non-zero value is a
                            // percentage; Txt_Service_GotFocus reads the same unit back from
                            // lbl_service.
                            if (operationInfos[0].value3 == 2)
                            {
                                txt_service.Text = operationInfos[0].service.ToString("F2");
                                // Txt_Service_GotFocus is attached only when the fee is shown. It
                                // is where the ModifyServiceCharge privilege, or an authorisation
                                // in its place, is checked before the box can be edited.
                                txt_service.GotFocus += Txt_Service_GotFocus;
                                lbl_service.Content = Application.Current.TryFindResource("str_Yuan").ToString();
                            }
                            else
                            {
                                txt_service.Text = operationInfos[0].service.ToString("F2");
                                txt_service.GotFocus += Txt_Service_GotFocus;
                                lbl_service.Content = "%";
                            }
                        }
                        // value1 0 hides the tea fee. Otherwise the box shows the tea value with
                        // two decimals and gets txt_tea_GotFocus, which checks ModifyTeaFee before
                        // editing.
                        if (operationInfos[0].value1 == 0)
                        {
                            editTeaFlag = 0;
                            grd_tea.Visibility = Visibility.Collapsed;
                            IsTeaShow = false;
                        }
                        else
                        {
                            editTeaFlag = 1;
                            grd_tea.Visibility = Visibility.Visible;
                            IsTeaShow = true;
                            tb_tea.Text = operationInfos[0].teaName + ":";
                            txt_tea.Text = operationInfos[0].tea.ToString("F2");
                            txt_tea.GotFocus += txt_tea_GotFocus;
                            // The tea unit label uses the str_Yuanper resource, while the service
                            // label shows either str_Yuan or "%".
                            lbl_tea.Content = Application.Current.TryFindResource("str_Yuanper").ToString();
                        }
                        // The fee row is packed: service takes column 0 and tea moves to column 1,
                        // or tea alone takes column 0 with the left indent.
                        Thickness margin = new Thickness(70, 0, 0, 0);
                        // Both fee grids are moved into row 2. With service only, service sits in
                        // column 0 with its XAML margin; with both, tea goes to column 1 with a 70
                        // right margin; with tea only, tea takes column 0 with a 70 left margin;
                        // with neither, nothing moves.
                        if (IsServiceShow)
                        {
                            Grid.SetRow(grd_service, 2);
                            Grid.SetColumn(grd_service, 0);
                            if (IsTeaShow)
                            {
                                Grid.SetRow(grd_tea, 2);
                                Grid.SetColumn(grd_tea, 1);
                                grd_tea.Margin = new Thickness(0, 0, 70, 0);
                            }
                        }
                        else if (IsTeaShow)
                        {
                            Grid.SetRow(grd_tea, 2);
                            Grid.SetColumn(grd_tea, 0);
                            grd_tea.Margin = margin;
                        }

                        // If no cached employee has this epid, SearchEmpById changes nothing, the
                        // list has no selected value, and confirm then stops with
                        // str_Pleasechooseattendant until a waiter is picked.
                        useepid = operationInfos[0].useepid;
                        SearchEmpById(useepid);

                        // The buffet opening-time label is hidden on the table path, where
                        // txtOpenTime shows the time instead.
                        txtOpenTimeRQ.Visibility = Visibility.Hidden;
                        break;
                    case 1:
                    case 2:
                        // yajin is shown for any non-zero isOpenDeposit, but gdRenqunAmount writes
                        // an amount into it only when isOpenDeposit is exactly 1.
                        if (isOpenDeposit == 0)
                        {
                            yajin.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            yajin.Visibility = Visibility.Visible;
                        }
                        grd_parentRenQun.Visibility = Visibility.Visible;
                        grd_parent.Visibility = Visibility.Hidden;
                        TableOperationRequestsClass tor1 = new TableOperationRequestsClass();
                        tor1.tableno = tableno;
                        ApiModel<buffettablebillqueryClass> responseService1 = new BuffetService().TablebillQuery(tor1, true);
                        // A null response also lands here, because the null-conditional makes code
                        // null, which is not "0".
                        if (responseService1?.code != "0")
                        {
                            FromFlag = 1;
                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), responseService1?.msg, MsgBoxButton.OK)
                            {
                                Topmost = true,
                                ShowInTaskbar = false,
                            }.ShowDialog();
                            return;
                        }
                        // The merge list is reset here so that the status 2 branch starts from an
                        // empty set of crowds to add.
                        buffetpeoplesListTmp = new List<buffetpeoplesqueryClass>();
                        buffettablebillqueryCls = responseService1.list;
                        // paynum > 0 means dishes are already paid; it drives the locked mode
                        // buttons and the package filtering in GetBuffetstandard.
                        isSelfHelpAddDishes = buffettablebillqueryCls[0].paynum;
                        // Status 1 shows the guest-count panel, which zeroPoint_Click fills with
                        // the table's membernum. It is called with null event args and, because
                        // status is 1, skips the paid-table switch logic it holds for status 2.
                        if (buffettablebillqueryCls[0].status == 1)
                        {
                            //是先做零点，还是先做自助
                            if (isSelfHelpAddDishes > 0 && buffettablebillqueryCls[0].status == 1)
                            {
                                // With paid dishes both mode buttons are hidden, so this table
                                // cannot be moved from the lingdian panel to the package panel.
                                zeroPoint.Visibility = Visibility.Hidden;
                                selfHelp.Visibility = Visibility.Hidden;
                            }
                            zeroPoint_Click(zeroPoint, null);
                            gdlingdian.Visibility = Visibility.Visible;
                            gdzizhu.Visibility = Visibility.Hidden;
                            lingdianMemberNo.Focus();
                        }
                        else if (buffettablebillqueryCls[0].status == 2)
                        {
                            // Status 2: selfHelp_Click only checks the button and shows the
                            // package panel; the crowd list itself is prepared below.
                            selfHelp_Click(selfHelp, null);
                            gdzizhu.Visibility = Visibility.Visible;
                            gdlingdian.Visibility = Visibility.Hidden;
                            // The opening time is shown as HH:mm:ss. Text that DateTime.Parse
                            // cannot read throws, and the constructor's catch then sets FromFlag
                            // 1.
                            txtOpenTimeRQ.Text = Application.Current.FindResource("str_Openingtime").ToString() + (!string.IsNullOrEmpty(buffettablebillqueryCls[0].datetime) ? DateTime.Parse(buffettablebillqueryCls[0].datetime.Trim()).ToString("HH:mm:ss") : "");
                            // Crowds defined in the package but missing from the table are added
                            // with 0 guests. Crowds already present only take the package's order,
                            // so existing counts are kept.
                            foreach (PelvaVia.Catering.Models.Returns.crowd crowdClsTmp in buffettablebillqueryCls[0].crowdlist)
                            {
                                // Crowds are matched by peopleid against the package's crowdid.
                                // Example: the package defines crowds 1, 2 and 3 and the table has
                                // counts for 1 and 3, so crowd 2 is added with 0 guests, and 1 and
                                // 3 only take the package's order.
                                if (buffettablebillqueryCls[0].buffetpeoples.Where(o => o.peopleid == crowdClsTmp.crowdid).Count() == 0)
                                {
                                    buffetpeoplesTmp = new buffetpeoplesqueryClass();
                                    buffetpeoplesTmp.peopleid = crowdClsTmp.crowdid;
                                    buffetpeoplesTmp.peoplename = crowdClsTmp.peoplename;
                                    buffetpeoplesTmp.peoplenum = 0;
                                    buffetpeoplesTmp.price = crowdClsTmp.price;
                                    // pricea starts equal to price, and gdRenqunAmount multiplies
                                    // the guest counts by pricea when it totals the crowds.
                                    buffetpeoplesTmp.pricea = crowdClsTmp.price;
                                    buffetpeoplesTmp.specialoffer = crowdClsTmp.specialoffer;
                                    buffetpeoplesTmp.memberprice = crowdClsTmp.memberprice;
                                    buffetpeoplesTmp.specialprice = crowdClsTmp.specialprice;
                                    buffetpeoplesTmp.order = crowdClsTmp.order;
                                    //①tableOperaCls.buffetpeoples里不存在这条依赖，那就是要add进去的
                                    buffetpeoplesListTmp.Add(buffetpeoplesTmp);
                                }
                                else
                                {
                                    //②tableOperaCls.buffetpeoples里存在这个依赖，那就是要update里面的Order值
                                    var model = buffettablebillqueryCls[0].buffetpeoples.Where(o => o.peopleid == (crowdClsTmp.crowdid)).FirstOrDefault();
                                    // The table's own row is changed in place, so its peoplenum
                                    // and prices stay as the server returned them.
                                    model.order = crowdClsTmp.order;
                                }
                            }
                            if (buffetpeoplesListTmp.Count > 0)
                            {
                                buffettablebillqueryCls[0].buffetpeoples.AddRange(buffetpeoplesListTmp);
                                // Sorting by order after the merge puts the added zero-count
                                // crowds in package order instead of at the end.
                                buffettablebillqueryCls[0].buffetpeoples = buffettablebillqueryCls[0].buffetpeoples.OrderBy(o => o.order).ToList();
                                buffetpeoplesListTmp = new List<buffetpeoplesqueryClass>();
                            }

                            // Both loads are queued at Render priority so they run after the
                            // constructor returns and the visual tree exists.
                            grd_parentRenQun.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateLoadRenqun(LoadRenQun), buffettablebillqueryCls[0].buffetpeoples);
                            // The reasons for lowering a crowd count come from the cached
                            // BasicsStaticInformationClass.CanBiaoRenQunRemarkList and are shown
                            // in WPgdRQ.
                            WPgdRQ.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateLoadRenqunRemark(LoadGridRenQunRemark), BasicsStaticInformationClass.CanBiaoRenQunRemarkList);
                        }
                        // The opening-time label is made visible for both buffet statuses,
                        // although only the status 2 branch writes text into it here.
                        txtOpenTimeRQ.Visibility = Visibility.Visible;
                        break;
                }
                // ContentRendered is subscribed only when the constructor got this far without an
                // early return or exception, so a failed lookup never goes on to load packages.
                ContentRendered += TableOperation_ContentRendered;
                // labelTagName gets its caption from a resource followed by a full-width colon,
                // only on a successful load.
                labelTagName.Content = Application.Current.FindResource("m_202206221055").ToString() + "：";
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing first row or an unreadable date, is logged and
                // reported to the caller as FromFlag 1. The window stays as far as it was built.
                FromFlag = 1;
                WriteLog("TableOperation出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs once the window content has been drawn. For the buffet flags it loads the package
        /// radio buttons through GetBuffetstandard, which can still close the dialog with
        /// DialogResult false if the package data check fails.
        /// </summary>
        private void TableOperation_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                switch (Public.choosedishesflag)
                {
                    case 0:
                        break;
                    case 1:
                    case 2:
                        GetBuffetstandard();
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteLog("TableOperation_ContentRendered出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// These delegate types let LoadRenQun, LoadGridRenQunRemark and gdRenqunAmount be queued
        /// with Dispatcher.BeginInvoke, with a typed argument where one is needed.
        /// </summary>
        private delegate void delegateLoadRenqun(List<buffetpeoplesqueryClass> buffetpeoplesCls);
        /// <summary>
        /// Rebuilds WpRenqun with one CrowdEditControl per crowd in list order and wires each
        /// control's minus and plus text blocks to the count handlers. Rad_Checked and the
        /// constructor are its callers in this class.
        /// </summary>
        private void LoadRenQun(List<buffetpeoplesqueryClass> crowds)
        {
            try
            {
                // Clearing first means a rebuild from Rad_Checked replaces the crowds of the
                // previously checked package instead of adding to them.
                WpRenqun.Children.Clear();
                int count = crowds.Count;
                // The scroll arrow imgRenqun appears only when there are more crowds than fit on
                // one three-item page.
                if (count > 3)
                {
                    imgRenqun.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRenqun.Visibility = Visibility.Collapsed;
                }
                // Crowds are laid out three per page in a ceiling division. For example, 7 crowds
                // give 3 pages and a WrapPanel height of 450, which matches the 150 step used in
                // imgRenqun_MouseDown.
                RQpageCount = count % 3 == 0 ? (count / 3) : (count / 3 + 1);
                WpRenqun.Height = RQpageCount * 150;
                for (int i = 0; i < count; i++)
                {
                    // The control keeps the row as buffetpeoplesCls. gdRenqunAmount,
                    // CheckCanBiaoRenQun, queding_Click and posbuffetTablebillEdit read it back
                    // for ids, names, prices and the loaded peoplenum.
                    CrowdEditCtl = new CrowdEditControl(crowds[i]);
                    Border grd1 = CrowdEditCtl.FindName("bder") as Border;
                    if (grd1 != null)
                    {
                        // Example with four crowds: item 0 gets top and sides, item 1 the same,
                        // item 2 is the third and gets a full border, and item 3 is the last and
                        // gets a full border too. A single crowd gets a full border.
                        if (i == 0)
                        {
                            if (i == count - 1)//最后一个
                            {
                                grd1.BorderThickness = new Thickness(1, 1, 1, 1);
                            }
                            else
                            {
                                grd1.BorderThickness = new Thickness(1, 1, 1, 0);
                            }
                        }
                        else
                        {
                            if (i == count - 1)//最后一个
                            {
                                grd1.BorderThickness = new Thickness(1, 1, 1, 1);
                            }
                            else
                            {
                                // Every third item and the last one get a bottom border; the
                                // others leave it off so stacked items do not draw a double line.
                                if ((i + 1) % 3 == 0)
                                {
                                    grd1.BorderThickness = new Thickness(1, 1, 1, 1);
                                }
                                else
                                {
                                    grd1.BorderThickness = new Thickness(1, 1, 1, 0);
                                }
                            }
                        }
                    }
                    TextBlock txtbJian = CrowdEditCtl.FindName("txtbJian") as TextBlock;
                    if (txtbJian != null)
                    {
                        // The same handler takes both mouse presses and touches, so a count
                        // changes on the press itself; the handler marks the event handled.
                        txtbJian.MouseLeftButtonDown += CrowdCtlTxtbJian_MouseLeftButtonUp;
                        txtbJian.TouchDown += CrowdCtlTxtbJian_MouseLeftButtonUp;
                    }
                    TextBlock txtbJia = CrowdEditCtl.FindName("txtbJia") as TextBlock;
                    if (txtbJia != null)
                    {
                        txtbJia.MouseLeftButtonDown += CrowdCtlTxtbJia_MouseLeftButtonUp;
                        txtbJia.TouchDown += CrowdCtlTxtbJia_MouseLeftButtonUp;
                    }
                    WpRenqun.Children.Add(CrowdEditCtl);
                }
                // The total is recalculated after the new controls have rendered, because
                // gdRenqunAmount reads their count text blocks.
                grd_parentRenQun.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegategdRenqunAmount(gdRenqunAmount));
            }
            catch (Exception ex)
            {
                WriteLog("LoadRenQun出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Lowers one crowd's count by one. The count block is found by name through the StackPanel
        /// that holds the pressed text block, so the sender must sit directly in that panel;
        /// otherwise the cast yields null and the resulting error is logged without a change.
        /// </summary>
        private void CrowdCtlTxtbJian_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                TextBlock txtbCout = ((((sender as TextBlock).Parent) as StackPanel).FindName("txtbCout")) as TextBlock;
                if (txtbCout != null)
                {
                    // Decrementing never goes below 0. A count of 1 becomes 0, and so does any
                    // value under 1.
                    if (Double.Parse(txtbCout.Text) - 1 < 1)
                    {
                        txtbCout.Text = "0";
                    }
                    else
                    {
                        // Example: "3" becomes "2". A count of "1" takes the branch above and
                        // becomes "0", and "0" stays "0".
                        txtbCout.Text = (Double.Parse(txtbCout.Text) - 1).ToString();
                    }
                    // Recalculating after every change keeps lblRenQunSum and the deposit in step
                    // with the counts on screen.
                    grd_parentRenQun.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegategdRenqunAmount(gdRenqunAmount));
                }
            }
            catch (Exception ex)
            {
                WriteLog("CrowdCtlTxtbJian_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void CrowdCtlTxtbJia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                TextBlock txtbCout = ((((sender as TextBlock).Parent) as StackPanel).FindName("txtbCout")) as TextBlock;
                if (txtbCout != null)
                {
                    // The parsed value is written back with double.ToString, so a whole count
                    // stays whole-number text, for example "3" becomes "4". This handler sets no
                    // upper limit.
                    txtbCout.Text = (Double.Parse(txtbCout.Text) + 1).ToString();
                    grd_parentRenQun.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegategdRenqunAmount(gdRenqunAmount));
                }
            }
            catch (Exception ex)
            {
                WriteLog("CrowdCtlTxtbJia_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private delegate void delegategdRenqunAmount();
        /// <summary>
        /// Walks every crowd control in WpRenqun, adding its count to the guest total and count ×
        /// pricea to the amount. It then writes the amount to lblRenQunSum and, with deposits on,
        /// the deposit to yajin.
        /// </summary>
        private void gdRenqunAmount()
        {
            try
            {
                double renshu = 0;
                double amount = 0;
                for (int i = 0; i < WpRenqun.Children.Count; i++)
                {
                    // A child that is not a CrowdEditControl becomes null here and makes FindName
                    // throw, which the catch logs; the labels then keep their earlier values.
                    CrowdEditControl CrowdEditCtl = (WpRenqun.Children[i]) as CrowdEditControl;
                    TextBlock htCout = CrowdEditCtl.FindName("txtbCout") as TextBlock;
                    if (htCout != null)
                    {
                        renshu += Double.Parse(htCout.Text.ToString());
                        if (CrowdEditCtl.buffetpeoplesCls.specialoffer == 0)
                        {
                            // Both branches use pricea, so specialoffer does not change the amount
                            // shown. For example, 3 guests at 68.00 give 204.00.
                            amount += Double.Parse(htCout.Text.ToString()) * CrowdEditCtl.buffetpeoplesCls.pricea;
                        }
                        else
                        {
                            amount += Double.Parse(htCout.Text.ToString()) * CrowdEditCtl.buffetpeoplesCls.pricea;
                        }
                    }
                }
                // Example: crowds of 2 guests at 68.00 and 1 guest at 38.00 give 174.00.
                lblRenQunSum.Content = amount.ToString("F2");
                // The deposit is worked out only when isOpenDeposit is 1; otherwise yajin keeps
                // its current content.
                if (isOpenDeposit == 1)
                {
                    if (depositStatus == 1)
                    {
                        // depositStatus 1 means a deposit is already recorded, and that stored
                        // amount is shown instead of a recalculated one.
                        depositMoney = deposit_amount;
                    }
                    else
                    {
                        if (depositType == 0)
                        {
                            depositMoney = depositAmount;
                        }
                        else
                        {
                            // depositType 1 charges per guest across all crowds. For example, 5
                            // guests × 20.00 gives 100.00; type 0 is a flat depositAmount.
                            depositMoney = renshu * depositAmount;
                        }
                    }

                    // yajin shows a resource prefix followed by depositMoney with two decimals.
                    yajin.Content = Application.Current.FindResource("m_202201110942").ToString() + depositMoney.ToString("f2");
                }
            }
            catch (Exception ex)
            {
                WriteLog("gdOrderCount出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private delegate void delegateLoadRenqunRemark(List<dictionary> JsonModellist);
        /// <summary>
        /// Fills WPgdRQ with one 120 × 50 ContentViewControl per reason entry and tags each with a
        /// RemarkClass built from dnid and dnname. renQunQuedingClick later reads ContentValue from
        /// the checked ones.
        /// </summary>
        private void LoadGridRenQunRemark(List<dictionary> JsonModellist)
        {
            try
            {
                WPgdRQ.Children.Clear();
                RemarkClass remarkcls = null;
                int Count = JsonModellist.Count;
                if (Count > 0)
                {
                    // The loop counts from 1 to Count and reads index i - 1, so each entry is
                    // shown once and an empty list adds nothing.
                    for (int i = 1; i <= Count; i++)
                    {
                        remarkcls = new RemarkClass();
                        remarkcls.remarkid = JsonModellist[i - 1].dnid;
                        remarkcls.remarkname = JsonModellist[i - 1].dnname;
                        ContentViewControl ctrGiveRemarkcon = new ContentViewControl(120, 50, remarkcls.remarkname, 18, "#333333");
                        ctrGiveRemarkcon.Tag = remarkcls;
                        // Mouse and touch both run the same selection handler.
                        ctrGiveRemarkcon.MouseLeftButtonDown += ctrGiveRemarkcon_MouseDown;
                        ctrGiveRemarkcon.TouchDown += ctrGiveRemarkcon_MouseDown;
                        ctrGiveRemarkcon.Margin = new Thickness(5, 0, 0, 20);
                        WPgdRQ.Children.Add(ctrGiveRemarkcon);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadGridRenQunRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Makes the pressed reason the only checked one by unchecking every control in WPgdRQ and
        /// then checking the sender. It also clears dishesEditorFromcls.remark.
        /// </summary>
        private void ctrGiveRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ContentViewControl con = sender as ContentViewControl;
                if (con != null)
                {
                    dishesEditorFromcls.remark = "";
                    for (int i = 0; i < WPgdRQ.Children.Count; i++)
                    {
                        ContentViewControlService.UnCheck(WPgdRQ.Children[i] as ContentViewControl);
                    }
                    ContentViewControlService.CheckGreen(con);
                }
            }
            catch (Exception ex)
            {
                WriteLog("ctrGiveRemarkcon_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes the focused box the target of KeyBoardForMember_KeyClick.
        /// </summary>
        private void lingdianMemberNo_GotFocus(object sender, RoutedEventArgs e)
        {
            txtInput = sender as TextBox;
            // Focus always resets the box to the server's guest count, so a value typed before
            // focus was lost is discarded.
            txtInput.Text = buffettablebillqueryCls[0].membernum.ToString();
            // Focus and SelectAll are queued at Background priority so they run after the current
            // focus change completes, leaving the whole count selected for the next key to
            // replace.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                   (Action)(() =>
                   {
                       System.Windows.Input.Keyboard.Focus(txtInput);
                       txtInput.SelectAll();
                   }));
        }

        /// <summary>
        /// Filters the characters typed into the lingdian guest count. A read-only box returns at
        /// once without filtering.
        /// </summary>
        private void lingdianMemberNo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (lingdianMemberNo.IsReadOnly)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(e.Text))
                {
                    if (!Patterns.IsNumberNoSign(e.Text))
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Theformatofthenumberofguestsisincorrect").ToString()).show();
                        // A bad character clears the whole box and not only the rejected input,
                        // and the input is marked handled so it is not inserted.
                        lingdianMemberNo.Text = "";
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        return;
                    }
                    else if (e != null)
                    {
                        e.Handled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("lingdianMemberNo_PreviewTextInput出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Swallowing the press keeps the click from moving the caret, and focusing the box runs
        /// lingdianMemberNo_GotFocus, which resets and selects the text.
        /// </summary>
        private void lingdianMemberNo_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Applies the member keyboard's keys to txtInput. An empty Num returns before the key type
        /// is looked at, so even DeleteAll needs a non-empty Num to act.
        /// </summary>
        private void KeyBoardForMember_KeyClick(object sender, CalculatorArgs e)
        {

            if (txtInput != null)
            {
                int index;
                string value = e.Num;

                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if ((e.KeyType == CalculatorKeyType.Num) || (e.KeyType == CalculatorKeyType.Letter) || (e.KeyType == CalculatorKeyType.Point))
                {
                    index = txtInput.SelectionStart;
                    // Typed text replaces the current selection at the caret, and the caret then
                    // moves past the inserted text.
                    txtInput.Text = txtInput.Text.Substring(0, index) + value + txtInput.Text.Substring(index + txtInput.SelectedText.Length);
                    // Example: text "12" with the caret at 1 and key "5" gives "152" with the
                    // caret at 2.
                    index += value.Length;

                    txtInput.Select(index, 0);
                }
                else if (e.KeyType == CalculatorKeyType.Delete)
                {
                    // Delete removes one character before the caret and ignores any selection.
                    // Example: "152" with the caret at 2 becomes "12" with the caret at 1; at
                    // position 0 nothing happens.
                    index = txtInput.SelectionStart;
                    if (index == 0)
                    {
                        return;
                    }
                    txtInput.Text = txtInput.Text.Substring(0, index - 1) + txtInput.Text.Substring(index);
                    index--;

                    txtInput.Select(index, 0);
                }
                else if (e.KeyType == CalculatorKeyType.DeleteAll)
                {
                    // DeleteAll empties the box.
                    txtInput.Clear();
                }

            }
        }

        /// <summary>
        /// Runs when a shown service fee box gets focus. With ModifyServiceCharge the box becomes
        /// the calculator target and, unless the full keyboard is on, the calculator opens under
        /// it; without that privilege an authorisation dialog has to succeed first.
        /// </summary>
        private void Txt_Service_GotFocus(object sender, RoutedEventArgs e)
        {
            bool modifyServiceChargeFlag = APICommons.ValidatePrivilege("ModifyServiceCharge");
            if (modifyServiceChargeFlag)
            {
                txt_Input = (sender as TextBox);
                txt_Input.SelectAll();
                // Detaching Txt_Input_PreviewMouseDown, if it is attached, lets later clicks reach
                // the box normally while it is being edited.
                txt_Input.PreviewMouseDown -= Txt_Input_PreviewMouseDown;
                if (!Public.isFullKeyboard)
                {
                    //求出输入框相对屏幕的坐标
                    Point empty = new Point(0, 0);
                    Point empty1 = this.txt_service.TranslatePoint(empty, this.grd_parent);

                    double mtWidth = this.txt_service.ActualWidth;
                    double mtHeight = this.txt_service.ActualHeight;

                    cal_tableOpr.Visibility = Visibility.Visible;
                    // The calculator's margin is measured in grd_parent coordinates: left is X −
                    // width + 50 and top is just below the box. Example: a box at X 600, Y 300,
                    // 200 wide and 40 high puts the calculator at left 450 and top 340.
                    cal_tableOpr.Margin = new Thickness(empty1.X - mtWidth + 50, empty1.Y + mtHeight, 0, -500);
                }
            }
            else
            {
                // After authorisation, the authorising number is stored under whichever fee unit
                // the label currently shows, yuan or percent.
                bool authorized = Authorize(1, "ModifyServiceCharge");
                if (authorized)
                {
                    // If the label matches neither unit text, the authorisation is still accepted
                    // but no accredit number is stored.
                    string lbl_servicename = lbl_service.Content.ToString();
                    if (!string.IsNullOrEmpty(lbl_servicename) && lbl_servicename == Application.Current.TryFindResource("str_Yuan").ToString())
                    {
                        serviceaccredit = AuthorizationReturnsCls.accreditNo;
                    }
                    else if (!string.IsNullOrEmpty(lbl_servicename) && lbl_servicename == "%")
                    {
                        serviceproportionaccredit = AuthorizationReturnsCls.accreditNo;
                    }
                    txt_Input = (sender as TextBox);
                    txt_Input.SelectAll();
                    txt_Input.PreviewMouseDown -= Txt_Input_PreviewMouseDown;
                    if (!Public.isFullKeyboard)
                    {
                        //求出输入框相对屏幕的坐标
                        Point empty = new Point(0, 0);
                        Point empty1 = this.txt_service.TranslatePoint(empty, this.grd_parent);

                        double mtWidth = this.txt_service.ActualWidth;
                        double mtHeight = this.txt_service.ActualHeight;

                        cal_tableOpr.Visibility = Visibility.Visible;
                        cal_tableOpr.Margin = new Thickness(empty1.X - mtWidth + 50, empty1.Y + mtHeight, 0, -500);
                    }
                }
                else
                {
                    // If authorisation is refused, focus moves to the zero-size txt_focus so the
                    // fee box cannot be edited without a new GotFocus.
                    txt_focus.Focus();
                }
            }

        }


        /// <summary>
        /// Swallows the press and focuses the box, so the click does not move the caret.
        /// </summary>
        private void Txt_Input_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();

        }

        /// <summary>
        /// Runs when a shown tea fee box gets focus. With ModifyTeaFee and the full keyboard on,
        /// nothing happens here and txt_Input keeps its previous target; without the full keyboard
        /// the box becomes the target and the calculator opens under it.
        /// </summary>
        private void txt_tea_GotFocus(object sender, RoutedEventArgs e)
        {
            bool modifyTeaFeeFlag = APICommons.ValidatePrivilege("ModifyTeaFee");
            if (modifyTeaFeeFlag)
            {
                if (!Public.isFullKeyboard)
                {
                    txt_Input = (sender as TextBox);
                    txt_Input.SelectAll();
                    txt_Input.PreviewMouseDown -= Txt_Input_PreviewMouseDown;
                    if (!Public.isFullKeyboard)
                    {
                        //求出输入框相对屏幕的坐标
                        Point empty = new Point(0, 0);
                        Point empty1 = this.txt_tea.TranslatePoint(empty, this.grd_parent);
                        double mtWidth = this.txt_tea.ActualWidth;
                        double mtHeight = this.txt_tea.ActualHeight;
                        cal_tableOpr.Visibility = Visibility.Visible;
                        // On this path the calculator's left edge is X − width − 50, while the
                        // authorised path below uses X − width. Example: a box at X 600 that is
                        // 200 wide gives left 350 here and 400 below.
                        cal_tableOpr.Margin = new Thickness(empty1.X - mtWidth - 50, empty1.Y + mtHeight, 0, -500);
                    }
                }
            }
            else
            {
                // Type 1 marks an input-box authorisation. On success the granting employee's
                // number becomes teaaccredit and is sent with the tea price.
                bool authorized = Authorize(1, "ModifyTeaFee");
                if (authorized)
                {
                    teaaccredit = AuthorizationReturnsCls.accreditNo;
                    txt_Input = (sender as TextBox);
                    txt_Input.SelectAll();
                    txt_Input.PreviewMouseDown -= Txt_Input_PreviewMouseDown;
                    if (!Public.isFullKeyboard)
                    {
                        //求出输入框相对屏幕的坐标
                        Point empty = new Point(0, 0);
                        Point empty1 = this.txt_tea.TranslatePoint(empty, this.grd_parent);
                        double mtWidth = this.txt_tea.ActualWidth;
                        double mtHeight = this.txt_tea.ActualHeight;
                        cal_tableOpr.Visibility = Visibility.Visible;
                        cal_tableOpr.Margin = new Thickness(empty1.X - mtWidth, empty1.Y + mtHeight, 0, -500);
                    }
                }
                else
                {
                    // On refusal focus moves to txt_focus, whose GotFocus restores the waiter name
                    // if txtWaiter is empty.
                    txt_focus.Focus();
                }
            }
        }


        //加载服务员列表
        private void ApiGetEp()
        {
            // Reads the cached employee list and shows it. listEmp keeps it as the base that
            // SearchEmp filters and that an empty search restores.
            List<employees> arrayEP = BasicsStaticInformationClass.userInfoList;
            listEmp = arrayEP;
            ShowEmp(arrayEP);
        }
        private void ShowEmp(List<employees> listEmp)
        {
            // An empty list leaves lstbo_useep without an ItemsSource.
            if (listEmp.Count > 0)
            {
                lstbo_useep.ItemsSource = listEmp;
                lstbo_useep.SelectedValuePath = "epno";
                lstbo_useep.DisplayMemberPath = "epname";
            }
        }

        /// <summary>
        /// Filters listEmp by substring on epenname or epno. Contains is case-sensitive, and
        /// txtWaiter_TextChanged upper-cases the search text before calling it. With matches, the
        /// list box shows only them; with none, its items stay as they were and an empty list is
        /// returned.
        /// </summary>
        private List<employees> SearchEmp(string empno)
        {
            List<employees> lists = new List<employees>();

            //模糊查询
            lists = listEmp.FindAll(o => o.epenname.Contains(empno) || o.epno.Contains(empno));

            //数据赋值
            if (lists.Count() > 0)
            {
                lstbo_useep.ItemsSource = lists;
                lstbo_useep.DisplayMemberPath = "epname";
                lstbo_useep.SelectedValuePath = "epno";
                return lists;
            }
            return lists;
        }

        private List<employees> SearchEmpById(int useepid)
        {
            List<employees> lists = new List<employees>();

            // Looks for an exact epid match. With one, the list selects the employee by epno and
            // txtWaiter shows the name; with none, it returns null and changes nothing.
            lists = listEmp.FindAll(o => o.epid == useepid);

            //数据赋值
            if (lists.Count() > 0)
            {
                lstbo_useep.SelectedValue = lists[0].epno;
                txtWaiter.Text = lists[0].epname;
                return lists;
            }
            return null;
        }

        /// <summary>
        /// Toggles the waiter list for users with ModifiedWaiter. Showing the list sets sanjiao.png
        /// and hiding it sets sanjiao_up.png; without the privilege only a toast appears.
        /// </summary>
        private void img_select_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (APICommons.ValidatePrivilege("ModifiedWaiter"))
            {
                if (list_panel.Visibility == Visibility.Hidden)
                {
                    list_panel.Visibility = Visibility.Visible;//显示服务员列表
                    string url = @"pack://application:,,,/PelvaVia.Catering.Images;component/Public/sanjiao.png";
                    img_select.Source = new BitmapImage(new Uri(url));
                }
                else
                {
                    list_panel.Visibility = Visibility.Hidden;//隐藏服务员列表
                    string url = @"pack://application:,,,/PelvaVia.Catering.Images;component/Public/sanjiao_up.png";
                    img_select.Source = new BitmapImage(new Uri(url));
                }
            }
            else
            {
                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Youhavenoauthoritytomodifytheattendant").ToString()).show();
            }
        }

        private void txtWaiter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Search runs only after txtWaiter has had focus; that prevents constructor text
            // assignments such as SearchEmpById from filtering the list.
            if (searchtype != 1)
            {
                return;
            }
            // Example: typing "ab" searches for "AB" in epno and epenname.
            string txt = txtWaiter.Text.ToString().ToUpper();

            //txt不为空 模糊搜索
            if (!string.IsNullOrWhiteSpace(txt))
            {
                // With no match the list keeps its last items and the panel is left as it is.
                if (SearchEmp(txt).Count() <= 0)
                {
                    return;
                }
                else
                {
                    list_panel.Visibility = Visibility.Visible;
                    string url = @"pack://application:,,,/PelvaVia.Catering.Images;component/Public/sanjiao_up.png";
                    img_select.Source = new BitmapImage(new Uri(url));
                }
            }
            else//如果txtEmpno内部没有任何值时恢复所有的服务员
            {
                lstbo_useep.ItemsSource = listEmp;
                lstbo_useep.DisplayMemberPath = "epname";
                lstbo_useep.SelectedValuePath = "epno";
                list_panel.Visibility = Visibility.Visible;
                string url = @"pack://application:,,,/PelvaVia.Catering.Images;component/Public/sanjiao_up.png";
                img_select.Source = new BitmapImage(new Uri(url));
            }
        }

        /// <summary>
        /// Turns on searching (searchtype 1) and records the keyboard mode in Uid, "0" with the
        /// full keyboard and "1" without. With ModifiedWaiter it empties the box and sets dark text
        /// so the user can type a search.
        /// </summary>
        private void txtWaiter_GotFocus(object sender, RoutedEventArgs e)
        {
            searchtype = 1;
            if (Public.isFullKeyboard)
            {
                txtWaiter.Uid = "0";
            }
            else
            {
                txtWaiter.Uid = "1";
            }
            if (APICommons.ValidatePrivilege("ModifiedWaiter"))
            {
                txtWaiter.Text = "";
                txtWaiter.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
                // The handler is added on every GotFocus and removed on selection, so it can be
                // attached more than once before a choice is made.
                txtWaiter.TextChanged += new TextChangedEventHandler(txtWaiter_TextChanged);
            }
            else
            {
                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Youhavenoauthoritytomodifytheattendant").ToString()).show();
            }
        }


        //选择的服务员改变
        private void lstbo_useep_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Unsubscribing first stops the name written back below from triggering another
            // search.
            this.txtWaiter.TextChanged -= txtWaiter_TextChanged;
            if (lstbo_useep.SelectedIndex >= 0)
            {
                // SelectedValue is the employee's epno because SelectedValuePath is set to it.
                useepno = lstbo_useep.SelectedValue.ToString();
                // SearchEmp matches by substring, so [0] is the first employee whose number or
                // English name contains useepno, not necessarily an exact match.
                txtWaiter.Text = SearchEmp(useepno)[0].epname;
                // The SearchEmp call above also narrows the list's items to those matching useepno
                // before the panel is hidden.
                list_panel.Visibility = Visibility.Hidden;
                string url = @"pack://application:,,,/PelvaVia.Catering.Images;component/Public/sanjiao_up.png";
                img_select.Source = new BitmapImage(new Uri(url));
            }
            else if (lstbo_useep.SelectedIndex < 0)
            {
                // With nothing selected, the selection falls back to the logged-in user's own
                // entry.
                lstbo_useep.SelectedValue = SearchEmp(Public.LoginNo)[0].epno;
            }
        }


        /// <summary>
        /// Runs when focus is parked on txt_focus. If the waiter box was left empty, the last
        /// picked waiter is put back.
        /// </summary>
        private void txt_focus_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtWaiter.Text.ToString() == "")
            {
                lstbo_useep.SelectedValue = useepno;
                txtWaiter.Text = SearchEmp(useepno)[0].epname;
            }
        }
        /// <summary>
        /// Cancel reports no change and closes with DialogResult false.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            // Cancel notifies with -1, -1, which subscribers take as "no fee change". The event
            // must have a subscriber here.
            OnSuccessed(-1, -1);
            this.DialogResult = false;
            Close();
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled so a double tap cannot submit twice. Every exit path below
            // must re-enable it or close the window.
            btn_ok.IsEnabled = false;
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                switch (Public.choosedishesflag)
                {
                    case 0:
                        // Both fees start at 0, so a hidden fee is reported as 0 through
                        // OnSuccessed.
                        double teaFei = 0;
                        double serviceFei = 0;
                        // A waiter needs both a selected value in the list and a non-empty name in
                        // txtWaiter.
                        if (lstbo_useep.SelectedValue == null)
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleasechooseattendant").ToString()).show();
                            btn_ok.IsEnabled = true;
                            return;
                        }
                        if (txtWaiter.Text == "")
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleasechooseattendant").ToString()).show();
                            btn_ok.IsEnabled = true;
                            return;
                        }
                        // The guest count must be non-empty and pass ValidateUtil.IsNumber; on
                        // failure the box gets focus and btn_ok is re-enabled.
                        if (string.IsNullOrWhiteSpace(txtMember.Text) || !ValidateUtil.IsNumber(txtMember.Text))
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberofguests").ToString()).show();
                            txtMember.Focus();
                            btn_ok.IsEnabled = true;
                            return;
                        }
                        // Guest counts are capped at 999, and the field is cleared so that it has
                        // to be re-entered.
                        if (int.Parse(txtMember.Text.Trim()) > 999)
                        {
                            SimpleReminder simple = new SimpleReminder(Application.Current.TryFindResource("str_PersonCount").ToString(), 2);
                            simple.ShowDialog();
                            this.txtMember.Text = "";
                            btn_ok.IsEnabled = true;
                            return;
                        }
                        // The table count must be non-empty and pass ValidateUtil.IsNumber before
                        // it is parsed further down.
                        if (TxtTableNum.Text.ToString().Trim() == "" || TxtTableNum.Text.ToString().Trim() == null)
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthenumberoftables").ToString()).show();
                            TxtTableNum.Focus();
                            btn_ok.IsEnabled = true;
                            return;
                        }
                        if (!ValidateUtil.IsNumber(TxtTableNum.Text.ToString().Trim()))
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthecorrectnumberoftables").ToString()).show();
                            TxtTableNum.Focus();
                            btn_ok.IsEnabled = true;
                            return;
                        }
                        // More than 20 guests or more than one table needs an explicit
                        // confirmation; choosing the first (error) option aborts.
                        if (Convert.ToDecimal(txtMember.Text) > 20 || Convert.ToDecimal(TxtTableNum.Text.ToString().Trim()) > 1)
                        {
                            // Example: 8 guests at 2 tables asks for confirmation, while 20 guests
                            // at 1 table does not, because both limits are strict.
                            if (!new BlackMsgBox(Application.Current.TryFindResource("str_Pleaseconfirmthenumberofgueststhenumberoftables").ToString(), string.Format(Application.Current.TryFindResource("str_0people1table").ToString(), txtMember.Text.ToString(), TxtTableNum.Text.ToString()), Application.Current.TryFindResource("str_Error").ToString(), Application.Current.TryFindResource("str_Correct").ToString())
                            {
                                ShowInTaskbar = false,
                                Owner = this,
                            }.ShowDialog().Value)
                            {
                                btn_ok.IsEnabled = true;
                                return;
                            }
                        }
                        // The request is filled only after every check above has passed.
                        UpdateTableBillRequest utb = new UpdateTableBillRequest();
                        if (editTeaFlag == 1)
                        {
                            // An empty or non-numeric tea value stops the save with focus on
                            // txt_tea.
                            if (string.IsNullOrWhiteSpace(txt_tea.Text.ToString()))
                            {
                                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Theseatfeecannotbeempty").ToString()).show();
                                txt_tea.Focus();
                                btn_ok.IsEnabled = true;
                                return;
                            }
                            if (!ValidateUtil.IsDecimal(txt_tea.Text.ToString().Trim()) && !ValidateUtil.IsNumber(txt_tea.Text.ToString().Trim()))
                            {
                                Toast.makeText(GrdMsgShow, tb_tea.Text.ToString() + Application.Current.TryFindResource("str_Theformatisincorrect").ToString()).show();
                                txt_tea.Focus();
                                btn_ok.IsEnabled = true;
                                return;
                            }
                            // Example: "12.50" gives teaFei 12.5, sent as teaPrice and reported
                            // through OnSuccessed.
                            teaFei = Convert.ToDouble(txt_tea.Text.ToString().Trim());
                            utb.teaPrice = teaFei;
                        }

                        if (editServiceFlag == 1)
                        {
                            if (string.IsNullOrWhiteSpace(txt_service.Text.ToString()))
                            {
                                Toast.makeText(GrdMsgShow, string.Format(Application.Current.TryFindResource("str_Pleaseenter0").ToString(), tb_service.Text.ToString())).show();
                                txt_service.Focus();
                                btn_ok.IsEnabled = true;
                                return;
                            }
                            if (!ValidateUtil.IsDecimal(txt_service.Text.ToString().Trim()) && !ValidateUtil.IsNumber(txt_service.Text.ToString().Trim()))
                            {
                                Toast.makeText(GrdMsgShow, string.Format(Application.Current.TryFindResource("str_The0formatisincorrect").ToString(), tb_service.Text.ToString())).show();
                                txt_service.Focus();
                                btn_ok.IsEnabled = true;
                                return;
                            }
                            // serviceFei is reported through OnSuccessed in whichever unit the box
                            // holds.
                            serviceFei = Convert.ToDouble(txt_service.Text.ToString().Trim());
                            // Tag 2 means a fixed amount and goes to servicePrice; Tag 1 means a
                            // percentage and goes to serviceproportion.
                            if (txt_service.Tag.ToString() == "2")
                            {
                                utb.servicePrice = serviceFei;
                            }
                            else if (txt_service.Tag.ToString() == "1")
                            {
                                utb.serviceproportion = serviceFei;
                            }
                        }
                        // epno is the user at the till; useEpNo is the waiter chosen in the list.
                        utb.epno = Public.LoginNo;
                        utb.member = int.Parse(txtMember.Text);
                        utb.message = txtMessage.Text;
                        utb.tableNo = deskClass.strTableNo;
                        utb.useEpNo = lstbo_useep.SelectedValue.ToString();
                        utb.tables = int.Parse(TxtTableNum.Text);
                        // Each fee sends the employee number that authorised its edit, which
                        // defaults to the logged-in user when no authorisation was needed.
                        utb.serviceproportionaccredit = serviceproportionaccredit;
                        utb.serviceaccredit = serviceaccredit;
                        utb.teaaccredit = teaaccredit;
                        // orderTag is whatever the tag label shows, which tagSearch_Click may have
                        // changed.
                        utb.orderTag = txtTagName.Content.ToString();
                        try
                        {
                            // A non-zero code or null result shows the server's message; any
                            // exception from the call shows a generic failure. Both leave the
                            // dialog open with the button enabled again.
                            ApiModel result = new TableService().UpdateTableInfo(utb, true);
                            if (result == null || result.code != "0")
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK)
                                {
                                    Owner = this,
                                    ShowInTaskbar = false
                                }.ShowDialog();
                                btn_ok.IsEnabled = true;
                                return;
                            }

                            // Only the table path reports real fee values; every buffet path and
                            // cancel report -1, -1.
                            OnSuccessed(teaFei, serviceFei);
                            this.DialogResult = true;
                            Close();
                        }
                        catch (Exception)
                        {
                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Theoperationfailedpleasetryagain").ToString(), MsgBoxButton.OK)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            }.ShowDialog();
                            btn_ok.IsEnabled = true;
                            return;
                        }
                        btn_ok.IsEnabled = true;
                        break;
                    case 1:
                    case 2:
                        // The buffet branch depends on the table's loaded status and on which
                        // panel is visible: lingdian for a plain guest count, zizhu for packages
                        // and crowds.
                        if (buffettablebillqueryCls[0].status == 1)
                        {
                            if (gdlingdian.Visibility == Visibility.Visible)
                            {
                                if (lingdianMemberNo.Text == "")
                                {
                                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Thenumberofguestcantbeempty").ToString()).show();
                                    lingdianMemberNo.Focus();
                                    btn_ok.IsEnabled = true;
                                    return;
                                }
                                // A leading '.' is rejected even if Patterns.IsNumber accepts it,
                                // and int.Parse below needs a whole number.
                                if (!Patterns.IsNumber(lingdianMemberNo.Text) || lingdianMemberNo.Text.ToString().StartsWith("."))
                                {
                                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Thenumberformatofguestsisincorrect").ToString()).show();
                                    lingdianMemberNo.Focus();
                                    btn_ok.IsEnabled = true;
                                    return;
                                }
                                if (int.Parse(lingdianMemberNo.Text.Trim()) > 999)
                                {
                                    SimpleReminder simple = new SimpleReminder(Application.Current.TryFindResource("str_PersonCount").ToString(), 2);
                                    simple.ShowDialog();
                                    this.lingdianMemberNo.Text = "";
                                    btn_ok.IsEnabled = true;
                                    return;
                                }

                                // Saving the à la carte guest count passes an empty reason and
                                // grantor, so the login user is recorded as grantor; ResultCode
                                // stays 0.
                                if (posbuffetTablebillEdit("", ""))
                                {
                                    OnSuccessed(-1, -1);
                                    this.DialogResult = true;
                                    Close();
                                }
                                else
                                {
                                    btn_ok.IsEnabled = true;
                                    return;
                                }
                            }
                            else if (gdzizhu.Visibility == Visibility.Visible)
                            {
                                // Status 1 with the package panel visible moves the table to the
                                // checked package; jianFlag is not used on this path.
                                bool jianFlag = false;
                                if (CheckCanBiaoRenQun(out jianFlag) > 0)
                                {
                                    ModeChangeToMealMarkRequest req = new ModeChangeToMealMarkRequest();
                                    req.tableno = deskClass.strTableNo;
                                    req.epno = Public.LoginNo;
                                    mealmarkdishesCls mealmarkdishes = new mealmarkdishesCls();
                                    // The checked package must exist. If none has been checked,
                                    // this access throws and the outer catch logs it and
                                    // re-enables btn_ok.
                                    mealmarkdishes.dishesid = GetBuffetstandardCls.dishesid;
                                    mealmarkdishes.dishesname = GetBuffetstandardCls.dishesname;
                                    mealmarkdishes.crowdlist = new List<PelvaVia.Catering.Models.Requests.crowd>();
                                    foreach (CrowdEditControl buffetrenqun in WpRenqun.Children)
                                    {
                                        if (buffetrenqun != null)
                                        {
                                            TextBlock txtbCout = buffetrenqun.FindName("txtbCout") as TextBlock;
                                            // Each crowd's count is parsed with int.Parse, so the
                                            // + and − handlers must keep txtbCout as whole
                                            // numbers.
                                            mealmarkdishes.crowdlist.Add(new PelvaVia.Catering.Models.Requests.crowd() { crowdid = buffetrenqun.buffetpeoplesCls.peopleid, price = buffetrenqun.buffetpeoplesCls.price, memberprice = buffetrenqun.buffetpeoplesCls.memberprice, count = int.Parse(txtbCout.Text.ToString()), peoplename = buffetrenqun.buffetpeoplesCls.peoplename });
                                        }
                                    }
                                    req.mealmarkdishes = mealmarkdishes;
                                    ApiModel result = new BuffetService().ModeChangeToMealMark(req, true);
                                    if (result != null && result.code == "0")
                                    {
                                        // ResultCode 2 marks a switch from à la carte to buffet. 1
                                        // marks buffet to à la carte, and 3 marks a buffet package
                                        // change.
                                        ResultCode = 2;
                                        OnSuccessed(-1, -1);
                                        this.DialogResult = true;
                                        Close();
                                    }
                                    else
                                    {
                                        // A failed switch shows the server message and leaves the
                                        // dialog open.
                                        SimpleReminder simple = new SimpleReminder(result?.msg, 2);
                                        simple.ShowDialog();
                                        btn_ok.IsEnabled = true;
                                        return;
                                    }
                                }
                            }
                        }
                        else if (buffettablebillqueryCls[0].status == 2)
                        {
                            if (gdzizhu.Visibility == Visibility.Visible)
                            {
                                bool jianFlag = false;
                                // Status 2 with the package panel needs a positive guest total;
                                // then a package change or crowd edit is saved through
                                // renQunQuedingClick.
                                if (CheckCanBiaoRenQun(out jianFlag) > 0)
                                {
                                    // A package change counts as a fresh entry, so jianFlag is
                                    // cleared and no reduction reason or freefoodDelete
                                    // authorisation is asked for, even if counts went down.
                                    if (buffettablebillqueryCls[0].mealmarkid != GetBuffetstandardCls.dishesid)
                                    {
                                        ResultCode = 3;
                                        jianFlag = false;
                                    }
                                    // renQunQuedingClick may only show the reason panel and return
                                    // false; the button is then re-enabled for the next confirm.
                                    if (renQunQuedingClick(jianFlag))
                                    {
                                        OnSuccessed(-1, -1);
                                        this.DialogResult = true;
                                        Close();
                                    }
                                    else
                                    {
                                        btn_ok.IsEnabled = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    btn_ok.IsEnabled = true;
                                    return;
                                }
                            }
                            else if (gdlingdian.Visibility == Visibility.Visible)
                            {
                                // Status 2 with the guest-count panel moves the table from
                                // packages back to a plain count, using the typed count in
                                // MealmarkModeChange.
                                if (lingdianMemberNo.Text == "")
                                {
                                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Thenumberofguestcantbeempty").ToString()).show();
                                    lingdianMemberNo.Focus();
                                    btn_ok.IsEnabled = true;
                                    return;
                                }
                                if (!Patterns.IsNumber(lingdianMemberNo.Text) || lingdianMemberNo.Text.ToString().StartsWith("."))
                                {
                                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Thenumberformatofguestsisincorrect").ToString()).show();
                                    lingdianMemberNo.Focus();
                                    btn_ok.IsEnabled = true;
                                    return;
                                }
                                if (int.Parse(lingdianMemberNo.Text.Trim()) > 999)
                                {
                                    SimpleReminder simple = new SimpleReminder(Application.Current.TryFindResource("str_PersonCount").ToString(), 2);
                                    simple.ShowDialog();
                                    this.lingdianMemberNo.Text = "";
                                    btn_ok.IsEnabled = true;
                                    return;
                                }

                                ApiModel result = new BuffetService().MealmarkModeChange(deskClass.strTableNo, Public.LoginNo, int.Parse(lingdianMemberNo.Text.Trim()), true);
                                if (result != null && result.code == "0")
                                {
                                    ResultCode = 1;
                                    OnSuccessed(-1, -1);
                                    this.DialogResult = true;
                                    Close();
                                }
                                else
                                {
                                    SimpleReminder simple = new SimpleReminder(result?.msg, 2);
                                    simple.ShowDialog();
                                    btn_ok.IsEnabled = true;
                                    return;
                                }


                            }
                        }
                        // Paths that neither closed nor returned end here with the button enabled
                        // again.
                        btn_ok.IsEnabled = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the handler is logged and the button is re-enabled, so the user
                // can try again.
                WriteLog("queding_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                btn_ok.IsEnabled = true;
                return;
            }
        }
        /// <summary>
        /// anyCountReduced is true when any crowd count fell below its loaded value; the caller uses it to
        /// demand a reason.
        /// </summary>
        private int CheckCanBiaoRenQun(out bool anyCountReduced)
        {
            try
            {
                // Example: loaded counts 4 and 2, now 3 and 5: the total 8 is returned and
                // anyCountReduced is true because the first crowd fell from 4 to 3.
                int renshu = 0;
                anyCountReduced = false;
                // foreach casts every child to CrowdEditControl; any other child type throws and
                // the catch returns 0.
                foreach (CrowdEditControl buffetrenqun in WpRenqun.Children)
                {
                    if (buffetrenqun != null)
                    {
                        TextBlock txtbCout = buffetrenqun.FindName("txtbCout") as TextBlock;
                        if (txtbCout != null)
                        {
                            // The total is checked below so that a buffet table cannot be saved
                            // with zero guests. The return value doubles as the pass flag: greater
                            // than zero means valid.
                            renshu += int.Parse(txtbCout.Text.ToString());
                        }
                        // A crowd counts as reduced when its current count is below peoplenum as
                        // loaded, so one lower crowd is enough to require a reason even if the
                        // total rose.
                        if ((int.Parse(txtbCout.Text.ToString()) - buffetrenqun.buffetpeoplesCls.peoplenum) < 0)
                        {
                            if (!anyCountReduced)
                            {
                                anyCountReduced = true;
                            }
                        }
                    }
                }

                // Zero or fewer guests fails with a toast, and callers treat the 0 return as
                // "stop".
                if (renshu <= 0)
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Thenumberofguestscannotbe0").ToString()).show();
                    return 0;
                }
                else
                {
                    return renshu;
                }
            }
            catch (Exception ex)
            {
                // On an exception no toast is shown; the caller just sees 0 and stops.
                WriteLog("CheckCanBiaoRenQun出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                anyCountReduced = false;
                return 0;
            }
        }
        /// <summary>
        /// Saves status 2 crowd edits. Without a reduction it posts at once with no reason; with
        /// one it asks for a reason and, lacking freefoodDelete, an authorisation before posting. A
        /// false return keeps the dialog open.
        /// </summary>
        private bool renQunQuedingClick(bool jianFlag)
        {
            try
            {
                // The first confirm with a reduced crowd only swaps in the reason panel and
                // returns false, so btn_ok is re-enabled. The save happens on the next confirm,
                // once grdRenQunRemark is visible.
                if (grdRenQunRemark.Visibility != Visibility.Visible && jianFlag)
                {
                    grdRenQunRemark.Visibility = Visibility.Visible;
                    grd_parentRenQun.Visibility = Visibility.Hidden;
                    return false;
                }
                else
                {
                    // From here on the panel has been shown or nothing was reduced, and the reason
                    // is built only when counts went down.
                    string renqunRemak = "";
                    if (jianFlag)
                    {
                        // All checked reasons are joined without a separator.
                        // ctrGiveRemarkcon_MouseDown leaves only one checked at a time, so in
                        // practice this is a single reason.
                        for (int i = 1; i <= WPgdRQ.Children.Count; i++)
                        {
                            ContentViewControl child1 = WPgdRQ.Children[i - 1] as ContentViewControl;
                            if (ContentViewControlService.IsChecked(child1))
                            {
                                renqunRemak = renqunRemak + child1.ContentValue;
                            }
                        }
                        // With no reason checked the reason panel stays up, and the user must pick
                        // one and confirm again.
                        if (renqunRemak.Equals(""))
                        {
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Nochoosethereasonofbuffetguestreduction").ToString()).show();
                            return false;
                        }
                    }
                    if (jianFlag)
                    {
                        // A user holding freefoodDelete saves directly and the grant number
                        // defaults to their own login. Otherwise an authorising user's number from
                        // AuthorizationWindow is sent.
                        bool freefoodDeleteFlag = APICommons.ValidatePrivilege("freefoodDelete");
                        if (freefoodDeleteFlag)
                        {
                            if (posbuffetTablebillEdit(renqunRemak, ""))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        // Type 2 marks a click-event authorisation; the authoriser's number is
                        // passed as grantepno.
                        bool authorized = Authorize(2, "freefoodDelete");
                        if (authorized)
                        {
                            if (posbuffetTablebillEdit(renqunRemak, AuthorizationReturnsCls.accreditNo))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // A refused authorisation moves focus to txt_focus and returns false,
                            // so nothing is saved.
                            txt_focus.Focus();
                            return false;
                        }
                    }
                    else if (posbuffetTablebillEdit(renqunRemak, ""))
                    {
                        return true;

                    }
                }
                return false;

            }
            catch (Exception ex)
            {
                WriteLog("renQunQuedingClick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sends the table edit; on a server error it shows the message and returns false so the
        /// dialog stays open.
        /// </summary>
        private bool posbuffetTablebillEdit(string renqunRemak, string grantepno)
        {
            // Holds the server's reply text for the error box.
            string message;
            try
            {
                buffetTablebillEditClass req = new buffetTablebillEditClass();
                // Status 2 is a buffet table, which sends per-crowd rows and a total. Status 1 is
                // à la carte, which sends only the guest count typed in lingdianMemberNo.
                if (buffettablebillqueryCls[0].status == 2)
                {
                    int memberCount = 0;
                    // ResultCode 3 is set in queding_Click only when the chosen package differs
                    // from the table's mealmarkid; it tells the server to replace the package
                    // rather than adjust guests.
                    if (ResultCode == 3)
                    {
                        req.iseditmealdishes = 1;
                    }
                    else
                    {
                        req.iseditmealdishes = 0;
                    }
                    req.buffetpeoples = new List<buffetpeoplesEditClass>();
                    // A fresh row object is created for every crowd in the loop, so the request
                    // rows are separate objects.
                    buffetpeoplesEditClass buffetpeoples = new buffetpeoplesEditClass();
                    foreach (CrowdEditControl buffetrenqun in WpRenqun.Children)
                    {
                        buffetpeoples = new buffetpeoplesEditClass();
                        if (buffetrenqun != null)
                        {
                            TextBlock txtbCout = buffetrenqun.FindName("txtbCout") as TextBlock;
                            if (txtbCout != null)
                            {
                                memberCount += int.Parse(txtbCout.Text.ToString());
                                // When the meal package changed (ResultCode 3) the server gets the
                                // full count per crowd; otherwise it gets only the change from the
                                // loaded count. For example, loaded 4 and now 2 sends -2, and
                                // unchanged sends 0.
                                buffetpeoples.membernum = ResultCode == 3 ? int.Parse(txtbCout.Text.ToString()) : int.Parse(txtbCout.Text.ToString()) - buffetrenqun.buffetpeoplesCls.peoplenum;
                                // Every row carries the checked package's dishesid as mealmarkid.
                                buffetpeoples.mealmarkid = GetBuffetstandardCls.dishesid;
                                buffetpeoples.membertype = buffetrenqun.buffetpeoplesCls.peopleid;
                                buffetpeoples.membername = buffetrenqun.buffetpeoplesCls.peoplename;
                                buffetpeoples.memberprice = buffetrenqun.buffetpeoplesCls.memberprice;
                                buffetpeoples.price = buffetrenqun.buffetpeoplesCls.price;
                                buffetpeoples.pricea = buffetrenqun.buffetpeoplesCls.pricea;
                                buffetpeoples.specialprice = buffetrenqun.buffetpeoplesCls.specialprice;
                                // specialoffer is always sent as 0 here, whatever the crowd
                                // definition holds.
                                buffetpeoples.specialoffer = 0;
                                req.buffetpeoples.Add(buffetpeoples);
                            }
                        }
                    }
                    // Example: crowds now at 3 and 2 send member 5 whatever the per-crowd values
                    // are.
                    req.member = memberCount;
                }
                else if (buffettablebillqueryCls[0].status == 1)
                {
                    // For status 1 the count comes straight from lingdianMemberNo, which
                    // queding_Click has checked before calling here.
                    req.member = int.Parse(lingdianMemberNo.Text);
                }
                req.epno = Public.LoginNo;
                req.reason = renqunRemak;
                // status is sent as loaded, matching the branch used to build the request above.
                req.status = buffettablebillqueryCls[0].status;
                req.tableno = deskClass.strTableNo;

                // An empty grantepno means no separate authorisation took place, so the logged-in
                // user is recorded as the grantor.
                if (grantepno == "")
                {
                    req.grantepno = Public.LoginNo;
                }
                else
                {
                    req.grantepno = grantepno;
                }
                ApiModel result = new BuffetService().TablebillEdit(req);
                message = result?.msg;
                // A null result makes code null, which also shows the box, here with no message,
                // and returns false.
                if (result?.code != "0")
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), message, MsgBoxButton.OK)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    }.ShowDialog();
                    return false;
                }
                return true;


            }
            catch (Exception ex)
            {
                WriteLog("posbuffetTablebillEdit出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// The table count is checked for emptiness and then with CheckPrice like the fees, so a
        /// decimal such as 1.5 passes here and is left to the checks in queding_Click.
        /// </summary>
        private void cal_tableOpr_CloseClick(object sender, EventArgs e)
        {
            // The calculator closes only once the focused field holds a valid value: an integer
            // for guests, non-empty for tables, numeric for fees.
            if (txt_Input.Name.Equals("txtMember"))
            {
                if (!CheckNum(txt_Input.Text))
                {
                    return;
                }
            }
            else
            {
                if (txt_Input.Name.Equals("TxtTableNum") && string.IsNullOrEmpty(txt_Input.Text))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthenumberoftables").ToString()).show();
                    return;
                }
                if (!CheckPrice(txt_Input.Text))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthecorrectfee").ToString()).show();
                    return;
                }
            }
            // Close hides the calculator and then moves focus to btn_ok.
            this.cal_tableOpr.Visibility = Visibility.Hidden;
            btn_ok.Focus();
        }

        /// <summary>
        /// Runs the same checks as the close handler, but moves focus to btn_ok first and then
        /// collapses the calculator.
        /// </summary>
        private void cal_tableOpr_SubmitClick(object sender, EventArgs e)
        {
            if (txt_Input.Name.Equals("txtMember"))
            {
                if (!CheckNum(txt_Input.Text))
                {
                    return;
                }
            }
            else
            {
                if (txt_Input.Name.Equals("TxtTableNum") && string.IsNullOrEmpty(txt_Input.Text))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthenumberoftables").ToString()).show();
                    return;
                }
                if (!CheckPrice(txt_Input.Text))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthecorrectfee").ToString()).show();
                    return;
                }
            }
            btn_ok.Focus();
            this.cal_tableOpr.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Applies calculator keys to txt_Input. An empty Num returns at once, DeleteAll does
        /// nothing, and key types other than Delete, Num and Point are ignored.
        /// </summary>
        private void cal_tableOpr_NumClick(object sender, CalculatorArgs e)
        {
            if (txt_Input != null)
            {
                int index;
                string value = e.Num;

                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                switch (e.KeyType)
                {
                    case CalculatorKeyType.DeleteAll:
                        break;
                    case CalculatorKeyType.Delete:
                        index = txt_Input.SelectionStart;
                        // With a selection, backspace removes the selection; without one, it
                        // removes the character before the caret. At position 0 with no selection,
                        // nothing happens.
                        int deleteLen = (txt_Input.SelectedText.Length > 0) ? index : index - 1;
                        if (index != 0 || txt_Input.SelectedText.Length > 0)
                        {
                            // Example: "1234" with the caret at 2 and no selection gives deleteLen
                            // 1 and "134" with the caret at 1; with "23" selected from position 1
                            // it gives "14" with the caret at 1.
                            txt_Input.Text = txt_Input.Text.Substring(0, deleteLen) + txt_Input.Text.Substring(index + txt_Input.SelectedText.Length);
                            txt_Input.Focus();
                            txt_Input.Select(deleteLen, 0);
                        }
                        break;
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        index = txt_Input.SelectionStart;
                        // Example: "12" with the caret at 2 and key "00" gives "1200" with the
                        // caret at 4. A selection is replaced by the key's text.
                        txt_Input.Text = txt_Input.Text.Substring(0, index) + value + txt_Input.Text.Substring(index + txt_Input.SelectedText.Length);
                        // The "00" key inserts two characters, so the caret advances 2.
                        if (value == "00")
                        {
                            index += 2;
                        }
                        else
                        {
                            index += 1;
                        }
                        txt_Input.Focus();
                        txt_Input.Select(index, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// True when ValidateUtil accepts the text as a decimal or as a whole number.
        /// </summary>
        private bool CheckPrice(string strInput)
        {
            if (!ValidateUtil.IsDecimal(strInput) && !ValidateUtil.IsNumber(strInput))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Patterns.IsInt must accept the text. The failing case shows its own toast, so callers
        /// just return.
        /// </summary>
        private bool CheckNum(string strNum)
        {
            // The check reads txt_Input.Text, not the strNum argument.
            if (!Patterns.IsInt(txt_Input.Text))
            {
                Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenteranumberandcannotcontaindecimalplaces").ToString()).show();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Guest box focus. A read-only box does nothing; otherwise the box becomes the calculator
        /// target with its text selected, and the calculator opens under it only without the full
        /// keyboard.
        /// </summary>
        private void txtMember_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtMember.IsReadOnly)
            {
                return;
            }
            if (Public.isFullKeyboard)
            {
                txt_Input = (sender as TextBox);
                txt_Input.SelectAll();
                // Removing txtMember_PreviewMouseDown while the box is focused lets clicks place
                // the caret. txtMember_LostFocus adds it back, so while unfocused the first press
                // only focuses the box.
                txt_Input.PreviewMouseDown -= txtMember_PreviewMouseDown;
            }
            else
            {
                txt_Input = (sender as TextBox);
                txt_Input.SelectAll();
                txt_Input.PreviewMouseDown -= txtMember_PreviewMouseDown;
                //求出输入框相对屏幕的坐标
                Point empty = new Point(0, 0);
                Point empty1 = this.txtMember.TranslatePoint(empty, this.grd_parent);

                double mtWidth = this.txtMember.ActualWidth;
                double mtHeight = this.txtMember.ActualHeight;

                // The guest calculator's left edge is X − width, with its top just below the box.
                cal_tableOpr.Margin = new Thickness(empty1.X - mtWidth, empty1.Y + mtHeight, 0, -500);
                cal_tableOpr.Visibility = Visibility.Visible;
            }
        }
        private void img_select_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same digit filter as lingdianMemberNo_PreviewTextInput, applied to the table path guest
        /// box.
        /// </summary>
        private void txtMember_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (txtMember.IsReadOnly)
            {
                return;
            }
            if (!string.IsNullOrEmpty(e.Text))
            {
                if (!Patterns.IsNumberNoSign(e.Text))
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Theformatofthenumberofguestsisincorrect").ToString()).show();
                    txtMember.Text = "";
                    if (e != null)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else if (e != null)
                {
                    e.Handled = false;
                }
            }
        }

        private void txtMember_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Re-adds the press handler removed in txtMember_GotFocus, so the next press while
        /// unfocused is swallowed and only focuses the box.
        /// </summary>
        private void txtMember_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).PreviewMouseDown += new MouseButtonEventHandler(txtMember_PreviewMouseDown);
        }

        /// <summary>
        /// Runs after the constructor. Without ModifiedWaiter the waiter box is read-only and never
        /// gets txtWaiter_GotFocus, so waiter search stays off; the guest GotFocus handler is
        /// attached here for every user.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bool modifiedWaiterFlag = APICommons.ValidatePrivilege("ModifiedWaiter");
            if (!modifiedWaiterFlag)
            {
                txtWaiter.IsReadOnly = true;
            }
            else
            {
                txtWaiter.IsReadOnly = false;
                txtWaiter.GotFocus += new RoutedEventHandler(txtWaiter_GotFocus);
            }
            this.txtMember.GotFocus += new RoutedEventHandler(txtMember_GotFocus);
        }


        /// <summary>
        /// A release on a text box focuses it, opens the popup keyboard unless the full keyboard is
        /// on, and collapses the calculator.
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                // A new Popup is built whenever none exists or the last one is closed, and each
                // new one is added to WindowShowDialog.
                if (popupKeyboards == null || popupKeyboards.IsOpen == false)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
            this.cal_tableOpr.Visibility = Visibility.Collapsed;
        }
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // The popup is closed before retargeting and then reopened, so it is placed again at
            // the new text box.
            popupKeyboards.IsOpen = false;
            //设置键盘对应的textbox  
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;  //记录当前获取指针的textbox  
            popupKeyboards.IsOpen = true;
            // The popup stays open only while the textbox holds keyboard focus.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// Closes the popup keyboard if one exists; with the full keyboard on it does nothing.
        /// </summary>
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        #region 小键盘的生成与关闭

        /// <summary>  
        /// focusedTextBox the TextBox that bind to Popup  
        /// </summary>  
        System.Windows.Controls.TextBox focusedTextBox;
        Popup popupKeyboards;
        /// <summary>
        /// Builds the popup keyboard below textBox with a slide animation. The KeyBoards control is
        /// created for that box, and its Close event closes the popup.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;


            KeyBoards KeyBoards = new KeyBoards(textBox);
            KeyBoards.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = KeyBoards;

            // The popup is parented to the window grid, so WindowShowDialog.Children.Clear on
            // unload removes it.
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }
        #endregion
        void WriteLog(string content)
        {
            // Log entries are filed under the str_Tableoperationinterface resource text.
            Api.WriteLog(Application.Current.TryFindResource("str_Tableoperationinterface").ToString(), content);
        }
        /// <summary>
        /// 授权
        /// </summary>
        /// <param name="accreditTypeFlag">授权类型，0为按钮授权；1为输入框授权;2.Click事件授权</param>
        /// <param name="privilegeno">权限编号</param>
        private bool Authorize(int accreditTypeFlag, string privilegeno)
        {
            // The window gets the type flag and privilege number, empty text for the two string
            // arguments, 0 for the numeric one, and a title from str_Authorizedoperation.
            PublicForms.AuthorizationWindow aw = new PublicForms.AuthorizationWindow(accreditTypeFlag, "", "", privilegeno, 0, Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            aw.Owner = this;
            aw.ShowInTaskbar = false;
            // Background opacity 0.7 makes the dialog's backdrop semi-transparent over this
            // window.
            aw.Background.Opacity = 0.7;
            // If the dialog closes without a result, .Value throws.
            bool authorized = aw.ShowDialog().Value;

            // The authorisation result is replaced after every dialog, so accreditNo must be read
            // right after Authorize returns.
            this.AuthorizationReturnsCls = aw.AuthorizationRequestsCls;
            return authorized;
        }

        #region txt_Tea
        /// <summary>
        /// Guards typing in txt_tea. Example: with "100000" and no point, a digit key is swallowed
        /// but "." still goes in; with "99999" every key passes.
        /// </summary>
        private void Txt_Tea_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Once the integer part reaches 100000, further keys are swallowed except '.'. A
                // parse failure, such as empty text, is ignored.
                if (!txt_tea.Text.Contains(".") && double.Parse(txt_tea.Text) >= 100000 && e.Key != Key.OemPeriod && e != null)
                {
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }

        }
        #endregion
        #region txtTableNum
        /// <summary>
        /// Table count focus. A read-only box does nothing; otherwise the box becomes the
        /// calculator target. Unlike the guest and fee boxes, its text is not selected.
        /// </summary>
        private void TxtTableNum_GotFocus(object sender, RoutedEventArgs e)
        {
            if (TxtTableNum.IsReadOnly)
            {
                return;
            }
            txt_Input = sender as TextBox;
            if (!Public.isFullKeyboard)
            {
                //求出输入框相对屏幕的坐标
                Point empty = new Point(0, 0);
                Point empty1 = this.txt_Input.TranslatePoint(empty, this.grd_parent);

                double mtWidth = this.txt_Input.ActualWidth;
                double mtHeight = this.txt_Input.ActualHeight;

                cal_tableOpr.Visibility = Visibility.Visible;
                cal_tableOpr.Margin = new Thickness(empty1.X - mtWidth, empty1.Y + mtHeight, 0, -500);
            }
        }
        #endregion

        #region 通用
        /// <summary>
        /// Shared amount check for the text boxes wired to it. Example: "12.5" is kept, ".5" and
        /// "a" clear the box with str_Pleaseenterthecorrectamount, and "120000" clears it with the
        /// 100000 toast.
        /// </summary>
        private void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox objTemp = sender as TextBox;
            if (!string.IsNullOrEmpty(objTemp.Text.ToString()))
            {
                if (Patterns.IsNumberNoSign(objTemp.Text.ToString()) && !objTemp.Text.ToString().StartsWith("."))
                {
                    // Fees are capped below 100000; a larger value or any non-numeric text clears
                    // the box.
                    if (Double.Parse(objTemp.Text.ToString()) >= 100000)
                    {
                        Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Theamountcannotbegreaterthan100000").ToString()).show();
                        objTemp.Focus();
                        // Setting Text to "" raises this handler again, which returns at once on
                        // the empty text.
                        objTemp.Text = "";
                        return;
                    }
                }
                else
                {
                    Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthecorrectamount").ToString()).show();
                    objTemp.Focus();
                    objTemp.Text = "";
                }
            }
        }
        #endregion
        #region 人群中的左右滚动
        /// <summary>
        /// Vertical offset of the crowd scroller. LoadRenQun does not reset it, so after a rebuild
        /// the next press continues from the old offset.
        /// </summary>
        double OffsetHeightForDishe = 0;
        /// <summary>
        /// Shows the pressed arrow image and scrolls one page. Example: with ScrollableHeight 300,
        /// presses scroll to 150, then 300, then back to 0.
        /// </summary>
        private void imgRenqun_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Uri urieBack = new Uri("/PelvaVia.Catering.Images;component/Buffet/renqunon.png", UriKind.Relative);
                imgRenqun.Source = new BitmapImage(urieBack);
                // Each press scrolls one 150-pixel page; at the end it jumps back to the top.
                if (OffsetHeightForDishe >= SVRenqun.ScrollableHeight)
                {
                    OffsetHeightForDishe = 0;
                }
                else
                {
                    OffsetHeightForDishe += 150;
                }
                SVRenqun.ScrollToVerticalOffset(OffsetHeightForDishe);
            }
            catch (Exception ex)
            {
                WriteLog("imgRenqun_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Puts the normal arrow image back on release.
        /// </summary>
        private void imgRenqun_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri urieBack = new Uri("/PelvaVia.Catering.Images;component/Buffet/renqun.png", UriKind.Relative);
            imgRenqun.Source = new BitmapImage(urieBack);
        }
        #endregion
        #region 窗体关闭事件
        /// <summary>
        /// 窗口关闭之后解除对象的引用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Any exception while the references are dropped is ignored.
            try
            {
                deskClass = null;
                listEmp = null;
                AuthorizationReturnsCls = null;

                txt_Input = null;

                CrowdEditCtl = null;
                buffettablebillqueryCls = null;
                buffetpeoplesTmp = null;
                buffetpeoplesListTmp = null;

                txtInput = null;
                popupKeyboards = null;
                focusedTextBox = null;
                WindowShowDialog.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Closes with DialogResult true without raising OnSuccessed or setting ResultCode.
        /// </summary>
        private void TureClose()
        {
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// Switches the buffet editor to the lingdian panel, with a server mode change first when a
        /// buffet table already has paid dishes.
        /// </summary>
        private void zeroPoint_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // On a buffet table with paid dishes, switching to à la carte needs check_count and a
            // ModeSwitch confirmation. The unpaid guest count (nopaynum) is then sent as the new
            // à-la-carte count.
            if (isSelfHelpAddDishes > 0 && buffettablebillqueryCls[0].status == 2)
            {
                if (check_count == false)
                {
                    // This toast is shown in grd_parentRenQun and leaves the dialog and panels
                    // unchanged.
                    Toast.makeText(grd_parentRenQun, Application.Current.TryFindResource("str_CheckPlaceOrder").ToString()).show();
                    return;
                }
                (sender as RadioButton).IsChecked = true;
                if (new ModeSwitch(buffettablebillqueryCls[0]) { ShowInTaskbar = false, Background = { Opacity = 0.3 }, Owner = this }.ShowDialog().Value)
                {
                    // nopaynum goes through ToString and int.Parse and is sent as the new guest
                    // count.
                    ApiModel result = new BuffetService().MealmarkModeChange(deskClass.strTableNo, Public.LoginNo, int.Parse(buffettablebillqueryCls[0].nopaynum.ToString()));
                    string code = result?.code;
                    string message = result?.msg;
                    if (code == "0")
                    {
                        ResultCode = 1;
                        OnSuccessed(-1, -1);
                        this.DialogResult = true;
                        Close();
                    }
                    else
                    {
                        // A failed switch shows the server message; zeroPoint stays checked but
                        // the panels are not swapped.
                        Toast.makeText(GrdMsgShow, message).show();
                        return;
                    }
                }
                else
                {
                    // Declining ModeSwitch still closes the dialog with DialogResult true.
                    // ResultCode -1 lets the caller tell this apart from a real switch (1).
                    ResultCode = -1;
                    OnSuccessed(-1, -1);
                    this.DialogResult = true;
                    Close();
                    return;
                }
            }
            (sender as RadioButton).IsChecked = true;
            gdlingdian.Visibility = Visibility.Visible;
            gdzizhu.Visibility = Visibility.Collapsed;
            lblcanbiao.Content = Application.Current.TryFindResource("str_Fillinthenumberofguests").ToString();
            // The count shown is the table's server value, not any edit made earlier in this
            // dialog.
            this.lingdianMemberNo.Text = buffettablebillqueryCls[0].membernum.ToString();
            lingdianMemberNo.Focus();
        }

        /// <summary>
        /// The touch handlers focus their text box so the GotFocus handlers run for touch just as
        /// for mouse.
        /// </summary>
        private void TxtMember_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtWaiter_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtTableNum_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        private void Txt_service_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void Txt_tea_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void LingdianMemberNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtMessage_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        /// <summary>
        /// 自助与零点的切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selfHelp_Click(object sender, RoutedEventArgs e)
        {
            // Only the panels and caption change here; queding_Click saves the choice according to
            // which panel is visible.
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as RadioButton).IsChecked = true;
            gdzizhu.Visibility = Visibility.Visible;
            gdlingdian.Visibility = Visibility.Collapsed;
            lblcanbiao.Content = Application.Current.TryFindResource("str_Pleaseselectamealsinglechoice").ToString();
        }
        #region 布景数据
        int isOpenDeposit = 0;//押金开关
        int depositType = 0;//押金类型 0为固定、1为每人
        double depositAmount = 0;//押金金额
        /// <summary>
        /// 1 when a deposit is already recorded on the table; gdRenqunAmount then shows
        /// deposit_amount.
        /// </summary>
        int depositStatus;
        /// <summary>
        /// Stored deposit shown when depositStatus is 1.
        /// </summary>
        double deposit_amount;
        /// <summary>
        /// Deposit last worked out by gdRenqunAmount.
        /// </summary>
        double depositMoney;
        /// <summary>
        /// paynum of the first bill row. Above 0 it hides the mode buttons on à la carte tables,
        /// requires ModeSwitch before leaving buffet mode, and limits the package panel to the
        /// checked package.
        /// </summary>
        int isSelfHelpAddDishes = 0;
        /// <summary>
        /// Shows the pressed image and loads the next package page, wrapping. Example: 7 packages
        /// give 3 pages, and presses go 0 → 1 → 2 → 0. Loading a page clears the crowd panel and
        /// checks a package on it, so counts typed earlier restart from the table's loaded values
        /// or 0.
        /// </summary>
        private void canbiao_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Uri urieBack = new Uri("/PelvaVia.Catering.Images;component/Buffet/canbiaoon.png", UriKind.Relative);
                imgcanbiao.Source = new BitmapImage(urieBack);

                // The package arrow wraps from the last page back to page 0.
                if (CBpageIndex + 1 < CBpageCount)
                {
                    CBpageIndex++;
                    LoadBuffetstandard(setRequestsClass.GetBuffetstandardCls, CBpageIndex);
                }
                else
                {
                    CBpageIndex = 0;
                    LoadBuffetstandard(setRequestsClass.GetBuffetstandardCls, CBpageIndex);
                }
            }
            catch (Exception ex)
            {
                WriteLog("canbiao_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Puts the normal package image back on release.
        /// </summary>
        private void canbiao_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri urieBack = new Uri("/PelvaVia.Catering.Images;component/Buffet/canbiao.png", UriKind.Relative);
            imgcanbiao.Source = new BitmapImage(urieBack);
        }

        private delegate void delegateLoadBuffetstandard(List<GetBuffetstandardClass> standards, int pageIndex);
        /// <summary>
        /// Builds up to three radio buttons for page pageIndex. Example: with 7 packages, page 2
        /// takes index 6, then index 7 is past the end and the loop stops.
        /// </summary>
        private void LoadBuffetstandard(List<GetBuffetstandardClass> standards, int pageIndex)
        {
            try
            {
                bool currentPackageShown = false;
                // Both panels are cleared, so the crowds are rebuilt from whichever package gets
                // checked below.
                WpCanbiao.Children.Clear();
                WpRenqun.Children.Clear();
                int count = standards.Count;
                if (count > 3)
                {
                    imgcanbiao.Visibility = Visibility.Visible;
                }
                else
                {
                    imgcanbiao.Visibility = Visibility.Hidden;
                }
                // Packages are paged three at a time by the same ceiling division as crowds. For
                // example, 4 packages give 2 pages.
                CBpageCount = count % 3 == 0 ? (count / 3) : (count / 3 + 1);
                for (int i = 0; i < 3; i++)
                {
                    if ((i + (pageIndex * 3)) >= count)
                    {
                        break;
                    }
                    rad = new RadioButton();
                    rad.Tag = standards[i + pageIndex * 3];
                    rad.Style = (Style)FindResource("rad_BuffetstandardIco");
                    if (i == 0)
                    {
                        // The first button has a left border and the others leave it off, so
                        // neighbours share a single line.
                        rad.BorderThickness = new Thickness(1, 1, 1, 1);
                    }
                    else
                    {
                        rad.BorderThickness = new Thickness(0, 1, 1, 1);
                    }

                    // With the full keyboard on, focusing a button also checks it.
                    if (Commons.Public.isFullKeyboard)
                    {
                        rad.GotFocus += new RoutedEventHandler(Rad_GotFocus);
                    }
                    // Checked and TouchDown both run Rad_Checked.
                    rad.Checked += new RoutedEventHandler(Rad_Checked);
                    rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Checked);
                    GetBuffetstandardClass getBuffetstandardCls = standards[i + pageIndex * 3];
                    rad.DataContext = getBuffetstandardCls;
                    // The table's current package is preselected and becomes GetBuffetstandardCls,
                    // which queding_Click compares with mealmarkid.
                    if (getBuffetstandardCls.dishesid == buffettablebillqueryCls[0].mealmarkid)
                    {
                        GetBuffetstandardCls = getBuffetstandardCls;
                        currentPackageShown = true;
                        // Checking here fires Rad_Checked at once, which rebuilds the crowd panel
                        // with the table's loaded counts for this package.
                        rad.IsChecked = true;
                    }
                    else
                    {
                        rad.IsChecked = false;
                    }
                    WpCanbiao.Children.Add(rad);
                }
                // If the table's current package is not on this page, the first one is checked so
                // that Rad_Checked always loads some crowd list.
                if (!currentPackageShown)
                {
                    if (WpCanbiao.Children.Count > 0)
                    {
                        (WpCanbiao.Children[0] as RadioButton).IsChecked = true;
                    }
                }
                // An empty page also hides the crowd scroll arrow.
                if (WpCanbiao.Children.Count <= 0)
                {
                    imgRenqun.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadBuffetstandard出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the package data for the table, then loads the current page of packages from
        /// setRequestsClass.GetBuffetstandardCls and, on a paid table, keeps only the checked one.
        /// </summary>
        private void GetBuffetstandard()
        {
            try
            {
                // Without valid package data, the dialog closes with DialogResult false before
                // anything can be edited.
                if (!dishesApiClass.GetBuffetstandardBool(tableNumber))
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Pleasecheckthebasicdataofthemeal").ToString(), MsgBoxButton.OK)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    }.ShowDialog();
                    this.DialogResult = false;
                    Close();
                    return;
                }
                LoadBuffetstandard(setRequestsClass.GetBuffetstandardCls, CBpageIndex);
                // Once dishes have been paid for (paynum > 0), every package except the checked
                // one is removed, so the package cannot be swapped on this table.
                if (isSelfHelpAddDishes > 0 && WpCanbiao.Children.Count > 0)
                {
                    List<RadioButton> lrrremove = new List<RadioButton>();
                    foreach (RadioButton Wp in WpCanbiao.Children)
                    {
                        if (!Wp.IsChecked.Value)
                        {
                            lrrremove.Add(Wp);
                        }
                    }
                    foreach (RadioButton lrr in lrrremove)
                    {
                        WpCanbiao.Children.Remove(lrr);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("GetBuffetstandard出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void Rad_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as RadioButton).IsChecked = true;
        }
        /// <summary>
        /// Makes the sender the checked package and rebuilds the crowd list from its crowdlist, in
        /// that list's order, with prices taken from the package.
        /// </summary>
        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The total and deposit are blanked before the crowds are rebuilt; LoadRenQun then
                // queues gdRenqunAmount to refill them.
                lblRenQunSum.Content = "0.00";
                if (yajin.Visibility == Visibility.Visible)
                {
                    yajin.Content = Application.Current.FindResource("m_202201110942").ToString() + "0.00";
                }

                RadioButton rad = sender as RadioButton;
                if (rad != null)
                {
                    rad.IsChecked = true;
                }
                // GetBuffetstandardCls comes from the button's Tag; a sender that is not a
                // RadioButton throws here and the error is logged.
                GetBuffetstandardCls = ((sender as RadioButton).Tag) as GetBuffetstandardClass;
                if (GetBuffetstandardCls != null)
                {
                    if (GetBuffetstandardCls.crowdlist != null && GetBuffetstandardCls.crowdlist.Count > 0)
                    {
                        if (GetBuffetstandardCls.crowdlist.Count > 0)
                        {
                            List<buffetpeoplesqueryClass> buffetpeoplesCls = new List<buffetpeoplesqueryClass>();
                            foreach (PelvaVia.Catering.Models.Returns.crowd item in GetBuffetstandardCls.crowdlist)
                            {
                                buffetpeoplesqueryClass buffetpeoples = new buffetpeoplesqueryClass();
                                buffetpeoples.peopleid = item.crowdid;
                                buffetpeoples.peoplename = item.peoplename;
                                //判断是不是一个菜单里的人群
                                var itempeople = buffettablebillqueryCls[0].buffetpeoples == null ? null : buffettablebillqueryCls[0].buffetpeoples.Where(s => s.peopleid == item.crowdid).FirstOrDefault();
                                // A loaded guest count carries over only if the crowd exists on
                                // the table and the selected package is the table's current one.
                                // Switching to another package starts every crowd at 0.
                                buffetpeoples.peoplenum = (itempeople != null && buffettablebillqueryCls[0].mealmarkid == GetBuffetstandardCls.dishesid) ? itempeople.peoplenum : 0;
                                buffetpeoples.price = item.price;
                                buffetpeoples.pricea = item.price;
                                buffetpeoples.specialoffer = item.specialoffer;
                                buffetpeoples.memberprice = item.memberprice;
                                buffetpeoples.specialprice = item.specialprice;
                                buffetpeoples.order = item.order;
                                buffetpeoplesCls.Add(buffetpeoples);
                            }
                            LoadRenQun(buffetpeoplesCls);
                        }
                    }
                    else
                    {
                        // A package without crowds leaves the crowd panel empty and the total at
                        // 0.00.
                        WpRenqun.Children.Clear();
                    }
                }

            }
            catch (Exception ex)
            {
                WriteLog("Rad_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void tagSearch_Click(object sender, RoutedEventArgs e)
        {
            // Opens the tag picker; on OK a non-empty explain becomes the tag before the dialog is
            // submitted.
            SelectLabelWindow window = new SelectLabelWindow(2);
            window.Owner = this;
            if (window.ShowDialog().Value == true)
            {
                if (window.SelectValue != null)
                {
                    if (!string.IsNullOrEmpty(window.SelectValue.explain))
                    {
                        this.txtTagName.Content = window.SelectValue.explain;
                    }
                }
                // Choosing a tag submits the whole dialog at once, with the same validation as the
                // confirm button.
                queding_Click(btn_ok, e);
            }
        }
        #endregion
    }
}
