/*
 * WPF user control whose constructor loads the XAML layout and does nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Incentives
{
    public partial class ProductionBasedView : UserControl
    {
        public ProductionBasedView()
        {
            InitializeComponent();
        }
    }
}
