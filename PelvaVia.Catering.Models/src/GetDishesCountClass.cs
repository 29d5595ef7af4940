/*
 * Holds a count for one dish, keyed by RcId, DishesId and DishesType, and raises PropertyChanged
 * for WPF binding. Setting Count also sets IsView, so a bound element is collapsed at zero and
 * visible otherwise.
 */
using System.ComponentModel;
using System.Windows;

namespace PelvaVia.Catering.Models
{
    public class GetDishesCountClass : INotifyPropertyChanged
    {
        private double count;

        public event PropertyChangedEventHandler PropertyChanged;

        public int RcId { get; set; }

        public int DishesId { get; set; }

        public int DishesType { get; set; }

        public double Count
        {
            get { return this.count; }
            set
            {
                count = value;
                // The comparison is exact: only 0 collapses, while 0.5 or -1 both make IsView
                // Visible. The IsView change is raised before the Count change, and both fire even
                // when the value is unchanged.
                if (count == 0)
                {
                    IsView = Visibility.Collapsed;
                }
                else
                {
                    IsView = Visibility.Visible;
                }
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Count"));
            }
        }

        /// <summary>
        /// Starts Collapsed to match the initial count of 0.
        /// </summary>
        private Visibility isView = Visibility.Collapsed;

        public Visibility IsView
        {
            get { return isView; }
            set
            {
                isView = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsView"));
            }
        }
    }
}
