using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Components;

namespace BelviNia.Utils
{
    public static class HasComponent
    {
        /// <summary>
        /// True for any non-null object that is not a sequence, and for a sequence of
        /// components whose first element is not null.
        /// </summary>
        public static bool HasOneValid(this object component)
        {
            if (component == null)
            {
                return false;
            }

            if (!(component is IEnumerable))
            {
                return true;
            }

            // A sequence not of Component, such as a string, fails this cast and returns false.
            var list = (component as IEnumerable<Component>)?.ToList();

            if (list == null)
            {
                return false;
            }

            if (!list.Any())
            {
                return false;
            }

            // Only the first element is checked; later nulls are not looked at.
            if (list[0] == null)
            {
                return false;
            }

            return true;
        }
    }
}
