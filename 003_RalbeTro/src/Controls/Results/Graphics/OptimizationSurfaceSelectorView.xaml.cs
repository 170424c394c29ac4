/*
 * Code-behind for the axis-and-fixed-value selector view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    public partial class OptimizationSurfaceSelectorView : UserControl
    {
        public OptimizationSurfaceSelectorView()
        {
            InitializeComponent();
        }
    }
}
