/*
 * Builds the seven-step wizard model and opens its window, with StartWizard as the entry point.
 * The private constructor creates each step model and hands the six input steps and the calculate
 * callback to the summary step. It then wraps all seven steps in a WizardViewModel in
 * Project-to-Summary order. The same block callback goes to that WizardViewModel, which calls it
 * with true as soon as it is built, so the caller is blocked before the window appears.
 */
using System;
using System.Windows;
using ObvoMex.Utils;
using BelviNia.Utils;
using RalbeTro.Controls.Wizard.Step;
using JalleTro;

namespace RalbeTro.Controls.Wizard {
    public class BrinotiaWizardViewModel : ViewModelBase {
        public WizardViewModel Wizard { get; }
        public ProjectStepViewModel Project { get; }
        public LoadStepViewModel Load { get; }
        public GridStepViewModel Grid { get; }
        public GeneratorStepViewModel Generator { get; }
        public RenewableStepViewModel Renewable { get; }
        public StorageStepViewModel Storage { get; }
        public SummaryStepViewModel Summary { get; }

        private BrinotiaWizardViewModel(Action<string> calculate, Action<bool> block) {
            Project = new ProjectStepViewModel();
            Load = new LoadStepViewModel();
            Grid = new GridStepViewModel();
            Generator = new GeneratorStepViewModel();
            Renewable = new RenewableStepViewModel();
            Storage = new StorageStepViewModel();
            // The summary step gets references to the other step objects, not copies of their
            // values, so it sees whatever the user entered on earlier pages.
            Summary = new SummaryStepViewModel(Project, Load, Grid, Generator, Renewable, Storage, calculate);

            // Array order is navigation order: index 0 opens first and index 6, Summary, is the
            // last step, where showCalculate makes the calculate button appear instead of Done.
            Wizard = new WizardViewModel(
                block,
                showCalculate: true,
                steps: new WizardViewModel.Step[] {
                    new WizardViewModel.Step("Project", Project),
                    new WizardViewModel.Step("Loads", Load),
                    new WizardViewModel.Step("Grid", Grid),
                    new WizardViewModel.Step("Generator", Generator),
                    new WizardViewModel.Step("Renewables", Renewable),
                    new WizardViewModel.Step("Storage", Storage),
                    new WizardViewModel.Step("Summary", Summary)
                }
            );
        }

        public static void StartWizard(Action<string> calculate, Action<bool> block) {
            var wizard = new BrinotiaWizardViewModel(calculate, block);
            // Owner is the main window when an Application is running, and null otherwise.
            var window = new BrinotiaWizardWindow {
                DataContext = wizard,
                Owner = Application.Current?.MainWindow,
            };

            if (UnitTestDetector.IsInUnitTest) {
                return; // Don't pop open the window if we're testing.
            }

            window.Show();
        }
    }
}
