/*
 * Backs the time-of-delivery PPA editor for a TimeOfDelivery component. It exposes the schedule
 * rates with palette brushes, the price and export-obligation series through two
 * TimeSeriesFieldViewModels, and commands to add, delete and edit rates and daily export
 * obligations. Rate commands update the model list and ObservableRates together, then raise
 * ScheduleBrushes so the schedule redraws. Obligations are edited in a modal
 * TimeOfDeliveryNewObligationWindow whose DataContext is this view model, so the dialog binds to
 * NewExportObligation.
 */
using RalbeTro.Controls.Design;
using BelviNia.Model.RevenueStreams.Contracted;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Utils;
using BelviNia.Utils;
using RalbeTro.Elegant.Utils;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    internal class TimeOfDeliveryPpaViewModel : ComponentViewModel<ContractedRevenueStream>
    {
        public TimeOfDeliveryPpaViewModel(TimeOfDelivery component) : base(component)
        {
            ShowMultiYearCommand = Controls.GlobalCommands.MultiYearVariablesEditor;
            AddRateCommand = new JalleTro.RelayCommand(AddRate, "Tod add rate");
            DeleteRateCommand = new JalleTro.RelayCommand(DeleteRate, "Tod delete rate");
            ExportObligationWindowCommand = new JalleTro.RelayCommand(ExportObligationWindow, "Tod add export obligation");
            ExportObligationDeleteCommand = new JalleTro.RelayCommand(ExportObligationDelete, "Tod delete export obligation");
            ExportObligationEditCommand = new JalleTro.RelayCommand(ExportObligationEdit, "Tod export obligation edit");
            // ObservableRates must exist before the AddRate call below, which appends to it.
            ObservableRates = new ObservableCollection<TodScheduleRateViewModel>(component.ScheduleRates.Select(r => new TodScheduleRateViewModel { Rate = r, Brush = GetBrush(r.Id) }));

            PriceViewModel = new TimeSeriesFieldViewModel(() => PriceData, ts => { PriceData = ts; }, "Data", "data", "$/MWh",
                TimeOfDelivery?.PriceYear);

            // If we don't have any schedule rates defined, create the default one (Rate 1)
            if (TimeOfDelivery.ScheduleRates.Count == 0)
                AddRate();

            // Reads through ExportObligationPriceData; with no ExportObligationTimeseries both the
            // data and the year passed in are null.
            ExportObligationPriceViewModel = new TimeSeriesFieldViewModel(() => ExportObligationPriceData,
                ts => { ExportObligationPriceData = ts; }, "Data", "data", "$/MWh",
                TimeOfDelivery?.ExportObligationTimeseries?.Year);

            PriceViewModel.PropertyChanged += OnPriceViewModelChanged;
            ExportObligationPriceViewModel.PropertyChanged += OnExportObligationPriceViewModelChanged;
        }

        public TimeOfDelivery TimeOfDelivery => Component as TimeOfDelivery;

        private void OnPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Set year for the price to one used to edit the data.
            // Otherwise when saved, it is set to that found in the file.
            if (args.PropertyName == nameof(PriceViewModel.DataYear) && TimeOfDelivery != null)
                TimeOfDelivery.PriceYear = PriceViewModel.DataYear;
        }

        private void OnExportObligationPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Skipped when ExportObligationTimeseries is null, since the year is stored on that
            // object.
            if (args.PropertyName == nameof(ExportObligationPriceViewModel.DataYear) && TimeOfDelivery?.ExportObligationTimeseries != null)
                TimeOfDelivery.ExportObligationTimeseries.Year = ExportObligationPriceViewModel.DataYear;
        }

        #region Methods

        public ObservableCollection<TodScheduleRateViewModel> ObservableRates { get; }
        public ICommand ShowMultiYearCommand { get; }
        public ICommand AddRateCommand { get; }
        public ICommand DeleteRateCommand { get; }
        public ICommand ExportObligationWindowCommand { get; }
        public ICommand ExportObligationDeleteCommand { get; }
        public ICommand ExportObligationEditCommand { get; }

        private int _selectedRateIndex;

        public int SelectedRateIndex
        {
            get => _selectedRateIndex;
            set => Set(ref _selectedRateIndex, value);
        }

        private BelviNia.Model.RevenueStreams.Contracted.ExportObligation _newExportObligation;
        /// <summary>
        /// Holds the obligation the dialog binds to and persists between dialogs: after an add it
        /// keeps the values just added, and after a delete or confirmed edit it holds the removed
        /// original, so the next add opens prefilled with it.
        /// </summary>
        public BelviNia.Model.RevenueStreams.Contracted.ExportObligation NewExportObligation
        {
            get => _newExportObligation;
            set => Set(ref _newExportObligation, value);

        }

        private void ExportObligationEdit(object obj)
        {
            // The dialog edits a clone, so cancelling leaves the listed obligation unchanged.
            var toEdit = ((BelviNia.Model.RevenueStreams.Contracted.ExportObligation)obj).Clone();
            NewExportObligation = toEdit;

            var window = new TimeOfDeliveryNewObligationWindow()
            {
                Owner = System.Windows.Application.Current.MainWindow, DataContext = this
            };
            window.ShowDialog();
            if (window.DialogResult == true)
            {
                // On OK the original is removed first and the edited clone then added to
                // DailyExportObligations.
                ExportObligationDelete(obj);
                TimeOfDelivery.DailyExportObligations.Add(toEdit);
            }
        }

        private void ExportObligationDelete(object obj)
        {
            // Arguments that are not an ExportObligation are ignored.
            var toDelete = obj as BelviNia.Model.RevenueStreams.Contracted.ExportObligation;
            if (toDelete == null)
                return;
            TimeOfDelivery.DailyExportObligations.Remove(toDelete);
            NewExportObligation = toDelete;
        }
        private void ExportObligationWindow()
        {
            // Reuses whatever NewExportObligation already holds and creates a blank one only when
            // it is null.
            NewExportObligation = NewExportObligation ?? new BelviNia.Model.RevenueStreams.Contracted.ExportObligation();

            var window = new TimeOfDeliveryNewObligationWindow()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            };
            window.ShowDialog();
            if (window.DialogResult == true)
            {
                // A clone is stored so later dialog edits to NewExportObligation do not alter the
                // added entry.
                TimeOfDelivery.DailyExportObligations.Add(NewExportObligation.Clone());
            }
        }

        /// <summary>
        /// One transparent brush stands in when there are no rates.
        /// </summary>
        public Brush[] ScheduleBrushes =>
            TimeOfDelivery?.ScheduleRates.Count == 0
                ? new[] {Brushes.Transparent}
                : ObservableRates.Select(r => r.Brush).ToArray();

        public TimeSeriesFieldViewModel PriceViewModel { get; }

        public List<float> PriceData
        {
            get => TimeOfDelivery?.PriceTimeseries;
            set
            {
                if (TimeOfDelivery != null)
                    TimeOfDelivery.PriceTimeseries = value;
            }
        }


        public TimeSeriesFieldViewModel ExportObligationPriceViewModel { get; }

        public List<float> ExportObligationPriceData
        {
            // ToList returns a new list, so changes to it reach the model only when the setter
            // assigns it back.
            get => TimeOfDelivery?.ExportObligationTimeseries?.TimeSeriesData.ToList();
            set
            {
                if (TimeOfDelivery?.ExportObligationTimeseries != null)
                    TimeOfDelivery.ExportObligationTimeseries.TimeSeriesData = value;
            }
        }


        private static readonly IList<Color> _colors = ColorScheme.Lines.Colors;
        

        /// <summary>
        /// Colors follow the Id modulo the palette size, so deleting rates never recolors the
        /// remaining ones.
        /// </summary>
        private Brush GetBrush(uint id) => new SolidColorBrush(_colors[(int) id % _colors.Count]);

        private void AddRate()
        {
            // Ids continue past the highest Id: Ids 2 and 5 give 6; an empty list starts at 1.
            uint nextId = TimeOfDelivery.ScheduleRates.Count == 0 ? 1 : TimeOfDelivery.ScheduleRates.Max(x => x.Id) + 1;
            var rate = new TodScheduledRate { Name = $"Rate {nextId}", Id = nextId };
            TimeOfDelivery.ScheduleRates.Add(rate);
            ObservableRates.Add(new TodScheduleRateViewModel {Rate = rate, Brush = GetBrush(rate.Id)});
            // Re-draw schedule
            RaisePropertyChanged(nameof(ScheduleBrushes));
        }

        private void DeleteRate(object o)
        {
            var rate = (TodScheduleRateViewModel) o;

            var match = TimeOfDelivery.ScheduleRates.IndexOf(rate.Rate);
            // Maps each old position to its new one; deleting position 0 of two rates gives [0,
            // 0], so every entry ends on the remaining rate.
            var numbersToKeep = new int[TimeOfDelivery.ScheduleRates.Count];
            for (var i = 0; i < numbersToKeep.Length; i++)
            {
                if (i == match) numbersToKeep[i] = 0;
                if (i < match) numbersToKeep[i] = i;
                if (i > match) numbersToKeep[i] = i - 1;
            }

            foreach (var array in TimeOfDelivery.PriceSchedule)
            {
                for (var i = 0; i < array.Length; i++)
                {
                    // Stored values are positions into ScheduleRates and must be below its count
                    // before deletion; the arrays change in place.
                    array[i] = numbersToKeep[array[i]];
                }
            }

            // If the deleted rate is selected the selection moves back one position; deleting the
            // first rate while selected sets the index to -1.
            if (SelectedRateIndex == match) SelectedRateIndex = match - 1;

            // Removal follows renumbering because the map was built from positions before
            // deletion.
            TimeOfDelivery.ScheduleRates.Remove(rate.Rate);
            ObservableRates.Remove(rate);

            RaisePropertyChanged(nameof(ScheduleBrushes));
        }
        
        #endregion
    }

    /// <summary>
    /// Pairs a model rate with the brush drawn for it; the view models here set the brush from the
    /// rate's Id when they create each wrapper.
    /// </summary>
    public class TodScheduleRateViewModel
    {
        public TodScheduledRate Rate { get; set; }
        public Brush Brush { get; set; }
    }
}
