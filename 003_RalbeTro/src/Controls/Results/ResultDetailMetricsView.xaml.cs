/*
 * Code-behind for the result detail metrics view; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for ResultDetailMetricsView.xaml
    /// </summary>
    public partial class ResultDetailMetricsView : UserControl
    {
        public ResultDetailMetricsView()
        {
            InitializeComponent();
        }
    }
}
