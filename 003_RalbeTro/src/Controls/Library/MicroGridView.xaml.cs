using System.Windows.Controls;

namespace RalbeTro.Controls.Library
{
    /// <summary>
    /// Interaction logic for MicroGridView.xaml
    /// </summary>
    public partial class MicroGridView : UserControl
    {
        /// <summary>
        /// Code-behind only; the view itself is defined in XAML.
        /// </summary>
        public MicroGridView()
        {
            InitializeComponent();
        }
    }
}
