using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Resources;
using JalleTro;
using ObvoMex.Model;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// One fuel the fuel box offers: a fuel of the model, or one of the user's or the system's
    /// library.
    /// </summary>
    public class FuelOption
    {
        public FuelOption(string name, FuelOptionSource source, Fuel fuel, ILibraryItem<Fuel> libraryItem)
        {
            Name = name;
            Source = source;
            Fuel = fuel;
            LibraryItem = libraryItem;
        }

        public string Name { get; }
        public FuelOptionSource Source { get; }

        /// <summary>
        /// The model's fuel; null for a library fuel, which is made on selection.
        /// </summary>
        public Fuel Fuel { get; }

        public ILibraryItem<Fuel> LibraryItem { get; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// The fuel part of a fuel-burning component's page (generator, boiler, reformer): which fuel
    /// the component burns, chosen among the model's fuels and the library's, and the fuel's
    /// properties. A library fuel picked here is added to the model (fuels are shared by name).
    /// </summary>
    public class FuelViewModel : ViewModelBase, IDisposable
    {
        private readonly SolviVelblem _problem;
        private readonly IFuelComponent _component;
        private IList<FuelOption> _fuelOptions;
        private FuelOption _selectedFuel;
        private bool _showCurveWarning;

        /// <param name="problem">The model the component belongs to.</param>
        /// <param name="component">The fuel-burning component.</param>
        /// <param name="showFuelCurve">True for components with a fuel curve (generators).</param>
        public FuelViewModel(SolviVelblem problem, IFuelComponent component, bool showFuelCurve)
        {
            _problem = problem;
            _component = component;
            ShowFuelCurve = showFuelCurve;
            if (_component is System.ComponentModel.INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += OnComponentPropertyChanged;
            }
            LibraryService.Instance.LibraryChanged += OnLibraryChanged;
        }

        /// <summary>
        /// True for components with a fuel curve, whose page shows it.
        /// </summary>
        public bool ShowFuelCurve { get; }

        /// <summary>
        /// Shown after the fuel changes: the fuel curve was made for the old fuel and may not fit
        /// the new one. Editing the curve clears it.
        /// </summary>
        public bool ShowCurveWarning
        {
            get { return _showCurveWarning && ShowFuelCurve; }
            set { Set(ref _showCurveWarning, value); }
        }

        /// <summary>
        /// The fuel the component burns now.
        /// </summary>
        public Fuel Fuel => _component.FuelResource;

        /// <summary>
        /// The model's fuels first, then the user's library fuels, then the system library's, each
        /// name once.
        /// </summary>
        public IList<FuelOption> FuelOptions => _fuelOptions ?? (_fuelOptions = BuildFuelOptions());

        public FuelOption SelectedFuel
        {
            get
            {
                return _selectedFuel ?? (_selectedFuel = FuelOptions.FirstOrDefault(
                    x => x.Source == FuelOptionSource.Model && x.Name == _component.ResourceName));
            }
            set
            {
                if (value == null || ReferenceEquals(value, _selectedFuel)) return;
                var fuel = value.Fuel;
                if (fuel == null)
                {
                    try
                    {
                        fuel = LibraryService.Instance.CreateOrDefault(value.LibraryItem);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("FuelViewModel: " + e.Message);
                        MessageBox.Show(e.Message, "Fuel");
                        return;
                    }
                    if (fuel == null) return;
                }
                _problem.Add(_component, fuel);
                _fuelOptions = null;
                _selectedFuel = null;
                RaisePropertyChanged(string.Empty);
            }
        }

        private IList<FuelOption> BuildFuelOptions()
        {
            var options = new List<FuelOption>();
            foreach (var fuel in _problem?.FuelResources ?? Enumerable.Empty<Fuel>())
            {
                options.Add(new FuelOption(fuel.Name, FuelOptionSource.Model, fuel, null));
            }
            IList<ILibraryItem<Fuel>> items = null;
            try
            {
                items = LibraryService.Instance.GetItems<Fuel>();
            }
            catch (Exception e)
            {
                Trace.TraceWarning("FuelViewModel: library fuels not read: " + e.Message);
            }
            foreach (var item in (items ?? new List<ILibraryItem<Fuel>>()).OrderBy(x => x.IsReadOnly))
            {
                if (options.Any(x => x.Name == item.Name)) continue;
                options.Add(new FuelOption(item.Name, item.IsReadOnly ? FuelOptionSource.SystemLibrary : FuelOptionSource.UserLibrary, null, item));
            }
            return options;
        }

        private void OnComponentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(IFuelComponent.ResourceName) || args.PropertyName == nameof(IFuelComponent.FuelResource))
            {
                _selectedFuel = null;
                RaisePropertyChanged(nameof(SelectedFuel));
                RaisePropertyChanged(nameof(Fuel));
            }
        }

        private void OnLibraryChanged(object sender, EventArgs args)
        {
            _fuelOptions = null;
            _selectedFuel = null;
            RaisePropertyChanged(nameof(FuelOptions));
            RaisePropertyChanged(nameof(SelectedFuel));
        }

        /// <summary>
        /// Stops listening to the component and the library.
        /// </summary>
        public void Dispose()
        {
            if (_component is System.ComponentModel.INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= OnComponentPropertyChanged;
            }
            LibraryService.Instance.LibraryChanged -= OnLibraryChanged;
        }
    }
}
