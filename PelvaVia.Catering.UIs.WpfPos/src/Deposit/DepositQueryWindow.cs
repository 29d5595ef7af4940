/*
 * Shows a full-screen, nearly transparent window that pages through deposit records fetched with
 * OperateService.GetCafeteriaDeposit and draws each page by hand into the list grid, with refund,
 * print and forfeiture actions on every row. Filters come from status and meal-period radio
 * buttons and two pop-up calendars, all built in the Loaded handler, plus a search box whose text
 * is sent as both table number and deposit number. Each filter change calls BindData, which
 * rebuilds the grid and refreshes dataList, pageCount and the page labels. Pressing Enter runs an
 * unfiltered lookup and, when exactly one record comes back, goes straight into the refund or
 * forfeiture flow chosen by the mode radio buttons. Both flows fetch the record again by deposit
 * number, run their checks, confirm through a dialog, call HandleDeposit, and then open a mobile
 * refund window, offer settlement, or rebind the list.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.WpfPos.FastFood;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Deposit;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.Deposit
{
    /// <summary>
    /// DepositQueryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DepositQueryWindow : Window
    {
        /// <summary>
        /// Width given to every radio button made by CreateRadioButton. InitPeriod recomputes it
        /// from the grid width before it creates the period buttons, and InitDepositState runs
        /// afterwards, so the status buttons get the same width.
        /// </summary>
        private double controlWidth = 100;
        /// <summary>
        /// Status filter sent as status in BindData. -1 is the tag of the first status button.
        /// InitDepositState overwrites it with the tag of the button it creates checked, so the
        /// first query filters on status 1.
        /// </summary>
        private int depositCheckedValue = -1;   // 押金状态
        /// <summary>
        /// Meal-period filter sent as ptid in BindData, where -1 is the tag of the leading button.
        /// InitPeriod replaces it with the response's ptid only when the period call succeeds with
        /// a non-empty list.
        /// </summary>
        private int periodCheckValue = -1;  // 餐段
        /// <summary>
        /// When 1, BindData ignores dates, status, period and page. Only the Enter handler sets it
        /// to 1, and it sets it back to 0 right after its BindData call. Every early return in the
        /// refund and forfeiture flows also resets it to 0.
        /// </summary>
        private int unfilteredQuery = 0;
        /// <summary>
        /// One-based page number sent to the service. Status and period clicks reset it to 1, and
        /// so does any query that returns no rows. The calendar and search-button paths keep the
        /// current value.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// Total pages reported by the last successful query. It is the upper bound for
        /// Down_MouseLeftButtonDown and falls back to 1 on an empty or failed result.
        /// </summary>
        private int pageCount = 1;
        /// <summary>
        /// Stays null when Public.isFullKeyboard is true at ContentRendered, because
        /// CreateKeyboards is skipped then. CloseKeyboards checks for null, and the open path
        /// checks isFullKeyboard before it touches the popup.
        /// </summary>
        private Popup popupKeyboards;
        /// <summary>
        /// Rows of the page currently shown. BindData clears it and then swaps in the service's
        /// list. The Enter handler reads its Count to decide whether to act on the single match.
        /// </summary>
        private List<DepositListModel> dataList = new List<DepositListModel>();

        /// <summary>
        /// Created once in InitTimeAndCalendar and added to the grid hidden. Only the start and end
        /// label handlers make them visible.
        /// </summary>
        private System.Windows.Controls.Calendar startTimeCalendar, endTimeCalendar;

        /// <summary>
        /// Sizes the window to the primary screen width and then maximizes it, borderless and
        /// transparent. The white background at opacity 0.01 is practically invisible but is still
        /// a non-null brush, so presses outside the content land on the window instead of passing
        /// through to the window behind it.
        /// </summary>
        public DepositQueryWindow()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")) { Opacity = 0.01 };
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
            // Loaded builds the filter controls first. ContentRendered runs later, once layout has
            // given search and grid their real sizes, which the keyboard popup offset and the page
            // size in BindData both read.
            Loaded += DepositQueryWindow_Loaded;
            ContentRendered += DepositQueryWindow_ContentRendered;
        }
        /// <summary>
        /// Runs in a fixed order. InitPeriod must come before InitDepositState because it sets
        /// controlWidth, which the status buttons use. An exception in any step skips the steps
        /// after it and is only logged, so the window can open with some filter controls missing.
        /// </summary>
        private void DepositQueryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitPeriod();
                InitDepositState();
                InitTimeAndCalendar();
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金窗体loaded", "(DepositQueryWindow_Loaded)加载错误:" + ex.Message + ex.StackTrace);
            }
        }
        #region ## 获取焦点，创建键盘等
        /// <summary>
        /// Passes the SettleAccountsMain type to Global.ShutdownWindow, creates the on-screen
        /// keyboard only when the full keyboard is not configured, focuses the search box, and runs
        /// the first query. That first query uses the default filters: today's dates, status 1 and
        /// the response's period.
        /// </summary>
        private void DepositQueryWindow_ContentRendered(object sender, EventArgs e)
        {
            Global.ShutdownWindow(typeof(SettleAccounts.SettleAccountsMain));
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(search);
            }
            search.Focus();
            BindData();
        }
        /// <summary>
        /// On mouse up the box is focused. When the on-screen keyboard is in use and the popup is
        /// closed, the event is marked handled and the popup is opened. A press while the popup is
        /// already open only refocuses the box.
        /// </summary>
        private void Search_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as TextBox).Focus();
                if (!Public.isFullKeyboard && !popupKeyboards.IsOpen)
                {
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    OpenKeyboards(sender as TextBox);
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询页面" + "(DepositQueryWindow)", "搜索框鼠标进入事件(Search_PreviewMouseUp)错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// Hides the on-screen keyboard whenever the search box loses focus, for example when the
        /// user taps a row action or a filter.
        /// </summary>
        private void Search_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseKeyboards();
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询页面" + "(DepositQueryWindow)", "搜索框失去焦点事件(Search_LostFocus)错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// Only Enter is handled. The keyboard is closed, the query runs across all dates, statuses
        /// and periods, and the filter flag is restored. If exactly one record matches, which mode
        /// button is checked decides between refund and forfeiture. With zero or several matches,
        /// or neither mode checked, only the list is shown.
        /// </summary>
        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    CloseKeyboards();
                    // The flag is raised just for this one call. Later pages, filter clicks and
                    // calendar changes therefore go back to the selected filters.
                    unfilteredQuery = 1;
                    BindData();
                    unfilteredQuery = 0;
                    // Example: typing a full deposit number usually matches one record, so with
                    // the refund mode checked, Enter opens the refund confirmation for it without
                    // a tap on the row.
                    if (dataList.Count == 1)
                    {
                        if (rb_tyj.IsChecked.Value)
                        {
                            WebUtils.WriteLog("押金查询", "(ForfeitureDeposit)退押金业务1");
                            BackDeposit(dataList[0]);
                        }
                        else if (rb_fyj.IsChecked.Value)
                        {
                            WebUtils.WriteLog("押金查询", "(ForfeitureDeposit)罚没押金业务1");
                            ForfeitureDeposit(dataList[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询页面" + "(DepositQueryWindow)", "搜索框回车事件(Search_PreviewKeyDown)错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// Touch only focuses the box. The keyboard popup opens through the mouse-up path.
        /// </summary>
        private void Search_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        /// <summary>
        /// The search button runs a filtered query with the current search text. pageIndex is left
        /// as it is, so the request asks for the page currently shown.
        /// </summary>
        private void SearchClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CloseKeyboards();
                unfilteredQuery = 0;
                BindData();
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "(searchClick)查询错误:" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the keyboard popup once. It is anchored to search and pushed down by the box's
        /// height so it appears just below it. It is added to grid so it belongs to this window's
        /// visual tree. The keyboard's own Close event is routed to CloseKeyboards.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            try
            {
                popupKeyboards = new Popup
                {
                    AllowsTransparency = true,
                    Placement = PlacementMode.RelativePoint,
                    PlacementTarget = search,
                    VerticalOffset = search.ActualHeight,
                    HorizontalOffset = -1.5,
                    PopupAnimation = PopupAnimation.None,
                    IsOpen = false
                };
                KeyBoards keyBoards = new KeyBoards(textBox);
                keyBoards.Close += KeyBoards_Close;
                popupKeyboards.Child = keyBoards;
                grid.Children.Add(popupKeyboards);
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询页面" + "(DepositQueryWindow)", "创建键盘(CreateKeyboards)错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// Setting IsOpen to false and then true reopens the popup from scratch. StaysOpen follows
        /// the box's keyboard focus: a focused box keeps the popup open on outside clicks, while an
        /// unfocused one lets an outside click close it.
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            try
            {
                if (Public.isFullKeyboard)   // 配置项系统使用-键盘-有完整键盘
                {
                    return;
                }
                popupKeyboards.IsOpen = false;
                popupKeyboards.IsOpen = true;
                popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询页面" + "(DepositQueryWindow)", "打开键盘(OpenKeyboards)错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// The null check covers the configuration where the popup was never created. It lets every
        /// search path call this method unconditionally.
        /// </summary>
        private void CloseKeyboards()
        {
            try
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询页面" + "(DepositQueryWindow)", "关闭键盘(CloseKeyboards)错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// Handler for the keyboard's Close event, so the keyboard's own close key hides the popup
        /// too.
        /// </summary>
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        #endregion ## 获取焦点，创建键盘等
        #region ## 押金状态
        /// <summary>
        /// Adds four buttons to sp1 with tags -1, 1, 2 and 3. They reuse the status codes that
        /// BindData's status column and the refund and forfeiture checks compare against. Click and
        /// TouchDown both go to the same handler.
        /// </summary>
        private void InitDepositState()
        {
            RadioButton rb;
            rb = CreateRadioButton(-1, Application.Current.TryFindResource("str_All").ToString(), false);
            rb.Click += DepositStateClick;
            rb.TouchDown += DepositStateClick;
            sp1.Children.Add(rb);

            rb = CreateRadioButton(1, Application.Current.TryFindResource("m_202111171345").ToString(), true);
            rb.Click += DepositStateClick;
            rb.TouchDown += DepositStateClick;
            sp1.Children.Add(rb);
            // The tag of the button created checked becomes the starting filter, keeping the
            // selected button and the query in step.
            depositCheckedValue = int.Parse(rb.Tag.ToString());

            rb = CreateRadioButton(2, Application.Current.TryFindResource("m_202111171342").ToString(), false);
            rb.Click += DepositStateClick;
            rb.TouchDown += DepositStateClick;
            sp1.Children.Add(rb);

            rb = CreateRadioButton(3, Application.Current.TryFindResource("m_202111171343").ToString(), false);
            rb.Click += DepositStateClick;
            rb.TouchDown += DepositStateClick;
            sp1.Children.Add(rb);
        }
        /// <summary>
        /// The boxed int tag is read back through its string form. The page resets to 1 because the
        /// filtered set changes and the old page may not exist in it.
        /// </summary>
        private void DepositStateClick(object sender, RoutedEventArgs e)
        {
            depositCheckedValue = int.Parse((sender as RadioButton).Tag.ToString());
            pageIndex = 1;
            BindData();
        }
        #endregion ## 押金状态
        #region ## 餐段，弹窗创建，界面返回
        /// <summary>
        /// Turns the period configuration into radio buttons in sp2. Only the first returned entry
        /// is read. Each of its five numbered slots becomes a button when its enable flag is 1, and
        /// an "all" button with tag -1 always comes first. If the fetch fails, only the "all"
        /// button exists and it starts checked, since periodCheckValue stays -1.
        /// </summary>
        private void InitPeriod()
        {
            List<Models.Returns.PeriodTimeListItem> periods = new List<Models.Returns.PeriodTimeListItem>();
            Models.Returns.PeriodResponseModel pmodel = ApigetPeriodTime();
            if (pmodel != null && pmodel.code == "0")
            {
                List<Models.Returns.GetPeriodTimeReturn> periodTimes = pmodel.list;
                if (periodTimes != null && periodTimes.Count() > 0)
                {
                    Models.Returns.GetPeriodTimeReturn periodModel = periodTimes[0];
                    if (periodModel.isnoenable == 1)
                    {
                        periods.Add(new Models.Returns.PeriodTimeListItem
                        {
                            ptid = periodModel.ptid,
                            ptname = periodModel.ptname
                        });
                    }
                    if (periodModel.isnoenable2 == 1)
                    {
                        periods.Add(new Models.Returns.PeriodTimeListItem
                        {
                            ptid = periodModel.ptid2,
                            ptname = periodModel.ptname2
                        });
                    }
                    if (periodModel.isnoenable3 == 1)
                    {
                        periods.Add(new Models.Returns.PeriodTimeListItem
                        {
                            ptid = periodModel.ptid3,
                            ptname = periodModel.ptname3
                        });
                    }
                    if (periodModel.isnoenable4 == 1)
                    {
                        periods.Add(new Models.Returns.PeriodTimeListItem
                        {
                            ptid = periodModel.ptid4,
                            ptname = periodModel.ptname4
                        });
                    }
                    if (periodModel.isnoenable5 == 1)
                    {
                        periods.Add(new Models.Returns.PeriodTimeListItem
                        {
                            ptid = periodModel.ptid5,
                            ptname = periodModel.ptname5
                        });
                    }
                    // The default selection is the ptid on the response itself, not on a slot. If
                    // no enabled slot carries that id, no period button starts checked, even
                    // though the query filters on it.
                    periodCheckValue = pmodel.ptid;
                }
            }
            periods.Insert(0, new Models.Returns.PeriodTimeListItem
            {
                ptid = -1,
                ptname = Application.Current.TryFindResource("str_All").ToString()
            });

            // Example: grid_2_1 is 905 wide and three slots are enabled, so periods.Count is 4 and
            // each button gets (905 - 5) / (4 + 4) = 112.5. The status buttons created next reuse
            // the same width.
            controlWidth = (grid_2_1.ActualWidth - 5) / (4 + periods.Count);

            RadioButton rb;
            foreach (var item in periods)
            {
                // A button starts checked when its id equals the current period filter, so the
                // checked button matches the value the first query sends.
                rb = CreateRadioButton(item.ptid, item.ptname, item.ptid == periodCheckValue);
                rb.Click += PeriodClick;
                rb.TouchDown += PeriodClick;
                this.sp2.Children.Add(rb);
            }
            // The left margin grows by one unit per period button.
            sp2.Margin = new Thickness(6 + periods.Count, 0, 0, 0);
        }
        /// <summary>
        /// 获取餐段
        /// </summary>
        /// <returns></returns>
        private Models.Returns.PeriodResponseModel ApigetPeriodTime()
        {
            // Returns the response only when its code is "0". A null response, a non-zero code
            // (after its msg is shown in a modal box owned by this window) and an exception (after
            // logging) all return null. InitPeriod treats null as having no periods.
            try
            {
                Models.Returns.PeriodResponseModel pmodel = new Service.BasicData.BasicDataService().GetPeriodTime(true);
                if (pmodel == null)
                {
                    return null;
                }

                if (pmodel.code != "0")
                {
                    new MsgBox(
                        Application.Current.TryFindResource("str_Systemnote").ToString(),
                        pmodel.msg,
                        MsgBoxButton.OK
                    )
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    }.ShowDialog();
                    return null;
                }
                return pmodel;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询页面" + "(DepositQueryWindow)", "获取餐段(ApigetPeriodTime)错误:" + ex.Message + ex.StackTrace + ex.Source);
                return null;
            }
        }
        /// <summary>
        /// Same pattern as the status buttons: parse the tag, go back to page 1, and query again.
        /// </summary>
        private void PeriodClick(object sender, RoutedEventArgs e)
        {
            periodCheckValue = int.Parse((sender as RadioButton).Tag.ToString());
            pageIndex = 1;
            BindData();
        }
        /// <summary>
        /// 创建单选按钮
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="content"></param>
        /// <param name="isChecked"></param>
        /// <returns></returns>
        private RadioButton CreateRadioButton(object tag, string content, bool isChecked)
        {
            // Width comes from controlWidth at the moment of the call. Buttons are not focusable,
            // so tapping a filter does not take focus from the search box. Every button except the
            // one tagged -1 gets a -1 left margin, so neighbouring borders overlap into a single
            // line. The check compares the tag's string form, so an int -1 matches.
            return new RadioButton
            {
                Focusable = false,
                Tag = tag,
                IsChecked = isChecked,
                Style = this.FindResource("RadioButton_Check_1fae92") as Style,
                FontSize = 16,
                Height = 40,
                Width = this.controlWidth,
                Content = content,
                Margin = (tag.ToString() == "-1") ? new Thickness(0, 0, 0, 0) : new Thickness(-1, 0, 0, 0)
            };
        }
        #endregion ## 餐段，弹窗创建，界面返回
        #region ## 日历
        /// <summary>
        /// Both labels start at today in yyyy-MM-dd form. BindData sends that exact text as
        /// startdate and enddate. Neither calendar can be paged past today because of
        /// DisplayDateEnd.
        /// </summary>
        private void InitTimeAndCalendar()
        {
            this.startTime.Content = DateTime.Now.ToString("yyyy-MM-dd");
            this.startTimeCalendar = new System.Windows.Controls.Calendar
            {
                SelectedDate = Convert.ToDateTime(this.startTime.Content.ToString()),
                DisplayDateEnd = new DateTime?(DateTime.Today),
                Style = (this.FindResource("CalendarStyle1") as Style),
                CalendarButtonStyle = (this.FindResource("CalendarButtonStyle1") as Style),
                CalendarDayButtonStyle = (this.FindResource("CalendarDayButtonStyle1") as Style),
                CalendarItemStyle = (this.FindResource("CalendarItemStyle1") as Style),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalContentAlignment = VerticalAlignment.Top,
                Margin = new Thickness(4, 110, 0, 0)
            };
            // The handler reads endTimeCalendar, which is only assigned further down in this
            // method. That works because it fires only on user selections after loading has
            // finished. The SelectedDate in the initializer is applied before the handler is
            // attached.
            this.startTimeCalendar.SelectedDatesChanged += delegate (object ss, SelectionChangedEventArgs ee)
            {
                // If the user picks a start day after the current end day, a reminder is shown.
                // The label keeps its previous date and the calendar stays open. The calendar
                // itself still holds the rejected day, and later comparisons use that value.
                if (this.startTimeCalendar.SelectedDate.Value.CompareTo(this.endTimeCalendar.SelectedDate.Value) > 0)
                {
                    new SimpleReminder(Application.Current.TryFindResource("str_Starttimecannotbelaterthanendtime").ToString(), 2).ShowDialog();
                    return;
                }
                // The label is written before hiding and rebinding, because BindData reads the
                // date from the label, not from the calendar. The page index is not reset here.
                this.startTime.Content = this.startTimeCalendar.SelectedDate.Value.ToString("yyyy-MM-dd");
                this.startTimeCalendar.Visibility = Visibility.Hidden;
                this.BindData();
            };
            // Hidden until StartTime_MouseDown shows it. The left margin of 4, against 150 for the
            // end calendar, sets the horizontal position of each pop-up.
            this.startTimeCalendar.Visibility = Visibility.Hidden;
            this.grid.Children.Add(this.startTimeCalendar);
            Grid.SetRow(this.startTimeCalendar, 0);
            Grid.SetRowSpan(this.startTimeCalendar, 5);

            this.endTime.Content = DateTime.Now.ToString("yyyy-MM-dd");
            // The initial selection is parsed from the start label, which holds today just like
            // the end label does. Both calendars therefore open on the same day.
            this.endTimeCalendar = new System.Windows.Controls.Calendar
            {
                SelectedDate = Convert.ToDateTime(this.startTime.Content.ToString()),
                DisplayDateEnd = new DateTime?(DateTime.Today),
                Style = (this.FindResource("CalendarStyle1") as Style),
                CalendarButtonStyle = (this.FindResource("CalendarButtonStyle1") as Style),
                CalendarDayButtonStyle = (this.FindResource("CalendarDayButtonStyle1") as Style),
                CalendarItemStyle = (this.FindResource("CalendarItemStyle1") as Style),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalContentAlignment = VerticalAlignment.Top,
                Margin = new Thickness(150, 110, 0, 0)
            };
            // Mirrors the start handler. An end day earlier than the selected start day is
            // rejected with the same reminder, and the end label keeps its value.
            this.endTimeCalendar.SelectedDatesChanged += delegate (object ss, SelectionChangedEventArgs ee)
            {
                if (this.startTimeCalendar.SelectedDate.Value.CompareTo(this.endTimeCalendar.SelectedDate.Value) > 0)
                {
                    new SimpleReminder(Application.Current.TryFindResource("str_Starttimecannotbelaterthanendtime").ToString(), 2).ShowDialog();
                    return;
                }
                this.endTime.Content = this.endTimeCalendar.SelectedDate.Value.ToString("yyyy-MM-dd");
                this.endTimeCalendar.Visibility = Visibility.Hidden;
                this.BindData();
            };
            this.endTimeCalendar.Visibility = Visibility.Hidden;
            this.grid.Children.Add(this.endTimeCalendar);
            Grid.SetRow(this.endTimeCalendar, 0);
            Grid.SetRowSpan(this.endTimeCalendar, 5);
        }

        /// <summary>
        /// A press anywhere on the grid that reaches this handler hides both calendars. Marking it
        /// handled stops the press from travelling further up.
        /// </summary>
        private void GridClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.startTimeCalendar.Visibility = Visibility.Hidden;
            this.endTimeCalendar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Only one calendar is shown at a time. Opening the start calendar hides the end one, and
        /// the next handler does the reverse.
        /// </summary>
        private void StartTime_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.endTimeCalendar.Visibility = Visibility.Hidden;
            this.startTimeCalendar.Visibility = Visibility.Visible;
        }

        private void EndTime_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.startTimeCalendar.Visibility = Visibility.Hidden;
            this.endTimeCalendar.Visibility = Visibility.Visible;
        }
        #endregion
        #region ## 数据绑定，退押金，罚没押金
        /// <summary>
        /// Queries one page and rebuilds the list grid from scratch: a header row at row 0 across
        /// nine columns, then each record at row i + 1. The page size follows the grid height.
        /// Example: an ActualHeight of 900 gives (900 - 180 - 40) / 55 = 12.36, which is cut to 12
        /// rows. The search text goes out as both tableno and depositno, so one box matches either
        /// kind of number.
        /// </summary>
        private void BindData()
        {
            try
            {
                // unfilteredQuery switches the query mode. When it is 1, set by pressing Enter in the
                // search box, the query ignores the date range, status and meal period. It uses
                // the fixed range 2000-01-01 to 2100-01-01, status -1, ptid -1 and page 1, so a
                // deposit or table number is found no matter which filters are currently selected.
                DepositRecordModel model = new OperateService().GetCafeteriaDeposit(new DepositRecordRequest
                {
                    tableno = search.Text.Trim(),
                    startdate = unfilteredQuery == 1 ? "2000-01-01" : startTime.Content.ToString(),
                    enddate = unfilteredQuery == 1 ? "2100-01-01" : endTime.Content.ToString(),
                    status = unfilteredQuery == 1 ? -1 : depositCheckedValue,
                    ptid = unfilteredQuery == 1 ? -1 : periodCheckValue,
                    depositno = search.Text.Trim(),
                    page = (unfilteredQuery == 1) ? 1 : pageIndex,
                    limit = (int)(((grid.ActualHeight - 180 - 40) / 55)),
                }, true);

                // Both the data and every visual child and row definition are dropped first. A
                // query that returns nothing therefore leaves only the header.
                dataList.Clear();
                list.Children.Clear();
                list.RowDefinitions.Clear();

                // The header cells get a bottom border only when there are no rows, so an empty
                // table is still closed off at the bottom. Data rows draw their own lines
                // otherwise.
                bool data = (model != null && model.code == "0" && model.list != null && model.list.Count > 0);

                list.RowDefinitions.Add(new RowDefinition());

                // 表头
                Label label = CreateLabel(40, Application.Current.FindResource("m_202111201346").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));

                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 0);
                label = CreateLabel(40, Application.Current.FindResource("str_zdcx_dgtch2").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 1);
                label = CreateLabel(40, Application.Current.FindResource("m_202111201347").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 2);
                label = CreateLabel(40, Application.Current.FindResource("str_Amount").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 3);
                label = CreateLabel(40, Application.Current.FindResource("m_202111201348").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 4);
                label = CreateLabel(40, Application.Current.FindResource("str_Paymentmethod").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 5);
                label = CreateLabel(40, Application.Current.FindResource("str_hycz_dgtch10").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 6);
                label = CreateLabel(40, Application.Current.FindResource("str_Operator").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 7);
                label = CreateLabel(40, Application.Current.FindResource("str_hycz_dgtch11").ToString(), "#ffffff", "#6EA5BA", new Thickness(0, 0, 1, data ? 0 : 1));
                list.Children.Add(label);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 8);

                // 数据
                if (model != null && model.code == "0" && model.list != null && model.list.Count > 0)
                {
                    // dataList now refers to the service's list. The Enter handler reads its Count
                    // after this call returns.
                    dataList = model.list;

                    for (int i = 0; i < dataList.Count; i++)
                    {
                        list.RowDefinitions.Add(new RowDefinition());

                        // Every cell of the row carries the row's record in Tag, which lets the
                        // action handlers further down get the record back from whichever label
                        // was pressed.
                        label = CreateLabel(55, dataList[i].depositno, "#000000", "#ffffff", new Thickness(1, 0, 1, 1), dataList[i]);
                        list.Children.Add(label);
                        Grid.SetRow(label, i + 1);
                        Grid.SetColumn(label, 0);

                        #region 台位信息
                        Border border1 = new Border
                        {
                            Height = 55,
                            BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb")),
                            BorderThickness = new Thickness(0, 0, 1, 1),
                            VerticalAlignment = VerticalAlignment.Center
                        };
                        StackPanel statckPanel1 = new StackPanel
                        {
                            Orientation = Orientation.Vertical,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        };
                        // The table number and, when present, the table name are stacked in one
                        // cell. The -7 top margin pulls the second line up so both fit in the
                        // 55-high row.
                        label = CreateLabel(30, dataList[i].tableno.ToString(), "#000000", "#ffffff", new Thickness(0, 0, 0, 0), dataList[i]);
                        statckPanel1.Children.Add(label);
                        if (!string.IsNullOrEmpty(dataList[i].tablename))
                        {
                            label = CreateLabel(30, dataList[i].tablename, "#000000", "#ffffff", new Thickness(0, 0, 0, 0), dataList[i]);
                            label.Margin = new Thickness(0, -7, 0, 0);
                            statckPanel1.Children.Add(label);
                        }
                        border1.Child = statckPanel1;
                        list.Children.Add(border1);
                        Grid.SetRow(border1, i + 1);
                        Grid.SetColumn(border1, 1);

                        #endregion
                        #region 人数
                        label = CreateLabel(55, dataList[i].member.ToString(), "#000000", "#ffffff", new Thickness(0, 0, 1, 1), dataList[i]);
                        list.Children.Add(label);
                        Grid.SetRow(label, i + 1);
                        Grid.SetColumn(label, 2);
                        #endregion
                        #region 金额
                        // Two decimal places are always shown. For example, 50 displays as
                        // "50.00".
                        label = CreateLabel(55, dataList[i].deposit_amount.ToString("f2"), "#000000", "#ffffff", new Thickness(0, 0, 1, 1), dataList[i]);
                        list.Children.Add(label);
                        Grid.SetRow(label, i + 1);
                        Grid.SetColumn(label, 3);
                        #endregion
                        #region 状态
                        // Codes 1, 2 and 3 use the same text resources as the status filter
                        // buttons. Any other code shows "-".
                        string status = "-";
                        switch (dataList[i].status)
                        {
                            case 1:
                                status = Application.Current.FindResource("m_202111171345").ToString();
                                break;
                            case 2:
                                status = Application.Current.FindResource("m_202111171342").ToString();
                                break;
                            case 3:
                                status = Application.Current.FindResource("m_202111171343").ToString();
                                break;
                        }
                        label = CreateLabel(55, status, "#000000", "#ffffff", new Thickness(0, 0, 1, 1), dataList[i]);
                        list.Children.Add(label);
                        Grid.SetRow(label, i + 1);
                        Grid.SetColumn(label, 4);
                        #endregion
                        #region 方式
                        label = CreateLabel(55, dataList[i].pmname, "#000000", "#ffffff", new Thickness(0, 0, 1, 1), dataList[i]);
                        list.Children.Add(label);
                        Grid.SetRow(label, i + 1);
                        Grid.SetColumn(label, 5);
                        #endregion
                        #region 操作时间
                        // The timestamp is split at its spaces into two stacked lines. A value
                        // with no space gives a one-element array, so times[1] throws and the
                        // outer catch logs it, leaving the grid only partly built.
                        string[] times = dataList[i].datetime.Split(' ');

                        Border border2 = new Border
                        {
                            Height = 55,
                            BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb")),
                            BorderThickness = new Thickness(0, 0, 1, 1)
                        };
                        StackPanel stackPanel2 = new StackPanel
                        {
                            Orientation = Orientation.Vertical,
                            HorizontalAlignment = HorizontalAlignment.Center
                        };

                        label = CreateLabel(30, times[0], "#000000", "#ffffff", new Thickness(0, 0, 0, 0), dataList[i]);
                        stackPanel2.Children.Add(label);
                        label = CreateLabel(30, times[1], "#000000", "#ffffff", new Thickness(0, 0, 0, 0), dataList[i]);
                        label.Margin = new Thickness(0, -7, 0, 0);
                        stackPanel2.Children.Add(label);
                        border2.Child = stackPanel2;
                        list.Children.Add(border2);
                        Grid.SetRow(border2, i + 1);
                        Grid.SetColumn(border2, 6);

                        #endregion
                        #region 操作员
                        label = CreateLabel(55, dataList[i].operator_epname, "#000000", "#ffffff", new Thickness(0, 0, 1, 1), dataList[i]);
                        list.Children.Add(label);
                        Grid.SetRow(label, i + 1);
                        Grid.SetColumn(label, 7);
                        #endregion
                        #region 退罚按钮
                        Border border3 = new Border
                        {
                            Height = 55,
                            BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb")),
                            BorderThickness = new Thickness(0, 0, 1, 1)
                        };
                        StackPanel stackPanel3 = new StackPanel
                        {
                            Orientation = Orientation.Vertical,
                        };

                        StackPanel sp3 = new StackPanel
                        {
                            Orientation = Orientation.Horizontal,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        };
                        // The action cell has two lines. The first holds a label wired to
                        // BackDeposit and one wired to PrintDepositSheet, and the second a label
                        // wired to ForfeitureDeposit. Each one carries the row's record in Tag.
                        label = CreateLabel(30, Application.Current.FindResource("m_202111171339").ToString(), "#1fae92", "#ffffff", new Thickness(0, 0, 0, 0), dataList[i]);
                        label.MouseLeftButtonDown += BackDeposit;
                        label.TouchDown += BackDeposit;
                        sp3.Children.Add(label);
                        label = CreateLabel(30, Application.Current.FindResource("str_Addneworder").ToString(), "#1fae92", "#ffffff", new Thickness(0, 0, 0, 0), dataList[i]);
                        label.Margin = new Thickness(10, 0, 0, 0);
                        label.MouseLeftButtonDown += PrintDepositSheet;
                        label.TouchDown += PrintDepositSheet;
                        sp3.Children.Add(label);
                        stackPanel3.Children.Add(sp3);
                        StackPanel sp4 = new StackPanel
                        {
                            HorizontalAlignment = HorizontalAlignment.Center
                        };
                        label = CreateLabel(30, Application.Current.FindResource("m_202111171340").ToString(), "#1fae92", "#ffffff", new Thickness(0, 0, 0, 0), dataList[i]);
                        label.Margin = new Thickness(0, -7, 0, 0);
                        label.MouseLeftButtonDown += ForfeitureDeposit; ;
                        label.TouchDown += ForfeitureDeposit;
                        sp4.Children.Add(label);
                        stackPanel3.Children.Add(sp4);
                        border3.Child = stackPanel3;
                        list.Children.Add(border3);
                        Grid.SetRow(border3, i + 1);
                        Grid.SetColumn(border3, 8);
                        #endregion
                    }

                    // The first resource string is formatted with {0} as total pages and {1} as
                    // total records. pageInfo2 shows current/total, for example "2/5".
                    pageCount = model.totalPage;
                    pageInfo.Content = string.Format(Application.Current.FindResource("m_202111191659").ToString(), model.totalPage, model.totalSize);
                    pageInfo2.Content = pageIndex + "/" + model.totalPage;
                }
                else
                {
                    // On an empty or failed result, paging returns to its start so the Up and Down
                    // buttons stay within range. The page labels keep their previous text.
                    pageIndex = 1;
                    pageCount = 1;
                }

                // The service's message is shown only when the user searched for something and
                // nothing was found. A null model gives a reminder with a null message.
                if (dataList.Count == 0 && search.Text.Trim() != "")
                {
                    SimpleReminder simpleReminder = new SimpleReminder(model?.msg, 2);
                    simpleReminder.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "(BindData)数据绑定错误:" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Row-label entry point. It gets the record from the pressed label's Tag and passes it to
        /// the overload that does the work. The Enter handler calls that overload directly.
        /// </summary>
        private void BackDeposit(object sender, RoutedEventArgs e)
        {
            try
            {
                WebUtils.WriteLog("押金查询", "退押金业务2");
                BackDeposit((sender as Label).Tag as DepositListModel);
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "(BackDeposit)退押金事件错误:" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Refunds a deposit. The record is looked up again by deposit number across all dates,
        /// statuses and periods with limit 1, so the checks use current server data rather than the
        /// row as drawn. If that lookup fails or comes back empty, nothing happens and nothing is
        /// shown.
        /// </summary>
        private void BackDeposit(DepositListModel depositModel)
        {
            try
            {
                DepositRecordModel model = new OperateService().GetCafeteriaDeposit(new DepositRecordRequest
                {
                    startdate = "2000-01-01",
                    enddate = "2100-01-01",
                    status = -1,
                    ptid = -1,
                    depositno = depositModel.depositno.Trim(),
                    page = 1,
                    limit = 1
                }, true);
                if (model != null && model.code == "0" && model.list != null && model.list.Count > 0)
                {
                    // Status 2 and status 3 each end the flow with their own reminder. Every early
                    // exit clears the search box and resets the unfiltered flag, so the next query
                    // uses the normal filters.
                    if (model.list[0].status == 2)
                    {
                        new SimpleReminder(Application.Current.FindResource("m_202203080958").ToString(), 2).ShowDialog();
                        search.Text = "";
                        unfilteredQuery = 0;
                        return;
                    }
                    if (model.list[0].status == 3)
                    {
                        new SimpleReminder(Application.Current.FindResource("m_202203080959").ToString(), 2).ShowDialog();
                        search.Text = "";
                        unfilteredQuery = 0;
                        return;
                    }
                    // The three extra checks apply only while isCheckout is 0: the CheckingOuting
                    // privilege, a CarryoversFlag other than 1, and CanHandleDeposit with type 0.
                    // Records with any other isCheckout value go straight to confirmation.
                    if (model.list[0].isCheckout == 0)
                    {
                        if (!APICommons.ValidatePrivilege("CheckingOuting"))
                        {
                            new SimpleReminder(Application.Current.TryFindResource("str_Youdonothavecheckoutauthority").ToString(), 2).ShowDialog();
                            search.Text = "";
                            unfilteredQuery = 0;
                            return;
                        }
                        if (SettleAccounts.Api.CarryoversFlag() == 1)
                        {
                            new SimpleReminder(Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), 2).ShowDialog();
                            search.Text = "";
                            unfilteredQuery = 0;
                            return;
                        }
                        ApiModel canhandle = new OperateService().CanHandleDeposit(0, depositModel.depositno, true);
                        // Only a non-null response with a non-zero code blocks the flow. A null
                        // response lets the refund go ahead.
                        if (canhandle != null && canhandle.code != "0")
                        {
                            new MessageReminder.MessageReminder(canhandle?.msg)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            }.ShowDialog();
                            search.Text = "";
                            unfilteredQuery = 0;
                            return;
                        }
                    }
                    // Nothing is sent unless the confirmation dialog returns true. Cancelling
                    // leaves the record and the list as they are.
                    if (new BackDepositReminder { Owner = this }.ShowDialog().Value)
                    {
                        // A refund uses handleType 0 and the full deposit_amount of the displayed
                        // row. id and depositno also come from the row, not from the fresh lookup.
                        ApiModel apiModel = new OperateService().HandleDeposit(new HandleDepositRequest
                        {
                            computerip = Public.LocalIpV4HostIP,
                            id = depositModel.id,
                            operatorAmount = depositModel.deposit_amount,
                            handleType=0,
                            operatorEpno = Public.LoginNo,
                            depositno = depositModel.depositno
                        }, true);

                        // On failure, a record with notype 0 that is not checked out gets the
                        // FailReminder. If the user accepts it, a settlement window opens for its
                        // table with the member type and coupon expansion data. Other failures
                        // only show the service message. Either way the method returns without
                        // rebinding.
                        if (apiModel?.code != "0")
                        {
                            if (depositModel.notype == 0 && model.list[0].isCheckout == 0)
                            {
                                if (this.Fail(apiModel))
                                {
                                    // The coupon list holds expandid only when it is non-empty.
                                    // Otherwise settlement gets an empty list.
                                    List<string> couponIds = new List<string>();
                                    if (!string.IsNullOrEmpty(model.list[0].expandid))
                                    {
                                        couponIds.Add(model.list[0].expandid);
                                    }
                                    SettleAccounts.SettleAccountsMain settle = new SettleAccounts.SettleAccountsMain(model.list[0].tableno, model.list[0].membertypeid.ToString(), new Models.Member.CouponExpandInfo
                                    {
                                        CouponIds = couponIds,
                                        TemplateId = model.list[0].expandtempletid,
                                        ExpandDishes = model.list[0].expanddishs,
                                        ExpandDiscount = model.list[0].expanddiscount,
                                        expandscope = model.list[0].expandscope
                                    }, this);
                                    // The settlement window is shown only when its isUseTable is
                                    // not 0. It is parented to this window owner's own owner.
                                    if (settle.isUseTable != 0)
                                    {
                                        settle.Owner = this.Owner.Owner;
                                        settle.ShowInTaskbar = false;
                                        settle.ShowDialog();
                                    }
                                }
                            }
                            else
                            {
                                new MessageReminder.MessageReminder(apiModel?.msg)
                                {
                                    Owner = this
                                }.ShowDialog();
                            }
                            return;
                        }
                        else
                        {
                            // On success, a mobile-paid deposit still needs the payment refunded
                            // through MobilPayRefundWindow. It receives the total paid and the
                            // refund amount. Example: deposit 100 and payment 30 give a total of
                            // 130 and a refund of 100.
                            if (depositModel.pmtype == PublicForms.PublicClass.MOBILE_TYPE_ID)
                            {
                                MobilPayRefundWindow window = new MobilPayRefundWindow(new Models.payment
                                {
                                    pmid = depositModel.pmid,
                                    pmname = depositModel.pmname,
                                    pmtype = depositModel.pmtype,
                                    passages = 0
                                },
                                depositModel.merchant_order_num,
                                depositModel.deposit_amount + depositModel.payment_amount,
                                depositModel.refund_deposit_num,
                                depositModel.deposit_amount,
                                FastFoodClass.KCtableNo, "", "")
                                {
                                    Owner = this,
                                    Background = { Opacity = 0.2 },
                                    ShowInTaskbar = false
                                };
                                // If the refund window confirms, the search box is cleared, the
                                // list rebound and the service message shown. If it is cancelled
                                // or fails, RecoverCafeteriaDepositStatus is called with the fresh
                                // record's billid and a refund-failed reminder is shown, without
                                // rebinding.
                                if (window.ShowDialog().Value)
                                {
                                    search.Text = "";
                                    unfilteredQuery = 0;
                                    BindData();
                                    new SimpleReminder(apiModel?.msg, 2).ShowDialog();
                                }
                                else
                                {
                                    WebUtils.WriteLog("押金查询", "(MobilPayRefundWindow: 页面关闭返回false)");
                                    new OperateService().RecoverCafeteriaDepositStatus(model.list[0].billid, true);
                                    new SimpleReminder(Application.Current.FindResource("str_Refundfailed").ToString(), 2).ShowDialog();
                                }
                            }
                            else
                            {
                                // Other payment types need no extra step. The list is rebound
                                // before the message appears, so the updated status is already
                                // visible behind it.
                                search.Text = "";
                                unfilteredQuery = 0;
                                BindData();
                                new SimpleReminder(apiModel?.msg, 2).ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "(BackDeposit)退押金错误:" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Row-label entry point for forfeiture. It gets the record from the pressed label's Tag in
        /// the same way as the refund handler.
        /// </summary>
        private void ForfeitureDeposit(object sender, RoutedEventArgs e)
        {
            try
            {
                WebUtils.WriteLog("押金查询", "罚没押金业务2");
                ForfeitureDeposit((sender as Label).Tag as DepositListModel);
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "罚没押金事件错误:" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Forfeits a deposit. The structure matches the refund flow: a fresh lookup, rejection of
        /// status 2 and 3, checks while isCheckout is 0 (here CanHandleDeposit uses type 1),
        /// confirmation, then HandleDeposit with handleType 1. The forfeited amount comes from
        /// DepositForfeitureWindow instead of being the whole deposit.
        /// </summary>
        private void ForfeitureDeposit(DepositListModel depositModel)
        {
            try
            {
                DepositRecordModel model = new OperateService().GetCafeteriaDeposit(new DepositRecordRequest
                {
                    startdate = "2000-01-01",
                    enddate = "2100-01-01",
                    status = -1,
                    ptid = -1,
                    depositno = depositModel.depositno.Trim(),
                    page = 1,
                    limit = 1
                }, true);
                if (model != null && model.code == "0" && model.list != null && model.list.Count > 0)
                {
                    if (model.list[0].status == 2)
                    {
                        new SimpleReminder(Application.Current.FindResource("m_202203080958").ToString(), 2).ShowDialog();
                        search.Text = "";
                        unfilteredQuery = 0;
                        return;
                    }
                    if (model.list[0].status == 3)
                    {
                        new SimpleReminder(Application.Current.FindResource("m_202203080959").ToString(), 2).ShowDialog();
                        search.Text = "";
                        unfilteredQuery = 0;
                        return;
                    }
                    if (model.list[0].isCheckout == 0)
                    {
                        if (!APICommons.ValidatePrivilege("CheckingOuting"))
                        {
                            new SimpleReminder(Application.Current.TryFindResource("str_Youdonothavecheckoutauthority").ToString(), 2).ShowDialog();
                            search.Text = "";
                            unfilteredQuery = 0;
                            return;
                        }
                        if (SettleAccounts.Api.CarryoversFlag() == 1)
                        {
                            new SimpleReminder(Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), 2).ShowDialog();
                            search.Text = "";
                            unfilteredQuery = 0;
                            return;
                        }
                        ApiModel canhandle = new OperateService().CanHandleDeposit(1, depositModel.depositno, true);
                        if (canhandle != null && canhandle.code != "0")
                        {
                            new MessageReminder.MessageReminder(canhandle?.msg)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            }.ShowDialog();
                            search.Text = "";
                            unfilteredQuery = 0;
                            return;
                        }
                    }

                    // The dialog's Money value is read only after it returns true, and that value
                    // becomes operatorAmount.
                    DepositForfeitureWindow depositForfeiture = new DepositForfeitureWindow() { Owner = this };
                    if (depositForfeiture.ShowDialog().Value)
                    {
                        ApiModel apiModel = new OperateService().HandleDeposit(new HandleDepositRequest
                        {
                            computerip = Public.LocalIpV4HostIP,
                            id = depositModel.id,
                            operatorAmount = depositForfeiture.Money,
                            handleType = 1,
                            operatorEpno = Public.LoginNo,
                            depositno = depositModel.depositno
                        }, true);
                        // Failure handling is the same as in the refund flow: a settlement offer
                        // for records with notype 0 that are not checked out, and the service
                        // message otherwise.
                        if (apiModel?.code != "0")
                        {
                            if (depositModel.notype == 0 && model.list[0].isCheckout == 0)
                            {
                                if (this.Fail(apiModel))
                                {
                                    List<string> couponIds = new List<string>();
                                    if (!string.IsNullOrEmpty(model.list[0].expandid))
                                    {
                                        couponIds.Add(model.list[0].expandid);
                                    }
                                    SettleAccounts.SettleAccountsMain settle = new SettleAccounts.SettleAccountsMain(model.list[0].tableno, model.list[0].membertypeid.ToString(), new Models.Member.CouponExpandInfo
                                    {
                                        CouponIds = couponIds,
                                        TemplateId = model.list[0].expandtempletid,
                                        ExpandDishes = model.list[0].expanddishs,
                                        ExpandDiscount = model.list[0].expanddiscount,
                                        expandscope = model.list[0].expandscope
                                    }, this);
                                    if (settle.isUseTable != 0)
                                    {
                                        settle.Owner = this.Owner.Owner;
                                        settle.ShowInTaskbar = false;
                                        settle.ShowDialog();
                                    }
                                }
                            }
                            else
                            {
                                new MessageReminder.MessageReminder(apiModel?.msg)
                                {
                                    Owner = this
                                }.ShowDialog();
                            }
                            return;
                        }
                        else
                        {
                            // Only a positive remainder is refunded to a mobile payment. Example:
                            // deposit 100 with 30 forfeited refunds 70. Forfeiting all 100 skips
                            // the refund window and just rebinds.
                            if (depositModel.pmtype == PublicForms.PublicClass.MOBILE_TYPE_ID && (depositModel.deposit_amount - depositForfeiture.Money) > 0)
                            {
                                MobilPayRefundWindow window = new MobilPayRefundWindow(new Models.payment
                                {
                                    pmid = depositModel.pmid,
                                    pmname = depositModel.pmname,
                                    pmtype = depositModel.pmtype,
                                    passages = 0
                                },
                                depositModel.merchant_order_num,
                                depositModel.deposit_amount + depositModel.payment_amount,
                                depositModel.refund_deposit_num,
                                depositModel.deposit_amount - depositForfeiture.Money,
                                FastFoodClass.KCtableNo, "", "")
                                {
                                    Owner = this,
                                    Background = { Opacity = 0.2 },
                                    ShowInTaskbar = false
                                };
                                if (window.ShowDialog().Value)
                                {
                                    search.Text = "";
                                    unfilteredQuery = 0;
                                    BindData();
                                    new SimpleReminder(apiModel?.msg, 2).ShowDialog();
                                }
                                else
                                {
                                    // Cancelling the refund window restores the deposit status
                                    // through the fresh record's billid and shows a refund-failed
                                    // reminder. This branch writes no log line.
                                    new OperateService().RecoverCafeteriaDepositStatus(model.list[0].billid, true);
                                    new SimpleReminder(Application.Current.FindResource("str_Refundfailed").ToString(), 2).ShowDialog();
                                }
                            }
                            else
                            {
                                search.Text = "";
                                unfilteredQuery = 0;
                                BindData();
                                new SimpleReminder(apiModel?.msg, 2).ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "罚没押金业务错误:" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Sends a print request for the pressed row's record with this terminal's IP, the
        /// logged-in number and isbuyin set to 1. The service's message is shown in a reminder,
        /// which is null if the call returns nothing.
        /// </summary>
        private void PrintDepositSheet(object sender, RoutedEventArgs e)
        {
            try
            {
                DepositListModel model = (sender as Label).Tag as DepositListModel;
                OperateService operateService = new OperateService();
                PrintCafeteriaDepositRequestModel apiModel = new PrintCafeteriaDepositRequestModel();
                apiModel.id = model.id;
                apiModel.computerip = Public.LocalIpV4HostIP;
                apiModel.epno = Public.LoginNo;
                apiModel.isbuyin = 1;
                SimpleReminder simpleReminder = new SimpleReminder(operateService.PrintCafeteriaDeposit(apiModel, true)?.msg, 2);
                simpleReminder.ShowDialog();
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "(PrintDepositSheet)打印押金事件错误:" + ex.Message + ex.StackTrace);
            }
        }
        #endregion ## 数据绑定，退押金，罚没押金
        /// <summary>
        /// 创建label控件
        /// </summary>
        /// <param name="height"></param>
        /// <param name="content"></param>
        /// <param name="foreground"></param>
        /// <param name="background"></param>
        /// <param name="thickness"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        private Label CreateLabel(double height, string content, string foreground, string background, Thickness thickness, object tag = null)
        {
            // Colours are hex strings parsed by ColorConverter. Callers pick which sides get the
            // grey #bbbbbb border, so neighbouring cells draw each grid line once. tag is where
            // row labels carry their record.
            return new Label
            {
                Tag = tag,
                Height = height,
                Content = content,
                FontSize = 16,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreground)),
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(background)),
                BorderThickness = thickness,
                BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb"))
            };
        }

        #region ## 分页事件
        /// <summary>
        /// Goes back one page only when not already on the first page. The event is marked handled
        /// before any work is done.
        /// </summary>
        private void Up_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (pageIndex > 1)
                {
                    pageIndex--;
                    BindData();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "(Up_MouseLeftButtonDown)上一页错误:" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Goes forward only while below pageCount. After an empty result pageCount is 1, so this
        /// does nothing until a query returns rows.
        /// </summary>
        private void Down_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (pageIndex < pageCount)
                {
                    pageIndex++;
                    BindData();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金查询", "(Down_MouseLeftButtonDown)下一页错误:" + ex.Message + ex.StackTrace);
            }
        }
        #endregion ## 分页事件
        #region ## 关闭模态提示框
        /// <summary>
        /// Closes the window. Nothing is passed back to the caller.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }
        #endregion
        /// <summary>
        /// Returns the FailReminder dialog's answer, which decides whether the settlement window
        /// opens. If showing the dialog throws, the error is logged and true is returned, so the
        /// caller still goes on to settlement.
        /// </summary>
        private bool Fail(ApiModel model)
        {
            try
            {
                if (new FailReminder(model?.msg) { Owner = this }.ShowDialog().Value)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("押金管理", "Fail错误：" + ex.Message + ex.StackTrace + ex.Source);
                return true;
            }
        }
    }
}
