/*
 * Drives a library picker for one model type T: it loads that type's library items, wraps each in
 * a picker view model chosen by T, and moves Mode between Splash, Loading, Table and Component as
 * the user lists, copies, creates, deletes or imports items. Each path that yields an editable
 * item goes through LibraryService.Instance.CopyItem, then sets SelectedItem and Component mode.
 * Creating from a template looks up the item name for a key in _templates and the picker type for
 * T in _pickerLookup, after adding a freshly built item to the library for some keys. The tariff
 * commands open modal dialogs and go on only when the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using RalbeTro.Controls.Design.ComponentPicker;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Tariff;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using JalleTro;

namespace NorroTra
{
	public class ItemSelectionViewModel<T> : ItemSelectionViewModel
		where T : class, IObjectName
	{
		/// <summary>
		/// Maps each CreateNew key to the exact library item name searched for after the refresh;
		/// for example "PV" selects the first item of type T named "Generic flat plate PV". A key
		/// absent here makes CreateNew throw an ArgumentException.
		/// </summary>
		private readonly Dictionary<string, string> _templates = new Dictionary<string, string>
		{
			{"GeneratorFixed", "Generic 100kW Fixed Capacity Genset"},
			{"GeneratorSizeYourOwn", "Generic Medium Genset (size-your-own)"},
			{"PV", "Generic flat plate PV"},
			{"StorageIdealized", "Generic 1kWh Li-Ion"},
			{"StorageKinetic", "Generic 1kWh Lead Acid"},
			{"StorageAsm", "Generic 1kWh Li-Ion [ASM]"},
			{"StorageFlywheel", "Generic 100kW Flywheel [Flywheel Model]"},
			{"WindTurbine", "Generic 1 kW"},
			{"Converter", "System Converter"},
			{"IncentiveProduction", "Production-Based Template"},
			{"IncentiveCapacity", "Capacity-Based Template"},
			{"IncentiveCapital", "Capital-Based Template"},
			{"IncentiveDepreciation", "Depreciation"},
			{"DemandResponse", "Generic Demand Response"},
			{"Utility", "Empty Utility Tariff"},
			{"FastCharger", "On-Demand EV Charger"},
			{"DeferrableCharger", "Deferrable EV Charger"},
			{"TimeOfDelivery", "Time of Delivery"},
			{"SolarStoragePpa", "Solar + Storage PPA"},
			{"DayAheadMarket", "Day Ahead Market"},
			{"FifteenMinutesMarket", "Fifteen Minutes Market"},
			{"RealtimeMarket", "Realtime Market"},
			{"ResourceAdequacy", "Resource Adequacy"},
			{"RegulationMarket", "Frequency Regulation"}
		};

		/// <summary>
		/// Maps the exact type T to a picker view model type, built by Activator.CreateInstance
		/// with the library item as its single constructor argument, so each listed picker needs
		/// such a constructor. Lookup uses typeof(T) only, so a subclass used as T finds no entry
		/// unless it is listed itself.
		/// </summary>
		private readonly Dictionary<Type, Type> _pickerLookup = new Dictionary<Type, Type>
		{
			{typeof(BelviNia.Model.Components.Storage.Storage), typeof(StoragePickerItemViewModel)},
			{typeof(BelviNia.Model.Components.WindTurbine), typeof(WindTurbinePickerItemViewModel)},
			{typeof(BelviNia.Model.Components.Converter), typeof(ConverterPickerItemViewModel)},
			{typeof(BelviNia.Model.Components.Generator), typeof(GeneratorPickerItemViewModel)},
			{typeof(BelviNia.Model.Components.PV), typeof(PvPickerItemViewModel)},
			{typeof(BelviNia.Model.Incentives.Incentive), typeof(IncentivePickerItemViewModel)},
			{typeof(BelviNia.Model.DemandResponseProgram), typeof(DemandResponsePickerItemViewModel)},
			{typeof(BelviNia.Model.Components.Utility.Utility), typeof(UtilityPickerItemViewModel)},
			{typeof(EvCharger), typeof(EvChargerPickerItemViewModel)},
			{typeof(ContractedRevenueStream), typeof(ContractedRevenueStreamPickerItemViewModel)},
			{typeof(EnergyMarket), typeof(EnergyMarketPickerItemViewModel)},
			{typeof(CapacityMarket), typeof(CapacityMarketPickerItemViewModel)},
			{typeof(RegulationMarket), typeof(RegulationMarketPickerItemViewModel)}
		};

		public ItemSelectionViewModel()
		{
			LoadCommand = new RelayCommand(async o => await Load(), "Load Library");
			CopyCommand = new RelayCommand(Copy, "Copy");
			// CreateNew receives the command parameter as a string; a non-string parameter arrives
			// as null.
			CreateNewCommand = new RelayCommand(async o => await CreateNew(o as string), "Create New");
			DeleteCommand = new RelayCommand(async () => await Delete(), "Delete");
			DownloadTariffCommand = new RelayCommand(async () => await DownloadTariff(), "Download tariff");
			MergeTariffsCommand = new RelayCommand(async () => await MergeTariffs(), "Merge tariffs");
			SimpleTariffCommand = new RelayCommand(SimpleTariff, "Simple Tariff");

			// Nothing is listed until Load runs, through the command or a Reload notification.
			Mode = SelectionMode.Splash;

			// Listening to its own notifications lets a PropertyChanged raised with the name
			// "Reload" trigger a fresh Load.
			PropertyChanged += OnPropertyChanged;
		}

		/// <summary>
		/// Any other property name is ignored.
		/// </summary>
		private async void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Reload")
			{
				await Load();
			}
		}

		private async Task Load()
		{
			// Table is set only after Items is replaced, so an exception during the refresh leaves
			// the view in Loading.
			Mode = SelectionMode.Loading;
			await LibraryService.Instance.RefreshLibraries();
			var libraryItems = LibraryService.Instance.GetItems<T>();
			// For the utility type, the library entry named "Genability" is dropped from the list.
			if (typeof(T) == typeof(Utility))
			{
				libraryItems = libraryItems.Where(item => item.Name != "Genability").ToList();
			}
			var items = libraryItems.Select(ItemToPickerViewModel).ToList();
			// Ordering comes from the default comparer of the picker view models, so the rule
			// lives in those types.
			items.Sort();
			Items = items;
			Mode = SelectionMode.Table;
		}

		private void Copy()
		{
			// Without a selection there is nothing to copy and Mode stays as it was.
			if (SelectedItem == null)
			{
				return;
			}
			Save();
			var copy = LibraryService.Instance.CopyItem(SelectedItem.Item);
			// Types without a picker entry fall back to a generic picker, as in the listing.
			SelectedItem = ItemToPickerViewModel((ILibraryItem<T>)copy);
			// The copy, not the original, becomes the selection edited in Component mode.
			Mode = SelectionMode.Component;
		}

		/// <summary>
		/// Runs in two stages: for some keys it first builds a default item and adds it to the
		/// library, then for every key it reloads the libraries and selects a copy of the first
		/// item of type T whose name matches the key's _templates entry.
		/// </summary>
		private async Task CreateNew(string param)
		{
			// On-demand charger defaults: two vehicle types whose Frequency values 30 and 70 add
			// up to 100, and three plugs capped at 150 each.
			if (param == "FastCharger")
			{
				var fastCharger = new BelviNia.Model.Components.ElectricVehicle.FastCharger
				{
					Name = "On-Demand EV Charger",
					Abbreviation = "Fast EV",
					ScaledAverageDailyCharges = new Variable<decimal> { decimal.Zero },
					ChargingDurationNoise = decimal.Zero,
					DailyNoise = decimal.Zero,
					ElectricVehiclePopulation = new System.Collections.ObjectModel.ObservableCollection<ElectricVehicleProperties>
					{
						new EvFastChargeProperties
						{
							Name = "Tesla",
							AverageChargingDuration = 40,
							Frequency = 30,
							MaxPower = 150
						},
						new EvFastChargeProperties
						{
							Name = "Leaf",
							AverageChargingDuration = 20,
							Frequency = 70,
							MaxPower = 50
						},
					},
					QueueWhenFull = true,
					MaxPowerPerPlug = 150,
					TimestepNoise = decimal.Zero,
					PlugQuantity = 3
				};

				// Stored as EvCharger, so the later search finds it only when T is EvCharger.
				LibraryService.Instance.AddNewItem<EvCharger>(fastCharger.Name, fastCharger);
			}

			if (param == "DeferrableCharger")
			{
				// Deferrable defaults: six plugs capped at 20, an 8-hour mean duration and the
				// same 30/70 population split.
				var deferrableCharger = new DeferrableCharger()
				{
					Abbreviation = "Smart EV",
					ChargedKwhVariabilityPercent = decimal.Zero,
					DurationVariabilityPercent = decimal.Zero,
					DurationMeanHours = 8,
					DailyNoise = decimal.Zero,
					ScaledAverageDailyCharges = new Variable<decimal> { decimal.Zero },
					DailyChargesFactorMultiYear = new MultiYearVariable(),
					ElectricVehiclePopulation = new System.Collections.ObjectModel.ObservableCollection<ElectricVehicleProperties>
					{
						new EvDeferrableProperties
						{
							Name =  "Tesla",
							Frequency = 30,
							MaxPower = 20,
						},
						new EvDeferrableProperties
						{
							Name =  "Leaf",
							Frequency = 70,
							MaxPower = 6,
						},
					},
					MaxPowerPerPlug = 20,
					Name = "Deferrable EV Charger",
					TimestepNoise = decimal.Zero,
					PlugQuantity = 6
				};

				LibraryService.Instance.AddNewItem<EvCharger>(deferrableCharger.Name, deferrableCharger);
			}

			if (param == "TimeOfDelivery")
			{
				var timeOfDelivery = new TimeOfDelivery();

				// The later search matches the name in _templates, so this item is found there
				// only if its default Name equals that entry.
				LibraryService.Instance.AddNewItem<ContractedRevenueStream>(timeOfDelivery.Name, timeOfDelivery);
			}

			if (param == "DayAheadMarket")
			{
				var dayAheadMarket = new EnergyMarket { MarketKind = MarketKind.DayAhead, Name = "Day Ahead Market", Abbreviation = "DAM" };

				// The type argument is inferred as EnergyMarket; the name equals the _templates
				// entry for this key.
				LibraryService.Instance.AddNewItem(dayAheadMarket.Name, dayAheadMarket);
			}

			if (param == "FifteenMinutesMarket")
			{
				var fifteenMinutesMarket = new EnergyMarket { MarketKind = MarketKind.FifteenMinutes, Name = "Fifteen Minutes Market", Abbreviation = "FMM" };

				LibraryService.Instance.AddNewItem(fifteenMinutesMarket.Name, fifteenMinutesMarket);
			}

			if (param == "RealtimeMarket")
			{
				var realtimeMarket = new EnergyMarket { MarketKind = MarketKind.Realtime, Name = "Realtime Market", Abbreviation = "RTM" };

				LibraryService.Instance.AddNewItem(realtimeMarket.Name, realtimeMarket);
			}

			if (param == "ResourceAdequacy")
			{
				var resourceAdequacy = new ResourceAdequacy();

				LibraryService.Instance.AddNewItem<CapacityMarket>(resourceAdequacy.Name, resourceAdequacy);
			}

			if (param == "RegulationMarket")
			{
				var regulationMarket = new RegulationMarket();

				LibraryService.Instance.AddNewItem(regulationMarket.Name, regulationMarket);
			}

			// These checks run after any AddNewItem above, so failing the picker check still
			// leaves that item in the library.
			if (!_templates.ContainsKey(param)) throw new ArgumentException(string.Concat("Unknown template: ", param));
			if (!_pickerLookup.ContainsKey(typeof(T))) throw new ArgumentException(string.Concat("Unknown picker: ", typeof(T).Name));

			Mode = SelectionMode.Loading;
			await LibraryService.Instance.RefreshLibraries();
			// A named library is included after the refresh so that its template items are among
			// those searched.
			await LibraryService.Instance.IncludeLibrary("HOMER Grid 1.5");
			foreach (var item in LibraryService.Instance.GetItems<T>())
			{
				// Only an exact name match counts, and the break below makes the first match win.
				if (item.Name != _templates[param])
				{
					continue;
				}
				// A copy of the template, not the template itself, is wrapped and selected.
				SelectedItem = (PickerItemViewModel)Activator.CreateInstance(_pickerLookup[typeof(T)], LibraryService.Instance.CopyItem(item));
				Mode = SelectionMode.Component;
				break;
			}
			// With no matching name Mode is still Loading from above, so it falls back to Splash.
			if (Mode != SelectionMode.Component) Mode = SelectionMode.Splash;
		}

		private async Task MergeTariffs()
		{
			var vm = new CombineTariffsViewModel();
			var window = new CombineTariffsWindow { DataContext = vm };
			var res = window.ShowDialog();
			// ShowDialog returns bool?, so both false and null count as cancel.
			if (res != true) return;
			var utility = await vm.GetCombinedUtility();
			// The combined utility's own name labels the new item.
			var item = new LibraryItem<Utility>
			{
				Data = utility,
				Name = utility.Name
			};
			var result = LibraryService.Instance.CopyItem(item);
			SelectedItem = new UtilityPickerItemViewModel(result);
			Mode = SelectionMode.Component;
		}

		private async Task DownloadTariff()
		{
			var vm = new GenabilityTariffViewModel();
			var window = new GenabilityTariffWindow { DataContext = vm };
			var res = window.ShowDialog();
			if (res != true) return;
			var utility = await vm.GetUtility();
			// Unlike MergeTariffs, no Name is set on this item.
			var item = new LibraryItem<Utility>
			{
				Data = utility
			};

			var result = LibraryService.Instance.CopyItem(item);
			SelectedItem = new UtilityPickerItemViewModel(result);
			Mode = SelectionMode.Component;
		}

		private async Task Delete()
		{
			if (SelectedItem == null) return;
			var result = MessageBox.Show("Are you sure you want to delete this item?", "Delete Confirmation", MessageBoxButton.OKCancel);
			if (result == MessageBoxResult.Cancel) return;
			Mode = SelectionMode.Loading;
			LibraryService.Instance.RemoveItem(SelectedItem.Item, true);
			// Cleared before reloading because the removed item is no longer in the list.
			SelectedItem = null;
			await Load();
			// Load always ends in Table, so the mode is corrected here: an empty or null list
			// returns to Splash.
			Mode = Items?.Count > 0 ? SelectionMode.Table : SelectionMode.Splash;
		}

		/// <summary>
		/// Synchronous because name and data come straight from the dialog's view model,
		/// vm.TariffName and vm.Utility.
		/// </summary>
		private void SimpleTariff()
		{
			var vm = new CreateTariffViewModel();
			var window = new CreateTariffWindow { DataContext = vm };
			var res = window.ShowDialog();
			if (res != true) return;
			var utility = LibraryService.Instance.CopyItem(new LibraryItem<Utility>
			{
				Name = vm.TariffName,
				Data = vm.Utility
			});
			SelectedItem = new UtilityPickerItemViewModel(utility);
			Mode = SelectionMode.Component;
		}

		private PickerItemViewModel ItemToPickerViewModel(ILibraryItem<T> item)
		{
			// The result depends only on T, so every item in one Load gets the same picker type.
			var hasPicker = _pickerLookup.ContainsKey(typeof(T));

			// Types without a picker entry fall back to a generic picker, unlike CreateNew,
			// which requires an entry.
			return hasPicker ? (PickerItemViewModel)Activator.CreateInstance(_pickerLookup[typeof(T)], item) : new GenericPickerItemViewModel(item);
		}
	}
}
