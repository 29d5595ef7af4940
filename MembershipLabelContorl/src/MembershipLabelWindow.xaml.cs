/*
 * Shows one member's account summary and that member's category-5 tags as a paged grid of check
 * boxes, and lets staff add or remove tags. The plugin host passes in the list of members through
 * Register, and the window can step through them. For each member, InitMemberIDInfo fills the
 * summary and sets cno, and GetMembershipTag pulls every tag page into memberTags.
 * InitCheckBoxList then draws the current page of 12 on the UI thread. Ticked tags are kept in
 * mstrList by name, and the delete and add handlers rewrite memberTags locally before redrawing.
 * Closing only hides the window, so Register can refill the same instance.
 */
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using System.Collections.Generic;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using Grid = System.Windows.Controls.Grid;
using TextBlock = System.Windows.Controls.TextBlock;
using Toast = PelvaVia.Catering.WpfControls.ToastControlsClass;
using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
using APICommons = PelvaVia.Catering.UIs.WpfPos.APICommons;
using BasicsStaticInformationClass = PelvaVia.Catering.UIs.WpfPos.BasicsStaticInformationClass;

namespace MembershipLabelContorl
{
    /// <summary>
    /// 会员标签Window.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("Version", "1.0.0")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "MembershipLabelContorl")]
    [ExportMetadata("PluginType", "MembershipLabel")]
    public partial class MembershipLabelWindow : Window, IPlugger
    {
        /// <summary>
        /// Members passed in by the host. userListIndex points at the one being shown.
        /// </summary>
        List<UserAccountInfo> userListS = new List<UserAccountInfo>();
        /// <summary>
        /// Tags the user has ticked, matched to check boxes by tag_name. Redraws re-tick from this
        /// list, and a successful delete sends these names to the service.
        /// </summary>
        List<MembershipTagReturn> mstrList = new List<MembershipTagReturn>();
        MemberService memberService = new MemberService();
        /// <summary>
        /// Every tag fetched for the current card, across all service pages. Each redraw sorts it
        /// by count, highest first, and the add and delete paths rebuild it in place.
        /// </summary>
        List<MembershipTagReturn> memberTags = new List<MembershipTagReturn>();
        /// <summary>
        /// Names reported by the add dialog through OnSuccessed; AddCurrentMembershipTag merges
        /// them into memberTags.
        /// </summary>
        List<string> tagNameList = new List<string>();
        /// <summary>
        /// Scratch list used to rebuild memberTags in the add and delete paths; it is cleared at
        /// the start of each use.
        /// </summary>
        List<MembershipTagReturn> listTmp = new List<MembershipTagReturn>();
        /// <summary>
        /// Number of 12-slot grid pages, recomputed by InitCheckBoxList whenever there is at least
        /// one tag.
        /// </summary>
        int consumptionPages;
        /// <summary>
        /// Zero-based grid page. The page label shows it plus one, and GetMembershipTagList also
        /// uses it plus one as the first service page.
        /// </summary>
        int consumptionCurrentPage;
        int userListIndex;
        /// <summary>
        /// Card number of the member on screen, set by InitMemberIDInfo from cno or acno; every tag
        /// fetch, add and delete uses it.
        /// </summary>
        string cno = "";

        #region IPlugger 接口

        public string PluggerName { get; set; } = "MembershipLabelContorl";

        public string PluginType { get; set; } = "MembershipLabel";

        public MembershipLabelWindow()
        {
            InitializeComponent();
        }

        public ContentControl GetContentControl()
        {
            return this;
        }

        public IPluginHost _host;

        public void Register(IPluginHost host)
        {
            _host = host;
        }

        public void Unregister()
        {
            // Returns early when the plugin was never registered, so a second call does nothing.
            if (_host == null) return;

            this.DataContext = null;
            _host = null;
        }

        public string Command { get; set; }
        public List<PluginCommand> Commands { get; private set; }

        public void Execute(string cmd)
        { }

        #endregion IPlugger 接口

