/*
 * Lets the user pick a morning, middle or night shift and submits that choice for the current bill
 * shift. Clicking a shift tile highlights it, dims the other two and stores the tile's Tag in
 * shiftType. The OK handler rejects a shiftType of 0, then sends shiftType, Public.BillShiftid and
 * Public.LoginNo through ShiftService. A code of "0" saves the shift into Public.stid and closes
 * with DialogResult true. A code of "1" shows the message, opens a login window and closes with
 * false; any other code is only logged.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Windows;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// WorkType类（班期选择） 
    /// </summary>
    public partial class WorkType : Window
    {
        #region 变量定义
        /// <summary>
        /// Filled from the last response in BtnOk_Click and read only there.
        /// </summary>
        private string msg;               // 消息   
        private string code;              // 代码 
        /// <summary>
        /// Stays 0 until a tile is clicked, and 0 is how BtnOk_Click knows that nothing was chosen;
        /// the field is public, so it can be read after the dialog closes.
        /// </summary>
        public int shiftType;             // 班期
        #endregion

        #region 构造函数
        /**
        * 描述：无参构造函数
        */
        public WorkType()
        {
            // This constructor leaves the middle tile with whatever visibility the XAML gives it.
            InitializeComponent();
        }
        /**
        * 描述：带参构造函数，根据班期标志设置中班是否显示
        */        
        public WorkType(int shiftflag)
        {
            InitializeComponent();
            // Must come after InitializeComponent, because bdMiddleShift exists only once the XAML
            // is loaded.
            WorkTypeLoad(shiftflag);
        }
        private void WorkTypeLoad(int shiftflag)
        {
            // Only a flag of 1 hides the middle tile; 0, 2 or any other value shows it.
            if (shiftflag == 1)
            {             
                bdMiddleShift.Visibility = Visibility.Collapsed;
            }
            else
            {
                bdMiddleShift.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region  按钮事件
        /**
         * 描述：确定按钮事件 
         */ 
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling further up the visual tree.
            if (e != null) e.Handled = true;
            try
            {
                // Shows a localized toast and sends nothing while no tile has been picked.
                if (shiftType == 0)
                {
                    Toast.makeText(gd_ClassSelection, Application.Current.TryFindResource("str_PleaseClassSection").ToString()).show();
                    return;
                }

                UpdateBillShiftShifttype stls = new UpdateBillShiftShifttype();
                stls.stid = shiftType;
                stls.billshiftid = Public.BillShiftid;
                stls.epno = Public.LoginNo;

                // If result is null, msg and code become null, so neither "0" nor "1" matches and
                // the null message is only logged.
                ApiModel result = new ShiftService().UpdateBillShiftShifttype(stls, true);

                msg = result?.msg;       // 描述
                code = result?.code;     // 状态
                if (code == "0")       // 成功
                {
                    // Public.stid changes only on success, before the dialog result is set.
                    Public.stid = shiftType;
                    // In WPF, setting DialogResult on a window not opened with ShowDialog throws
                    // InvalidOperationException, which the catch below logs.
                    this.DialogResult = true;
                    this.Close();
                }
                else if (code == "1")
                {
                    // The modal, topmost message blocks until it is dismissed, so the login window
                    // opens only afterwards.
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Information) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    //打开登录页
                    new LoginWindow(false, -1).Show();
                    //关闭当前窗口
                    this.DialogResult = false;
                    this.Close();
                }
                else
                {
                    // On an unrecognised code the dialog stays open and the user can try again.
                    this.WriteLog("updateBillShiftShifttype", msg);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the dialog stays open and shiftType keeps its value.
                WriteLog("updateBillShiftShifttype", ex.ToString() + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /**
         * 描述：早班鼠标单击 
         */ 
        private void ImgMorningShift_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Each click handler swaps in the "On" image for its own tile and the plain image for
            // the other two, so only one tile looks selected at a time.
            ImgMorningShift.Visibility = Visibility.Collapsed;
            ImgMorningShiftOn.Visibility = Visibility.Visible;
            ImgMiddleShift.Visibility = Visibility.Visible;
            ImgMiddleShiftOn.Visibility = Visibility.Collapsed;
            ImgNightShift.Visibility = Visibility.Visible;
            ImgNightShiftOn.Visibility = Visibility.Collapsed;
            // The selected tile gets the #1fae92 brush for its border and text, and the others go
            // back to a gray border and black text.
            bdMorningShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            tbMorningShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            bdMiddleShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
            tbMiddleShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
            bdNightShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
            tbNightShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
            // Convert.ToInt32 turns a null Tag into 0, which BtnOk_Click treats as no selection,
            // and it throws FormatException on a non-numeric Tag.
            shiftType = Convert.ToInt32(bdMorningShift.Tag);
        }
        /**
         * 描述：中班鼠标单击 
         */ 
        private void ImgMiddleShift_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            ImgMorningShift.Visibility = Visibility.Visible;
            ImgMorningShiftOn.Visibility = Visibility.Collapsed;
            ImgMiddleShift.Visibility = Visibility.Collapsed;
            ImgMiddleShiftOn.Visibility = Visibility.Visible;
            ImgNightShift.Visibility = Visibility.Visible;
            ImgNightShiftOn.Visibility = Visibility.Collapsed;
            bdMorningShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
            tbMorningShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
            bdMiddleShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            tbMiddleShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            bdNightShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
            tbNightShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
            // Same pattern as the morning handler, with the middle tile highlighted.
            shiftType = Convert.ToInt32(bdMiddleShift.Tag);
        }
        /**
         * 描述：夜班鼠标单击 
         */ 
        private void ImgNightShift_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            ImgMorningShift.Visibility = Visibility.Visible;
            ImgMorningShiftOn.Visibility = Visibility.Collapsed;
            ImgMiddleShift.Visibility = Visibility.Visible;
            ImgMiddleShiftOn.Visibility = Visibility.Collapsed;
            ImgNightShift.Visibility = Visibility.Collapsed;
            ImgNightShiftOn.Visibility = Visibility.Visible;
            bdMorningShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
            tbMorningShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
            bdMiddleShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
            tbMiddleShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
            bdNightShift.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            tbNightShift.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
            // Same pattern again, with the night tile highlighted.
            shiftType = Convert.ToInt32(bdNightShift.Tag);
        }
        #endregion        
        #region 写入日志
        public void WriteLog(string str, string content)
        {
            // Passes the operation name and the content straight to the shared Api logger.
            Api.WriteLog(str, content);
        }
        #endregion
    }
}
