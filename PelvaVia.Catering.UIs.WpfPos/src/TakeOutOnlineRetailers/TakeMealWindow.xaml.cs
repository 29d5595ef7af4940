/*
 * Lets the user pick a time from 10 to 60 minutes with six radio buttons and reports it through
 * OnSuccessed. LoadInfo builds the buttons, and rdoBtnTime_Checked stores the picked value in
 * minutes. Each of the two buttons raises the event first, then sets DialogResult and closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers {
    public partial class TakeMealWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        public delegate void OnSuccessHandler(int minute);
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Holds the last picked value. It stays 0 if nothing was picked, so confirming without a
        /// choice reports 0, the same value that cancel sends.
        /// </summary>
        int minutes;
        public TakeMealWindow() {
            InitializeComponent();
            LoadInfo();
        }
        void LoadInfo() {
            try {
                List<RadioButton> timeButtons = new List<RadioButton>();
                gdTime.Children.Clear();
                for (int i = 1; i <= 6; i++) {
                    // Tags run 10, 20 … 60; the click handler reads the tag back as the picked
                    // minutes.
                    int minute = i * 10;
                    RadioButton rb = new RadioButton();
                    rb.Tag = minute;
                    rb.Style = (Style)FindResource("rdoBtnTakeawayChoice");
                    rb.Content = string.Format(Application.Current.TryFindResource("str_MinutesLater").ToString(), minute);
                    rb.Click += rdoBtnTime_Checked;
                    // Mouse clicks and touch-downs both go to the same handler, which sets
                    // IsChecked itself.
                    rb.TouchDown += rdoBtnTime_Checked;
                    rb.Margin = new Thickness(0, 0, 10, 10);
                    timeButtons.Add(rb);
                }
                // Places the buttons in a 2 by 3 grid at index row * 3 + column; for example, row
                // 1, column 2 is index 5, the 60-minute button.
                for (int row = 0; row < 2; row++) {
                    for (int column = 0; column < 3; column++) {
                        RadioButton rb = timeButtons[row * 3 + column];
                        Grid.SetRow(rb, row);
                        Grid.SetColumn(rb, column);
                        gdTime.Children.Add(rb);
                    }
                }
            }
            catch (Exception ex) {
                BasicsStaticInformationClass.WriteLog("LoadInfo出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void rdoBtnTime_Checked(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            try {
                RadioButton rb = sender as RadioButton;
                rb.IsChecked = true;
                minutes = Convert.ToInt32(rb.Tag);
            }
            catch (Exception ex) {
                BasicsStaticInformationClass.WriteLog("rdoBtnTime_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            // Cancel reports 0 through the event before the dialog closes with false.
            OnSuccessed(0);
            DialogResult = false;
            Close();
        }
        private void queding_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            OnSuccessed(minutes);
            DialogResult = true;
            Close();
        }
    }
}
