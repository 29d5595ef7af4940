/*
 * Lets the user tick any number of weather entries in a dialog and confirm them. Once the window's
 * content is rendered, LoadWeatherList builds one styled check box per entry, four to a row. The
 * check, uncheck and touch handlers keep selectValue in step with the boxes. Confirm refuses an
 * empty selection and otherwise closes with DialogResult true. Cancel closes with false, and the
 * caller reads selectValue afterwards.
 */
namespace DayEnd
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.Models.Operate;

    public partial class WeatherSelectWindow : Window, IComponentConnector
    {
        private List<WeatherModel> weatherList = new List<WeatherModel>();
        /// <summary>
        /// Holds one entry per ticked box. The key is the box Tag (specialeventsNo) as a string,
        /// and the value is its Content text.
        /// </summary>
        public Dictionary<string, string> selectValue = new Dictionary<string, string>();

        public WeatherSelectWindow(List<WeatherModel> weathers)
        {
            this.InitializeComponent();
            this.weatherList = weathers;
            ContentRendered += new EventHandler(this.WeatherSelectWindow_ContentRendered);
        }

        private void WeatherSelectWindow_ContentRendered(object sender, EventArgs e)
        {
            this.LoadWeatherList();
        }

        private void LoadWeatherList()
        {
            try
            {
                // The first row is added before the loop. Each later row is added when a new group
                // of four begins.
                grid.RowDefinitions.Add(new RowDefinition());
                int row = 0;
                int column = 0;
                for (int i = 0; i < weatherList.Count; i++)
                {
                    // Every fourth box starts a new row. For example, with 9 entries, i = 4 and i
                    // = 8 wrap, giving rows 0, 1 and 2, with one box in the last row.
                    if ((i != 0) && ((i % 4) == 0))
                    {
                        column = 0;
                        row++;
                        grid.RowDefinitions.Add(new RowDefinition());
                    }
                    CheckBox box = new CheckBox();
                    box.Content = weatherList[i].specialeventsName;
                    box.Tag = weatherList[i].specialeventsNo;
                    box.Style = (Style)this.FindResource("cb_weather");
                    box.Checked += new RoutedEventHandler(this.Chbox_Checked);
                    box.Unchecked+=new RoutedEventHandler(this.Chbox_Unchecked);
                    box.TouchDown += new EventHandler<TouchEventArgs>(this.Chbox_TouchDown);
                    // A gap of 10 goes left of every box outside the first column and above every
                    // box outside the first row, so there is no outer gap at the top or left.
                    if ((row == 0) && (column == 0))
                    {
                        box.Margin = new Thickness(0, 0, 0, 0);
                    }
                    else if ((row == 0) && (column != 0))
                    {
                        box.Margin = new Thickness(10, 0, 0, 0);
                    }
                    else if ((row != 0) && (column == 0))
                    {
                        box.Margin = new Thickness(0, 10, 0, 0);
                    }
                    else if ((row != 0) && (column != 0))
                    {
                        box.Margin = new Thickness(10, 10, 0, 0);
                    }
                    grid.Children.Add(box);
                    Grid.SetColumn(box, column);
                    Grid.SetRow(box, row);
                    column++;
                }
            }
            catch (Exception e)
            {
                // Failures are logged under this class's name, and any boxes already added stay in
                // the grid.
                WebUtils.WriteLog(MethodInfo.GetCurrentMethod().DeclaringType.Name,
                    "LoadWeatherList出错:"+e.Source+e.InnerException+e.Message+e.StackTrace);
            }
        }

        /// <summary>
        /// Touch toggles the box by hand and marks the event handled. Setting IsChecked also raises
        /// Checked or Unchecked, so each handler runs twice per touch. The second run changes
        /// nothing, because of the duplicate check in Chbox_Checked and because Remove ignores a
        /// missing key.
        /// </summary>
        private void Chbox_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox box = sender as CheckBox;
                if (box != null)
                {
                    if (box.IsChecked.Value)
                    {
                        box.IsChecked = false;
                        Chbox_Unchecked(box, e);
                    }
                    else
                    {
                        box.IsChecked = true;
                        Chbox_Checked(box, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void Chbox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            selectValue.Remove((sender as CheckBox).Tag.ToString());
        }

        private void Chbox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            CheckBox box = sender as CheckBox;
          
            // The pair is added only when its key is absent, since Dictionary.Add throws on a
            // repeated key.
            var keys = from s in selectValue where s.Key == box.Tag.ToString()  
                       select s;
            if (keys.Count()==0)
                selectValue.Add(box.Tag.ToString(), box.Content.ToString());
        }

        private void EndDayquxiao_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            base.DialogResult = false;
            base.Close();
        }

        private void EndDayqueding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // With no selection, a toast shows a message looked up by resource key, and the dialog
            // stays open.
            if (selectValue.Count <= 0)
            {
                PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(this.getEndDay,   Application.Current.TryFindResource("m_202102220949").ToString() ).show();
                return;
            }
          
            base.DialogResult = true;
            base.Close();
        }
    }
}
