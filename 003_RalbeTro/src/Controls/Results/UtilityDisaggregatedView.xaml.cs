using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for UtilityDisaggregatedView.xaml
    /// </summary>
    public partial class UtilityDisaggregatedView
    {
        /// <summary>
        /// Loads the XAML layout for the disaggregated utility view.
        /// </summary>
        public UtilityDisaggregatedView()
        {
            InitializeComponent();
        }
    }
}
