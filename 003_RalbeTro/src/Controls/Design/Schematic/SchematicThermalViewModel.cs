/*
 * Shows thermal loads as boxes that take heat in from the thermal bus through an up link, with
 * lines for daily energy, peak and, when known, total connected load. The base keeps one load and
 * reruns Update on its PropertyChanged; the two concrete types differ only in the selection name
 * they report.
 */
using System.Collections.Generic;
using BelviNia.Model.LoadFancy;

namespace RalbeTro.Controls.Design.Schematic
{
    public class SchematicThermalViewModel : SchematicComponentViewModel
    {
        private readonly Thermal _load;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

        /// <summary>
        /// Protected, so instances come only from subclasses such as the two below.
        /// </summary>
        protected SchematicThermalViewModel(Thermal load)
        {
            _load = load;
            Update();
            _load.PropertyChanged += delegate { Update(); };
        }

        public override bool CantBeCalculated
        {
            get { return _cantBeCalculated; }
            set { Set(ref _cantBeCalculated, value); }
        }

        public override List<string> CantBeCalculatedNames
        {
            get { return _cantBeCalculatedNames; }
            set { Set(ref _cantBeCalculatedNames, value); }
        }

        private void Update()
        {
            UpIn = true;
            UpBus = Bus.Thermal;
            // Only the first sensitivity entry is shown, with two decimals, e.g. 8.5 gives "8.50
            // kWh/d"; Line0 is never set by this Update.
            Line1 = $"{_load.ScaledAnnualAverageSensitivity[0]:F2} kWh/d";
            Line2 = $"{_load.ScaledPeak:F2} kW peak";
            // Line3 is written only when a total connected load exists and otherwise keeps its
            // earlier text.
            if (_load.Data.TotalConnectedLoad != null)
            {
                Line3 = $"{_load.Data.TotalConnectedLoad.Value:F2} kW total";
            }
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            if (CheckForErrors(_load))
            {
                CantBeCalculated = true;
                // A failing load is listed under its own Name.
                CantBeCalculatedNames.Add(_load.Name);
            }
        }
    }

    public class SchematicThermalLoad1ViewModel : SchematicThermalViewModel
    {
        public override DesignSelection CommandParameter
        {
            get
            {
                // Sends "Thermal1" as the selection name; everything else comes from the base.
                return new DesignSelection {Name = $"Thermal1"};
            }
        }

        public SchematicThermalLoad1ViewModel(Thermal load) : base(load)
        {
        }
    }

    public class SchematicThermalLoad2ViewModel : SchematicThermalViewModel
    {
        public override DesignSelection CommandParameter
        {
            get
            {
                // Sends "Thermal2" as the selection name; everything else comes from the base.
                return new DesignSelection {Name = $"Thermal2"};
            }
        }

        public SchematicThermalLoad2ViewModel(Thermal load) : base(load)
        {
        }
    }
}
