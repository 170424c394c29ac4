/*
 * Shows a MicroGrid's item and resource entries as one flat list grouped by kind label. It lets
 * the user add a library item under a chosen kind or remove a selected entry. The constructor
 * fixes the set of kinds on offer, fills the entry list from the model's ItemsMap and
 * ResourcesMap, and wraps that list in a CollectionViewSource grouped on KindLabel. AddItem and
 * RemoveItem write straight to the model's maps and then rebuild the whole list, so the grouped
 * view follows the model after each command. The selected kind decides which map is touched, and
 * each kind view model pulls its choices from LibraryService.
 */
using RalbeTro.Controls.Library.Network;
using BelviNia.Model;
using ObvoMex.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Grids;
using BelviNia.Model.Resources;
using JalleTro;
using RalbeTro.Controls.Library.Components;
using RalbeTro.Controls.Library.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

namespace RalbeTro.Controls.Library
{
    internal class MicroGridViewModel : ModelBase
    {
        /// <summary>
        /// The model whose maps are both read for display and edited by the commands; the entry
        /// list is always rebuilt from it.
        /// </summary>
        private readonly MicroGrid _model;
        private readonly IList<KindViewModel> _kinds;
        private KindViewModel _selectedKind;
        private ILibraryItem _selectedItem;
        /// <summary>
        /// Flat list of ItemViewModel and ResourceViewModel objects; it is cleared and refilled
        /// from the model on every change rather than edited in place.
        /// </summary>
        private readonly ObservableCollection<EntryViewModel> _viewModels;

        public MicroGridViewModel(MicroGrid model)
        {
            _model = model;
            // Only these kinds can be picked for adding. Battery and Flywheel have labels in
            // ItemViewModel but are not offered here, and neither are the load resource kinds.
            // Item kinds address ItemsMap and resource kinds address ResourcesMap, and AddItem
            // tells them apart by the view model's base type.
            _kinds = new KindViewModel[]
            {
            #region Components
                new ItemKindViewModel<Boiler>
                {
                    Name = "Boiler",
                    Kind = MicroGrid.ItemKind.Boiler
                },

                new ItemKindViewModel<Converter>
                {
                    Name = "Converter",
                    Kind = MicroGrid.ItemKind.Converter
                },

                new ItemKindViewModel<Generator>
                {
                    Name = "Generators",
                    Kind = MicroGrid.ItemKind.Generator
                },

                new ItemKindViewModel<Grid>
                {
                    Name = "Grid",
                    Kind = MicroGrid.ItemKind.Grid
                },

                new ItemKindViewModel<Hydroelectric>
                {
                    Name = "Hydroelectric",
                    Kind = MicroGrid.ItemKind.Hydroelectric
                },

                new ItemKindViewModel<PV>
                {
                    Name = "PVs",
                    Kind = MicroGrid.ItemKind.PV
                },

                new ItemKindViewModel<WindTurbine>
                {
                    Name = "Wind Turbines",
                    Kind = MicroGrid.ItemKind.WindTurbine
                },

                new ItemKindViewModel<ThermalLoadController>
                {
                    Name = "Thermal Load Controller",
                    Kind = MicroGrid.ItemKind.ThermalLoadController
                },
            #endregion
            #region Resources
                new ResourceKindViewModel<Biomass>
                {
                    Name = "Biomass",
                    Kind = MicroGrid.ResourceKind.Biomass
                },
            
                new ResourceKindViewModel<Fuel>
                {
                    Name = "Fuel",
                    Kind = MicroGrid.ResourceKind.Fuel
                },

                new ResourceKindViewModel<Solar>
                {
                    Name = "Solar",
                    Kind = MicroGrid.ResourceKind.Solar
                },

                new ResourceKindViewModel<Temperature>
                {
                    Name = "Temperature",
                    Kind = MicroGrid.ResourceKind.Temperature
                },

                new ResourceKindViewModel<Water>
                {
                    Name = "Water",
                    Kind = MicroGrid.ResourceKind.Water
                },

                new ResourceKindViewModel<Wind>
                {
                    Name = "Wind",
                    Kind = MicroGrid.ResourceKind.Wind
                }
            #endregion
            };
            // The collection must exist before UpdateItemsFromModel fills it. The view source
            // wraps this same instance, so later Clear and Add calls flow into the grouped view.
            _viewModels = new ObservableCollection<EntryViewModel>();
            UpdateItemsFromModel();
            _groupedViewModels = new CollectionViewSource
            {
                Source = _viewModels
            };
            // Grouping reads KindLabel from each entry view model, so generator entries show under
            // a Generators header and fuel entries under Fuel Resources.
            _groupedViewModels.GroupDescriptions.Add(new PropertyGroupDescription("KindLabel"));
            AddCommand = new RelayCommand(AddItem, "MG Add");
            RemoveCommand = new RelayCommand(RemoveItem, "MG Remove");
        }
        
