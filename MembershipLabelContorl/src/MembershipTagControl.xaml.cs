/*
 * Builds a paged, touch-friendly picker over the shared tag list in
 * getfromWindowFlagClass.membershipTag. The constructor derives one category per distinct
 * classify_id, draws the first page of category radio buttons and the first page of all tags, then
 * binds a popup soft keyboard to the search box. Choosing a category or All, searching and turning
 * the tag page all go through LoadMembershipTag, which refilters the shared list and rebuilds the
 * checkbox grid. Checkbox handlers keep CheckMembershipTagTmp in step with the ticks. Each rebuild
 * re-ticks boxes whose tag is in that dictionary, so the selection survives paging and refiltering
 * until the owning window reads it.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Member;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Toast = PelvaVia.Catering.WpfControls.ToastControlsClass;
using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace MembershipLabelContorl
{
    /// <summary>
    /// MembershipTagControl.xaml 的交互逻辑
    /// </summary>
    public partial class MembershipTagControl : UserControl
    {
        private int pageMembershipTagType = 0;         //标签类型页数
        private int pageCountMembershipTagType = 0;    //标签类型总页数
        private int pageIndexMembershipTag = 0;    //标签当前页数
        private int pageCountMembershipTag = 0;    //标签总页数

        String MembershipTagTypeID = "";              //标签类型ID
        private string currentSearchStr = "";         //当前搜索条件

        /// <summary>
        /// Scratch references reused while building buttons and checkboxes; each control is already
        /// in its grid by the time these are reassigned or nulled, so clearing them removes nothing
        /// from the screen.
        /// </summary>
        RadioButton rad;
        CheckBox Chbox;

        // 会员标签选中存放
        public Dictionary<MembershipTagAll, string> CheckMembershipTagTmp = new Dictionary<MembershipTagAll, string>();

        // 会员标签类型
        private List<MembershipTagclassify> membershipTagType = new List<MembershipTagclassify>();
        // 根据会员标签类型查询会员标签
        private List<MembershipTagAll> TypeSelectMembershipTag = new List<MembershipTagAll>();
        private MemberService  memberService=new MemberService();
        #region 键盘窗体和搜索相关



        Popup popupKeyboards = null;            //定义键盘popup;
        TextBox focusedTextBox = null;          //创建聚焦在哪个输入框上


        #endregion



        /// <summary>
        /// Order matters: categories must be derived before the category column is drawn, and the
        /// search box must exist after InitializeComponent before the keyboard is bound to it. Any
        /// failure is logged and leaves the control partly built.
        /// </summary>
        public MembershipTagControl()
        {
            try
            {
                InitializeComponent();
                GetMembershipTag();     //获取会员标签
                LoadMembershipTagType(membershipTagType, 0);     // 会员标签Type
                LoadMembershipTag("",0,"");  // 会员标签 
                CreateKeyboards(this.MembershipTagToSearch);
            }
            catch (System.Exception ex)
            {
                Api.WriteLog("MembershipTagControl错误信息:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 使用之前传过来的值
        /// </summary>
        private void GetMembershipTag()
        {
            try
            {
                if (getfromWindowFlagClass.membershipTag.Count > 0)
                {
                    // Sorting by classify_id puts equal ids next to each other, so a category is
                    // added each time the id changes, taking its display name from the first tag
                    // of that run. Example: ids B, A, B sort to A, B, B and yield two categories,
                    // A then B. Categories are appended to the existing list, and the constructor
                    // calls this once.
                    List<MembershipTagAll> membershipTag = getfromWindowFlagClass.membershipTag.OrderBy(t => t.classify_id).ToList();

                    string tempClassId = "";
                    string thisClassId = "";

                    for (int i = 0; i < membershipTag.Count; i++)
                    {
                        thisClassId = membershipTag[i].classify_id;
                        if (tempClassId != thisClassId)//先创建目录
                        {
                            MembershipTagclassify mbt = new MembershipTagclassify();
                            mbt.classifyId = membershipTag[i].classify_id;
                            mbt.classify = membershipTag[i].classify;
                            membershipTagType.Add(mbt);
                            tempClassId = thisClassId;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("GetMembershipTag错误信息:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 加载会员标签类型按钮
        /// </summary>
        /// <param name="categories"></param>
        /// <param name="page_Index"></param>
        private void LoadMembershipTagType(List<MembershipTagclassify> categories, int page_Index)
        {
            try
            {
                if (categories != null)
                {
                    int count = categories.Count;
                    // Seven categories fit on a page and the page count rounds up, so 15
                    // categories give 3 pages and page 2 shows only the fifteenth. Zero categories
                    // give zero pages and draw no buttons.
                    pageCountMembershipTagType = (count % 7 == 0 ? count / 7 : count / 7 + 1);
                    gdMembershipTagType.Children.Clear();
                    for (int i = 0; i < 7; i++)
                    {
                        if (i + (page_Index * 7) >= count) break;
                        rad = new RadioButton();
                        rad.Content = categories[i + (page_Index * 7)].classify;
                        rad.Tag = categories[i + (page_Index * 7)].classifyId;
                        rad.Style = (Style)FindResource("rad_RcRemarkType");
                        // Checked and TouchDown share one handler; on the touch path that handler
                        // sets the check itself.
                        rad.Checked += new RoutedEventHandler(RadMembershipTagType_Checked);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(RadMembershipTagType_Checked);
                        Grid.SetRow(rad, i);
                        gdMembershipTagType.Children.Add(rad);
                    }
                    // Row 7 holds a "∨" cycling button only when there is more than one page; its
                    // Tag of "-1" never becomes a category id because it is wired to Rad_Click,
                    // not to the category handler.
                    if (pageCountMembershipTagType > 1)
                    {
                        rad = new RadioButton();
                        rad.Content = "∨";
                        rad.FontSize = 18;
                        rad.Tag = "-1";
                        rad.Style = (Style)FindResource("rad_RcRemarkType");
                        rad.Click += new RoutedEventHandler(Rad_Click);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Click);
                        Grid.SetRow(rad, 7);
                        gdMembershipTagType.Children.Add(rad);
                    }
                    rad = null;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("LoadMembershipTagType错误信息:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void Rad_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            // Advances to the next category page and wraps to the first after the last, so 3 pages
            // cycle 0, 1, 2, 0. Redrawing creates fresh radio buttons that all show as unchecked,
            // while MembershipTagTypeID and the tag grid keep the earlier choice.
            if (pageMembershipTagType + 1 < pageCountMembershipTagType)
            {
                pageMembershipTagType++;
            }
            else
            {
                pageMembershipTagType = 0;
            }
            LoadMembershipTagType(membershipTagType, pageMembershipTagType);
        }

        private void RadMembershipTagType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            try
            {
                // All is cleared because a category now narrows the list; the sender is checked
                // explicitly because a touch reaches here without a click checking it.
                rdoAll.IsChecked = false;
                RadioButton rad = sender as RadioButton;
                rad.IsChecked = true;
                if (rad != null )
                {
                    if (rad.Tag == null)
                    {
                        MembershipTagTypeID = null;
                    }
                    else
                    {
                        // A null Tag becomes a null id, which LoadMembershipTag treats as a filter
                        // for tags whose classify_id is null, not as All. The tag page resets to 0
                        // and the search text is dropped from the filter, though the search box
                        // itself is left untouched.
                        MembershipTagTypeID = rad.Tag.ToString();
                    }
                    pageIndexMembershipTag = 0;
                    LoadMembershipTag(MembershipTagTypeID, pageIndexMembershipTag, "");
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("RadMembershipTagType_Checked出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 加载会员标签按钮
        /// </summary>
        private void LoadMembershipTag(string MembershipTagId, int index, string searchStr)
        {
            try
            {
                
                currentSearchStr = searchStr;
                // An empty category id means all categories, and an empty search means no name
                // filter; the name test uses Contains, so it is case-sensitive. With both empty,
                // the working list is the shared list itself rather than a filtered copy.
                if (MembershipTagId == "")
                {
                    if (searchStr == "")
                    {
                        TypeSelectMembershipTag = getfromWindowFlagClass.membershipTag;
                    }
                    else
                    {
                        TypeSelectMembershipTag = getfromWindowFlagClass.membershipTag.Where(o => o.name.Contains(searchStr)).ToList();
                    }
                }
                else
                {
                    if (searchStr == "")
                    {
                        TypeSelectMembershipTag = getfromWindowFlagClass.membershipTag.Where(o => o.classify_id == MembershipTagId).ToList();
                    }
                    else
                    {
                        TypeSelectMembershipTag = getfromWindowFlagClass.membershipTag.Where(o => o.classify_id == MembershipTagId && o.name.Contains(searchStr)).ToList();
                    } 
                }
                gdMembershipTagList.Children.Clear();
                if (TypeSelectMembershipTag != null && TypeSelectMembershipTag.Count > 0)
                {
                    int count = TypeSelectMembershipTag.Count;
                    // Each page shows 23 tags in a 6-row by 4-column grid, because the last cell,
                    // row 5 column 3, is kept for the next-page image. The item index is i*4 + j +
                    // index*23, so with 30 tags, page 1 covers items 23 to 29: all of row 0 and
                    // the first three cells of row 1.
                    pageCountMembershipTag = (count % 23 == 0 ? count / 23 : count / 23 + 1);
                    for (int i = 0; i < 6; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            if (i == 5 && j == 3) break;
                            if (i * 4 + j + index * 23 < count)
                            {
                                Chbox = new CheckBox();
                                Chbox.Content = TypeSelectMembershipTag[i * 4 + j + index * 23].name;
                                Chbox.Tag = TypeSelectMembershipTag[i * 4 + j + index * 23];
                                Chbox.Style = (Style)FindResource("cb_styleMembershipTag");
                                Chbox.Checked += new RoutedEventHandler(Chbox_Checked);
                                Chbox.Unchecked += new RoutedEventHandler(Chbox_Unchecked);
                                Chbox.TouchDown += new EventHandler<TouchEventArgs>(Chbox_TouchDown);

                                // Handlers are attached before the check is restored, so the
                                // Checked handler runs for a tag that is already selected, and its
                                // ContainsKey test leaves the dictionary unchanged. The match
                                // compares the Tag object with each key by reference, and the keys
                                // themselves were taken from earlier checkbox Tags drawn from the
                                // same shared list.
                                if (CheckMembershipTagTmp.Count > 0)
                                {
                                    foreach (KeyValuePair<MembershipTagAll, string> check in CheckMembershipTagTmp)
                                    {
                                        if (Chbox.Tag == check.Key)
                                        {
                                            Chbox.IsChecked = true;
                                            break;
                                        }
                                    }
                                }

                                gdMembershipTagList.Children.Add(Chbox);
                                Grid.SetColumn(Chbox, j);
                                Grid.SetRow(Chbox, i);
                            }
                        }
                    }
                    // The next-page image is added only when there is more than one page; with a
                    // single page that cell stays empty.
                    if (pageCountMembershipTag > 1)
                    {
                        Image ImgNextTable = new Image();
                        Uri uriLDown = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
                        ImgNextTable.Source = new BitmapImage(uriLDown);
                        ImgNextTable.MouseUp += new MouseButtonEventHandler(ImgNextTable_MouseUp);
                        ImgNextTable.MouseLeftButtonDown += new MouseButtonEventHandler(ImgNextTable_MouseDown);
                        ImgNextTable.TouchDown += new EventHandler<TouchEventArgs>(ImgNextTable_MouseDown);
                        ImgNextTable.Width = 133;
                        ImgNextTable.Height = 50;
                        Grid.SetColumn(ImgNextTable, 3);
                        Grid.SetRow(ImgNextTable, 5);
                        gdMembershipTagList.Children.Add(ImgNextTable);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// touch 支持 check\uncheck 事件
        /// </summary>        
        private void Chbox_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            try
            {
                // Touch toggles the box by hand, and setting IsChecked also raises Checked or
                // Unchecked, so the dictionary update runs twice; ContainsKey and Remove make the
                // repeat harmless. Errors here are dropped without logging.
                CheckBox checkTmp = sender as CheckBox;
                if (checkTmp != null)
                {
                    if (checkTmp.IsChecked.Value)
                    {

                        checkTmp.IsChecked = false;
                        Chbox_Unchecked(checkTmp, e);
                    }
                    else
                    {
                        checkTmp.IsChecked = true;
                        Chbox_Checked(checkTmp, e);
                    }
                }

            }
            catch (Exception)
            {
            }

        }

        private void Chbox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            CheckBox CheckTmp = sender as CheckBox;
            if (CheckTmp != null)
            {
                // Removing a tag that is not in the dictionary does nothing, so a repeated uncheck
                // is harmless.
                CheckMembershipTagTmp.Remove(CheckTmp.Tag as MembershipTagAll);
                CheckTmp.IsChecked = false;                      //标签取消选择状态
            }
        }

        private void Chbox_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            CheckBox CheckTmp = sender as CheckBox;
            raddpbIsCheckedTrue(CheckTmp);
        }

        void raddpbIsCheckedTrue(CheckBox checkTmp)
        {
            checkTmp.IsChecked = true;
            MembershipTagAll thistag = checkTmp.Tag as MembershipTagAll;
            // The key is the tag object and the value is its id; a tag already present is left as
            // it is.
            if (!CheckMembershipTagTmp.ContainsKey(thistag))
            {
                CheckMembershipTagTmp.Add(thistag, thistag.id);
            }                                     //选中标签加入列表
        }

        private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            // The pressed image goes on the sender before the reload, and the reload then clears
            // the grid and draws a fresh image in the normal state.
            Uri uriLDown = new Uri("/PelvaVia.Catering.Images;component/RemarkNext-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uriLDown);
            try
            {
                // Next-page wraps to the first page after the last. It reloads with the current
                // search text, so paging through search results keeps the filter.
                if (pageIndexMembershipTag + 1 < pageCountMembershipTag)
                {
                    pageIndexMembershipTag++;
                }
                else
                {
                    pageIndexMembershipTag = 0;
                }
                LoadMembershipTag(MembershipTagTypeID, pageIndexMembershipTag, currentSearchStr);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ImgNextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            Uri uriLDown = new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uriLDown);
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the working lists and every drawn control; CheckMembershipTagTmp is not
                // cleared, so the selection stays readable after unload.
                membershipTagType = new List<MembershipTagclassify>();
                TypeSelectMembershipTag = new List<MembershipTagAll>();
                rad = null;
                Chbox = null;
                gdMembershipTagType.Children.Clear();
                gdMembershipTagList.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

        private void RdoAll_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            // An empty id selects all categories, and the tag grid restarts at page 0 without a
            // search filter. Every button in the category column, including the paging button, is
            // then unchecked.
            MembershipTagTypeID = "";
            LoadMembershipTag(MembershipTagTypeID, 0, "");
            if (gdMembershipTagType.Children.Count > 0)
            {
                for (int i = 0; i < gdMembershipTagType.Children.Count; i++)
                {
                    RadioButton rdoTmp = gdMembershipTagType.Children[i] as RadioButton;
                    if (rdoTmp.IsChecked == true)
                    {
                        rdoTmp.IsChecked = false;
                    }
                }
            }
        }



        /// <summary>
        /// 搜索会员标签
        /// </summary>
        private void MembershipTagToSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Text that is only whitespace is emptied on focus; that change raises
                // TextChanged, which then finds nothing to search.
                if (this.MembershipTagToSearch.Text.ToString().Trim().Length == 0)
                {
                    this.MembershipTagToSearch.Text = "";
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("MembershipTagToSearch_GotFocus出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        
        #region 搜索语音输入监控
        private void MembershipTagToSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Every text change, whatever its source, reruns the search.
                SearchMembershipTagList();
            }
            catch (System.Exception ex)
            {
                Api.WriteLog("MembershipTagToSearch_TextChanged出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 软键盘按钮的坐标转换
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard == true)//全键盘
            {
                return;
            }
            // In full-keyboard mode no popup is shown. Otherwise the popup is closed and reopened
            // for the given box, and StaysOpen is true only while that box has keyboard focus;
            // when it is false, a click outside the popup closes it.
            popupKeyboards.IsOpen = false;

            focusedTextBox = tb;    //创建聚焦在哪个输入框上

            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }


        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard == false)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }


        private void CreateKeyboards(TextBox textBox)
        {
            // The popup is anchored to the tag grid, and VerticalOffset reads ActualHeight while
            // the constructor runs, before layout, when that height is still 0.
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            popupKeyboards.PlacementTarget = gdMembershipTagList;
            popupKeyboards.VerticalOffset = gdMembershipTagList.ActualHeight;
            popupKeyboards.PopupAnimation = PopupAnimation.None;
            popupKeyboards.IsOpen = false;

            // The keyboard types into the box passed in, which is the search box, and its Close
            // event hides the popup.
            var keyboards = new PelvaVia.Catering.WpfControls.KeyBoards(textBox);//绑定到哪个输入框
            keyboards.Close += new PelvaVia.Catering.WpfControls.KeyBoards.CloseHandler(KeyBoards_Close);


            popupKeyboards.Child = keyboards;
            gdMembershipTagWin.Children.Add(popupKeyboards);
        }


        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {

            (sender as TextBox).Focus();
            // Focus is moved first so that OpenKeyboards sees the box focused and sets StaysOpen
            // to true.
            if (Public.isFullKeyboard == false)
            {
                if (popupKeyboards.IsOpen == false)
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }
        #endregion

        private void MembershipTagToSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }


        /// <summary>
        /// 点击搜索会员标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MembershipTagSearchButton_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;//关闭路由事件
            }
            try
            {
                // A blank query is refused with a toast; otherwise the same search as typing runs.
                if (this.MembershipTagToSearch.Text.ToString().Trim().Length == 0)
                {
                    Toast.makeText(this.gdMembershipTagWin, Application.Current.TryFindResource("str_Pleaseenterthedishcodeprefixspell").ToString()).show();
                    return;
                }
                SearchMembershipTagList();
            }
            catch (Exception ex)
            {
                Api.WriteLog("MembershipTagSearchButton_MouseDown出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void SearchMembershipTagList()
        {
            try
            {
                // The work is queued on the dispatcher, so it runs after the current input event,
                // and the surrounding try covers only the queuing, not the search itself. A blank
                // query does nothing and leaves the last filtered list on screen. Otherwise the
                // current category is kept and the tag page restarts at 0. Nothing runs when the
                // shared list is empty.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    string msgTmp = "";
                    if (this.MembershipTagToSearch.Text.ToString().Trim() != "")
                    {
                        msgTmp = this.MembershipTagToSearch.Text.ToString().Trim(); 
                        if (getfromWindowFlagClass.membershipTag.Count > 0)
                        {
                            pageIndexMembershipTag = 0;
                            LoadMembershipTag(MembershipTagTypeID, pageIndexMembershipTag, msgTmp);
                        }
                    }
                    else
                    {
                        return;
                    }
                }));
            }
            catch (Exception ex)
            {
                Api.WriteLog("SearchDishesList出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 触摸时聚焦搜索框
        /// </summary>      
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MembershipTagToSearch_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }


    }
}
