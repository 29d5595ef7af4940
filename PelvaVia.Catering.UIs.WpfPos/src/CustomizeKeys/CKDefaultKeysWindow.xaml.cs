/*
 * Shows a borderless, maximized window that pages through pictures of the default shortcut keys. A
 * navigation control raises NavChecked with a RadioButton whose Tag picks the picture, and Tag "0"
 * closes the window instead. When the window loads it selects index 1 and shows the first picture.
 * A back image swaps its picture on hover and closes the window on click.
 */
using PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys
{
    /// <summary>
    /// ViewDefaultShortcutKeys.xaml 的交互逻辑
    /// </summary>
    public partial class CKDefaultKeysWindow : Window
    {
        public CKDefaultKeysWindow()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;//设置不能最大化，不能改变窗口大小
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // WPF only allows AllowsTransparency = true when WindowStyle is None, so these two
            // settings must go together.
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            this.Loaded += CKDefaultKeysWindow_Loaded;
            this.cknavigation1.NavChecked += cknavigation1_NavChecked;
            // Releasing the left button over the back image runs the handler that closes the
            // window.
            imgBack.MouseLeftButtonUp += imgBack_MouseLeftButtonDown;
            imgBack.MouseEnter += imgBack_MouseEnter;
            imgBack.MouseLeave += imgBack_MouseLeave;
        }

        void imgBack_MouseLeave(object sender, MouseEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/CKUserControls/back.png", UriKind.Relative));
        }

        void imgBack_MouseEnter(object sender, MouseEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/CKUserControls/back-on.png", UriKind.Relative));
        }

        void imgBack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/CKUserControls/back.png", UriKind.Relative));
        }

        void imgBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        void cknavigation1_NavChecked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                // Tag "0" acts as a close entry instead of a page, so it returns before any
                // picture is loaded.
                if (rb.Tag.ToString() == "0")
                {
                    this.Close();
                    return;
                }
                // The Tag becomes part of the resource name; for example, Tag "2" loads
                // default_2.png.
                img.Source = new BitmapImage(new Uri(string.Format("/PelvaVia.Catering.Images;component/CKUserControls/default_{0}.png", rb.Tag.ToString()), UriKind.Relative));
            }
        }

        void CKDefaultKeysWindow_Loaded(object sender, RoutedEventArgs e)
        {
            cknavigation1.DefaultCheckedIndex = 1;
            // The image is set here directly so page 1 shows as soon as the window loads.
            img.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/CKUserControls/default_1.png", UriKind.Relative));
        }
    }
}
