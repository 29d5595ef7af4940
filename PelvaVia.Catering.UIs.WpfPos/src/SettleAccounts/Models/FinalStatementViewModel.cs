/*
 * Wraps a list of FinalStatementModel for data binding and raises PropertyChanged only when the
 * whole list is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models
{
    public class FinalStatementViewModel : INotifyPropertyChanged
    {
        private List<FinalStatementModel> _finalStatementList;
        public List<FinalStatementModel> FinalStatementList
        {
            get { return _finalStatementList; }
            // Adding to or removing from the current List raises no notification; bound views
            // refresh only when a new list is assigned.
            set { _finalStatementList = value; NotifyPropertyChanged("FinalStatementList"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String PropertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }
    }
}
