/*
 * Reads a header-less CSV of EV charging sessions into a list when constructed and exposes that
 * list for counting and enumeration. A missing file gives an empty log instead of an error.
 */
using System.Collections.Generic;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace BelviNia.Model.Results
{
    public class EvChargingLog : IEnumerable<EvChargingLogEntry>
    {
        private List<EvChargingLogEntry> _log;
        private readonly string _filename;

        public EvChargingLog(string filename)
        {
            _filename = filename;
            ReadLog();
        }

        public int Count => _log.Count;

        /// <summary>
        /// Each row holds the session id, charger index, start step and a count n, followed by n
        /// state-of-charge values in columns 4 to n+3. Example: the row 7,2,100,3,0.5,0.6,0.7 gives
        /// session 7 on charger 2 from step 100, with three SOC values.
        /// </summary>
        private void ReadLog()
        {
            _log = new List<EvChargingLogEntry>();

            if (!File.Exists(_filename))
            {
                // _log is already an empty list at this point, so Count and enumeration still
                // work.
                return;
            }

            var sr = new StreamReader(_filename);
            var config = new Configuration {HasHeaderRecord = false};

            using (var csv = new CsvReader(sr, config))
            {
                while (csv.Read())
                {
                    var entry = new EvChargingLogEntry
                    {
                        SessionId = csv.GetField<int>(0),
                        ChargerIndex = csv.GetField<int>(1),
                        StartStep = csv.GetField<int>(2)
                    };

                    var n = csv.GetField<int>(3);
                    for (var i = 0; i < n; i++)
                    {
                        entry.EvSoc.Add(csv.GetField<decimal>(i+4));
                    }

                    _log.Add(entry);
                }
            }
        }

        public IEnumerator<EvChargingLogEntry> GetEnumerator()
        {
            return _log.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class EvChargingLogEntry
    {
        public int SessionId { get; set; }
        public int ChargerIndex { get; set; }
        public int StartStep { get; set; }

        public List<decimal> EvSoc { get; } = new List<decimal>();
    }
}
