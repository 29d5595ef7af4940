using System;
using System.Windows;

namespace CustomizeKeys
{
    /// <summary>
    /// 离开前是否保存: asks whether the edited shortcuts are saved before leaving. Save reports 0,
    /// leave without saving reports 1 (both close with DialogResult true); Cancel closes with
    /// false and reports nothing.
    /// </summary>
    public partial class TipsWindow : Window
    {
        public event Action<int> OnSuccessed;

        public TipsWindow()
        {
            InitializeComponent();
            // A brush of its own (not frozen), so the caller can set its Opacity.
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        }

        private void Choose(int winType)
        {
            if (OnSuccessed != null)
            {
                OnSuccessed(winType);
            }
            DialogResult = true;
            Close();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Choose(0);
        }

        private void BtnNoSave_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Choose(1);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            DialogResult = false;
            Close();
        }
    }
}
