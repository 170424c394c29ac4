using BelviNia.Model;
using BelviNia.Model.Components;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// View model for boiler.
    /// </summary>
    public class BoilerViewModel : ComponentViewModel<Boiler>
    {
        private FuelViewModel _fuelViewModel;

        /// <summary>
        /// Default constructor.
        /// </summary>
        [UsedImplicitly]
        public BoilerViewModel(Boiler component) : base(component)
        {
            CreateFuelViewModel(component);
        }

        /// <inheritdoc />
        /// <summary>
        /// Updates the fuel on the selected boiler.
        /// </summary>
        /// <param name="oldComponent">Previous controller.</param>
        /// <param name="newComponent">New controller.</param>
        protected override void OnReplaceComponent(Boiler oldComponent, Boiler newComponent)
        {
            // The old boiler leaves the problem before the new one is added, so both never sit in
            // the problem together.
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            // Fuel is set up on the new boiler against the problem before it is added, so it joins
            // the problem with its fuel already in place.
            FuelUtils.InitFuel(ControlsViewModel.Homer.Problem, newComponent);
            ControlsViewModel.Homer.Problem.Add(newComponent);
            // The fuel view model is rebuilt because the old one is bound to the replaced boiler.
            CreateFuelViewModel(newComponent);
        }

        private void CreateFuelViewModel(IFuelComponent component)
        {
            FuelViewModel = new FuelViewModel(ControlsViewModel.Homer.Problem, component, false);
        }

        /// <summary>
        /// The current selected library fuel.
        /// </summary>
        public FuelViewModel FuelViewModel
        {
            get => _fuelViewModel;
            private set
            {
                // Assigning the same instance again must not dispose it, or the view would keep a
                // disposed model.
                if (ReferenceEquals(_fuelViewModel, value)) return;

                // The previous fuel view model is disposed on every change, including when set to
                // null from Dispose.
                _fuelViewModel?.Dispose();
                _fuelViewModel = value;

                RaisePropertyChanged(nameof(FuelViewModel));
            }
        }

        protected override string Spot { get; } = "boiler";

        /// <inheritdoc />
        /// <summary>
        /// Disposes of the component's view model.
        /// </summary>
        public override void Dispose()
        {
            // Base disposal runs first and detaches the component and event handlers, then the
            // fuel view model is released.
            base.Dispose();

            FuelViewModel = null;
        }

    }
}
