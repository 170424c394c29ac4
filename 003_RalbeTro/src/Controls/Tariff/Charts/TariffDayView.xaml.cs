/*
 * Code-behind that only builds this control from its XAML markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.Charts
{
    public partial class TariffDayView : UserControl
    {
        public TariffDayView()
        {
            InitializeComponent();
        }
    }
}
