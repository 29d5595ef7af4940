/*
 * Shows and wires the shortcut keys for four ordering functions, numbered 2004, 2002, 2006 and
 * 2003. The constructor calls bind, which reads the quick-key list from APICommons.UserQuickkeys,
 * shows each key as a caption and tags the matching touch label with a ShortcutsModel that is also
 * kept in others. Releasing the mouse on a touch label hands its model and the whole list to
 * CKSetWindow.SetShortcutsKeyboard. PreRelieveShortcuts and CancelPreRelieveShortcuts switch a
 * caption between the customise prompt and the key text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls
{
    /// <summary>
    /// CKUnOrder.xaml 的交互逻辑
    /// </summary>
    public partial class CKUnOrder : UserControl, ICKUserControl
    {
        /// <summary>
        /// The four models built by bind, passed with every click together with the clicked model.
        /// </summary>
        private List<ShortcutsModel> others;

        private List<PelvaVia.Catering.Models.Returns.GetUserQuickKeysReturn> userkeys;
        public CKUnOrder()
        {
            InitializeComponent();
            // 取菜品快捷键配置信息
            bind();

            // All four touch labels share one handler, which fires on button release despite its
            // name and tells the labels apart by their Tag.
            this.touchTop1DCY.MouseLeftButtonUp += new MouseButtonEventHandler(touchFuncButton_MouseLeftButtonDown);
            this.touchTop3DXD.MouseLeftButtonUp += new MouseButtonEventHandler(touchFuncButton_MouseLeftButtonDown);
            this.touchBottomOrderButton.MouseLeftButtonUp += new MouseButtonEventHandler(touchFuncButton_MouseLeftButtonDown);
            this.touchBottomRemarkButton.MouseLeftButtonUp += new MouseButtonEventHandler(touchFuncButton_MouseLeftButtonDown);
        }

        private void bind() {
            userkeys = APICommons.UserQuickkeys;
            if (userkeys == null)
            {
                // With no quick-key list, the captions keep their XAML content and neither the
                // Tags nor others are set.
                return;
            }
            // A key stays empty when its function number has no entry, and the first entry wins if
            // numbers repeat. For example, with no pvno 2006 entry, key5 stays empty and ckTop3DXD
            // shows the customise prompt.
            string key2 = string.Empty, key3 = string.Empty, key5 = string.Empty, key6 = string.Empty;
            if (userkeys.Where(o => o.pvno == "2004").FirstOrDefault() != null)
            {
                key2 = userkeys.Where(o => o.pvno == "2004").FirstOrDefault().quickkeys;
            }
            if (userkeys.Where(o => o.pvno == "2002").FirstOrDefault() != null)
            {
                key3 = userkeys.Where(o => o.pvno == "2002").FirstOrDefault().quickkeys;
            }
            if (userkeys.Where(o => o.pvno == "2006").FirstOrDefault() != null)
            {
                key5 = userkeys.Where(o => o.pvno == "2006").FirstOrDefault().quickkeys;
            }
            if (userkeys.Where(o => o.pvno == "2003").FirstOrDefault() != null)
            {
                key6 = userkeys.Where(o => o.pvno == "2003").FirstOrDefault().quickkeys;
            }
            this.ckTop1DCY.Content = cks(key2);
            this.ckTop3DXD.Content = cks(key5);
            this.ckBottomOrderButton.Content = cks(key6);
            this.ckBottomRemarkButton.Content = cks(key3);

            //之外数据为设置快捷键界面所用

            others = new List<ShortcutsModel>();
            var one = new ShortcutsModel { FuncNo = "2004", KeyName = key2, lbRemarkName = this.ckTop1DCY };

            var two = new ShortcutsModel { FuncNo = "2002", KeyName = key3, lbRemarkName = this.ckBottomRemarkButton };
            var three = new ShortcutsModel { FuncNo = "2003", KeyName = key6, lbRemarkName = this.ckBottomOrderButton };

            var five = new ShortcutsModel { FuncNo = "2006", KeyName = key5, lbRemarkName = this.ckTop3DXD };

            this.touchTop1DCY.Tag = one;
            this.touchBottomRemarkButton.Tag = two;
            this.touchBottomOrderButton.Tag = three;
            this.touchTop3DXD.Tag = five;

            this.others.Add(one);

            this.others.Add(two);
            this.others.Add(three);
            this.others.Add(five);
        }

        private void touchFuncButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CKSetWindow.SetShortcutsKeyboard != null)
            {
                // The Tag holds the model that bind stored for this touch label.
                var shortcutsModel = (sender as Label).Tag as ShortcutsModel;
                CKSetWindow.SetShortcutsKeyboard(shortcutsModel, others);
            }
        }

        public void PreRelieveShortcuts(ShortcutsModel model)
        {
            model.lbRemarkName.Content = App.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
        }

        public void CancelPreRelieveShortcuts(ShortcutsModel model)
        {
            // Reformats the stored key after a cancelled clear, passing it through
            // CKConverter.ToSymbol first, whereas bind formats the raw quickkeys text.
            model.lbRemarkName.Content = cks(CKConverter.ToSymbol(model.KeyName));
        }

        /// <summary>
        /// A null or empty k gives the customise prompt; otherwise the str_Shortcutkey0 resource is
        /// formatted with k as argument 0, so k "F2" fills that slot with F2.
        /// </summary>
        string cks(string k)
        {
            if (string.IsNullOrEmpty(k))
            {
                return App.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
            else
            {
                return string.Format(App.Current.TryFindResource("str_Shortcutkey0").ToString(), k);
            }
        }
        #region
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops both lists on unload; the empty catch swallows any exception.
                others = null;
                userkeys = null;
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
