/*
 * Holds a list of row objects and raises a property-changed notification when the whole list is
 * replaced. Each row has three text cells and flags for line, bold, column span and text row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelvaVia.Catering.Models.Requests
{
    public class FinalBillInfoView: INotifyPropertyChanged
    {
        private List<FinalBillInfo> _finalBillInfoList;
        public List<FinalBillInfo> FinalBillInfoList
        {
            get
            {
                return _finalBillInfoList;
            }
            set
            {
                _finalBillInfoList = value;
                // Only assigning a new list notifies; adding to or removing from the current list
                // raises nothing.
                NotifyPropertyChanged("FinalBillInfoList");
            }
        }

        #region INotifyPropertyChanged成员
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string PropertyName)
        {
            // With no subscribers attached, the event is not raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
        #endregion
    }
    public class FinalBillInfo
    {

        public string T1 { get; set; }

        public string T2 { get; set; }

        public string T3 { get; set; }

        public bool IsLine { get; set; }

        public bool IsBold { get; set; }

        /// <summary>
        /// Defaults to 0 when not set.
        /// </summary>
        public int ColumnSpan { get; set; }


        public bool IsTxtRow { get; set; }
    }

}
