/*
 * Code-behind for a user control whose only work is loading its XAML layout on construction.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Utils
{
    /// <summary>
    /// Interaction logic for MultiYearTimeSeriesImportView.xaml
    /// </summary>
    public partial class MultiYearTimeSeriesImportView : UserControl
    {
        public MultiYearTimeSeriesImportView()
        {
            InitializeComponent();
        }
    }
}
