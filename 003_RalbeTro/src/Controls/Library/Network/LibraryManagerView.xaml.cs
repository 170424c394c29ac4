using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Network
{
    /// <summary>
    /// Interaction logic for LibraryManagerView.xaml
    /// </summary>
    public partial class LibraryManagerView : UserControl
    {
        /// <summary>
        /// Layout and bindings live in the XAML; the data context comes from the hosting window.
        /// </summary>
        public LibraryManagerView()
        {
            InitializeComponent();
        }
    }
}
