using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Elegant.Choose;
using BelviNia.Model.Components.Utility;
using JalleTro;
using Telerik.Windows.Controls;

namespace RalbeTro.Controls.Tariff
{
    /// <summary>
    ///     Interaction logic for GetTariffView.xaml
    /// </summary>
    public partial class GetTariffView : UserControl
    {
        /// <inheritdoc />
        public GetTariffView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    ///     View model for tariff choice
    /// </summary>
    public class GetTariffViewModel : ChooseComponentViewModel<Utility>
    {
        /// <summary>
        /// Setting this marks the dialog done; the change handler then sets its DialogResult.
        /// </summary>
        private Window _done;
        private IList<SelectionViewModel> _selectionViewModels;
        private bool _libraryTariffSelected;
        private UtilityViewModel _utilityViewModel;
        private IList<UtilityViewModel> _utilityViewModels;

        /// <inheritdoc />
        public GetTariffViewModel()
        {
            Valid = false;
            // Double click accepts only when a library tariff is loaded.
            TariffDoubleClickCommand = new RelayCommand(o => TariffDoubleClick(o as Window), "Tariff Double Click");

            GenabilityTariffViewModel = new GenabilityTariffViewModel();
            GenabilityTariffViewModel.PropertyChanged += OnGenabilityPropertyChanged;
            PropertyChanged += OnPropertyChanged;
            // Called here for its side effect of choosing the first item; the property getter
            // calls it again if the field stays unset.
            GetSelectionViewModels();
        }

        private void OnGenabilityPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateValid(sender, e);
            // The online tariff view signals done the same way, closing with success.
            if (e.PropertyName == nameof(GenabilityTariffViewModel.Done))
                GenabilityTariffViewModel.Done.DialogResult = true;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedViewModel))
            {
                if (SelectedViewModel != null)
                {
                    // Assumes every selection is a utility library item; other types throw here.
                    var lvm = (LibrarySelectionItemViewModel<Utility>)SelectedViewModel;
                    UtilityViewModel = new UtilityViewModel(lvm.LibraryItem.Data, true);
                }
            }

            // Re-evaluated on any property change, including Valid itself.
            UpdateValid(sender, e);
            if (e.PropertyName == nameof(Done))
                Done.DialogResult = true;
        }

        /// <summary>
        ///     Called when a window is double clicked
        /// </summary>
        public ICommand TariffDoubleClickCommand { get; }

        private void TariffDoubleClick(Window window)
        {
            if (UtilityViewModel != null) Done = window;
        }

        /// <summary>
        ///     Window that is done (not closed yet)
        /// </summary>
        public Window Done
        {
            get => _done;
            set => Set(ref _done, value);
        }

        /// <summary>
        ///     True if any utilities are in the library
        /// </summary>
        public bool AnyItemsInLibrary => SelectionViewModels.Any();

        /// <summary>
        ///     Called when the model is updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void UpdateValid(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Library mode needs a loaded tariff; otherwise the online tariff's validity decides.
            Valid = LibraryTariffSelected ? UtilityViewModel != null : GenabilityTariffViewModel.Valid;
        }

        /// <summary>
        ///     Possible utility selections
        /// </summary>
        public override IList<SelectionViewModel> SelectionViewModels
        {
            get => _selectionViewModels ?? (_selectionViewModels = GetSelectionViewModels());
            set => Set(ref _selectionViewModels, value);
        }

        /// <summary>
        ///     View model for the genability tariff
        /// </summary>
        public GenabilityTariffViewModel GenabilityTariffViewModel { get; }

        /// <summary>
        ///     The currently selected utility
        /// </summary>
        public UtilityViewModel UtilityViewModel
        {
            get => _utilityViewModel;
            set => Set(ref _utilityViewModel, value);
        }

        /// <summary>
        ///     All the different utility rate structures
        /// </summary>
        public IList<UtilityViewModel> UtilityViewModels
        {
            get
            {
                // Built once; stays null when the library is empty.
                if (_utilityViewModels == null && AnyItemsInLibrary)
                {
                    _utilityViewModels = new List<UtilityViewModel>();
                    foreach (var selectionViewModel in SelectionViewModels)
                        try
                        {
                            var svm = new UtilityViewModel(((LibrarySelectionItemViewModel<Utility>)selectionViewModel).LibraryItem.Data, true);
                            _utilityViewModels.Add(svm);
                        }
                        catch (Exception)
                        {
                            // Ignore
                        }
                }

                return _utilityViewModels;
            }
        }

        /// <summary>
        ///     True if a tariff is selected from the library
        /// </summary>
        public bool LibraryTariffSelected
        {
            get => _libraryTariffSelected;
            set => Set(ref _libraryTariffSelected, value);
        }

        /// <summary>
        ///     Gets the currently selected utility
        /// </summary>
        public virtual async Task<Utility> GetUtility()
        {
            // Throws if no library tariff is loaded; callers should check Valid first.
            if (LibraryTariffSelected) return UtilityViewModel.Utility;

            return await GenabilityTariffViewModel.GetUtility();
        }

        /// <summary>
        ///     Gets the selection view models available for choosing in this dialog
        /// </summary>
        /// <returns></returns>
        protected IList<SelectionViewModel> GetSelectionViewModels()
        {
            var ret = base.GetSelectionViewModels();
            // These entries are not real library tariffs, so they are hidden.
            string[] excluded = {"Genability", "Empty Utility Tariff"};
            ret = ret.Where(x => !excluded.Contains(x.Name)).ToList();
            // Preselecting the first entry loads its tariff through the change handler.
            SelectedViewModel = ret.FirstOrDefault();
            return ret;
        }
    }
}
