/*
 * Saves and loads a screen's view settings as indented JSON: column visibility, plot colours per
 * result category, map zoom and per-template report settings. Type names are written for objects,
 * and on reading a binder refuses any type outside a small allowed set. After construction and
 * after each deserialization, report section settings stored in the obsolete flat fields are moved
 * into a single ReportViewState. That keeps files from before the per-template list readable.
 */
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
    [JsonObject(MemberSerialization.OptIn)]
    public class ViewState : ModelBase
    {
        /// <summary>
        /// A new instance gets an empty ReportViewStates list instead of null, because the obsolete
        /// fields are still null here.
        /// </summary>
        public ViewState()
        {
            OnDeserialized();
        }

        /// <summary>
        /// Json.NET calls this once it has filled the properties, so the obsolete fields read from
        /// the file can be migrated.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Migration happens only when no report view states exist. A file that already has the
            // new list keeps it, and its obsolete fields are ignored.
            if (ReportViewStates == null || ReportViewStates.Count == 0)
            {
                ReportViewStates = new List<ReportViewState>();
                // If none of the three obsolete fields was present, the list stays empty.
                if (ReportSectionsIncluded != null || ReportSectionSettings != null || ReportSectionsOrder != null)
                {
                    // All of the old flat settings are attached to the engineer report template.
                    var rvs = new ReportViewState
                    {
                        TemplateName = new EngineerReportTemplate().Name
                    };

                    ReportSectionsIncluded?.ForEach(x => rvs.ReportSectionsIncluded.Add(x.Key, x.Value));
                    ReportSectionSettings?.ForEach(x => rvs.ReportSectionSettings.Add(x.Key, x.Value));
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

        public static ViewState Read(StreamReader reader)
        {
            // The cast cannot fail on a wrong root type, because the requested type is passed to
            // the serializer.
            return (ViewState)Serializer.Deserialize(reader, typeof(ViewState));
        }

        public static void Write(StreamWriter writer, ViewState settings)
        {
            Serializer.Serialize(writer, settings);
        }

        private static Newtonsoft.Json.JsonSerializer Serializer => SerializerLazy.Value;

        /// <summary>
        /// The serializer is built on the first Read or Write and then shared. TypeNameHandling.All
        /// writes type names that the binder checks again on reading.
        /// </summary>
        private static readonly System.Lazy<Newtonsoft.Json.JsonSerializer> SerializerLazy = new System.Lazy<Newtonsoft.Json.JsonSerializer>(() => new Newtonsoft.Json.JsonSerializer
        {
            Formatting = Newtonsoft.Json.Formatting.Indented,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
            SerializationBinder = new ViewStateBinder(),
        });

        /// <summary>
        /// Lets a view state file create only the types a view state holds: the classes of this
        /// namespace and the collections, colours and categories they are made of.
        /// </summary>
        private class ViewStateBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            private static readonly Type[] AllowedGenerics =
            {
                typeof(Dictionary<,>), typeof(List<>), typeof(System.Collections.ObjectModel.ObservableCollection<>), typeof(ObservableDictionary<,>)
            };

            /// <summary>
            /// This is called for every type name in the file, so one disallowed type anywhere
            /// stops the whole read.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                if (!IsAllowed(type))
                    throw new JsonSerializationException($"Type {type.FullName} is not allowed in a view state.");
                return type;
            }

            /// <summary>
            /// Generic arguments are checked recursively. For example,
            /// Dictionary&lt;ResultCategory, Color&gt; passes because the definition and both
            /// arguments are allowed, but Dictionary&lt;string, object&gt; fails because object is
            /// not allowed.
            /// </summary>
            private static bool IsAllowed(Type type) => type.IsGenericType
                ? AllowedGenerics.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed)
                : type.IsPrimitive || type == typeof(string) || type == typeof(Color) || type == typeof(ResultCategory)
                  || (type.Assembly == typeof(ViewState).Assembly && type.Namespace == typeof(ViewState).Namespace);
        }
    }
}
