using System.Windows;

namespace RalbeTro.Controls.Results.OstChart
{
    /// <summary>
    /// Hosts OptimalSystemTypePlotPropertiesView (DataContext: a copy of the plot's properties); OK applies them.
    /// </summary>
    public partial class OptimalSystemTypePlotPropertiesWindow : Window
    {
        public OptimalSystemTypePlotPropertiesWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
