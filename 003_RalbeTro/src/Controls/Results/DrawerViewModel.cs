/*
 * Holds the open/closed state of the results drawer and the optimization report. The drawer opens
 * when a calculation finishes with flagged tips and closes when results are cleared. In
 * peak-shaving mode, only a tip whose text contains "no feasible" (any case) opens it; otherwise
 * any warning or error tip does.
 */
using System.Linq;
using System.Windows.Input;
using RalbeTro.Utils;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.Results
{
    public class DrawerViewModel : ControlsViewModel
    {
        private bool _showState;
        private bool _pulseButton;

        public DrawerViewModel()
        {
            ShowCommand = new RelayCommand(Show, "DVM Show");
            OptimizationReportViewModel = new OptimizationReportViewModel();

            CalculationComplete += (sender, args) =>
            {
                if (StaticBrinotiaBase.ModuleManager.PeakShaving)
                {
                    ShowState = DesignPage.HelpfulTipViewModel.HelpfulTips.Any(x => x.Tip.ToLowerInvariant().Contains("no feasible"));
                }
                else
                {
                    ShowState = DesignPage.HelpfulTipViewModel.HelpfulTips.Any(x => x.Level == HelpfulTipItem.Status.Warning || x.Level == HelpfulTipItem.Status.Error);
                }
                // An empty property name tells bindings that every property changed.
                RaisePropertyChanged("");
            };

            ResultsCleared += (sender, args) =>
            {
                ShowState = false;
                OptimizationReportViewModel?.Report?.Clear();
                RaisePropertyChanged("");
            };

            // Initial state repeats the non-peak-shaving rule; in peak-shaving mode the drawer
            // always starts closed.
            ShowState = !StaticBrinotiaBase.ModuleManager.PeakShaving && DesignPage.HelpfulTipViewModel.HelpfulTips.Any(x => (x.Level == HelpfulTipItem.Status.Warning) || (x.Level == HelpfulTipItem.Status.Error));
        }

        public ICommand ShowCommand { get; set; }

        public OptimizationReportViewModel OptimizationReportViewModel { get; private set; }

        public bool PulseButton
        {
            get
            {
                return _pulseButton;
            }
            set
            {
                Set(ref _pulseButton, value);
            }
        }

        public bool ShowState
        {
            get
            {
                return _showState;
            }
            set
            {
                Set(ref _showState, value);
            }
        }

        /// <summary>
        /// Toggles the drawer and stops the button pulsing once the user has acted.
        /// </summary>
        private void Show()
        {
            ShowState = !ShowState;
            PulseButton = false;
        }
    }
}
