/*
 * Declares eight private delegate types inside the ReportMain window's partial class. Six of them
 * take and return nothing; one returns a list of DishesForReport and one a list of reportcategory.
 */
using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    #region 统计日报
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        private delegate void delegateBusinessType();

        private delegate System.Collections.Generic.List<DishesForReport> delegateGetDishesForPosReport();

        private delegate void delegateReportsSearchWindow();

        private delegate void delegateReportsSearchWindow1();

        private delegate void delegateWp_cpxsdept();

        private delegate void delegateWp_dyrzPrint();

        private delegate List<reportcategory> delegateWp_hyczpayment();

        private delegate void delegateWp_yyrbpt();
    }

    #endregion

}
