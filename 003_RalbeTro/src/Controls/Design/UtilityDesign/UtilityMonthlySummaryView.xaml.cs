/*
 * Code-behind for the monthly summary view. It adds only a ShowSales flag that markup can bind to
 * or set.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for UtilityMonthlySummaryView.xaml
    /// </summary>
    public partial class UtilityMonthlySummaryView : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so it can be bound and styled; the default of false
        /// applies until a value is set.
        /// </summary>
        public static readonly DependencyProperty ShowSalesProperty = DependencyProperty.Register(
            "ShowSales", typeof(bool), typeof(UtilityMonthlySummaryView), new PropertyMetadata(false));
        public bool ShowSales
        {
            get => (bool)GetValue(ShowSalesProperty);
            set => SetValue(ShowSalesProperty, value);
        }
        public UtilityMonthlySummaryView()
        {
            InitializeComponent();
        }
    }
}
