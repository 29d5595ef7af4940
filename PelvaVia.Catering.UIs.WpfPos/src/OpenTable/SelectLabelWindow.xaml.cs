/*
 * A full-screen, see-through dialog that loads order tags from TableService once it has rendered
 * and lists them 19 per page in a 5-by-4 grid, keeping the last cell for a next-page image.
 * Tapping a tag highlights it and stores it in SelectValue, which the caller reads once Confirm
 * sets DialogResult to true. originalList holds the full loaded set and searchList the current
 * filtered set. BindData pages through searchList using pageIndex and refreshes pageCount on each
 * call. When the full keyboard is not in use, focusing the search box opens an on-screen keyboard
 * in a popup.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Table;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// SelectLabelWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectLabelWindow : Window
    {
        /// <summary>
        /// Built lazily by CreateKeyboards and reused by OpenKeyboards and CloseKeyboards; stays
        /// null while Public.isFullKeyboard is true.
        /// </summary>
        private Popup popupKeyboards;
        /// <summary>
        /// Set by a tag tap; BindData also uses it to re-highlight the matching tag when a page is
        /// rebuilt.
        /// </summary>
        public OrderTagResponseModel SelectValue { set; get; }
        /// <summary>
        /// One-based page number; it wraps back to 1 after the last page and is reset to 1 by a
        /// search.
        /// </summary>
        int pageIndex = 1;
        int pageCount = 1;
        /// <summary>
        /// Both lists start empty and are only replaced after a successful load, so with no data
        /// the grid stays empty.
        /// </summary>
        List<OrderTagResponseModel> originalList = new List<OrderTagResponseModel>();
        List<OrderTagResponseModel> searchList = new List<OrderTagResponseModel>();
        /// <summary>
        /// When type is 2, the two buttons get the Return and Confirm captions from the application
        /// resources.
        /// </summary>
        public SelectLabelWindow(int type)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // A black brush with opacity 0, so the maximized window's background is fully
            // see-through.
            this.Background = new SolidColorBrush(((SolidColorBrush)new BrushConverter().ConvertFrom("#000000")).Color);
            this.Background.Opacity = 0;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;
            ContentRendered += SelectLabelWindow_ContentRendered;
            if (type == 2)
            {
                quxiao.Content = Application.Current.FindResource("str_Return").ToString();
                queding.Content = Application.Current.FindResource("str_Confirm").ToString();
            }
        }
        /// <summary>
        /// Loading runs after the first render, so the window appears before the service call
        /// blocks the UI thread.
        /// </summary>
        private void SelectLabelWindow_ContentRendered(object sender, EventArgs e)
        {
            var tableService = new TableService();
            var apiReply = tableService.GetOrderTagList(true);
            if (apiReply != null && apiReply.code == "0" && apiReply.list != null && apiReply.list.Count > 0 && apiReply.list.Count > 0)
            {
                originalList = apiReply.list;
                searchList = apiReply.list;
                BindData(apiReply.list);
            }
        }
        /// <summary>
        /// Rebuilds the grid for the current pageIndex from the given list, and logs any exception
        /// instead of throwing it.
        /// </summary>
        private void BindData(List<OrderTagResponseModel> tags)
        {
            try
            {
                taglist.Children.Clear();
                // Ceiling division by the page size; for example, 45 tags give 45 % 19 = 7, so 2 +
                // 1 = 3 pages, while 0 tags give 0 pages.
                pageCount = tags.Count % 19 == 0 ? tags.Count / 19 : tags.Count / 19 + 1;
                // For page 2 of 45 tags this skips 19 and takes 19, which are items 19 to 37.
                tags = tags.Skip((pageIndex - 1) * 19).Take(19).ToList();
                // The 5 rows by 4 columns give 20 cells, and a page has at most 19 tags, so cell
                // (row 4, column 3) is always left free for the next-page image.
                for (int i = 0; i < 5; i++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        // Index = row × 4 + column; the first index past the page's tags ends the
                        // row, and the later rows then end at once as well.
                        if (i * 4 + k >= tags.Count)
                        {
                            break;
                        }
                        var ControlButton = new ContentViewControl(133, 50, tags[i * 4 + k].basesetting + "-" + tags[i * 4 + k].explain, 18,"#333333");
                        // A match is by basesetting and explain values, not by reference, so a
                        // selection made on another page or before a search still lights up.
                        if (SelectValue != null && SelectValue.basesetting == tags[i * 4 + k].basesetting && SelectValue.explain == tags[i * 4 + k].explain)
                        {
                            _AppCode.Control.ContentViewControlService.CheckGreen(ControlButton);
                        }
                        else
                        {
                            _AppCode.Control.ContentViewControlService.UnCheck(ControlButton);
                        }
                        ControlButton.Tag = tags[i * 4 + k];
                        // Both mouse and touch raise the same handler.
                        ControlButton.MouseLeftButtonDown += Control_Click;
                        ControlButton.TouchDown += Control_Click;
                        ControlButton.Margin = new Thickness(10, 0, 0, 0);
                        taglist.Children.Add(ControlButton);
                        Grid.SetColumn(ControlButton, k);
                        Grid.SetRow(ControlButton, i);
                    }
                }
                // 桌台分页
                if (pageCount > 1)
                {
                    // This appears only when there is more than one page and takes the reserved
                    // bottom-right cell.
                    var img = new Image();
                    img.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/RemarkNext.png", UriKind.Relative));
                    img.MouseLeftButtonDown += ImgNextTable_MouseDown;
                    img.TouchDown += ImgNextTable_MouseDown;
                    img.Width = 133;
                    img.Height = 50;
                    img.Margin = new Thickness(10, 0, 0, 0);
                    taglist.Children.Add(img);
                    Grid.SetColumn(img, 3);
                    Grid.SetRow(img, 4);
                }
            }
            catch (Exception ex)
            {
                Commons.WebUtils.WriteLog("桌台标签选择页面SelectLabelWindow", "绑定数据BindData错误：" + ex.Message + ex.StackTrace + ex.Source);

            }
        }
        /// <summary>
        /// Clears the highlight on every tag in the grid, then highlights the tapped one, so at
        /// most one tag looks selected.
        /// </summary>
        private void Control_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                foreach (var item in taglist.Children)
                {
                    if (item is ContentViewControl)
                    {
                        _AppCode.Control.ContentViewControlService.UnCheck(item as ContentViewControl);
                    }
                }
                _AppCode.Control.ContentViewControlService.CheckGreen(sender as ContentViewControl);
                SelectValue = (sender as ContentViewControl).Tag as OrderTagResponseModel;
            }
            catch (Exception ex)
            {
                Commons.WebUtils.WriteLog("桌台标签选择页面SelectLabelWindow", "标签点击事件Control_Click错误：" + ex.Message + ex.StackTrace + ex.Source);

            }
        }
        /// <summary>
        /// Moves to the next page of the current search result and wraps; with 3 pages, a tap on
        /// page 3 gives 4, which becomes 1.
        /// </summary>
        private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            pageIndex = pageIndex + 1;
            if (pageIndex > pageCount) { pageIndex = 1; }
            BindData(searchList);
        }
        private void lvseSearch_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // With empty text, searchList is left as it is and only the page is reset.
            if (!string.IsNullOrEmpty(searchText.Text))
            {
                // Case-sensitive substring match on either field, always run against the full
                // originalList, so searches don't narrow one another.
                searchList = originalList.Where(s => s.basesetting.IndexOf(searchText.Text) > -1 || s.explain.IndexOf(searchText.Text) > -1).ToList();
            }
            pageIndex = 1;
            BindData(searchList);
        }
        /// <summary>
        /// Focusing the box shows the popup keyboard only while the full keyboard is not in use.
        /// </summary>
        private void searchText_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!Public.isFullKeyboard)
            {
                // A new popup is built whenever none exists or the current one is closed.
                if (this.popupKeyboards == null || !this.popupKeyboards.IsOpen)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
        }
        private void CreateKeyboards(TextBox textBox)
        {
            //先初始化Popup
            this.popupKeyboards = new Popup();
            this.popupKeyboards.AllowsTransparency = true;
            this.popupKeyboards.Placement = PlacementMode.Bottom;
            this.popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            this.popupKeyboards.IsOpen = false;

            KeyBoards keybd = new KeyBoards(textBox);
            keybd.Close += new KeyBoards.CloseHandler(KeyBoards_Close);

            this.popupKeyboards.Child = keybd;
            // The popup is added to the grd element so that it belongs to this window's tree.
            this.grd.Children.Add(popupKeyboards);
        }
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard)
            {
                if (this.popupKeyboards != null)
                {
                    this.popupKeyboards.IsOpen = false;
                    // Moving focus to tt takes it off the search box, so the next tap there raises
                    // GotFocus again and reopens the keyboard.
                    tt.Focus();
                }
            }
        }
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // Closing and reopening makes the popup place itself again below the new target.
            this.popupKeyboards.IsOpen = false;
            this.popupKeyboards.PlacementTarget = tb;
            this.popupKeyboards.IsOpen = true;
            // The popup stays open against outside clicks only while the text box holds keyboard
            // focus.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        /// <summary>
        /// Closes with DialogResult false; SelectValue may still hold a tag, so callers should
        /// check the result first.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// Closes with DialogResult true; SelectValue is null if no tag was tapped.
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = true;
            this.Close();
        }

    }
}
