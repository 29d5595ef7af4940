/*
 * Shows one printer as a row. The constructor stores the printerdevice, and Loaded fills the
 * labels with its number, name and paper type, plus localized texts for its printer type, brand
 * and port type. Unloaded copies the grid's children and the printer into saved fields and then
 * clears both. The next Loaded puts them back before refreshing the labels, so the two handlers
 * work as a pair. Every failure in either handler is swallowed, leaving the row as it was.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace PrinterSettingsControl
{
    /// <summary>
    /// PrinterControl.xaml 的交互逻辑
    /// </summary>
    public partial class PrinterControl : UserControl
    {
        #region 参数
        /// <summary>
        /// Public so callers can read the row's printer; Unloaded sets it to null and the next
        /// Loaded restores it.
        /// </summary>
        public printerdevice printerdevice = new printerdevice();

        /// <summary>
        /// Children and printer kept while the row is out of the tree, put back on Loaded.
        /// </summary>
        private UIElement[] savedChildren;
        private printerdevice savedPrinterdevice;
        #endregion

        #region 构造函数
        /// <summary>
        /// The passed printerdevice is kept by reference, so changes made elsewhere to that object
        /// show on the next Loaded.
        /// </summary>
        public PrinterControl(printerdevice printerdeviceTmp)
        {
            InitializeComponent();
            this.printerdevice = printerdeviceTmp;
        }
        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restores the printer set aside by Unloaded; on the first Loaded this field
                // already holds the constructor's value, so the saved one is not used.
                if (this.printerdevice == null)
                    this.printerdevice = savedPrinterdevice;
                // The saved children are re-added only when the grid is empty, so a Loaded that
                // finds children already present adds no duplicates.
                if (savedChildren != null && gdMain.Children.Count == 0)
                {
                    foreach (UIElement child in savedChildren)
                        gdMain.Children.Add(child);
                }
                // Cleared so that a later Loaded with no Unloaded in between has nothing left to
                // re-add.
                savedChildren = null;
                lblpdno.Content = this.printerdevice.pdno;
                lblpdname.Content = this.printerdevice.pdname;

                string valeTmp = "";
                // pdtype 0, 1 and 2 map to their own resource strings; any other value shows the
                // str_other text.
                switch (this.printerdevice.pdtype)
                {
                    case 0:
                        valeTmp = Application.Current.TryFindResource("str_Thermalprinter").ToString(); break;
                    case 1:
                        valeTmp = Application.Current.TryFindResource("str_Labelprinter").ToString(); break;
                    case 2:
                        valeTmp = Application.Current.TryFindResource("str_Needleprinter").ToString(); break;
                    default:
                        valeTmp = Application.Current.TryFindResource("str_other").ToString(); break;
                }
                lblprintType.Content = valeTmp;

                valeTmp = "";
                // Brand codes 2 and 4 have no case here and fall to the default, so they show the
                // same str_other text as code 6.
                switch (this.printerdevice.printbrand)
                {
                    case 0:
                        valeTmp = Application.Current.TryFindResource("str_Gprinter").ToString(); break;
                    case 1:
                        valeTmp = Application.Current.TryFindResource("str_Sprite").ToString(); break;
                    case 3:
                        valeTmp = Application.Current.TryFindResource("str_Ordinary").ToString(); break;
                    case 5:
                        valeTmp = Application.Current.TryFindResource("str_currency").ToString(); break;
                    case 6:
                        valeTmp = Application.Current.TryFindResource("str_other").ToString(); break;
                    case 7:
                        valeTmp = Application.Current.TryFindResource("str_Sprite5840").ToString(); break;
                    case 8:
                        valeTmp = Application.Current.TryFindResource("str_Sprite4030").ToString(); break;
                    case 9:
                        valeTmp = Application.Current.TryFindResource("str_Gprinter4030").ToString(); break;
                    default:
                        valeTmp = Application.Current.TryFindResource("str_other").ToString(); break;
                }
                lblprintbrand.Content = valeTmp;

                valeTmp = "";
                // Port types 1 to 4 each have their own text; 0 or any other value shows
                // str_other.
                switch (this.printerdevice.porttype)
                {
                    case 1:
                        valeTmp = Application.Current.TryFindResource("str_Serialport").ToString(); break;
                    case 2:
                        valeTmp = Application.Current.TryFindResource("str_Networkport").ToString(); break;
                    case 3:
                        valeTmp = Application.Current.TryFindResource("str_Parallelport").ToString(); break;
                    case 4:
                        valeTmp = Application.Current.TryFindResource("str_driveport").ToString(); break;
                    default:
                        valeTmp = Application.Current.TryFindResource("str_other").ToString(); break;
                }
                lblporttypename.Content = valeTmp;

                valeTmp = "";
                // Paper type is shown as its raw number, e.g. 80 for the default a new printer
                // gets in the list control.
                lblpapertype.Content = this.printerdevice.papertype.ToString();
            }
            catch (Exception)
            {
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the row's children and drops the printer reference when the row leaves
                // the tree; Loaded puts both back.
                savedChildren = new UIElement[gdMain.Children.Count];
                // The copy must be taken before Clear, which empties the live collection that the
                // array is filled from.
                gdMain.Children.CopyTo(savedChildren, 0);
                savedPrinterdevice = this.printerdevice;
                gdMain.Children.Clear();
                this.printerdevice = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
