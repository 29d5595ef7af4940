/*
 * Draws one category tile: a sized border around a grid with the category name and a small count
 * badge. SetSize fixes the border's width and height. The two SetStyle overloads recolour the grid
 * and the name text, and one of them also sets the border brush and thickness. The two Bind
 * methods tie the badge text to a source object's Count property and the badge border's visibility
 * to its IsView property through WPF data bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls.DishesCategory
{
    /// <summary>
    /// DishesCategoryControl.xaml 的交互逻辑
    /// </summary>
    public partial class DishesCategoryControl : UserControl
    {
        public DishesCategoryControl()
        {
            this.InitializeComponent();
        }

        public void SetSize(double width, double height)
        {
            this.border.Width = width;
            this.border.Height = height;
        }

        public void SetStyle(System.Windows.Media.Brush borderBrush, Thickness borderThickness, System.Windows.Media.Brush background, System.Windows.Media.Brush textForeground)
        {
            this.border.BorderBrush = borderBrush;
            this.border.BorderThickness = borderThickness;
            this.grid.Background = background;
            this.textBlock.Foreground = textForeground;
        }
        /// <summary>
        /// Leaves the border as it is and changes only the fill and text colours, which is the
        /// overload the selection highlighting uses.
        /// </summary>
        public void SetStyle(System.Windows.Media.Brush background, System.Windows.Media.Brush textForeground)
        {
            this.grid.Background = background;
            this.textBlock.Foreground = textForeground;
        }
        public void SetViewText(string value)
        {
            this.textBlock.Text = value;
        }

        public void BindDishesCount(object source)
        {
            // The badge reads Count from whatever object is passed, so each tile can share a count
            // object with other views.
            this.textBlock_Count.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Count") { Source = source });
        }
        public void BindDishesCountIsView(object source)
        {
            this.border_Count.SetBinding(Border.VisibilityProperty, new System.Windows.Data.Binding("IsView") { Source = source });
        }

    }
}
