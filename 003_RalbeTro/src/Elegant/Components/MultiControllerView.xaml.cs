using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for MultiControllerView.xaml
    /// </summary>
    public partial class MultiControllerView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the view model supplies the controller designs.
        /// </summary>
        public MultiControllerView()
        {
            InitializeComponent();
        }
    }
}
