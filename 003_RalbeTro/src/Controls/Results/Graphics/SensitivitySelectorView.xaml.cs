/*
 * Code-behind that only loads the XAML for the sensitivity selector.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.Graphics
{
    public partial class SensitivitySelectorView : UserControl
    {
        public SensitivitySelectorView()
        {
            InitializeComponent();
        }
    }
}
