/*
 * Wraps the system message box so that design-page messages are owned by the main window when
 * possible. The shorter overloads fill in an empty caption, an OK button and no icon, and each one
 * ends in the four-argument form.
 */
using System.Windows;

namespace RalbeTro.Elegant
{
    /// <summary>
    /// The message box of the design pages: the system message box, shown over the main window
    /// when there is one.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(messageBoxText, caption, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(messageBoxText, caption, button, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // A null Application.Current, no main window, or a main window that is not yet visible
            // all fall through to an unowned box.
            var owner = Application.Current?.MainWindow;
            return owner != null && owner.IsVisible
                ? System.Windows.MessageBox.Show(owner, messageBoxText, caption, button, icon)
                : System.Windows.MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
