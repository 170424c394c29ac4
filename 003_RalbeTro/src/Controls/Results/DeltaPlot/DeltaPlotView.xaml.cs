using System.Windows.Controls;

namespace RalbeTro.Controls.Results.DeltaPlot
{
    /// <summary>
    /// Interaction logic for DeltaPlotView.xaml
    /// </summary>
    public partial class DeltaPlotView : UserControl
    {
        /// <summary>
        /// Change-histogram view; its bindings are set up in XAML.
        /// </summary>
        public DeltaPlotView()
        {
            InitializeComponent();
        }
    }
}
