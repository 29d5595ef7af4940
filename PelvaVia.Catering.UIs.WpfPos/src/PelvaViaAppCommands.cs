/*
 * Builds a WPF RoutedUICommand bound to one keyboard shortcut and exposes it through the public
 * MyCommand field.
 */
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public class PelvaViaAppCommands
    {
        public RoutedUICommand MyCommand;

        public PelvaViaAppCommands(Key MyKeys, ModifierKeys MyKeyModifiers, string names)
        {
            var inputs = new InputGestureCollection();
            if (MyKeyModifiers == ModifierKeys.None)
            {
                inputs.Add(new KeyGesture(MyKeys));
            }
            else
            {
                inputs.Add(new KeyGesture(MyKeys, MyKeyModifiers));
            }
            // The one string supplies both the command's display text and its name, and the
            // gesture collection becomes its input gestures.
            MyCommand = new RoutedUICommand(names, names, typeof(MyAppCommands), inputs);
        }
    }
}
