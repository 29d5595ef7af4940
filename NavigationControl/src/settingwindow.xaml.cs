/*
 * A dialog for arranging navigation codes into two ordered lists, shown in the panels s1 and s2.
 * Both lists start as copies of the shared Public lists, so the edits stay local until they are
 * saved. The up and down handlers swap neighbours inside one list, the left and right handlers
 * move checked rows between the lists, and each change rebuilds the affected panels from the
 * lists. OK sends both lists as comma-joined strings to the service, refills the Public lists from
 * the service's reply, and closes with DialogResult true.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.Operate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace NavigationControl
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow : Window
    {
        //左侧
        private List<int> oneList = new List<int>();
        //右侧
        private List<int> moreList = new List<int>();

        /// <summary>
        /// Copying item by item means that Cancel, or a failed save, leaves Public.OneNavList and
        /// Public.MoreNavList untouched.
        /// </summary>
        public SettingWindow()
        {
            InitializeComponent();

            foreach (var item in Public.OneNavList)
            {
                oneList.Add(item);
            }
            foreach (var item in Public.MoreNavList)
            {
                moreList.Add(item);
            }

            // The panels are built on Loaded because the height formula needs b.ActualHeight,
            // which is only known after layout.
            this.Loaded += new RoutedEventHandler(SettingWindow_Loaded);
        }

        private void SettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // b1 and b2 get the primary screen height minus b's actual height and a fixed 160. For
            // example, a height of 1080 with b at 60 gives 860.
            b1.Height = b2.Height = SystemParameters.PrimaryScreenHeight - 80 - b.ActualHeight - 50 - 30;

            BindOneList();

            BindMoreList();
        }

        /// <summary>
        /// Clears and recreates every row so that the panel order always equals the list order.
        /// Flag 0 marks these rows as belonging to oneList, and Tag carries the code that the move
        /// handlers read.
        /// </summary>
        private void BindOneList()
        {
            s1.Children.Clear();
            foreach (var item in oneList)
            {
                var con = new ItemControl(item);
                con.Flag = 0;
                con.Tag = item;
                con.Up += new EventHandler(C_Up);
                con.Down += new EventHandler(C_Down);
                s1.Children.Add(con);
            }
        }

        /// <summary>
        /// Same as BindOneList, but Flag 1 marks the rows as belonging to moreList.
        /// </summary>
        private void BindMoreList()
        {
            s2.Children.Clear();
            foreach (var item in moreList)
            {
                var con = new ItemControl(item);
                con.Flag = 1;
                con.Tag = item;
                con.Up += new EventHandler(C_Up);
                con.Down += new EventHandler(C_Down);
                s2.Children.Add(con);
            }
        }

        /// <summary>
        /// The sender is the clicked element, and its Tag holds the code. Walking Parent through a
        /// StackPanel and a Border up to the owning ItemControl yields Flag, which picks the list.
        /// Any exception along the way is written to the log.
        /// </summary>
        private void C_Down(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
                int tag = int.Parse(img.Tag.ToString());
                int listSide = (((img.Parent as System.Windows.Controls.StackPanel).Parent as System.Windows.Controls.Border).Parent as ItemControl).Flag;

                // An upOrDown value of 1 moves the entry one place toward the end of the list;
                // only the panel of that list is rebuilt.
                Order(listSide == 0 ? oneList : moreList, tag, 1);

                if (listSide == 0)
                {
                    BindOneList();
                }
                else
                {
                    BindMoreList();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SettingWindow", "C_Down错误：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirrors C_Down, but an upOrDown value of 0 moves the entry one place toward the start of
        /// the list.
        /// </summary>
        private void C_Up(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
                int tag = int.Parse(img.Tag.ToString());
                int listSide = (((img.Parent as System.Windows.Controls.StackPanel).Parent as System.Windows.Controls.Border).Parent as ItemControl).Flag;

                Order(listSide == 0 ? oneList : moreList, tag, 0);

                if (listSide == 0)
                {
                    BindOneList();
                }
                else
                {
                    BindMoreList();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SettingWindow", "C_Up错误：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Locates the first occurrence of the code and swaps it with its neighbour. First throws
        /// when the code is absent, and the caller's catch logs that. For example, in [3,1,7]
        /// moving 1 up gives [1,3,7], while moving 7 down leaves the list unchanged because 7 is
        /// already last.
        /// </summary>
        private void Order(List<int> tagOrder, int tag, int upOrDown)
        {
            int index = tagOrder.IndexOf(tagOrder.Where(s => s == tag).First());
            if (upOrDown == 0 && index > 0)
            {
                int tmp = tagOrder[index];

                tagOrder[index] = tagOrder[(index - 1)];

                tagOrder[(index - 1)] = tmp;
            }
            if (upOrDown == 1 && index < (tagOrder.Count - 1))
            {
                int tmp = tagOrder[index];

                tagOrder[index] = tagOrder[(index + 1)];

                tagOrder[(index + 1)] = tmp;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            #region 保存配置

            // Each list is joined with commas. For example, [1,3,7] becomes "1,3,7", and an empty
            // list stays "".
            string onestr = "";
            string morestr = "";
            //左侧
            if (oneList.Count > 0)
            {
                foreach (var item in oneList)
                {
                    onestr += item + ",";
                }
                onestr = onestr.TrimEnd(',');
            }
            //右侧
            if (moreList.Count > 0)
            {
                foreach (var item in moreList)
                {
                    morestr += item + ",";
                }
                morestr = morestr.TrimEnd(',');
            }

            // Only a result whose code is "0" counts as success. On failure the dialog stays open
            // and the Public lists keep their old values.
            var result = new OperateService().SetNavigationBar(new PelvaVia.Catering.Models.Operate.NavigationBarRequest { firstBars = onestr, moreBars = morestr }, true);
            if (result != null && result.code == "0")
            {
                // Re-reads the saved bars from the service and rebuilds both Public lists from
                // them. If this read fails, the old Public lists remain, but the dialog still
                // closes with true.
                result = new OperateService().GetNavigationBar(true);
                if (result != null && result.code == "0")
                {
                    Public.OneNavList.Clear();
                    Public.MoreNavList.Clear();

                    // An empty or null string leaves that Public list empty.
                    if (!string.IsNullOrEmpty(result.firstBars))
                    {
                        foreach (var item in result.firstBars.Split(','))
                        {
                            Public.OneNavList.Add(int.Parse(item));
                        }
                    }

                    if (!string.IsNullOrEmpty(result.moreBars))
                    {
                        foreach (var item in result.moreBars.Split(','))
                        {
                            Public.MoreNavList.Add(int.Parse(item));
                        }
                    }
                }

                // Returning true makes MainControl call ReloadNav on the host.
                DialogResult = true;

                this.Close();
            }

            #endregion
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }

                // Returning false keeps the host from reloading, and the local copies are
                // discarded.
                DialogResult = false;
                this.Close();
            }
            catch { }
        }

        /// <summary>
        /// Each checked row in s2 is moved out of moreList and onto the end of oneList, in panel
        /// order. The lists can change during the loop because s2.Children stays unchanged until
        /// the rebuild. tmp only records whether anything moved, so both panels are rebuilt only
        /// when at least one row moved.
        /// </summary>
        private void left_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }

                List<int> tmp = new List<int>();
                foreach (ItemControl con in s2.Children)
                {
                    if (con.IsChecked)
                    {
                        int tag = int.Parse(con.Tag.ToString());
                        tmp.Add(tag);

                        moreList.Remove(tag);
                        oneList.Add(tag);
                    }
                }

                if (tmp.Count > 0)
                {
                    BindMoreList();
                    BindOneList();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SettingWindow", "left_MouseLeftButtonDown错误：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirrors the left handler: checked rows in s1 move from oneList onto the end of moreList.
        /// </summary>
        private void right_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }

                List<int> tmp = new List<int>();
                foreach (ItemControl con in s1.Children)
                {
                    if (con.IsChecked)
                    {
                        int tag = int.Parse(con.Tag.ToString());
                        tmp.Add(tag);

                        oneList.Remove(tag);
                        moreList.Add(tag);
                    }
                }
                if (tmp.Count > 0)
                {
                    BindOneList();
                    BindMoreList();
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("SettingWindow", "right_MouseLeftButtonDown错误：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
