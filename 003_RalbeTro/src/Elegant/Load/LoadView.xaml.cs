using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Load
{
    /// <summary>
    /// Interaction logic for LoadView.xaml
    /// </summary>
    public partial class LoadView : UserControl
    {
        /// <summary>
        /// The load layout is built from XAML; named elements exist afterwards.
        /// </summary>
        public LoadView()
        {
            InitializeComponent();
        }
    }
}
