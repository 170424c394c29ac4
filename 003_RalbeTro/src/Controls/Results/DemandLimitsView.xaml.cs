/*
 * Code-behind for a WPF user control; its layout comes from the XAML, loaded by the generated
 * InitializeComponent.
 */
using System.Windows.Controls;
using BelviNia.Model.Results;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Controls.Results
{
    public partial class DemandLimitsView : UserControl
    {
        public DemandLimitsView()
        {
            InitializeComponent();
        }
    }
}
