/*
 * Tile shared by several lists. Each LoadCase method fills the same named text blocks and grid in
 * its own way: a discount scheme, a priced dish, a name with a count, a table order, or a dish in
 * a category view. The dish variants grey out the tile and show a sold-out or limited label from
 * application resources when the flag is -2 or -3. Unloaded drops the named element references and
 * Loaded finds them again by name, so a tile can be unloaded and reloaded. Each LoadCase swallows
 * any exception, leaving the tile partly updated.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CaseRadio.xaml 的交互逻辑
    /// </summary>
    public partial class CaseRadio : UserControl
    {
        #region 菜品信息
        /// <summary>
        /// 菜品信息
        /// </summary>
        public Models.MenuDishesPrice DishesUnits;
        #endregion

        /// <summary>
        /// Builds the tile for a discount scheme. InitializeComponent must run first so the
        /// elements exist before LoadCase writes to them.
        /// </summary>
        public CaseRadio(Models.discountscheme discount2)
        {
            InitializeComponent();
            this.LoadCase(discount2);
        }
        public CaseRadio()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 传递事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dis_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marking the press handled stops it from routing on to elements above the tile.
            if (e != null)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 控件加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Refills only references that are null, which after Unloaded is all five, so the
            // LoadCase methods work again on a reloaded tile.
            RestoreNamed(ref dishesGuqing, "dishesGuqing");
            RestoreNamed(ref gdCaseRadio, "gdCaseRadio");
            RestoreNamed(ref tb_disCount, "tb_disCount");
            RestoreNamed(ref tb_disName, "tb_disName");
            RestoreNamed(ref bdRemark, "bdRemark");
        }

        private void RestoreNamed<T>(ref T field, string name) where T : class
        {
            if (field == null)
                field = FindName(name) as T;
        }

        /// <summary>
        /// 绑定优惠数据
        /// </summary>
        public void LoadCase(PelvaVia.Catering.Models.discountscheme discountscheme)
        {
            // The scheme's dsid goes into the name block's Tag. A null scheme throws before either
            // value is set, and the catch leaves the tile unchanged.
            try
            {
                tb_disName.Text = discountscheme.dsname;
                tb_disName.Tag = discountscheme.dsid;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 绑定菜品数据
        /// </summary>
        public void LoadCase1(string cRname, string cRnum, int guqingflag)
        {
            try
            {
                tb_disName.Text = cRname;
                tb_disName.Margin = new Thickness(10, 0, 0, 0);
                tb_disName.HorizontalAlignment = HorizontalAlignment.Left;
                tb_disCount.Visibility = Visibility.Visible;
                // The price is shown after a yen sign exactly as given, so "12.5" appears as
                // "￥12.5".
                tb_disCount.Text = "￥" + cRnum;


                //固清不可点样式
                if (guqingflag == -2 || guqingflag == -3)
                {
                    Color color = (Color)ColorConverter.ConvertFromString("black");
                    gdCaseRadio.Background = new SolidColorBrush(color);
                    gdCaseRadio.Background.Opacity = 0.5;
                    dishesGuqing.Visibility = Visibility.Visible;

                    // -2 picks the str_Soldout resource and -3 picks str_Limited. If the key is
                    // missing, TryFindResource gives null and ToString throws; the catch swallows
                    // this after the label has already been made visible.
                    if (guqingflag == -2)
                        dishesGuqing.Text = Application.Current.TryFindResource("str_Soldout").ToString();
                    else if (guqingflag == -3)
                        dishesGuqing.Text = Application.Current.TryFindResource("str_Limited").ToString();


                }
                else
                    dishesGuqing.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 绑定优惠数据
        /// </summary>
        public void LoadCase2(string cRname, string cRnum)
        {
            // Sets only the two texts and keeps whatever margins, alignment and visibility an
            // earlier LoadCase left.
            try
            {
                tb_disName.Text = cRname;
                tb_disCount.Text = cRnum;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 绑定桌台下单数据
        /// </summary>
        public void LoadCase3(string cRname)
        {
            try
            {
                tb_disName.Text = cRname;
                tb_disName.Margin = new Thickness(0, 0, 0, 0);
                // Sets the count block to two spaces and shows it, so it holds blank content
                // beside the name, with both margins zeroed.
                tb_disCount.Text = "  ";
                tb_disCount.Visibility = Visibility.Visible;
                tb_disCount.Margin = new Thickness(0, 0, 0, 0);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 菜品绑定切换分类
        /// </summary>
        public void LoadCase4(string cRname, string cRnum, int guqingflag)
        {
            try
            {
                tb_disName.Text = cRname;
                tb_disName.Margin = new Thickness(0, 0, 0, 0);
                tb_disName.HorizontalAlignment = HorizontalAlignment.Center;
                // Unlike LoadCase1, the name is centered and the count block collapsed, so only
                // the name and any sold-out or limited label show.
                tb_disCount.Visibility = Visibility.Collapsed;

                //固清不可点样式
                if (guqingflag == -2 || guqingflag == -3)
                {
                    Color color = (Color)ColorConverter.ConvertFromString("black");
                    gdCaseRadio.Background = new SolidColorBrush(color);
                    gdCaseRadio.Background.Opacity = 0.5;
                    dishesGuqing.Visibility = Visibility.Visible;

                    if (guqingflag == -2)
                        dishesGuqing.Text = Application.Current.TryFindResource("str_Soldout").ToString();
                    else if (guqingflag == -3)
                        dishesGuqing.Text = Application.Current.TryFindResource("str_Limited").ToString();
                }
                else
                    dishesGuqing.Visibility = Visibility.Collapsed;


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pairs with UserControl_Loaded, which calls RestoreNamed to look up each element again by
        /// name when the tile is loaded once more.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the references to the named elements when unloaded. Until the tile is
                // loaded again, any LoadCase call fails inside its try and the catch swallows
                // the error.
                DishesUnits = null;
                dishesGuqing = null;
                gdCaseRadio = null;
                tb_disCount = null;
                tb_disName = null;
                bdRemark = null;
            }
            catch (Exception)
            {
                
            }
        }
    }
}
