/*
 * Wraps one Generator for the design page. It builds a FuelViewModel for the generator's fuel and
 * listens to the component, to its slope, intercept and heat-recovery sensitivity lists, and to
 * the problem. On each change it re-runs the component's autosize inside a
 * ProblemChangedTransaction and refreshes its bindings. The derived values and the fuel-use and
 * efficiency plot series are recomputed from the component on every read. Dispose removes each
 * handler the constructor adds and disposes the fuel view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using RalbeTro.Elegant.Components;
using RalbeTro.Utils.ContextHelp;
using ObvoMex.Model;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Utils;
using Telerik.Windows.Controls.Input;
using Application = System.Windows.Application;
using BelviNia.Services;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Design
{
    public class GeneratorViewModel : ComponentViewModel<Generator>
    {
        /// <summary>
        /// One help popup object, shared by every generator view model through HelpInfo.
        /// </summary>
        private static readonly ContextHelpViewModel _helpInfo = new ContextHelpViewModel
        {
            PopupText = "Generator",
            ShowPopup = true,
            ToolTip = "Click here to learn about Generators",
            Url = "unknown"
        };

        [RalbeTro.Properties.UsedImplicitly]
        public GeneratorViewModel(Generator component)
            : base(component)
        {
            Component.PropertyChanged += OnComponentPropertyChanged;
            // The fuel view model is created before the sensitivity handlers are attached, since
            // OnFuelCurveSensitivityChanged writes to FuelViewModel without a null check.
            CreateFuelViewModel(component);
            Component.FuelCurveSlopeSensitivity.CollectionChanged += OnFuelCurveSensitivityChanged;
            Component.FuelCurveInterceptSensitivity.CollectionChanged += OnFuelCurveSensitivityChanged;
            Component.HeatRecoveryRatioSensitivity.CollectionChanged += OnHeatRecoveryRatioSensitivityChanged;

            // Every generator listens to problem changes, so an autosized size follows the rest
            // of the design even when autosize is turned on later.
            ControlsViewModel.Homer.ProblemChanged += OnProblemChanged;
            if (Component.Autosize)
            {
                // A generator that already has autosize on is resized here; later changes are
                // handled by OnComponentPropertyChanged and OnProblemChanged.
                using (new ProblemChangedTransaction(ControlsViewModel.Homer))
                    Component.AutosizeRecalculate(ControlsViewModel.Homer.Problem);
            }
            MaintenanceViewModel = new MaintenanceViewModel(component);

            AdvancedCommand = new JalleTro.RelayCommand(Advanced, "Generator Advanced");
        }

        protected override void OnReplaceComponent(Generator oldComponent, Generator newComponent)
        {
            // Remove and recreate
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            // Fuel is set up for the new generator before it joins the problem, and the fuel view
            // model is then rebuilt for it; the FuelViewModel setter disposes the old one.
            FuelUtils.InitFuel(ControlsViewModel.Homer.Problem, newComponent);
            ControlsViewModel.Homer.Problem.Add(newComponent);
            CreateFuelViewModel(newComponent);
        }

        private void OnFuelCurveSensitivityChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // An edit to either fuel curve sensitivity list clears the warning that a fuel
            // resource change sets. A change with an empty property name follows, which WPF treats
            // as every property, so the curves are re-read.
            FuelViewModel.ShowCurveWarning = false; RaisePropertyChanged("");
        }

        private void OnHeatRecoveryRatioSensitivityChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            RaisePropertyChanged("");
        }

        private void CreateFuelViewModel(IFuelComponent component)
        {
            FuelViewModel = new FuelViewModel(ControlsViewModel.Homer.Problem, component, true);
        }

        private FuelViewModel _fuelViewModel;
        public FuelViewModel FuelViewModel
        {
            get { return _fuelViewModel; }
            private set
            {
                // Assigning a new value disposes the previous fuel view model, so this class owns
                // it; assigning null in Dispose disposes the last one.
                if (_fuelViewModel == value) return;
                if (_fuelViewModel != null)
                    _fuelViewModel.Dispose();
                _fuelViewModel = value;
                RaisePropertyChanged(nameof(FuelViewModel));
            }
        }

        // RelayCommands
        public System.Windows.Input.ICommand AdvancedCommand { get; }
        private void Advanced()
        {
            // The modal window is bound to this same view model, so its edits reach the component
            // directly; ShowDialog returns when the window closes.
            var advanced = new AdvancedWindow { Owner = Application.Current.MainWindow, DataContext = this, Title = "Generator Advanced Properties" };
            advanced.ShowDialog();
        }

        public MaintenanceViewModel MaintenanceViewModel { get; }

        void OnComponentPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Every component property change re-runs autosize and refreshes all bindings. A
            // ResourceName change also turns on the curve warning, which stays on until a fuel
            // curve sensitivity list changes.
            if (args.PropertyName == nameof(Component.Name))
                RaisePropertyChanged("Name");
            using (new ProblemChangedTransaction(ControlsViewModel.Homer))
                Component.AutosizeRecalculate(ControlsViewModel.Homer.Problem);
            if (args.PropertyName == nameof(Component.ResourceName) && FuelViewModel!=null)
                FuelViewModel.ShowCurveWarning = true;
            RaisePropertyChanged("");
        }
        void OnProblemChanged(object sender, EventArgs args)
        {
            using (new ProblemChangedTransaction(ControlsViewModel.Homer))
                Component.AutosizeRecalculate(ControlsViewModel.Homer.Problem);
        }

        public bool CofiredHasErrors
        {
            // True when the component reports at least one error for IsCofiredWithBiogas;
            // Cast<object> lets Any run on the returned error sequence.
            get { return Component.GetErrors(nameof(Component.IsCofiredWithBiogas)).Cast<object>().Any(); }
        }
        public decimal FixedCapacityFuelCurveIntercept
        {
            // Uses the first intercept sensitivity value, so that list must not be empty: 0.016
            // with a fixed capacity of 100 gives 1.6.
            get { return Component.FuelCurveInterceptSensitivity[0] * Component.FixedCapacity; }
        }

        public decimal MinimumPower
        {
            // The first minimum load ratio is a percentage of the reference capacity: a capacity
            // of 100 and a ratio of 25 give 25.
            get { return Component.FuelCurveReferenceCapacity * Component.MinimumLoadRatioSensitivity[0] / 100; }
        }
        public decimal MaximumPower
        {
            get { return Component.FuelCurveReferenceCapacity; }
        }

        public IEnumerable<FuelCurveElement> FuelCurveLine
        {
            get
            {
                var curve = new List<FuelCurveElement>();
                var plotMax = Component.FuelCurveReferenceCapacity;

                // A nonlinear curve is sampled at 26 evenly spaced powers: a capacity of 100 gives
                // steps of 4 at 0, 4, … 100. A linear curve needs only its two end points.
                if (Component.UseNonlinearFuelCurve)
                {
                    var tick = plotMax / 25;
                    // A zero capacity gives a zero step, which would never advance the loop, so an
                    // empty curve is returned instead.
                    if (tick == 0) return curve;
                    for (var power = 0m; power <= plotMax; power += tick)
                        curve.Add(new FuelCurveElement(power, Component.Consumption(power)));
                }
                else
                {
                    curve.Add(new FuelCurveElement(0m, Component.Consumption(0m)));
                    curve.Add(new FuelCurveElement(plotMax, Component.Consumption(plotMax)));
                }
                return curve;
            }
        }

        /// <summary>
        /// Returns the percent efficiency at a given power by turning the fuel use from Consumption
        /// into input energy through the lower heating value. Density is applied for "L" and other
        /// units but not for "kg", and "L" also divides consumption by 1000. Every branch scales by
        /// the same constant, 1/3600. For "kg", a heating value of 43.2 and a consumption of 10
        /// give 43.2 × 1000 × 10 / 3600 = 120, so a power of 30 gives 25.
        /// </summary>
        decimal ElectricalEfficiency(decimal power)
        {
            if (Component.FuelResource == null) return 0;

            decimal energyIn;
            switch (Component.FuelResource.Units)
            {
                case "L":
                    energyIn = Component.FuelResource.LowerHeatingValue * 1000 * Component.FuelResource.Density * (Component.Consumption(power) / 1000) * 0.0002777777777777777777777778M;
                    break;
                case "kg":
                    energyIn = Component.FuelResource.LowerHeatingValue * 1000 * Component.Consumption(power) * 0.0002777777777777777777777778M;
                    break;
                default:
                    energyIn = Component.FuelResource.LowerHeatingValue * 1000 * Component.FuelResource.Density * Component.Consumption(power) * 0.0002777777777777777777777778M;
                    break;
            }
            // Zero input energy, such as zero consumption, returns 0 rather than dividing by zero.
            if (energyIn == 0)
                return 0;
            else
                return 100 * power / energyIn;
        }
        decimal ThermalEfficiency(decimal power)
        {
            // The first heat recovery ratio applies to the share not turned into electricity: 25%
            // electrical and a ratio of 50 give 75 × 50 / 100 = 37.5.
            return (100 - ElectricalEfficiency(power)) * Component.HeatRecoveryRatioSensitivity[0] / 100;
        }

        public IEnumerable<EfficiencyCurveElement> EfficiencyCurve
        {
            get
            {
                var curve = new List<EfficiencyCurveElement>();
                var plotMax = Component.FuelCurveReferenceCapacity;
                // Checked before dividing, since a zero step would never advance the loop;
                // otherwise the same 26 sample powers as the nonlinear fuel curve are used.
                if (plotMax == 0) return curve;
                var tick = plotMax / 25;
                for (var power = 0m; power <= plotMax; power += tick)
                    curve.Add(new EfficiencyCurveElement(power, ElectricalEfficiency(power), ThermalEfficiency(power)));
                return curve;
            }
        }

        protected override string Spot
        {
            get { return "generator"; }
        }

        public override ContextHelpViewModel HelpInfo => _helpInfo;

        public override void Dispose ()
        {
            // Unhooked before base.Dispose, which clears Component.
            ControlsViewModel.Homer.ProblemChanged -= OnProblemChanged;
            Component.PropertyChanged -= OnComponentPropertyChanged;
            Component.FuelCurveSlopeSensitivity.CollectionChanged -= OnFuelCurveSensitivityChanged;
            Component.FuelCurveInterceptSensitivity.CollectionChanged -= OnFuelCurveSensitivityChanged;
            Component.HeatRecoveryRatioSensitivity.CollectionChanged -= OnHeatRecoveryRatioSensitivityChanged;
            base.Dispose ();
            FuelViewModel = null;
        }
    }
}