        public MicroGrid Model { get { return _model; } }

        #region Public Properties

        public IList<KindViewModel> Kinds
        {
            get { return _kinds; }
        }

        public KindViewModel SelectedKind
        {
            get { return _selectedKind; }
            set
            {
                // Setting the same kind again raises no notification.
                if (_selectedKind == value) return;
                _selectedKind = value;
                RaisePropertyChanged("SelectedKind");
            }
        }

        public ILibraryItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value) return;
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public ICommand AddCommand { get; private set; }

        public ICommand RemoveCommand { get; private set; }

        #endregion


        private readonly CollectionViewSource _groupedViewModels;
        /// <summary>
        /// Bound view over _viewModels; its groups follow the list whenever UpdateItemsFromModel
        /// rebuilds it.
        /// </summary>
        public ICollectionView GroupedViewModels { get { return _groupedViewModels.View; } }

        /// <summary>
        /// Typed as object because the grouped view can hand back either an ItemViewModel or a
        /// ResourceViewModel; RemoveItem tells them apart by type.
        /// </summary>
        private object _selectedViewModel;
        public object SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                if (_selectedViewModel == value) return;
                _selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");
            }
        }

        #region Library Items Conversion

        /// <summary>
        /// Rebuilds the list in map order, with every item entry first and then every resource
        /// entry. Each view model keeps the model, its entry and the key it was found under, so
        /// that RemoveItem can find the right list again.
        /// </summary>
        private void UpdateItemsFromModel()
        {
            _viewModels.Clear();

            foreach (MicroGrid.ItemKind itemKind in _model.ItemsMap.Keys)
            {
                foreach (MicroGrid.DependentEntry entry in _model.ItemsMap[itemKind])
                {
                    _viewModels.Add(new ItemViewModel
                    {
                        Model = _model,
                        Entry = entry,
                        Kind = itemKind
                    });
                }
            }

            foreach (MicroGrid.ResourceKind resourceKind in _model.ResourcesMap.Keys)
            {
                foreach (MicroGrid.Entry entry in _model.ResourcesMap[resourceKind])
                {
                    _viewModels.Add(new ResourceViewModel()
                    {
                        Model = _model,
                        Entry = entry,
                        Kind = resourceKind
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds the picked library item to the model under the selected kind. Nothing is added
        /// while SelectedItem is unset, because its Name is read straight away.
        /// </summary>
        private void AddItem(object param)
        {
            if (SelectedItem == null) return;
            // With no kind selected, or a kind of neither base type, nothing is added, but the
            // list is still rebuilt below.
            if (SelectedKind is ItemKindViewModel)
            {
                string itemName = SelectedItem.Name;
                MicroGrid.ItemKind itemKind = (SelectedKind as ItemKindViewModel).Kind;
                var items = _model.ItemsMap[itemKind];
                #region Clearing logic
                // Grid, Boiler, Hydroelectric and Converter keep at most one entry through this
                // path: the existing list is emptied so the new pick replaces it. Other item
                // kinds, such as Generator, PV or WindTurbine, accumulate.
                if (itemKind == MicroGrid.ItemKind.Grid)
                {
                    items.Clear();
                }
                else if (itemKind == MicroGrid.ItemKind.Boiler)
                {
                    items.Clear();
                }
                else if (itemKind == MicroGrid.ItemKind.Hydroelectric)
                {
                    items.Clear();
                }
                else if (itemKind == MicroGrid.ItemKind.Converter)
                {
                    items.Clear();
                }
                #endregion

                MicroGrid.DependentEntry entry = new MicroGrid.DependentEntry { Name = itemName };
                // Boilers and generators also bring their fuel. A library instance is created by
                // name to read its ResourceName, which is stored on the entry under Fuel and added
                // as a new Fuel resource entry. For example, adding a generator whose resource is
                // named Diesel adds the generator entry and a Fuel entry named Diesel.
                if (itemKind == MicroGrid.ItemKind.Boiler)
                {
                    Boiler newBoiler = LibraryService.Instance.CreateByName<Boiler>(itemName);
                    string newResName = newBoiler.ResourceName;
                    entry.Resources[MicroGrid.ResourceKind.Fuel] = newResName;
                    // The Fuel entry is added without looking for one of the same name, so two
                    // generators naming one fuel give two Fuel entries.
                    _model.ResourcesMap[MicroGrid.ResourceKind.Fuel].Add(new MicroGrid.Entry {Name = newResName});
                }
                else if (itemKind == MicroGrid.ItemKind.Generator)
                {
                    Generator newGen = LibraryService.Instance.CreateByName<Generator>(itemName);
                    string newResName = newGen.ResourceName;
                    entry.Resources[MicroGrid.ResourceKind.Fuel] = newResName;
                    _model.ResourcesMap[MicroGrid.ResourceKind.Fuel].Add(new MicroGrid.Entry { Name = newResName });
                }
                items.Add(entry);
            }
            else if (SelectedKind is ResourceKindViewModel)
            {
                string itemName = SelectedItem.Name;
                MicroGrid.ResourceKind itemKind = (SelectedKind as ResourceKindViewModel).Kind;
                var items = _model.ResourcesMap[itemKind];

                // Every resource kind but Fuel keeps a single entry, so picking Solar twice leaves
                // only the second pick. Fuel entries accumulate, alongside the ones that boilers
                // and generators add.
                if (itemKind != MicroGrid.ResourceKind.Fuel && items.Count > 0)
                {
                    items.Clear();
                }
                items.Add(new MicroGrid.Entry { Name = itemName });
            }
            // Rebuild so the grouped view shows the model as it now stands.
            UpdateItemsFromModel();
        }

        /// <summary>
        /// Removes the selected entry from the map list it came from, using the Kind recorded when
        /// the list was built. With nothing selected, or an object of another type, only the list
        /// is rebuilt.
        /// </summary>
        private void RemoveItem(object param)
        {
            if (SelectedViewModel is ItemViewModel)
            {
                ItemViewModel viewModel = SelectedViewModel as ItemViewModel;
                _model.ItemsMap[viewModel.Kind].Remove(viewModel.Entry);
            }
            else if (SelectedViewModel is ResourceViewModel)
            {
                ResourceViewModel viewModel = SelectedViewModel as ResourceViewModel;
                _model.ResourcesMap[viewModel.Kind].Remove(viewModel.Entry);
                // Resource removal is followed by the model's own ValidateResources; item removal
                // does not call it.
                _model.ValidateResources();
            }
            UpdateItemsFromModel();
        }
    }

    /// <summary>
    /// Common base carrying the model and the entry; the derived types add the kind and the
    /// KindLabel used for grouping.
    /// </summary>
    public class EntryViewModel
    {
        public MicroGrid Model { get; set; }
        public MicroGrid.Entry Entry { get; set; }
    }

    public class ItemViewModel : EntryViewModel
    {
        /// <summary>
        /// Group header text for each item kind. KindLabel looks up Kind here, so a kind missing
        /// from this table makes the lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<MicroGrid.ItemKind, string> KindLabels = new Dictionary
            <MicroGrid.ItemKind, string>
        {
            {MicroGrid.ItemKind.Battery, "Batteries"},
            {MicroGrid.ItemKind.Boiler, "Boiler"},
            {MicroGrid.ItemKind.Converter, "Converter"},
            {MicroGrid.ItemKind.Flywheel, "Flywheels"},
            {MicroGrid.ItemKind.Generator, "Generators"},
            {MicroGrid.ItemKind.Grid, "Grid"},
            {MicroGrid.ItemKind.Hydroelectric, "Hydroelectric"},
            {MicroGrid.ItemKind.PV, "PVs"},
            {MicroGrid.ItemKind.WindTurbine, "Wind Turbines"},
            {MicroGrid.ItemKind.ThermalLoadController, "Thermal Load Controllers"}
        };
        
        public MicroGrid.ItemKind Kind { get; set; }
        /// <summary>
        /// Hides the base Entry behind the DependentEntry type; the getter uses an as cast, so it
        /// returns null when the stored entry is a plain Entry.
        /// </summary>
        public new MicroGrid.DependentEntry Entry
        {
            get { return base.Entry as MicroGrid.DependentEntry; }
            set { base.Entry = value; }
        }

        public string KindLabel
        {
            get { return KindLabels[Kind]; }
        }

        /// <summary>
        /// Reads and writes the fuel name in the entry's Resources, the same slot AddItem fills for
        /// boilers and generators.
        /// </summary>
        public string FuelResourceName
        {
            get { return Entry.Resources[MicroGrid.ResourceKind.Fuel]; }
            set { Entry.Resources[MicroGrid.ResourceKind.Fuel] = value; }
        }
    }

    public class ResourceViewModel : EntryViewModel
    {
        /// <summary>
        /// Also covers the load kinds, so resource entries of those kinds already in the model get
        /// a header even though they can't be added here.
        /// </summary>
        private static readonly Dictionary<MicroGrid.ResourceKind, string> KindLabels = new Dictionary
            <MicroGrid.ResourceKind, string>()
        {
            {MicroGrid.ResourceKind.Biomass, "Biomass Resource"},
            {MicroGrid.ResourceKind.Fuel, "Fuel Resources"},
            {MicroGrid.ResourceKind.Solar, "Solar Resource"},
            {MicroGrid.ResourceKind.Temperature, "Temperature Resource"},
            {MicroGrid.ResourceKind.Water, "Water Resource"},
            {MicroGrid.ResourceKind.Wind, "Wind Resource"},
            {MicroGrid.ResourceKind.ElectricLoad, "Electric Load"},
            {MicroGrid.ResourceKind.DeferrableLoad, "Deferrable Load"},
            {MicroGrid.ResourceKind.ThermalLoad, "Thermal Load"},
        };

        public MicroGrid.ResourceKind Kind { get; set; }

        public string KindLabel
        {
            get { return KindLabels[Kind]; }
        }
    }

    #region View Models

    /// <summary>
    /// Name is the label shown for the kind; Items is the list of library choices for it.
    /// </summary>
    public abstract class KindViewModel
    {
        public string Name { get; set; }
        public abstract System.Collections.IList Items { get; }
    }

    public abstract class ItemKindViewModel : KindViewModel
    {
        public MicroGrid.ItemKind Kind { get; set; }
    }

    public class ItemKindViewModel<T> : ItemKindViewModel where T : class, IObjectName
    {
        public override System.Collections.IList Items
        {
            // Asks LibraryService for the library objects of type T each time it is read; the as
            // cast yields null if the result isn't an IList.
            get { return LibraryService.Instance.GetItems<T>() as System.Collections.IList; }
        }
    }

    public abstract class ResourceKindViewModel : KindViewModel
    {
        public MicroGrid.ResourceKind Kind { get; set; }
    }

    public class ResourceKindViewModel<T> : ResourceKindViewModel where T : class, IObjectName
    {
        public override System.Collections.IList Items
        {
            // Same lookup as the item kinds, for resource types.
            get { return LibraryService.Instance.GetItems<T>() as System.Collections.IList; }
        }
    }

    #endregion
}
