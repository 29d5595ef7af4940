using System;
using System.Linq;
using System.Windows.Data;

namespace PelvaVia.Catering.UIs.WpfPos.Handover
{
    //需要继承IValueConverter,并且实现方法
    public class chackamountConverter : IValueConverter
    {
        /// <summary>
        /// 将源参数的值转成目标参数的值 (XAML设置时被调用)
        /// </summary>
        /// <param name="value">comes from the binding source</param>
        /// <param name="targetType">type of the binding target property</param>
        /// <param name="parameter">a parameter to use during the conversion</param>
        /// <param name="culture">the culture to use in the converter</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast only accepts a boxed double. A null value, or a boxed int or
            // decimal, throws here. Negative amounts show as blank, while zero still shows as "0".
            if ((double)value<0)
            {
                // An empty string rather than null, so the bound text clears and shows nothing.
                return string.Empty;
            }
            else {
                return value.ToString();
            }

        }

        /// <summary>
        /// 将值转换为源参数相同的值 (界面上使用的情况下,似乎不会调用此方法)
        /// </summary>
        /// <param name="value">comes from the binding source</param>
        /// <param name="targetType">type of the binding target property</param>
        /// <param name="parameter">a parameter to use during the conversion</param>
        /// <param name="culture">the culture to use in the converter</param>
        /// <returns>a converted value. 返回 System.Windows.DependencyProperty.UnsetValue，则不使用绑定引擎传递的值。 返回
        /// System.Windows.Data.Binding.DoNothing ，则不会将任何值传输到绑定目标</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always returns an empty string, whatever the input, so a two-way binding would write
            // "" back to the source.
            return "";
        }
    }
}
