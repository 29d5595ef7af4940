/*
 * A navigation control that checks one of its radio buttons on load, chosen by a zero-based index,
 * and relays radio button Checked events to subscribers through NavChecked.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls
{
    /// <summary>
    /// CKNavigation.xaml 的交互逻辑
    /// </summary>
    public partial class CKNavigation : UserControl
    {
        public event RoutedEventHandler NavChecked;
        /// <summary>
        /// -1 means no button is checked when the control loads.
        /// </summary>
        private int defaultCheckedIndex = -1;
        public int DefaultCheckedIndex
        {
            get { return defaultCheckedIndex; }
            set { defaultCheckedIndex = value; }
        }
        public CKNavigation()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(CKNavigation_Loaded);
        }

        void CKNavigation_Loaded(object sender, RoutedEventArgs e)
        {
            // Only indexes 0 to 4 are honoured; index 2, for example, looks up the element named
            // "rb3".
            if (defaultCheckedIndex > -1 && defaultCheckedIndex<5)
            {
                RadioButton rb = this.FindName(string.Format("rb{0}", defaultCheckedIndex + 1)) as RadioButton;
                if (rb != null)
                {
                    rb.IsChecked = true;
                }
            }
        }

        private void rb_Checked(object sender, RoutedEventArgs e)
        {
            // Passes the checked radio button on as sender, so subscribers can tell which one
            // fired.
            if (this.NavChecked != null)
            {
                NavChecked(sender, e);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
