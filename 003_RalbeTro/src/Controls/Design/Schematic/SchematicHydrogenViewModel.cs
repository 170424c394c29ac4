/*
 * Builds the schematic boxes tied to the hydrogen bus: a hydrogen load, a tank, an electrolyzer
 * and a reformer. Load, tank and reformer each wrap one component and rerun Update on its
 * PropertyChanged to set their hydrogen link, label and error state. The electrolyzer reuses the
 * generic base for one or more units on an electrical bus side and, after the base's first Update,
 * turns that link from an output into an input and adds a long upward link to the hydrogen bus.
 */
using System.Collections.Generic;
using BelviNia.Model.Components;
using BelviNia.Model.LoadFancy;

namespace RalbeTro.Controls.Design.Schematic
{
    public class SchematicHydrogenLoadViewModel : SchematicComponentViewModel
    {
        private readonly Hydrogen _load;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = "Hydrogen"};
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

        public SchematicHydrogenLoadViewModel(Hydrogen load)
        {
            _load = load;
            Update();
            _load.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            // The load is labelled with its full Name and takes hydrogen in through its down link.
            Line0 = _load.Name;
            DownBus = Bus.Hydrogen;
            DownIn = true;
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            if (CheckForErrors(_load))
            {
                CantBeCalculated = true;
                CantBeCalculatedNames.Add(_load.Name);
            }
        }
    }

    public class SchematicHydrogenTankViewModel : SchematicComponentViewModel
    {
        private readonly HydrogenTank _tank;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = "HydrogenTank"};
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

        public SchematicHydrogenTankViewModel(HydrogenTank tank)
        {
            _tank = tank;
            Update();
            _tank.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            // The tank's down link is two-way, where the load only takes in and the reformer only
            // sends out.
            DownBi = true;
            DownBus = Bus.Hydrogen;
            Line0 = _tank.Abbreviation;
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            if (CheckForErrors(_tank))
            {
                CantBeCalculated = true;
                CantBeCalculatedNames.Add(_tank.Name);
            }
        }
    }

    /// <summary>
    /// Electrolyzer box: takes electricity from its bus side and sends hydrogen out over the long
    /// upward link.
    /// </summary>
    public class SchematicElectroylzerViewModel : SchematicComponentViewModel<Electrolyzer>
    {
        public SchematicElectroylzerViewModel(IList<Electrolyzer> components, BusDirection bus) : base(components, bus)
        {
            // UpOutLong and UpBus are set once here, after the base constructor's Update, and that
            // Update never recomputes them.
            UpOutLong = true;
            UpBus = Bus.Hydrogen;
            // The base Update marked the bus side as an output; this switches it to an input.
            switch (bus)
            {
                case BusDirection.Left:
                    LeftOut = false;
                    LeftIn = true;
                    break;
                case BusDirection.Right:
                    RightOut = false;
                    RightIn = true;
                    break;
            }
        }
    }

    public class SchematicReformerViewModel : SchematicComponentViewModel
    {
        private readonly Reformer _reformer;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = "Reformer"};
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

        public SchematicReformerViewModel(Reformer reformer)
        {
            _reformer = reformer;
            Update();
            _reformer.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            Line0 = _reformer.Abbreviation;
            // The reformer sends hydrogen out through its down link.
            DownOut = true;
            DownBus = Bus.Hydrogen;
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            if (CheckForErrors(_reformer))
            {
                CantBeCalculated = true;
                // A failing reformer is listed under its own Name.
                CantBeCalculatedNames.Add(_reformer.Name);
            }
        }
    }
}
