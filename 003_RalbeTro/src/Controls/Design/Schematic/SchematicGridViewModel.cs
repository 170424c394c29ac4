/*
 * Wraps the grid as a box that supplies the bus on the chosen side, labelled with its
 * abbreviation, and recomputes its flags and error state whenever the grid raises PropertyChanged.
 * It does not use the generic base, so it sets its own output flag and keeps its own copy of the
 * bus direction.
 */
using System.Collections.Generic;
using BelviNia.Model.Grids;

namespace RalbeTro.Controls.Design.Schematic
{
    using Grid = BelviNia.Model.Grids.Grid;
    public class SchematicGridViewModel : SchematicComponentViewModel
    {
        private readonly Grid _grid;
        private readonly BusDirection _bus;
        private bool _cantBeCalculated;
        private List<string> _cantBeCalculatedNames = new List<string>();

        public override DesignSelection CommandParameter
        {
            get
            {
                return new DesignSelection {Name = "Grid"};
            }
        }

        public SchematicGridViewModel(Grid grid, BusDirection bus)
        {
            _grid = grid;
            _bus = bus;
            Update();
            _grid.PropertyChanged += delegate { Update(); };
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
            // Only the output flag on the _bus side is set; input flags keep their current values,
            // and any other direction value sets nothing.
            switch (_bus)
            {
                case BusDirection.Left:
                    LeftOut = true;
                    break;
                case BusDirection.Right:
                    RightOut = true;
                    break;
            }

            RightBus = Bus.Electrical;
            LeftBus = Bus.Electrical;
            Line0 = _grid.Abbreviation;
            CantBeCalculatedNames.Clear();
            CantBeCalculated = false;
            if (CheckForErrors(_grid))
            {
                CantBeCalculated = true;
                // Errors are listed under the fixed label "Grid" rather than the grid's name.
                CantBeCalculatedNames.Add("Grid");
            }
        }
    }
}
