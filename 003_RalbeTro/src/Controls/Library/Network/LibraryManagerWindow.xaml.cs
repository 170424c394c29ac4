using System.Windows;

namespace RalbeTro.Controls.Library.Network
{
    /// <summary>
    /// Interaction logic for LibraryManagerWindow.xaml
    /// </summary>
    public partial class LibraryManagerWindow : Window
    {
        /// <summary>
        /// Dialog hosting the LibraryManagerView; its DataContext reaches the view by inheritance.
        /// </summary>
        public LibraryManagerWindow()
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
