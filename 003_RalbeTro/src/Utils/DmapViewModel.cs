/*
 * Backs a colour-scheme picker that offers nine fixed ColorScheme items and remembers one chosen
 * scheme name per PlotId. The choices live in the DmapColorScheme user setting as a JSON object
 * that maps plot id to scheme name. SchemeId deserializes that setting on every get, and rewrites
 * and saves it on every set. SelectItem marks the clicked item and stores its name, and a PlotId
 * change re-marks the item stored for the new plot. Colors turns the stored name into a scheme and
 * falls back to Rainbow.
 */
using BelviNia.Model;
using BelviNia.Utils;
using JalleTro;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;


namespace RalbeTro.Utils
{
    public class DmapViewModel : ViewModelBase
    {
        public DmapViewModel()
        {
            AvailableSchemes = new List<ColorScheme>
            {
                ColorScheme.Rainbow,
                ColorScheme.HotCold,
                ColorScheme.PlusMinus,
                ColorScheme.Lines,
                ColorScheme.Magma,
                ColorScheme.Morgenstemning,
                ColorScheme.Plasma,
                ColorScheme.Viridis,
                ColorScheme.Greyscale
            }.Select(x => new Item(x)).ToList();
        }

        public IList<Item> AvailableSchemes { get; }

        private string _plotId = "default";
        public string PlotId
        {
            get => _plotId;
            set
            {
                // When the plot changes, the highlight moves to the scheme stored for the new plot
                // and bindings are told Colors may differ.
                if (Set(ref _plotId, value))
                {
                    var x = AvailableSchemes.FirstOrDefault(x_ => x_.Scheme.Name == SchemeId);
                    // A stored name that matches no item leaves the previous marks as they were.
                    if (x != null) { MarkItem(x); }

                    RaisePropertyChanged("Colors");
                }
            }
        }

        public string SchemeId
        {
            get
            {
                // A plot with no entry reads as "Rainbow"; e.g. setting {"default":"Viridis"} with
                // PlotId "other" gives "Rainbow".
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(Properties.Settings.Default.DmapColorScheme).TryGetValue(PlotId, out var schemeName) ? schemeName : "Rainbow";
            }

            set
            {
                var settings = Properties.Settings.Default.DmapColorScheme;
                var state = JsonConvert.DeserializeObject<Dictionary<string, string>>(settings);
                // The indexer adds or replaces only this plot's entry and keeps the choices of
                // other plots.
                state[PlotId] = value;
                settings = JsonConvert.SerializeObject(state);
                Properties.Settings.Default.DmapColorScheme = settings;
                Properties.Settings.Default.SafeSave();

                RaisePropertyChanged("Colors");
            }
        }

        /// <summary>
        /// Names are compared case-sensitively, so a stored name outside the list also yields
        /// Rainbow.
        /// </summary>
        public ColorScheme Colors => AvailableSchemes.FirstOrDefault(x => x.Scheme.Name == SchemeId)?.Scheme ?? ColorScheme.Rainbow;

        /// <summary>
        /// Clearing every flag first leaves exactly one item marked when item comes from
        /// AvailableSchemes.
        /// </summary>
        public void MarkItem(Item item)
        {
            foreach (var x in AvailableSchemes)
            {
                x.IsSelected = false;
            }
            
            item.IsSelected = true;
        }

        public void SelectItem(Item item)
        {
            // The item is marked before the setting is written, and the write raises the Colors
            // change.
            MarkItem(item);
            SchemeId = item.Scheme.Name;
        }

        public class Item :  ModelBase
        {
            private bool _isSelected;

            public Item(ColorScheme scheme)
            {
                this.Scheme = scheme;
            }

            public ColorScheme Scheme { get; }

            public bool IsSelected
            {
                get => _isSelected;
                set => Set(ref _isSelected, value);
            }
        }

    }
}
