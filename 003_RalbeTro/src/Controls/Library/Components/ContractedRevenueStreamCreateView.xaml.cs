/*
 * Hosts the creation view for a contracted revenue stream, whose view model keeps the stream as
 * Component and builds a design view model for it once, through
 * ContractedRevenueStreamViewModelFactory, in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.RevenueStreams.Contracted;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for ContractedRevenueStreamCreateView.xaml
    /// </summary>
    public partial class ContractedRevenueStreamCreateView : UserControl
    {
        public ContractedRevenueStreamCreateView()
        {
            InitializeComponent();
        }
    }

    public class ContractedRevenueStreamCreateViewModel : ComponentCreateViewModel<ContractedRevenueStream>
    {
        public ContractedRevenueStreamCreateViewModel(ContractedRevenueStream item)
        {
            // Item is assigned before the factory call, and both properties are get-only, so the
            // pair stays fixed after construction.
            Item = item;
            ViewModel = Elegant.FrontOfTheMeter.ContractedRevenueStreamViewModelFactory.Create(item);
        }

        public ContractedRevenueStream Item { get; }

        public Controls.Design.DesignViewModel ViewModel { get; }

        public override ContractedRevenueStream Component => Item;

        public override bool AcOrDc => false;
    }
}
