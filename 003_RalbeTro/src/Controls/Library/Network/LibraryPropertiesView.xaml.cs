using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Network
{
    /// <summary>
    /// Interaction logic for LibraryPropertiesView.xaml
    /// </summary>
    public partial class LibraryPropertiesView
    {
        /// <summary>
        /// Layout and bindings live in the XAML; the data context comes from the hosting window.
        /// </summary>
        public LibraryPropertiesView()
        {
            InitializeComponent();
        }
    }
}
