/*
 * Code-behind that only builds this tax rate editor from its XAML markup.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    public partial class TaxRateEditView : UserControl
    {
        public TaxRateEditView()
        {
            InitializeComponent();
        }
    }
}
