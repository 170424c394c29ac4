/*
 * Builds an inventory table of the components in one result's system architecture, plus weight and
 * footprint totals. The Inventory getter walks the PV, wind turbine and generator arrays and then
 * the converter, adding one row per present component. Wind turbine and generator definitions come
 * from Brinotia.CalculatedProblem by each entry's index.
 */
using BelviNia.Model.Components;
using BelviNia.Model.Results;
using System;
using System.Collections.Generic;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Results
{
    public class InventoryViewModel : ControlsViewModel
    {
        private readonly ResultModel _result;

        /// <summary>
        /// Leaves the result null; every property except Name reads it, so they need the other
        /// constructor.
        /// </summary>
        public InventoryViewModel()
        {
        }

        public InventoryViewModel(ResultModel result)
        {
            _result = result;
        }

        public string Name
        {
            get { return Resources.InventoryViewModel_Name_Inventory; }
        }

        public override string ToString()
        {
            return Name;
        }


        public decimal TotalWeight
        {
            get { return _result.Weight; }
        }

        public decimal TotalFootprint
        {
            // The footprint is divided by 144 before display, so a stored 288 shows as 2.
            get { return _result.Footprint / 144; }
        }



        /// <summary>
        /// One table row. The Inventory getter never sets Weight or Footprint, so they stay zero.
        /// </summary>
        public class InventoryItem
        {
            public string PartNumber { get; set; }
            public int Quantity { get; set; }
            public string Description { get; set; }
            public decimal Capacity { get; set; }
            public decimal Weight { get; set; }
            public decimal Footprint { get; set; }
        }


        public List<InventoryItem> Inventory
        {
            get
            {
                var items = new List<InventoryItem>();
                for (int i = 0; i < _result.SystemArchitecture.Pvs.Length; i++)
                {
                    var pvArch = _result.SystemArchitecture.Pvs[i];
                    // Empty slots in the architecture arrays are skipped.
                    if (pvArch == null) continue;
                    var pvSize = _result.SystemArchitecture.Pvs[i].Size.Value;
                    // Quantity divides the size by itself, which gives 1 for any nonzero size. A
                    // zero size is swapped for 1 only as the divisor, so that row shows quantity 0
                    // and capacity 0.
                    if (pvSize == 0) pvSize = 1;
                    items.Add(new InventoryItem()
                    {
                        Description = pvArch.Name,
                        PartNumber = pvArch.Abbreviation,
                        Quantity = (int)(pvArch.Size.Value / pvSize),
                        Capacity = pvArch.Size.Value
                    });
                }

                for (int i = 0; i < _result.SystemArchitecture.WindTurbines.Length; i++)
                {
                    var wtArch = _result.SystemArchitecture.WindTurbines[i];
                    if (wtArch == null) continue;
                    // Here the size counts turbines, so 3 turbines of capacity 10 give quantity 3
                    // and capacity 30. The int cast truncates, so a size of 2.5 shows as 2.
                    var wt = Brinotia.CalculatedProblem.WindTurbines[wtArch.Index];
                    items.Add(new InventoryItem()
                    {
                        Description = wtArch.Name,
                        PartNumber = wtArch.Abbreviation,
                        Quantity = (int)(wtArch.Size.Value),
                        Capacity = (wtArch.Size.Value * wt.Capacity)
                    });
                }

                for (int i = 0; i < _result.SystemArchitecture.Generators.Length; i++)
                {
                    var genArch = _result.SystemArchitecture.Generators[i];
                    if (genArch == null) continue;
                    var gen = Brinotia.CalculatedProblem.Generators[genArch.Index];

                    var genSize = _result.SystemArchitecture.Generators[i].Size.Value;
                    // Same divide-by-own-size rule as PV: quantity 1, or 0 for a zero size.
                    if (genSize == 0) genSize = 1;

                    // A generator is listed only if a definition exists at its index in the
                    // calculated problem.
                    if (gen != null)
                    {
                        items.Add(new InventoryItem()
                        {
                            Description = genArch.Name,
                            PartNumber = genArch.Abbreviation,
                            Quantity = (int)(genArch.Size.Value / genSize),
                            Capacity = (genArch.Size.Value)
                        });
                    }
                }


                // The converter appears only with a non-null, nonzero size, and always as a single
                // unit.
                if (_result.SystemArchitecture.Converter.Size != null && _result.SystemArchitecture.Converter.Size.Value != 0)
                {
                    var conv = _result.SystemArchitecture.Converter;
                    items.Add(new InventoryItem()
                    {
                        Description = conv.Name,
                        PartNumber = conv.Abbreviation,
                        Quantity = 1,
                        Capacity = (conv.Size.Value)
                    });
                }

                // An empty inventory throws, with the inventory label resource as the message,
                // instead of returning an empty list.
                if (items.Count == 0)
                    throw new ArgumentException(Resources.InventoryViewModel_Name_Inventory);

                return items;
            }

        }
    }
}
