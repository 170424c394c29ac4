using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Network
{
    /// <summary>
    /// Interaction logic for LibraryPickerView.xaml
    /// </summary>
    public partial class LibraryPickerView : UserControl
    {
        /// <summary>
        /// Layout and bindings live in the XAML; the data context comes from the hosting window.
        /// </summary>
        public LibraryPickerView()
        {
            InitializeComponent();
        }
    }
}
