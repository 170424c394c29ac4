namespace RalbeTro.Elegant.Utils
{
    /// <summary>
    /// Interaction logic for ComplexCostTableView.xaml
    /// </summary>
    public partial class ComplexCostTableView
    {
        public ComplexCostTableView()
        {
            InitializeComponent();
        }
    }
}
