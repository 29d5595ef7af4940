/*
 * Wires mouse and touch events of labels and text blocks created from styles or templates to the
 * window's print and reprint handlers. WPF calls the IStyleConnector callback during markup
 * loading, passing a numeric connection id for each such element. Each id casts the target to its
 * declared element type and attaches one handler to both MouseLeftButtonDown and TouchDown, so a
 * click and a touch run the same code.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using System.Windows.Threading;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    public partial class OmpReportMain : Window,System.Windows.Markup.IComponentConnector,System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Parameterless delegate types whose signatures match the report-loading calls, returning
        /// lists of report rows or nothing.
        /// </summary>
        private delegate List<DishesForReport> delegateGetDishesForPosReport();
        private delegate List<reportcategory> delegateWp_hyczpayment();
        private delegate void delegateReportsSearchWindow();
        private delegate void delegateReportsSearchWindow1();
        #region Reports

        /// <summary>
        /// Runs once per templated element. If the target's type does not match the cast for its
        /// id, an InvalidCastException is thrown. Unlisted ids attach nothing.
        /// </summary>
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            // Each handler here serves both MouseButtonEventHandler and
            // EventHandler<TouchEventArgs>, so its event-args parameter must be a common base of
            // both, such as InputEventArgs.
            case 235:
                ((System.Windows.Controls.Label)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.LblRePrint_MouseDown);
                ((System.Windows.Controls.Label)(target)).TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.LblRePrint_MouseDown);
                break;
            case 236:
                ((System.Windows.Controls.Label)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.LblReInvoicePrint_MouseLeftButtonUp);
                ((System.Windows.Controls.Label)(target)).TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.LblReInvoicePrint_MouseLeftButtonUp);
                break;
            // Ids 241 and 242 target TextBlocks rather than Labels.
            case 241:
                ((System.Windows.Controls.TextBlock)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.PrintDishesInfo_MouseDown);
                ((System.Windows.Controls.TextBlock)(target)).TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.PrintDishesInfo_MouseDown);
                break;
            case 242:
                ((System.Windows.Controls.TextBlock)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Reprint_MouseDown);
                ((System.Windows.Controls.TextBlock)(target)).TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(this.Reprint_MouseDown);
                break;
            }
        }

        private delegate void delegateWp_dyrzPrint();
        private delegate void delegateBusinessType();
        private delegate void delegateWp_yyrbpt();
        private delegate void delegateWp_cpxsdept();
        #endregion
    }
}
