/*
 * Renders one dining-table tile from a DeskClass entity. Desk_Load picks the background color and
 * the visible labels from eumState and the global Commons.Public.choosepayment flag, then calls
 * GetTableMessage. GetTableMessage sizes the remark area and, through CheckMessage and
 * MeasureTextWidth, either shows the remark text or only an icon. CheckMessage reads the
 * yudingName visibility that Desk_Load has just set, so the remark logic must run after the state
 * branches. The remark width comes from ActualWidth values, which WPF leaves at 0 until the
 * control has been laid out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// desk.xaml 的交互逻辑
    /// </summary>
    public partial class Desk : UserControl
    {
        /// <summary>
        /// Desk_Load does not assign this field; it is only cleared on unload.
        /// </summary>
        public DeskClass deskClass;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Desk()
        {
            InitializeComponent();
        }

        /// <summary>
        /// After Desk_Load this refers to the XAML label lbl_rangeTable on every path, so callers
        /// can reach that label through this public field.
        /// </summary>
        public Label lbl_rangeTables;

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="desk">餐桌实体</param>
        public void Desk_Load(DeskClass desk)
        {
            // Any exception while filling the tile is caught and discarded, so the fields set
            // before the failure keep their new values.
            try
            {
                // Once the Unloaded handler has nulled GrDesk, every later call does nothing here.
                if (null != desk && null != GrDesk)
                {
                    // Reservation details are hidden first, so only the 预定 branch can show them
                    // again.
                    yudingName.Visibility = Visibility.Collapsed;
                    yudingTel.Visibility = Visibility.Collapsed;
                    ydMarkImg.Visibility = Visibility.Collapsed;
                    string color = string.Empty;
                    switch (desk.eumState)
                    {
                        case EumState.开台:
                            color = "#d54c3d";
                            break;
                        case EumState.预定:
                            color = "#f09c2a";
                            break;
                        case EumState.空台:
                            color = "#20ae92";
                            break;
                        case EumState.清洗:
                            color = "#888888";
                            break;
                        case EumState.结账:
                            color = "#8d61d7";
                            break;
                        // A state outside these five cases leaves color empty, and
                        // ConvertFromString then throws, ending the load in the outer catch.
                        default: break;
                    }
                    if (Commons.Public.choosepayment == 1 && desk.eumState == EumState.开台 && desk.nobillcount == 0)
                    {
                         color = "#888888";
                               
                    }
                    Color colorFrom = (Color)ColorConverter.ConvertFromString(color);
                    GrDesk.Background = new SolidColorBrush(colorFrom);
                    // Shows people over capacity, e.g. iPerNo 4 and contain 6 give "4/6".
                    strNo.Text = desk.iPerNo.ToString() + "/" + desk.contain;
                    strTableNo.Text = desk.strTableNo;
                    StrRoomName.Text = desk.strTableName;
                    strTableNoHidden.Text = desk.strTableNo;

                    // With a blank table name the hidden copy of the number is shown instead.
                    // strTableNo becomes Hidden, not Collapsed, so it keeps its layout width.
                    if (desk.strTableName.ToString().Trim() == "")
                    {
                        strTableNoHidden.Visibility = Visibility.Visible; strTableNo.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        strTableNoHidden.Visibility = Visibility.Hidden;
                        strTableNo.Visibility = Visibility.Visible;
                    }

                    if (desk.isweix == 1)
                    {
                        strWeixin.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        strWeixin.Visibility = Visibility.Collapsed;
                    }
                    if (desk.islock == 1)
                    {
                        strLock.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        strLock.Visibility = Visibility.Collapsed;
                    }

                    // Always two decimals, e.g. 128.5 becomes "￥128.50".
                    fBefAccount.Text = "￥" + desk.fBefAccount.ToString("F2");

                    if (null != desk.yudingtime)
                    {
                        BefTime.Text = desk.yudingtime.ToString();
                    }
                    else
                    {
                        BefTime.Text = "";
                    }
                    // Elapsed minutes with a prime mark, e.g. 35 gives "35′".
                    txtopentime.Text = desk.openMinute.ToString() + "′";
                    backImage.Visibility = Visibility.Collapsed;

                    if (desk.eumState == EumState.开台 || desk.eumState == EumState.结账)
                    {
                        // backImage appears only when something was consumed and nothing is owed,
                        // e.g. totalconsume 200 with owedamount 0. Showing it hides the lock
                        // marker set above.
                        if (desk.totalconsume > 0 && desk.owedamount <= 0)
                        {
                            if (Commons.Public.choosepayment == 1 && desk.eumState == EumState.开台 && desk.nobillcount == 0)
                            {
                            }
                            else
                            {
                                backImage.Visibility = Visibility.Visible;
                                strLock.Visibility = Visibility.Collapsed;
                            }
                            
                        }
                        fBefAccount.Visibility = Visibility.Visible;
                        txtopentime.Visibility = Visibility.Visible;
                        BefTime.Visibility = Visibility.Collapsed;
                    }
                    else if (desk.eumState == EumState.空台)
                    {
                        fBefAccount.Visibility = System.Windows.Visibility.Collapsed;    //未开台不显示金额
                        backImage.Visibility = Visibility.Collapsed;
                        txtopentime.Visibility = Visibility.Hidden;
                        BefTime.Visibility = Visibility.Collapsed;
                    }
                    else if (desk.eumState == EumState.预定)
                    {
                     
                        if (!string.IsNullOrEmpty(desk.yudingname))
                        {
                            // Keeps at most the first 6 characters of the trimmed name.
                            yudingName.Content = desk.yudingname.Trim().Length > 6 ? desk.yudingname.Trim().Substring(0, 6) : desk.yudingname.Trim();
                            yudingName.Visibility = System.Windows.Visibility.Visible;
                        }
                        if (!string.IsNullOrEmpty(desk.yudingphone))
                        {
                            if (desk.yudingphone.Trim().Length >= 7)
                            {
                                // Masks the middle of the phone number, e.g. "1234567" becomes
                                // "123***4567". Shorter values are shown as given, untrimmed.
                                yudingTel.Text = desk.yudingphone.Trim().Substring(0, 3) + "***" + desk.yudingphone.Trim().Substring(desk.yudingphone.Trim().Length - 4, 4);
                            }
                            else
                            {
                                yudingTel.Text = desk.yudingphone;
                            }
                            yudingTel.Visibility = System.Windows.Visibility.Visible;
                        }
                        if (!string.IsNullOrEmpty(desk.strMessage))
                        {
                            // The remark marker is shown whenever strMessage is non-empty,
                            // independent of the width check in CheckMessage.
                            ydMarkImg.Visibility = Visibility.Visible;
                        }
                        fBefAccount.Visibility = System.Windows.Visibility.Collapsed;    //预定不显示金额
                        backImage.Visibility = Visibility.Collapsed;
                        txtopentime.Visibility = Visibility.Hidden;
                        BefTime.Visibility = Visibility.Visible;
                    }
                    else if (desk.eumState == EumState.清洗)
                    {
                        fBefAccount.Visibility = System.Windows.Visibility.Collapsed;    //清洗不显示金额
                        backImage.Visibility = Visibility.Collapsed;
                        txtopentime.Visibility = Visibility.Visible;
                        BefTime.Visibility = Visibility.Collapsed;
                    }

                    lbl_rangeTables = new Label();
                    #region 并台
                    // Table-sharing display applies only when choosepayment is not 1. Otherwise
                    // the label is hidden and the people count is shown.
                    if (Commons.Public.choosepayment != 1)
                    {
                        // A shared table hides its time, amount and backImage and shows the
                        // "str_With" resource followed by shareflag. The people count is hidden
                        // when shareflag is 2 or more.
                        if (desk.shareflag > 0 && desk.TStatus != 0)
                        {
                            txtopentime.Visibility = Visibility.Hidden;
                            fBefAccount.Visibility = Visibility.Collapsed;
                            backImage.Visibility = Visibility.Collapsed;
                            lbl_rangeTable.Visibility = Visibility.Visible;
                            // TryFindResource returns null for a missing key, so ToString would
                            // then throw into the outer catch.
                            lbl_rangeTable.Content = System.Windows.Application.Current.TryFindResource("str_With").ToString() + desk.shareflag;

                            lbl_rangeTables = lbl_rangeTable;

                            if (desk.shareflag > 1)
                            {
                                strNo.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                strNo.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            lbl_rangeTable.Visibility = Visibility.Hidden;
                            lbl_rangeTables = lbl_rangeTable;
                            strNo.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        lbl_rangeTable.Visibility = Visibility.Hidden;
                        lbl_rangeTables = lbl_rangeTable;
                        strNo.Visibility = Visibility.Visible;
                    }
                    #endregion

                    // Runs last because CheckMessage depends on the yudingName visibility chosen
                    // in the 预定 branch.
                    GetTableMessage(desk);
                }
            }
            catch(Exception)
            {
                
            }
        }

        /// <summary>
        /// 转换餐桌底色
        /// </summary>
        /// <param name="sender">容器</param>
        public void DeskCtlDownColor(object sender)
        {
            // Sets a fixed highlight background. Sender is not used, and the state color returns
            // only on the next Desk_Load.
            Color colorFrom = (Color)ColorConverter.ConvertFromString("#377790");
            GrDesk.Background = new SolidColorBrush(colorFrom);
        }

        #region 清空缓存

        private void DeskCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops references to the entity and the named elements. Afterwards Desk_Load
                // stops at its GrDesk check.
                deskClass = null;
                this.fBefAccount = null;
                this.GrDesk = null;
                this.lbl_rangeTable = null;
                this.lbl_rangeTables = null;
                this.strMessage = null;
                this.strNo = null;
                this.StrRoomName = null;
                this.strTableNo = null;
                this.strTableNoHidden = null;
                this.strWeixin = null;
                txtopentime = null;
                strUnionTable = null;
                lblUnionGroupNo = null;
                this.BefTime = null;
                this.txtMessage = null;
            }
            catch (Exception)
            {
            }            
        }
        #endregion

        /// <summary>
        /// 获取餐桌说明
        /// </summary>
        /// <param name="desk">餐桌实体</param>
        private void GetTableMessage(DeskClass desk)
        {
            // Remark width is the tile width minus the table-number width, clamped at 0, e.g. 160
            // - 40 = 120.
            if (DeskCtl.ActualWidth - strTableNo.ActualWidth > 0)
            {
                txtMessage.Width = DeskCtl.ActualWidth - strTableNo.ActualWidth;
            }
            else
            {
                txtMessage.Width = 0;
            }


            // An ungrouped table shows a remark only in TStatus 1 or 2 with bMessage set. Every
            // other case hides both the remark text and its icon.
            if (desk.groupno == 0)
            {
                strUnionTable.Visibility = Visibility.Collapsed;
                lblUnionGroupNo.Visibility = Visibility.Collapsed;
                if (desk.TStatus == 1 || desk.TStatus == 2)
                {
                    if (desk.bMessage)
                    {

                        CheckMessage(desk);//备注套餐处理
                    }
                    else
                    {
                        strMessage.Visibility = Visibility.Collapsed;
                        txtMessage.Visibility = Visibility.Collapsed;
                        txtMessage.Text = desk.strMessage.Trim();
                    }
                }
                else
                {
                    strMessage.Visibility = Visibility.Collapsed;
                    txtMessage.Visibility = Visibility.Collapsed;
                    txtMessage.Text = desk.strMessage.Trim();
                }
            }
            else
            {

                // A grouped table with a remark lets CheckMessage decide whether the group number
                // is shown. Without a remark, the group number is always shown.
                if (desk.bMessage)
                {
                    strUnionTable.Visibility = Visibility.Collapsed;
                    CheckMessage(desk);
                }
                else
                {
                    strMessage.Visibility = Visibility.Collapsed;
                    txtMessage.Visibility = Visibility.Collapsed;

                    strUnionTable.Visibility = Visibility.Visible;
                    lblUnionGroupNo.Visibility = Visibility.Visible;
                    lblUnionGroupNo.Content = desk.groupno;
                }
            }
        }

        /// <summary>
        /// Shows the remark text if it fits, or the icon if it does not. Both appear only when no
        /// reservation name is visible.
        /// </summary>
        private void CheckMessage(DeskClass desk)
        {
            double widths = MeasureTextWidth(desk.strMessage, txtMessage.FontSize, txtMessage.FontFamily.ToString());
            double max = txtMessage.Width;

            // If txtMessage.Width was clamped to 0, any non-empty remark overflows, e.g. measured
            // 150 against 120 or 0 selects the icon.
            if (widths > max)
            {
                if (yudingName.Visibility == Visibility.Collapsed)//预定姓名为空只显示备注图标
                {
                    strMessage.Visibility = Visibility.Visible;
                }
                txtMessage.Visibility = Visibility.Collapsed;

                // On overflow the group number is shown again, since the icon takes less room than
                // the text.
                if (desk.groupno > 0)
                {
                    strUnionTable.Visibility = Visibility.Visible;
                    lblUnionGroupNo.Visibility = Visibility.Visible;
                    lblUnionGroupNo.Content = desk.groupno;
                }
                return;
            }
            else
            {
                strMessage.Visibility = Visibility.Collapsed;
                if (yudingName.Visibility == Visibility.Collapsed)//预定姓名为空只显示备注图标
                {
                    txtMessage.Visibility = Visibility.Visible;
                    txtMessage.Text = desk.strMessage.Trim();
                }
            }
        }

        /// <summary>
        /// 计算文本长度
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <param name="fontFamily"></param>
        /// <returns></returns>
        private double MeasureTextWidth(string text, double fontSize, string fontFamily)
        {
            // Lays the text out once in the given font and size to read its width. The brush and
            // the invariant culture do not affect the width.
            var ft = new FormattedText(
              text,
              System.Globalization.CultureInfo.InvariantCulture,
              FlowDirection.LeftToRight,
              new Typeface(fontFamily),
              fontSize,
              Brushes.White
              );

            return ft.Width;
        }

    }
}
