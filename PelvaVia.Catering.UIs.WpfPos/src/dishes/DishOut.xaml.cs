namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Commons;
    using MessageReminder.Order;
    using Models;
    using Models.Common;
    using Models.DishesModel;
    using Models.Requests;
    using Models.Returns;
    using OpenTable;
    using PelvaVia.Catering.WpfControls;
    using Service.Dishes;
    using SettleAccounts;
    using SettleAccounts.UserControls;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    public class DishOut : Window, IComponentConnector
    {
        private List<getMenuByTableMenuListItem> AlreadyOrdersListTmp;
        private List<getMenuByTableMenuListItem> AlreadyOrdersTmpList;
        private List<getMenuByTableMenuListItem> AlreadyOrdersTuiTmpList;
        private BackDishesClass BackDishesCls;
        private bool _contentLoaded;
        internal Button queding;
        internal Button quxiao;
        internal Label FormTitleNo;
        internal Grid gdDishesOut;
        internal DishOut DishOutName;
        internal Grid gdWindow;
        internal Label lblPage;
        internal Image down;
        private double OffsetHeightForDishe;
        private int pageCount;
        private int pageNum = 1;
        internal ScrollViewer scroWrap;
        internal Grid WindowShowDialog;
        internal WrapPanel WPDishesOut;
        internal Image up;
        private string tableName = "";
        private string resvOrder = "";

        public DishOut(string tableno, string tablename, List<getMenuByTableMenuListItem> JsonModellist, string resv_order)
        {
            AlreadyOrdersTuiTmpList = new List<getMenuByTableMenuListItem>();
            AlreadyOrdersTmpList = new List<getMenuByTableMenuListItem>();
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            AlreadyOrdersListTmp = JsonModellist;
            FormTitleNo.Tag = tableno;
            tableName = tablename;
            resvOrder = resv_order;
            if (!string.IsNullOrEmpty(tablename))
            {
                FormTitleNo.Content = string.Format(Application.Current.TryFindResource("str_01Somedishesonthetablearetransferredout").ToString(), tableno, tablename);
            }
            else
            {
                FormTitleNo.Content = string.Format(Application.Current.TryFindResource("str_0Somedishesonthetablearetransferredout").ToString(), tableno);
            }
            ContentRendered += new EventHandler(DishOut_ContentRendered);
        }

        private void DishOut_ContentRendered(object sender, EventArgs e)
        {
            if ((Public.backgroundType == 1) | (Public.backgroundType == 2))
            {
                GetOmpDishes(FormTitleNo.Tag.ToString(), tableName, resvOrder);
            }
            switch (Public.choosedishesflag)
            {
                case 0:
                    AlreadyOrdersTmpList = AlreadyOrdersListTmp.Where<getMenuByTableMenuListItem>(delegate (getMenuByTableMenuListItem o)
                    {
                        return (((o.byDishesId == 0) & (o.packagezfflag == 0)) & (o.count > 0.0));
                    }).ToList<getMenuByTableMenuListItem>();
                    break;

                case 1:
                case 2:
                    if (setRequestsClass.tableInfoList[0].status == 1)
                    {
                        AlreadyOrdersTmpList = AlreadyOrdersListTmp.Where<getMenuByTableMenuListItem>(delegate (getMenuByTableMenuListItem o)
                        {
                            return (((o.byDishesId == 0) & (o.packagezfflag == 0)) & (o.count > 0.0));
                        }).ToList<getMenuByTableMenuListItem>();
                    }
                    else if (setRequestsClass.tableInfoList[0].status == 2)
                    {
                        AlreadyOrdersTmpList = AlreadyOrdersListTmp.Where<getMenuByTableMenuListItem>(delegate (getMenuByTableMenuListItem o)
                        {
                            return ((((o.byDishesId == 0) & (o.packagezfflag == 0)) & (o.count > 0.0)) && (o.ismealmark != 1));
                        }).ToList<getMenuByTableMenuListItem>();
                    }
                    break;
            }
            AlreadyOrdersTuiTmpList = AlreadyOrdersListTmp.Where<getMenuByTableMenuListItem>(delegate (getMenuByTableMenuListItem o)
            {
                return (((o.byDishesId == 0) & (o.packagezfflag == 0)) & (o.count < 0.0));
            }).ToList<getMenuByTableMenuListItem>();
            using (List<getMenuByTableMenuListItem>.Enumerator enumerator = AlreadyOrdersTuiTmpList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    getMenuByTableMenuListItem tuiitem = enumerator.Current;
                    AlreadyOrdersTmpList.RemoveAll(delegate (getMenuByTableMenuListItem oo)
                    {
                        return oo.billdetailedid == tuiitem.backbilldetailedid;
                    });
                }
            }
            AlreadyOrdersTuiTmpList = new List<getMenuByTableMenuListItem>();
            WPDishesOut.Children.Clear();
            DishOutControl dcl = null;
            int tmpcount = AlreadyOrdersTmpList.Count;
            if ((tmpcount % 6) == 0)
            {
                pageCount = tmpcount / 6;
            }
            else
            {
                pageCount = (tmpcount / 6) + 1;
            }
            WPDishesOut.Height = 350 * pageCount;
            if (tmpcount > 0)
            {
                for (int i = 0; i < tmpcount; i++)
                {
                    BackDishesCls = new BackDishesClass();
                    if (!WindowCommon.GetCheckEqualSignZeroStringValue(AlreadyOrdersTmpList[i].packageitemid, AlreadyOrdersTmpList[i].spellfooddetailedid))
                    {
                        BackDishesCls.billdetailedid = AlreadyOrdersTmpList[i].billdetailedid;
                        BackDishesCls.dishesName = AlreadyOrdersTmpList[i].dishesname;
                        BackDishesCls.dishesCount = AlreadyOrdersTmpList[i].count;
                        BackDishesCls.dishesCountCz = AlreadyOrdersTmpList[i].czcount;
                        BackDishesCls.dishesUnit = AlreadyOrdersTmpList[i].dnname;
                        BackDishesCls.isnoweighing = AlreadyOrdersTmpList[i].isnoweighing;
                        BackDishesCls.packageflag = AlreadyOrdersTmpList[i].packageflag;
                        BackDishesCls.packageitemid = AlreadyOrdersTmpList[i].packageitemid;
                        BackDishesCls.toppings = AlreadyOrdersTmpList[i].toppings;
                        dcl = new DishOutControl(BackDishesCls);
                        dcl.Margin = new Thickness(0.0, 8.0, 0.0, 0.0);
                        WPDishesOut.Children.Add(dcl);
                    }
                }
                scroWrap.ScrollToHome();
                lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
            }
        }

        /// <summary>
        /// 获取已下单菜品列表
        /// </summary>
        /// <param name="tableNumber">桌台号</param>
        /// <param name="tableName">桌台名称</param>
        private void GetOmpDishes(string tableNumber, string tableName, string resvOrder)
        {
            //请求接口参数
            DishesMenuRequestsClass para = new DishesMenuRequestsClass
            {
                tableno = tableNumber,
                resv_order = resvOrder,
                computerip = Public.LocalIpV4HostIP,
                epno = Public.LoginNo,
                dningtype = 1,
                orderDishBackFlag = 2
            };
            DishesQueryService dishService = new DishesQueryService();
            OrderDishesModel orderDishes = dishService.GetOrderDishes(para, true);
            if (orderDishes != null)
            {
                if ((orderDishes.code == "4022"))
                {
                    var reminder = new OmpOrderReminder { Owner = this };
                    if (reminder.ShowDialog().Value)
                    {
                        GetOmpDishes(tableNumber, tableName, resvOrder);//单确认时需要在调取一次接口拿出最新数据，否则重新传菜和传维度清单时重复数据
                        return;
                    }
                    if (orderDishes.list != null && orderDishes.list.Count > 0)
                    {
                        AlreadyOrdersListTmp = orderDishes.list[0].orderDishesList.Where<getMenuByTableMenuListItem>(delegate (getMenuByTableMenuListItem o)
                        {
                            return o.byDishesId == 0;//默认取正常的菜品
                        }).ToList<getMenuByTableMenuListItem>(); ;
                    }
                }
                else if ((orderDishes.code == "0"))
                {
                    if (orderDishes.list != null && orderDishes.list.Count > 0)
                    {
                        //去掉退菜
                        AlreadyOrdersListTmp = orderDishes.list[0].orderDishesList.Where<getMenuByTableMenuListItem>(delegate (getMenuByTableMenuListItem o)
                        {
                            return o.byDishesId == 0;//默认取正常的菜品
                        }).ToList<getMenuByTableMenuListItem>(); ;
                    }
                    else
                    {
                        AlreadyOrdersListTmp = new List<getMenuByTableMenuListItem>();
                    }
                }
            }
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = false;
            WPDishesOut.Children.Clear();
            Close();
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            List<transferDishes> transferDishesList = new List<transferDishes>();
            transferDishes trsDishesItem = new transferDishes();
            int childrencount = WPDishesOut.Children.Count;
            for (int i = 0; i < childrencount; i++)
            {
                trsDishesItem = new transferDishes();
                DishOutControl dishsOutControl = WPDishesOut.Children[i] as DishOutControl;
                if (dishsOutControl.Tag.ToString() == "1")
                {
                    trsDishesItem.billdetailedid = dishsOutControl.backDishesClass.billdetailedid;
                    if (dishsOutControl.FindName("txtbOutCount") is TextBox dishesFolder)
                    {
                        if ((dishesFolder.Text.ToString() != null) && (dishesFolder.Text.ToString() != ""))
                        {
                            if (double.Parse(dishesFolder.Text.ToString()) != 0.0)
                            {
                                trsDishesItem.count = double.Parse(dishesFolder.Text.ToString());
                            }
                            else
                            {
                                Toast.makeText(gdWindow, dishsOutControl.backDishesClass.dishesName + Application.Current.TryFindResource("str_Thenumberofdishescannotbe0").ToString()).show();
                                return;
                            }
                        }
                        else
                        {
                            Toast.makeText(gdWindow, dishsOutControl.backDishesClass.dishesName + Application.Current.TryFindResource("str_Thenumberofdishesisincorrect").ToString()).show();
                            return;
                        }
                    }
                    else
                    {
                        Toast.makeText(gdWindow, dishsOutControl.backDishesClass.dishesName + Application.Current.TryFindResource("str_Thenumberofdishesisincorrect").ToString()).show();
                        return;
                    }
                    if (dishsOutControl.backDishesClass.isnoweighing == 1)
                    {
                        if (dishsOutControl.FindName("txtbOutCountCz") is TextBox dishesCZFolder)
                        {
                            if ((dishesCZFolder.Text.ToString() != null) && (dishesCZFolder.Text.ToString() != ""))
                            {
                                if ((dishsOutControl.backDishesClass.dishesCountCz != 0.0) && (double.Parse(dishesCZFolder.Text.ToString()) == 0.0))
                                {
                                    Toast.makeText(gdWindow, dishsOutControl.backDishesClass.dishesName + Application.Current.TryFindResource("str_Thedishhasbeenweighedandtheweightofthedishcannotbe0").ToString()).show();
                                    return;
                                }
                                if (double.Parse(dishesCZFolder.Text.ToString()) != 0.0)
                                {
                                    trsDishesItem.czcount = double.Parse(dishesCZFolder.Text.ToString());
                                }
                            }
                            else
                            {
                                Toast.makeText(gdWindow, dishsOutControl.backDishesClass.dishesName + Application.Current.TryFindResource("str_Thedishweightisnotcorrect").ToString()).show();
                                return;
                            }
                        }
                        else
                        {
                            Toast.makeText(gdWindow, dishsOutControl.backDishesClass.dishesName + Application.Current.TryFindResource("str_Thedishweightisnotcorrect").ToString()).show();
                            return;
                        }
                        if ((Convert.ToDecimal(dishesCZFolder.Text) == Convert.ToDecimal(dishsOutControl.backDishesClass.dishesCountCz)) && (dishsOutControl.backDishesClass.dishesCountCz > 0.0) && (Convert.ToDecimal(dishesFolder.Text) != Convert.ToDecimal(dishsOutControl.backDishesClass.dishesCount)))
                        {
                            Toast.makeText(gdWindow, Application.Current.TryFindResource("str_Thetotalnumberofweightsmustbefullytransferred").ToString()).show();
                            dishesFolder.Text = dishsOutControl.backDishesClass.dishesCount.ToString();
                            return;
                        }
                        if ((Convert.ToDecimal(dishesFolder.Text) == Convert.ToDecimal(dishsOutControl.backDishesClass.dishesCount)) && (Convert.ToDecimal(dishesCZFolder.Text) != Convert.ToDecimal(dishsOutControl.backDishesClass.dishesCountCz)))
                        {
                            Toast.makeText(gdWindow, Application.Current.TryFindResource("str_Thetotalamountoforderedmustbefullytransferred").ToString()).show();
                            dishesCZFolder.Text = dishsOutControl.backDishesClass.dishesCountCz.ToString();
                            return;
                        }
                    }
                    transferDishesList.Add(trsDishesItem);
                }
            }
            if (transferDishesList.Count <= 0)
            {
                Toast.makeText(gdWindow, Application.Current.TryFindResource("str_Pleaseselectthedishesyouwanttotransfer").ToString()).show();
            }
            else
            {
                var dOutTable = new OpenTable.DishOutTable(FormTitleNo.Tag.ToString(), transferDishesList, AlreadyOrdersListTmp)
                {
                    Owner = this,
                    ShowInTaskbar = false
                };
                dOutTable.Background.Opacity = 0.0;
                dOutTable.ShowDialog();
            }
        }

        private void WriteLog(string content)
        {
            string interfacename = Application.Current.TryFindResource("str_Dishtransferinterface").ToString();
            Api.WriteLog(interfacename, content);
        }
        /// <summary>
        /// 关闭窗体时 释放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                BackDishesCls = null;
                AlreadyOrdersListTmp = null;
                AlreadyOrdersTuiTmpList = null;
                AlreadyOrdersTmpList = null;
                WPDishesOut.Children.Clear();
                WindowCommon.FlushMemory();//清理内存
            }
            catch (Exception)
            {
            }
        }

        private void up_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", UriKind.Relative));
                if (OffsetHeightForDishe > 0.0)
                {
                    pageNum--;
                    lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                    OffsetHeightForDishe = OffsetHeightForDishe - 350.0;
                    scroWrap.ScrollToVerticalOffset(OffsetHeightForDishe);
                }
            }
            catch (Exception)
            {
            }
        }

        private void up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/uptoushang.png", UriKind.Relative));
        }

        private void down_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", UriKind.Relative));
                if ((OffsetHeightForDishe < scroWrap.ScrollableHeight) && (pageNum < pageCount))
                {
                    pageNum++;
                    lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                    OffsetHeightForDishe = OffsetHeightForDishe + 350.0;
                    scroWrap.ScrollToVerticalOffset(OffsetHeightForDishe);
                }
            }
            catch (Exception)
            {
            }
        }

        private void down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downtouxia.png", UriKind.Relative));
        }
        #region 导航窗体
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/PelvaVia.Catering.UIs.WpfPos;component/dishes/dishout.xaml", UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocator);
            }
        }

        [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never), GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.DishOutName = (DishOut)target;
                    this.DishOutName.Unloaded += new RoutedEventHandler(this.Window_Closed);
                    return;
                case 2:
                    this.WindowShowDialog = (Grid)target;
                    return;
                case 3:
                    this.gdWindow = (Grid)target;
                    return;
                case 4:
                    this.FormTitleNo = (Label)target;
                    return;
                case 5:
                    this.gdDishesOut = (Grid)target;
                    return;
                case 6:
                    this.scroWrap = (ScrollViewer)target;
                    return;
                case 7:
                    this.WPDishesOut = (WrapPanel)target;
                    return;
                case 8:
                    this.up = (Image)target;
                    this.up.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.up_MouseLeftButtonUp);
                    this.up.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(this.up_MouseLeftButtonUp);
                    this.up.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.up_MouseUp);
                    return;
                case 9:
                    this.lblPage = (Label)target;
                    return;
                case 10:
                    this.down = (Image)target;
                    this.down.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.down_MouseLeftButtonUp);
                    this.down.TouchDown += new EventHandler<TouchEventArgs>(this.down_MouseLeftButtonUp);
                    this.down.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.down_MouseUp);
                    return;
                case 11:
                    this.quxiao = (Button)target;
                    this.quxiao.Click += new RoutedEventHandler(this.quxiao_Click);
                    this.quxiao.TouchDown += new EventHandler<TouchEventArgs>(this.quxiao_Click);
                    return;
                case 12:
                    this.queding = (Button)target;
                    this.queding.Click += new RoutedEventHandler(this.queding_Click);
                    this.queding.TouchDown += new EventHandler<TouchEventArgs>(this.queding_Click);
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }
        #endregion
    }
}
