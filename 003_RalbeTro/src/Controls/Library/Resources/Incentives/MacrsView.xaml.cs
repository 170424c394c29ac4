using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Interaction logic for MacrsView.xaml
    /// </summary>
    public partial class MacrsView : UserControl
    {
        /// <summary>
        /// Code-behind only; layout and bindings come from the XAML.
        /// </summary>
        public MacrsView()
        {
            InitializeComponent();
        }
    }
}
