using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for MultiCustomView.xaml
    /// </summary>
    public partial class MultiCustomView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; designs come from the view model.
        /// </summary>
        public MultiCustomView()
        {
            InitializeComponent();
        }
    }
}
