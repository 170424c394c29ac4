namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for GeneratorResultsView.xaml
    /// </summary>
    public partial class GeneratorResultsView
    {
        /// <summary>
        /// Creates the generator results view from its XAML.
        /// </summary>
        public GeneratorResultsView()
        {
            InitializeComponent();
        }
    }
}
