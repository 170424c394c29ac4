/*
 * Edits one grid definition by keeping four copies of it, one per rate mode (simple, real-time,
 * structured, extension), and swapping the chosen copy into the problem when the user picks a
 * mode. The constructor settles the mode flags, shows one-time notices, computes failures and then
 * builds the four copies. The mode setters call NewGrid, which removes the old copy from the
 * problem and adds the new one. Rates, demand rates, outage imports and library selection all act
 * on the current copy in _grid, and most changes end in a property-changed notice so bound views
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls.Design.GapFiller;
using RalbeTro.Properties;
using RalbeTro.Utils;
using ObvoMex.Model;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.Grids;
using BelviNia.Model.Outages;
using BelviNia.Model.TimeSeries;
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Properties;
using BelviNia.Utils;
using JalleTro;
using Model = BelviNia.Model;

namespace RalbeTro.Controls.Design.Grid
{
	public class GridViewModel : DesignViewModel
	{
		public GridViewModel()
		{
			// Only used by the designer
		}

		/// <summary>
		/// Creates a new instance of GridViewModel and hooks up the commands
		/// </summary>
		/// <param name="grid"></param>
		[UsedImplicitly]
		public GridViewModel(Model.Grids.Grid grid)
		{
			// _grid starts as the passed grid; CopyModelGridToFields at the end keeps this same
			// object as the copy for its own mode.
			_grid = grid;
		    if (!InDesignMode)
		    {
		        LibraryService.Instance.LibraryChanged += (sender, args) =>
		        {
		            // Setting null through the setter notifies bindings, and the
		            // LibraryComponentsList getter then reloads the list from the library on its
		            // next read.
		            LibraryComponentsList = null;
		        };
		    }
			AddRateCommand = new RelayCommand(AddRate, "Grid AddRate");
			AddDemandRateCommand = new RelayCommand(AddDemandRate, "Grid AddDemandRate");
			ImportRatesCommand = new RelayCommand(ImportRates, "Grid Import");
			// The command parameter is cast to string and used as the open-file dialog title, so a
			// non-string parameter makes the cast throw.
			ImportCommand = new RelayCommand(o => Import((string) o), "LoadSetup Import");
		    ImportEditCommand = new RelayCommand(o => ImportEdit(), "LoadSetup ImportEdit");
		    MonthlyPurchaseCommand = new RelayCommand(MonthlyPurchase, "Grid MonthlyPurchase");

			// We can be in this state if there isn't another type defined
			if (!(_grid.GridExtension || _grid.RealtimeRates || _grid.StructuredRates))
			{
				// Only SimpleRates is set. The condition above already proved the other three
				// flags false, so GetGridType returns 0 for this grid afterwards.
				_grid.SimpleRates = true;
			}
			// Notify about migrated demand charges if needed
		    if (_grid.NeedDemandScheduleMigratedUserNotification && Application.Current != null)
		    {
		        // Each notice clears its flag right after it is shown, so it appears once per grid
		        // object. With no WPF Application the flag stays set.
		        MessageBox.Show("Demand charges are now defined in the separate Demand Rates schedule. The demand charges from the grid rate schedule in this file have been copied to the new demand rate schedule. See the Power Prices and Demand Rates tabs in the grid menu for details.", "Migrated demand charges");
		        _grid.NeedDemandScheduleMigratedUserNotification = false;
		    }

            // Notify about fixed grid mode if needed
            if (_grid.NeedGridDefinitionFixedUserNotification && Application.Current != null)
            {
                MessageBox.Show("There was a problem with the grid definition in the saved file. The grid definition was repaired automatically. Please verify the grid mode (Simple, Real-time, Structured, or Extension) in the grid menu.", "Grid definition repaired");
                _grid.NeedGridDefinitionFixedUserNotification = false;
            }

		    // Failures are computed on the original grid from the problem's timestep count and
		    // year before CopyModelGridToFields clones it.
		    _grid.RecalculateGridFailures(ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.NumTimesteps, ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
		    RaisePropertyChanged("GridFailures");
			CopyModelGridToFields(_grid);
		}

        /// <summary>
        /// Reads through Grid, so it shows the failures of whichever copy is current.
        /// </summary>
        public List<bool> GridFailures => Grid.GridFailures;

        /// <summary>
        /// Keeps the passed grid for its own mode and clones it for the other three. Example: a
        /// structured grid (type 2) becomes _structuredGrid itself, while the simple, real-time and
        /// extension fields get clones that SetGridType then converts. Also called when a library
        /// entry is selected, which replaces all four copies.
        /// </summary>
        private void CopyModelGridToFields(Model.Grids.Grid grid)
		{
			_simpleGrid = GetGridType(grid) == 0 ? grid : grid.Clone();
			_realtimeGrid = GetGridType(grid) == 1 ? grid : grid.Clone();
			_structuredGrid = GetGridType(grid) == 2 ? grid : grid.Clone();
			_extensionGrid = GetGridType(grid) == 3 ? grid : grid.Clone();

			// The copy already in its mode returns early in SetGridType; each clone gets its flags
			// and mode-specific settings reset.
			SetGridType(_simpleGrid, 0);
			SetGridType(_realtimeGrid, 1);
			SetGridType(_structuredGrid, 2);
			SetGridType(_extensionGrid, 3);
		    // Only the real-time and structured copies get rate and failure watchers and default
		    // rate colors.
		    SetWatchersAndRateColors(_realtimeGrid);
		    SetWatchersAndRateColors(_structuredGrid);
		    // SellbackText depends on _simpleGrid.NetMetering, so any property change on the
		    // simple copy re-raises it.
		    _simpleGrid.PropertyChanged += (sender, args) =>
		    {
		        RaisePropertyChanged("SellbackText");
		    };
		}

		/// <summary>
		/// Returns early when the grid already has that mode, so the source grid's own settings are
		/// not reset. A gridType outside 0 to 3 matches no case and changes nothing.
		/// </summary>
		private void SetGridType(Model.Grids.Grid grid, int gridType)
		{
			if(GetGridType(grid) == gridType)
			{ return; }
			
			switch (gridType)
			{
				case 0:
					SetupSimpleGrid(grid);
					break;
				case 1:
					SetupRealtimeGrid(grid);
					break;
				case 2:
					SetupScheduledGrid(grid);
					break;
				case 3:
					SetupExtensionGrid(grid);
					break;
			}
		}

		/// <summary>
		/// Besides the mode flags, this sets several sensitivities to single fixed values, replaces
		/// the rate, demand and scheduled-failure schedules with empty ones, clears demand rates
		/// and turns off purchase limits and the price-based battery and sale rules.
		/// </summary>
		private static void SetupSimpleGrid(Model.Grids.Grid grid)
		{
			grid.SimpleRates = true;
			grid.RealtimeRates = false;
			grid.StructuredRates = false;
			grid.GridExtension = false;
			grid.GridCapitalCostSensitivity.SetValue(0.1m);
			grid.InterconnectionChargeSensitivity.SetValue(0.1m);
			grid.MeanFailureFrequencySensitivity.SetValue(0.1m);
		    grid.PurchaseCapacityOptimization.SetValue(999999m);
		    grid.SaleCapacitySensitivity.SetValue(999999m);
			grid.StandbyChargeSensitivity.SetValue(0.1m);
			grid.UseMaxNetGridPurchaases = false;
			grid.UseMonthlyPurchaseCapacity = false;
			grid.Schedule = ScheduleUtils.CreateEmptySchedule();
			grid.DemandRates.Clear();
			grid.DemandSchedule = ScheduleUtils.CreateEmptySchedule();
			grid.ScheduledFailures = ScheduleUtils.CreateEmptySchedule();
            grid.UseProhibitBatteryDischargingBelowPrice = false;
            grid.UseProhibitBatteryChargingAbovePrice = false;
		    grid.UseProhibitGridFromChargingBatteryAbovePrice = false;
		    grid.UseProhibitGridSalesBelowSellbackRate = false;
		    grid.UseProhibitGridSalesFromBatteryBelowSellbackRate = false;
            grid.ConsiderSystemsWithoutGrid = false;
		}

		private static void SetupRealtimeGrid(Model.Grids.Grid grid)
		{
			grid.SimpleRates = false;
			grid.RealtimeRates = true;
			grid.StructuredRates = false;
			grid.GridExtension = false;
			// Net metering is turned off in the real-time copy; rates and schedules are kept.
			grid.NetMetering = false;
		}

		/// <summary>
		/// Clears the same price-based battery and grid-sale rules as the simple setup but keeps
		/// schedules, rates and sensitivities.
		/// </summary>
		private static void SetupScheduledGrid(Model.Grids.Grid grid)
		{
			grid.SimpleRates = false;
			grid.RealtimeRates = false;
			grid.StructuredRates = true;
			grid.GridExtension = false;
            grid.UseProhibitBatteryDischargingBelowPrice = false;
            grid.UseProhibitBatteryChargingAbovePrice = false;
		    grid.UseProhibitGridFromChargingBatteryAbovePrice = false;
		    grid.UseProhibitGridSalesBelowSellbackRate = false;
		    grid.UseProhibitGridSalesFromBatteryBelowSellbackRate = false;
		}


		/// <summary>
		/// Only the mode flags change; all other settings of the copy are kept.
		/// </summary>
		private static void SetupExtensionGrid(Model.Grids.Grid grid)
		{
			grid.SimpleRates = false;
			grid.RealtimeRates = false;
			grid.StructuredRates = false;
			grid.GridExtension = true;
		}

		/// <summary>
		/// Maps exactly one set flag to a mode code: 0 simple, 1 real-time, 2 structured, 3
		/// extension. Any other combination, such as no flag or two flags set, falls through to 0,
		/// so such a grid is treated as simple.
		/// </summary>
		private static int GetGridType(Model.Grids.Grid grid)
		{
			if (grid.SimpleRates && !grid.RealtimeRates && !grid.StructuredRates && !grid.GridExtension)
			{
				return 0;
			}
			if (!grid.SimpleRates && grid.RealtimeRates && !grid.StructuredRates && !grid.GridExtension)
			{
				return 1;
			}
			if (!grid.SimpleRates && !grid.RealtimeRates && grid.StructuredRates && !grid.GridExtension)
			{
				return 2;
			}
			if (!grid.SimpleRates && !grid.RealtimeRates && !grid.StructuredRates && grid.GridExtension)
			{
				return 3;
			}
			return 0;
		}
        
        /// <summary>
        /// Wires one copy's collections to this view model. Changes to the connection or demand
        /// rate lists raise an empty property name, which refreshes every binding, and changes to
        /// the three failure sensitivities recompute failures.
        /// </summary>
        private void SetWatchersAndRateColors(Model.Grids.Grid grid)
        {
            grid.ConnectionRates.CollectionChanged += (sender, args) => RaisePropertyChanged("");
            // Property changes inside connection rates go to ConnectionRatePropertyChanged, which
            // reacts only to Id changes.
            grid.ConnectionRates.ChildrenPropertyChanged(ConnectionRatePropertyChanged);
            grid.DemandRates.CollectionChanged += (sender, args) => RaisePropertyChanged("");
            grid.DemandRates.ChildrenPropertyChanged((sender, args) => RaisePropertyChanged(""));
            grid.MeanFailureFrequencySensitivity.CollectionChanged += (sender, args) => RecalculateGridFailures(grid);
            grid.MeanRepairTimeSensitivity.CollectionChanged += (sender, args) => RecalculateGridFailures(grid);
            grid.VariationInRepairTimeSensitivity.CollectionChanged += (sender, args) => RecalculateGridFailures(grid);

            // Set id (color) on all rates
            for (var idx = 0; idx < grid.ConnectionRates.Count; idx++)
            {
                if (grid.ConnectionRates[idx].Id == 0)
                {
                    // Rates with Id 0 get a palette color by position, and the index wraps: with a
                    // palette of 8 colors, the rate at position 9 gets color 1. ConvertBack turns
                    // that color into the uint id stored on the rate.
                    grid.ConnectionRates[idx].Id = (uint)new RateIdToColorConverter().ConvertBack(_colors[idx % _colors.Count], typeof(Color), null, null);
                }
            }
            for (var idx = 0; idx < grid.DemandRates.Count; idx++)
            {
                if (grid.DemandRates[idx].Id == 0)
                {
                    grid.DemandRates[idx].Id = (uint)new RateIdToColorConverter().ConvertBack(_colors[idx % _colors.Count], typeof(Color), null, null);
                }
            }

            // These handlers stay attached while the copy is not current, so failure changes on it
            // still raise GridFailures, which then reads the current copy.
            grid.PropertyChanged += (sender, args) =>
            {
                // Recalculate failures when using imported failures flips
                if (args.PropertyName == "UseImportedFailures")
                {
                    RecalculateGridFailures(grid);
                }
                // if failures change then refresh the UI
                if (args.PropertyName == "GridFailures")
                {
                    RaisePropertyChanged("GridFailures");
                }
            };
        }
        
        /// <summary>
        /// Uses the same problem timestep count and year as the constructor, then notifies bindings
        /// of GridFailures.
        /// </summary>
        private void RecalculateGridFailures(Model.Grids.Grid grid)
        {
            grid.RecalculateGridFailures(ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.NumTimesteps, ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
            RaisePropertyChanged("GridFailures");
        }

        /// <summary>
        /// Reads the current copy but writes all four, so switching mode keeps the name. No change
        /// notification is raised here.
        /// </summary>
        public string Name
		{
			get { return _grid.Name; }
			set
			{
				_simpleGrid.Name = value;
				_realtimeGrid.Name = value;
				_structuredGrid.Name = value;
				_extensionGrid.Name = value;
			}
		}

		public string Abbreviation
		{
			get { return _grid.Abbreviation; }
            set
			{
				_simpleGrid.Abbreviation = value;
				_realtimeGrid.Abbreviation = value;
				_structuredGrid.Abbreviation = value;
				_extensionGrid.Abbreviation = value;
			}
		}

		/// <summary>
		/// The label for the sellback price
		/// </summary>
		public string SellbackText
		{
			// Example: with NetMetering on and a currency symbol of $, this reads Grid Net Excess
			// Price ($/kWh):. It always reads the simple copy, whichever mode is current.
			get { return "Grid " + (_simpleGrid.NetMetering ? "Net Excess Price" : "Sellback Price") + " (" + CurrencySymbol + "/kWh):"; }
		}

		/// <summary>
		/// Remove the current grid from the current file
		/// </summary>
		protected override void Remove(string design)
		{
			// Hands the current copy to the design page under the component kind Grid.
			ControlsViewModel.DesignPage.DesignRemove("Grid", _grid);
		}

		/// <summary>
		/// Save the current grid to the library
		/// </summary>
		protected override void SaveToLibrary()
		{
			try
			{
				// Saves only the current copy, under its name. Errors are shown to the user and
				// traced, and nothing is rethrown.
				LibraryService.Instance.AddNewItem(_grid.Name, _grid);
				MessageBox.Show("Grid definition was saved to the library.", "Component Saved");
			}
			catch (Exception e)
			{
				MessageBox.Show(RalbeTro.Properties.Resources.ComponentViewModel_SaveToLibrary_Error_saving_file__ + e.Message);
				Trace.TraceError("AddNewItem: " + e.Message);
			}
		}

		public ICommand ImportRatesCommand { get; set; }
		public ICommand AddRateCommand { get; set; }
		public ICommand AddDemandRateCommand { get; set; }

		public ICommand MonthlyPurchaseCommand { get; set; }

		public bool SimpleRates
		{
			get { return _grid.SimpleRates; }
			set
			{
				// Setting false is ignored; a mode is left only by setting another mode true.
				if (!value) { return; }
				NewGrid(_simpleGrid);
				// Tabs 0 and 4 stay selected; any other tab switches back to tab 0.
				if (SelectedViewTabIndex != 0 && SelectedViewTabIndex != 4) { SelectedViewTabIndex = 0; }
			}
		}

		public bool RealtimeRates
		{
			get { return _grid.RealtimeRates; }
			set
			{
				if (!value) { return; }
				NewGrid(_realtimeGrid);
                // Recomputes on the new current copy; unlike StructuredRates, this setter does not
                // raise GridFailures itself.
                Grid.RecalculateGridFailures(ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.NumTimesteps, ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
            }
		}

		public bool StructuredRates
		{
			get { return _grid.StructuredRates; }
			set
			{
				if (!value) { return; }
				NewGrid(_structuredGrid);
                RecalculateGridFailures(Grid);
            }
		}

		public bool GridExtension
		{
			get { return _grid.GridExtension; }
			set
			{
				if (!value) { return; }
				NewGrid(_extensionGrid);
				// Any tab other than 0 switches back to tab 0.
				if (SelectedViewTabIndex != 0) { SelectedViewTabIndex = 0; }
			}
		}

		public int SelectedViewTabIndex
		{
			get { return _selectedViewTab; }
			set
			{
				Set(ref _selectedViewTab, value, "SelectedViewTabIndex");
			}
		}

		/// <summary>
		/// Perform all the operations needed to make the given grid into the new current grid
		/// </summary>
		/// <param name="grid"></param>
		private void NewGrid(Model.Grids.Grid grid)
		{
			// Selecting the copy that is already current does nothing. Otherwise the old copy
			// leaves the problem before the new one joins, so the problem holds one grid from this
			// view model at a time.
			if (_grid == grid) { return; }
			ControlsViewModel.Homer.Problem.Remove(_grid);
			_grid = grid;
			ControlsViewModel.Homer.Problem.Add(_grid);

			RaisePropertyChanged(""); // Raise all property changed since all properties are different
		}

		private void MonthlyPurchase()
		{
			// The dialog edits the current copy, and ShowDialog blocks until it closes.
			new MonthlyPurchaseWindow {DataContext = new MonthlyPurchaseViewModel(_grid)}.ShowDialog();
		}

		/// <summary>
		/// Import a file with real time rates
		/// </summary>
		private void ImportRates()
		{
			var fileDialog = new Microsoft.Win32.OpenFileDialog {Title = RalbeTro.Properties.Resources.GridViewModel_ImportRates_Import_Real_Time_Rates, DefaultExt = ".txt"};
			// A cancelled dialog returns without any change.
			if (fileDialog.ShowDialog() != true) { return; }
            try
			{
                // Rates go into the current copy only. On an error the message is shown and
                // neither chart property is raised.
                _grid.ImportRates(fileDialog.FileName);
				RaisePropertyChanged("PowerPrice");
				RaisePropertyChanged("SellbackRate");
			}
			catch (Exception ex)
			{
                MessageBox.Show(ex.Message);
			}
		}

		public ITimeSeries PowerPrice
		{
            get
			{
                // Returns null when no real-time prices are loaded, so bound charts get no series
                // rather than an empty one. The step length is RealtimeTimeSizeInMinutes cast to
                // int, and the series uses the problem's year.
                if (Grid.RealtimePowerPrice == null || Grid.RealtimePowerPrice.Count == 0) { return null; }
                return new SimpleTimeSeries(Grid.RealtimePowerPrice, (int)Grid.RealtimeTimeSizeInMinutes, "Power Price", "Power Price", CurrencySymbol, ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
			}
		}
        
		public ITimeSeries SellbackRate
		{
            get
            {
                if (Grid.RealtimeSellbackRate == null || Grid.RealtimeSellbackRate.Count == 0) { return null; }
                return new SimpleTimeSeries(Grid.RealtimeSellbackRate, (int)Grid.RealtimeTimeSizeInMinutes, "Sellback Rate", "Sellback Rate", CurrencySymbol, ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
			}
		}

        /// <summary>
        /// Returns true if a demand rate sensitivity is > 0 and demand rates exist
        /// </summary>
        public bool DemandChargeWarning
        {
            get
            {
                // Looks only at connection rates and returns true at the first one whose demand
                // sensitivity list is non-empty with a maximum above zero. Empty lists are skipped
                // before Max, which would throw on them.
                foreach (var gridConnectionRate in Grid.ConnectionRates)
                {
                    if (gridConnectionRate.DemandRateSensitivity.Count > 0 && gridConnectionRate.DemandRateSensitivity.Max() > 0)
                        return true;
                }
                return false;
            }
        }

        public BelviNia.Model.Grids.Grid Grid => _grid;

		private void AddRate()
		{
            // At the 100-rate limit a notice is shown over the main window and nothing is added.
            if (Grid.ConnectionRates.Count == _maxRates)
            {
                MessageBox.Show(Application.Current.MainWindow, RalbeTro.Properties.Resources.GridViewModel_AddRate_The_maximum_number_of_rates_is_ + _maxRates.ToString(), RalbeTro.Properties.Resources.GridViewModel_AddRate_Notice, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            var rate = new GridConnectionRate();
            // A new rate starts with one value in each sensitivity list: 0.1 for power price, 0.05
            // for sellback and 0 for demand.
            rate.GridPowerPriceSensitivity.Add(0.1m);
            rate.SellbackRateSensitivity.Add(0.05m);
            rate.DemandRateSensitivity.Add(0.0m);

            // set default color cyclically based on count
            rate.Id = (uint)new RateIdToColorConverter().ConvertBack(_colors[Grid.ConnectionRates.Count % _colors.Count], typeof(Color), null, null);
            // Example: with 2 rates already present, the new rate is named from the resource text,
            // a space and 3, and takes palette color 2.
            rate.Name = RalbeTro.Properties.Resources.GridViewModel_AddRate_Rate_ + " " + (Grid.ConnectionRates.Count + 1).ToString();
            Grid.ConnectionRates.Add(rate);	
		}

        private void AddDemandRate()
        {
            if (Grid.DemandRates.Count == _maxRates)
            {
                MessageBox.Show(Application.Current.MainWindow, RalbeTro.Properties.Resources.GridViewModel_AddRate_The_maximum_number_of_rates_is_ + _maxRates.ToString(), RalbeTro.Properties.Resources.GridViewModel_AddRate_Notice, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            var rate = new GridDemandRate();

            // set default color cyclically based on count
            rate.Id = (uint)new RateIdToColorConverter().ConvertBack(_colors[Grid.DemandRates.Count % _colors.Count], typeof(Color), null, null);
            // Unlike AddRate, no space is put between the resource text and the number.
            rate.Name = RalbeTro.Properties.Resources.GridViewModel_AddDemandRate_Demand_ + (Grid.DemandRates.Count + 1).ToString();
            Grid.DemandRates.Add(rate);
        }

	    /// <summary>
	    /// Each read builds new view models, so objects from an earlier read are not the same
	    /// instances as those in a later list.
	    /// </summary>
	    public List<ConnectionRateViewModel> RateViewModels => _grid.ConnectionRates.Select(rate => new ConnectionRateViewModel(this, rate)).ToList();

        public List<DemandRateViewModel> DemandRateViewModels => _grid.DemandRates.Select(rate => new DemandRateViewModel(this, rate)).ToList();

        public Brush[] ScheduleBrushes
        {
            get
            {
                // With no rates a single transparent brush is returned, so schedule views always
                // get at least one brush. Otherwise brush i has the color of rate i, in list
                // order.
                return _grid.ConnectionRates == null || _grid.ConnectionRates.Count == 0 
                    ? new Brush[]{ Brushes.Transparent }
                    : _grid.ConnectionRates.Select(rate => new SolidColorBrush((Color)new RateIdToColorConverter().Convert(rate.Id, typeof(uint), null, null))).Cast<Brush>().ToArray();
            }
        }

        public Brush[] ScheduleDemandBrushes
        {
            get
            {
                return _grid.DemandRates == null || _grid.DemandRates.Count == 0 
                    ? new Brush[]{ Brushes.Transparent }
                    : _grid.DemandRates.Select(rate => new SolidColorBrush((Color)new RateIdToColorConverter().Convert(rate.Id, typeof(uint), null, null))).Cast<Brush>().ToArray();
            }
        }

        /// <summary>
        /// Index 0 is green and 1 is black; ScheduledOutageBrushIndex picks between them.
        /// </summary>
        public Brush[] ScheduledOutageBrushes => new Brush[] { Brushes.Green, Brushes.Black};

        public int ScheduledOutageBrushIndex => ScheduledOutageNormalBrushSelected ? 0 : 1;

        public bool ScheduledOutageNormalBrushSelected
        {
            get { return _scheduledOutageNormalBrushSelected; }
            set
            {
                // ScheduledOutageBrushIndex is derived from this flag, so it is raised only when
                // Set reports that the value changed.
                if (Set(ref _scheduledOutageNormalBrushSelected, value, "ScheduledOutageNormalBrushSelected"))
                    RaisePropertyChanged("ScheduledOutageBrushIndex");
            }
        }

        public int SelectedRateIndex
        {
            // Falls back to 0 when nothing is selected. IndexOf gives -1 if the selected rate is
            // not in the current copy's list, as after a mode switch.
            get { return _grid.ConnectionRates == null || SelectedRateViewModel == null? 0 : _grid.ConnectionRates.IndexOf(SelectedRateViewModel.Rate); }
        }

        public int SelectedDemandRateIndex
        {
            get { return _grid.DemandRates == null || SelectedDemandRateViewModel == null ? 0 : _grid.DemandRates.IndexOf(SelectedDemandRateViewModel.DemandRate); }
        }

        public ConnectionRateViewModel SelectedRateViewModel
        {
            get { return _selectedRateViewModel; }
            set
            {
                Set(ref _selectedRateViewModel, value, "SelectedRateViewModel");
                // SelectedRateIndex is raised on every assignment, even when Set finds the value
                // unchanged.
                RaisePropertyChanged("SelectedRateIndex");
            }
        }

        public DemandRateViewModel SelectedDemandRateViewModel
        {
            get { return _selectedDemandRateViewModel; }
            set
            {
                Set(ref _selectedDemandRateViewModel, value, "SelectedDemandRateViewModel");
                RaisePropertyChanged("SelectedDemandRateIndex");
            }
        }

        // Grid library components
        public IList<ILibraryItem<Model.Grids.Grid>> LibraryComponentsList
        {
            // Loaded on first read and cached until a library change sets it back to null.
            get { return _libraryComponentsList ?? (_libraryComponentsList = LibraryService.Instance.GetItems<Model.Grids.Grid>()); }
            protected set { Set(ref _libraryComponentsList, value, "LibraryComponentsList"); }
        }

        public ILibraryItem<Model.Grids.Grid> SelectedLibraryComponent
        {
            get
            {
                // If we've already got a selection, return it
                if (_selectedLibraryComponent != null) return _selectedLibraryComponent;

                // If there is no grid object, return it (i.e. return null)
                if (_grid == null) return _selectedLibraryComponent;

                // Try to locate the selection entry in the library
                try
                {
                    // First throws InvalidOperationException when no library item has the grid's
                    // name. The catch returns null without caching, so the search runs again on
                    // every read. Matching is by name only.
                    _selectedLibraryComponent = LibraryComponentsList.First(item => item.Name == _grid.Name);
                }
                // This is the norm - the selected grid probably wasn't loaded from the library
                catch (InvalidOperationException)
                {
                    return null;
                }
                // Return the found entry
                return _selectedLibraryComponent;
            }
            set
            {
                // Choosing a library entry replaces the current copy in the problem with a new
                // grid created from that entry. It then rebuilds all four mode copies from it and
                // refreshes every binding.
                if (_selectedLibraryComponent == value) return;
                _selectedLibraryComponent = value;

                ControlsViewModel.Homer.Problem.Remove(_grid);
                // The created grid becomes the current copy, and CopyModelGridToFields keeps it as
                // the copy for its own mode.
                _grid = LibraryService.Instance.Create<Model.Grids.Grid>(_selectedLibraryComponent);
                ControlsViewModel.Homer.Problem.Add(_grid);
                CopyModelGridToFields(_grid);
                RaisePropertyChanged("");
            }
        }

        /// <summary>
        /// Only Id changes refresh the brushes; other edits to a rate do not raise ScheduleBrushes
        /// here.
        /// </summary>
        private void ConnectionRatePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // If the rate color was set, update the brushes
            if (args.PropertyName == "Id")
                RaisePropertyChanged("ScheduleBrushes");
        }

		/// <summary>
		/// Update the current grid
		/// </summary>
		public void Update()
		{
            // if we have the realtime grid, update it
		    if (RealtimeRates)
            {
                // Failures are recomputed only for the real-time or structured copy, whichever is
                // current. Simple and extension copies are left as they are, but GridFailures is
                // raised in every mode.
                _realtimeGrid.RecalculateGridFailures(ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.NumTimesteps, ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
            }
		    // or update the structured Grid outage 
		    if (StructuredRates)
            {
                _structuredGrid.RecalculateGridFailures(ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.NumTimesteps, ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
            }

            RaisePropertyChanged("GridFailures");
        }


        /// <summary>
        /// Changes the random failure seed and recalculates the grid outages.
        /// </summary>
        public void RecalculateRandomOutages()
        {
            // Update recomputes only in real-time or structured mode, so in the other modes the
            // seed changes without new outages being computed.
            Grid.RandomFailuresSeed += 1;
            Update();
        }

        public ICommand ImportCommand { get; protected set; }
        public ICommand ImportEditCommand { get; protected set; }
        
        /// <summary>
        /// Import failures through the gap filler and apply them to the grid
        /// </summary>
        protected void ImportEdit()
        {
            // The gap filler starts with an import, and its result is applied only if the dialog
            // returns true and the model has data.
            var model = new GapFillerViewModel(2007);
            model.Import(false);
            var window = new GapFillerWindow { DataContext = model, Owner = Application.Current.MainWindow };
            if (window.ShowDialog() != true || !model.HasData) { return; }

            // The filled series is copied into a new list. ImportedFailuresFilename is not set on
            // this path, unlike in Import.
            Grid.ImportedFailures = new List<decimal>(model.GetFilledTimeSeries());
            Update();
        }

        protected void Import(string title, string defaultExt = ".*")
        {
            var fileDialog = new Microsoft.Win32.OpenFileDialog { Title = title, DefaultExt = defaultExt };
            if (fileDialog.ShowDialog() != true) { return; }

            try
            {
                // The file is read as a general time series before anything is assigned, so a read
                // error leaves the grid unchanged and shows the resource message with the error
                // text.
                Grid.ImportedFailures = new List<decimal>(TimeSeriesReader.ReadFile(fileDialog.FileName, TimeSeriesReaderKind.General));
                Grid.ImportedFailuresFilename = fileDialog.FileName;
                Update();
            }
            catch (Exception ex)
            {
                MessageBox.Show(RalbeTro.Properties.Resources.ResourceView_ImportError_Message + "\n" + ex.Message,
                                RalbeTro.Properties.Resources.ResourceView_ImportError_Title, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// The copy currently in the problem. After the grid constructor it is always one of the
        /// four mode fields below.
        /// </summary>
        private BelviNia.Model.Grids.Grid _grid;
        /// <summary>
        /// A static palette shared by all instances; rate colors cycle through it by position.
        /// </summary>
        private static readonly IList<Color> _colors = ColorScheme.Lines.Colors;
        private ConnectionRateViewModel _selectedRateViewModel;
        private DemandRateViewModel _selectedDemandRateViewModel;
        /// <summary>
        /// The same limit applies to connection rates and to demand rates.
        /// </summary>
        private const int _maxRates = 100;
	    private int _selectedViewTab;
	    /// <summary>
	    /// One copy per mode. Only the current one is in the problem; the others keep their
	    /// settings, so switching back restores them.
	    /// </summary>
	    private Model.Grids.Grid _simpleGrid;
		private Model.Grids.Grid _realtimeGrid;
		private Model.Grids.Grid _structuredGrid;
		private Model.Grids.Grid _extensionGrid;
	    private bool _scheduledOutageNormalBrushSelected;
        private IList<ILibraryItem<Model.Grids.Grid>> _libraryComponentsList;
        private ILibraryItem<Model.Grids.Grid> _selectedLibraryComponent;
	}
}
