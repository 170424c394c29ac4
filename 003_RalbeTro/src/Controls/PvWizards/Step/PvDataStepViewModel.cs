/*
 * Collects a PV power time series for the PV wizard's data step, either from a HelioScope project
 * or from an imported file, and allows Next only once one exists. The wizard type chosen at
 * construction decides the source. HelioScope creates a HelioScopeViewModel whose readiness drives
 * PvPower, while PvSyst only turns ImportState on, and the file import command is created for
 * every type. Each PvPower assignment raises the dependent validity, readiness, total energy and
 * negative-value notifications.
 */
using RalbeTro.Controls.Design.CustomDesign;
using RalbeTro.Controls.Design.GapFiller;
using RalbeTro.Controls.Wizard;
using RalbeTro.Utils.ContextHelp;
using BelviNia.Model.TimeSeries;
using BelviNia.Model.TimeSeries.Import;
using JalleTro;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RalbeTro.Controls.PvWizards.Step
{
    public class PvDataStepViewModel : WizardStepViewModel
    {
        private readonly PvWizardViewModel.PvWizardType _wizard;

        public PvDataStepViewModel(PvWizardViewModel.PvWizardType wizard)
        {
            _wizard = wizard;

            // Only the HelioScope type gets a HelioScopeViewModel; for other types it stays null.
            if (wizard == PvWizardViewModel.PvWizardType.HelioScope)
            {
                HelioScopeViewModel = new HelioScopeViewModel();

                HelioScopeViewModel.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
                {
                    HelioScopeViewModel helioScopeViewModel = sender as HelioScopeViewModel;

                    if (helioScopeViewModel == null)
                    {
                        return;
                    }

                    // When the HelioScope selection is ready, its series and a "project/simulation
                    // id" name are taken over. Otherwise both are cleared, which also makes
                    // ReadyForNext false.
                    if (helioScopeViewModel.IsReady)
                    {
                        PvPower = helioScopeViewModel.Timeseries;
                        PvPowerName = $"{helioScopeViewModel.SelectedProject.Name}/{helioScopeViewModel.SelectedSimulation.Id}";
                    }
                    else
                    {
                        PvPower = null;
                        PvPowerName = "";
                    }
                };

                // ImportState starts false for HelioScope and true for PvSyst; other wizard types
                // leave it false.
                ImportState = false;
            }

            if (wizard == PvWizardViewModel.PvWizardType.PvSyst)
            {
                ImportState = true;
            }

            ImportCommand = new RelayCommand(Import, "PV Power Import");

            RaisePropertyChanged("ReadyForNext");
        }

        public string HelpLinkUrl => HelpUtils.HelpUrl + "importing_pvsyst_data.html";

        public ICommand ImportCommand { get; }
        public HelioScopeViewModel HelioScopeViewModel { get; }
        public bool HelioScope => _wizard == PvWizardViewModel.PvWizardType.HelioScope;
        public bool PvSyst => _wizard == PvWizardViewModel.PvWizardType.PvSyst;


        private ITimeSeries _pvPower;

        public ITimeSeries PvPower
        {
            get { return _pvPower; }
            set
            {
                // The dependent properties are computed from this value, so they are re-notified
                // after each assignment.
                Set(ref _pvPower, value);

                RaisePropertyChanged(nameof(PowerValid));
                RaisePropertyChanged(nameof(ReadyForNext));
                RaisePropertyChanged(nameof(PvTotalEnergy));
                RaisePropertyChanged(nameof(HasNegativeValues));
            }
        }

        private string _pvPowerName;

        public string PvPowerName
        {
            get { return _pvPowerName; }
            set
            {
                Set(ref _pvPowerName, value);
            }
        }

        /// <summary>
        /// Sum of the values times the step length in hours, formatted with thousands separators and no decimals.
        /// </summary>
        public string PvTotalEnergy => PowerValid ? (PvPower.Values.Sum() * PvPower.TimeStepSizeInMinutes / 60m).ToString("N0") : "0";

        public bool PowerValid => PvPower != null;

        /// <summary>
        /// Has no notification of its own. Import sets it before assigning PvPower, whose setter
        /// then raises its change.
        /// </summary>
        public bool HasNegativeValues
        {
            get; set;
        }

        public override bool ReadyForNext => PowerValid;

        private bool _importState;

        public bool ImportState
        {
            get
            {
                return _importState;
            }
            set
            {
                Set(ref _importState, value);
            }
        }

        private void Import()
        {
            var dialog = new OpenFileDialog()
            {
                Title = "Import PV Power",
                DefaultExt = ".*",
            };

            var result = dialog.ShowDialog();
            // Cancelling or closing the dialog leaves the current series and name untouched.
            if (result != true)
            {
                return;
            }

            List<decimal> pv;

            // HelioScope files go through HelioScopeTimeSeriesReader, and a read error is logged
            // and shown before the import stops. Other types use CombinedImportViewModel, whose
            // exceptions are not caught here.
            if (HelioScope)
            {
                try
                {
                    using (FileStream f = new FileStream(dialog.FileName, FileMode.Open))
                    {
                        pv = HelioScopeTimeSeriesReader.ReadStream(f);
                    }
                }
                catch (Exception ex)
                {
                    LogImportError(ex);
                    return;
                }
            }
            else
            {
                var vm = new CombinedImportViewModel();
                pv = vm.Import(dialog.FileName);
            }

            // A null or empty result leaves PvPower unchanged.
            if (pv?.Count > 0)
            {
                // Negative values are clamped to zero before the series is built.
                if (pv.Any(x => x < decimal.Zero))
                {
                    HasNegativeValues = true;
                    pv = pv.Select(x => Math.Max(x, decimal.Zero)).ToList();
                }

                // The step length is 525600 minutes, one 365-day year, divided by the value count
                // using integer division: 8760 values give 60 minutes, 35040 give 15.
                PvPower = new SimpleTimeSeries(pv, 525600 / pv.Count, "PV Power", "{0} Power Output/Pv",
                    "kW", ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year);
            }

            // The name is updated whenever a file was chosen and read without an exception, even
            // if no series was built.
            PvPowerName = Path.GetFileName(dialog.FileName);

        }

        private void LogImportError(Exception ex)
        {
            Trace.WriteLine(ex);  // Log the error so we can figure out what went wrong later.

            MessageBox.Show("Error importing time series:\n" + ex.Message,
                "Error", MessageBoxButton.OK);
        }
    }
}
