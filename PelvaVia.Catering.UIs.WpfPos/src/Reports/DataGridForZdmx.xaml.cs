/*
 * Renders a bill's detail lines as a vertical stack of DataGridZdmxItem rows inside SpZdmx.
 * LoadData walks the list once. A plain dish becomes one row. A package main item becomes a row
 * followed directly by rows for the items whose packageitemid equals its billdetailedid, found by
 * searching the whole list. Toppings, the practice and the remark add sub-lines inside a row, and
 * shared brush fields carry the zebra stripe and the red text used for negative quantities. The
 * quantity shown is written into each item's counta, so the caller's objects are changed;
 * unloading drops the references and empties the stack.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// DataGridForZdmx.xaml 的交互逻辑
    /// </summary>
    public partial class DataGridForZdmx : UserControl
    {
        /// <summary>
        /// Holds the list passed to the constructor (the same reference, not a copy); LoadData
        /// works from its argument, not from this field.
        /// </summary>
        List<BillReportsDetailsListItem> items = new List<BillReportsDetailsListItem>();//数据实体集合
        /// <summary>
        /// Scratch reference to the row being built for a plain dish; it is replaced for every such
        /// item and only read inside LoadData.
        /// </summary>
        DataGridZdmxItem zdmx;//子级菜品的数据实体
        /// <summary>
        /// Scratch reference to the row being built for a package main item.
        /// </summary>
        DataGridZdmxItem z;//套餐的数据实体
        /// <summary>
        /// Scratch reference to the row being built for a package content item, drawn under its
        /// main row.
        /// </summary>
        DataGridZdmxItem z2;//套餐内菜品数据实体
        /// <summary>
        /// Row background, reassigned for every input item; package content rows reuse the value of
        /// their main row, so a whole package block shares one stripe.
        /// </summary>
        System.Windows.Media.SolidColorBrush Bgcolors = new SolidColorBrush();//颜色
        /// <summary>
        /// Text brush, reassigned to red for negative quantities and to grey before toppings are
        /// drawn.
        /// </summary>
        System.Windows.Media.SolidColorBrush FontColors = new SolidColorBrush();//颜色

        /// <summary>
        /// Reassigned to a new Label for every topping, so labels already added to a row's panels
        /// stay in place.
        /// </summary>
        Label lbl1Tmp = new Label();
        Label lbl2Tmp = new Label();
        Label lbl3Tmp = new Label();
        Label lbl4Tmp = new Label();
        /// <summary>
        /// Builds only the XAML tree; LoadData must be called to fill the stack.
        /// </summary>
        public DataGridForZdmx()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 构造函数，初始化控件数据实体
        /// </summary>
        /// <param name="details">账单明细集合</param>
        public DataGridForZdmx(List<BillReportsDetailsListItem> details)
        {
            // InitializeComponent has to run before LoadData because it creates SpZdmx.
            InitializeComponent();
            items = details;
            LoadData(details);
        }

        /// <summary>
        /// Rebuilds the whole stack from details. Rows are drawn only for plain dishes and package
        /// main items; content items are drawn beneath their main item. An empty list leaves the
        /// stack empty.
        /// </summary>
        public void LoadData(List<BillReportsDetailsListItem> details)
        {
            // Clearing first lets LoadData be called again without duplicating rows.
            SpZdmx.Children.Clear();
            // Counts every input item, not every row drawn, so skipped content items still advance
            // the stripe. Example: [package main, content, content, plain dish] gives counts 1 to
            // 4; the package block is white (count 1) and the plain dish is #f8f8f8 (count 4).
            int count = 1;
            foreach (var item in details)
            {
                // Even counts get the light grey stripe and odd counts get white.
                if (count % 2 == 0)
                {
                    Bgcolors= new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f8f8f8"));
                }
                else
                {
                    Bgcolors = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                }
                
                // packageflag 0 marks a plain dish; any other value goes to the package branch.
                if (item.packageflag == 0)
                {
                    //原料菜
                    zdmx = new DataGridZdmxItem();
                    // Only items accepted by this check on packageitemid are drawn here; the rest
                    // produce no row.
                    if (WindowCommon.CheckEqualSignZeroStringValue(item.packageitemid, true))
                    { 
                        //套餐标识，0-主项；
                        zdmx.LblC1R1.Text = item.dishesname;
                        //统领的份数
                        if (item.practicetype == 1)
                        {
                            // A weighed quantity replaces the ordered count only when isnoweighing
                            // is 1 and czcount is non-zero. Both practicetype branches choose the
                            // value the same way.
                            if (item.isnoweighing == 1 && item.czcount != 0)
                            {
                                item.counta = item.czcount;
                            }
                            else
                            {
                                item.counta = item.count;
                            }
                        }
                        else
                        {
                            if (item.isnoweighing == 1 && item.czcount != 0)
                            {
                                item.counta = item.czcount;
                            }
                            else
                            {
                                item.counta = item.count;
                            }
                        }
                        // A negative quantity turns the dish name and the practice line red; the
                        // remark and the other columns keep their default colour.
                        if (item.counta < 0)
                        {
                            FontColors = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000"));
                            zdmx.LblC1R1.Foreground = FontColors;
                            zdmx.LblC1R2.Foreground = FontColors;
                        }
                        // Each topping adds four grey labels, stacked under columns 1 to 4: name
                        // (indented 10), count, price and discount.
                        if (item.billInfoReportToppings.Count > 0)
                        {
                            FontColors = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                            foreach (Toppings dal in item.billInfoReportToppings)
                            {
                                lbl1Tmp = new Label();
                                lbl1Tmp.Foreground = FontColors;
                                lbl1Tmp.FontSize = 16;
                                lbl1Tmp.Margin = new Thickness(10, 0, 0, 0);
                                lbl1Tmp.Content = dal.tpname;
                                zdmx.spLblC1R1.Children.Add(lbl1Tmp);

                                lbl2Tmp = new Label();
                                lbl2Tmp.Foreground = FontColors;
                                lbl2Tmp.FontSize = 16;
                                lbl2Tmp.HorizontalAlignment = HorizontalAlignment.Center;
                                lbl2Tmp.Content = dal.count;
                                zdmx.spLblC2R1.Children.Add(lbl2Tmp);

                                lbl3Tmp = new Label();
                                lbl3Tmp.Foreground = FontColors;
                                lbl3Tmp.FontSize = 16;
                                lbl3Tmp.HorizontalAlignment = HorizontalAlignment.Center;
                                // A zero topping price shows as a blank cell rather than 0.
                                lbl3Tmp.Content = (dal.pricea != 0 ? dal.pricea.ToString() : "");
                                zdmx.spLblC3R1.Children.Add(lbl3Tmp);
 
                                lbl4Tmp = new Label();
                                lbl4Tmp.Foreground = FontColors;
                                lbl4Tmp.FontSize = 16;
                                lbl4Tmp.Content = dal.preferentialtopping;
                                zdmx.spLblC4R1.Children.Add(lbl4Tmp);
                            }
                        }
                        //做法名称
                        if (string.IsNullOrEmpty(item.practicename))
                        {
                            // Collapsing the practice line removes it from layout, so the row gets
                            // shorter.
                            zdmx.LblC1R2.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            zdmx.LblC1R2.Visibility = Visibility.Visible;
                            zdmx.LblC2R2.Content = item.counta;
                            // The text pattern comes from the application resource str_Practice0;
                            // its result is converted with ToString, so the key has to resolve.
                            zdmx.LblC1R2.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_Practice0").ToString(), item.practicename);
                            zdmx.LblC3R2.Content = item.practiceamount;
                            zdmx.LblC4R2.Content = item.preferentialpractice;
                        }
                        //备注信息
                        if (string.IsNullOrEmpty(item.remark))
                        {
                            zdmx.LblC1R3.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            zdmx.LblC1R3.Visibility = Visibility.Visible;
                            // Same pattern as the practice line, using the resource str_Notes0.
                            zdmx.LblC1R3.Content = string.Format(System.Windows.Application.Current.TryFindResource("str_Notes0").ToString(), item.remark);
                        }
                        //数量
                        zdmx.LblC2R1.Content = item.counta;
                        //方法金额
                        zdmx.LblC3R1.Content = item.price;
                        //优惠金额
                        zdmx.LblC4R1.Content = item.preferentialdishes;
                        //员工
                        zdmx.LblC5R1.Content = item.useepname;
                        //服务员
                        zdmx.LblC6R1.Content = item.waiterepname;
                        //时间时分秒
                        zdmx.LblC7R1.Content = item.ordertime.ToString("HH:mm:ss");
                        //设备号
                        zdmx.LblC8R1.Content = item.equipmentid;
                        //背景色
                        zdmx.Background = Bgcolors;

                        // Added in input order, so rows appear in the order of details.
                        SpZdmx.Children.Add(zdmx);
                    }
                }
                else
                {
                    // packagezfflag 0 marks the package main item. Content items are skipped here
                    // and drawn only from their main item's loop further down.
                    if (item.packagezfflag == 0)
                    {
                        //套餐标识1-主项,2-子项;	
                        z = new DataGridZdmxItem();
                        z.LblC1R1.Text = item.dishesname;
                        // Same quantity rule as for plain dishes: czcount when weighed and
                        // non-zero, otherwise count.
                        if (item.isnoweighing == 1 && item.czcount != 0)
                        {
                            item.counta = item.czcount;
                        }
                        else
                        {
                            item.counta = item.count;
                        }
                        if (item.counta < 0)
                        {
                            FontColors = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000"));
                            z.LblC1R1.Foreground = FontColors;
                            z.LblC1R2.Foreground = FontColors;
                        }
                        if (item.billInfoReportToppings.Count > 0)
                        {
                            FontColors = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                            foreach (Toppings dal in item.billInfoReportToppings)
                            {
                                lbl1Tmp = new Label();
                                lbl1Tmp.Foreground = FontColors;
                                lbl1Tmp.FontSize = 16;
                                // Main-item toppings are indented 15, plain-dish toppings 10 and
                                // content-item toppings 25.
                                lbl1Tmp.Margin = new Thickness(15, 0, 0, 0);
                                lbl1Tmp.Content = dal.tpname;
                                z.spLblC1R1.Children.Add(lbl1Tmp);

                                lbl2Tmp = new Label();
                                lbl2Tmp.Foreground = FontColors;
                                lbl2Tmp.FontSize = 16;
                                lbl2Tmp.HorizontalAlignment = HorizontalAlignment.Center;
                                lbl2Tmp.Content = dal.count;
                                z.spLblC2R1.Children.Add(lbl2Tmp);

                                lbl3Tmp = new Label();
                                lbl3Tmp.Foreground = FontColors;
                                lbl3Tmp.FontSize = 16;
                                lbl3Tmp.HorizontalAlignment = HorizontalAlignment.Center;
                                lbl3Tmp.Content = (dal.pricea != 0 ? dal.pricea.ToString() : "");
                                z.spLblC3R1.Children.Add(lbl3Tmp);

                                lbl4Tmp = new Label();
                                lbl4Tmp.Foreground = FontColors;
                                lbl4Tmp.FontSize = 16;
                                lbl4Tmp.Content = dal.preferentialtopping;
                                z.spLblC4R1.Children.Add(lbl4Tmp);
                            }
                        }
                        //做法名称
                        if (string.IsNullOrEmpty(item.practicename))
                        {
                            z.LblC1R2.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            z.LblC1R2.Visibility = Visibility.Visible;
                            z.LblC2R2.Content = item.counta;
                            z.LblC1R2.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_Practice0").ToString(), item.practicename);
                            z.LblC3R2.Content = item.practiceamount;
                            z.LblC4R2.Content = item.preferentialpractice;
                        }
                        //备注信息
                        if (string.IsNullOrEmpty(item.remark))
                        {
                            z.LblC1R3.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            z.LblC1R3.Visibility = Visibility.Visible;
                            z.LblC1R3.Content = string.Format(System.Windows.Application.Current.TryFindResource("str_Notes0").ToString(), item.remark);
                        }
                        //数量
                        z.LblC2R1.Content = item.counta;
                        //方法金额
                        z.LblC3R1.Content = item.price;
                        //优惠金额
                        z.LblC4R1.Content = item.preferentialdishes;
                        //员工
                        z.LblC5R1.Content = item.useepname;
                        //服务员
                        z.LblC6R1.Content = item.waiterepname;
                        //时间时分秒
                        z.LblC7R1.Content = item.ordertime.ToString("HH:mm:ss");
                        //设备号
                        z.LblC8R1.Content = item.equipmentid;
                        //背景色
                        z.Background = Bgcolors;

                        // The main row is added before its content rows, which keeps each block
                        // together.
                        SpZdmx.Children.Add(z);

                        //遍历item 被套餐引用的项 增加到 LIST
                        foreach (var singleModel in details.FindAll(o => o.packagezfflag != 0 && o.packageitemid == item.billdetailedid).ToList())
                        {
                            //套餐标识1-主项,2-子项;	
                            ///添加         
                            z2 = new DataGridZdmxItem();
                            // The content item name is padded by 15 to show that it belongs to the
                            // main row above.
                            z2.LblC1R1.Text = singleModel.dishesname;
                            z2.LblC1R1.Padding = new Thickness(15, 0, 0, 0);
                            if (singleModel.isnoweighing == 1 && singleModel.czcount != 0)
                            {
                                singleModel.counta = singleModel.czcount;
                            }
                            else
                            {
                                singleModel.counta = singleModel.count;
                            }
                            if (item.counta < 0)
                            {
                                FontColors = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000"));
                                z2.LblC1R1.Foreground = FontColors;
                                z2.LblC1R2.Foreground = FontColors;
                            }
                            if (singleModel.billInfoReportToppings.Count > 0)
                            {
                                FontColors = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                                foreach (Toppings dal in singleModel.billInfoReportToppings)
                                {
                                    lbl1Tmp = new Label();
                                    lbl1Tmp.Foreground = FontColors;
                                    lbl1Tmp.FontSize = 16;
                                    lbl1Tmp.Margin = new Thickness(25, 0, 0, 0);
                                    lbl1Tmp.Content = dal.tpname;
                                    z2.spLblC1R1.Children.Add(lbl1Tmp);

                                    lbl2Tmp = new Label();
                                    lbl2Tmp.Foreground = FontColors;
                                    lbl2Tmp.FontSize = 16;
                                    lbl2Tmp.HorizontalAlignment = HorizontalAlignment.Center;
                                    lbl2Tmp.Content = dal.count;
                                    z2.spLblC2R1.Children.Add(lbl2Tmp);

                                    lbl3Tmp = new Label();
                                    lbl3Tmp.Foreground = FontColors;
                                    lbl3Tmp.FontSize = 16;
                                    lbl3Tmp.HorizontalAlignment = HorizontalAlignment.Center;
                                    lbl3Tmp.Content = (dal.pricea != 0 ? dal.pricea.ToString() : "");
                                    z2.spLblC3R1.Children.Add(lbl3Tmp);

                                    lbl4Tmp = new Label();
                                    lbl4Tmp.Foreground = FontColors;
                                    lbl4Tmp.FontSize = 16;
                                    lbl4Tmp.Content = dal.preferentialtopping;
                                    z2.spLblC4R1.Children.Add(lbl4Tmp);
                                }
                            }
                            //做法名称
                            if (string.IsNullOrEmpty(singleModel.practicename))
                            {
                                z2.LblC1R2.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                z2.LblC1R2.Visibility = Visibility.Visible;
                                z2.LblC2R2.Content = singleModel.counta;
                                z2.LblC1R2.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_Practice0").ToString(), singleModel.practicename);
                                z2.LblC1R2.Padding = new Thickness(15, 0, 0, 0);
                                z2.LblC3R2.Content = singleModel.practiceamount;
                                // The discount shown on this practice line is taken from the
                                // content item itself.
                                z2.LblC4R2.Content = singleModel.preferentialpractice;
                            }
                            //备注信息
                            if (string.IsNullOrEmpty(singleModel.remark))
                            {
                                z2.LblC1R3.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                z2.LblC1R3.Visibility = Visibility.Visible;
                                z2.LblC1R3.Content = string.Format(System.Windows.Application.Current.TryFindResource("str_Notes0").ToString(), singleModel.remark);
                                z2.LblC1R3.Padding = new Thickness(15, 0, 0, 0);
                            }
                            // Columns 3 and 4 are filled only when rpjiajiaamount is above zero;
                            // otherwise they stay empty. Columns 5 to 8 are never set for content
                            // rows.
                            if (singleModel.rpjiajiaamount > 0)
                            {
                                z2.LblC3R1.Content = singleModel.rpjiajiaamount;
                            }
                            //方法金额
                            if (singleModel.rpjiajiaamount > 0)
                            {
                                z2.LblC4R1.Content = singleModel.preferentialdishes;
                            }
                            //数量
                            z2.LblC2R1.Content = singleModel.counta;
                            // Uses the stripe colour already chosen for the main item.
                            z2.Background = Bgcolors;
                            SpZdmx.Children.Add(z2);
                        }
                    }
                }
                // Runs for every input item, drawn or not, which is what keeps the stripe tied to
                // list position.
                count += 1;
            }
        }
        /// <summary>
        /// 释放资源及变量置为空
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops the field references and empties the stack; any exception is ignored. After
            // this the control shows nothing until LoadData runs again.
            try
            {
                items = null;
                Bgcolors = null;
                FontColors = null;
                z = null;
                z2 = null;
                zdmx = null;
                lbl1 = null;
                lbl2 = null;
                lbl3 = null;
                lbl4 = null;
                lbl5 = null;
                lbl6 = null;
                lbl7 = null;
                lbl8 = null;
                SpZdmx.Children.Clear();

            }
            catch (Exception)
            {

            }
        }
    }
}
