/*
 * Edits a SolarStoragePpa contracted revenue stream. It keeps the component's ScheduleRates and
 * the ObservableRates display list in step, gives each rate a palette brush by Id, and exposes the
 * PPA price series through a TimeSeriesFieldViewModel that reads and writes SolarPpaPrice. Adding
 * or deleting a rate changes the model list first, then the display list, then raises
 * ScheduleBrushes so the schedule redraws. Deleting also renumbers PriceSchedule entries, which
 * hold positions into ScheduleRates.
 */
using BelviNia.Model.RevenueStreams.Contracted;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Elegant.Utils;
using RalbeTro.Utils;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    public class SolarStoragePpaViewModel : ComponentViewModel<ContractedRevenueStream>
    {
        public SolarStoragePpaViewModel(SolarStoragePpa component) : base(component)
        {
            ShowMultiYearCommand = GlobalCommands.MultiYearVariablesEditor;
            AddRateCommand = new JalleTro.RelayCommand(AddRate, "SS PPA Add Rate");
            DeleteRateCommand = new JalleTro.RelayCommand(DeleteRate, "SS PPA Delete Rate");
            // ObservableRates must exist before the AddRate call below, which appends to it.
            ObservableRates = new ObservableCollection<TodScheduleRateViewModel>(component.ScheduleRates.Select(r => new TodScheduleRateViewModel { Rate = r, Brush = GetBrush(r.Id) }));

            // If we don't have any schedule rates defined, create the default one (Rate 1)
            if (SolarStoragePpa.ScheduleRates.Count == 0)
                AddRate();

            // Both lambdas go through PriceData, so the series editor reads and writes
            // SolarPpaPrice; the stored PriceYear is passed in with the data.
            SolarPpaPriceViewModel = new TimeSeriesFieldViewModel(() => PriceData, ts => { PriceData = ts; }, "Data", "data", "$/MWh",
                SolarStoragePpa?.PriceYear);

            SolarPpaPriceViewModel.PropertyChanged += OnSolarPpaPriceViewModelChanged;
        }

        public SolarStoragePpa SolarStoragePpa => Component as SolarStoragePpa;

        private void OnSolarPpaPriceViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Set year for the solar ppa price to one used to edit the data.
            // Otherwise when saved, it is set to that found in the file.
            if (args.PropertyName == nameof(SolarPpaPriceViewModel.DataYear) && SolarStoragePpa != null)
                SolarStoragePpa.PriceYear = SolarPpaPriceViewModel.DataYear;
        }

        #region Methods

        public ICommand ShowMultiYearCommand { get; }
        public ICommand AddRateCommand { get; }
        public ICommand DeleteRateCommand { get; }

        public ObservableCollection<TodScheduleRateViewModel> ObservableRates { get; }

        private int _selectedRateIndex;

        public int SelectedRateIndex
        {
            get => _selectedRateIndex;
            set => Set(ref _selectedRateIndex, value);
        }

        /// <summary>
        /// With no rates this yields one transparent brush so the schedule drawing still has an
        /// entry; if Component is not a SolarStoragePpa the comparison is false and the display
        /// list's brushes are used.
        /// </summary>
        public Brush[] ScheduleBrushes => 
            SolarStoragePpa?.ScheduleRates.Count == 0 ? 
                new[] { Brushes.Transparent } : 
                ObservableRates.Select(r => r.Brush).ToArray();

        public TimeSeriesFieldViewModel SolarPpaPriceViewModel { get; }
        /// <summary>
        /// Reads null and ignores writes when Component is not a SolarStoragePpa.
        /// </summary>
        private List<float> PriceData
        {
            get => SolarStoragePpa?.SolarPpaPrice;
            set
            {
                if (SolarStoragePpa != null)
                    SolarStoragePpa.SolarPpaPrice = value;
            }
        }

        private void AddRate()
        {
            // Ids continue from the highest Id, not the count: Ids 1 and 3 give 4, named "Rate 4";
            // an empty list starts at 1.
            uint nextId = SolarStoragePpa.ScheduleRates.Count == 0 ? 1 : SolarStoragePpa.ScheduleRates.Max(x => x.Id) + 1;
            var rate = new TodScheduledRate { Name = $"Rate {nextId}", Id = nextId };
            SolarStoragePpa.ScheduleRates.Add(rate);
            ObservableRates.Add(new TodScheduleRateViewModel {Rate = rate, Brush = GetBrush(rate.Id)});
            // Re-draw schedule
            RaisePropertyChanged(nameof(ScheduleBrushes));
        }

        /// <summary>
        /// As in the time-of-delivery editor, schedule entries hold positions into ScheduleRates,
        /// so they are renumbered before the rate is removed.
        /// </summary>
        private void DeleteRate(object o)
        {
            var rate = (TodScheduleRateViewModel)o;

            var match = SolarStoragePpa.ScheduleRates.IndexOf(rate.Rate);
            // Entries of the deleted rate fall back to position 0, later ones shift down.
            var numbersToKeep = new int[SolarStoragePpa.ScheduleRates.Count];
            // With three rates and position 1 deleted, the map is [0, 0, 1]: entries at 0 stay,
            // entries at 1 become 0, entries at 2 become 1.
            for (var i = 0; i < numbersToKeep.Length; i++)
            {
                if (i == match) numbersToKeep[i] = 0;
                if (i < match) numbersToKeep[i] = i;
                if (i > match) numbersToKeep[i] = i - 1;
            }

            foreach (var array in SolarStoragePpa.PriceSchedule)
            {
                for (var i = 0; i < array.Length; i++)
                {
                    // Each stored value indexes the map, so it must be below the rate count before
                    // deletion; the arrays are rewritten in place.
                    array[i] = numbersToKeep[array[i]];
                }
            }

            // Removal comes after renumbering because the map was built from positions as they
            // stood before deletion.
            SolarStoragePpa.ScheduleRates.Remove(rate.Rate);
            ObservableRates.Remove(rate);

            RaisePropertyChanged(nameof(ScheduleBrushes));
        }

        private static readonly IList<Color> _colors = ColorScheme.Lines.Colors;

        /// <summary>
        /// Colors follow the Id modulo the palette size, so with N colors Id N+1 reuses the color
        /// of Id 1, and deleting a rate never recolors the others.
        /// </summary>
        private Brush GetBrush(uint id) => new SolidColorBrush(_colors[(int)id % _colors.Count]);

        #endregion
    }
}
