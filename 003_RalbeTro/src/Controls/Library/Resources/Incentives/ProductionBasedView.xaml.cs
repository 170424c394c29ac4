/*
 * Code-behind for a production-based user control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Interaction logic for ProductionBasedView.xaml
    /// </summary>
    public partial class ProductionBasedView : UserControl
    {
        public ProductionBasedView()
        {
            InitializeComponent();
        }
    }
}
