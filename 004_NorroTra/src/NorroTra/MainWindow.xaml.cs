using System.ComponentModel;
using System.Windows;
using BelviNia.Model;

namespace NorroTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. The window creates its <see cref="MainWindowViewModel"/>
    /// (the program's real start) as DataContext; the content follows the mode picked from the command line.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A TreeView's selection can't be bound, so the library tree hands it to the librarian here.
        /// </summary>
        private void LibraryTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is MainWindowViewModel vm)
                vm.LibrarianViewModel.SelectedItem = e.NewValue as ModelBase;
        }

        /// <summary>
        /// Closing the window leaves the library: the item being edited is written back to it.
        /// </summary>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (DataContext is MainWindowViewModel vm)
                vm.LibrarianViewModel.LeaveLibraryCommand.Execute(null);
        }
    }
}
