/*
 * Adds two IDictionary helpers: SetEntry inserts or overwrites a key, and ReverseLookup finds a
 * key by its value.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Utils
{
    public static class DictionaryExtensions
    {
        public static void SetEntry<TKey, T>(this IDictionary<TKey, T> dic, TKey key, T value)
        {
            if (dic.ContainsKey(key))
            {
                dic[key] = value;
            }
            else
            {
                dic.Add(key, value);
            }
        }

        public static TKey ReverseLookup<TKey, T>(this IDictionary<TKey, T> dic, T value)
        {
            // Returns the key of the first match in enumeration order, or default(TKey) if none
            // matches.
            return dic.FirstOrDefault(x => x.Value.Equals(value)).Key;
        }
    }
}
