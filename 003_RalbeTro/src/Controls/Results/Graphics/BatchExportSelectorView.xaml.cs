/*
 * Code-behind for the batch export selector view; its constructor only loads the XAML content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Interaction logic for BatchExportSelectorView.xaml
    /// </summary>
    public partial class BatchExportSelectorView : UserControl
    {
        public BatchExportSelectorView()
        {
            InitializeComponent();
        }
    }
}
