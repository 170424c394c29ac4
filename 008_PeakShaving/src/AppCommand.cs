/*
 * Defines two routed UI commands, Exit bound to Alt+F4 and Save bound to Ctrl+S, which any window
 * can handle through command bindings.
 */
using System.Windows.Input;

namespace PeakShaving
{
    internal class AppCommand
    {
        public static RoutedUICommand Exit { get; } = new RoutedUICommand("Exit", "Exit", typeof(AppCommand), new InputGestureCollection() { new KeyGesture(Key.F4, ModifierKeys.Alt, "Alt+F4") });

        public static RoutedUICommand Save { get; } = new RoutedUICommand("Save", "Save", typeof(AppCommand), new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl-S") });
    }
}
