/*
 * Full-screen modal prompt with a title, one or two text lines, an optional exclamation image and
 * an OK and/or Cancel button. Every shorter constructor forwards to the seven-argument one with 26
 * for both font sizes, an empty second line and flag 0. Those that take no title read it from the
 * application resource str_Systemnote. The caller shows it as a dialog and reads DialogResult:
 * true from OK, false from Cancel.
 */
using PelvaVia.Catering.WpfControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder
{
    /// <summary>
    /// MessageReminder.xaml 的交互逻辑
    /// </summary>
    public partial class MessageReminder : Window
    {
        /// <summary>
        /// The str_Systemnote resource must resolve: TryFindResource returns null when it is
        /// missing, and the ToString call then throws.
        /// </summary>
        public MessageReminder(string content)
            : this(Application.Current.TryFindResource("str_Systemnote").ToString(), content, 26, "", 26, 0, MsgBoxButton.OK)
        {

        }

        public MessageReminder(string content, MsgBoxButton msgboxButton)
            : this(Application.Current.TryFindResource("str_Systemnote").ToString(), content, 26, "", 26, 0, msgboxButton)
        {

        }

        /// <summary>
        /// Pass 1 for tanhaoFlag to show the exclamation image; the title still comes from
        /// str_Systemnote.
        /// </summary>
        public MessageReminder(string content, int tanhaoFlag, MsgBoxButton msgboxButton = MsgBoxButton.OK)
            : this(Application.Current.TryFindResource("str_Systemnote").ToString(), content, 26, "", 26, tanhaoFlag, msgboxButton)
        {

        }

        public MessageReminder(string title, string content)
            : this(title, content, 26, "", 26, 0, MsgBoxButton.OK)
        {

        }

        public MessageReminder(string title, string content, MsgBoxButton msgboxButton)
            : this(title, content, 26, "", 26, 0, msgboxButton)
        {

        }

        public MessageReminder(string title, string content, int tanhaoFlag, MsgBoxButton msgboxButton = MsgBoxButton.OK)
            : this(title, content, 26, "", 26, tanhaoFlag, msgboxButton)
        {

        }

        /// <summary>
        /// 提示框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">内容1</param>
        /// <param name="contentFontSize">内容1字体大小</param>
        /// <param name="content2">内容2（页面上会显示在content的下面，若不需要则传空）</param>
        /// <param name="content2FontSize">内容2的字体大小</param>
        /// <param name="tanhaoFlag">是否显示感叹号  1显示 0不显示</param>
        /// <param name="msgboxButton"></param>
        public MessageReminder(string title, string content, int contentFontSize, string content2, int content2FontSize, int tanhaoFlag, MsgBoxButton msgboxButton)
        {

            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#000000"));
            // A black backdrop at opacity 0.7 dims everything behind the maximized window;
            // AllowsTransparency needs WindowStyle None, which is set just before it.
            this.Background.Opacity = 0.7;
            WindowStyle = System.Windows.WindowStyle.None;
            AllowsTransparency = true;
            WindowState = System.Windows.WindowState.Maximized;
            ShowInTaskbar = false;

            t.Content = title;
            msg1.Text = content;
            msg1.FontSize = contentFontSize;
            // Only an exact empty string collapses the second line; any other value, null
            // included, is assigned and left visible.
            if (content2 == "")
            {
                msg2.Visibility = Visibility.Collapsed;
            }
            else
            {
                msg2.Text = content2;
                msg2.FontSize = content2FontSize;
                msg2.Visibility = Visibility.Visible;
            }

            // Only the value 1 shows the exclamation image; 0 or any other number hides it.
            if (tanhaoFlag == 1)
            {
                imgTanhao.Visibility = Visibility.Visible;
            }
            else
            {
                imgTanhao.Visibility = Visibility.Collapsed;
            }

            // Star widths are relative, so 50/50 splits the button row evenly, while 0/100 gives
            // one button the whole row and hides the other; the lone button also gets a 1-unit top
            // border.
            if (msgboxButton == MsgBoxButton.OkAndCancel)
            {
                btnCancelCol.Width = new GridLength(50, GridUnitType.Star);
                btnOkCol.Width = new GridLength(50, GridUnitType.Star);
            }
            else if (msgboxButton == MsgBoxButton.OK)
            {
                btnCancelCol.Width = new GridLength(0, GridUnitType.Star);
                btnOkCol.Width = new GridLength(100, GridUnitType.Star);
                btnOkBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }
            else
            {
                // Any value other than OkAndCancel and OK lands here and leaves only Cancel.
                btnCancelCol.Width = new GridLength(100, GridUnitType.Star);
                btnOkCol.Width = new GridLength(0, GridUnitType.Star);
                btnCancelBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }

            // Each button answers both Click and TouchDown, so a touch closes the prompt at
            // touch-down.
            btnCancel.Click += this.BtnCancel_Click;
            btnCancel.TouchDown += this.BtnCancel_Click;
            btnOk.Click += this.BtnOk_Click;
            btnOk.TouchDown += this.BtnOk_Click;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Setting DialogResult only works on a window opened with ShowDialog; with Show it
            // throws.
            DialogResult = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Replaces the OK button's content, for example to relabel it before the dialog is shown.
        /// </summary>
        public void SetBtnOkName(string value)
        {
            btnOk.Content = value;
        }
    }
}
