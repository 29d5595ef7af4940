/*
 * User control whose layout comes from wxdata.xaml. The two text boxes and the cancel button are
 * wired to fields through Connect while InitializeComponent runs. The control handles no cancel
 * logic itself and only re-raises the button's click as CancelButtonClick for the hosting window
 * to handle.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal
{
    using PelvaVia.Catering.Commons;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public class WXData : UserControl, IComponentConnector
    {
        /// <summary>
        /// These fields are null until InitializeComponent has loaded the XAML and Connect has
        /// assigned them.
        /// </summary>
        internal TextBox txtDCB;
        internal Button btnCancel;
        internal TextBox txtWX;
        private bool _contentLoaded;

        public event EventHandler CancelButtonClick;

        public WXData()
        {
            this.InitializeComponent();
            // The handler is attached only after InitializeComponent, because btnCancel is null
            // before the XAML is connected.
            this.btnCancel.Click += new RoutedEventHandler(this.btnCancel_Click);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click does nothing. The button is passed as sender, not this
            // control.
            if (this.CancelButtonClick != null)
            {
                this.CancelButtonClick(sender, e);
            }
        }

        /// <summary>
        /// The _contentLoaded flag makes repeated calls do nothing, so the XAML is loaded only once
        /// per instance.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/PelvaVia.Catering.UIs.WpfTerminal;component/wxdata.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never), GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // The ids must match the connection ids generated from the XAML. Any other id sets
            // _contentLoaded instead of assigning a field.
            switch (connectionId)
            {
                case 1:
                    this.txtDCB = (TextBox) target;
                    return;

                case 2:
                    this.txtWX = (TextBox) target;
                    return;

                case 3:
                    this.btnCancel = (Button) target;
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
