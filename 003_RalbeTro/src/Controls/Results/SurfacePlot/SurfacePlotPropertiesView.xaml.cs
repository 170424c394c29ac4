/*
 * Code-behind for the surface plot properties view, which does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SurfacePlot
{
    /// <summary>
    /// Interaction logic for SurfacePlotPropertiesView.xaml
    /// </summary>
    public partial class SurfacePlotPropertiesView : UserControl
    {
        public SurfacePlotPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
