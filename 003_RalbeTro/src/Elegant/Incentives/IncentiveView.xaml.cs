/*
 * Code-behind for a WPF user control whose constructor just loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Incentives
{
    public partial class IncentiveView : UserControl
    {
        public IncentiveView()
        {
            InitializeComponent();
        }
    }
}
