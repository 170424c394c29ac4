/*
 * Builds a two-step wizard, project location followed by electrical load, and shows it in a modal
 * window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using RalbeTro.Controls.GridWizard.Step;
using RalbeTro.Controls.ViewStates;
using RalbeTro.Controls.Wizard;
using JalleTro;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Create GridWizardWindow.
    /// </summary>
    public class LoadWizardViewModel : ViewModelBase
    {
        /// <summary>
        /// Map step.
        /// </summary>
        public MapStepViewModel MapStep { get; set; }
        /// <summary>
        /// Load type step.
        /// </summary>
        public LoadStepViewModel LoadStep { get; set; }
        /// <summary>
        /// Summary step.
        /// </summary>
        public SummaryStepViewModel SummaryStep { get; set; }
        /// <summary>
        /// Main view model.
        /// </summary>
        public WizardViewModel Wizard { get; set; }

        /// <summary>
        /// Initialize.
        /// </summary>
        public LoadWizardViewModel( Action<string> calculate, Action<bool> blockAction )
        {
            // ControlsViewModel.State is reset to a new ViewState before any step is built.
            ControlsViewModel.State = new ViewState();

            MapStep = new MapStepViewModel();
            // The steps are built in dependency order: LoadStep takes MapStep, and SummaryStep
            // takes both.
            LoadStep = new LoadStepViewModel( MapStep );
            // SummaryStep receives the calculate callback.
            SummaryStep = new SummaryStepViewModel( MapStep, LoadStep, null, null, null, calculate );
            // blockAction goes to the wizard, and the step order is the order of this list.
            Wizard = new WizardViewModel(blockAction, false, new List<WizardViewModel.Step>
                                                             {
                                                                 new WizardViewModel.Step("Choose Project Location", MapStep),
                                                                 new WizardViewModel.Step( "Choose Electrical Load", LoadStep ),
                                             });
        }
        /// <summary>
        /// Start the wizard.
        /// </summary>
        public static LoadWizardViewModel StartWizard(Action<string> calculate, Action<bool> block)
        {
            // StartWizard builds the view model and its window together, with the view model as
            // DataContext.
            var wizard = new LoadWizardViewModel(calculate, block);
            // Owner is the application's main window, or null when there is no current
            // Application.
            var window = new Wizard.BrinotiaWizardWindow
                         {
                             DataContext = wizard,
                             Owner = System.Windows.Application.Current?.MainWindow,
                             Width=1200,
                             Height=500,
                             Icon = new BitmapImage(new Uri("pack://application:,,,/RalbeTro;component/Images/PeakShave.ico"))
                         };

            // ShowDialog is not called directly but is passed to CallLater in a delegate.
            wizard.CallLater(() =>
            {
                window.ShowDialog();
            });

            // StartWizard returns the view model.
            return wizard;
        }
    }
}
