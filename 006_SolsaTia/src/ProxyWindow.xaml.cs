using System.Windows;
using System.Windows.Controls;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for ProxyWindow.xaml
    /// </summary>
    public partial class ProxyWindow : Window
    {
        public ProxyWindow()
        {
            InitializeComponent();
        }
    }
}
