using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources
{
    /// <summary>
    /// Interaction logic for IncentiveView.xaml
    /// </summary>
    public partial class IncentiveView : UserControl
    {
        /// <summary>
        /// Layout only; the behaviour comes from the XAML and its data context.
        /// </summary>
        public IncentiveView()
        {
            InitializeComponent();
        }
    }
}