        /// <summary>
        /// Entry point from the host: obj[0] is the List&lt;UserAccountInfo&gt; and must hold at
        /// least one entry, and obj[1] is the member shown first when there are several. Paging
        /// state and the selection are reset before anything is drawn, so a window that was hidden
        /// and reused starts clean.
        /// </summary>
        public void Register(params object[] obj)
        {
            userListIndex = 0;
            consumptionCurrentPage = 0;
            consumptionPages = 0;
            mstrList.Clear();

            userListS = (List<UserAccountInfo>)obj[0];

            // Arrows for stepping between members appear only when there is more than one. Tag "0"
            // marks the forward arrow in column 2 and "1" the back arrow in column 0, and
            // Lbljia_MouseLeftButtonUp reads these.
            if (userListS.Count > 1)
            {
                Label ljia = new Label();
                ljia.Content = ">";
                ljia.FontSize = 50;
                ljia.HorizontalContentAlignment = HorizontalAlignment.Center;
                ljia.VerticalContentAlignment = VerticalAlignment.Center;
                ljia.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                ljia.Tag = "0";
                // Mouse and touch both go to the same handler, which only needs RoutedEventArgs.
                ljia.MouseLeftButtonDown += Lbljia_MouseLeftButtonUp;
                ljia.TouchDown += Lbljia_MouseLeftButtonUp;
                grdMemberID.Children.Add(ljia);
                Grid.SetColumn(ljia, 2);

                Label lbljian = new Label();
                lbljian.Content = "<";
                lbljian.FontSize = 50;
                lbljian.HorizontalContentAlignment = HorizontalAlignment.Center;
                lbljian.VerticalContentAlignment = VerticalAlignment.Center;
                lbljian.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                lbljian.Tag = "1";
                lbljian.MouseLeftButtonDown += Lbljia_MouseLeftButtonUp;
                lbljian.TouchDown += Lbljia_MouseLeftButtonUp;
                grdMemberID.Children.Add(lbljian);
                Grid.SetColumn(lbljian, 0);

                UserAccountInfo model = (UserAccountInfo)obj[1];
                InitMemberIDInfo(model);
            }
            else
            {
                InitMemberIDInfo(userListS[0]);
            }


            // Tags are fetched synchronously on this thread. Only building the grid is queued, so
            // the grid is laid out after memberTags is filled.
            memberTags.Clear();
            //会员标签
            GetMembershipTagList(cno);
            // Redraws from memberTags on a worker thread that hands the work straight back to the
            // dispatcher.
            LoadLabelInfoAsyncdelegate(cno);
        }

        /// <summary>
        /// Signature of LoadLabelInfo, so it can be started through delegate BeginInvoke.
        /// </summary>
        public delegate void Asyncdelegate(string cardNo);

        private void CallbackMethod(IAsyncResult ar)
        {
            // The delegate was passed as the async state in LoadLabelInfoAsyncdelegate. EndInvoke
            // finishes that call, and an exception thrown inside LoadLabelInfo would be rethrown
            // here on the worker thread.
            Asyncdelegate cm = (Asyncdelegate)ar.AsyncState;
            cm.EndInvoke(ar);
        }

        private void LoadLabelInfoAsyncdelegate(string cardNo)
        {
            Asyncdelegate adgm = new Asyncdelegate(LoadLabelInfo);
            // Returns at once. LoadLabelInfo then queues the grid rebuild on the dispatcher, so
            // the rebuild happens after the calling UI handler has finished.
            adgm.BeginInvoke(cardNo, new AsyncCallback(CallbackMethod), adgm);
        }

        /// <summary>
        /// Steps to the next or previous member according to the arrow's Tag. At either end of the
        /// list the index is left unchanged and nothing is reloaded.
        /// </summary>
        private void Lbljia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//防止时间冒泡
            }

