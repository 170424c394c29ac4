/*
 * View model for one custom resource, which it marks as time-series data on construction. Its
 * commands import, edit and export time series, plot the data, or fill the series from a
 * HelioScope dialog or a HelioScope CSV file. Each of the last two replaces
 * Resource.TimeSeriesData with a new collection. When the resource reports a TimeSeriesData
 * change, a handler clamps negative values to zero and records whether any were found in
 * HasNegativeValues. Renames are kept unique among the problem's custom resources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Utils;
using JalleTro;
using RalbeTro.Properties;
using Microsoft.Win32;

namespace RalbeTro.Controls.Design.CustomDesign
{
    internal class CustomResourceViewModel : ResourceViewModel<CustomResource>
    {
        public CustomResourceViewModel(CustomResource resource) : base(resource)
        {
            ImportCommand = new RelayCommand(() => Import("Import timeseries data",".tsd"), "Custom Import");
            ImportEditCommand = new RelayCommand(ImportEdit, "Custom ImportEdit");
            ExportCommand = new RelayCommand(() => Export("Export timeseries data"), "Custom Export");
            PlotCommand = new RelayCommand(() => Plot(Resource.Units, false), "Custom Plot");
            HelioScopeCommand = new RelayCommand(HelioScope, "HelioScope");
            HelioScopeImportCommand = new RelayCommand(HelioScopeImport, "HelioScope Import");

            Resource.IsTimeSeriesData = true;

            Resource.PropertyChanged += OnResourcePropertyChanged;
        }

        /// <summary>
        /// True while the handler writes the clamped series back, so the notification raised by
        /// that write is not handled a second time.
        /// </summary>
        private bool _updating;

        private void OnResourcePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "TimeSeriesData" && !_updating)
            {
                // Example: the series 3, -2, 5 becomes 3, 0, 5 and HasNegativeValues becomes true;
                // a series with no negatives clears the flag.
                if (Resource.TimeSeriesData.Any(x => x < 0))
                {
                    _updating = true;
                    HasNegativeValues = true;
                    var values =
                        Resource.TimeSeriesData.ToList()
                            .Select(x => Math.Max(x, 0));
                    Resource.TimeSeriesData = new ObservableCollection<decimal>(values);
                    _updating = false;
                }
                else
                {
                    HasNegativeValues = false;
                }
            }
            // An empty property name tells WPF bindings that every property of this view model may
            // have changed.
            RaisePropertyChanged("");
        }

        public ICommand HelioScopeImportCommand { get; }

        public ICommand HelioScopeCommand { get; }

        /// <summary>
        /// A resource counts as HelioScope-sourced purely because its name begins with
        /// "HelioScope".
        /// </summary>
        public bool HelioScopeResource => Resource.Name.StartsWith("HelioScope");

        private void HelioScope()
        {
            HelioScopeViewModel vm = new HelioScopeViewModel();
            var window = new HelioScopeWindow
            {
                Owner = Application.Current.MainWindow,
                DataContext = vm
            };
            var result = window.ShowDialog();

            // The series is replaced only when the dialog returns true and has produced a series;
            // cancelling leaves the data as it was.
            if (result == true)
            {
                if (vm.Timeseries != null)
                {

                    Resource.TimeSeriesData = new ObservableCollection<decimal>(vm.Timeseries.Values);
                }
            }
        }

        public void HelioScopeImport()
        {
            var dlg = new OpenFileDialog
            {
                Title = "Import HelioScope CSV",
                DefaultExt = ".csv"
            };
            var result = dlg.ShowDialog();

            // A cancelled or closed file dialog returns with nothing changed.
            if (result != true)
            {
                return;
            }
            try
            {
                // If reading throws, TimeSeriesData and TimeSeriesFileName are left unchanged and
                // the catch reports the error.
                using (var file = new FileStream(dlg.FileName, FileMode.Open))
                {
                    Resource.TimeSeriesData = new ObservableCollection<decimal>(HelioScopeTimeSeriesReader.ReadStream(file));
                }
                Resource.TimeSeriesFileName = dlg.FileName;
                InvalidateTimeSeriesStatistics();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                MessageBox.Show(RalbeTro.Properties.Resources.ResourceView_ImportError_Message + "\n" + ex.Message, RalbeTro.Properties.Resources.ResourceView_ImportError_Title, MessageBoxButton.OK);
            }
        }

        public override IList<CustomResource> Resources
        {
            get { return ControlsViewModel.Homer.Problem.CustomResources; }
        }

        protected override void Remove(string design)
        {
            // Removal goes through the design page under the "CustomResource" key, together with
            // this resource and view model.
            ControlsViewModel.DesignPage.DesignRemove("CustomResource", Resource, this);
        }

        public string Name
        {
            get { return Resource.Name; }
            set
            {
                // The new name is made unique against the names of every resource in the problem's
                // custom resource list.
                Resource.Name = value.GetUniqueName(Resources.Select(x => x.Name));
            }
        }
    }
}
