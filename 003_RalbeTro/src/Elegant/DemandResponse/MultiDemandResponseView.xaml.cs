/*
 * WPF user control whose constructor only loads its paired XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.DemandResponse
{
    public partial class MultiDemandResponseView : UserControl
    {
        public MultiDemandResponseView()
        {
            InitializeComponent();
        }
    }
}
