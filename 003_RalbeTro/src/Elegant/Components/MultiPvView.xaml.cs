using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for MultiPvView.xaml
    /// </summary>
    public partial class MultiPvView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; PV designs come from the view model.
        /// </summary>
        public MultiPvView()
        {
            InitializeComponent();
        }
    }
}
