/*
 * Shows one promotion from an ActivityListReturn as a selectable row. The constructor stores the
 * activity and also puts it in the checkbox Tag, and Loaded fills the type and name labels from
 * it. A check, uncheck or touch on the checkbox raises ActivitySelcteChanged with the checkbox as
 * sender, and a mouse press on the panel flips the checkbox. Unloaded clears the named element
 * fields and Loaded looks them up again by name, so the panel can be unloaded and loaded again.
 */
using static PelvaVia.Catering.Commons.Public;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models.Member;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public partial class ActivityPanel : UserControl
    {
        /// <summary>
        /// 优惠券点击事件，防止重复点击
        /// </summary>
        public event System.Windows.RoutedEventHandler ActivitySelcteChanged;

        /// <summary>
        /// Holds the activity this panel shows; Loaded reads its type and name from it.
        /// </summary>
        private ActivityListReturn Activity = new ActivityListReturn();

        public ActivityPanel(ActivityListReturn activity)
        {
            this.InitializeComponent();
            this.Activity = activity;
            // Kept in Tag so a handler of ActivitySelcteChanged, which receives the checkbox as
            // sender, can get the activity without a reference to this panel.
            this.chk_isSelect.Tag = activity;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Named elements are released on unload; look them up again when loaded once more.
            this.RestoreNamed(ref this.lbl_desc, "lbl_desc");
            this.RestoreNamed(ref this.lbl_type, "lbl_type");
            this.RestoreNamed(ref this.chk_isSelect, "chk_isSelect");
            this.RestoreNamed(ref this.grd_main, "grd_main");
            // Types 6 and 1 pick a localized caption from application resources; any other type
            // leaves lbl_type with the content it already has.
            if (this.Activity.type == 6) {
                this.lbl_type.Content=Application.Current.TryFindResource("str_Ordercoupon").ToString();  
            }
            else if (this.Activity.type == 1)
            {
                this.lbl_type.Content = Application.Current.TryFindResource("str_Consumercoupon").ToString();  
            }
            this.lbl_desc.Content = this.Activity.name;
        }

        private void RestoreNamed<T>(ref T field, string name) where T : class
        {
            // Only looks the element up when the field was cleared, so on the first load the
            // fields set by InitializeComponent are kept.
            if (field == null)
            {
                field = this.FindName(name) as T;
            }
        }

        private void Chk_IsSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from routing on to the containers of this panel.
            if (e != null)
            {
                e.Handled = true;
            }
            if (this.ActivitySelcteChanged != null)
            {
                this.ActivitySelcteChanged(sender, e);
            }
        }

        private void Chk_IsSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (this.ActivitySelcteChanged != null)
            {
                this.ActivitySelcteChanged(sender, e);
            }
        }

        private void UserControl_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // A press anywhere on the panel flips the checkbox, so the whole row works as its hit
            // area.
            if (this.chk_isSelect.IsChecked.Value)
            {
                this.chk_isSelect.IsChecked = false;
            }
            else
            {
                this.chk_isSelect.IsChecked = true;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the fields lets RestoreNamed find the elements again on the next
                // Loaded.
                this.lbl_desc = null;
                this.lbl_type = null;
                this.chk_isSelect = null;
                this.grd_main = null;
            }
            catch (Exception)
            {

            }
        }

        private void Chk_isSelect_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox chk = sender as CheckBox;
                if (chk != null)
                {
                    // The state is flipped here and the matching handler is called directly with
                    // the touch arguments, so subscribers receive a TouchEventArgs in this case.
                    if (chk.IsChecked.Value)
                    {
                        chk.IsChecked = false;
                        this.Chk_IsSelect_Unchecked(chk, e);
                    }
                    else
                    {
                        chk.IsChecked = true;
                        this.Chk_IsSelect_Checked(chk, e);
                    }
                }
            }
            catch (Exception)
            {
              
            }
        }
    }
}
