/*
 * Shows how many takeout orders were passed in by writing the list's count to txtBcount, and keeps
 * the list in a field.
 */
using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// TakeOutFoodMessageControl.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodMessageControl : UserControl
    {
        List<setwaimaiorderReturnsClass> waimaiorderReturnslist = new List<setwaimaiorderReturnsClass>();
        public TakeOutFoodMessageControl(List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist)
        {
            InitializeComponent();
            // The caller's list replaces the empty initial list, and a null argument fails at
            // Count below.
            waimaiorderReturnslist = setwaimaiorderReturnslist;
            txtBcount.Text = waimaiorderReturnslist.Count.ToString();
        }
    }
}
