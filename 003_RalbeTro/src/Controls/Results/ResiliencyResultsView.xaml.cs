using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for ResiliencyResultsView.xaml
    /// </summary>
    public partial class ResiliencyResultsView : UserControl
    {
        public ResiliencyResultsView()
        {
            InitializeComponent();
        }
    }
}
