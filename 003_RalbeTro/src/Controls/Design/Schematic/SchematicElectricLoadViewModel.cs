/*
 * Builds the schematic boxes for electric and deferrable loads, each wrapping one load and the
 * surrounding SchematicViewModel. Update writes the load's name, daily energy and peak as text
 * lines, picks the bus side it draws from using the load's IsAc and the context's OneBus flag, and
 * rebuilds the error state from CheckForErrors. It runs once in the constructor and again on every
 * PropertyChanged of the load. The two concrete electric-load types differ only in the name they
 * send as command parameter.
 */
using System.Collections.Generic;
using BelviNia.Model.LoadFancy;
namespace RalbeTro.Controls.Design.Schematic
{
    public abstract class SchematicElectricLoadViewModel : SchematicComponentViewModel
    {
        private readonly Electric _load;
        /// <summary>
        /// Read on every Update for OneBus, so the bus layout decides which side the load connects
        /// to.
        /// </summary>
        private readonly SchematicViewModel _context;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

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

        protected SchematicElectricLoadViewModel(Electric load, SchematicViewModel context)
        {
            _load = load;
            _context = context;
            Update();
            _load.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            // Names over 16 characters are cut for the box, e.g. a 20-character name shows its
            // first 16; the tooltip keeps the full name.
            Line0 = _load.Name.Length > 16 ? _load.Name.Substring(0, 16) : _load.Name;
            Line0ToolTip = _load.Name;
            // Only the first entry of the sensitivity series is shown, with two decimals, e.g.
            // 12.3 gives "12.30 kWh/d".
            Line1 = $"{_load.ScaledAnnualAverageSensitivity[0]:F2} kWh/d";
            Line2 = $"{_load.ScaledPeak:F2} kW peak";
            // Line3 is written only when a total connected load is present; otherwise it keeps its
            // earlier text.
            if (_load.Data.TotalConnectedLoad != null)
            {
                Line3 = $"{_load.Data.TotalConnectedLoad.Value:F2} kW total";
            }

            // A DC load on a two-bus layout draws from the right side; in every other case, a
            // one-bus layout or an AC load, it draws from the left, since the second condition
            // holds whenever the first fails.
            if (!_load.IsAc && !_context.OneBus)
            {
                RightIn = true;
            }
            else if (_load.IsAc && !_context.OneBus || _context.OneBus)
            {
                LeftIn = true;
            }
            LeftBus = Bus.Electrical;
            RightBus = Bus.Electrical;

            CantBeCalculatedNames.Clear();
            CantBeCalculated = false;
            if (CheckForErrors(_load))
            {
                CantBeCalculated = true;
                CantBeCalculatedNames.Add(_load.Name);
            }
        }
    }

    /// <summary>
    /// Sends "Electric1" as the selection name; everything else comes from the base.
    /// </summary>
    public class SchematicElectricLoad1ViewModel : SchematicElectricLoadViewModel
    {
        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = $"Electric1"};
            }
        }

        public SchematicElectricLoad1ViewModel(Electric load, SchematicViewModel context) : base(load, context)
        {
        }
    }

    /// <summary>
    /// Sends "Electric2" as the selection name; everything else comes from the base.
    /// </summary>
    public class SchematicElectricLoad2ViewModel : SchematicElectricLoadViewModel
    {
        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = $"Electric2"};
            }
        }

        public SchematicElectricLoad2ViewModel(Electric load, SchematicViewModel context) : base(load, context)
        {
        }
    }

    /// <summary>
    /// Deferrable load box following the same Update pattern as the electric loads, but it shows
    /// the full name without truncation or tooltip and takes the peak from the first
    /// PeakLoadSensitivity entry.
    /// </summary>
    public class SchematicDeferrableLoadViewModel : SchematicComponentViewModel
    {
        private readonly DeferrableClassic _load;
        private readonly SchematicViewModel _context;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = "Deferrable"};
            }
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

        public SchematicDeferrableLoadViewModel(DeferrableClassic load, SchematicViewModel context)
        {
            _load = load;
            _context = context;
            Update();
            _load.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            Line0 = _load.Name;
            Line1 = $"{_load.ScaledAnnualAverageSensitivity[0]:F2} kWh/d";
            Line2 = $"{_load.PeakLoadSensitivity[0]:F2} kW peak";
            // Same side choice as the electric loads: right only for a DC load on two buses, left
            // otherwise.
            if (!_load.IsAc && !_context.OneBus)
            {
                RightIn = true;
            }
            else if (_load.IsAc && !_context.OneBus || _context.OneBus)
            {
                LeftIn = true;
            }

            LeftBus = Bus.Electrical;
            RightBus = Bus.Electrical;
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            if (CheckForErrors(_load))
            {
                CantBeCalculated = true;
                CantBeCalculatedNames.Add(_load.Name);
            }
        }
    }
}
