/*
 * Shows one bill row, either as a single text line in tb1 or as three labels. The constructor only
 * stores Lt1–Lt3, and the layout flags are plain properties. All of these are copied onto the
 * named elements in the Loaded handler, so they must be set before the control loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// BillListItem.xaml 的交互逻辑
    /// </summary>
    public partial class BillListItem : UserControl
    {
        public BillListItem(string t1, string t2, string t3)
        {
            InitializeComponent();
            this.Lt1 = t1;
            this.Lt2 = t2;
            this.Lt3 = t3;
            // Rendering waits for Loaded so that IsTxtRow, IsBold and ColumnSpan, assigned after
            // construction, still take effect.
            this.Loaded += new RoutedEventHandler(BillListItem_Loaded);
        }

       public BillListItem() { 
            InitializeComponent();
       
       }

         public  String  Lt1{get; set;}

        public  String Lt2 { get; set; }
        public  String Lt3 { get; set; }

        public bool IsBold { get; set; }

        public int ColumnSpan { get; set; }

        public bool IsTxtRow { get; set; }


        public void  BillListItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Text-row mode shows only Lt1 and ignores Lt2 and Lt3. The labels are Hidden, not
            // Collapsed, so they still occupy their layout space.
            if (IsTxtRow)
            {
                this.tb1.Visibility = System.Windows.Visibility.Visible;
                tb1.Text  = this.Lt1;
              
                this.lbl_t1.Visibility = System.Windows.Visibility.Hidden;
                lbl_t2.Visibility = System.Windows.Visibility.Hidden;
                lbl_t3.Visibility = System.Windows.Visibility.Hidden;

            }
            else
            {
                this.lbl_t1.Content = this.Lt1;
                this.lbl_t2.Content = this.Lt2;
                this.lbl_t3.Content = this.Lt3;


                // Zero or a negative value leaves lbl_t1 in one column; for example, 3 stretches
                // it across three grid columns.
                if (ColumnSpan > 0)
                {
                    Grid.SetColumnSpan(this.lbl_t1, ColumnSpan);
                }

                if (IsBold)
                {
                    lbl_t1.FontWeight = lbl_t2.FontWeight = lbl_t3.FontWeight = FontWeights.Bold;


                    lbl_t1.Foreground = lbl_t2.Foreground = lbl_t3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#343434"));
                }
            }

        }


        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // Clears the label references once the control unloads, and any exception raised
                // here is swallowed.
                this.lbl_t1 = null;
                this.lbl_t2 = null;
                this.lbl_t3 = null;
            }
            catch (System.Exception)
          {
            }

        }
    }
}
