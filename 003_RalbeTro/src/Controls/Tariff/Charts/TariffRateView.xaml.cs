/*
 * Code-behind for a tariff rate view, adding a bindable HasChart flag to its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Charts
{
    public partial class TariffRateView
    {
        /// <summary>
        /// Registered with a default of false, so the flag stays off until bound or set.
        /// </summary>
        public static readonly DependencyProperty HasChartProperty =
            DependencyProperty.Register(
                "HasChart",
                typeof(bool),
                typeof(TariffRateView),
                new PropertyMetadata(false)
            );

        public TariffRateView()
        {
            InitializeComponent();
        }

        public bool HasChart
        {
            get => (bool)GetValue(HasChartProperty);
            set => SetValue(HasChartProperty, value);
        }
    }
}
