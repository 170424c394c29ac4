/*
 * Code-behind for the renewable penetration results view; its constructor only loads the XAML
 * layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for RenewablePenetrationResultsView.xaml
    /// </summary>
    public partial class RenewablePenetrationResultsView : UserControl  
    {
        public RenewablePenetrationResultsView()
        {
            InitializeComponent();
        }
    }
}
