/*
 * Defines two shared routed UI commands, Exit on Alt+F4 and Save on Ctrl+S. The static constructor
 * creates them once, before either property is first read, so views can bind to them and to their
 * key gestures.
 */
using System.Windows.Input;

namespace TariffBuilder
{
    /// <summary>
    ///     Define some shortcuts
    /// </summary>
    internal class AppCommand
    {
        #region Constructor

        static AppCommand()
        {
            // The third KeyGesture argument is only the display text for the shortcut.
            Exit = new RoutedUICommand("Exit", "Exit", typeof(AppCommand),
                new InputGestureCollection
                {
                    new KeyGesture(Key.F4, ModifierKeys.Alt, "Alt+F4")
                });
            Save = new RoutedUICommand("Save", "Save", typeof(AppCommand),
                new InputGestureCollection
                {
                    new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl-S")
                });
        }

        #endregion


        #region Properties

        public static RoutedUICommand Exit { get; }

        public static RoutedUICommand Save { get; }

        #endregion
    }
}
