/*
 * User control whose constructor calls InitializeComponent to load its XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Elegant.Incentives
{
    public partial class IncentivePropertiesView : UserControl
    {
        public IncentivePropertiesView()
        {
            InitializeComponent();
        }
    }
}
