using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalbeTro.Controls.Library
{
    // Main library window of the UI
    //
    // Inherits from System.Windows.Controls.UserControl
    public partial class LibraryView : UserControl
    {

        // Constructor
        public LibraryView()
        {
            InitializeComponent();
        }

        // Triggered when this library view is hidden/shown
        // If the view is hidden, the library is left through its leave command
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Only the switch to hidden acts. Becoming visible does nothing here.
            var libraryViewModel = DataContext as LibraryViewModel;

            if (libraryViewModel != null && !(bool)args.NewValue)
            {
                libraryViewModel.LeaveLibraryCommand.Execute(null);
            }
        }

        /// <summary>
        /// Marking the key handled stops it bubbling past the Border to the enclosing window.
        /// </summary>
        private void Capture_OnKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

    }

}
