/*
 * Bridges the PasswordBox to the view model by hand: each edit is stored in the model as an
 * encrypted password, and the box is filled with the decrypted value once the control loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorroTra.Proxy
{
    /// <summary>
    /// Interaction logic for ProxyView.xaml
    /// </summary>
    public partial class ProxyView : UserControl
    {
        public ProxyView()
        {
            InitializeComponent();
        }

        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ProxyViewModel vm = DataContext as ProxyViewModel;
            // Skips the write when DataContext is not a ProxyViewModel.
            vm?.Model.SetEncryptedPassword(PasswordBox.Password);
        }

        private void ProxyView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ProxyViewModel vm = DataContext as ProxyViewModel;
            if (vm == null) return;

            // Setting Password raises PasswordChanged, so the handler above re-encrypts this same
            // value.
            PasswordBox.Password = vm.Model.GetDecryptedPassword();
        }
    }
}
