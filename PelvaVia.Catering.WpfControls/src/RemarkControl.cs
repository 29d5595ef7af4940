/*
 * Displays one remark. RemarkControl_Load puts the remark's name in txtRemarkName and keeps its
 * remarkid in that element's Tag, and unloading drops the references to the named elements.
 */
namespace PelvaVia.Catering.WpfControls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using PelvaVia.Catering.Models;
    /// <summary>
    /// 备注组件 的交互逻辑
    /// </summary>
    public partial class RemarkControl : UserControl {
        public RemarkClass remarkclass;

        public RemarkControl() {
            InitializeComponent();
        }

        public RemarkControl(RemarkClass remarkclass) {
            InitializeComponent();
            RemarkControl_Load(remarkclass);
        }

        /// <summary>
        /// 备注标签载入
        /// </summary>
        /// <param name="remarkclass"></param>
        public void RemarkControl_Load(RemarkClass remarkclass) {
            this.txtRemarkName.Tag = remarkclass.remarkid;
            this.txtRemarkName.Text = remarkclass.remarkname;
        }

        /// <summary>
        /// 非同一页面的暂时不缓存，退出时就挂起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            try {
                // After this runs, RemarkControl_Load must not be called on the same instance,
                // because it writes to txtRemarkName, which is now null.
                bdRemark = null;
                remarkclass = null;
                txtRemarkName = null;
            }
            catch (Exception ex) {
            }
        }
    }
}
