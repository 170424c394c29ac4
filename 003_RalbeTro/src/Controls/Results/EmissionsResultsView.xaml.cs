namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for EmissionsResultsView.xaml
    /// </summary>
    public partial class EmissionsResultsView
    {
        /// <summary>
        /// Creates the emissions results view from its XAML.
        /// </summary>
        public EmissionsResultsView()
        {
            InitializeComponent();
        }
    }
}
