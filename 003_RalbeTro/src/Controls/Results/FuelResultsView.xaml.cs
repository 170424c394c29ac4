namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for FuelResultsView.xaml
    /// </summary>
    public partial class FuelResultsView
    {
        /// <summary>
        /// Creates the fuel results view from its XAML.
        /// </summary>
        public FuelResultsView()
        {
            InitializeComponent();
        }
    }
}
