using System.Windows;

namespace NorroTra.Proxy
{
    /// <summary>
    /// Interaction logic for ProxyPasswordWindow.xaml: asks for the proxy password at start-up
    /// (DataContext is a <see cref="ProxyViewModel"/>; the password box writes it into the model).
    /// OK closes with DialogResult true; nothing is saved here.
    /// </summary>
    public partial class ProxyPasswordWindow : Window
    {
        public ProxyPasswordWindow()
        {
            InitializeComponent();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
