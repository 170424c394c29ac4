using System.Windows;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Hosts BatchExportOptionsView (DataContext: BatchExportOptionsViewModel), whose own OK button closes the dialog.
    /// </summary>
    public partial class BatchExportOptionsWindow : Window
    {
        public BatchExportOptionsWindow()
        {
            InitializeComponent();
        }
    }
}
