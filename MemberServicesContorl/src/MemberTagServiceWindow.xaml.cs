/*
 * A WPF user control, exported as a MEF plugin, that lays out member levels as a paged row of
 * radio buttons and shows the member tags of the selected level in a paged 5x5 grid.
 * Register(params object[]) supplies the level list, sizes the level row from the screen width,
 * then renders the levels and the tags of the selected level. The level row, the tag grid and the
 * paging handlers share membertypeid and the two page counters: each handler changes a counter and
 * then redraws from that state. Clicking a tag's text looks up the member's accounts, asks the
 * user to pick one if several match, and opens the "MembershipLabel" plugin as a modal window for
 * that account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Member;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using Toast = PelvaVia.Catering.WpfControls.ToastControlsClass;
using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
using MemberCommon = PelvaVia.Catering.UIs.WpfPos.member.MemberCommon;

namespace MemberServicesContorl
{
    /// <summary>
    /// MemberTagServiceWindow.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "MemberServicesContorl")]
    [ExportMetadata("PluginType", "MemberServices")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class MemberTagServiceWindow : UserControl, IPlugger
    {
        #region 全局变量
        /// <summary>
        /// Replaced by the first argument of Register; InitMemberTradeInfo builds one radio button
        /// per entry.
        /// </summary>
        List<MemberLevel> memberLevellist = new List<MemberLevel>();

        /// <summary>
        /// memberPages is recomputed by each InitMemberTagInfo call; memberCurrentPage is
        /// zero-based and is reset to 0 whenever the level or the level page changes.
        /// </summary>
        int memberPages = 0, memberCurrentPage = 0;//会员信息的总页数和当前页
        /// <summary>
        /// tradeCurrentPage is zero-based and only changes through nextBtn_Click and lastBtn_Click.
        /// </summary>
        int tradePages = 0, tradeCurrentPage = 0;//会员等级的总页数和当前页
        /// <summary>
        /// The level whose tags are shown; set by Register, by a level click, and by
        /// InitMemberTradeInfo to the first button on the current level page.
        /// </summary>
        long membertypeid = 0;   //会员等级ID
        #endregion

        public IPluginHost _host;

        /// <summary>
        /// Source of the tag list for a level, queried on every InitMemberTagInfo call.
        /// </summary>
        MemberService memberService = new MemberService();

        #region 插件属性
        public string PluggerName { get; set; } = "MemberServicesContorl";

        public string PluginType { get; set; } = "MemberServices";
        public MemberTagServiceWindow()
        {
            // LoadPlugins runs in the constructor, so MEF composition happens before any Register
            // call.
            InitializeComponent();
            this.lastBtn.Content = "<";
            LoadPlugins();
        }

        #endregion

        #region Plugin
        public ContentControl GetContentControl()
        {
            return this;
        }
        public void Register(IPluginHost host)
        {
            _host = host;
        }

        /// <summary>
        /// 注销插件
        /// </summary>
        public void Unregister()
        {
            // A second call, or a call before Register(IPluginHost), does nothing.
            if (_host == null)
            {
                return;
            }
            DataContext = null;
            _host = null;
        }
        #endregion

        #region IPlugger 实现

        public string Command { get; set; }

        public List<PluginCommand> Commands { get; private set; }

        public void Execute(string cmd)
        {

        }



        /// <summary>
        /// obj[0] must be a List&lt;MemberLevel&gt; with at least one entry; a wrong type or an
        /// empty list throws here, outside any try block. Columns must be created before
        /// InitMemberTradeInfo, which divides by the column count minus one.
        /// </summary>
        public void Register(params object[] obj)
        {
            memberLevellist = (List<MemberLevel>)obj[0];                                        //会员等级
            // With tradeCurrentPage at 0 this matches the id InitMemberTradeInfo selects, since
            // both take the first level.
            membertypeid = Convert.ToInt64(memberLevellist[0].membertypeid);                    
            GetGridColumnCount();
            InitMemberTradeInfo();                                                              //初始化会员等级gd的信息
            InitMemberTagInfo(membertypeid);                                                    //初始化会员标签信息
        }
        /// <summary>
        /// 获取grid显示列数
        /// </summary>
        private void GetGridColumnCount()
        {
            // Example: a 1920-pixel-wide screen gives floor((1920 - 140) / 180) = floor(9.88) = 9.
            // Math.Floor returns a whole number, so the string round-trip parses as an int.
            double count = (Math.Floor((SystemParameters.PrimaryScreenWidth - 20 * 7) / 180));
            int columns = int.Parse(count.ToString());

            // The loop is inclusive, so columns + 1 definitions are added (10 in the example).
            // InitMemberTradeInfo places at most Count - 1 buttons per page and keeps room for a
            // filler border.
            for (int i = 0; i <= columns; i++)
            {
                ColumnDefinition column = new ColumnDefinition();
                gdMemberTrade.ColumnDefinitions.Add(column);
            }

        }
        /// <summary>
        /// 加载会员等级信息
        /// </summary>
        private void InitMemberTradeInfo()
        {
            int total = 0;      //记录每页的显示情况
            // Cleared first because the paging buttons call this again to redraw the row.
            gdMemberTrade.Children.Clear();
            RadioButton rdo;
            List<RadioButton> rdoList = new List<RadioButton>();

            try
            {
                for (int i = 0; i < memberLevellist.Count; i++)
                {
                    rdo = new RadioButton();
                    // Shows the level name followed by its count in parentheses. Tag keeps the
                    // level id for the click handler.
                    rdo.Content = memberLevellist[i].membertype + "(" + memberLevellist[i].num + ")";
                    rdo.Tag = memberLevellist[i].membertypeid;
                    rdo.Style = (Style)FindResource("rb_MemberLevel");
                    rdo.Click += new RoutedEventHandler(rdoMemberTrade_Click);
                    // Touch uses the same handler; TouchEventArgs derives from RoutedEventArgs, so
                    // the signature fits.
                    rdo.TouchDown += new EventHandler<TouchEventArgs>(rdoMemberTrade_Click);
                    rdoList.Add(rdo);
                }

                int count = rdoList.Count;
                int columns = gdMemberTrade.ColumnDefinitions.Count;

                if (count > 0)
                {
                    // Ceiling of count over buttons per page. Example: 20 levels with 10 columns
                    // gives 9 per page, and 20 % 9 = 2, so there are 3 pages.
                    tradePages = count % (columns - 1) == 0 ? count / (columns - 1) : (count / (columns - 1) + 1);

                    // The button for slot j on the current page is index j + page * (columns - 1).
                    // Example: page 2 of 20 levels shows indices 18 and 19. total counts the
                    // buttons placed when not on the first page.
                    for (int j = 0; j < count && j < columns - 1; j++)
                    {
                        if (j + tradeCurrentPage * (columns - 1) < count)
                        {
                            gdMemberTrade.Children.Add(rdoList[j + tradeCurrentPage * (columns - 1)]);
                            Grid.SetColumn(rdoList[j + tradeCurrentPage * (columns - 1)], j);
                            if (tradeCurrentPage > 0)
                                total += 1;
                        }
                    }

                    #region 添加所有结果
                    // A bottom-bordered white filler that occupies the columns the buttons leave
                    // empty. Its width assumes 100 pixels per button.
                    Border border = new Border();
                    border.BorderThickness = new Thickness(0, 0, 0, 1);
                    border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                    border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DDDDDD"));
                    border.Height = 60;
                    // count >= columns means the levels do not fit on one page. On a later page,
                    // total is at most columns - 1, so the filler starts right after the last
                    // button. Example: 2 buttons means column 2 spanning 8. On the first page it
                    // sits in the last column only.
                    if (count >= columns)
                    {
                        if (tradeCurrentPage > 0 && total < columns)
                        {
                            border.Width = SystemParameters.PrimaryScreenWidth - 60 - total * 100;
                            gdMemberTrade.Children.Add(border);
                            Grid.SetColumn(border, total);
                            Grid.SetColumnSpan(border, columns - total);
                        }
                        else
                        {
                            border.Width = SystemParameters.PrimaryScreenWidth - 60 - (columns - 1) * 100;

                            gdMemberTrade.Children.Add(border);
                            Grid.SetColumn(border, columns - 1);
                        }

                    }
                    else
                    {
                        // Single-page case. Example: 4 levels with 10 columns puts the filler at
                        // column 4 spanning 6.
                        border.Width = SystemParameters.PrimaryScreenWidth - count * 100;
                        gdMemberTrade.Children.Add(border);
                        Grid.SetColumn(border, count);
                        Grid.SetColumnSpan(border, columns - count);
                    }

                    // Buttons are added before the filler, so child 0 is the first button on the
                    // page. Selecting it makes membertypeid follow the level page.
                    RadioButton rdoS = gdMemberTrade.Children[0] as RadioButton;
                    rdoS.IsChecked = true;
                    membertypeid = Convert.ToInt64(rdoS.Tag);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are only logged; the row may be left partly built.
                Api.WriteLog("加载会员等级信息出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// 点击会员等级的时候，根据等级查询表记录
        /// </summary>
        private void rdoMemberTrade_Click(object sender, RoutedEventArgs e)
        {
            // Marks the event handled so it does not route further up the tree.
            if (e != null)
                e.Handled = true;
            RadioButton rdo = sender as RadioButton;
            rdo.IsChecked = true;
            membertypeid = Convert.ToInt64(rdo.Tag);
            // Tag paging restarts for the new level, because its tag count differs.
            memberCurrentPage = 0;
            memberPages = 0;
            InitMemberTagInfo(membertypeid);
        }
        /// <summary>
        /// 根据会员类型获取会员标签
        /// </summary>
        /// <param name="memberTypeID">会员编码ID</param>
        private void InitMemberTagInfo(long memberTypeID)
        {
            string code = "";
            List<MemberTagInfo> memberTagList = new List<MemberTagInfo>();
            gd_Label.Children.Clear();
            try
            {
                MemberLevelTableInfoModel memberLevelTableInfoModel = memberService.GetQueryMemberLevelOrder(memberTypeID, true);
                if (memberLevelTableInfoModel != null)
                {
                    code = memberLevelTableInfoModel.code;
                    string msg = memberLevelTableInfoModel.msg;
                }

                // When the model is null, code stays "" and the short-circuit never touches the
                // null model. Any other code, or an empty list, leaves the grid cleared and
                // lblPage unchanged.
                if (code == "0" && memberLevelTableInfoModel.list != null && memberLevelTableInfoModel.list.Count > 0)
                {
                    for (int i = 0; i < memberLevelTableInfoModel.list.Count; i++)
                    {
                        // A tile is built for every tag, not just the visible page. The TextBlock
                        // found through the nested names gets the click handler, which reads its
                        // Tag as the card number.
                        var memberTag = new MemberTagInfo(memberLevelTableInfoModel.list[i]);
                        var txt = (((Border)memberTag.FindName("bdMemberTag")).FindName("spMemberTag") as StackPanel).FindName("txtSearchMember") as TextBlock;
                        txt.MouseLeftButtonDown += new MouseButtonEventHandler(TxtSearchMember_MouseLeftButtonUp);
                        txt.TouchDown += new EventHandler<TouchEventArgs>(TxtSearchMember_MouseLeftButtonUp);
                        memberTagList.Add(memberTag);
                    }
                    int count = memberTagList.Count;
                    int pagecount = 25;
                    if (count > 0)
                    {
                        int tagIndex = 0;
                        // 25 tiles per page in 5 rows of 5. Example: 53 tags give 3 pages; page
                        // index 2 holds tags 50 to 52.
                        memberPages = count % pagecount == 0 ? (count / pagecount) : (count / pagecount + 1);
                        for (int j = 0; j < 5; j++)
                        {
                            for (int k = 0; k < 5; k++)
                            {
                                // Row-major index: row j, column k. Example: page 2, row 0, column
                                // 1 gives 1 + 50 + 0 = 51.
                                tagIndex = k + memberCurrentPage * pagecount + j * 5;
                                if (tagIndex < count)
                                {
                                    Grid.SetRow(memberTagList[tagIndex], j);
                                    Grid.SetColumn(memberTagList[tagIndex], k);
                                    gd_Label.Children.Add(memberTagList[tagIndex]);
                                }
                            }
                        }

                    }
                    // Shows the one-based current page over the total, for example "1/3".
                    lblPage.Content = (memberCurrentPage + 1).ToString() + @"/" + (memberPages == 0 ? 1 : memberPages);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, leaving whatever tiles were already added.
                Api.WriteLog("加载会员等级下的桌台信息出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// 插件加载
        /// </summary>
        private void LoadPlugins()
        {
            //实例化一个组装对象（相当于进行读取文件属性的操作）
            try
            {
                // The plugins folder under the application's base directory.
                string plugDir = AppDomain.CurrentDomain.BaseDirectory + "plugins";

                AggregateCatalog catalog = new AggregateCatalog();              //创建目录集合
                catalog.Catalogs.Add(new DirectoryCatalog(plugDir));            //加载指定文件路径下的所有文件转换为目录文件存储到目录集合下 
                CompositionContainer container = new CompositionContainer(catalog);   //实例化插件的组合容器，里面储存了插件导出的对象.ContainsPart(),
                // Fills this object's MEF imports from the assemblies in that folder. Failures,
                // such as a missing folder, are logged, and the control still constructs.
                container.ComposeParts(this);                                         //组合成部件,将自身加入到容器中
            }
            catch (Exception ex)
            {
                Api.WriteLog("ModeSettings, LoadPlugins[错误]:", ex.Message + ex.StackTrace);
            }
        }
        private void TxtSearchMember_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            string consumptionAmount = "";
            string rechargeAmount = "";
            // The clicked TextBlock's Tag holds the card number set by the tag tile.
            string cardNo = ((TextBlock)sender).Tag.ToString();

            bool accountChosen=false;
            UserAccountInfo userinfo = null;

            try
            {
                // Returns the accounts matching the card. The out amounts are not used by this
                // handler.
                List<UserAccountInfo> myMemInfo = MemberCommon.UserAccount(cardNo, out rechargeAmount, out consumptionAmount);
                if (myMemInfo == null || myMemInfo.Count == 0)
                {
                    Toast.makeText(gdMemberTagService, Application.Current.TryFindResource("str_MemberDoesNotExist").ToString()).show();
                    return;
                }
                else if (myMemInfo.Count > 1)
                {
                    // Several accounts share the card, so the user picks one in a dialog.
                    MemberSelectWindow emss = new MemberSelectWindow(myMemInfo, 1);

                    // The chosen account is captured into userinfo for use after the dialog
                    // closes.
                    emss.MemberSelectEvent += (user) =>
                    {
                        userinfo = user;                     
                    };
                    emss.Topmost = true;
                    emss.ShowInTaskbar = false;

                    // accountChosen is set only when the selection dialog returns true. userinfo comes from
                    // MemberSelectEvent, which fires before the dialog closes.
                    if ((bool)emss.ShowDialog())
                    {
                        accountChosen = true;
                    }
                }
                else
                {
                    accountChosen = true;
                    userinfo = myMemInfo[0];
                }

                if (accountChosen)
                {
                    // The list is narrowed to the one chosen account before it is handed to the
                    // label plugin.
                    myMemInfo.Clear();
                    myMemInfo.Add(userinfo);
                    try
                    {
                        // When no plugin of that type is found, the click ends silently.
                        IPlugger plugin = Public.GetPluginByType("MembershipLabel");
                        if (plugin != null)
                        {
                            plugin.Register(myMemInfo, null);
                            // The plugin's content is used as a Window owned by this control's
                            // window. ShowDialog blocks until it is closed.
                            var window = plugin.GetContentControl() as Window;
                            window.Owner = Window.GetWindow(this);
                            window.Background.Opacity = 0.3;
                            window.ShowInTaskbar = false;
                            window.ShowDialog();
                        }
                    }
                    catch (Exception ex)
                    {
                        Api.WriteLog("MembershipLabel, LoadPlugins[错误]:", ex.Message + ex.StackTrace);
                    }

                }

            }
            catch (Exception ex)
            {
                // Lookup or dialog failures are logged; nothing is shown to the user.
                Api.WriteLog("MembershipLabel, LoadPlugins[错误]:", ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Restores the normal arrow image on release. The paging itself happens on press.
        /// </summary>
        private void imgUp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            #region upimg Source
            // Relative pack URI into the referenced image assembly.
            BitmapImage img = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up.png", UriKind.Relative));
            imgUp.Source = img;
            #endregion
        }
        private void imgDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {

            if (e != null)
                e.Handled = true;

            #region imgdown Source
            BitmapImage img = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn.png", UriKind.Relative));
            imgDown.Source = img;
            #endregion
        }
        /// <summary>
        /// Shows the pressed image, then moves one tag page back and redraws. On page 0 only the
        /// image changes.
        /// </summary>
        private void imgUp_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            BitmapImage img = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up-on.png", UriKind.Relative));
            imgUp.Source = img;

            if ((memberCurrentPage - 1) >= 0)
                memberCurrentPage -= 1;
            else return;

            InitMemberTagInfo(membertypeid);
        }
        private void imgDown_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            BitmapImage img = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn-on.png", UriKind.Relative));
            imgDown.Source = img;

            // Moves forward only while another page exists, using memberPages from the last
            // redraw.
            if ((memberCurrentPage + 1) < memberPages)
                memberCurrentPage += 1;
            else return;

            InitMemberTagInfo(membertypeid);
        }
        /// <summary>
        /// Moves to the next page of levels. Tag paging is reset, and InitMemberTradeInfo runs
        /// first because it sets membertypeid to the first level on the new page before the tags
        /// are reloaded.
        /// </summary>
        private void nextBtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            if ((tradeCurrentPage + 1) < tradePages)
                tradeCurrentPage += 1;
            else return;

            memberCurrentPage = 0;
            memberPages = 0;

            InitMemberTradeInfo();
            InitMemberTagInfo(membertypeid);
        }

        /// <summary>
        /// Mirror of nextBtn_Click: steps back one level page, or does nothing on the first page.
        /// </summary>
        private void lastBtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            if ((tradeCurrentPage - 1) >= 0)
                tradeCurrentPage -= 1;
            else return;

            memberCurrentPage = 0;
            memberPages = 0;

            InitMemberTradeInfo();
            InitMemberTagInfo(membertypeid);
        }
        #endregion
    }
}
