using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Load
{
    /// <summary>
    /// Interaction logic for LayeredLoadView.xaml
    /// </summary>
    public partial class LayeredLoadView : UserControl
    {
        /// <summary>
        /// The layered load layout is built from XAML here.
        /// </summary>
        public LayeredLoadView()
        {
            InitializeComponent();
        }
    }
}
