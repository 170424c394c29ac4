/*
 * Shows the converter as a box linked two-way to the electrical bus on both sides, labelled with
 * its abbreviation, and refreshes that state and its error flag whenever the converter raises
 * PropertyChanged.
 */
using System.Collections.Generic;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.Schematic
{
    public class SchematicConverterViewModel : SchematicComponentViewModel
    {
        private readonly Converter _converter;
        private bool _cantBeCalculated;

        public override DesignSelection CommandParameter
        {
            get { return new DesignSelection {Name = "Converter"}; }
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
        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when the
        /// constructor's Update clears it.
        /// </summary>
        private List<string> _cantBeCalculatedNames = new List<string>();

        public SchematicConverterViewModel(Converter converter)
        {
            _converter = converter;
            // Update runs once before the handler is attached, so the first state does not wait
            // for a change event.
            Update();
            _converter.PropertyChanged += delegate { Update(); };
        }

        private void Update()
        {
            Line0 = _converter.Abbreviation;
            LeftBi = true;
            RightBi = true;
            LeftBus = Bus.Electrical;
            RightBus = Bus.Electrical;
            CantBeCalculatedNames.Clear();
            CantBeCalculated = false;
            if (CheckForErrors(_converter))
            {
                CantBeCalculated = true;
                // The fixed label "Converter" is listed instead of the component's Name.
                CantBeCalculatedNames.Add("Converter");
            }
        }
    }
}
