/*
 * Lets the user pick a print language in a modal window. On load, it fills the gdWPLanguage panel
 * with one radio button per entry of the language list and pre-checks the button whose id equals
 * the value passed to the constructor. Confirming reports the checked button's id through
 * OnSuccessed, while cancelling reports 0. Both buttons raise the event directly, so subscribers
 * should attach to OnSuccessed before the window is shown.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using PelvaVia.Catering.Models.Requests;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// LanguageChoice 用于打印語言選擇
    /// </summary>
    public partial class LanguageChoice : Window
    {
        /// <summary>
        /// Language id to pre-select when the buttons are built in Window_Loaded; if no listed id
        /// matches it, no button starts checked.
        /// </summary>
        private int preprintlanguage;
        public event OnSuccessHandler OnSuccessed;
        public delegate void OnSuccessHandler(int languageid);
        public LanguageChoice(int preprintlanguage)
        {
            InitializeComponent();

            this.preprintlanguage = preprintlanguage;
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            if (gdWPLanguage.Children.Count > 0)
            {
                foreach (var item in gdWPLanguage.Children)
                {
                    if (item is RadioButton)
                    {
                        RadioButton rd = item as RadioButton;

                        // Only the first checked radio button counts; if none is checked, the loop
                        // ends without closing and the window stays open.
                        if (rd.IsChecked == true)
                        {
                            // Tag holds the languageid set in Window_Loaded, so the subscriber
                            // receives the id rather than the displayed name.
                            OnSuccessed(Convert.ToInt32(rd.Tag));
                            this.DialogResult = true;
                            this.Close();
                            return;
                        }

                    }
                }
            }
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // 0 tells subscribers the choice was cancelled, matching the false DialogResult that
            // follows.
            OnSuccessed(0);
            this.DialogResult = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared before building so the panel holds only buttons for the current language
            // list.
            gdWPLanguage.Children.Clear();
            List<GetLanguageInfo> languageList = BasicsStaticInformationClass.GetLanguageList();
            if (languageList.Count > 0)
            {
                for (int i = 0; i < languageList.Count; i++)
                {
                    RadioButton buttonAmount = new RadioButton();
                    buttonAmount.Content = languageList[i].langname;
                    // Stored on the button so the confirm handler can recover the id from the
                    // checked button alone.
                    buttonAmount.Tag = languageList[i].languageid;
                    buttonAmount.FontSize = 20;
                    buttonAmount.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    buttonAmount.Style = (Style)this.FindResource("RadioButtonLanguage");
                    if (languageList[i].languageid == preprintlanguage)
                    {
                        buttonAmount.IsChecked = true;
                    }
                    gdWPLanguage.Children.Add(buttonAmount);
                }
            }
        }
    }
}
