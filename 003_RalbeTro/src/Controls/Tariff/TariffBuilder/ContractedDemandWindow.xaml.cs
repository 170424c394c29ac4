using System.Windows;
using RalbeTro.Controls.General;
using BelviNia.Model.Components.Utility;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Interaction logic for ContractedDemandWindow.xaml
    /// </summary>
    public partial class ContractedDemandWindow : Window
    {
        /// <summary>
        /// Initialize editor.
        /// </summary>
        public ContractedDemandWindow()
        {
            // This window adds no logic of its own beyond loading the XAML.
            InitializeComponent();
        }

    }
}
