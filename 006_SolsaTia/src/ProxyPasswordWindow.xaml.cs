using System.Windows;

namespace SolsaTia
{
    /// <summary>
    /// Asks for the proxy password at start-up when the proxy settings say so (ProxyModel.AskPassword) or hold none.
    /// App passes a ProxyViewModel, Nalpeiron a ProxyModel, as DataContext; OK stores the password (encrypted) in that
    /// model and closes with DialogResult true. Compiled into 006_SolsaTia and 008_PeakShaving.
    /// </summary>
    public partial class ProxyPasswordWindow : Window
    {
        public ProxyPasswordWindow()
        {
            InitializeComponent();
        }

        private ProxyModel Model => DataContext as ProxyModel ?? (DataContext as ProxyViewModel)?.Model;

        private void ProxyPasswordWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The fields bind to the model whichever of the two DataContexts was given.
            Fields.DataContext = Model;
            PasswordBox.Focus();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            Model?.SetEncryptedPassword(PasswordBox.Password);
            DialogResult = true;
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
