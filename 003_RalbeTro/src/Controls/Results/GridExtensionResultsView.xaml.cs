/*
 * Code-behind for the grid extension results view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for GridExtensionResultsView.xaml
    /// </summary>
    public partial class GridExtensionResultsView : UserControl
    {
        public GridExtensionResultsView()
        {
            InitializeComponent();
        }
    }
}
