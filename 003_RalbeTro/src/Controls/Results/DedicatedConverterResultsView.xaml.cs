/*
 * Code-behind for the converter results view; constructing it only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for DedicatedConverterResultsView.xaml
    /// </summary>
    public partial class DedicatedConverterResultsView : UserControl
    {
        public DedicatedConverterResultsView()
        {
            InitializeComponent();
        }
    }
}
