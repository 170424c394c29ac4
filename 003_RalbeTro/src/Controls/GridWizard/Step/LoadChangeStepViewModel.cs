/*
 * Shows the load chosen in the load step as a baseline series and lets the user rescale it by
 * writing the first entry of the load's ScaledAnnualAverageSensitivity. Every value is computed on
 * read from the load step's current load, so nothing is cached here.
 */
using RalbeTro.Controls.Wizard;
using BelviNia.Model.TimeSeries;
using System.Linq;

namespace RalbeTro.Controls.GridWizard.Step
{
    public class LoadChangeStepViewModel : WizardStepViewModel
    {
        private readonly LoadStepViewModel _loadStep;

        public LoadChangeStepViewModel(LoadStepViewModel loadStep)
        {
            _loadStep = loadStep;
        }

        public string LoadName => _loadStep.Load.Name;

        public override bool ReadyForNext => true;

        public decimal ScaledAnnualAverage
        {
            // Reads as 0 while no load is selected.
            get => _loadStep.Load?.ScaledAnnualAverageSensitivity[0] ?? decimal.Zero;
            set
            {
                // The derived values below are computed from this entry, so their change
                // notifications are raised here too.
                _loadStep.Load.ScaledAnnualAverageSensitivity[0] = value;
                RaisePropertyChanged(nameof(ScaledMonthlyAverage));
                RaisePropertyChanged(nameof(ScaledPeak));
                RaisePropertyChanged(nameof(ScaledAnnualAverage));
            }
        }

        /// <summary>
        /// Mean of the monthly averages times the sensitivity divided by the daily average. For
        /// example, a monthly mean of 10, a sensitivity of 12 and a daily average of 10 give 12,
        /// and with no load the result is 0.
        /// </summary>
        public decimal ScaledMonthlyAverage => 
            (decimal?)_loadStep.Load?.Data.MonthlyAverages.Average() * _loadStep.Load?.ScaledAnnualAverageSensitivity[0] / 
                _loadStep.Load?.Data.DailyAverage ?? decimal.Zero;

        /// <summary>
        /// Uses the same ratio as above, so a peak of 30 with sensitivity 12 and daily average 10
        /// gives 36.
        /// </summary>
        public decimal ScaledPeak =>
            _loadStep.Load?.Data.Peak * _loadStep.Load?.ScaledAnnualAverageSensitivity[0] / 
                _loadStep.Load?.Data.DailyAverage ?? decimal.Zero;

        /// <summary>
        /// Returns null until both a load and a current problem exist. Otherwise it builds a new
        /// series on every read from the load's values as decimals and the problem's simulation
        /// year.
        /// </summary>
        public ITimeSeries TimeSeries => _loadStep.Load == null || ControlsViewModel.Brinotia.Problem == null
            ? null
            : new SimpleTimeSeries(
            _loadStep.Load.Data.TimeSeries.Select(x => (decimal)x).ToList(),
            _loadStep.Load.Data.MinutesPerTimestep, "Baseline data", "load-baseline", "kW",
            ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year);
    }
}
