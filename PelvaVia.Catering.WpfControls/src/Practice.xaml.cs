/*
 * Shows a dish's name and price in a small WPF user control and outlines it in blue when pressed.
 * The MenuClass constructor fills in the text immediately, Loaded looks the named elements up
 * again, and Unloaded clears them, so Practice_Load works only while those fields are set.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// Practice.xaml 的交互逻辑
    /// </summary>
    public partial class Practice : UserControl
    {
        public Practice()
        {
            InitializeComponent();
            Loaded += Practice_Loaded;
        }

        /// <summary>
        /// Practice_Load runs right after InitializeComponent, which has already connected the
        /// named XAML elements, so the text can be written before the control is ever shown.
        /// </summary>
        public Practice(MenuClass menuClass)
        {
            InitializeComponent();
            Loaded += Practice_Loaded;
            Practice_Load(menuClass);
        }

        /// <summary>
        /// Runs on every Loaded, the first one included. FindName returns null for a name it cannot
        /// find, and a later Practice_Load would then fail on that field.
        /// </summary>
        private void Practice_Loaded(object sender, RoutedEventArgs e)
        {
            bdSname = (Border)FindName("bdSname");
            txtbName = (TextBlock)FindName("txtbName");
            txtbPrice = (TextBlock)FindName("txtbPrice");
        }

        /// <summary>
        /// A null menuClass leaves the current text unchanged. Otherwise the name and price are
        /// shown in their ToString form; for example, a price of 12.5 shows as 12.5 under the
        /// current culture.
        /// </summary>
        public void Practice_Load(MenuClass menuClass)
        {
            if (menuClass != null)
            {
                txtbName.Text = menuClass.dishesname.ToString();
                txtbPrice.Text = menuClass.price.ToString();
            }
        }
        /// <summary>
        /// 做法label的选中，并改变样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bdSname_MouseDown(object sender, RoutedEventArgs e)
        {
            //由于触摸屏点击事件Touch_塞到Mouse_里，再塞到Click_事件里，所以才需要用下面的一行代码
            if (e != null)
            {
                e.Handled = true;
            }
            // Marks the selection with a 2-pixel blue border on all four sides.
            bdSname.BorderBrush = Brushes.Blue;
            bdSname.BorderThickness = new Thickness(2, 2, 2, 2);
        }
        /// <summary>
        /// 做法的候选面板结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The named elements are released on unload and restored when the control is
                // loaded again. Calling Practice_Load before that would throw.
                bdSname = null;
                txtbName = null;
                txtbPrice = null;
            }
            catch (Exception)
            { }
        }
    }
}
