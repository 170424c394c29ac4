/*
 * Code-behind that only loads this user control's XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results {
    public partial class WindTurbineResultsView : UserControl {

        public WindTurbineResultsView() {
            InitializeComponent();
        }
    }
}
