/*
 * Fills a kitchen print template with one dish. LoadInfo is called by the constructor and can be
 * called again; it writes name and quantity, and shows the remark and practice lines only when
 * they hold text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;

//功能：厨打模板
namespace PelvaVia.Catering.WpfControls 
{
	public partial class PrintVegetablesInfo : UserControl
	{
		#region

		public PrintVegetablesInfo(DishesData dishesData)
		{
			InitializeComponent(); 
			LoadInfo(dishesData);
		}
		/// <summary>
		/// 加载信息
		/// </summary>
		public void LoadInfo(DishesData dishesData)
		{
			try
			{
				// A null dishesData leaves the labels untouched; any exception is swallowed.
				if (dishesData != null)
				{
					
					
					lblVegetableName.Text = dishesData.dishesname;                    
					// Count and unit name are joined with no separator.
					lblQuantity.Content = dishesData.count + dishesData.dnname;

					if (!string.IsNullOrEmpty(dishesData.remark))
					{
                        lblNote.Visibility = Visibility.Visible;
						lblNote.Text = dishesData.remark;
					}
					else
					{
                        lblNote.Visibility = Visibility.Collapsed; 
					}

                    if (!string.IsNullOrEmpty(dishesData.practiceName))
                    {
                        lblPractice.Visibility = Visibility.Visible;
                        lblPractice.Text = dishesData.practiceName;
                    }
                    else
                    {
                        lblPractice.Visibility = Visibility.Collapsed;
                    }
           
				}
			}catch(Exception)
			{
				
			}
		}
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			 
		}

		#endregion
	}
}