            Label lb = sender as Label;
            if (lb != null)
            {
                try
                {
                    // Each member's tag list starts on its first grid page.
                    consumptionCurrentPage = 0;
                    if (Convert.ToInt32(lb.Tag) == 0)
                    {
                        if (userListIndex + 1 < userListS.Count)
                        {
                            userListIndex = userListIndex + 1;
                            LoadMemberID(userListIndex);
                        }
                    }
                    else
                    {
                        if ((userListIndex - 1) >= 0)
                        {
                            userListIndex = userListIndex - 1;
                            LoadMemberID(userListIndex);
                        }
                    }

                    // Clearing the selection here still happens before the grid is rebuilt,
                    // because that rebuild is queued on the dispatcher and only runs after this
                    // handler returns. The new member's boxes therefore start unticked.
                    mstrList.Clear();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 左右切换会员ID
        /// </summary>
        /// <param name="userListIndexTmp"></param>
        private void LoadMemberID(int userListIndexTmp)
        {
            // Redraws the summary for the member at the given index, then refetches that member's
            // tags, because the cno set by InitMemberIDInfo changes. Failures are only logged.
            try
            {
                // Tags are appended to memberTags, so it must be emptied first, or the previous card's
                // tags would stay in the grid.
                memberTags.Clear();
                //会员 标签
                InitMemberIDInfo(userListS[userListIndexTmp]);
                GetMembershipTagList(cno);
                LoadLabelInfoAsyncdelegate(cno);

            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("LoadMemberID出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the four summary text blocks, each bound through a textRunNodeModel whose Str
        /// fields are text runs taken from application resources. A null model leaves the previous
        /// member's text on screen.
        /// </summary>
        private void InitMemberIDInfo(UserAccountInfo model)
        {
            if (model != null)
            {
                textRunNodeModel tm1 = new textRunNodeModel();
                textRunNodeModel tm2 = new textRunNodeModel();
                textRunNodeModel tm3 = new textRunNodeModel();
                textRunNodeModel tm4 = new textRunNodeModel();

                string memberType = model.name + "-" + model.grade_name + "-";

                // For "wx" and "dp" accounts the card number is cno; for every other type it is
                // acno. Whichever is chosen is also stored in the cno field for the tag calls.
                if (model.type.Equals("wx") || model.type.Equals("dp"))
                {
                    txtCardNo.Text = memberType + model.cno;
                    cno = model.cno;
                }
                else
                {
                    txtCardNo.Text = memberType + model.acno;
                    cno = model.acno;
                }

                if (!string.IsNullOrEmpty(model.birthday))
                {
                    int days = GetNextBrithdayDays(model.birthday);
                    // A result of 0 means the birthday is today, so the message is shown instead
                    // of a day count.
                    if (days == 0)
                    {
                        tm1.Str1 = string.Format(Application.Current.TryFindResource("str_Brithday").ToString(),
                            model.birthday);
                        tm1.Str2 = Application.Current.TryFindResource("str_Todaysbirthday").ToString();
                        tm1.Str3 = "";
                        tm1.Str4 = "";
                    }
                    else
                    {
                        tm1.Str1 = string.Format(Application.Current.TryFindResource("str_Brithday").ToString(),
                            model.birthday) + Application.Current.TryFindResource("str_Brithday0").ToString();
                        tm1.Str2 = days.ToString();
                        tm1.Str3 = Application.Current.TryFindResource("str_Brithday1").ToString();
                        tm1.Str4 = "";
                    }
                }
                else
                {
                    tm1.Str1 = Application.Current.TryFindResource("str_Imperfect").ToString();
                    tm1.Str2 = "";
                    tm1.Str3 = "";
                    tm1.Str4 = "";
                }
                txtBrithday.DataContext = tm1;


                tm2.Str1 = Application.Current.TryFindResource("str_Consume").ToString();
                tm2.Str2 = model.user_consume_num.ToString();
                tm2.Str3 = Application.Current.TryFindResource("str_Consume1").ToString();
                // The amount and the balance are divided by 100 and printed with two decimals.
                tm2.Str4 = Convert.ToDouble(model.user_consume_amount / 100).ToString("F2");
                txtConsume.DataContext = tm2;


                // An empty or whitespace-only shop name selects the message that the member has
                // not bought anything at any store.
                if (string.IsNullOrEmpty(model.last_consume_shop_name.Trim()))
                {
                    tm3.Str1 = Application.Current.TryFindResource("str_Shop").ToString();
                    tm3.Str2 = Application.Current.TryFindResource("str_Noconsumptioninanystore").ToString();
                    tm3.Str3 = "";
                    tm3.Str4 = "";
                }
                else
                {
                    tm3.Str1 = Application.Current.TryFindResource("str_Shop").ToString();
                    tm3.Str2 = Application.Current.TryFindResource("str_Shop0").ToString();
                    tm3.Str3 = model.last_consume_shop_name;
                    tm3.Str4 = Application.Current.TryFindResource("str_Shop1").ToString();
                }
                txtShop.DataContext = tm3;

                tm4.Str1 = Application.Current.TryFindResource("str_Surplus").ToString();
                tm4.Str2 = Convert.ToDouble(model.balance / 100).ToString("F2");
                tm4.Str3 = Application.Current.TryFindResource("str_Surplus1").ToString();
                tm4.Str4 = model.credit.ToString();
                tm4.Str5 = Application.Current.TryFindResource("str_Surplus2").ToString();
                // Str6 is the total number of coupon ids across all of the member's coupon
                // entries.
                tm4.Str6 = GetCouponCount(model.coupons) + "";
                tm4.Str7 = Application.Current.TryFindResource("str_Surplus3").ToString();

                txtSurplus.DataContext = tm4;

            }
        }

        /// <summary>
        /// 获取优惠劵数量
        /// </summary>
        /// <param name="clist"></param>
        /// <returns></returns>
        private int GetCouponCount(List<Coupon> clist)
        {
            // Adds up coupon_ids across every entry. For example, two entries holding 3 and 2 ids
            // give 5, and an empty list gives 0.
            int couponCount = 0;
            if (clist.Count > 0)
            {
                for (int i = 0; i < clist.Count; i++)
                {
                    couponCount = couponCount + clist[i].coupon_ids.Count();
                }
            }

            return couponCount;
        }

        /// <summary>
        /// 距离下次XX生日多少天
        /// </summary>
        /// <param name="birthday"></param>
        private int GetNextBrithdayDays(string birthday)
        {
            // Counts whole days from today to the member's next birthday, with 0 meaning today.
            // The birthday's month and day are rebuilt in the current year. If that date has
            // already passed, it is moved one year ahead, so a birthday two days ago gives about
            // 363 or 364.
            DateTime dt = Convert.ToDateTime(birthday);
            DateTime thisYear = Convert.ToDateTime(dt.ToString("yyyy-MM-dd"));
            string Month = thisYear.Month.ToString();
            string Day = thisYear.Day.ToString();
            string Year = DateTime.Now.Year.ToString();
            // 29 February does not exist in a non-leap year, so the 28th is used to keep the date
            // string parseable.
            if (thisYear.Month == 2 && thisYear.Day == 29 && !DateTime.IsLeapYear(DateTime.Now.Year))
            {
                Day = "28";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(Year);
            sb.Append("-");
            sb.Append(Month);
            sb.Append("-");
            sb.Append(Day);

            DateTime dts = Convert.ToDateTime(sb.ToString());
            if (DateTime.Now.Date > dts)
            {
                dts = dts.AddYears(1);
            }

            // Both dates go through ToShortDateString, which drops the time of day, so Days counts
            // whole calendar days.
            DateTime ResourceDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            DateTime next = Convert.ToDateTime(dts.ToShortDateString());
            TimeSpan ts = next.Subtract(ResourceDate);
            return ts.Days;
        }

        /// <summary>
        /// Runs on the worker thread started by LoadLabelInfoAsyncdelegate, but does all of its
        /// work through the dispatcher, because it touches gd_Label and must run on the UI thread.
        /// cardNo is not used; the grid is built from memberTags as it stands.
        /// </summary>
        private void LoadLabelInfo(string cardNo)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                gd_Label.Children.Clear();

                // The sort replaces memberTags with a new sorted list. The add and delete paths
                // rely on this order being kept.
                memberTags = memberTags.OrderByDescending(t => t.count).ToList();

                InitCheckBoxList(memberTags);
            }));
        }

        #region 添加标签名

        /// <summary>
        /// Creates a check box for every tag, but places only the current page's 12 into gd_Label's
        /// 3-by-4 grid. The rest are built and then dropped.
        /// </summary>
        private void InitCheckBoxList(List<MembershipTagReturn> tags)
        {
            //加载checkobox
            List<CheckBox> listcbox = new List<CheckBox>();
            if (tags.Count > 0)
            {
                CheckBox cb;
                foreach (MembershipTagReturn value in tags)
                {
                    cb = new CheckBox();
                    cb.Width = 127;
                    cb.Height = 50;
                    cb.Content = value.tag_name + "×" + value.count;
                    cb.Tag = value;
                    // The handlers are attached before IsChecked is set below, so re-ticking a
                    // stored selection raises Checked again. The duplicate check in
                    // Cb_zdcx_Checked keeps mstrList from growing.
                    cb.Checked += Cb_zdcx_Checked;
                    cb.Unchecked += Cb_zdcx_Unchecked;
                    cb.TouchDown += Cb_zdcx_TouchDown;
                    cb.Style = (Style)this.FindResource("cb_styleMembership");
                    listcbox.Add(cb);
                }
            }

            int allCount = listcbox.Count;
            int maxCount = 12;  //每页12张
            if (allCount > 0)
            {
                int cbIndex = 0;
                // Rounds the page count up. For example, 25 tags give 25 / 12 = 2 with remainder
                // 1, so there are 3 pages.
                consumptionPages = (allCount % maxCount) == 0 ? (allCount / maxCount) : (allCount / maxCount + 1);


                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {

                        // Rows fill left to right, top to bottom. For example, on page 1 (the
                        // second page), row 2 and column 3 give 3 + 12 + 8 = 23.
                        cbIndex = j + consumptionCurrentPage * maxCount + i * 4;
                        if (cbIndex < allCount)
                        {
                            #region 添加
                            // Re-ticks boxes whose tag name is in the current selection, so ticks
                            // survive paging and redraws.
                            if (mstrList.Count > 0)
                            {
                                for (int m = 0; m < mstrList.Count; m++)
                                {
                                    if (((MembershipTagReturn)listcbox[cbIndex].Tag).tag_name == mstrList[m].tag_name)
                                    {
                                        listcbox[cbIndex].IsChecked = true;
                                        break;
                                    }
                                }
                            }

                            #endregion

                            Grid.SetRow(listcbox[cbIndex], i);
                            Grid.SetColumn(listcbox[cbIndex], j);

                            gd_Label.Children.Add(listcbox[cbIndex]);

                        }

                    }
                }

            }

            // Shows the one-based page and the page count, with 0 pages shown as 1. For example,
            // with no tags on a fresh window the label reads "1/1".
            lblPage.Content = consumptionCurrentPage + 1 + "/" + (consumptionPages == 0 ? 1 : consumptionPages);

        }

        /// <summary>
        /// Touch toggles the box by hand and then calls the matching handler. Setting IsChecked
        /// also raises the Checked or Unchecked event, so a handler can run twice. The duplicate
        /// check on add, and the removal of only the first match, keep mstrList correct when that
        /// happens.
        /// </summary>
        private void Cb_zdcx_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//防止时间冒泡
            }

