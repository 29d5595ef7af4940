/*
 * Pages through the KC_GuaDan entries whose GuaDanInt matches the constructor argument, three per
 * page, and hands the one the user picks back to the caller. The constructor filters
 * KCFunctionClass.KC_GuaDanList into KC_GuaDanListTmp and loads page 0. The arrow handlers move
 * pageIndex within range and call OrderCollectionLoad again. A click or touch on an entry raises
 * OnSuccessed with that entry, then closes the window with DialogResult true. OnSuccessed is
 * invoked directly, so a handler must be attached before an entry is chosen.
 */
using PelvaVia.Catering.Models;
using System.Windows;
using System.Windows.Controls;
using static PelvaVia.Catering.Models.KCModelsClass;
using PelvaVia.Catering.FastFood;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// OrderCollection.xaml 的交互逻辑
    /// </summary>
    public partial class OrderCollection : Window
    {
        public delegate void OnSuccessHandler(KC_GuaDan KCGuaDan);

        public OrderCollection(int MainFunctionType)
        {
            InitializeComponent();
            // ToList copies the matching entries into a new list, so paging works on the set taken
            // when the window opens.
            KC_GuaDanListTmp = KCFunctionClass.KC_GuaDanList.Where(o => o.GuaDanInt == MainFunctionType).ToList();
            if (KC_GuaDanListTmp == null)
            {
                KC_GuaDanListTmp = new List<KC_GuaDan>();
            }
            pageIndex = 0;
            OrderCollectionLoad(pageIndex);
        }
        public event OnSuccessHandler OnSuccessed;

        private List<KC_GuaDan> KC_GuaDanListTmp = new List<KC_GuaDan>();
        /// <summary>
        /// page_count is recomputed on each load; pageIndex is zero-based and shared by both arrow
        /// handlers.
        /// </summary>
        int page_count = 0;
        int pageIndex;
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Rebuilds the panel for one page, using count divided by 3 rounded up as the page count.
        /// For example, 7 entries give 3 pages, and page index 2 shows only entry 6. The up and
        /// down arrows appear only when there is more than one page.
        /// </summary>
        private void OrderCollectionLoad(int pageIndex)
        {
            int count = KC_GuaDanListTmp.Count;

            int pageCount = count % 3 == 0 ? count / 3 : count / 3 + 1;
            page_count = pageCount;
            if (page_count > 1)
            {
                spUpDown.Visibility = Visibility.Visible;
            }
            else
            {
                spUpDown.Visibility = Visibility.Hidden;
            }

            // Clearing first removes the previous page's controls.
            wpOrderCollection.Children.Clear();

            for (int i = 0; i < 3; i++)
            {
                if (i + pageIndex * 3 >= count)
                {
                    break;
                }
                OrderDishesList orderDishesList = new OrderDishesList(KC_GuaDanListTmp[i + pageIndex * 3]);
                // The entry control and its inner wpOrderDishesList panel both get click and touch
                // handlers, and the panel's Tag carries the same KC_GuaDan.
                orderDishesList.MouseLeftButtonDown += OrderDishesList_MouseLeftButtonUp;
                orderDishesList.TouchDown += OrderDishesList_MouseLeftButtonUp;

                WrapPanel wp = orderDishesList.FindName("wpOrderDishesList") as WrapPanel;
                if (wp != null)
                {
                    wp.Tag = KC_GuaDanListTmp[i + pageIndex * 3];
                    wp.MouseLeftButtonDown += Wp_MouseLeftButtonDown;
                    wp.TouchDown += Wp_MouseLeftButtonDown;
                }

                wpOrderCollection.Children.Add(orderDishesList);
            }
            // The label is one-based, for example 2/3; with no entries it reads 1/0.
            lblPage.Content = string.Format("{0}/{1}", pageIndex + 1, page_count);
        }

        /// <summary>
        /// Marking the event handled keeps it from bubbling on to the OrderDishesList handler, so
        /// one press raises one selection.
        /// </summary>
        private void Wp_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            WrapPanel wp = sender as WrapPanel;
            if (wp != null && wp.Tag != null && (KC_GuaDan)wp.Tag != null)
            {
                OnSuccessed((KC_GuaDan)wp.Tag);
                // Only the first selection sets DialogResult and closes; once a result exists, a
                // later event does not set it again.
                if (!DialogResult.HasValue)
                {
                    DialogResult = true;
                    Close();
                }
            }
        }
        /// <summary>
        /// Handles presses on the entry control outside its inner panel and passes the control's
        /// KC_GuaDan property.
        /// </summary>
        private void OrderDishesList_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            OrderDishesList orderDishesList = sender as OrderDishesList;
            if (orderDishesList != null)
            {
                OnSuccessed(orderDishesList.KC_GuaDan);
                if (!DialogResult.HasValue)
                {
                    DialogResult = true;
                    Close();
                }
            }
        }

        private void ImgDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Shows the pressed image, then advances only if a later page exists; on the last page
            // nothing reloads.
            imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn-on.png",
   UriKind.Relative));
            if (pageIndex + 1 < page_count)
            {
                pageIndex += 1;
            }
            else { return; }
            OrderCollectionLoad(pageIndex);
        }

        private void ImgDown_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the unpressed image on release.
            imgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/dpwn.png",
   UriKind.Relative));
        }

        private void ImgUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up-on.png",
   UriKind.Relative));
            // Moves back only when not already on page 0.
            if (pageIndex - 1 >= 0)
            {
                pageIndex -= 1;
            }
            else { return; }
            OrderCollectionLoad(pageIndex);
        }

        private void ImgUp_MouseUp(object sender, RoutedEventArgs e)

        {
            if (e != null)
            {
                e.Handled = true;
            }
            imgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/up.png",
   UriKind.Relative));
        }
    }
}
