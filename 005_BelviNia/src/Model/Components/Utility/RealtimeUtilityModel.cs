/*
 * Models a grid connection priced by per-interval series loaded from a text file. ImportRates
 * fills a power-price list and a sellback-rate list line by line. RealtimeTimeSizeInMinutes
 * derives the interval length from how many prices make up a year.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model.Components.Utility
{
    /// <summary>
    /// This Model describes a Grid Connection Utility
    /// </summary>
    public class RealtimeUtilityModel : LegacyUtilityModel
    {
        // shadow field
        private string _realtimeFilename;

        [DataMember]
        public string RealtimeFilename
        {
            get { return _realtimeFilename; }
            set { Set(ref _realtimeFilename, value); }
        }

        [DataMember]
        public List<decimal> RealtimePowerPrice { get; set; }

        [DataMember]
        public List<decimal> RealtimeSellbackRate { get; set; }

        public decimal RealtimeTimeSizeInMinutes
        {
            get
            {
                if (RealtimePowerPrice == null || RealtimePowerPrice.Count <= 0)
                {
                    return 0;
                }

                // 525600 is the number of minutes in a 365-day year, so 8760 prices give 60-minute
                // intervals and 35040 give 15; a null or empty list gives 0.
                return 525600m / RealtimePowerPrice.Count;
            }
        }

        public void ImportRates(string filename)
        {
            // Both lists are replaced before reading, so an exception part-way through leaves the
            // lines read so far in them while RealtimeFilename keeps its old value.
            RealtimePowerPrice = new List<decimal>();
            RealtimeSellbackRate = new List<decimal>();
            using (var reader = new StreamReader(filename))
            {
                string line;
                int lineNumber = 1;
                while ((line = reader.ReadLine()) != null)
                {
                    // Tabs, spaces and commas all separate values, and empty pieces are dropped,
                    // so "0.12, 0.05" yields two values. A blank line yields none and fails the
                    // two-column check.
                    var values = line.Split(new[] { '\t', ' ', ',' }).ToList();
                    values.RemoveAll(string.IsNullOrWhiteSpace);
                    if (values.Count != 2)
                    {
                        throw new System.ArgumentException("File must have two columns, the first with"
                            + " the power price the second with the sellback rate");
                    }
                    try
                    {
                        // The invariant culture keeps '.' as the decimal mark on any machine;
                        // NumberStyles.Any also accepts signs, thousands separators and currency
                        // symbols.
                        RealtimePowerPrice.Add(decimal.Parse(values[0], NumberStyles.Any, CultureInfo.InvariantCulture));
                        RealtimeSellbackRate.Add(decimal.Parse(values[1], NumberStyles.Any, CultureInfo.InvariantCulture));
                    }
                    catch (System.FormatException e)
                    {
                        // Adds the 1-based line number to the message and keeps the parse error as
                        // the inner exception.
                        throw new System.FormatException("Invalid format on line " + lineNumber + "\n" + e.Message, e);
                    }

                    ++lineNumber;
                }
            }

            RealtimeFilename = filename;
            // The two lists are auto-properties that do not go through Set, so their change
            // notifications are raised explicitly here.
            RaisePropertyChanged("RealtimePowerPrice");
            RaisePropertyChanged("RealtimeSellbackRate");
        }
    }
}
