using System.Windows.Controls;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for BiomassView.xaml
    /// </summary>
    public partial class BiomassView : UserControl
    {
        /// <summary>
        /// Shell control; its content comes entirely from the XAML.
        /// </summary>
        public BiomassView()
        {
            InitializeComponent();
        }

    }
}
