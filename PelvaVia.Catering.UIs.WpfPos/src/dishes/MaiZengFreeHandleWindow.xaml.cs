/*
 * Asks how to handle a gift dish and passes the answer back through the static
 * dishhandletypeClass.dishhandletype, not through DialogResult, which every choice sets to true.
 * The constructor resets that value to 0, fills the prompt with the dish name, and hides the
 * remark text when the toppings count is 0. Each button then stores its own code and closes: 1, 2,
 * or 0 for the close area. Callers must read the static value after ShowDialog returns to learn
 * which choice was made.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using PelvaVia.Catering.Models.Requests;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// MaiZengFreeHandleWindow
    /// </summary>
    public partial class MaiZengFreeHandleWindow : Window
    {
        public MaiZengFreeHandleWindow(bool gdClseBool, string dishesNameStr, int maiZengDishesToppingsCount = 0)
        {
            InitializeComponent();
            this.Opacity = 0.9;
            this.ShowInTaskbar = false;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            // Reset here so a value left over from an earlier dialog is not read as this dialog's
            // answer.
            dishhandletypeClass.dishhandletype = 0;
            if (gdClseBool)
            {
                gdClse.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed, so the close area keeps its layout space while
                // invisible.
                gdClse.Visibility = System.Windows.Visibility.Hidden;
            }

            // The resource string is a format pattern whose placeholder receives the dish name.
            txtDishesMsg.Text = string.Format((System.Windows.Application.Current.TryFindResource("str_Howtodealwiththegiftdish0").ToString()), dishesNameStr);
            //附加数等于0时隐藏友情提示的文本框
            if (maiZengDishesToppingsCount == 0)
            {
                txtDishesRematk.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        private void cancelfree_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            dishhandletypeClass.dishhandletype = 2;
            this.DialogResult = true;
            this.Close();

        }

        private void blackfood_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            dishhandletypeClass.dishhandletype = 1;
            this.DialogResult = true;
            this.Close();
        }

        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            dishhandletypeClass.dishhandletype = 0;
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// Overload that sets Owner before showing modally, so the dialog belongs to the given
        /// window.
        /// </summary>
        public void ShowDialog(Window owner)
        {
            this.Owner = owner;
            base.ShowDialog();
        }
    }
}
