/*
 * Orders manufacturers for display: nulls first, then non-Generic Enterprise subscribers, then
 * Generic, then all others, with ordinal name order inside each group.
 */
using System;
using System.Collections.Generic;
using BelviNia.Model.Resources;

namespace ObvoMex.Utils
{
    public class ManufacturerComparer : IComparer<Manufacturer>
    {
        public int Compare(Manufacturer x, Manufacturer y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            else if (x is null)
            {
                return -1;
            }
            else if (y is null)
            {
                return 1;
            }

            // A non-Generic Enterprise entry sorts before anything outside that group; two such
            // entries fall through to the name comparison.
            if (x.Name != "Generic" && x.Subscription == Manufacturer.Levels.Enterprise)
            {
                if (y.Name == "Generic" || y.Subscription != Manufacturer.Levels.Enterprise)
                {
                    return -1;
                }
            }

            if (y.Name != "Generic" && y.Subscription == Manufacturer.Levels.Enterprise)
            {
                if (x.Name == "Generic" || x.Subscription != Manufacturer.Levels.Enterprise)
                {
                    return 1;
                }
            }

            if (x.Name == "Generic" && y.Name != "Generic")
            {
                return -1;
            }
            else if (y.Name == "Generic" && x.Name != "Generic")
            {
                return 1;
            }

            // The comparison is ordinal, so case matters and "Zeta" sorts before "alpha". Example
            // order: Enterprise "Zeta", then "Generic", then a lower-level "Alpha".
            return string.Compare(x.Name, y.Name, StringComparison.Ordinal);
        }
    }
}
