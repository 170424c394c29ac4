/*
 * Code-behind for the surface plot user control, whose constructor only calls InitializeComponent
 * to load the XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Interaction logic for OptimizationSurfacePlotView.xaml
    /// </summary>
    public partial class OptimizationSurfacePlotView : UserControl
    {
        public OptimizationSurfacePlotView()
        {
            InitializeComponent();
        }
    }
}
