/*
 * Code-behind that only loads the Tlc results view's XAML markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    public partial class TlcResultsView : UserControl
    {
        public TlcResultsView()
        {
            InitializeComponent();
        }
    }
}
