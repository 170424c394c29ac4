using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for MultiStorageView.xaml
    /// </summary>
    public partial class MultiStorageView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; storage designs come from the view model.
        /// </summary>
        public MultiStorageView()
        {
            InitializeComponent();
        }
    }
}
