/*
 * Turns one key, with or without modifier keys, into a WPF RoutedUICommand exposed through the
 * public MyCommand field.
 */
using System.Windows.Input;
namespace PelvaVia.Catering.UIs.WpfPos
{
    public class MyAppCommands
    {
        public RoutedUICommand MyCommand;
        private InputGestureCollection inputs;
        public MyAppCommands(Key MyKeys, ModifierKeys MyKeyModifiers, string names)
        {
            inputs = new InputGestureCollection();
            // With ModifierKeys.None, the key-only KeyGesture constructor is used; otherwise the
            // key and modifiers form one gesture.
            if (MyKeyModifiers == ModifierKeys.None)
                inputs.Add(new KeyGesture(MyKeys));
            else
                inputs.Add(new KeyGesture(MyKeys, MyKeyModifiers));
            MyCommand = new RoutedUICommand(names, names, typeof(MyAppCommands), inputs);
        }
    }
}   
