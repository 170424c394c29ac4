using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for MultiUtilityView.xaml
    /// </summary>
    public partial class MultiUtilityView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; utility designs come from the view model.
        /// </summary>
        public MultiUtilityView()
        {
            InitializeComponent();
        }
    }
}
