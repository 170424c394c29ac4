using System;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using BelviNia.Model;
using BelviNia.Model.Results;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media;
using Newtonsoft.Json.Linq;

namespace RalbeTro.Controls.ViewStates
{
    /// <summary>
    /// OptIn means only members marked [JsonProperty] are written and read.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ViewState : ModelBase
    {
        /// <summary>
        /// Running the hook here gives a new instance an empty ReportViewStates list instead of
        /// null.
        /// </summary>
        public ViewState()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Files that have no ReportViewStates but still carry the obsolete top-level section
            // fields get those fields moved into one report under the engineer template's name.
            // Once any report state exists, the obsolete fields are ignored.
            if (ReportViewStates == null || ReportViewStates.Count == 0)
            {
                ReportViewStates = new List<ReportViewState>();
                // If none of the obsolete fields is present, the list stays empty.
                if (ReportSectionsIncluded != null || ReportSectionSettings != null || ReportSectionsOrder != null)
                {
                    var rvs = new ReportViewState
                    {
                        TemplateName = new EngineerReportTemplate().Name
                    };

                    // Keys come from a dictionary, so Add cannot meet a duplicate.
                    ReportSectionsIncluded?.ForEach(x => rvs.ReportSectionsIncluded.Add(x.Key, x.Value));
                    ReportSectionSettings?.ForEach(x => rvs.ReportSectionSettings.Add(x.Key, x.Value));
                    // Order is copied as stored. The new report's duplicate removal already ran on
                    // its empty list in its constructor.
                    ReportSectionsOrder?.ForEach(x => rvs.ReportSectionsOrder.Add(x));

                    ReportViewStates.Add(rvs);
                }
            }
        }

        [JsonProperty]
        public IDictionary<string, bool> ResultColumnsVisibility { get; private set; } = new Dictionary<string, bool>();
        [JsonProperty]
        public IDictionary<ResultCategory, Color> OptimalSystemTypePlotColors { get; private set; } = new Dictionary<ResultCategory, Color>();
        [JsonProperty]
        public int MapZoomLevel { get; set; }
        [JsonProperty]
        public List<ReportViewState> ReportViewStates { get; private set; }
        #region Obsolete
        [JsonProperty]
        [Obsolete]
        public ObservableDictionary<string, bool> ReportSectionsIncluded { get; set; }

        [JsonProperty]
        [Obsolete]
        public ObservableDictionary<string, IViewStateItem> ReportSectionSettings { get; set; }

        [JsonProperty]
        [Obsolete]
        public System.Collections.ObjectModel.ObservableCollection<string> ReportSectionsOrder { get; set; } 
        #endregion

        /// <summary>
        /// Uses the shared serializer, so any $type names in the file decide the concrete types
        /// created.
        /// </summary>
        public static ViewState Read(StreamReader reader)
        {
            return (ViewState)Serializer.Deserialize(reader, typeof(ViewState));
        }

        public static void Write(StreamWriter writer, ViewState settings)
        {
            Serializer.Serialize(writer, settings);
        }

        private static Newtonsoft.Json.JsonSerializer Serializer => SerializerLazy.Value;

        /// <summary>
        /// Built once on first use. TypeNameHandling.All writes $type on every object so that
        /// IViewStateItem values read back as their concrete classes.
        /// </summary>
        private static readonly System.Lazy<Newtonsoft.Json.JsonSerializer> SerializerLazy = new System.Lazy<Newtonsoft.Json.JsonSerializer>(() => new Newtonsoft.Json.JsonSerializer
        {
            Formatting = Newtonsoft.Json.Formatting.Indented,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
        });
    }
}
