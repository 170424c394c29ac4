using System.Windows;

namespace RalbeTro.Controls.Results.SurfacePlot
{
    /// <summary>
    /// Hosts SurfacePlotPropertiesView (DataContext: a copy of the plot's properties); OK applies them.
    /// </summary>
    public partial class SurfacePlotPropertiesWindow : Window
    {
        public SurfacePlotPropertiesWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
