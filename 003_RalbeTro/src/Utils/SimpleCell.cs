/*
 * Holds the text of one table cell, fixed at construction. Numbers are turned into text once, when
 * the cell is created.
 */
using BelviNia.Utils;

namespace RalbeTro.Utils
{
    public class SimpleCell
    {
        public SimpleCell(string str)
        {
            Contents = str;
        }

        /// <summary>
        /// A null value becomes "N/A". Otherwise "C" formats with the D pattern and "N" with the N
        /// pattern, both through HomerNumberFormatter. Any other code falls back to the value's own
        /// ToString.
        /// </summary>
        public SimpleCell(decimal? val, string param = "N")
        {
            if (!val.HasValue)
            {
                Contents = "N/A";
            }
            else
            {
                switch (param)
                {
                    case "C":
                        Contents = string.Format(new HomerNumberFormatter(), "{0:D}", val);
                        break;
                    case "N":
                        Contents = string.Format(new HomerNumberFormatter(), "{0:N}", val);
                        break;
                    default:
                        Contents = val.ToString();
                        break;
                }
            }
        }
        
        public string Contents { get; }

        public override string ToString()
        {
            return Contents;
        }
    }
}
