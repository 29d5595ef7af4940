/*
 * Holds a count for one category, keyed by ParentId and RcId, with change notification for WPF
 * binding. Assigning Count drives IsView: exactly 0 gives Collapsed, anything else gives Visible.
 */
using System.ComponentModel;
using System.Windows;

namespace PelvaVia.Catering.Models
{
    public class GetDishesTypeCountClass : INotifyPropertyChanged
    {
        private double count;

        public event PropertyChangedEventHandler PropertyChanged;

        public int ParentId { get; set; }

        public int RcId { get; set; }

        public double Count
        {
            get { return this.count; }
            set
            {
                count = value;
                // Example: Count = 3 makes IsView Visible, and a later Count = 0 collapses it.
                // Setting IsView directly leaves Count alone, so the two can disagree until Count
                // is next assigned.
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
        /// Starts Collapsed, consistent with count starting at 0.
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
