/*
 * Edits a solar DNI resource held as time-series data, with commands to import ".dni" files,
 * export, and plot. Any new series that has negative values is replaced by one with those values
 * raised to 0, and HasNegativeValues stays set. Removal goes to the design page under "SolarDni"
 * with no component.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BelviNia.Model.Resources;
using BelviNia.Utils;
using DNI = BelviNia.Model.Resources.SolarDni;


namespace RalbeTro.Controls.Design
{
    public class SolarDniViewModel : ResourceViewModel<DNI>
    {
        /// <summary>
        /// Set while the clamped series is assigned, since that assignment raises the same
        /// TimeSeriesData change again.
        /// </summary>
        private bool _updating;

        public SolarDniViewModel (DNI solar)
            : base(solar)
        {
            ImportCommand = new JalleTro.RelayCommand(() => Import(RalbeTro.Properties.Resources.SolarDniView_ImportTitle, ".dni"), "Dni Import");
            ImportEditCommand = new JalleTro.RelayCommand(ImportEdit, "Dni ImportEdit");
            ExportCommand = new JalleTro.RelayCommand(() => Export(RalbeTro.Properties.Resources.SolarDniView_ExportTitle), "Dni Export");
            PlotCommand = new JalleTro.RelayCommand(() => Plot(RalbeTro.Properties.Resources.Unit_kW_m2, true), "Dni Plot");
            Resource.IsTimeSeriesData = true;
            Resource.PropertyChanged += OnResourcePropertyChanged;
        }

        private void OnResourcePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(BelviNia.Model.Resources.SolarDni.TimeSeriesData) && !_updating)
            {
                if (Resource.TimeSeriesData.Any(x => x < 0))
                {
                    _updating = true;
                    HasNegativeValues = true;

                    // For example, -0.1, 0.5 becomes 0, 0.5; the repeated event is skipped because
                    // of _updating, so HasNegativeValues stays true.
                    var noNegative = Resource.TimeSeriesData.ToList().Select(x => System.Math.Max(x, 0));
                    Resource.TimeSeriesData = new ObservableCollection<decimal>(noNegative);
                    _updating = false;
                }
                else
                {
                    HasNegativeValues = false;
                }
            }

            // Raised for every resource change, with an empty name so bindings re-read all
            // properties.
            RaisePropertyChanged("");
            
        }

        public override IList<DNI> Resources
        {
            get { return ControlsViewModel.Homer.Problem.SolarDniResources; }
        }
        protected override void Remove(string design)
        {
            ControlsViewModel.DesignPage.DesignRemove(
                    "SolarDni", null, null);
        }
    }
}
