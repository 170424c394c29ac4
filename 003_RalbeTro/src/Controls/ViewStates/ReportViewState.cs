/*
 * Report layout state: which sections are included, settings for each section, their order, and
 * the title-page text fields. OnDeserialized runs from the constructor and again as the
 * serializer's after-load callback; it subscribes to the three collections so any change raises
 * PropertyChanged for all properties, then drops repeated entries from the section order.
 */
using BelviNia.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;

namespace RalbeTro.Controls.ViewStates
{
    public class ReportViewState : ModelBase
    {
        public ReportViewState()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            SetWatch(ReportSectionsIncluded);
            SetWatch(ReportSectionSettings);
            SetWatch(ReportSectionsOrder);
            
            // Keeps the first occurrence of each name and drops later repeats; e.g. [A, B, A, C,
            // B] becomes [A, B, C].
            this.DistinctInPlace(ReportSectionsOrder);
        }

        [JsonProperty]
        public string TemplateName { get; set; }
        [JsonProperty]
        public ObservableDictionary<string, bool> ReportSectionsIncluded { get; } = new ObservableDictionary<string, bool>();
        [JsonProperty]
        public ObservableDictionary<string, IViewStateItem> ReportSectionSettings { get; } = new ObservableDictionary<string, IViewStateItem>();
        [JsonProperty]
        public ObservableCollection<string> ReportSectionsOrder { get; } = new ObservableCollection<string>();
        [JsonProperty]
        public string LeadName { get; set; } = "Client Name";
        [JsonProperty]
        public string LeadCompany { get; set; } = "Client Title/Position";
        [JsonProperty]
        public string ProjectLocation { get; set; }

        private void DistinctInPlace<T>(IList<T> list)
        {
            var seen = new List<T>();
            var i = 0;
            while (i < list.Count)
            {
                // The index advances only when an item is kept, because RemoveAt shifts the next
                // item into position i; the Contains check makes this quadratic in list length.
                if (seen.Contains(list[i]))
                {
                    list.RemoveAt(i);
                }
                else
                {
                    seen.Add(list[i++]);
                }
            }
        }

        private void SetWatch(INotifyCollectionChanged obj)
        {
            obj.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                // An empty property name tells WPF bindings that every property of this object
                // changed.
                RaisePropertyChanged("");
            };
        }
    }
}
