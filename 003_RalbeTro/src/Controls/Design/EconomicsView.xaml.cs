using System.Windows.Controls;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for EconomicsView.xaml
    /// </summary>
    public partial class EconomicsView : UserControl
    {
        /// <summary>
        /// Shell control; its content comes entirely from the XAML.
        /// </summary>
        public EconomicsView()
        {
            InitializeComponent();
        }

    }
}
