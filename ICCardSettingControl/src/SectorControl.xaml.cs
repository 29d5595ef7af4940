using PelvaVia.Catering.Models.Returns;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ICCardSettingControl
{
    /// <summary>
    /// 会员号读取规则行: one sector/area rule of the IC card reader (key, sector, area, start,
    /// length, reading type, prefix, suffix), with a plus image to add a row and a minus image to
    /// drop this one.
    /// </summary>
    public partial class SectorControl : UserControl
    {
        /// <summary>Raised by the plus image; the sender is the image.</summary>
        public event EventHandler Jia;
        /// <summary>Raised by the minus image; the sender is the image, whose Tag the caller sets to this row.</summary>
        public event EventHandler Jian;

        /// <summary>
        /// Shows the saved rule (or an empty rule when null). The first row (canRemove false)
        /// offers only plus; later rows offer only minus.
        /// </summary>
        public SectorControl(ReadCardDeviceSectorAndareaClass sector, bool canRemove)
        {
            InitializeComponent();
            // Mifare cards: sectors 0 to 15, blocks 0 to 3 in each sector.
            for (int i = 0; i < 16; i++)
            {
                t0.Items.Add(new ComboBoxItem() { Content = i.ToString() });
            }
            for (int i = 0; i < 4; i++)
            {
                t1.Items.Add(new ComboBoxItem() { Content = i.ToString() });
            }
            t0.SelectedIndex = 0;
            t1.SelectedIndex = 0;
            t6.SelectedIndex = 0;
            if (sector != null)
            {
                t.Text = sector.password;
                if (sector.sectornumber >= 0 && sector.sectornumber < t0.Items.Count)
                    t0.SelectedIndex = sector.sectornumber;
                if (sector.areanumber >= 0 && sector.areanumber < t1.Items.Count)
                    t1.SelectedIndex = sector.areanumber;
                t2.Text = sector.areanumberstart.ToString();
                t3.Text = sector.areabumberlength.ToString();
                foreach (ComboBoxItem item in t6.Items)
                {
                    if (item.Tag.ToString() == sector.readingtype.ToString())
                    {
                        t6.SelectedItem = item;
                    }
                }
                t4.Text = sector.prefix;
                t5.Text = sector.suffix;
            }
            jia.Visibility = canRemove ? Visibility.Collapsed : Visibility.Visible;
            jian.Visibility = canRemove ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Jia_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (Jia != null)
            {
                Jia(sender, e);
            }
        }

        private void Jian_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (Jian != null)
            {
                Jian(sender, e);
            }
        }
    }
}
