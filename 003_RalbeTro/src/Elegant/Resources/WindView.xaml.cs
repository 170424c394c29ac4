using System.Windows.Controls;

namespace RalbeTro.Elegant.Resources
{
    /// <summary>
    /// Interaction logic for WindView.xaml
    /// </summary>
    public partial class WindView : UserControl
    {
        /// <summary>
        /// The wind resource layout is built from XAML here.
        /// </summary>
        public WindView()
        {
            InitializeComponent();
        }
    }
}
