/*
 * Builds the schematic boxes for the thermal load controller and the boiler, both feeding the
 * thermal bus. The controller takes electricity from the left side, the right side or both,
 * depending on its Bus setting, and sends heat out through its down link; the boiler sends heat
 * out upward and sets no electrical flags. Each recomputes its flags, label and error state in
 * Update, once in the constructor and again on every PropertyChanged of the wrapped component.
 */
using System.Collections.Generic;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.Schematic
{
    public class SchematicTlcViewModel : SchematicComponentViewModel
    {
        private readonly ThermalLoadController _tlc;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = "ThermalLoadController"};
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

        public SchematicTlcViewModel(ThermalLoadController tlc)
        {
            _tlc = tlc;
            Update();
            _tlc.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            Line0 = _tlc.Abbreviation;
            DownOut = true;
            DownBus = Bus.Thermal;
            RightBus = Bus.Electrical;
            LeftBus = Bus.Electrical;
            // Each handled connection sets both input flags explicitly, so switching from Both to
            // AC clears the right input; e.g. DC gives RightIn true and LeftIn false. A value
            // outside the three cases leaves the flags as they were.
            switch (_tlc.Bus)
            {
                case ThermalLoadController.Connection.Both:
                    RightIn = true;
                    LeftIn = true;
                    break;
                case ThermalLoadController.Connection.AC:
                    RightIn = false;
                    LeftIn = true;
                    break;
                case ThermalLoadController.Connection.DC:
                    RightIn = true;
                    LeftIn = false;
                    break;
            }
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            // A failing controller is listed under its own Name.
            if (CheckForErrors(_tlc))
            {
                CantBeCalculated = true;
                CantBeCalculatedNames.Add(_tlc.Name);
            }
        }
    }

    /// <summary>
    /// Boiler box: a heat source on the up link to the thermal bus, with no electrical connection
    /// flags set.
    /// </summary>
    public class SchematicBoilerViewModel : SchematicComponentViewModel
    {
        private readonly Boiler _boiler;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();
        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = "Boiler"};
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

        public SchematicBoilerViewModel(Boiler boiler)
        {
            _boiler = boiler;
            Update();
            _boiler.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            UpOut = true;
            UpBus = Bus.Thermal;
            // The abbreviation goes on Line1, not Line0 as in the other boxes.
            Line1 = _boiler.Abbreviation;
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            if (CheckForErrors(_boiler))
            {
                CantBeCalculated = true;
                CantBeCalculatedNames.Add(_boiler.Name);
            }
        }
    }
}
