using System.Windows;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for OnlineResourcesWindow.xaml
    /// </summary>
    public partial class OnlineResourcesWindow : Window
    {
        public OnlineResourcesWindow()
        {
            // The window only loads its markup; its content and bindings come from the XAML.
            InitializeComponent();
        }

        /// <summary>
        /// OK closes the dialog with a true result, which the caller takes as accepted.
        /// </summary>
        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

    }//OnlineResourcesWindow


}//NameSpace
