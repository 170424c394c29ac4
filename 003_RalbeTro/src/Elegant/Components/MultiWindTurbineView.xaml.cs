using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for MultiWindTurbineView.xaml
    /// </summary>
    public partial class MultiWindTurbineView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; turbine designs come from the view model.
        /// </summary>
        public MultiWindTurbineView()
        {
            InitializeComponent();
        }
    }
}
