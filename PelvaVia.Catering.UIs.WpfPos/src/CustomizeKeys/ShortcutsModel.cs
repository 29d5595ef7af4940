/*
 * Carries one function's number, its assigned key name and the labels that show them; it derives
 * from EventArgs.
 */
using System;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys
{
    public class ShortcutsModel : EventArgs
    {
        public string FuncNo { get; set; }

        public string KeyName { get; set; }

        public Label lbKeyName { get; set; }

        public Label lbRemarkName { get; set; }
    }
}
