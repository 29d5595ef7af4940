/*
 * Shows a full-screen, dimmed window with a title, one or two lines of text, an optional imgTanhao
 * image or UpLoading animation, and OK and/or Cancel buttons. Each setup path runs
 * InitializeComponent and styles the window itself: the first constructor sends content equal to
 * either of two resource strings to MsgBoxNetworkError and all other content to MsgBoxHeavyLoad,
 * while the five-argument constructor lays out the ShowType variants. Title and content wait in
 * fields until the Loaded handler copies them into the controls. OK closes with DialogResult true,
 * while Cancel and GdClseMouseDown close with false; each runs WindowCloseFlushMemory, which stops
 * the animation, clears MsgBoxLoading when it is this window and drops the control references.
 * MsgBoxErrLoading hands out one static instance until that instance closes.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Int = System.Int32;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// 消息框
    /// </summary>
    public partial class MsgBox : Window
    {
        #region 窗体级变量
        /// <summary>
        /// Title text held until MessageWindow_Loaded copies it into messageTitle; every setup path
        /// assigns it before the window loads.
        /// </summary>
        string MessageTitle;
        /// <summary>
        /// Body text held for MessageWindow_Loaded; MsgBoxNetworkError stores only the part before
        /// the first full-width comma, and the other paths store the whole content.
        /// </summary>
        string MessageContent;
        /// <summary>
        /// Replaces the OK button caption, overriding any resource caption set by a constructor.
        /// Call it after construction, since btnOk exists only after InitializeComponent, and
        /// before the window closes, because WindowCloseFlushMemory sets btnOk to null.
        /// </summary>
        public void SetBtnContent(string value)
        {
            btnOk.Content = value;
        }
        /// <summary>
        /// 构造 类型2
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="flag">0正常提示</param>
        public MsgBox(string title, string content, MsgBoxButton msgboxButton, int flag = 0)
        {
            // Content equal to either resource string switches to the single-button network
            // layout, where flag picks the caption. FindResource throws if either key is missing
            // from the application resources.
            if (content == Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString()
            || content == Application.Current.FindResource("m_1000").ToString())
            {
                // This path ignores msgboxButton and always shows exactly one button.
                MsgBoxNetworkError(title, content, flag);
            }
            else
            {
                // All other content gets the general layout with font size 26, no second line and
                // no imgTanhao; flag is unused here. MsgBox(title, content) also arrives here,
                // with OkAndCancel and flag 0.
                MsgBoxHeavyLoad(title, content, 26, "", 26, 0, msgboxButton);
            }
        }
        public MsgBox(string title, string content, int tanhaoFlag, MsgBoxButton msgboxButton)
        {
            // Same general layout, except that tanhaoFlag 1 makes imgTanhao visible.
            MsgBoxHeavyLoad(title, content, 26, "", 26, tanhaoFlag, msgboxButton);
        }
        public MsgBox(string title, string content, int contentFontSize, string content2, int content2FontSize, int tanhaoFlag, MsgBoxButton msgboxButton)
        {
            // Lets the caller set both font sizes and a second text line; an empty content2 hides
            // that line.
            MsgBoxHeavyLoad(title, content, contentFontSize, content2, content2FontSize, tanhaoFlag, msgboxButton);
        }
        private void MsgBoxHeavyLoad(string title, string content, int contentFontSize, string content2, int content2FontSize, int tanhaoFlag, MsgBoxButton msgboxButton)
        {
            // InitializeComponent must run first because every later step uses controls it
            // creates.
            this.InitializeComponent();

            // 使窗体只能在屏幕中间，不能移动
            this.ResizeMode = ResizeMode.NoResize;
            // Primary-screen width, centring and the maximized state set below together make the
            // window cover the screen, so the black brush at opacity 0.7 shades whatever lies
            // behind it.
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Background = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None; //窗口无边框样式

            // WPF throws if AllowsTransparency is true while WindowStyle is anything other than
            // None, so WindowStyle has to be set to None first.
            this.AllowsTransparency = true; //最外层是否支持透明 

            // 窗体最大化
            this.WindowState = WindowState.Maximized;

            // 隐藏任务栏图标
            ShowInTaskbar = false;

            // 给messageWindow中的控件赋值
            this.messageContent.FontSize = contentFontSize;

            // Only an exactly empty string hides the second line; null takes the other branch and
            // shows an empty line with its margin.
            if (content2 == "")
            {
                this.messageContent2.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.messageContent2.Text = content2;
                this.messageContent2.FontSize = content2FontSize;
                this.messageContent2.Visibility = System.Windows.Visibility.Visible;
                this.messageContent2.Margin = new System.Windows.Thickness(0, 0, 0, 10);
            }

            // Only tanhaoFlag 1 shows imgTanhao; UpLoading stays collapsed in this layout whatever
            // the value.
            if (tanhaoFlag == 1)
            {
                this.UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                this.imgTanhao.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                this.imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The column widths are star sizes, so only their ratio counts: 50/50 splits the row
            // evenly, while 0/100 collapses one column and gives the other button the whole row.
            // Any value other than OkAndCancel or OK shows Cancel alone.
            if (msgboxButton == MsgBoxButton.OkAndCancel)
            {
                btnCancelCol.Width = new System.Windows.GridLength(50, GridUnitType.Star);
                btnOkCol.Width = new System.Windows.GridLength(50, GridUnitType.Star);
            }
            else if (msgboxButton == MsgBoxButton.OK)
            {
                btnCancelCol.Width = new System.Windows.GridLength(00, GridUnitType.Star);
                btnOkCol.Width = new System.Windows.GridLength(100, GridUnitType.Star);
                // The lone visible button gets a border line on its top edge only.
                this.btnOkBorder.BorderThickness = new System.Windows.Thickness(0, 1, 0, 0);
                // With Cancel collapsed, IsCancel is cleared so the Escape key no longer clicks
                // the hidden Cancel button.
                this.btnCancel.IsCancel = false;
            }
            else
            {
                btnCancelCol.Width = new System.Windows.GridLength(100, GridUnitType.Star);
                btnOkCol.Width = new System.Windows.GridLength(00, GridUnitType.Star);
                this.btnCancelBorder.BorderThickness = new System.Windows.Thickness(0, 1, 0, 0);
            }
            MessageTitle = title;
            MessageContent = content;
            // Each button handles both Click and TouchDown with the same method. TouchEventArgs
            // derives from RoutedEventArgs, so one handler signature fits both events.
            btnCancel.Click += btnCancel_Click;
            btnCancel.TouchDown += btnCancel_Click;
            btnOk.Click += btnOk_Click;
            btnOk.TouchDown += btnOk_Click;
            // Only this general path subscribes Closed. MsgBoxNetworkError and the five-argument
            // constructor depend on WindowCloseFlushMemory to stop the animation.
            Closed += MsgBox_Closed;
            // The stored title and content reach the controls only when Loaded fires.
            this.Loaded += MessageWindow_Loaded;
        }

        private void MsgBox_Closed(object sender, EventArgs e)
        {
            try
            {
                // StopAnimate is tried directly first. If it throws, the call is repeated
                // synchronously through the window's Dispatcher, which runs it on the thread that
                // owns the window.
                UpLoading.StopAnimate();
            }
            catch (Exception)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.UpLoading.StopAnimate();
                }));
            }
            
        }

        /// <summary>
        /// One instance shared across the application; it is null until MsgBoxErrLoading builds
        /// one, and WindowCloseFlushMemory resets it when that window closes.
        /// </summary>
        public static MsgBox MsgBoxLoading;
        /// <summary>
        /// Builds the shared box with the five-argument constructor only when none exists. While
        /// one exists, every argument is ignored and the existing window comes back unchanged. This
        /// method does not show the window.
        /// </summary>
        public static MsgBox MsgBoxErrLoading(string title, string content, MsgBoxButton msgboxButton,int ShowType, int flag = 0)
        {
            if (MsgBoxLoading == null)
            {
                //ShowType 类型1,完全用错误赋值，类型2:显示UpLoding（true）或X(false)，类型3：纯文本

                MsgBoxLoading = new MsgBox(title, content, msgboxButton,ShowType, flag);
                // Topmost keeps the shared box above other non-topmost windows.
                MsgBoxLoading.Topmost = true;
                // The five-argument constructor leaves the taskbar entry visible, so it is hidden
                // here.
                MsgBoxLoading.ShowInTaskbar = false;
            }

            return MsgBoxLoading;
        }

        /// <summary>
        /// 构造 类型0
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="flag">0我知道了 其他重试</param>
        public void MsgBoxNetworkError(string title, string content, int flag = 0)
        {
            // The whole setup sits inside a catch-all, so an exception ends it silently and the
            // window keeps whatever was set before the failure.
            try
            {
                // Runs InitializeComponent itself because the first constructor calls this method
                // in place of MsgBoxHeavyLoad.
                this.InitializeComponent();

                // 使窗体只能在屏幕中间，不能移动
                this.ResizeMode = ResizeMode.NoResize;
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.Background = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
                this.Background.Opacity = 0.7;
                this.WindowStyle = System.Windows.WindowStyle.None;
                this.AllowsTransparency = true;
                this.WindowState = WindowState.Maximized;

                // 隐藏任务栏图标
                ShowInTaskbar = false;

                // 只有1个按钮
                btnCancelCol.Width = new System.Windows.GridLength(00, GridUnitType.Star);
                btnOkCol.Width = new System.Windows.GridLength(100, GridUnitType.Star);

                this.btnOkBorder.BorderThickness = new System.Windows.Thickness(0, 1, 0, 0);
                // Same one-button arrangement as MsgBoxButton.OK in the general layout, with
                // IsCancel cleared so Escape does nothing.
                this.btnCancel.IsCancel = false;

                // 给messageWindow中的控件赋值
                MessageTitle = title;
                this.gdClse.Visibility = System.Windows.Visibility.Visible;

                // The content is split on the full-width comma '，'. Example: "A，B。" shows "A" on
                // the first line and "B" on the second; text after a second comma is dropped.
                // Without a comma, or with nothing after it, the second line stays empty.
                string[] split = content.Split('，');
                MessageContent = split[0];
                this.messageContent.Margin = new System.Windows.Thickness(0, -70, 0, 0);
                this.messageContent2.Text = split.Length > 1 && split[1].Length > 0 ? split[1].Substring(0, split[1].Length - 1) : "";
                this.messageContent2.Foreground = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#333333"));
                this.messageContent2.Visibility = System.Windows.Visibility.Visible;
                this.messageContent2.Margin = new System.Windows.Thickness(0, -180, 0, 0);

                this.imgTanhao.Visibility = System.Windows.Visibility.Visible;
                this.imgTanhao.Margin = new System.Windows.Thickness(0, 50, 0, 0);
                this.UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                this.btnOkBorder.Visibility = Visibility.Visible;

                // flag 0 captions the single button with str_Understood and any other value with
                // str_btn_retry. Both captions close with DialogResult true, so the caller must
                // keep track of which caption it requested.
                if (flag == 0)
                {
                    // 只有X关闭
                    this.btnOk.Content = Application.Current.FindResource("str_Understood").ToString();
                }
                else
                {
                    // 只有X关闭，和X关闭加重试
                    this.btnOk.Content = Application.Current.FindResource("str_btn_retry").ToString();
                }


                UpLoading.StopAnimate();
                // Only Click is wired on this path; the other paths also route TouchDown to these
                // handlers.
                btnCancel.Click += btnCancel_Click;
                btnOk.Click += btnOk_Click;

                this.Loaded += MessageWindow_Loaded;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 是否只有确定按钮
        /// </summary>
        /// <param name="ShowType">类型1,完全用错误赋值，类型2:显示UpLoding（true）或X(false)，类型3：纯文本</param>
        /// <param name="flag">是否换行</param>
        public MsgBox(string title, string content, MsgBoxButton msgboxButton, int ShowType, int flag)
        {
            // As in MsgBoxNetworkError, a catch-all surrounds the setup, so a failure returns a
            // partly prepared window.
            try
            {
                this.InitializeComponent();
                // 使窗体只能在屏幕中间，不能移动
                this.ResizeMode = ResizeMode.NoResize;
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.Background = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
                this.Background.Opacity = 0.7;
                this.WindowStyle = System.Windows.WindowStyle.None;
                this.AllowsTransparency = true;
                this.WindowState = WindowState.Maximized;

                #region 
                // Same button arrangement as in MsgBoxHeavyLoad.
                if (msgboxButton == MsgBoxButton.OkAndCancel)
                {
                    btnCancelCol.Width = new System.Windows.GridLength(50, GridUnitType.Star);
                    btnOkCol.Width = new System.Windows.GridLength(50, GridUnitType.Star);
                }
                else if (msgboxButton == MsgBoxButton.OK)
                {
                    btnCancelCol.Width = new System.Windows.GridLength(00, GridUnitType.Star);
                    btnOkCol.Width = new System.Windows.GridLength(100, GridUnitType.Star);
                    this.btnOkBorder.BorderThickness = new System.Windows.Thickness(0, 1, 0, 0);
                    this.btnCancel.IsCancel = false;
                }
                else
                {
                    btnCancelCol.Width = new System.Windows.GridLength(100, GridUnitType.Star);
                    btnOkCol.Width = new System.Windows.GridLength(00, GridUnitType.Star);
                    this.btnCancelBorder.BorderThickness = new System.Windows.Thickness(0, 1, 0, 0);
                }
                #endregion

                //ShowType 类型1,完全用错误赋值，类型2:显示UpLoding（true）或X(false)，类型3：纯文本
                if (ShowType == 1)
                {

                    // ShowType 1 shows gdClse. flag 1 gives the two-line split layout with
                    // imgTanhao and the str_Understood caption; any other flag shows the whole
                    // content with UpLoading visible and the OK button hidden.
                    this.gdClse.Visibility = System.Windows.Visibility.Visible;
                    if (flag == 1)
                    {
                        string[] split = content.Split('，');
                        MessageContent = split[0];
                        this.messageContent.Margin = new System.Windows.Thickness(0, -70, 0, 0);
                        this.messageContent2.Text = split.Length > 1 && split[1].Length > 0 ? split[1].Substring(0, split[1].Length - 1) : "";
                        this.messageContent2.Foreground = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#333333"));
                        this.messageContent2.Visibility = System.Windows.Visibility.Visible;
                        this.messageContent2.Margin = new System.Windows.Thickness(0, -180, 0, 0);

                        this.imgTanhao.Visibility = System.Windows.Visibility.Visible;
                        this.imgTanhao.Margin = new System.Windows.Thickness(0, 50, 0, 0);
                        this.UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnOkBorder.Visibility = Visibility.Visible;
                        this.btnOk.Content = Application.Current.FindResource("str_Understood").ToString();
                    }
                    else
                    {
                        // The OK border is Hidden rather than Collapsed, so it keeps its space in
                        // the layout while the animation is visible.
                        MessageContent = content;
                        this.imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnOkBorder.Visibility = Visibility.Hidden;
                        this.UpLoading.Visibility = System.Windows.Visibility.Visible;
                    }
                    // BeginInvoke queues this on the Dispatcher, so it runs after the constructor
                    // has returned, not immediately. It runs for both flag values, including when
                    // UpLoading is collapsed.
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        UpLoading.StopAnimate();
                        UpLoading.AnimatedGIFControlLoaded(2);
                        UpLoading.StartAnimate();
                    }));
                }
                else if (ShowType == 2)
                {
                    // ShowType 2 and 3 build the same layout: gdClse hidden, imgTanhao shown,
                    // UpLoading collapsed and the str_Understood caption. The queued StopAnimate
                    // halts the animation.
                    this.gdClse.Visibility = System.Windows.Visibility.Hidden;

                    this.imgTanhao.Visibility = System.Windows.Visibility.Visible;
                    this.UpLoading.Visibility = System.Windows.Visibility.Collapsed;

                    this.btnOk.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    this.btnOkBorder.Visibility = Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        UpLoading.StopAnimate();
                    }));

                }
                else if (ShowType == 3)
                {
                    this.gdClse.Visibility = System.Windows.Visibility.Hidden;
                    this.imgTanhao.Visibility = System.Windows.Visibility.Visible;
                    this.UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnOk.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    this.btnOkBorder.Visibility = Visibility.Visible;

                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                else
                {
                    // Any other ShowType, including 0, shows only text and the button, with
                    // neither image nor animation; this branch does not set the caption.
                    this.gdClse.Visibility = System.Windows.Visibility.Hidden;
                    this.imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
                    this.UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnOkBorder.Visibility = Visibility.Visible;

                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        UpLoading.StopAnimate();
                    }));
                }

                #region 

                // This runs after every ShowType branch, so MessageContent ends up as the full
                // content even where the flag-1 branch stored only its first part, while
                // messageContent2 still shows the second part.
                MessageTitle = title;
                MessageContent = content;
                btnCancel.Click += btnCancel_Click;
                btnCancel.TouchDown += btnCancel_Click;
                btnOk.Click += btnOk_Click;
                btnOk.TouchDown += btnOk_Click;


                this.Loaded += MessageWindow_Loaded;
                #endregion
            }
            catch (Exception ex)
            { 
            }
        }

        /// <summary>
        /// 构造 类型0
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        public MsgBox(string title, string content)
            : this(title, content, MsgBoxButton.OkAndCancel, 0)
        {
        }
        #endregion

        #region 控件相关事件

        /// <summary>
        /// Marks the routed event handled so it stops bubbling, then closes the window with the
        /// same false result as Cancel.
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            GdClseMouseDown();
        }
        /// <summary>
        /// Public so code can dismiss the shared loading box. It returns false, like Cancel, and
        /// clears the shared reference when this is the shared loading box.
        /// </summary>
        public void GdClseMouseDown()
        {
            try
            {
                // Setting DialogResult throws unless the window was opened with ShowDialog. The
                // separate try lets the close go ahead for a window opened with Show.
                this.DialogResult = false;

            }
            catch (Exception)
            {
            }
            try
            {
                // The control references are released before Close. UpLoading stays set, so
                // MsgBox_Closed can still stop it afterwards.
                WindowCloseFlushMemory();
            }
            catch (Exception)
            {
            }

            this.Close();

            WindowCommon.FlushMemory();

        }

        private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // Every setup path subscribes this handler, so the stored text is applied exactly when
            // the window first loads.
            messageTitle.Content = MessageTitle;
            messageContent.Text = MessageContent;

        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // OK is the only close path that yields true. The remaining steps match
                // GdClseMouseDown, and the same method also serves TouchDown, where e is the touch
                // event.
                this.DialogResult = true;
            }
            catch (Exception)
            {
            }

            try
            {
                WindowCloseFlushMemory();
            }
            catch (Exception)
            {
            }
            this.Close();
            WindowCommon.FlushMemory();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Cancel, Escape through IsCancel, and GdClseMouseDown all yield false.
                this.DialogResult = false;
            }
            catch (Exception)
            {
            }

            try
            {
                WindowCloseFlushMemory();
            }
            catch (Exception)
            {
            }
            this.Close();
            WindowCommon.FlushMemory();

        }
        #endregion


        #region 
        /// <summary>
        /// 窗体关闭时清空内存
        /// </summary>
        private void WindowCloseFlushMemory()
        {
            // Every close path and Window_Unloaded call this, so it can run more than once for a
            // window. Setting the fields to null again and the identity check on MsgBoxLoading
            // both tolerate a repeat.
            try
            {
                UpLoading.StopAnimate();
                // This clears the shared loading reference only when this window is the shared
                // loading box, so the next MsgBoxErrLoading call then builds a new one.
                if (MsgBoxLoading == this)
                {
                    MsgBoxLoading = null;
                }
                // These generated control fields are set to null so the window object no longer
                // references them. UpLoading is not cleared, which keeps the StopAnimate calls
                // here and in MsgBox_Closed working on later runs.
                this.messageTitle = null;
                this.bordertitleT = null;
                this.clse = null;
                this.gdClse = null;
                this.imgTanhao = null;
                this.messageContent = null;
                this.SpUping = null;
                this.btnCancel = null;
                this.btnOk = null;
                this.btnOkBorder = null;
                this.btnCancelBorder = null;
                this.bordertitleb = null;
            }
            catch (Exception)
            {
                // If anything above throws, StopAnimate is queued on the Dispatcher and the fields
                // not yet cleared keep their references.
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    UpLoading.StopAnimate();
                }));
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Repeats the cleanup when the window unloads; running it after a close path is
            // harmless because each step tolerates a second run.
            WindowCloseFlushMemory();
        }
        #endregion
    }
}
