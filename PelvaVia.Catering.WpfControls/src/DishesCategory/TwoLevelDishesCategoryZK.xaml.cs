/*
 * Shows a vertical list of dish categories under a fixed "all" tile, and raises CategoryClickEvent
 * with the id of the tile that is tapped. Callers fill dishesCategoryList, dishesCategoryCountList
 * and viewHeight. BindData then turns these into DishesCategoryControl tiles, first on Loaded and
 * again whenever it is called. SelectControl keeps one tile highlighted by resetting every tile to
 * the plain colours and then painting the chosen one. The up and down images page the scroll
 * viewer and show a pressed picture while held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls.DishesCategory
{
    /// <summary>
    /// TwoLevelDishesCategoryZK.xaml 的交互逻辑
    /// </summary>
    public partial class TwoLevelDishesCategoryZK : UserControl
    {

        /// <summary>
        /// Receives the first number of the clicked tile's Tag, which is the category id.
        /// </summary>
        public delegate void CategoryClick(int categoryId);
        public event CategoryClick CategoryClickEvent;

        /// <summary>
        /// Each entry becomes one tile, in list order, on the next BindData call.
        /// </summary>
        public List<reportcategory> dishesCategoryList = new List<reportcategory>();
        /// <summary>
        /// Searched by RcId for each category. The first match supplies the badge's Count and
        /// IsView. A category with no match gets a null binding source.
        /// </summary>
        public List<GetDishesTypeCountClass> dishesCategoryCountList = new List<GetDishesTypeCountClass>();

        /// <summary>
        /// Height in pixels that BindData spreads the tiles over. It must be set before Loaded, or
        /// before a manual BindData call, or the spacing falls back to 0.
        /// </summary>
        public double viewHeight = 0;

        public TwoLevelDishesCategoryZK()
        {
            this.InitializeComponent();

            this.all.SetStyle(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#377790")), new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")));
            this.all.SetViewText(Application.Current.FindResource("str_All").ToString());
            // A separate object with IsView set to Collapsed hides the count badge on the "all"
            // tile.
            this.all.BindDishesCountIsView(new GetDishesTypeCountClass { IsView = Visibility.Collapsed });
            this.all.MouseLeftButtonUp += (s, e) =>
            {
                SelectControl(this.all);
            };
            // Building on Loaded lets callers set the lists and viewHeight after construction.
            this.Loaded += (s, e) =>
            {
                BindData();
            };
        }

        /// <summary>
        /// Rebuilds the category list. viewHeight must be set first, because spacing is derived
        /// from it. 156 px is kept for the fixed parts and each entry is 55 px high. For example,
        /// viewHeight 600 gives 444 px, which is 8 entries with 4 px left over. That is 0.5 px
        /// each, below 2, so the remainder plus one entry is spread over 7 gaps: about 8.43 px.
        /// When viewLineCount is 0 or 1, the double division gives infinity or NaN rather than
        /// throwing, and the spacing falls back to 0.
        /// </summary>
        public void BindData()
        {
            // The "all" tile always keeps a 1 px top margin, while the list tiles get the computed
            // MarginHeight instead.
            this.all.Margin = new Thickness(0, 1, 0, 0);

            double TAG_H = this.viewHeight - 156;
            int viewLineCount = (int)(TAG_H / 55);
            double TAG_H_H = (TAG_H % 55) / viewLineCount;
            double MarginHeight = TAG_H_H < 2 ? (TAG_H % 55 + 55) / (viewLineCount - 1) : TAG_H_H;
            if (double.IsNaN(MarginHeight) || double.IsInfinity(MarginHeight)) MarginHeight = 0;

            // Clearing first stops repeated calls from stacking duplicate tiles.
            this.sv_grid.Children.Clear();
            foreach (var item in this.dishesCategoryList)
            {
                DishesCategoryControl con = new DishesCategoryControl();
                // The Tag holds "rcid,classType", for example "12,1", and SelectControl splits it
                // back apart.
                con.Tag = item.rcid + "," + item.classType;
                con.Margin = new Thickness(0, MarginHeight, 0, 0);
                con.SetViewText(item.rcname);
                con.BindDishesCount(this.dishesCategoryCountList.Where(s => s.RcId == item.rcid).FirstOrDefault());
                con.BindDishesCountIsView(this.dishesCategoryCountList.Where(s => s.RcId == item.rcid).FirstOrDefault());
                con.MouseLeftButtonUp += (s, e) =>
                    {
                        SelectControl(s as DishesCategoryControl);
                    };
                this.sv_grid.Children.Add(con);
            }

            // Selecting "all" here also raises CategoryClickEvent, so listeners are notified on
            // every rebuild.
            SelectControl(this.all);
            this.sv.ScrollToTop();
        }

        private void SelectControl(DishesCategoryControl control)
        {
            this.all.SetStyle(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCE8F8")), new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")));
            // Every child of sv_grid is cast to DishesCategoryControl, so only such tiles may be
            // added to it.
            foreach (var item in this.sv_grid.Children)
            {
                (item as DishesCategoryControl).SetStyle(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCE8F8")), new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")));
            }
            control.SetStyle(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#377790")), new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")));
            // A tag of "12,1" gives id 12 and ctype 1. A tag without a comma leaves ctype at 0.
            string[] values = control.Tag.ToString().Split(',');
            int id = int.Parse(values[0]);
            int ctype = 0;
            if (values.Length > 1)
            {
                ctype = int.Parse(values[1]);
            }

            // The null check lets the highlighting still work when nothing has subscribed.
            if (CategoryClickEvent != null)
            {
                CategoryClickEvent(id);
            }
        }

        /// <summary>
        /// Shows the pressed arrow and scrolls down one page. An exception from loading the image
        /// or scrolling is logged, not thrown.
        /// </summary>
        private void down_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/xia2.png", UriKind.Relative));
                sv.PageDown();
            }
            catch (Exception ex)
            {
                PelvaVia.Catering.Commons.WebUtils.WriteLog("TwoLevelDishesCategoryControl插件，", "down_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores the normal arrow when the button is released.
        /// </summary>
        private void down_MouseUp(object sender, MouseButtonEventArgs e)
        {
            down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/xia.png", UriKind.Relative));
        }

        private void up_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/shang2.png", UriKind.Relative));
                sv.PageUp();
            }
            catch (Exception ex)
            {
                PelvaVia.Catering.Commons.WebUtils.WriteLog("TwoLevelDishesCategoryControl插件，", "up_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void up_MouseUp(object sender, MouseButtonEventArgs e)
        {
            up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/shang.png", UriKind.Relative));
        }
    }
}
