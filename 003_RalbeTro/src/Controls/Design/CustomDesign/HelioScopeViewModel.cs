/*
 * Drives a dialog that loads an hourly PV power series and its design from HelioScopeService. The
 * steps run in order. Login creates the service, signs in and fills Projects. Choosing
 * SelectedProject loads that project's Simulations. Choosing SelectedSimulation loads the hourly
 * data into Timeseries and then the Design, and sets IsReady. Every later fetch reuses the service
 * that Login created, so they rely on Login having run first. A failure at any step shows a
 * message box and leaves the earlier state in place.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Utils;
using BelviNia;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;
using BelviNia.Services;
using JalleTro;

namespace RalbeTro.Controls.Design.CustomDesign
{
    public class HelioScopeViewModel : DesignViewModel
    {
        private HelioScopeProject _selectedProject;
        private HelioScopeSimulation _selectedSimulation;
        private HelioScopeService _service;
        private List<HelioScopeSimulation> _simulations;
        private List<HelioScopeProject> _projects;
        private bool _isReady;
        private ITimeSeries _timeseries;
        private bool _connected;
        private string _password;
        private string _username;

        public HelioScopeViewModel()
        {
            // The async lambda lets the command start Login without blocking; Login catches its
            // own failures.
            LoginCommand = new RelayCommand(async () => await Login(), "Helio Login");
        }

        public ICommand LoginCommand { get; }

        public bool Connected
        {
            get => _connected;
            set => Set(ref _connected, value);
        }

        public bool IsReady
        {
            get => _isReady;
            set => Set(ref _isReady, value);
        }

        public string Username
        {
            get => _username;
            set
            {
                Set(ref _username, value);
                RaisePropertyChanged(nameof(CanLogin));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                Set(ref _password, value);
                RaisePropertyChanged(nameof(CanLogin));
            }
        }

        /// <summary>
        /// True only when both fields hold text other than whitespace; the Username and Password
        /// setters both raise its change.
        /// </summary>
        public bool CanLogin
        {
            get => !string.IsNullOrWhiteSpace(Password) && !string.IsNullOrWhiteSpace(Username);
        }

        public ITimeSeries Timeseries
        {
            get => _timeseries;
            private set => Set(ref _timeseries, value);
        }

        private HelioScopeDesign _design;

        public HelioScopeDesign Design
        {
            get => _design;
            set => Set(ref _design, value);
        }

        private async Task Login()
        {
            // Each attempt creates a new service, and the later project, simulation and design
            // fetches reuse it.
            _service = new HelioScopeService();
            try
            {
                await _service.Login(Username, Password);
            }
            catch (Exception e)
            {
                // An exception message containing "401" is reported as bad credentials and any
                // other failure gets a generic message; in both cases Connected stays false.
                if (e.Message.Contains("401"))
                {
                    MessageBox.Show("Incorrect username or password.");
                }
                else
                {
                    MessageBox.Show("Unable to login to HelioScope.");
                }

                return;
            }
            try
            {
                Projects = await _service.Projects();
                // Connected becomes true only once the projects have loaded; a successful login
                // alone does not set it.
                Connected = true;
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to fetch projects.");
            }
        }

        public List<HelioScopeProject> Projects
        {
            get => _projects;
            set => Set(ref _projects, value);
        }

        public HelioScopeProject SelectedProject
        {
            get => _selectedProject;
            set
            {
                // Set returns false when the value has not changed, so selecting the same project
                // again fetches nothing.
                if (Set(ref _selectedProject, value) == false)
                {
                    return;
                }

                // IsReady stays false until a simulation of the newly chosen project has finished
                // loading.
                IsReady = false;
                // The setter hands the fetch to CallLater under a wait cursor and does not await
                // it.
                CallLater(async () =>
                {
                    using (new WaitCursor(false))
                    {
                        try
                        {
                            Simulations = await _service.Simulations(_selectedProject);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Unable to fetch simulations.");
                        }
                    }
                });
            }
        }

        public List<HelioScopeSimulation> Simulations
        {
            get => _simulations;
            set => Set(ref _simulations, value);
        }

        public HelioScopeSimulation SelectedSimulation
        {
            get => _selectedSimulation;
            set
            {
                if (Set(ref _selectedSimulation, value) == false)
                {
                    return;
                }

                // Clearing the simulation selection fetches nothing.
                if (_selectedSimulation == null)
                {
                    return;
                }

                CallLater(async () =>
                {
                    using (new WaitCursor(false))
                    {
                        try
                        {
                            var data = await _service.Hourly(SelectedSimulation);
                            // The series takes its year from the problem's system control settings
                            // and is labelled in kW.
                            Timeseries = new SimpleTimeSeries(data, 60, "PV Power", "{0} Power Output/Pv", "kW", ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);

                            this.Design = await _service.Design(SelectedSimulation.DesignId);
                            // IsReady becomes true only after both the series and the design have
                            // loaded; if the design fetch throws, Timeseries may already hold the
                            // new series while IsReady stays false.
                            IsReady = true;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Unable to fetch timeseries data.");
                        }
                    }
                });
            }
        }
    }
}
