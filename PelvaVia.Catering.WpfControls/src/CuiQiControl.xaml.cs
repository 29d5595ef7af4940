/*
 * Shows one remark entry from a RemarkClass, with its id kept in the text block's Tag and its name
 * as the visible text. Unloaded clears the element and field references.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CuiQiControl.xaml 的交互逻辑
    /// </summary>
    public partial class CuiQiControl : UserControl
    {

        public PelvaVia.Catering.Models.RemarkClass remarkclass = null;
        public CuiQiControl(PelvaVia.Catering.Models.RemarkClass remarkclass)
        {
            InitializeComponent();

            // The constructor's parameter shares its name with the public field, so only the text
            // block is filled here.
            RemarkControl_Load(remarkclass);
        }

        public void RemarkControl_Load(PelvaVia.Catering.Models.RemarkClass remarkclass)
        {
            // The id is stored in Tag so handlers can read it back from the text block.
            this.txtDishName.Tag = remarkclass.remarkid;
            this.txtDishName.Text = remarkclass.remarkname;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)//UserControl实例释放事件
        {
            try
            {
                // Exceptions during cleanup are ignored.
                bdCuiQi = null;
                remarkclass = null;
                txtDishName = null;
            }
            catch (Exception)
            {
            }
        }

    }
}
