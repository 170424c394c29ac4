/*
 * Code-behind for the hydro results control, whose constructor only loads the layout defined in
 * its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for HydroResultsView.xaml
    /// </summary>
    public partial class HydroResultsView : UserControl
    {
        public HydroResultsView()
        {
            InitializeComponent();
        }
    }
}
