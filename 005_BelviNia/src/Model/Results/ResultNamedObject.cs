using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Base of the result objects that belong to one named component of the problem. The name
    /// and abbreviation come from the problem, not from the engine's results.
    /// </summary>
    public class ResultNamedObject
    {
        public ResultNamedObject()
        {
        }

        public ResultNamedObject(string name, string abbreviation)
        {
            Name = name;
            Abbreviation = abbreviation;
        }

        public string Name { get; set; }

        public string Abbreviation { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Turns the results an extension reported for a component into named quantities. With no
        /// extension results the list is empty, never null.
        /// </summary>
        protected static List<Quantity> CreateExtensionResults(homermlExternalResults results)
        {
            if (results?.result == null)
            {
                return new List<Quantity>();
            }

            return results.result.Where(r => r != null).Select(r => new Quantity(r)).ToList();
        }
    }
}
