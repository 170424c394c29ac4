/*
 * Code-behind for a bonus depreciation user control; its constructor only loads the XAML content.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Resources.Incentives
{
    /// <summary>
    /// Interaction logic for BonusDepreciationView.xaml
    /// </summary>
    public partial class BonusDeprecationView : UserControl
    {
        public BonusDeprecationView()
        {
            InitializeComponent();
        }
    }
}
