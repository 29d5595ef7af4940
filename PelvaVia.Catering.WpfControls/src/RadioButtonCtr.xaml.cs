/*
 * Wraps the inner chkState control: IsChecked and GroupName pass straight through to it, and its
 * click and uncheck are raised again as isClick and unChecked, with this control as sender and
 * null args. IsCheck and HasCheck are stored flags that only SetCheck keeps in step with chkState.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls
{
    public partial class RadioButtonCtr : UserControl
    {
        #region
        private bool? isCheck = null;
        public bool? IsCheck
        {
            get { return isCheck; }
            set { isCheck = value; }
        }
        private bool hasCheck;
        public bool HasCheck
        {
            get { return hasCheck; }
            set { hasCheck = value; }
        }
        public bool? IsChecked
        {
            get
            {
                return chkState.IsChecked;
            }
            set
            {
                chkState.IsChecked = value;
            }
        }
        public string GroupName
        {
            get
            {
                return chkState.GroupName;
            }
            set
            {
                chkState.GroupName = value;
            }
        }
        public RadioButtonCtr()
        {
            InitializeComponent();
            // Each instance starts in group "1" until GroupName is set.
            chkState.GroupName = "1";
        }
        /// <summary>
        /// true checks the box and sets HasCheck; false clears both; null clears the box but keeps
        /// HasCheck's earlier value.
        /// </summary>
        public void SetCheck(bool? isCheck)
        {
            this.isCheck = isCheck;
            if (isCheck != null)
            {
                if (isCheck == true)
                {              
                    chkState.IsChecked = true;
                    hasCheck = true;
                }
                else
                {                    
                    chkState.IsChecked = false;
                    hasCheck = false;
                }
            }
            else
            {
                chkState.IsChecked = false;
            }
        }
        public event EventHandler isClick;
        #endregion

        public event EventHandler unChecked;
        private void chkState_Click(object sender, RoutedEventArgs e)
        {
            if (isClick != null)
            { isClick(this, null); }
        }
        private void chkState_Unchecked(object sender, RoutedEventArgs e)
        {
            if (unChecked != null)
            {
                unChecked(this, null);
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // After unload chkState is null, so IsChecked, GroupName and SetCheck throw
                // NullReferenceException if used afterwards.
                chkState = null;
            }
            catch (Exception)
            { }
        }
    }
}
