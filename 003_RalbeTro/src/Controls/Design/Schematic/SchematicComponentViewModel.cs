/*
 * Builds schematic view models for the components of a design, each keeping bus connection flags
 * and text lines current for the components it wraps. The generic base stores the components it is
 * given, attaches a PropertyChanged handler to each and recomputes its state in Update, first in
 * its constructor and again on every change. Update marks the link on the chosen bus side as an
 * output, labels the box with a count or an abbreviation, and rebuilds the list of components that
 * fail CheckForErrors. Derived constructors run after that first Update and adjust the connection
 * flags, so their settings replace those defaults.
 */
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
namespace RalbeTro.Controls.Design.Schematic
{
    /// <summary>
    /// Shared base for view models that stand for one or more components of type T attached to one
    /// side of the electrical bus.
    /// </summary>
    public class SchematicComponentViewModel<T> : SchematicComponentViewModel where T : Component
    {
        private readonly BusDirection _bus;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();
        /// <summary>
        /// Holds either a one-item list built here or the caller's list as given; members that read
        /// Components[0] need it to hold at least one item.
        /// </summary>
        protected readonly IList<T> Components;

        public override DesignSelection CommandParameter
        {
            get
            {
                // Passes the first component as the selected item even when several are shown in
                // one box.
                return new DesignSelection {Name = typeof(T).Name, Item = Components[0]};
            }
        }

        /// <summary>
        /// Single-component form; the handler is attached before the first Update runs.
        /// </summary>
        protected SchematicComponentViewModel(T component, BusDirection bus)
        {
            _bus = bus;
            Components = new List<T> {component};
            component.PropertyChanged += delegate { Update(); };
            Update();
        }

        /// <summary>
        /// The handler on each component reruns the whole Update, so a change to any one of them
        /// refreshes the box for all. An empty list subscribes nothing and leaves both Count and
        /// Line0 unset.
        /// </summary>
        protected SchematicComponentViewModel(IList<T> components, BusDirection bus)
        {
            _bus = bus;
            Components = components;
            foreach (var component in Components)
            {
                component.PropertyChanged += delegate { Update(); };
            }
            Update();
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
            // The _bus side is first marked as an output; derived constructors that need an input
            // or two-way link change the flags afterwards.
            SetBusOut();
            RightBus = Bus.Electrical;
            LeftBus = Bus.Electrical;
            // Several components show their count, e.g. 3 gives "3" and 1200 gives "1,200" under a
            // culture that groups thousands with commas; a single component shows its abbreviation
            // instead.
            if (Components.Count > 1)
            {
                Count = Components.Count.ToString("N0");
            }
            else if (Components.Count == 1)
            {
                Line0 = Components[0].Abbreviation;
            }

            // The error state is rebuilt from scratch: the flag is reset and the existing name
            // list is emptied in place rather than replaced, so its setter is not called.
            CantBeCalculated = false;
            CantBeCalculatedNames.Clear();
            // Each component that CheckForErrors flags adds its Name, e.g. two failing components
            // give two names and the flag ends true.
            foreach (var component in Components.Where(CheckForErrors))
            {
                CantBeCalculated = true;
                CantBeCalculatedNames.Add(component.Name);
            }
        }

        /// <summary>
        /// Only Left and Right are handled; any other direction value leaves all four flags as they
        /// were, and the opposite side is never touched.
        /// </summary>
        protected void SetBusOut()
        {
            switch (_bus)
            {
                case BusDirection.Left:
                    LeftIn = false;
                    LeftOut = true;
                    break;
                case BusDirection.Right:
                    RightIn = false;
                    RightOut = true;
                    break;
            }
        }

        /// <summary>
        /// Mirror of SetBusOut that marks the _bus side as an input; derived constructors call it
        /// after the base Update has set that side as an output.
        /// </summary>
        protected void SetBusIn()
        {
            switch (_bus)
            {
                case BusDirection.Left:
                    LeftIn = true;
                    LeftOut = false;
                    break;
                case BusDirection.Right:
                    RightIn = true;
                    RightOut = false;
                    break;
            }
        }
    }

    public class SchematicPvViewModel : SchematicComponentViewModel<PV>
    {
        public SchematicPvViewModel(IList<PV> components, BusDirection bus) : base(components, bus)
        {
        }
    }

