/*
 * Assembles the peak-shaving wizard from six step view models and opens it in a modal window. The
 * constructor builds the steps in an order that lets each later step receive the earlier instances
 * it reads from. The map feeds load, load feeds load change, map and load change feed tariff,
 * tariff feeds utility details, and the summary receives all of them plus the calculate callback.
 * The same instances are then listed, in display order, in the WizardViewModel together with the
 * block callback.
 */
using RalbeTro.Controls.GridWizard.Step;
using RalbeTro.Controls.Wizard;
using JalleTro;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace RalbeTro.Controls.GridWizard
{
    public class PeakShavingWizardViewModel : ViewModelBase
    {
        public MapStepViewModel MapStep { get; set; }
        public LoadStepViewModel LoadStep { get; set; }
        public LoadChangeStepViewModel LoadChangeStep { get; set; }
        public TariffStepViewModel TariffStep { get; set; }
        public UtilityDetailsStepViewModel UtilityStep { get; set; }
        public SummaryStepViewModel SummaryStep { get; set; }
        public WizardViewModel Wizard { get; set; }

        public PeakShavingWizardViewModel(Action<string> calculate, Action<bool> blockAction)
        {
            MapStep = new MapStepViewModel();
            LoadStep = new LoadStepViewModel(MapStep);
            LoadChangeStep = new LoadChangeStepViewModel(LoadStep);
            TariffStep = new TariffStepViewModel(MapStep, LoadChangeStep);
            UtilityStep = new UtilityDetailsStepViewModel(TariffStep);
            // The summary is the only step given calculate, which it invokes after its Finish
            // installs a new problem.
            SummaryStep = new SummaryStepViewModel(MapStep, LoadStep, LoadChangeStep, TariffStep, UtilityStep, calculate);

            Wizard = new WizardViewModel(blockAction, false, new List<WizardViewModel.Step>
            {
                new WizardViewModel.Step("Choose Project Location", MapStep),
                new WizardViewModel.Step("Choose Electrical Load", LoadStep),
                new WizardViewModel.Step("Electricity Consumption", LoadChangeStep),
                new WizardViewModel.Step("Choose Tariff", TariffStep),
                new WizardViewModel.Step("Utility Details", UtilityStep),
                new WizardViewModel.Step("Summary", SummaryStep)
            });
        }

        public static void StartWizard(Action<string> calculate, Action<bool> block)
        {
            var vm = new PeakShavingWizardViewModel(calculate, block);

            var window = new BrinotiaWizardWindow
            {
                DataContext = vm,
                Owner = Application.Current?.MainWindow,
                Width = 1200,
                Height = 500,
                Icon = new BitmapImage(new Uri("pack://application:,,,/RalbeTro;component/Images/PeakShave.ico"))
            };

            // The window is still constructed under unit tests, but the method returns before
            // anything is shown, so tests never block on a modal dialog.
            if (UnitTestDetector.IsInUnitTest)
            {
                return;
            }

            // ShowDialog is handed to CallLater instead of being called inline here.
            vm.CallLater(() => window.ShowDialog());
        }
    }
}
