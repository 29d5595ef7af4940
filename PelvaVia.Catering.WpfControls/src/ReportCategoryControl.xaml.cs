/*
 * Builds a category button: a load step puts the button id into the container's Tag and shows the
 * button name passed through bSubstringClass.bSubstring. Two colour methods switch the container
 * background and name colour between two fixed pairs. SetdisheCount shows a count badge for a
 * non-zero value and hides it for zero. The constructor that takes a ButtonControlClass runs the
 * load step right after InitializeComponent, because the load step writes to elements that only
 * exist once the XAML has been built.
 */
using PelvaVia.Catering.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// ReportCategoryControl.xaml 的交互逻辑
    /// </summary>    

    public partial class ReportCategoryControl : UserControl
    {
        /// <summary>
        /// Public field that is never assigned in the shown code; the load step takes its
        /// ButtonControlClass as a parameter, so this field stays null unless a caller sets it.
        /// </summary>
        public ButtonControlClass buttoncr;

        public ReportCategoryControl()
        {
            InitializeComponent();
        }

        public ReportCategoryControl(ButtonControlClass buttoncr)
        {
            InitializeComponent();
            ReportCategoryControl_Load(buttoncr);
        }

        /// <summary>
        /// The count badge starts empty and hidden, so it only appears after SetdisheCount is given
        /// a non-zero value.
        /// </summary>
        public void ReportCategoryControl_Load(ButtonControlClass buttoncr)
        {
            btnNameCount.Text = "";
            bddishe.Visibility = Visibility.Hidden;

            // The id is kept in Tag so handlers that receive the container can read back which
            // button was pressed.
            Buttoncon.Tag = buttoncr.Buttonid;

            // The name is passed with the arguments 0 and 20 to bSubstringClass.bSubstring, and
            // the returned text is shown.
            btnName.Text = PelvaVia.Catering.Commons.bSubstringClass.bSubstring(buttoncr.Buttonname, 0, 20);
            
        }

        /// <summary>
        /// The sender is not used. Each call parses the colour strings again and assigns new
        /// brushes.
        /// </summary>
        public void ButtonCtlDownColor(object sender)
        {
            System.Windows.Media.Color bgColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#377790");
            Buttoncon.Background = new System.Windows.Media.SolidColorBrush(bgColor);

            System.Windows.Media.Color bgColorFontornt = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("White");
            btnName.Foreground = new System.Windows.Media.SolidColorBrush(bgColorFontornt);
        }

        /// <summary>
        /// Sets the second colour pair with black text; callers switch between this and
        /// ButtonCtlDownColor.
        /// </summary>
        public void ButtonCtlColor(object sender)
        {
            System.Windows.Media.Color bgColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFDAE8F1");
            Buttoncon.Background = new System.Windows.Media.SolidColorBrush(bgColor);

            System.Windows.Media.Color bgColorFontornt = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("Black");
            btnName.Foreground = new System.Windows.Media.SolidColorBrush(bgColorFontornt);
        }

        /// <summary>
        /// Example: 3 shows "3" and makes the badge visible; 0 clears and hides it, but only if
        /// text is currently shown. 2.5 shows "2.5".
        /// </summary>
        public void SetdisheCount(double CountTmp)
        {
            try
            {
                if (CountTmp != 0)
                {
                    btnNameCount.Text = CountTmp+"";
                    bddishe.Visibility = Visibility.Visible;
                }
                else
                {
                    if (!string.IsNullOrEmpty(btnNameCount.Text))
                    {
                        btnNameCount.Text = "";
                        bddishe.Visibility = Visibility.Hidden;
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Drops this control's references to its elements and data when it leaves the visual tree;
        /// the empty catch ignores any exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

            try
            {
                btnName = null;
                Buttoncon = null;
                buttoncr = null;

            }
            catch (Exception)
            {

            }
        }


    }
}
