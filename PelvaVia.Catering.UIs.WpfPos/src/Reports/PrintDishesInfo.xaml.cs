/*
 * Lists one row control per dish in a scrollable panel under a title built from the table number
 * and document type, and lets the user request a reprint. The constructor keeps the request model
 * and dish list, then fills the panel once; the reprint handler hands that same model to
 * PrintService and shows its reply as a toast. Paging images swap to a pressed picture on mouse
 * down and back on mouse up. Loading and reprint failures are logged through WriteLog; paging and
 * unload errors are ignored.
 */
using System;
using System.Windows;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// PrintDishesInfo.xaml 的交互逻辑
    /// </summary>
    public partial class PrintDishesInfo : Window
    {
        /// <summary>
        /// Replaced by the constructor's list and set to null when the window unloads.
        /// </summary>
        private List<DishesData> dlist = new List<DishesData>();
        /// <summary>
        /// Overwritten with the caller's model in the constructor; this object is sent on every
        /// reprint.
        /// </summary>
        private reprintingClass reprintingclass = new reprintingClass();
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="dishesData">菜品集合</param>
        /// <param name="tableno">桌号</param>
        public PrintDishesInfo(reprintingClass model, List<DishesData> dishesData,string tableno,string documentType)
        {
            InitializeComponent();
            this.reprintingclass = model;
            dlist = dishesData;
            LoadVegetable(dlist, tableno, documentType);
        }
        
        /// <summary>
        /// The parameter shadows the field of the same name. A null or empty list adds no rows, but
        /// the title is still set; scrolling home shows the first rows.
        /// </summary>
        private void LoadVegetable(List<DishesData> dlist,string tableno ,string documentType)
        {
            try
            {
                if (dlist != null && dlist.Count > 0)
                {
                    foreach (DishesData model in dlist)
                    {
                        PrintVegetablesInfo info = new PrintVegetablesInfo(model);
                        wpVegetables.Children.Add(info);
                    }
                }
                // The title resource receives the table number as {0} and the document type as
                // {1}.
                lblTitle.Content =  String.Format(Application.Current.TryFindResource("str_PrintVegetableTitle").ToString(), tableno, documentType);
                svVegetables.ScrollToHome();
            }
            catch(Exception ex)
            {
                this.WriteLog("LoadVegetable出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }

        private void Reprint_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                string msg = "";
                //打印信息
                PrintService printService = new PrintService();
                // The second argument is passed as true; the reply's msg, if any, becomes the
                // toast text.
                ApiModel apimodel = printService.GetReprintinginfo(reprintingclass, true);
                if (apimodel != null)
                {
                    msg = apimodel.msg;
                    string codeNo = apimodel.code;
                }
                 // When the service returns null, msg stays empty and an empty toast is shown.
                 Toast.makeText(gdVegetables, msg).show();
            }
            catch (Exception ex)
            {
                this.WriteLog("Reprint_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void WriteLog(string content)
        {
            // Every log line from this window is tagged with the str_Reprint resource text before
            // it reaches the settle-accounts logger.
            string oprInfo = Application.Current.TryFindResource("str_Reprint").ToString();
            SettleAccounts.Api.WriteLog(oprInfo, content);
        }

        private void Img_up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                 // Shows the pressed picture while the button is held, and Img_up_MouseUp restores
                 // it; if loading the image throws, the page move is skipped and the error is
                 // swallowed.
                 img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/dishes/upontoushang.png"));
                svVegetables.PageUp();
            }
            catch (Exception ex)
            {
            }
        }

        private void Img_down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/dishes/downontouxia.png"));
                svVegetables.PageDown();
            }
            catch (Exception ex)
            {
            }
        }

        private void Img_up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the unpressed picture that the matching MouseDown replaced.
            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/dishes/uptoushang.png"));
        }

        private void Img_down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/dishes/downtouxia.png"));
        }
      
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the dish list and removes the grid's children so this window no longer
                // holds the row controls.
                dlist = null;
                gdVegetables.Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
