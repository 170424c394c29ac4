using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for MultiIncentiveView.xaml
    /// </summary>
    public partial class MultiIncentiveView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; designs come from the view model.
        /// </summary>
        public MultiIncentiveView()
        {
            InitializeComponent();
        }
    }
}
