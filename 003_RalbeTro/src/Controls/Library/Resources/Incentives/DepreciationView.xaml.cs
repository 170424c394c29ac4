/*
 * Code-behind for a depreciation user control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Interaction logic for DepreciationView.xaml
    /// </summary>
    public partial class DepreciationView : UserControl
    {
        public DepreciationView()
        {
            InitializeComponent();
        }
    }
}
