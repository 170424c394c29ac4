/*
 * Defines two separate pieces for EV chargers. The first is a view that, like the controller view,
 * hands its Controller Item to a per-instance ControllerComponentCreateViewModel. The second is an
 * EvChargerCreateViewModel that holds an EvCharger and gets its charger view model from
 * EvChargerResolver. Nothing in this code connects the view to EvChargerCreateViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Utility;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for EvChargerCreateView.xaml
    /// </summary>
    public partial class EvChargerCreateView : UserControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(EvChargerCreateView), new PropertyMetadata(false));

        /// <summary>
        /// Typed as Controller, and its change callback copies the value into ViewModel.Controller.
        /// </summary>
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(Controller), typeof(EvChargerCreateView), new PropertyMetadata(null, OnComponentChanged));

        /// <summary>
        /// Each view creates its own default view model in the constructor, so views that never
        /// set ViewModel do not share an instance.
        /// </summary>
        internal static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(ControllerComponentCreateViewModel), typeof(EvChargerCreateView), new PropertyMetadata(null));

        public EvChargerCreateView()
        {
            // Set before InitializeComponent so that the bindings built while the XAML loads see a
            // view model instead of the null default.
            SetCurrentValue(ViewModelProperty, new ControllerComponentCreateViewModel());
            InitializeComponent();
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public Controller Item
        {
            get => (Controller)GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }

        public ControllerComponentCreateViewModel ViewModel
        {
            get => (ControllerComponentCreateViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        private static void OnComponentChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EvChargerCreateView view = (EvChargerCreateView)sender;
            view.ViewModel.Controller = view.Item;
        }
    }

    public class EvChargerCreateViewModel : ComponentCreateViewModel<EvCharger>
    {
        public EvChargerCreateViewModel(EvCharger itemEvData)
        {
            EvCharger = itemEvData;
            // EvCharger is assigned first and the resolver receives that same instance, so the
            // charger view model edits the object exposed as Component.
            ViewModel = Elegant.ElectricVehicle.EvChargerResolver.ViewModelFactory(EvCharger);
        }

        public EvCharger EvCharger { get; }

        public Elegant.ElectricVehicle.EvChargerViewModel ViewModel { get; }

        public override EvCharger Component => EvCharger;

        public override bool AcOrDc => false;
    }
}
