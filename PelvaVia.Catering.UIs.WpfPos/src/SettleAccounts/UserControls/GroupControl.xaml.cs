/*
 * Displays one group option with a name, a bound price and a radio button. The owner sets and
 * reads the radio button through SetRadioButtonChecked and GetRadioButtonChecked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models.SettleAccounts;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// GroupControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupControl : UserControl
    {
        string content;

        public GroupControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This string property hides UserControl.Content. Setting it through a GroupControl
        /// reference writes the text to groupName rather than replacing the control's visual
        /// content.
        /// </summary>
        public string Content
        {
            get { return content; }
            set
            {
                this.content = value;
                groupName.Text = value;
            }

        }

        /// <summary>
        /// Binds groupPrice's text to the model's Price, so the shown price comes from the model
        /// rather than a copied value.
        /// </summary>
        public void SetBindPrice(GroupModel model)
        {
            Binding pricebing = new Binding("Price");
            pricebing.Source = model;
            this.groupPrice.SetBinding(TextBlock.TextProperty, pricebing);
        }

        public void SetRadioButtonChecked(bool value)
        {
            this.rb.IsChecked = value;
        }


        /// <summary>
        /// The cast to bool throws if IsChecked is null.
        /// </summary>
        public bool GetRadioButtonChecked()
        {
            return (bool)this.rb.IsChecked;
        }
    }
}
