using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;

// The member-service (eVip) helpers and models that OmpReportMain.ElementsAndEvents.cs (backDish / logsDish) uses
// and that stand nowhere else: only the members that file reads.
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// The till's identity and screen values sent with a member-service query.
    /// </summary>
    public static class GlobalVariable
    {
        /// <summary>企业编号 (eid)</summary>
        public static string Gbbm { get { return Public.merchantid; } }
        /// <summary>门店编号 (shopid)</summary>
        public static string Gbdm { get { return Public.ognId; } }
        /// <summary>POS机号 (posno)</summary>
        public static string PosNo { get { return Public.OgnPosNo; } }
        /// <summary>工号 (workno): the logged-in user</summary>
        public static string Gbcode { get { return Public.LoginNo; } }
        /// <summary>会员服务地址: the server the till talks to</summary>
        public static string VipServiceIp { get { return Public.ServerIP; } }
        /// <summary>会员服务端口: the port of the configured api_url</summary>
        public static string VipServicePort { get { return new Uri(ConfigurationManager.AppSettings["api_url"]).Port.ToString(); } }
        /// <summary>餐饮类型: 49 switches the report rows to the narrow layout</summary>
        public static int MealsType;
        /// <summary>屏幕比例: font sizes are given as 152 * Rates</summary>
        public static double Rates = 0.1;
    }

    /// <summary>
    /// Brushes and images from the text forms the reports keep them in.
    /// </summary>
    public static class ImgConverHelper
    {
        /// <summary>
        /// A brush from an RGB hex text without '#', e.g. "FFFFFF".
        /// </summary>
        public static Brush ChangeBrush(string rgb)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + rgb));
        }

        /// <summary>
        /// An image from a pack or file path.
        /// </summary>
        public static ImageSource ChangeImage(string path)
        {
            return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }
    }

    /// <summary>
    /// A plain system-note message box.
    /// </summary>
    public static class PromptBox
    {
        public static void Show(string message)
        {
            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), message, MsgBoxButton.OK).ShowDialog();
        }
    }

    /// <summary>
    /// Input checks of the report queries.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// True when the end time is not earlier than the start time (结束时间不能早于开始时间).
        /// </summary>
        public static bool IsTimeTrue(string start, string end)
        {
            return Convert.ToDateTime(end) >= Convert.ToDateTime(start);
        }
    }

    /// <summary>退菜明细查询条件 (VipBackDish)</summary>
    public class eVipBackDishCondition
    {
        public string dtStart { get; set; }
        public string dtEnd { get; set; }
        public string dishes { get; set; }
        public string eid { get; set; }
        public string shopid { get; set; }
        public string posno { get; set; }
        public string workno { get; set; }
        public int pagesize { get; set; }
        public int pageindex { get; set; }
    }

    /// <summary>退菜明细结果: state "0" is success, else message says why.</summary>
    public class eVipBackDishModel
    {
        public string state { get; set; }
        public string message { get; set; }
        public List<eVipBackDishResp> listBackDishResp { get; set; }
    }

    /// <summary>一道退菜: name and quantity.</summary>
    public class eVipBackDishResp
    {
        public string dishname { get; set; }
        public double visit { get; set; }
    }

    /// <summary>操作日志查询条件 (VipLogs); a record of the log carries the same fields.</summary>
    public class eVipLogsModel
    {
        public string dtStart { get; set; }
        public string dtEnd { get; set; }
        public string type { get; set; }
        public int pagesize { get; set; }
        public int pageindex { get; set; }
        public string dishname { get; set; }
        public string state { get; set; }
        /// <summary>数量</summary>
        public double sl { get; set; }
    }

    /// <summary>操作日志结果: state "0" is success, else message says why.</summary>
    public class eVipLogsResModel
    {
        public string state { get; set; }
        public string message { get; set; }
        public List<eVipLogsListResModel> VipLogsRecords { get; set; }
    }

    /// <summary>一条操作日志</summary>
    public class eVipLogsListResModel : eVipLogsModel
    {
    }
}
