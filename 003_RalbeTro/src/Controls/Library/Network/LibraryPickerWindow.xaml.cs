using System.Windows;

namespace RalbeTro.Controls.Library.Network
{
    /// <summary>
    /// Interaction logic for LibraryPickerWindow.xaml
    /// </summary>
    public partial class LibraryPickerWindow : Window
    {
        /// <summary>
        /// Dialog hosting the LibraryPickerView; its DataContext reaches the view by inheritance.
        /// </summary>
        public LibraryPickerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the dialog with a true result, which the caller takes as confirmation.
        /// </summary>
        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
