/*
 * Code-behind for a view with no logic beyond loading its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SummaryTab
{
    /// <summary>
    /// Interaction logic for NoResultsView.xaml
    /// </summary>
    public partial class ProNoResultsView : UserControl
    {
        public ProNoResultsView()
        {
            this.InitializeComponent();
        }
    }
}
