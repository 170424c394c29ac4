using System.Windows;

namespace RalbeTro.Controls.Library.Network
{
    /// <summary>
    /// Interaction logic for LibraryPropertiesWindow.xaml
    /// </summary>
    public partial class LibraryPropertiesWindow : Window
    {
        /// <summary>
        /// Dialog hosting the LibraryPropertiesView; its DataContext reaches the view by inheritance.
        /// </summary>
        public LibraryPropertiesWindow()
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
