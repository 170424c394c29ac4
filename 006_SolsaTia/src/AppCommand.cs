using System.Windows.Input;

namespace SolsaTia
{
    /// <summary>
    /// The main window's own commands (bound by App to the main view model): Exit (Alt+F4) and Save (Ctrl+S).
    /// </summary>
    internal class AppCommand
    {
        public static RoutedUICommand Exit { get; } = new RoutedUICommand(Properties.Resources.AppCommand_AppCommand_Exit, "Exit", typeof(AppCommand), new InputGestureCollection() { new KeyGesture(Key.F4, ModifierKeys.Alt, "Alt+F4") });

        public static RoutedUICommand Save { get; } = new RoutedUICommand("Save", "Save", typeof(AppCommand), new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl-S") });
    }
}
