using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Elegant.Components;
using RalbeTro.Elegant.ElectricVehicle;
using RalbeTro.Elegant.FrontOfTheMeter;
using RalbeTro.Utils;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Elegant.Control
{
    /// <summary>
    /// The design page of the Elegant screens: it registers itself as ControlsViewModel.DesignPage and shows, for a
    /// design name (the component type's name, as the design view models pass typeof(T).Name), the Elegant multi
    /// view model of that component kind over the problem's collection of it.
    /// </summary>
    public class ElegantDesignViewModel : ControlsViewModel, IDesignControl
    {
        private static readonly Dictionary<string, Func<IList>> Collections = new Dictionary<string, Func<IList>>
        {
            ["PV"] = () => Homer.Problem.Pvs,
            ["WindTurbine"] = () => Homer.Problem.WindTurbines,
            ["Storage"] = () => Homer.Problem.Storage,
            ["Controller"] = () => Homer.Problem.Controllers,
            ["Custom"] = () => Homer.Problem.Customs,
            ["Utility"] = () => Homer.Problem.Utilities,
            ["EvCharger"] = () => Homer.Problem.EvChargers,
            ["EnergyMarket"] = () => Homer.Problem.EnergyMarkets,
            ["RegulationMarket"] = () => Homer.Problem.RegulationMarkets,
            ["CapacityMarket"] = () => Homer.Problem.CapacityMarkets,
            ["ContractedRevenueStream"] = () => Homer.Problem.ContractedRevenueStreams,
        };

        private static readonly Dictionary<string, Func<ElegantMultiComponentViewModel>> Views = new Dictionary<string, Func<ElegantMultiComponentViewModel>>
        {
            ["PV"] = () => new MultiPvViewModel(),
            ["WindTurbine"] = () => new MultiWindTurbineViewModel(),
            ["Storage"] = () => new MultiStorageViewModel(),
            ["Controller"] = () => new MultiControllerViewModel(),
            ["Custom"] = () => new MultiCustomViewModel(),
            ["Utility"] = () => new MultiUtilityViewModel(),
            ["EvCharger"] = () => new MultiEvChargerViewModel(),
            ["EnergyMarket"] = () => new MultiEnergyMarketViewModel(),
            ["RegulationMarket"] = () => new MultiRegulationMarketViewModel(),
            ["CapacityMarket"] = () => new MultiCapacityMarketViewModel(),
            ["ContractedRevenueStream"] = () => new MultiContractedRevenueStreamViewModel(),
        };

        private DesignViewModel _selectedDesignViewModel;
        private string _shownDesign;

        public ElegantDesignViewModel()
        {
            DesignPage = this;
            ShowOrAddDesignCommand = new RelayCommand(o => ShowOrAdd(o as string), "EDVM ShowOrAdd");
            ShowDesignCommand = new RelayCommand(Show, "EDVM Show");
            AddDesignCommand = new RelayCommand(o => AddDesign(o as string), "EDVM Add");
            RemoveDesignCommand = new RelayCommand(o => DesignRemove(o as string, SelectedDesignViewModel?.GetItem(), SelectedDesignViewModel), "EDVM Remove");
        }

        public ICommand ShowOrAddDesignCommand { get; }
        public ICommand ShowDesignCommand { get; }
        public ICommand AddDesignCommand { get; }
        public ICommand RemoveDesignCommand { get; }

        public HelpfulTipViewModel HelpfulTipViewModel { get; } = new HelpfulTipViewModel();
        public ObservableCollection<HelpfulTipItem> HelpfulTips => HelpfulTipViewModel.HelpfulTips;

        /// <summary>
        /// The design shown (an Elegant multi view model), null when none is.
        /// </summary>
        public DesignViewModel SelectedDesignViewModel
        {
            get { return _selectedDesignViewModel; }
            private set
            {
                if (_selectedDesignViewModel == value) return;
                _selectedDesignViewModel = value;
                RaisePropertyChanged(nameof(SelectedDesignViewModel));
            }
        }

        /// <summary>
        /// The problem's components for the design name; empty for a name this page does not know.
        /// </summary>
        public IEnumerable<object> DesignGetCollection(string name)
        {
            return name != null && Collections.TryGetValue(name, out var get) ? get().Cast<object>() : Enumerable.Empty<object>();
        }

        /// <summary>
        /// The multi view models' Add button: shows the design of that kind.
        /// </summary>
        public void ChooseDesign(string design)
        {
            ShowOrAdd(design);
        }

        /// <summary>
        /// Adds the library item's component to the problem (when there is one) and shows the design of that kind with it
        /// selected. Returns the shown design, or null when the name is unknown or nothing of that kind exists.
        /// </summary>
        public DesignViewModel AddDesign(string design, ObvoMex.Model.ILibraryItem item = null, bool ask = false)
        {
            if (design == null || !Collections.TryGetValue(design, out var get)) return null;
            var component = item?.Data;
            if (component != null)
            {
                get().Add(component);
            }
            return Show(design, component);
        }

        public void DesignRemove(string name, IObjectName obj, DesignViewModel designViewModel = null)
        {
            if (name == null || !Collections.TryGetValue(name, out var get)) return;
            if (obj != null)
            {
                get().Remove(obj);
            }
            // The shown design is rebuilt over what is left (or closed when nothing is).
            if (_shownDesign == name)
            {
                SelectedDesignViewModel = null;
                _shownDesign = null;
                Show(name, null);
            }
        }

        private void ShowOrAdd(string design)
        {
            Show(design, null);
        }

        private void Show(object parameter)
        {
            var selection = parameter as DesignSelection;
            if (selection != null)
            {
                Show(selection.Name, selection.Item);
            }
            else
            {
                Show(parameter as string, null);
            }
        }

        private DesignViewModel Show(string design, object item)
        {
            if (design == null || !Views.TryGetValue(design, out var create)) return null;
            if (!DesignGetCollection(design).Any()) return null;

            var view = create();
            if (item != null)
            {
                view.SelectedDesign = view.Designs.FirstOrDefault(d => d.GetItem() == item) ?? view.SelectedDesign;
            }
            SelectedDesignViewModel = view;
            _shownDesign = design;
            return view;
        }
    }
}
