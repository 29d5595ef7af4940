/*
 * Builds a full-screen, dimmed, modal message window in several layouts: a plain box with an
 * optional second line and warning image, a network-error box that splits its text in two, and a
 * box with the UpLoading animation running. The public constructors end up in one of three setup
 * routines (MsgBoxHeavyLoad, the ShowType constructor, MsgBoxNetworkError). Each calls
 * InitializeComponent, sizes the OK and cancel columns and wires the buttons, while the text
 * itself is written later by MessageWindow_Loaded from the MessageTitle and MessageContent fields.
 * MsgBoxErrLoading hands out one shared instance kept in the static MsgBoxLoading, which the
 * closing paths clear. The OK, cancel and gdClse paths each set DialogResult, detach the named
 * elements through WindowCloseFlushMemory, close the window, then call WindowCommon.FlushMemory.
 */
using PelvaVia.Catering.WpfControls;
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using CSWPFAnimatedGIF;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public partial class MsgBox : Window
    {
        /// <summary>
        /// Filled in by the constructors and copied into messageTitle and messageContent by
        /// MessageWindow_Loaded, so the text only reaches the screen once the window loads.
        /// </summary>
        string MessageTitle;
        string MessageContent;

        /// <summary>
        /// Shared instance returned by MsgBoxErrLoading; GdClseMouseDown and WindowCloseFlushMemory
        /// set it back to null when the window being closed is this one.
        /// </summary>
        public static MsgBox MsgBoxLoading = null;
        /// <summary>
        /// Chooses the layout from the input. An isNetworkError of exactly 1, or content equal to
        /// either of the two string resources, takes the network-error layout. Everything else gets
        /// the plain layout with 26-point text, no second line and no warning image. FindResource
        /// throws if either resource key is missing.
        /// </summary>
        public MsgBox(string title, string content, MsgBoxButton msgboxButton, int isNetworkError = 0)
        {
            if (isNetworkError == 1 || content == Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString() || content == Application.Current.FindResource("m_1000").ToString())
            {
                // Always uses ShowType 1 with flag 1, so the content is split on the full-width
                // comma '，' into two lines.
                MsgBoxNetworkError(title, content, msgboxButton, 1, 1);
            }
            else
            {
                MsgBoxHeavyLoad(title, content, 26, "", 26, 0, msgboxButton);
            }
        }
        /// <summary>
        /// The same box with an image: Warning, Exclamation and Error show the warning icon (imgTanhao);
        /// the others show none.
        /// </summary>
        public MsgBox(string title, string content, MsgBoxButton mbb, MsgBoxImage icon)
            : this(title, content, mbb)
        {
            // Runs after the chained constructor has finished, so it can only turn the image on;
            // other icon values keep whatever visibility that constructor set.
            if (icon == MsgBoxImage.Warning || icon == MsgBoxImage.Exclamation || icon == MsgBoxImage.Error)
            {
                imgTanhao.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Plain layout with 26-point text and no second line; a tanhaoFlag of 1 shows imgTanhao
        /// and any other value hides it.
        /// </summary>
        public MsgBox(string title, string content, int tanhaoFlag, MsgBoxButton msgboxButton)
        {
            MsgBoxHeavyLoad(title, content, 26, "", 26, tanhaoFlag, msgboxButton);
        }
        public MsgBox(string title, string content, int contentFontSize, string content2, int content2FontSize, int tanhaoFlag, MsgBoxButton msgboxButton)
        {
            MsgBoxHeavyLoad(title, content, contentFontSize, content2, content2FontSize, tanhaoFlag, msgboxButton);
        }
        /// <summary>
        /// Sets up the plain layout: content2 adds a second text line, tanhaoFlag 1 shows
        /// imgTanhao, and UpLoading stays collapsed either way. Unlike the ShowType path, it also
        /// hooks Closed, so MsgBox_Closed stops the animation when the window closes.
        /// </summary>
        private void MsgBoxHeavyLoad(string title, string content, int contentFontSize, string content2, int content2FontSize, int tanhaoFlag, MsgBoxButton msgboxButton)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // A black brush at opacity 0.7 dims whatever lies behind the maximized window.
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            // WPF only accepts AllowsTransparency = true when WindowStyle is None, so this
            // assignment has to come first or the next line throws.
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            this.ShowInTaskbar = false;
            messageContent.FontSize = contentFontSize;
            // Only the empty string hides the second line; null goes to the else branch and sets
            // Text to null.
            if (content2 == "")
            {
                messageContent2.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                messageContent2.Text = content2;
                messageContent2.FontSize = content2FontSize;
                messageContent2.Visibility = System.Windows.Visibility.Visible;
                messageContent2.Margin = new System.Windows.Thickness(0, 0, 0, 10);
            }
            if (tanhaoFlag == 1)
            {
                UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                imgTanhao.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Star widths share the button row: 50/50 shows both buttons at equal width, and 0/100
            // gives the whole row to one. Any value other than OkAndCancel or OK yields a
            // cancel-only box.
            if (msgboxButton == MsgBoxButton.OkAndCancel)
            {
                btnCancelCol.Width = new GridLength(50, GridUnitType.Star);
                btnOkCol.Width = new GridLength(50, GridUnitType.Star);
            }
            else
            {
                if (msgboxButton == MsgBoxButton.OK)
                {
                    btnCancelCol.Width = new GridLength(0, GridUnitType.Star);
                    btnOkCol.Width = new GridLength(100, GridUnitType.Star);
                    // The single visible button gets only a top border line.
                    btnOkBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                    // The cancel column has zero width here, so turning IsCancel off keeps the Esc
                    // key from firing the unseen cancel button.
                    btnCancel.IsCancel = false;
                }
                else
                {
                    btnCancelCol.Width = new GridLength(100, GridUnitType.Star);
                    btnOkCol.Width = new GridLength(0, GridUnitType.Star);
                    btnCancelBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                }
            }
            MessageTitle = title;
            MessageContent = content;
            btnCancel.Click += new System.Windows.RoutedEventHandler(btnCancel_Click);
            // TouchEventArgs derives from RoutedEventArgs, so the Click handler can also be
            // attached to TouchDown.
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(btnCancel_Click);
            btnOk.Click += new System.Windows.RoutedEventHandler(btnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(btnOk_Click);
            this.Closed += new EventHandler(MsgBox_Closed);
            this.Loaded += new System.Windows.RoutedEventHandler(MessageWindow_Loaded);
        }

        /// <summary>
        /// If stopping the animation throws, the call is retried through Dispatcher.Invoke, which
        /// runs it on the window's dispatcher thread and waits for it to finish.
        /// </summary>
        void MsgBox_Closed(object sender, EventArgs e)
        {
            try
            {
                UpLoading.StopAnimate();
            }
            catch (Exception)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UpLoading.StopAnimate();
                }));
            }
        }
        /// <summary>
        /// Builds the window with the ShowType constructor only when no shared instance exists, and
        /// makes it Topmost. Later calls return the existing window with its first title, content
        /// and layout, and ignore their own arguments, until a close clears MsgBoxLoading.
        /// </summary>
        public static MsgBox MsgBoxErrLoading(string title, string content, MsgBoxButton msgboxButton, int ShowType, int flag = 0)
        {
            if (MsgBoxLoading == null)
            {
                // Five arguments can only bind to the ShowType constructor below.
                MsgBoxLoading = new MsgBox(title, content, msgboxButton, ShowType,flag);
                MsgBoxLoading.Topmost = true;
                MsgBoxLoading.ShowInTaskbar = false;
            }
            return MsgBoxLoading;
        }
        /// <summary>
        /// ShowType 1 shows gdClse with either the split two-line text (flag 1) or the animated
        /// UpLoading with the OK border hidden (any other flag). ShowType 2 and 3 show imgTanhao
        /// and an OK button captioned from str_Understood. Any other value shows only the OK
        /// border. Exceptions during setup are caught and ignored, which leaves the window in
        /// whatever state it had reached.
        /// </summary>
        public MsgBox(string title, string content,MsgBoxButton msgboxButton, int ShowType,int flag = 0)
        {
            try
            {
                InitializeComponent();
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                this.Background.Opacity = 0.7;
                this.WindowStyle = System.Windows.WindowStyle.None;
                this.AllowsTransparency = true;
                this.WindowState = System.Windows.WindowState.Maximized;
                if (msgboxButton == MsgBoxButton.OkAndCancel)
                {
                    btnCancelCol.Width = new GridLength(50, GridUnitType.Star);
                    btnOkCol.Width = new GridLength(50, GridUnitType.Star);
                }
                else
                {
                    if (msgboxButton == MsgBoxButton.OK)
                    {
                        btnCancelCol.Width = new GridLength(0, GridUnitType.Star);
                        btnOkCol.Width = new GridLength(100, GridUnitType.Star);
                        btnOkBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                        btnCancel.IsCancel = false;
                    }
                    else
                    {
                        btnCancelCol.Width = new GridLength(100, GridUnitType.Star);
                        btnOkCol.Width = new GridLength(0, GridUnitType.Star);
                        btnCancelBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                    }
                }
                if (ShowType == 1)
                {
                    gdClse.Visibility = System.Windows.Visibility.Visible;
                    if (flag == 1)
                    {
                        // Example: "A，B." gives "A" as the first line, and the second line "B" has
                        // its last character cut off. Content without '，', or with nothing after
                        // it, leaves the second line empty.
                        string[] strContent = content.Split('，');
                        MessageContent = strContent[0];
                        messageContent.Margin = new Thickness(0,-70,0,0);
                        messageContent2.Text = strContent.Length > 1 && strContent[1].Length > 0 ? strContent[1].Substring(0, strContent[1].Length - 1) : "";
                        messageContent2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
                        messageContent2.Visibility = System.Windows.Visibility.Visible;
                        messageContent2.Margin = new Thickness(0, -180, 0, 0);
                        // The image is pushed down by a top margin of 50 while the two text lines
                        // are pulled up by negative margins.
                        imgTanhao.Visibility = System.Windows.Visibility.Visible;
                        imgTanhao.Margin = new Thickness(0, 50, 0, 0);
                        UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                        btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                        btnOk.Content = Application.Current.FindResource("str_Understood").ToString();
                    }
                    else
                    {
                        MessageContent = content;
                        imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
                        // Hidden rather than Collapsed keeps the OK border's space in the layout
                        // while the animation is shown.
                        btnOkBorder.Visibility = System.Windows.Visibility.Hidden;
                        UpLoading.Visibility = System.Windows.Visibility.Visible;
                    }
                    // Queued on the dispatcher instead of run inline, so it runs after the
                    // constructor returns. The animation is stopped first and restarted only when
                    // flag is 0.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                        if (flag==0)
                        {
                            UpLoading.AnimatedGIFControlLoaded(2);
                            UpLoading.StartAnimate();
                        }
                    }));
                }
                else if (ShowType == 2)
                {
                    gdClse.Visibility = System.Windows.Visibility.Hidden;
                    imgTanhao.Visibility = System.Windows.Visibility.Visible;
                    UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    btnOk.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                else if (ShowType == 3)
                {
                    gdClse.Visibility = System.Windows.Visibility.Hidden;
                    imgTanhao.Visibility = System.Windows.Visibility.Visible;
                    UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    btnOk.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                else
                {
                    // Any other ShowType hides gdClse, imgTanhao and UpLoading, shows the OK
                    // border, and still queues a StopAnimate.
                    gdClse.Visibility = System.Windows.Visibility.Hidden;
                    imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
                    UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                // No Closed handler is attached on this path, so stopping UpLoading on close
                // depends on WindowCloseFlushMemory.
                MessageTitle = title;
                btnCancel.Click += new System.Windows.RoutedEventHandler(btnCancel_Click);
                btnCancel.TouchDown += new EventHandler<TouchEventArgs>(btnCancel_Click);
                btnOk.Click += new System.Windows.RoutedEventHandler(btnOk_Click);
                btnOk.TouchDown += new EventHandler<TouchEventArgs>(btnOk_Click);
                this.Loaded += new System.Windows.RoutedEventHandler(MessageWindow_Loaded);
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Network-error setup called from the first constructor. It repeats the ShowType
        /// constructor's steps on this instance, also turns ShowInTaskbar off, and attaches only
        /// Click handlers, with no TouchDown.
        /// </summary>
        public void MsgBoxNetworkError(string title, string content, MsgBoxButton msgboxButton, int ShowType, int flag = 0)
        {
            try
            {
                InitializeComponent();
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                this.Background.Opacity = 0.7;
                this.WindowStyle = System.Windows.WindowStyle.None;
                this.AllowsTransparency = true;
                this.WindowState = System.Windows.WindowState.Maximized;
                ShowInTaskbar = false;
                if (msgboxButton == MsgBoxButton.OkAndCancel)
                {
                    btnCancelCol.Width = new GridLength(50, GridUnitType.Star);
                    btnOkCol.Width = new GridLength(50, GridUnitType.Star);
                }
                else
                {
                    if (msgboxButton == MsgBoxButton.OK)
                    {
                        btnCancelCol.Width = new GridLength(0, GridUnitType.Star);
                        btnOkCol.Width = new GridLength(100, GridUnitType.Star);
                        btnOkBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                        btnCancel.IsCancel = false;
                    }
                    else
                    {
                        btnCancelCol.Width = new GridLength(100, GridUnitType.Star);
                        btnOkCol.Width = new GridLength(0, GridUnitType.Star);
                        btnCancelBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                    }
                }
                if (ShowType == 1)
                {
                    gdClse.Visibility = System.Windows.Visibility.Visible;
                    if (flag == 1)
                    {
                        // Same split rule as above: the second part loses its last character.
                        string[] strContent = content.Split('，');
                        MessageContent = strContent[0];
                        messageContent.Margin = new Thickness(0, -70, 0, 0);
                        messageContent2.Text = strContent.Length > 1 && strContent[1].Length > 0 ? strContent[1].Substring(0, strContent[1].Length - 1) : "";
                        messageContent2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
                        messageContent2.Visibility = System.Windows.Visibility.Visible;
                        messageContent2.Margin = new Thickness(0, -180, 0, 0);
                        imgTanhao.Visibility = System.Windows.Visibility.Visible;
                        imgTanhao.Margin = new Thickness(0, 50, 0, 0);
                        UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                        btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                        btnOk.Content = Application.Current.FindResource("str_Understood").ToString();
                    }
                    else
                    {
                        MessageContent = content;
                        imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
                        btnOkBorder.Visibility = System.Windows.Visibility.Hidden;
                        UpLoading.Visibility = System.Windows.Visibility.Visible;
                    }
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                        if (flag == 0)
                        {
                            UpLoading.AnimatedGIFControlLoaded(2);
                            UpLoading.StartAnimate();
                        }
                    }));
                }
                else if (ShowType == 2)
                {
                    gdClse.Visibility = System.Windows.Visibility.Hidden;
                    imgTanhao.Visibility = System.Windows.Visibility.Visible;
                    UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    btnOk.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                else if (ShowType == 3)
                {
                    gdClse.Visibility = System.Windows.Visibility.Hidden;
                    imgTanhao.Visibility = System.Windows.Visibility.Visible;
                    UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    btnOk.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                else
                {
                    gdClse.Visibility = System.Windows.Visibility.Hidden;
                    imgTanhao.Visibility = System.Windows.Visibility.Collapsed;
                    UpLoading.Visibility = System.Windows.Visibility.Collapsed;
                    btnOkBorder.Visibility = System.Windows.Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                MessageTitle = title;
                btnCancel.Click += new System.Windows.RoutedEventHandler(btnCancel_Click);
                btnOk.Click += new System.Windows.RoutedEventHandler(btnOk_Click);
                this.Loaded += new System.Windows.RoutedEventHandler(MessageWindow_Loaded);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// With four arguments this binds to the first constructor with isNetworkError 0, because
        /// the ShowType constructor would need its flag default. The box therefore gets OK and
        /// Cancel and the plain layout, unless content matches one of the network-error resources.
        /// </summary>
        public MsgBox(string title, string content)
            : this(title, content, MsgBoxButton.OkAndCancel,0)
        {

        }
        /// <summary>
        /// Marks the event handled when one is passed, so it stops routing to parent elements, then
        /// closes through GdClseMouseDown.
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
        /// Public close path that reports true to a ShowDialog caller. Setting DialogResult throws
        /// when the window was opened with Show instead of ShowDialog, so that failure is caught
        /// and the close continues.
        /// </summary>
        public void GdClseMouseDown()
        {
            try
            {
                this.DialogResult = true;
            }
            catch (Exception)
            {
            }
            try
            {
                // Clears the shared instance, when this is it, so the next MsgBoxErrLoading builds
                // a fresh window.
                if (MsgBoxLoading == this)
                {
                    MsgBoxLoading = null;
                }
                WindowCloseFlushMemory();
            }
            catch (Exception)
            {
                
            }
            this.Close();
            WindowCommon.FlushMemory();
        }
        /// <summary>
        /// Runs on Loaded and copies the stored text into the controls, so whatever MessageTitle
        /// and MessageContent hold at that point is what shows.
        /// </summary>
        private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.messageTitle.Content = MessageTitle;
            this.messageContent.Text = MessageContent;
        }
        /// <summary>
        /// OK path: sets DialogResult to true, then follows the same detach, close and flush
        /// sequence as GdClseMouseDown. The null check lets code call it with a null event.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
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

        /// <summary>
        /// Cancel path, also reached through Esc while IsCancel is on. It sets DialogResult to
        /// false and otherwise matches btnOk_Click.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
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
        /// <summary>
        /// Stops the animation, clears the shared instance if it is this window, drops the
        /// references to the named elements and empties gdmain. UpLoading is left set, because
        /// MsgBox_Closed and the catch below still call it after this runs. If anything throws,
        /// StopAnimate is queued on the dispatcher instead.
        /// </summary>
        private void WindowCloseFlushMemory()
        {
            try
            {
                UpLoading.StopAnimate();
                if (MsgBoxLoading == this)
                {
                    MsgBoxLoading = null;
                }
                messageTitle = null;
                bordertitleT = null;
                clse = null;
                gdClse = null;
                imgTanhao = null;
                messageContent = null;
                messageCC = null;
                SpUping = null;
                btnCancel = null;
                btnOk = null;
                btnOkBorder = null;
                btnCancelBorder = null;
                bordertitleb = null;
                // Removing gdmain's children detaches the rest of the content tree from the
                // window.
                gdmain.Children.Clear();
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpLoading.StopAnimate();
                }));
            }
        }
        /// <summary>
        /// A repeat call after a button close still completes: the named fields are already null
        /// and gdmain is already empty.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            WindowCloseFlushMemory();
        }
        /// <summary>
        /// Replaces the button caption. For ShowType 1 with flag 1, and for ShowType 2 or 3, this
        /// overwrites the str_Understood text set during construction.
        /// </summary>
        public void SetCancelContent(string value)
        {
            btnCancel.Content = value;
        }
        public void SetOkContent(string value)
        {
            btnOk.Content = value;
        }
    }
}
