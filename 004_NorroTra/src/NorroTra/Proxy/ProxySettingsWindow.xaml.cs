using System.Windows;

namespace NorroTra.Proxy
{
    /// <summary>
    /// Interaction logic for ProxySettingsWindow.xaml: edits the proxy settings (DataContext is a
    /// <see cref="ProxyViewModel"/>); OK saves them through SaveProxyCommand and closes with
    /// DialogResult true.
    /// </summary>
    public partial class ProxySettingsWindow : Window
    {
        public ProxySettingsWindow()
        {
            InitializeComponent();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
