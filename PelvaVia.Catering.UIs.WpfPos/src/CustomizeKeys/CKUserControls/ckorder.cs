/*
 * Shows seven customisable shortcut entries, for function numbers 3001 to 3007, and passes clicks
 * on to the shortcut-setting window. The constructor calls bind, which reads the user's saved
 * quick keys from APICommons.UserQuickkeys. For each function, bind picks the key by matching
 * pvno, writes a caption into the matching ck label, and attaches a ShortcutsModel to the matching
 * touch label's Tag; it also collects all seven models in others. A click on a touch label hands
 * its model and the whole list to CKSetWindow.SetShortcutsKeyboard. PreRelieveShortcuts and
 * CancelPreRelieveShortcuts then reset or restore a model's caption.
 */
using PelvaVia.Catering.Models.Returns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls
{
    /// <summary>
    /// CKOrder.xaml 的交互逻辑
    /// </summary>
    public partial class CKOrder : UserControl, ICKUserControl
    {
        /// <summary>
        /// The seven models built by bind, in order 3001 to 3007, handed to SetShortcutsKeyboard
        /// with the clicked one; stays null when no user keys were loaded.
        /// </summary>
        private List<ShortcutsModel> others;

        /// <summary>
        /// Reference to the shared APICommons.UserQuickkeys list, taken in bind.
        /// </summary>
        private List<GetUserQuickKeysReturn> userkeys;

        public CKOrder()
        {
            InitializeComponent();


            // Captions and Tags are filled here first; the handlers attached below read the Tag
            // only when a label is clicked.
            bind();

            #region 基础功能
            // The handler is attached to MouseLeftButtonUp, so it runs when the button is
            // released.
            touch3001CQ.MouseLeftButtonUp += this.touchFuncButton_MouseLeftButtonDown;
            touch3002TC.MouseLeftButtonUp += this.touchFuncButton_MouseLeftButtonDown;
            touch3003ZC.MouseLeftButtonUp += this.touchFuncButton_MouseLeftButtonDown;
            touch3004HZ.MouseLeftButtonUp += this.touchFuncButton_MouseLeftButtonDown;
            touch3005YJ.MouseLeftButtonUp += this.touchFuncButton_MouseLeftButtonDown;
            touch3006JZ.MouseLeftButtonUp += this.touchFuncButton_MouseLeftButtonDown;
            touch3007DYKHD.MouseLeftButtonUp += this.touchFuncButton_MouseLeftButtonDown;
            #endregion

        }

        private void touchFuncButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With no SetShortcutsKeyboard assigned, clicks do nothing.
            if (CKSetWindow.SetShortcutsKeyboard != null)
            {
                // The Tag that bind set supplies the model for the clicked function.
                var model = (sender as Label).Tag as ShortcutsModel;
                CKSetWindow.SetShortcutsKeyboard(model, others);
            }
        }

        public void PreRelieveShortcuts(ShortcutsModel model)
        {
            // Shows the prompt caption whatever KeyName the model holds.
            model.lbRemarkName.Content = System.Windows.Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
        }

        public void CancelPreRelieveShortcuts(ShortcutsModel model)
        {
            // Restores the caption from KeyName, formatting the key through CKConverter.ToSymbol;
            // a null or empty key gets the prompt instead.
            if (!string.IsNullOrEmpty(model.KeyName))
            {
                model.lbRemarkName.Content = string.Format(System.Windows.Application.Current.TryFindResource("str_Shortcutkey0").ToString(), CKConverter.ToSymbol(model.KeyName));
            }
            else
            {
                model.lbRemarkName.Content = System.Windows.Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
        }

        private void bind()
        {
           userkeys = APICommons.UserQuickkeys;

            // When no keys are loaded, the XAML captions stay, Tags stay unset and others stays
            // null.
            if (userkeys == null) return;

            // Every key starts empty, so a function with no saved entry shows the prompt.
            var key3001 = string.Empty;
            var key3002 = string.Empty;
            var key3003 = string.Empty;
            var key3004 = string.Empty;
            var key3005 = string.Empty;
            var key3006 = string.Empty;
            var key3007 = string.Empty;

            #region 基础功能
            // FirstOrDefault means the first entry wins when several share a pvno; with none, the
            // key stays empty. Example: an entry with pvno "3004" and quickkeys "F4" makes key3004
            // "F4".
            var userKey3001 = userkeys.Where(o => o.pvno == "3001").FirstOrDefault();
            if (userKey3001 != null)
            {
                key3001 = userKey3001.quickkeys;
            }
            var userKey3002 = userkeys.Where(o => o.pvno == "3002").FirstOrDefault();
            if (userKey3002 != null)
            {
                key3002 = userKey3002.quickkeys;
            }
            var userKey3003 = userkeys.Where(o => o.pvno == "3003").FirstOrDefault();
            if (userKey3003 != null)
            {
                key3003 = userKey3003.quickkeys;
            }
            var userKey3004 = userkeys.Where(o => o.pvno == "3004").FirstOrDefault();
            if (userKey3004 != null)
            {
                key3004 = userKey3004.quickkeys;
            }
            var userKey3005 = userkeys.Where(o => o.pvno == "3005").FirstOrDefault();
            if (userKey3005 != null)
            {
                key3005 = userKey3005.quickkeys;
            }
            var userKey3006 = userkeys.Where(o => o.pvno == "3006").FirstOrDefault();
            if (userKey3006 != null)
            {
                key3006 = userKey3006.quickkeys;
            }
            var userKey3007 = userkeys.Where(o => o.pvno == "3007").FirstOrDefault();
            if (userKey3007 != null)
            {
                key3007 = userKey3007.quickkeys;
            }

            // Here the raw key string is formatted, without ToSymbol.
            ck3001CQ.Content =cks(key3001);
            ck3002TC.Content = cks(key3002);
            ck3003ZC.Content = cks(key3003);
            ck3004HZ.Content = cks(key3004);
            ck3005YJ.Content = cks(key3005);
            ck3006JZ.Content = cks(key3006);
            ck3007DYKHD.Content = cks(key3007);

            #endregion


            // A new list is built on each bind.
            others = new List<ShortcutsModel>();
            // Each model ties a function number and key to its caption label, so later calls can
            // rewrite that caption.
            ShortcutsModel model1 = new ShortcutsModel() { FuncNo = "3001", KeyName = key3001, lbRemarkName = ck3001CQ };
            ShortcutsModel model2 = new ShortcutsModel() { FuncNo = "3002", KeyName = key3002, lbRemarkName = ck3002TC };
            ShortcutsModel model3 = new ShortcutsModel() { FuncNo = "3003", KeyName = key3003, lbRemarkName = ck3003ZC };
            ShortcutsModel model4 = new ShortcutsModel() { FuncNo = "3004", KeyName = key3004, lbRemarkName = ck3004HZ };
            ShortcutsModel model5 = new ShortcutsModel() { FuncNo = "3005", KeyName = key3005, lbRemarkName = ck3005YJ };
            ShortcutsModel model6 = new ShortcutsModel() { FuncNo = "3006", KeyName = key3006, lbRemarkName = ck3006JZ };
            ShortcutsModel model7 = new ShortcutsModel() { FuncNo = "3007", KeyName = key3007, lbRemarkName = ck3007DYKHD };

            

            // The click handler reads these Tags to find the model for the clicked label.
            touch3001CQ.Tag = model1;
            touch3002TC.Tag = model2;
            touch3003ZC.Tag = model3;
            touch3004HZ.Tag = model4;
            touch3005YJ.Tag = model5;
            touch3006JZ.Tag = model6;
            touch3007DYKHD.Tag = model7;


            others.Add(model1);
            others.Add(model2);
            others.Add(model3);
            others.Add(model4);
            others.Add(model5);
            others.Add(model6);
            others.Add(model7);

        }

        /// <summary>
        /// Null or empty gives the prompt resource; otherwise the key is the only argument to the
        /// str_Shortcutkey0 format.
        /// </summary>
        private string cks(string k) {
            if (string.IsNullOrEmpty(k))
            {
                return System.Windows.Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
            else
            {
               return string.Format(System.Windows.Application.Current.TryFindResource("str_Shortcutkey0").ToString(), k);
            }
        }

        /// <summary>
        /// 卸载，释放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops both list references when the control unloads.
                others = null;
                userkeys = null;

            }
            catch (Exception)
            {
            }
        }
    }
}
