/*
 * Loads the engine's warnings.xml from a run directory into a SolutionReport holding translated
 * warnings and errors, the optimization counters and version strings. Read never lets an exception
 * escape; any failure returns a report carrying a single generic error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Utils;

namespace BelviNia.Model
{
    [DataContract(Namespace = "")]
    public class SolutionReport
    {
        private const string _filename = "warnings.xml";
        /// <summary>
        /// The engine version read from the file must equal this value, otherwise Read adds an
        /// error to the report.
        /// </summary>
        private const string _engineVersion = "3.10.00";

        [DataMember]
        public string EngineVersion { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public List<string> Errors { get; set; } = new List<string>();

        [DataMember]
        public List<string> Warnings { get; set; } = new List<string>();

        [DataMember]
        public OptimizationReport Optimization { get; set; } = new OptimizationReport();

        public SolutionReport()
        {
        }

        public static SolutionReport Read(string directory)
        {
            try
            {
                var xs = new XmlSerializer(typeof(homerml_results));
                homerml_results r;
                using (StreamReader reader = new StreamReader(Path.Combine(directory, _filename)))
                {
                    r = (homerml_results)xs.Deserialize(reader);
                }

                // Warnings and errors pass through TranslateStrings before being stored, while the
                // raw engine errors are what get traced below. ProductVersion comes from
                // StaticBrinotiaBase.Version, not from the file.
                var result = new SolutionReport {Warnings = r.SolutionReport.Warnings.TranslateStrings(true),
                                                 Errors = r.SolutionReport.Errors.TranslateStrings(true),
                                                 Optimization = new OptimizationReport(r.optimization_report),
                                                 EngineVersion = r.version,
                                                 ProductVersion = StaticBrinotiaBase.Version
                };
                if (r.version != _engineVersion)
                {
                    result.Errors.Add("Incorrect engine: expected 3.10.00 seeing " + r.version + ". We recommend that you uninstall then reinstall SolviVel.");
                    Trace.WriteLine("Incorrect engine: expected 3.10.00 seeing " + r.version);
                }
                foreach (var e in r.SolutionReport.Errors)
                {
                    Trace.TraceError("Engine Error: " + e);
                }
                return result;
            }
            catch (Exception e)
            {
                // Any exception lands here and is logged with the same "No warnings.xml" message,
                // whether the file is missing or reading it failed. The fallback report leaves
                // both version strings null.
                Trace.TraceError("No warnings.xml in: " + directory + " ex: " + e.Message);
                return new SolutionReport
                {
                    Warnings = new List<string>(),
                    Errors = new List<string>() { "Engine failed to produce results" },
                    Optimization = new OptimizationReport()
                };
            }
        }
    }
}
