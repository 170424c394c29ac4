using System.Windows;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Hosts BatchExportSelectorView: the user ticks the cases to export (DataContext: BatchExportSelectorViewModel); OK goes on to the export options.
    /// </summary>
    public partial class BatchExportSelectorWindow : Window
    {
        public BatchExportSelectorWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
