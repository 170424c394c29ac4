using System.Windows;
using System.Windows.Controls;
using BelviNia;
using BelviNia.Genability.Model;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Interaction logic for TariffEditView.xaml
    /// </summary>
    public partial class TariffEditView : UserControl
    {
        /// <summary>
        /// Initialize.
        /// </summary>
        public TariffEditView()
        {
            // This view has no logic of its own beyond loading the XAML.
            InitializeComponent();
        }
    }
}
