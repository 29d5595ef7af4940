/*
 * Fills the reminder control with a table number and a timeout. Zero or positive timeouts get one
 * message pair, and negative ones get another pair with the value shown without its sign.
 */
using System;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.TimeoutReminderPopup
{
    public partial class TimeoutReminder : UserControl
    {
        public TimeoutReminder(string tableNo, int timeout)
        {
            InitializeComponent();
            // Zero takes this first branch; for -5 the else branch shows "5" with the second
            // message pair.
            if (timeout >= 0)
            {
                runTableNo.Text = tableNo;
                runTimeout.Text = timeout.ToString();
                runMsg1.Text = App.Current.TryFindResource("str_ReminderOfOrderArrivalMessage").ToString();
                runMsg2.Text = App.Current.TryFindResource("str_ReminderOfOrderArrivalMessage1").ToString();
            }
            else
            {
                runTableNo.Text = tableNo;
                runTimeout.Text = Math.Abs(timeout).ToString();
                runMsg1.Text = App.Current.TryFindResource("str_ReminderOfOrderArrivalMessage2").ToString();
                runMsg2.Text = App.Current.TryFindResource("str_ReminderOfOrderArrivalMessage3").ToString();
            }
        }
    }
}
