using System.Windows.Controls;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for EmissionsView.xaml
    /// </summary>
    public partial class EmissionsView : UserControl
    {
        /// <summary>
        /// Shell control; its content comes entirely from the XAML.
        /// </summary>
        public EmissionsView()
        {
            InitializeComponent();
        }

    }
}
