namespace RalbeTro.Controls.Design.ManufacturerDesign
{
    /// <summary>
    /// Interaction logic for ManufacturerView.xaml
    /// </summary>
    public partial class ManufacturerView
    {
        /// <summary>
        /// Only loads the markup; no behaviour is added in code.
        /// </summary>
        public ManufacturerView()
        {
            InitializeComponent();
        }
    }
}
