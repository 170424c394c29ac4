/*
 * Loads a comma-separated peak-shaving log into memory once, when the object is constructed, and
 * then serves it as an indexable, enumerable collection that cannot be changed from outside. Each
 * row holds a month, a count of demand limits, that many limit values, and then ten cost columns.
 * A row that fails to parse is reported through telemetry and skipped, so the log can hold fewer
 * entries than the file has rows. A missing file gives an empty log.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CsvHelper;
using System.IO;

namespace BelviNia.Model.Results
{
    public class PeakshavingLog : IEnumerable<PeakshavingLogEntry>
    {
        private List<PeakshavingLogEntry> _log;

        public PeakshavingLog(string filename)
        {
            Filename = filename;
            ReadLog();
        }

        public PeakshavingLogEntry this[int i] => _log[i];

        public string Filename { get; }

        public int Count => _log.Count;

        /// <summary>
        /// Only the first entry is checked. On an empty log the null-conditional gives null, and
        /// null &gt; 0 evaluates to false.
        /// </summary>
        public bool HasDemandResponse => _log.FirstOrDefault()?.DemandResponseLimits.Count > 0;

        private void ReadLog()
        {
            _log = new List<PeakshavingLogEntry>();

            // A missing file leaves the list empty instead of throwing, so Count is 0 and
            // enumeration yields nothing.
            if (!File.Exists(Filename))
            {
                return;
            }

            using (CsvReader csv = new CsvReader(new StreamReader(Filename)))
            {
                while (csv.Read())
                {
                    try
                    {
                        var peakshavingLogEntry = new PeakshavingLogEntry
                        {
                            Month = csv.GetField<int>(0)
                        };

                        // Field 1 sets how many limit columns follow, which moves where the cost
                        // columns start. With a count of 4, DemandLimit1 is field 2, DemandLimit2
                        // is field 3, the two response limits are fields 4 and 5, and costs start
                        // at field 6. With a count of 1, costs start at field 3.
                        var limitCount = csv.GetField<decimal>(1);
                        var fieldIndex = 2;
                        peakshavingLogEntry.DemandLimit1 = csv.GetField<decimal>(fieldIndex++);
                        // The second limit is read only when there is more than one limit. A value
                        // of zero or less, including the -1 used when it is absent, is stored as
                        // null.
                        var limit2Val = limitCount > decimal.One ? csv.GetField<double>(fieldIndex++) : -1;
                        peakshavingLogEntry.DemandLimit2 = limit2Val > 0 ? (decimal?) limit2Val : null;
                        peakshavingLogEntry.DemandResponseLimits = new List<decimal>();
                        // There are limitCount - 2 response limits. For a count of 2 or less the
                        // bound is zero or negative, so the list stays empty.
                        for (int i = 0; i < limitCount - 2; i++)
                        {
                            peakshavingLogEntry.DemandResponseLimits.Add(csv.GetField<decimal>(fieldIndex++));
                        }

                        peakshavingLogEntry.BatteryCosts = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.BoilerCosts = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.GeneratorCosts = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.DemandCharge = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.ConsumptionCharge = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.FixedCharge = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.MinimumRate = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.Taxes = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.EmissionsPenalty = csv.GetField<decimal>(fieldIndex++);
                        peakshavingLogEntry.CapacityShortagePenalty = csv.GetField<decimal>(fieldIndex);
                        _log.Add(peakshavingLogEntry);
                    }
                    catch
                    {
                        // Any exception in a row drops only that row. The row number and raw
                        // fields are logged, and reading continues with the next record.
                        StaticBrinotiaBase.TelemetryClient.TrackTrace($"Peakshaving Log read error on line {csv.Context.Row}: {string.Join(", ", csv.Context.Record)}");
                    }
                }
            }
        }

        public IEnumerator<PeakshavingLogEntry> GetEnumerator()
        {
            return _log.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
