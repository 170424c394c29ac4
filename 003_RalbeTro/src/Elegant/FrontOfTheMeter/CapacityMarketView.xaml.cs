namespace RalbeTro.Elegant.FrontOfTheMeter
{
    /// <summary>
    /// Interaction logic for CapacityMarketView.xaml
    /// </summary>
    public partial class CapacityMarketView
    {
        /// <summary>
        /// Code-behind only loads the markup; editing logic sits in the view model.
        /// </summary>
        public CapacityMarketView()
        {
            InitializeComponent();
        }
    }
}
