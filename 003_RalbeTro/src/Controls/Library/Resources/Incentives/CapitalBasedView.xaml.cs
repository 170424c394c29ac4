/*
 * Code-behind for a capital-based user control; its constructor only loads the XAML content.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Interaction logic for CapitalBasedView.xaml
    /// </summary>
    public partial class CapitalBasedView : UserControl
    {
        public CapitalBasedView()
        {
            InitializeComponent();
        }
    }
}
