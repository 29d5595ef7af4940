/*
 * FinalStatementModel holds up to three texts plus drawing flags (IsLine, IsDrawTopLine, IsBold),
 * a column span, a control name, a row flag and a colour string. FinalStatementViewModel exposes a
 * list of these and raises PropertyChanged when the list is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PelvaVia.Catering.Models
{
    public class FinalStatementModel
    {
        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public string Text3 { get; set; }
        /// <summary>
        /// 是否绘制线条
        /// </summary>
        public bool IsLine { get; set; }
        /// <summary>
        /// 是否绘制上框线
        /// </summary>
        public bool IsDrawTopLine { get; set; }

        public bool IsBold { get; set; }

        public int ColumnSpan { get; set; }

        public string ControlName { get; set; }

        public bool IsTxtRow { get; set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        private string _ForegroundString = "#444444";
        public string ForegroundString
        {
            get { return _ForegroundString; }
            set { _ForegroundString = value; }
        }
    }


    public class FinalStatementViewModel : INotifyPropertyChanged
    {
        private List<FinalStatementModel> _finalStatementList;
        public List<FinalStatementModel> FinalStatementList
        {
            get { return _finalStatementList; }
            // Raises the event on every assignment, even when the same list is assigned again.
            // Adding or removing items inside the list raises nothing, because List<T> sends no
            // change notifications.
            set { _finalStatementList = value; NotifyPropertyChanged("FinalStatementList"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string PropertyName)
        {
            // With no subscribers the event is null and the call is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }
}
