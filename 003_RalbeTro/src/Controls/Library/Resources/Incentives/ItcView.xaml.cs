using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Interaction logic for ItcView.xaml
    /// </summary>
    public partial class ItcView : UserControl
    {
        /// <summary>
        /// Code-behind only; layout and bindings come from the XAML.
        /// </summary>
        public ItcView()
        {
            InitializeComponent();
        }
    }
}
