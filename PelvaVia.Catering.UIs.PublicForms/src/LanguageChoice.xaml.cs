/*
 * Presents a dialog that lists languages from BasicDataService as radio buttons, preselects the
 * one matching the id passed in, and reports the choice through OnSuccessed. Confirm raises the
 * event with the checked button's languageid and closes with true, while cancel raises it with 0
 * and closes with false. The event is raised without a null check, so a subscriber must be
 * attached before either button is clicked.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.BasicData;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// LanguageChoice.xaml 的交互逻辑
    /// </summary>
    public partial class LanguageChoice : Window
    {
        private int preprintlanguage;
        public LanguageChoice(int preprintlanguage)
        {
            this.InitializeComponent();
            this.preprintlanguage = preprintlanguage;
        }
        public delegate void OnSuccessHandler(int languageid);
        public event OnSuccessHandler OnSuccessed;

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // If no button is checked, nothing is raised and the window stays open.
            if (gdWPLanguage.Children.Count > 0)
            {
                foreach (object item in gdWPLanguage.Children)
                {
                    if (item is RadioButton)
                    {
                        var radiobtn = item as RadioButton;
                        if (radiobtn.IsChecked == true)
                        {
                            // Tag holds the languageid set in Window_Loaded, converted back to int
                            // for the subscriber.
                            OnSuccessed(Convert.ToInt32(radiobtn.Tag));
                            this.DialogResult = true;
                            this.Close();
                            break;
                        }
                    }
                }
            }
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // 0 is what subscribers receive on cancel.
            OnSuccessed(0);
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a repeated Loaded from adding duplicate buttons.
            gdWPLanguage.Children.Clear();

            //获取语言基础信息
            ApiModel<GetLanguageInfo> languageApiModel = new BasicDataService().GetLanguageBase(true);
            // A failed call, a non-zero code or an empty list leaves the panel empty, so confirm
            // then does nothing.
            if (languageApiModel != null && languageApiModel.code == "0")
            {
                if (languageApiModel.list != null && languageApiModel.list.Count > 0)
                {
                    List<GetLanguageInfo> languageList = languageApiModel.list;
                    if (languageList.Count > 0)
                    {
                        for (int i = 0; i < languageList.Count; i++)
                        {
                            RadioButton rbtn = new RadioButton();
                            rbtn.Content = languageList[i].langname;
                            rbtn.Tag = languageList[i].languageid;
                            rbtn.FontSize = 20;
                            rbtn.HorizontalContentAlignment = HorizontalAlignment.Center;
                            rbtn.Style = (Style)this.FindResource("RadioButtonLanguage");
                            // If no language matches preprintlanguage, nothing is preselected and
                            // the user must pick one before confirm has any effect.
                            if (languageList[i].languageid == preprintlanguage)
                            {
                                rbtn.IsChecked = true;
                            }
                            this.gdWPLanguage.Children.Add(rbtn);
                        }
                    }
                }
            }
        }
    }
}
