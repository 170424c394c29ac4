/*
 * Code-behind whose constructor only calls InitializeComponent to load the markup, so the layout
 * and bindings for the plot properties view are defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.OstChart
{
    /// <summary>
    /// Interaction logic for OptimalSystemTypePlotPropertiesView.xaml
    /// </summary>
    public partial class OptimalSystemTypePlotPropertiesView : UserControl
    {
        public OptimalSystemTypePlotPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
