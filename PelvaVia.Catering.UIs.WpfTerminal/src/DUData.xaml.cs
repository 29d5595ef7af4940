/*
 * A user control with cancel, OK, create and download buttons that forwards each button's click to
 * a matching public event, passing the button's own sender and routed-event arguments through
 * unchanged, so a hosting window decides what each button does.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using PelvaVia.Catering.UIs.WpfTerminal.Api;
using System.Runtime.Caching;

namespace PelvaVia.Catering.UIs.WpfTerminal
{
    /// <summary>
    /// DUData.xaml 的交互逻辑
    /// </summary>
    public partial class DUData : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Each button only raises its event; with no subscriber a click does nothing.
        /// </summary>
        public event EventHandler CancelButtonClick;
        public event EventHandler OKButtonClick;
        public event EventHandler CreateFileButtonClick;
        /// <summary>
        /// Raised by the download button, not by a button of that name.
        /// </summary>
        public event EventHandler OpenWXButtonClick;
        public DUData()
        {
            // InitializeComponent must run first, because the button fields are only assigned once
            // the XAML is loaded; hooking Click before it would hit null fields.
            InitializeComponent();
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            btnCreate.Click += new RoutedEventHandler(btnCreate_Click);
            btnDownload.Click += new RoutedEventHandler(btnDownload_Click);
        }

        /// <summary>
        /// The sender passed on is the clicked Button, not this control, so a subscriber that needs
        /// the control must hold its own reference.
        /// </summary>
        void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            if (OpenWXButtonClick != null)
            {
                OpenWXButtonClick(sender, e);
            }
        }
        void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            if (CreateFileButtonClick != null)
            {
                CreateFileButtonClick(sender, e);
            }
        }



        /// <summary>
        /// Nothing here hides or closes the control; any dismissal after OK or cancel is left to
        /// the subscriber.
        /// </summary>
        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (OKButtonClick != null)
            {
                OKButtonClick(sender, e);
            }

        }
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelButtonClick != null)
            {
                CancelButtonClick(sender, e);
            }
        }
    }
}
