using System.Windows;
using JalleTro;

namespace RalbeTro.Controls.Batch
{
    /// <summary>
    /// View model of the batch window, which the Batch command opens over the main window.
    /// </summary>
    public class BatchViewModel : ViewModelBase
    {
        /// <summary>
        /// Opens a new, modeless batch window on every call.
        /// </summary>
        public static void Show()
        {
            var window = new BatchWindow
            {
                DataContext = new BatchViewModel(),
                Owner = Application.Current?.MainWindow
            };
            window.Show();
        }
    }
}