    public class SchematicCustomViewModel : SchematicComponentViewModel<Custom>
    {
        public Custom.Icons Icon
        {
            get
            {
                // A consolidated box uses the generic custom icon, otherwise the icon of the first
                // component.
                return Consolidated ? Custom.Icons.Custom : Components[0].Icon;
            }
        }

        public SchematicCustomViewModel(IList<Custom> components, BusDirection bus) : base(components, bus)
        {
        }
    }

    public class SchematicWindTurbineViewModel : SchematicComponentViewModel<WindTurbine>
    {
        public SchematicWindTurbineViewModel(IList<WindTurbine> component, BusDirection bus) : base(component, bus)
        {
        }
    }

    public class SchematicHydroViewModel : SchematicComponentViewModel<Hydroelectric>
    {
        public override DesignSelection CommandParameter
        {
            get
            {
                // Unlike the base, no Item is set, so the selection carries only the name.
                return new DesignSelection {Name = "Hydro"};
            }
        }

        public SchematicHydroViewModel(Hydroelectric component, BusDirection bus) : base(component, bus)
        {
        }
    }

    public class SchematicHydrokineticViewModel : SchematicComponentViewModel<Hydrokinetic>
    {
        public SchematicHydrokineticViewModel(IList<Hydrokinetic> components, BusDirection bus) : base(components, bus)
        {
        }
    }

    public class SchematicUtilityViewModel : SchematicComponentViewModel<BelviNia.Model.Components.Utility.Utility>
    {
        public SchematicUtilityViewModel(IList<BelviNia.Model.Components.Utility.Utility> components, BusDirection bus) : base(components, bus)
        {
        }
    }

    /// <summary>
    /// Draws chargers as loads taking power from the bus, labelled with the abbreviation, name and
    /// peak power of one charger.
    /// </summary>
    public class SchematicEvChargerViewModel : SchematicComponentViewModel<EvCharger>
    {
        private readonly List<EvCharger> _evChargers;

        public SchematicEvChargerViewModel(IList<EvCharger> evChargers, BusDirection bus) : base(evChargers, bus)
        {
            // A separate list built from the chargers passed in, which the loop below walks.
            _evChargers = evChargers.ToList();
            foreach (var ev in _evChargers)
            {
                // Each charger gets its own handler capturing bus and that charger, so the labels
                // show whichever charger ran Update last; after the constructor that is the last
                // one in the list.
                ev.PropertyChanged += delegate { Update(bus, ev); };
                Update(bus, ev);
            }
        }

        private void Update(BusDirection bus, EvCharger ev)
        {
            // Both output flags are cleared before the input on the bus side is set, replacing the
            // output left by the base Update. With a direction other than Left or Right, both
            // outputs end false and no input is set.
            LeftOut = false;
            RightOut = false;
            switch (bus)
            {
                case BusDirection.Left:
                    LeftIn = true;
                    break;
                case BusDirection.Right:
                    RightIn = true;
                    break;
            }

            Line0 = ev.Abbreviation;
            Line0ToolTip = ev.Name;
            // PeakPower uses its default format, e.g. 7.2 gives "7.2 kW max" under a culture with
            // a dot as decimal separator.
            Line1 = $"{ev.PeakPower} kW max";
        }
    }

    public class SchematicStorageViewModel : SchematicComponentViewModel<BelviNia.Model.Components.Storage.Storage>
    {
        public BelviNia.Model.Components.Storage.Storage.Icons Icon
        {
            get
            {
                // A consolidated box shows the generic storage icon, otherwise the first
                // component's icon.
                return Consolidated ? BelviNia.Model.Components.Storage.Storage.Icons.Other : Components[0].Icon;
            }
        }

        public SchematicStorageViewModel(IList<BelviNia.Model.Components.Storage.Storage> components, BusDirection bus) : base(components, bus)
        {
            // Storage is drawn as two-way on its bus side: the output flag set by the base Update
            // is cleared and the bidirectional flag set.
            switch (bus)
            {
                case BusDirection.Left:
                    LeftOut = false;
                    LeftBi = true;
                    break;
                case BusDirection.Right:
                    RightOut = false;
                    RightBi = true;
                    break;
            }
        }
    }
}
