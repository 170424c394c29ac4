/*
 * Code-behind for a dialog whose OK click asks the bound view model to accept before it closes the
 * hosting window with a true dialog result.
 */
using System.Windows;

namespace RalbeTro.Controls.Results.Graphics
{
    public partial class BatchExportOptionsView
    {
        public BatchExportOptionsView()
        {
            InitializeComponent();
        }

        private void CloseWindow()
        {
            // A DataContext of another type yields null, so ?? false lets the window close; only
            // Ok() returning false stops it.
            if (!(DataContext as BatchExportOptionsViewModel)?.Ok() ?? false)
                return;
            var window = Window.GetWindow(this);
            if (window == null)
                return;
            window.DialogResult = true;
        }

        private void Ok_OnMouseClick(object sender, RoutedEventArgs e) => CloseWindow();
    }
}
