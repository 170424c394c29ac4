/*
 * Keeps a PasswordBox and the bound ProxyViewModel's model in step, loading the decrypted password
 * when the view loads and storing it encrypted on each change.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolsaTia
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
            (DataContext as ProxyViewModel)?.Model.SetEncryptedPassword(PasswordBox.Password);
        }

        private void ProxyView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ProxyViewModel;
            if (vm == null)
            {
                return;
            }
            // Setting Password here also raises PasswordChanged, which writes the same value back
            // into the model.
            PasswordBox.Password = vm.Model.GetDecryptedPassword();
        }
    }
}