            try
            {
                CheckBox cb = (sender as CheckBox);
                if (cb != null)
                {
                    if (cb.IsChecked.Value)
                    {
                        cb.IsChecked = false;
                        Cb_zdcx_Unchecked(cb, e);
                    }
                    else
                    {
                        cb.IsChecked = true;
                        Cb_zdcx_Checked(cb, e);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Drops the first selected entry whose tag_name matches the box's tag. If there is no
        /// match, the list is left unchanged.
        /// </summary>
        private void Cb_zdcx_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//防止时间冒泡
            }

            try
            {
                CheckBox cb = (sender as CheckBox);
                cb.IsChecked = false;
                if (mstrList.Count > 0)
                {
                    for (int i = 0; i < mstrList.Count; i++)
                    {
                        if (((MembershipTagReturn)cb.Tag).tag_name == mstrList[i].tag_name)
                        {
                            mstrList.Remove(mstrList[i]);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Adds the box's tag to the selection only when no entry with the same tag_name is already
        /// there.
        /// </summary>
        private void Cb_zdcx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//防止时间冒泡
            }

            try
            {
                CheckBox cb = (sender as CheckBox);
                cb.IsChecked = true;
                MembershipTagReturn tag = (MembershipTagReturn)cb.Tag;
                if (!mstrList.Any(t => t.tag_name == tag.tag_name))
                {
                    mstrList.Add(tag);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fetches one page of category-5 tags for cardNo and appends them to memberTags. The page number
        /// starts at 1. A full page of 50 triggers a fetch of the next page, so a member with 120
        /// tags takes three calls. A non-"0" code or an exception is only logged, and memberTags keeps
        /// what was already fetched.
        /// </summary>
        public void GetMembershipTag(int page, string cardNo)
        {
            try
            {
                MembershipTagPageClass changeCountPage = new MembershipTagPageClass();
                changeCountPage.cno = cardNo;
                changeCountPage.category = 5;
                changeCountPage.page = page;
                string content = "";
                string code = "";
                MembershipTagReturnModel mtr = memberService.GetTagListusertagswithpage(changeCountPage, true);
                if (mtr != null)
                {
                    content = mtr.msg;
                    code = mtr.code;
                }

                if (code == "0")
                {
                    if (mtr.list != null && mtr.list.res != null)
                    {
                        if (mtr.list.res.data != null)
                        {
                            for (int i = 0; i < mtr.list.res.data.Count; i++)
                            {
                                memberTags.Add(mtr.list.res.data[i]);
                            }

                            if (mtr.list.res.data.Count == 50)
                            {
                                GetMembershipTag(page + 1, cardNo);
                            }
                        }
                    }
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("GetMembershipTag出错:" + content);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetMembershipTag出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Starts the recursive page fetch at the grid page plus one. Every caller resets the grid
        /// page to 0 first, so this is service page 1.
        /// </summary>
        public void GetMembershipTagList(string cardNo)
        {
            try
            {
                GetMembershipTag(consumptionCurrentPage + 1, cardNo);
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetMembershipTagList出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Releasing the button restores the normal arrow image; paging itself happens on press.
        /// </summary>
        private void imgUp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            imgUp.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up.png", UriKind.Relative));
        }

        private void imgDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            imgDown.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn.png", UriKind.Relative));
        }

        /// <summary>
        /// Shows the pressed image and moves one grid page back. On the first page it returns
        /// without redrawing. The redraw reuses memberTags and does not call the service.
        /// </summary>
        private void imgUp_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            imgUp.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up-on.png", UriKind.Relative));
            if (consumptionCurrentPage - 1 >= 0)
            {
                consumptionCurrentPage--;
            }
            else
            {
                return;
            }
            LoadLabelInfoAsyncdelegate(cno);
        }

        /// <summary>
        /// Moves one grid page forward only while a further page exists. For example, with 3 pages
        /// the move from index 1 to 2 is allowed, but from 2 it stops.
        /// </summary>
        private void imgDown_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            imgDown.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn-on.png", UriKind.Relative));
            if (consumptionCurrentPage + 1 < consumptionPages)
            {
                consumptionCurrentPage++;
            }
            else
            {
                return;
            }
            LoadLabelInfoAsyncdelegate(cno);
        }

        /// <summary>
        /// Empties the WindowShowDialog panel when the element unloads; any exception is ignored.
        /// </summary>
        private void MembershipTagName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowShowDialog.Children.Clear();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 删除当前标签
        /// </summary>
        private void DeleteCurrentMembershipTag()
        {
            // Keeps every tag in memberTags whose name is not in the selection, in its current
            // order, then redraws from page 0. For example, tags A, B and C with B selected leave
            // A and C. The selection is expected to be non-empty here, which
            // rb_delete_MouseLeftButtonUp checks before calling.
            listTmp.Clear();
            //删除标签成功后会员的所有标签继续显示
            bool cszt = false;
            for (int i = 0; i < memberTags.Count; i++)
            {
                for (int j = 0; j < mstrList.Count; j++)
                {
                    if (memberTags[i].tag_name == mstrList[j].tag_name)
                    {
                        cszt = true;
                        break;
                    }
                    else
                    {
                        cszt = false;
                    }
                }

                if (cszt == false)
                {
                    listTmp.Add(memberTags[i]);
                }
            }

            gd_Label.Children.Clear();
            memberTags.Clear();
            for (int i = 0; i < listTmp.Count; i++)
            {
                memberTags.Add(listTmp[i]);
            }
            consumptionCurrentPage = 0;
            InitCheckBoxList(memberTags);
        }

        #region 删除标签

        /// <summary>
        /// Delete flow: check the privilege, falling back to an authorization dialog; require a
        /// selection; confirm; then send all selected names for this card to the service in one
        /// request.
        /// </summary>
        private void rb_delete_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                bool showDialog = true;
                // When the signed-in user lacks the privilege, AuthorizationWindow can grant it
                // for this one action. If that is refused, nothing else happens.
                if (!APICommons.ValidatePrivilege("delmembertag"))
                {
                    showDialog = Authorize(1, "delmembertag");
                }

                if (showDialog)
                {
                    if (mstrList.Count > 0)
                    {
                        MembershipTagMessage eac = new MembershipTagMessage() { Owner = this, ShowInTaskbar = false };
                        // Only a confirmed MembershipTagMessage dialog goes on to the service
                        // call.
                        bool resu = eac.ShowDialog().Value;
                        if (resu)
                        {
                            List<string> tagNames = new List<string>();
                            //创建参数
                            MembershipTagDeleteOrAddClass membershipTagDeleteOrAdd = new MembershipTagDeleteOrAddClass();
                            membershipTagDeleteOrAdd.category = 5;
                            membershipTagDeleteOrAdd.cno = cno;
                            for (int i = 0; i < mstrList.Count; i++)
                            {
                                tagNames.Add(mstrList[i].tag_name);
                            }
                            membershipTagDeleteOrAdd.tags = tagNames;
                            string content = "";
                            string code = "";
                            MembershipTagDeleteOrAddReturnClass membershipTagDeleteOrAddReturn = memberService.GetTagDelete(membershipTagDeleteOrAdd, true);
                            if (membershipTagDeleteOrAddReturn != null)
                            {
                                content = membershipTagDeleteOrAddReturn.msg;
                                code = membershipTagDeleteOrAddReturn.code;
                            }

                            // The grid changes only when the service returns code "0". On failure,
                            // memberTags and the selection stay as they were.
                            if (code == "0")
                            {
                                // Removes the deleted tags locally before the selection is
                                // cleared, because DeleteCurrentMembershipTag matches against
                                // mstrList.
                                DeleteCurrentMembershipTag();
                                mstrList.Clear();
                                Toast.makeText(gdMembership, Application.Current.TryFindResource("str_LabelRemovedSuccessfully").ToString())
                                    .show();
                            }
                            else
                            {
                                Api.WriteLog("rb_delete_MouseLeftButtonUp错误信息:", content);
                                Toast.makeText(gdMembership, Application.Current.TryFindResource("str_LabelDeletionFailed").ToString()).show();
                            }
                        }

                    }
                    else
                    {
                        Toast.makeText(gdMembership, Application.Current.TryFindResource("str_PleaseSelectLabels").ToString())
                            .show();
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("rb_delete_MouseLeftButtonUp错误信息:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Merges the names from the add dialog into memberTags. A name already present has its count
        /// raised by 1, and a new name is added with count 1 and category 5. New tags go ahead of
        /// existing ones before the stable sort by count, so among equal counts the new tags show
        /// first.
        /// </summary>
        private void AddCurrentMembershipTag()
        {
            // cszt records whether the current name matched an existing tag. It is set again by
            // each inner loop pass, and while memberTags is empty it stays false, so every name is
            // added as new.
            bool cszt = false;
            MembershipTagReturn lb;
            listTmp.Clear();
            // For example, with memberTags X(3) and Y(1) and the names Y and Z, Y rises to 2 and Z
            // is created with count 1. listTmp becomes Z, X, Y, and the sort gives X(3), Y(2),
            // Z(1).
            if (tagNameList != null && tagNameList.Count > 0)
            {
                for (int i = 0; i < tagNameList.Count; i++)
                {
                    for (int j = 0; j < memberTags.Count; j++)
                    {
                        if (tagNameList[i] == memberTags[j].tag_name)
                        {
                            memberTags[j].count = memberTags[j].count + 1;
                            cszt = true;
                            break;
                        }
                        else
                        {
                            cszt = false;
                        }
                    }

                    if (cszt == false)
                    {
                        lb = new MembershipTagReturn();
                        lb.count = 1;
                        lb.tag_category = 5;
                        lb.tag_name = tagNameList[i];
                        listTmp.Add(lb);
                    }

                }
            }

            // Existing tags are appended after the new ones, so that among equal counts the stable
            // sort below keeps new tags first.
            for (int i = 0; i < memberTags.Count; i++)
            {
                listTmp.Add(memberTags[i]);
            }

            gd_Label.Children.Clear();
            memberTags.Clear();

            for (int i = 0; i < listTmp.Count; i++)
            {
                memberTags.Add(listTmp[i]);
            }

            memberTags = memberTags.OrderByDescending(t => t.count).ToList();
            consumptionCurrentPage = 0;
            InitCheckBoxList(memberTags);
        }

        #region 添加标签
        /// <summary>
        /// Add flow: check the privilege, falling back to the authorization dialog, then open
        /// MembershipTagAdd for this card. Only when it returns true is the local list merged and
        /// the grid redrawn; nothing here calls the service.
        /// </summary>
        private void rb_add_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                bool showDialog = true;
                if (!APICommons.ValidatePrivilege("addmembertag"))
                {
                    showDialog = Authorize(1, "addmembertag");
                }
                if (showDialog)
                {
                    MembershipTagAdd membershipTagAdd = new MembershipTagAdd(cno) { Owner = this, ShowInTaskbar = false };
                    // The dialog reports the names it added through this event;
                    // AddCurrentMembershipTag reads them after the dialog closes.
                    membershipTagAdd.OnSuccessed += (tagList) =>
                    {
                        tagNameList = tagList;
                    };
                    bool resu = membershipTagAdd.ShowDialog().Value;
                    if (resu)
                    {
                        AddCurrentMembershipTag();
                        Toast.makeText(gdMembership, Application.Current.TryFindResource("str_LabelAddedSuccessfully").ToString()).show();
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("rb_add_MouseLeftButtonUp错误信息:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 权限验证

        //会员详情 授权
        private bool Authorize(int accreditTypeFlag, string privilegeno)
        {
            // Opens a modal authorization prompt for the given privilege code, with a
            // semi-transparent background. The caller may go ahead only when the dialog result is
            // true.
            AuthorizationWindow authorization = new AuthorizationWindow(accreditTypeFlag, "", "", privilegeno, 0, Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            authorization.Owner = this;
            authorization.ShowInTaskbar = false;
            authorization.Background.Opacity = 0.7;
            bool wucha = authorization.ShowDialog().Value;
            if (wucha)
            { return true; }
            else return false;
        }

        #endregion


        private void ImgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Close goes through OnClosing, which turns it into Hide.
            Close();
        }

        /// <summary>
        /// Cancels every close and hides the window instead, so the host can call Register on the
        /// same instance to show another member.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
